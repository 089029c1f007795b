#!/usr/bin/env bash
# Starts the shop on this machine: PostgreSQL, the SQL Server stand-in (stubs/SqlServer),
# a database made afresh from web/Install/sqlscript, the build, and xsp4 serving web/ on
# 127.0.0.1:8080. Usage: bash start.sh [--no-build]
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
LOG=${LOG:-/tmp/meltaro}
mkdir -p "$LOG"
export PGPASSWORD=meltaro

# PostgreSQL: Debian's cluster, a superuser role and the database. max_connections holds the site's
# SqlClient pools (100 each) of its three connection strings (SQLConnString, SQLConnStringToErp,
# SQLTGConnString) and a test run's own beside them.
echo "max_connections = 450" >/etc/postgresql/15/main/conf.d/meltaro.conf
pg_ctlcluster 15 main start 2>/dev/null || true
[ "$(su postgres -c "psql -qtAc 'SHOW max_connections'")" = 450 ] || pg_ctlcluster 15 main restart
for i in $(seq 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -qtAc \"SELECT 1 FROM pg_roles WHERE rolname='meltaro'\"" | grep -q 1 ||
  su postgres -c "psql -qc \"CREATE ROLE meltaro LOGIN SUPERUSER PASSWORD 'meltaro'\""
psql -h 127.0.0.1 -U meltaro -d postgres -qc 'DROP DATABASE IF EXISTS meltaro WITH (FORCE)'
psql -h 127.0.0.1 -U meltaro -d postgres -qc 'CREATE DATABASE meltaro'

# The schema, from the same files the install wizard reads, split on GO lines as it splits them.
for f in setup1 setup2.1 setup2.2 setup2.3 setup3; do
  s=web/Install/sqlscript/$f.sql
  [ -f "$s" ] || continue
  sed 's/\r$//; /^GO$/d' "$s" | psql -h 127.0.0.1 -U meltaro -d meltaro -v ON_ERROR_STOP=1 -q >"$LOG/$f.log" 2>&1 ||
    { echo "schema $f failed:"; tail -5 "$LOG/$f.log"; exit 1; }
done

# The outside systems' databases (web.config SQLConnStringToErp, SQLTGConnString): their stand-ins, made afresh the same way.
for d in meltaro_erp:stubs/ErpDatabase/erp.sql meltaro_tg:stubs/GroupBuyDatabase/groupbuy.sql; do
  psql -h 127.0.0.1 -U meltaro -d postgres -qc "DROP DATABASE IF EXISTS ${d%%:*} WITH (FORCE)" -c "CREATE DATABASE ${d%%:*}"
  psql -h 127.0.0.1 -U meltaro -d "${d%%:*}" -v ON_ERROR_STOP=1 -q -f "${d#*:}" >"$LOG/${d%%:*}.log" 2>&1 ||
    { echo "schema ${d#*:} failed:"; tail -5 "$LOG/${d%%:*}.log"; exit 1; }
done

if [ "${1:-}" != "--no-build" ]; then
  dotnet build MeltaRo.slnx -m -v q -nologo >"$LOG/build.log" 2>&1 || { grep -E ' error ' "$LOG/build.log" | sort -u | head -30; exit 1; }
  for s in SqlServer SmsGateway MailServer SignInSites; do
    dotnet build stubs/$s -c Release -v q -nologo >"$LOG/$s-build.log" 2>&1 || { tail -20 "$LOG/$s-build.log"; exit 1; }
  done
fi

# Stops what an earlier start left running (by its pid file).
stop() { [ -f "$LOG/$1.pid" ] && kill "$(cat "$LOG/$1.pid")" 2>/dev/null || true; rm -f "$LOG/$1.pid"; }

# The SQL Server stand-in on 127.0.0.1:1433.
stop sqlserver
for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null || break; sleep 0.5; done
nohup dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll >"$LOG/sqlserver.log" 2>&1 &
echo $! >"$LOG/sqlserver.pid"
for i in $(seq 30); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 1; done

# The SMS gateway (127.0.0.1:8025) and the mail server (127.0.0.1:25) stand-ins keep what is sent.
stop smsgateway; stop mailserver; sleep 0.5
nohup dotnet stubs/SmsGateway/bin/Release/net10.0/SmsGateway.dll "$LOG/sms" >"$LOG/smsgateway.log" 2>&1 &
echo $! >"$LOG/smsgateway.pid"
nohup dotnet stubs/MailServer/bin/Release/net10.0/MailServer.dll --port 25 "$LOG/mail" >"$LOG/mailserver.log" 2>&1 &
echo $! >"$LOG/mailserver.pid"

# The sign-in sites' stand-in (127.0.0.1:8026), the proxy that web.config's defaultProxy names: it answers the /TPLogin pages'
# calls to the sites written in their code, https through CONNECT with a certificate for each host signed by its own CA. The CA
# is made here once (in $LOG/signin-ca, outside git) and put in Mono's trust store of the user that runs the site.
# Each CA has its own name: cert-sync makes the store hold the one given, and a new CA under an old name would be dropped with the old.
stop signinsites
for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/8026) 2>/dev/null || break; sleep 0.5; done
CA=$LOG/signin-ca
if [ ! -f "$CA/ca.key" ] || [ ! -f "$CA/ca.crt" ]; then
  mkdir -p "$CA"
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=MeltaRo sign-in sites stand-in CA $(openssl rand -hex 4)" -keyout "$CA/ca.key" -out "$CA/ca.crt" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
fi
cert-sync --quiet --user "$CA/ca.crt" >/dev/null
nohup dotnet stubs/SignInSites/bin/Release/net10.0/SignInSites.dll --port 8026 --ca "$CA/ca.crt" --ca-key "$CA/ca.key" >"$LOG/signinsites.log" 2>&1 &
echo $! >"$LOG/signinsites.pid"

# The site: Debian's xsp4 4.2 does not start on Mono 6.8 (its HTTPS types are gone from
# Mono.Security), so the same server library runs as fastcgi-mono-server4 behind nginx.
mkdir -p web/Cache "$LOG/nginx"
stop fastcgi
for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/9000) 2>/dev/null || break; sleep 0.5; done
[ -f "$LOG/nginx/nginx.pid" ] && kill "$(cat "$LOG/nginx/nginx.pid")" 2>/dev/null || true
for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/8080) 2>/dev/null || break; sleep 0.5; done
export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:"$ROOT/web" /socket=tcp:127.0.0.1:9000 >"$LOG/fastcgi.log" 2>&1 &
echo $! >"$LOG/fastcgi.pid"
cat >"$LOG/nginx/nginx.conf" <<NGX
worker_processes 1;
error_log $LOG/nginx/error.log;
pid $LOG/nginx/nginx.pid;
events { worker_connections 256; }
http {
  access_log off;
  client_body_temp_path $LOG/nginx/body;
  fastcgi_temp_path $LOG/nginx/fcgi;
  proxy_temp_path $LOG/nginx/proxy;
  uwsgi_temp_path $LOG/nginx/uwsgi;
  scgi_temp_path $LOG/nginx/scgi;
  client_max_body_size 50m;
  fastcgi_read_timeout 300s;
  server {
    listen 127.0.0.1:8080;
    root $ROOT/web;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_index Default.aspx;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
NGX
nginx -c "$LOG/nginx/nginx.conf"
for i in $(seq 60); do (exec 3<>/dev/tcp/127.0.0.1/9000) 2>/dev/null && break; sleep 1; done
curl -s -o /dev/null -m 300 http://127.0.0.1:8080/ || true
echo "site: http://127.0.0.1:8080/  (logs in $LOG)"
