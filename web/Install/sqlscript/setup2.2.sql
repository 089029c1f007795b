-- Helpers used by the procedures below: they write and read rows of a table from a set of named
-- values (the procedure's parameters), taking only the names that are columns of that table.
CREATE OR REPLACE FUNCTION xp_tabcols(tab text) RETURNS TABLE (colname text, isident boolean, hasdefault boolean, ispk boolean, coltype text)
LANGUAGE sql STABLE AS $$
  SELECT a.attname::text, a.attidentity <> '', a.atthasdef,
    EXISTS (SELECT 1 FROM pg_index i WHERE i.indrelid = a.attrelid AND i.indisprimary AND a.attnum = ANY (i.indkey)),
    format_type(a.atttypid, a.atttypmod)
  FROM pg_attribute a
  WHERE a.attrelid = to_regclass(lower($1)) AND a.attnum > 0 AND NOT a.attisdropped
  ORDER BY a.attnum
$$;
GO
CREATE OR REPLACE FUNCTION xp_lowerkeys(vals jsonb, keepnulls boolean DEFAULT false) RETURNS jsonb
LANGUAGE sql IMMUTABLE AS $$
  SELECT COALESCE(jsonb_object_agg(lower(e.k), e.v), '{}'::jsonb) FROM jsonb_each($1) AS e(k, v) WHERE $2 OR e.v <> 'null'::jsonb
$$;
GO
-- Inserts one row into tab from the named values; returns the new value of the identity (or
-- integer primary key) column. A non-identity integer key that is not given gets MAX + 1.
CREATE OR REPLACE FUNCTION xp_insert(tab text, vals jsonb) RETURNS bigint
LANGUAGE plpgsql AS $$
DECLARE v jsonb := xp_lowerkeys(vals); cols text; idcol text; r record; newid bigint;
BEGIN
  IF to_regclass(lower(tab)) IS NULL THEN RAISE EXCEPTION 'table % does not exist', tab; END IF;
  FOR r IN SELECT * FROM xp_tabcols(tab) LOOP
    IF r.isident OR (r.ispk AND r.coltype IN ('integer', 'bigint', 'smallint')) THEN
      idcol := COALESCE(idcol, r.colname);
      IF NOT r.isident AND NOT r.hasdefault AND NOT v ? r.colname THEN
        EXECUTE format('SELECT COALESCE(MAX(%I), 0) + 1 FROM %I', r.colname, lower(tab)) INTO newid;
        v := v || jsonb_build_object(r.colname, newid);
      END IF;
    END IF;
  END LOOP;
  SELECT string_agg(quote_ident(c.colname), ',') INTO cols FROM xp_tabcols(tab) c WHERE v ? c.colname;
  IF cols IS NULL THEN
    EXECUTE format('INSERT INTO %I DEFAULT VALUES RETURNING %s', lower(tab), COALESCE(quote_ident(idcol), 'NULL')) INTO newid;
  ELSE
    EXECUTE format('INSERT INTO %I (%s) SELECT %s FROM jsonb_populate_record(NULL::%I, $1) RETURNING %s', lower(tab), cols, cols, lower(tab),
      COALESCE(quote_ident(idcol) || '::bigint', 'NULL::bigint')) INTO newid USING v;
  END IF;
  RETURN newid;
END $$;
GO
-- Updates the rows of tab whose keycol equals the value named keycol, setting every other named
-- value that is a column (nulls leave a column as it is). Returns the number of rows changed.
CREATE OR REPLACE FUNCTION xp_update(tab text, keycol text, vals jsonb) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE v jsonb := xp_lowerkeys(vals); sets text; n integer;
BEGIN
  IF NOT v ? lower(keycol) THEN RETURN 0; END IF;
  SELECT string_agg(format('%I = r.%I', c.colname, c.colname), ',') INTO sets FROM xp_tabcols(tab) c
    WHERE v ? c.colname AND c.colname <> lower(keycol) AND NOT c.isident;
  IF sets IS NULL THEN RETURN 0; END IF;
  EXECUTE format('UPDATE %I t SET %s FROM jsonb_populate_record(NULL::%I, $1) r WHERE t.%I = r.%I', lower(tab), sets, lower(tab), lower(keycol), lower(keycol)) USING v;
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;
GO
-- Deletes the rows of tab whose keycol is one of the ids in a comma separated list.
CREATE OR REPLACE FUNCTION xp_delete(tab text, keycol text, ids text) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  EXECUTE format('DELETE FROM %I WHERE %I::text = ANY ($1)', lower(tab), lower(keycol)) USING xp_split(ids);
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;
GO
-- Opens a cursor on the rows of tab matching every named value that is a column (nulls and
-- values of 0 or -1 for key-like integer filters are ignored), ordered by orderby.
CREATE OR REPLACE FUNCTION xp_open(tab text, vals jsonb, orderby text DEFAULT NULL) RETURNS refcursor
LANGUAGE plpgsql AS $$
DECLARE v jsonb := xp_lowerkeys(vals); conds text; c refcursor;
BEGIN
  SELECT string_agg(format('t.%I = r.%I', x.colname, x.colname), ' AND ') INTO conds FROM xp_tabcols(tab) x
    WHERE v ? x.colname AND NOT (jsonb_typeof(v -> x.colname) = 'number' AND (v ->> x.colname) IN ('0', '-1') AND x.colname LIKE '%id');
  OPEN c FOR EXECUTE format('SELECT t.* FROM %I t, jsonb_populate_record(NULL::%I, $1) r WHERE %s ORDER BY %s', lower(tab), lower(tab),
    COALESCE(conds, 'true'), COALESCE(orderby, '1')) USING v;
  RETURN c;
END $$;
GO
-- Splits a list such as 1,2,3 (or 1|2|3) into its trimmed non-empty items.
CREATE OR REPLACE FUNCTION xp_split(list text, sep text DEFAULT ',') RETURNS text[]
LANGUAGE sql IMMUTABLE AS $$
  SELECT COALESCE(array_agg(btrim(x) ORDER BY n), '{}'::text[]) FROM unnest(string_to_array(COALESCE($1, ''), $2)) WITH ORDINALITY AS u(x, n) WHERE btrim(x) <> ''
$$;
GO
-- Same as xp_split, as integers (items that are not numbers are skipped).
CREATE OR REPLACE FUNCTION xp_splitint(list text, sep text DEFAULT ',') RETURNS integer[]
LANGUAGE sql IMMUTABLE AS $$
  SELECT COALESCE(array_agg(x::integer ORDER BY n), '{}'::integer[]) FROM unnest(xp_split($1, $2)) WITH ORDINALITY AS u(x, n) WHERE x ~ '^-?[0-9]+$'
$$;
GO
-- bit columns are boolean here, and the SQL the procedures build from callers' fragments compares
-- them with 0 and 1 (IsShow=1), as T-SQL does: these operators let boolean = integer work.
DO $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '=' AND oprleft = 'boolean'::regtype AND oprright = 'integer'::regtype) THEN
    CREATE FUNCTION xp_booleq(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)';
    CREATE FUNCTION xp_boolne(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> ($2 <> 0)';
    CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = xp_booleq, NEGATOR = <>);
    CREATE OPERATOR <> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = xp_boolne, NEGATOR = =);
  END IF;
END $$;
GO
-- setup2.2.sql: stored procedures of the shop, written as PostgreSQL 15 PL/pgSQL functions.
-- Parameter names are the T-SQL names without @; OUTPUT parameters are INOUT; result sets come
-- back as RETURNS TABLE/SETOF or as OUT refcursor parameters (one cursor = one result set).
CREATE OR REPLACE FUNCTION XpProc_SystemConfig_Select(configID integer DEFAULT 1)
RETURNS SETOF Config LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  RETURN QUERY SELECT * FROM Config c WHERE c.ConfigID = XpProc_SystemConfig_Select.configID;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_MemberThirdPart_Insert(INOUT memberID integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL,
  uid varchar DEFAULT NULL, password varchar DEFAULT NULL, email varchar DEFAULT NULL, sex integer DEFAULT 0, Birthday timestamp DEFAULT NULL,
  NickName varchar DEFAULT NULL, code varchar DEFAULT NULL, remark varchar DEFAULT NULL, ip varchar DEFAULT NULL, tpno varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_name varchar; v_status integer;
BEGIN
  -- a member signed in through another site is kept under the name tpno_uid
  v_name := COALESCE(XpProc_MemberThirdPart_Insert.tpno, '') || '_' || COALESCE(XpProc_MemberThirdPart_Insert.uid, '');
  SELECT m.MemberID, m.Status INTO memberID, v_status FROM Member m WHERE m.Name = v_name AND m.Status >= 0 ORDER BY m.MemberID LIMIT 1;
  IF memberID IS NOT NULL THEN
    IF v_status = 0 THEN
      errorFlag := 0; errorMsg := '账号已被禁用'; memberID := 0; RETURN;
    END IF;
    UPDATE Member SET LastLog = now(), LogTimes = COALESCE(LogTimes, 0) + 1 WHERE MemberID = XpProc_MemberThirdPart_Insert.memberID;
    errorFlag := memberID; errorMsg := 'ok'; RETURN;
  END IF;
  INSERT INTO Member (Name, Password, Email, HideEmail, GroupId, Remarks, AddDate, QQ, Phone, MSN, Question, Answer, Sex, Birthday, Realname, LastLog, LogTimes,
      Photo, Introduction, AdvancePayment, Score, Status, Code, Finance, SupplierID, Expenditure, Mobile, AddressIDs, Address, PostCode, Spending, RegIp)
  VALUES (v_name, COALESCE(XpProc_MemberThirdPart_Insert.password, ''), COALESCE(XpProc_MemberThirdPart_Insert.email, ''), 1, 0,
      COALESCE(XpProc_MemberThirdPart_Insert.remark, ''), now(), '', '', '', '', '', COALESCE(XpProc_MemberThirdPart_Insert.sex, 0),
      XpProc_MemberThirdPart_Insert.Birthday, COALESCE(XpProc_MemberThirdPart_Insert.NickName, v_name), now(), 1, 'nophoto.gif', '', 0, 0, 1,
      COALESCE(XpProc_MemberThirdPart_Insert.code, ''), 0, 0, 0, '', '', '', '', 0, XpProc_MemberThirdPart_Insert.ip)
  RETURNING MemberID INTO memberID;
  errorFlag := memberID; errorMsg := 'ok';
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_MemberInfo_Get(INOUT errorFlag integer DEFAULT NULL, query varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  OPEN _rs FOR
    SELECT m.MemberID, m.Name, m.Email, m.Realname, m.GroupId, g.GroupName, g.Discount, m.AdvancePayment, m.Score, m.Phone, m.Mobile, m.Address, m.PostCode, m.Status
    FROM Member m LEFT JOIN MemberGroup g ON g.MemberGroupID = m.GroupId
    WHERE m.Status >= 0 AND m.MemberID > 0
      AND (m.Name = XpProc_MemberInfo_Get.query OR m.Realname = XpProc_MemberInfo_Get.query OR m.Email = XpProc_MemberInfo_Get.query)
    ORDER BY m.MemberID;
  errorFlag := 0;
END $$;
GO
-- the T-SQL parameter @From is a reserved word here: the function is created through format %I
DO $do$ BEGIN EXECUTE format($f$
CREATE OR REPLACE FUNCTION XpProc_member_Insert(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, INOUT memberid integer DEFAULT NULL,
  Name varchar DEFAULT NULL, Password varchar DEFAULT NULL, Email varchar DEFAULT NULL, Score integer DEFAULT 0, Spending numeric DEFAULT 0,
  GroupId integer DEFAULT 0, %I integer DEFAULT 0, Code varchar DEFAULT NULL, Phone varchar DEFAULT NULL, Mobile varchar DEFAULT NULL, QQ varchar DEFAULT NULL,
  Msn varchar DEFAULT NULL, Realname varchar DEFAULT NULL, Sex integer DEFAULT 0, Birthday timestamp DEFAULT NULL, Address varchar DEFAULT NULL,
  PostCode varchar DEFAULT NULL, Status integer DEFAULT 1, CardNo varchar DEFAULT NULL, CardPwd varchar DEFAULT NULL, RegScore integer DEFAULT 0,
  IP varchar DEFAULT NULL, Photo varchar DEFAULT NULL, HideEmail smallint DEFAULT 1, Remarks varchar DEFAULT NULL, AddDate timestamp DEFAULT NULL,
  Question varchar DEFAULT NULL, Answer varchar DEFAULT NULL, LastLog timestamp DEFAULT NULL, LogTimes integer DEFAULT 0, Introduction varchar DEFAULT NULL,
  AdvancePayment numeric DEFAULT 0, Finance numeric DEFAULT 0, SupplierID integer DEFAULT 0, IsToErp smallint DEFAULT 0, Expenditure numeric DEFAULT 0,
  AddressIDs varchar DEFAULT NULL, currentMemberID integer DEFAULT -1, currentName varchar DEFAULT NULL)
LANGUAGE plpgsql AS $body$
#variable_conflict use_column
DECLARE v_cardid integer; v_group integer; v_cardscore integer := 0; v_score integer;
BEGIN
  errorFlag := 0; errorMsg := '';
  IF COALESCE(XpProc_member_Insert.Name, '') = '' THEN
    errorFlag := 1; errorMsg := '会员名不能为空'; RETURN;
  END IF;
  IF EXISTS (SELECT 1 FROM Member m WHERE m.Name = XpProc_member_Insert.Name AND m.Status >= 0) THEN
    errorFlag := 1; errorMsg := '会员名已存在'; RETURN;
  END IF;
  v_group := COALESCE(XpProc_member_Insert.GroupId, 0);
  IF COALESCE(XpProc_member_Insert.CardNo, '') <> '' THEN
    SELECT c.CardID, c.GroupID, COALESCE(c.Score, 0) INTO v_cardid, v_group, v_cardscore FROM Card c
      WHERE regexp_replace(c.CardNo::text, '[.]0*$', '') = btrim(XpProc_member_Insert.CardNo) AND c.PassWord = COALESCE(XpProc_member_Insert.CardPwd, '')
        AND COALESCE(c.MemberID, 0) <= 0 AND (c.ExpireDate IS NULL OR c.ExpireDate >= now());
    IF v_cardid IS NULL THEN
      errorFlag := 2; errorMsg := '会员卡号或密码错误，或该卡已使用'; RETURN;
    END IF;
    v_group := COALESCE(v_group, XpProc_member_Insert.GroupId, 0);
  END IF;
  v_score := COALESCE(XpProc_member_Insert.Score, 0) + COALESCE(XpProc_member_Insert.RegScore, 0) + COALESCE(v_cardscore, 0);
  INSERT INTO Member (Name, Password, Email, HideEmail, GroupId, Remarks, AddDate, QQ, Phone, MSN, Question, Answer, Sex, Birthday, Realname, LastLog, LogTimes,
      Photo, Introduction, AdvancePayment, Score, Status, Code, Finance, SupplierID, IsToErp, Expenditure, Mobile, AddressIDs, Address, PostCode, Spending, RegIp)
  VALUES (XpProc_member_Insert.Name, COALESCE(XpProc_member_Insert.Password, ''), COALESCE(XpProc_member_Insert.Email, ''), COALESCE(XpProc_member_Insert.HideEmail, 1),
      v_group, COALESCE(XpProc_member_Insert.Remarks, ''), COALESCE(XpProc_member_Insert.AddDate, now()), COALESCE(XpProc_member_Insert.QQ, ''),
      COALESCE(XpProc_member_Insert.Phone, ''), COALESCE(XpProc_member_Insert.Msn, ''), COALESCE(XpProc_member_Insert.Question, ''),
      COALESCE(XpProc_member_Insert.Answer, ''), COALESCE(XpProc_member_Insert.Sex, 0), XpProc_member_Insert.Birthday, COALESCE(XpProc_member_Insert.Realname, ''),
      COALESCE(XpProc_member_Insert.LastLog, now()), COALESCE(XpProc_member_Insert.LogTimes, 0), COALESCE(XpProc_member_Insert.Photo, ''),
      COALESCE(XpProc_member_Insert.Introduction, ''), COALESCE(XpProc_member_Insert.AdvancePayment, 0), v_score, COALESCE(XpProc_member_Insert.Status, 1),
      COALESCE(XpProc_member_Insert.Code, ''), COALESCE(XpProc_member_Insert.Finance, 0), COALESCE(XpProc_member_Insert.SupplierID, 0),
      COALESCE(XpProc_member_Insert.IsToErp, 0), COALESCE(XpProc_member_Insert.Expenditure, 0), COALESCE(XpProc_member_Insert.Mobile, ''),
      COALESCE(XpProc_member_Insert.AddressIDs, ''), COALESCE(XpProc_member_Insert.Address, ''), COALESCE(XpProc_member_Insert.PostCode, ''),
      COALESCE(XpProc_member_Insert.Spending, 0), XpProc_member_Insert.IP)
  RETURNING MemberID INTO memberid;
  -- the column From is a reserved word: it is written through format
  EXECUTE format('UPDATE Member SET %%I = $1 WHERE MemberID = $2', 'from') USING COALESCE($10, 0), memberid;
  IF v_cardid IS NOT NULL THEN
    UPDATE Card SET MemberID = XpProc_member_Insert.memberid, ActiveDate = now(), Status = 2 WHERE CardID = v_cardid;
  END IF;
  IF COALESCE(XpProc_member_Insert.RegScore, 0) <> 0 THEN
    INSERT INTO ScoreLog (ScoreLogID, MemberID, Score, Remark, WorkPeople, OperateType, AddTime)
    VALUES ((SELECT COALESCE(MAX(s.ScoreLogID), 0) + 1 FROM ScoreLog s), memberid, XpProc_member_Insert.RegScore, 'register', COALESCE(XpProc_member_Insert.currentName, 'system'), 1, now());
  END IF;
END $body$
$f$, 'from'); END $do$;
GO
DO $do$ BEGIN EXECUTE format($f$
CREATE OR REPLACE FUNCTION XpProc_member_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL,
  Name varchar DEFAULT NULL, Password varchar DEFAULT NULL, Email varchar DEFAULT NULL, Score integer DEFAULT NULL, Spending numeric DEFAULT NULL,
  GroupId integer DEFAULT NULL, %I integer DEFAULT NULL, Code varchar DEFAULT NULL, Phone varchar DEFAULT NULL, Mobile varchar DEFAULT NULL, QQ varchar DEFAULT NULL,
  Msn varchar DEFAULT NULL, Realname varchar DEFAULT NULL, Sex integer DEFAULT NULL, Birthday timestamp DEFAULT NULL, Address varchar DEFAULT NULL,
  PostCode varchar DEFAULT NULL, Status integer DEFAULT NULL, IP varchar DEFAULT NULL, Photo varchar DEFAULT NULL, HideEmail smallint DEFAULT NULL,
  Remarks varchar DEFAULT NULL, AddDate timestamp DEFAULT NULL, Question varchar DEFAULT NULL, Answer varchar DEFAULT NULL, LastLog timestamp DEFAULT NULL,
  LogTimes integer DEFAULT NULL, Introduction varchar DEFAULT NULL, AdvancePayment numeric DEFAULT NULL, Finance numeric DEFAULT NULL,
  SupplierID integer DEFAULT NULL, IsToErp smallint DEFAULT NULL, Expenditure numeric DEFAULT NULL, AddressIDs varchar DEFAULT NULL,
  MemberID integer DEFAULT NULL, managerID integer DEFAULT NULL, managerName varchar DEFAULT NULL, ChangedScore numeric DEFAULT 0,
  modifyIp varchar DEFAULT NULL, flag integer DEFAULT 0)
LANGUAGE plpgsql AS $body$
#variable_conflict use_column
DECLARE v_id integer := MemberID;
BEGIN
  errorFlag := 0; errorMsg := '';
  IF NOT EXISTS (SELECT 1 FROM Member m WHERE m.MemberID = v_id) THEN
    errorFlag := 1; errorMsg := '会员不存在'; RETURN;
  END IF;
  IF EXISTS (SELECT 1 FROM Member m WHERE m.Name = XpProc_member_Update.Name AND m.MemberID <> v_id AND m.Status >= 0) THEN
    errorFlag := 1; errorMsg := '会员名已存在'; RETURN;
  END IF;
  UPDATE Member SET
    Name = COALESCE(XpProc_member_Update.Name, Name),
    Password = COALESCE(NULLIF(XpProc_member_Update.Password, ''), Password),
    Email = COALESCE(XpProc_member_Update.Email, Email),
    -- flag is the direction of ChangedScore (1 add, -1 subtract), as MemberAdd passes it
    Score = COALESCE(XpProc_member_Update.Score, Score) + CASE WHEN COALESCE(flag, 1) < 0 THEN -1 ELSE 1 END * COALESCE(ChangedScore, 0)::integer,
    Spending = COALESCE(XpProc_member_Update.Spending, Spending),
    GroupId = COALESCE(XpProc_member_Update.GroupId, GroupId),
    Code = COALESCE(XpProc_member_Update.Code, Code),
    Phone = COALESCE(XpProc_member_Update.Phone, Phone),
    Mobile = COALESCE(XpProc_member_Update.Mobile, Mobile),
    QQ = COALESCE(XpProc_member_Update.QQ, QQ),
    MSN = COALESCE(XpProc_member_Update.Msn, MSN),
    Realname = COALESCE(XpProc_member_Update.Realname, Realname),
    Sex = COALESCE(XpProc_member_Update.Sex, Sex),
    Birthday = COALESCE(XpProc_member_Update.Birthday, Birthday),
    Address = COALESCE(XpProc_member_Update.Address, Address),
    PostCode = COALESCE(XpProc_member_Update.PostCode, PostCode),
    Status = COALESCE(XpProc_member_Update.Status, Status),
    Photo = COALESCE(XpProc_member_Update.Photo, Photo),
    HideEmail = COALESCE(XpProc_member_Update.HideEmail, HideEmail),
    Remarks = COALESCE(XpProc_member_Update.Remarks, Remarks),
    AddDate = COALESCE(XpProc_member_Update.AddDate, AddDate),
    Question = COALESCE(XpProc_member_Update.Question, Question),
    Answer = COALESCE(XpProc_member_Update.Answer, Answer),
    LastLog = COALESCE(XpProc_member_Update.LastLog, LastLog),
    LogTimes = COALESCE(XpProc_member_Update.LogTimes, LogTimes),
    Introduction = COALESCE(XpProc_member_Update.Introduction, Introduction),
    AdvancePayment = COALESCE(XpProc_member_Update.AdvancePayment, AdvancePayment),
    Finance = COALESCE(XpProc_member_Update.Finance, Finance),
    SupplierID = COALESCE(XpProc_member_Update.SupplierID, SupplierID),
    IsToErp = COALESCE(XpProc_member_Update.IsToErp, IsToErp),
    Expenditure = COALESCE(XpProc_member_Update.Expenditure, Expenditure),
    AddressIDs = COALESCE(XpProc_member_Update.AddressIDs, AddressIDs)
  WHERE MemberID = v_id;
  IF $9 IS NOT NULL THEN
    EXECUTE format('UPDATE Member SET %%I = $1 WHERE MemberID = $2', 'from') USING $9, v_id;
  END IF;
  IF COALESCE(ChangedScore, 0) <> 0 THEN
    INSERT INTO ScoreLog (ScoreLogID, MemberID, Score, Remark, WorkPeople, OperateType, AddTime)
    VALUES ((SELECT COALESCE(MAX(s.ScoreLogID), 0) + 1 FROM ScoreLog s), v_id, abs(ChangedScore)::integer, 'modified by ' || COALESCE(managerName, ''),
      COALESCE(managerName, ''), CASE WHEN COALESCE(flag, 1) < 0 THEN 0 ELSE 1 END, now());
  END IF;
  errorMsg := '修改成功';
END $body$
$f$, 'from'); END $do$;
GO
CREATE OR REPLACE FUNCTION XpProc_member_Login(INOUT memberID integer DEFAULT NULL, INOUT status integer DEFAULT NULL, INOUT loginFlag integer DEFAULT NULL,
  INOUT isMemberFlag integer DEFAULT NULL, INOUT errCount integer DEFAULT NULL, name varchar DEFAULT NULL, password varchar DEFAULT NULL,
  loginType smallint DEFAULT 1, referer varchar DEFAULT NULL, absoluteUri varchar DEFAULT NULL, ip varchar DEFAULT NULL, sessionID varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_id integer; v_pwd varchar; v_status integer;
BEGIN
  -- status: 1 signed in, 0 account disabled, -1 wrong name or password
  memberID := -1; status := -1; loginFlag := 0; isMemberFlag := 0; errCount := 0;
  SELECT m.MemberID, m.Password, m.Status INTO v_id, v_pwd, v_status FROM Member m
    WHERE m.Name = XpProc_member_Login.name AND m.Status >= 0 ORDER BY m.MemberID LIMIT 1;
  IF v_id IS NULL THEN RETURN; END IF;
  isMemberFlag := 1;
  IF v_pwd IS DISTINCT FROM XpProc_member_Login.password THEN
    errCount := 1; RETURN;
  END IF;
  memberID := v_id;
  IF v_status = 0 THEN status := 0; RETURN; END IF;
  status := 1; loginFlag := 1;
  UPDATE Member SET LastLog = now(), LogTimes = COALESCE(LogTimes, 0) + 1 WHERE MemberID = v_id;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_MemberDetails_Get(memberid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  -- callers read Name, Password and Email by ordinal 1..3
  OPEN _rs FOR SELECT m.MemberID, m.Name, m.Password, m.Email, m.*, g.GroupName, g.Discount, g.Logo
  FROM Member m LEFT JOIN MemberGroup g ON g.MemberGroupID = m.GroupId
  WHERE m.MemberID = XpProc_MemberDetails_Get.memberid;
END $$;
GO
-- Turns the T-SQL spellings that callers put in their SQL fragments into PostgreSQL:
-- [name] -> name, IsNull( -> COALESCE(, GetDate() -> now(), Len( -> length(, (nolock) -> nothing.
CREATE OR REPLACE FUNCTION xp_tsql(frag text) RETURNS text
LANGUAGE sql IMMUTABLE AS $$
  SELECT regexp_replace(regexp_replace(regexp_replace(regexp_replace(regexp_replace(regexp_replace(COALESCE($1, ''),
    '\[([A-Za-z_][A-Za-z0-9_]*)\]', '\1', 'g'),
    '\misnull\s*\(', 'COALESCE(', 'gi'),
    '\mgetdate\s*\(\s*\)', 'now()', 'gi'),
    '\mlen\s*\(', 'length(', 'gi'),
    '\(\s*nolock\s*\)', '', 'gi'),
    '\mwith\s*$', '', 'gi')
$$;
GO
-- The generic paging procedure: rows @pagerows of page @pageindex (from 1) of
-- SELECT @kid FROM @tab WHERE @total @sort, with the number of all matching rows in @rows.
CREATE OR REPLACE FUNCTION listpagetext(pagerows integer DEFAULT 20, pageindex integer DEFAULT 1, tab varchar DEFAULT NULL, keyid varchar DEFAULT NULL,
  total varchar DEFAULT NULL, sort varchar DEFAULT NULL, kid varchar DEFAULT NULL, tt varchar DEFAULT NULL, INOUT rows integer DEFAULT NULL, OUT _rs refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE w text; s text; k text; n integer; p integer;
BEGIN
  w := btrim(xp_tsql(total));
  IF w = '' THEN w := '1=1'; END IF;
  s := btrim(xp_tsql(sort));
  IF s = '' THEN
    s := CASE WHEN COALESCE(keyid, '') <> '' THEN 'ORDER BY ' || keyid || ' DESC' ELSE '' END;
  ELSIF s !~* '^order\s+by' THEN
    s := 'ORDER BY ' || s;
  END IF;
  k := btrim(xp_tsql(kid));
  IF k = '' THEN k := COALESCE(NULLIF(btrim(tt), ''), '*'); END IF;
  n := GREATEST(COALESCE(pagerows, 20), 1);
  p := GREATEST(COALESCE(pageindex, 1), 1);
  EXECUTE 'SELECT count(*) FROM ' || xp_tsql(tab) || ' WHERE ' || w INTO rows;
  OPEN _rs FOR EXECUTE 'SELECT ' || k || ' FROM ' || xp_tsql(tab) || ' WHERE ' || w || ' ' || s || ' LIMIT ' || n || ' OFFSET ' || ((p - 1) * n);
  -- a second set with the count (016 ShopEvalList.aspx.cs:92 reads Tables[1])
  OPEN _rs2 FOR SELECT listpagetext.rows AS total;
END $$;
COMMENT ON FUNCTION listpagetext IS 'tsql: tab, total, sort, kid, tt';
GO
-- A category's number as text without decimals, for the prefix matches the code makes on it
-- (CategoryNo LIKE f_GetCategoryNo(id) + '%'); 1 (the root, ParentNo of the top-level categories)
-- for 0 or an unknown id, as CategoryDB.GetCategoryNo gives it (CategoryDB.GetSortCategories(0, ...)
-- builds ParentNo = f_GetCategoryNo(0)).
-- Returns numeric: the code reads it with GetDecimal (018 BuyLimitDB.LimitTime.cs, ActivityDB.cs:65, PdtTagDB.cs).
DROP FUNCTION IF EXISTS f_GetCategoryNo(integer);
CREATE OR REPLACE FUNCTION f_GetCategoryNo(catid integer) RETURNS numeric
LANGUAGE plpgsql STABLE AS $$ BEGIN
  RETURN COALESCE((SELECT trunc(c.CategoryNo::numeric) FROM Category c WHERE c.CategoryID = $1), 1);
END $$;
GO
CREATE OR REPLACE FUNCTION f_GetVideoCategoryNo(catid integer) RETURNS varchar
LANGUAGE plpgsql STABLE AS $$ BEGIN RETURN COALESCE((SELECT trunc(c.CategoryNo::numeric)::varchar FROM VideoCat c WHERE c.VideoCatID = $1), '1'); END $$;
GO
CREATE OR REPLACE FUNCTION f_getstorage(productid integer) RETURNS integer
LANGUAGE plpgsql STABLE AS $$ BEGIN RETURN (SELECT COALESCE(SUM(g.Storage), 0)::integer FROM Goods g WHERE g.ProductID = $1); END $$;
GO
-- the price a goods item sells at on a day: the limited-time price while a limit runs, else the member price; a limit is a
-- BuyLimit row or a goods row of a running limit-time rule of the back office (012 pmtrule_limit_time: PmtRule.PmtType 1, open
-- to every member group)
CREATE OR REPLACE FUNCTION f_BuyLimitPrice(goodsid integer, atdate timestamp) RETURNS numeric
LANGUAGE plpgsql STABLE AS $$ BEGIN RETURN
  COALESCE((SELECT min(x.p) FROM (SELECT b.LimitPrice AS p FROM BuyLimit b, Goods g2 WHERE g2.GoodsID = $1 AND b.ProductID = g2.ProductID
                     AND $2 BETWEEN b.StartTime AND b.EndTime
                   UNION ALL SELECT l.PmtPrice FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID WHERE l.GoodsID = $1 AND r.PmtType = '1'
                     AND r.Status = 1 AND COALESCE(r.GroupIDs, '') = '' AND $2 BETWEEN r.BeginTime AND r.EndTime) x),
                  (SELECT g.MemberPrice FROM Goods g WHERE g.GoodsID = $1), 0)::numeric;
END $$;
GO
-- the price a member pays for a goods item: f_BuyLimitPrice, with the member group's discount (MemberGroup.Discount, a percent)
-- on products that take part in discounts (IsDiscount), as Cart.aspx's getMemberPrice prices them
CREATE OR REPLACE FUNCTION xp_member_price(goodsid integer, memberid integer) RETURNS numeric
LANGUAGE sql STABLE AS $$
  SELECT round(f_BuyLimitPrice($1, now()::timestamp) * CASE WHEN COALESCE(p.IsDiscount, 0) = 1 THEN COALESCE((SELECT NULLIF(mg.Discount, '')::numeric
      FROM Member m JOIN MemberGroup mg ON mg.MemberGroupID = m.GroupId WHERE m.MemberID = $2), 100) ELSE 100 END / 100, 2)
  FROM Goods g JOIN Product p ON p.ProductID = g.ProductID WHERE g.GoodsID = $1
$$;
GO
-- Cart contents of a cart id, as seven result sets: products, gifts, promotions, suppliers,
-- totals (goodsnumber, totalnumber, TotalMoney, totalscore, TotalLessMoney, totalweight), suits, coupons.
CREATE OR REPLACE FUNCTION xp_cart_sets(cartid varchar, memberid integer, ptype integer DEFAULT 1, sid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor, OUT _rs7 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  OPEN _rs1 FOR
    SELECT sc.RecordID, sc.CartID, sc.ProductID, sc.GoodsID, sc.Quantity, sc.Ptype, sc.ProductSpecs, sc.Items,
      p.ProductName, p.ProductNo, p.BrandName, p.ShortDesc, p.Unit, p.Weight, p.MarketPrice, p.ThumbnailImg, p.ProductImg, p.CategoryID, p.BrandID,
      p.IsDiscount, p.SupplierID, g.GoodsNo, g.Score, xp_member_price(sc.GoodsID, $2) AS MemberPrice,
      xp_member_price(sc.GoodsID, $2) * sc.Quantity AS SubTotal, g.Storage, g.Weight * sc.Quantity AS SubWeight,
      p.ImgFolder, ''::varchar AS RuleName, ''::varchar AS remark, xp_member_price(sc.GoodsID, $2) AS pmtprice, 0::numeric(18,2) AS LessMoney,
      COALESCE(p.IsDlvUnit, 0)::integer AS IsDlvUnit, COALESCE(p.DlvUnit, 0) AS DlvUnit, COALESCE(p.MiniBuyNum, 0) AS MiniBuyNum -- 012 OrderAdd.aspx.cs:140-155 (ints)
    FROM ShoppingCart sc JOIN Product p ON p.ProductID = sc.ProductID JOIN Goods g ON g.GoodsID = sc.GoodsID
    WHERE sc.CartID = $1 AND sc.Ptype = COALESCE($3, 1) AND ($4 IS NULL OR $4 < 0 OR p.SupplierID = $4)
    ORDER BY sc.RecordID;
  OPEN _rs2 FOR
    SELECT gi.*, sc.RecordID, sc.Quantity FROM ShoppingCart sc JOIN Gift gi ON gi.GiftID = sc.ProductID
    WHERE sc.CartID = $1 AND sc.Ptype = 2 ORDER BY sc.RecordID;
  OPEN _rs3 FOR
    SELECT scc.* FROM ShoppingCartCoupons scc WHERE scc.CartID = $1 ORDER BY scc.ShoppingCartCouponsID;
  OPEN _rs4 FOR
    SELECT DISTINCT COALESCE(p.SupplierID, 0) AS SupplierID FROM ShoppingCart sc JOIN Product p ON p.ProductID = sc.ProductID
    WHERE sc.CartID = $1 AND sc.Ptype = COALESCE($3, 1) ORDER BY 1;
  OPEN _rs5 FOR
    SELECT COUNT(sc.RecordID)::integer AS goodsnumber, COALESCE(SUM(sc.Quantity), 0)::integer AS totalnumber,
      COALESCE(SUM(xp_member_price(sc.GoodsID, $2) * sc.Quantity), 0)::numeric(18,2) AS TotalMoney,
      COALESCE(SUM(g.Score * sc.Quantity), 0)::integer AS totalscore, 0::numeric(18,2) AS TotalLessMoney,
      COALESCE(SUM(g.Weight * sc.Quantity), 0)::numeric(18,2) AS totalweight
    FROM ShoppingCart sc JOIN Goods g ON g.GoodsID = sc.GoodsID JOIN Product p ON p.ProductID = sc.ProductID
    WHERE sc.CartID = $1 AND sc.Ptype = COALESCE($3, 1) AND ($4 IS NULL OR $4 < 0 OR p.SupplierID = $4);
  OPEN _rs6 FOR
    SELECT sc.RecordID, sc.ProductID AS SuitID, sc.Quantity FROM ShoppingCart sc WHERE sc.CartID = $1 AND sc.Ptype = 3 ORDER BY sc.RecordID;
  OPEN _rs7 FOR
    SELECT scc.* FROM ShoppingCartCoupons scc WHERE scc.CartID = $1 AND 1 = 0;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Cart_Look(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cartid varchar DEFAULT NULL, memberid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor, OUT _rs7 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  errorflag := 0; errormsg := '';
  r := xp_cart_sets($3, $4, 1);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs3; _rs4 := r._rs4; _rs5 := r._rs5; _rs6 := r._rs6; _rs7 := r._rs7;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_CartFQ_Look(cartid varchar DEFAULT NULL, memberid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor, OUT _rs7 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  r := xp_cart_sets($1, $2, 1);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs3; _rs4 := r._rs4; _rs5 := r._rs5; _rs6 := r._rs6; _rs7 := r._rs7;
END $$;
GO
-- Puts products in the cart: pids, gids and qtys are parallel comma separated lists.
CREATE OR REPLACE FUNCTION XpProc_CartItem_Add(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cartid varchar DEFAULT NULL, memberid integer DEFAULT NULL,
  pids varchar DEFAULT NULL, gids varchar DEFAULT NULL, qtys varchar DEFAULT NULL, ptype integer DEFAULT 1,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor, OUT _rs7 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE a integer[] := xp_splitint($5); b integer[] := xp_splitint($6); q integer[] := xp_splitint($7); i integer; v_gid integer; v_qty integer; r record;
BEGIN
  errorflag := 0; errormsg := '';
  IF COALESCE($3, '') = '' THEN errorflag := 1; errormsg := '购物车不存在'; END IF;
  FOR i IN 1 .. COALESCE(array_length(a, 1), 0) LOOP
    EXIT WHEN errorflag <> 0;
    v_gid := COALESCE(b[i], (SELECT g.GoodsID FROM Goods g WHERE g.ProductID = a[i] ORDER BY g.GoodsID LIMIT 1));
    v_qty := GREATEST(COALESCE(q[i], 1), 1);
    IF COALESCE($8, 1) = 1 AND NOT EXISTS (SELECT 1 FROM Goods g WHERE g.GoodsID = v_gid AND g.ProductID = a[i]) THEN
      errorflag := 2; errormsg := '商品不存在'; EXIT;
    END IF;
    UPDATE ShoppingCart SET Quantity = Quantity + v_qty WHERE CartID = $3 AND ProductID = a[i] AND COALESCE(GoodsID, 0) = COALESCE(v_gid, 0) AND Ptype = COALESCE($8, 1);
    IF NOT FOUND THEN
      PERFORM xp_insert('ShoppingCart', jsonb_build_object('cartid', $3, 'quantity', v_qty, 'productid', a[i], 'items', '', 'addtime', now(),
        'productspecs', COALESCE((SELECT g.GoodsNo FROM Goods g WHERE g.GoodsID = v_gid), ''), 'goodsid', v_gid, 'ptype', COALESCE($8, 1)));
    END IF;
  END LOOP;
  r := xp_cart_sets($3, $4, 1);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs3; _rs4 := r._rs4; _rs5 := r._rs5; _rs6 := r._rs6; _rs7 := r._rs7;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Cart_Update(INOUT pnum integer DEFAULT NULL, INOUT iserrorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL,
  cartid varchar DEFAULT NULL, qty integer DEFAULT NULL, pid integer DEFAULT NULL, gid integer DEFAULT NULL, specs varchar DEFAULT NULL,
  ptype integer DEFAULT 1, sid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  iserrorflag := 0; errormsg := '';
  IF COALESCE($5, 0) <= 0 THEN
    DELETE FROM ShoppingCart WHERE CartID = $4 AND ProductID = $6 AND COALESCE(GoodsID, 0) = COALESCE($7, 0) AND Ptype = COALESCE($9, 1);
  ELSE
    UPDATE ShoppingCart SET Quantity = $5, ProductSpecs = COALESCE($8, ProductSpecs)
      WHERE CartID = $4 AND ProductID = $6 AND COALESCE(GoodsID, 0) = COALESCE($7, 0) AND Ptype = COALESCE($9, 1);
    IF NOT FOUND THEN
      PERFORM xp_insert('ShoppingCart', jsonb_build_object('cartid', $4, 'quantity', $5, 'productid', $6, 'items', '', 'addtime', now(),
        'productspecs', COALESCE($8, ''), 'goodsid', $7, 'ptype', COALESCE($9, 1)));
    END IF;
  END IF;
  SELECT COALESCE(SUM(sc.Quantity), 0) INTO pnum FROM ShoppingCart sc WHERE sc.CartID = $4;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_CartPdtQty_Update(INOUT iserrorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cartid varchar DEFAULT NULL,
  memberid integer DEFAULT NULL, productid integer DEFAULT NULL, goodsid integer DEFAULT NULL, qty integer DEFAULT NULL, ptype integer DEFAULT 1,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor, OUT _rs7 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  iserrorflag := 0; errormsg := '';
  IF COALESCE($7, 0) <= 0 THEN
    DELETE FROM ShoppingCart WHERE CartID = $3 AND ProductID = $5 AND COALESCE(GoodsID, 0) = COALESCE($6, 0) AND Ptype = COALESCE($8, 1);
  ELSE
    UPDATE ShoppingCart SET Quantity = $7 WHERE CartID = $3 AND ProductID = $5 AND COALESCE(GoodsID, 0) = COALESCE($6, 0) AND Ptype = COALESCE($8, 1);
    IF NOT FOUND THEN iserrorflag := 1; errormsg := '购物车中没有该商品'; END IF;
  END IF;
  r := xp_cart_sets($3, $4, 1);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs3; _rs4 := r._rs4; _rs5 := r._rs5; _rs6 := r._rs6; _rs7 := r._rs7;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_CartPdt_Remove(INOUT iserrorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cartid varchar DEFAULT NULL,
  memberid integer DEFAULT NULL, productid integer DEFAULT NULL, goodsid integer DEFAULT NULL, qty integer DEFAULT NULL, ptype integer DEFAULT 1,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor, OUT _rs7 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  iserrorflag := 0; errormsg := '';
  DELETE FROM ShoppingCart WHERE CartID = $3 AND ProductID = $5 AND (COALESCE($6, 0) = 0 OR GoodsID = $6) AND Ptype = COALESCE($8, 1);
  r := xp_cart_sets($3, $4, 1);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs3; _rs4 := r._rs4; _rs5 := r._rs5; _rs6 := r._rs6; _rs7 := r._rs7;
END $$;
GO
-- Checkout page data: 0 products, 1 gifts, 2 totals, 3 suits, 4 coupons this order sends,
-- 5 the member, 6 receiver addresses, 7 payments, 8 shippings, 9 coupons the member may use.
CREATE OR REPLACE FUNCTION xp_checkout_sets(cartid varchar, memberid integer, sid integer,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor,
  OUT _rs6 refcursor, OUT _rs7 refcursor, OUT _rs8 refcursor, OUT _rs9 refcursor, OUT _rs10 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  r := xp_cart_sets($1, $2, 1, $3);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs5; _rs4 := r._rs6; _rs5 := r._rs7;
  OPEN _rs6 FOR SELECT m.MemberID, m.Name, m.Email, m.Score, m.AdvancePayment, m.GroupId, m.Mobile, m.Phone, m.Address, m.PostCode, m.Realname
    FROM Member m WHERE m.MemberID = $2;
  OPEN _rs7 FOR SELECT ra.* FROM ReceiverAddress ra WHERE ra.MemberID = $2 ORDER BY ra.ReceiverAddressID DESC;
  OPEN _rs8 FOR SELECT pm.* FROM Payment pm WHERE pm.Status::int = 1 ORDER BY pm.Sort, pm.PaymentID;
  OPEN _rs9 FOR SELECT sh.* FROM Shipping sh ORDER BY sh.ShippingID;
  -- a member's coupon is unused while its Status is not 1 (XpProc_Coupon_Issue gives 0, XpProc_Coupon_Use refuses 1)
  OPEN _rs10 FOR SELECT cm.*, cm.CouponsMemberID AS UID, c.CouponName, COALESCE(c.Remark, '')::varchar AS Remark
    FROM CouponsMember cm JOIN Coupon c ON c.CouponID = cm.CouponsID
    WHERE cm.MemberID = $2 AND cm.Status::int <> 1 AND COALESCE(cm.OrderID, 0) = 0 AND c.Status = 1 AND (c.EndTime IS NULL OR c.EndTime >= now())
    ORDER BY cm.CouponsMemberID;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Checkout_Init(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cartid varchar DEFAULT NULL,
  memberid integer DEFAULT NULL, sid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor,
  OUT _rs6 refcursor, OUT _rs7 refcursor, OUT _rs8 refcursor, OUT _rs9 refcursor, OUT _rs10 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  errorflag := 0; errormsg := '';
  IF NOT EXISTS (SELECT 1 FROM ShoppingCart sc WHERE sc.CartID = $3) THEN errorflag := 1; errormsg := '购物车是空的'; END IF;
  r := xp_checkout_sets($3, $4, $5);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs3; _rs4 := r._rs4; _rs5 := r._rs5; _rs6 := r._rs6; _rs7 := r._rs7; _rs8 := r._rs8; _rs9 := r._rs9; _rs10 := r._rs10;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_CheckoutFQ_Init(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cartid varchar DEFAULT NULL,
  memberid integer DEFAULT NULL, sid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor,
  OUT _rs6 refcursor, OUT _rs7 refcursor, OUT _rs8 refcursor, OUT _rs9 refcursor, OUT _rs10 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  errorflag := 0; errormsg := '';
  IF NOT EXISTS (SELECT 1 FROM ShoppingCart sc WHERE sc.CartID = $3) THEN errorflag := 1; errormsg := '购物车是空的'; END IF;
  r := xp_checkout_sets($3, $4, $5);
  _rs1 := r._rs1; _rs2 := r._rs2; _rs3 := r._rs3; _rs4 := r._rs4; _rs5 := r._rs5; _rs6 := r._rs6; _rs7 := r._rs7; _rs8 := r._rs8; _rs9 := r._rs9; _rs10 := r._rs10;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_CheckoutSecKill_Init(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cartid varchar DEFAULT NULL,
  memberid integer DEFAULT NULL, sid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor,
  OUT _rs6 refcursor, OUT _rs7 refcursor, OUT _rs8 refcursor, OUT _rs9 refcursor, OUT _rs10 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  errorflag := 0; errormsg := '';
  IF NOT EXISTS (SELECT 1 FROM ShoppingCart sc WHERE sc.CartID = $3) THEN errorflag := 1; errormsg := '购物车是空的'; END IF;
  r := xp_checkout_sets($3, $4, $5);
  -- the six sets Checkout_SecKill.aspx.cs reads: products, totals, addresses, payments, shippings, coupons
  _rs1 := r._rs1; _rs2 := r._rs3; _rs3 := r._rs7; _rs4 := r._rs8; _rs5 := r._rs9; _rs6 := r._rs10;
END $$;
GO
-- An order's number by the back office's rule (Config.OrderNumberRule 'pattern|time format|digits'), as OrderDB.GetOrderNo makes it.
CREATE OR REPLACE FUNCTION xp_order_no(id integer, area varchar DEFAULT '') RETURNS varchar LANGUAGE plpgsql AS $$
DECLARE r text[]; n integer; t text; num text;
BEGIN
  r := string_to_array(COALESCE((SELECT c.OrderNumberRule FROM Config c WHERE c.ConfigID = 1), ''), '|');
  n := COALESCE(NULLIF(trim(r[3]), '')::integer, length(id::text));
  num := CASE WHEN length(id::text) > n THEN right(id::text, n) ELSE lpad(id::text, n, '0') END;
  t := to_char(now(), replace(replace(replace(replace(replace(replace(replace(COALESCE(NULLIF(trim(r[2]), ''), 'yyMMdd'),
    'yyyy', 'YYYY'), 'yy', 'YY'), 'dd', 'DD'), 'HH', 'HH24'), 'hh', 'HH12'), 'mm', 'MI'), 'ss', 'SS'));
  RETURN replace(replace(replace(replace(replace(replace(COALESCE(r[1], ''), '{Area}', COALESCE(area, '')), '{Time}', t), '{Number}', num),
    '{area}', COALESCE(area, '')), '{time}', t), '{number}', num);
END $$;
GO
-- Makes an order from the cart: Orders row, OrderProduct rows, the cart emptied.
CREATE OR REPLACE FUNCTION XpProc_Order_Make(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, INOUT orderID integer DEFAULT NULL,
  INOUT orderNo varchar DEFAULT NULL, INOUT usedScore numeric DEFAULT NULL, INOUT scoreSubMoney numeric DEFAULT NULL, INOUT usedAdvPayment numeric DEFAULT NULL,
  INOUT pmtPdtPrice numeric DEFAULT NULL, INOUT totalPrice numeric DEFAULT NULL,
  cartID varchar DEFAULT NULL, memberID integer DEFAULT NULL, membername varchar DEFAULT NULL, rName varchar DEFAULT NULL, rEmail varchar DEFAULT NULL,
  rMobile varchar DEFAULT NULL, rPhone varchar DEFAULT NULL, rPostalcode varchar DEFAULT NULL, rAddress varchar DEFAULT NULL, topAreaID integer DEFAULT NULL,
  subAreaID integer DEFAULT NULL, thirdAreaID integer DEFAULT NULL, isSaveAddress integer DEFAULT 0, shipAddressID integer DEFAULT NULL, payType integer DEFAULT NULL,
  shippingID integer DEFAULT NULL, shippingTime varchar DEFAULT NULL, code varchar DEFAULT NULL, useadvpay integer DEFAULT 0, needInvoice integer DEFAULT 0,
  invoiceType integer DEFAULT NULL, invoiceHead varchar DEFAULT NULL, isDetails smallint DEFAULT NULL, invoiceContent varchar DEFAULT NULL, taxRate numeric DEFAULT 0,
  remark varchar DEFAULT NULL, orderType integer DEFAULT 0, addMethod integer DEFAULT 0, ztdID integer DEFAULT NULL, ztdNo varchar DEFAULT NULL,
  ztdAdminID integer DEFAULT NULL, addIP varchar DEFAULT NULL, supplierid integer DEFAULT NULL, bankid integer DEFAULT NULL, period integer DEFAULT NULL,
  password varchar DEFAULT NULL, ztdAdminName varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_cart varchar := XpProc_Order_Make.cartID; v_mid integer := COALESCE(XpProc_Order_Make.memberID, 0); v_pdt numeric; v_qty integer; v_weight numeric;
  v_score numeric; v_ship numeric; v_adv numeric := 0; v_tax numeric := 0; v_total numeric; v_id integer; v_no varchar; v_sid integer := XpProc_Order_Make.supplierid;
  v_cpn record; v_cv numeric := 0; v_shipfree integer := 0;
BEGIN
  errorFlag := 0; errorMsg := ''; usedScore := 0; scoreSubMoney := 0; usedAdvPayment := 0; pmtPdtPrice := 0; totalPrice := 0;
  SELECT COALESCE(SUM(xp_member_price(sc.GoodsID, v_mid) * sc.Quantity), 0), COALESCE(SUM(sc.Quantity), 0),
         COALESCE(SUM(g.Weight * sc.Quantity), 0), COALESCE(SUM(g.Score * sc.Quantity), 0)
    INTO v_pdt, v_qty, v_weight, v_score
  FROM ShoppingCart sc JOIN Goods g ON g.GoodsID = sc.GoodsID JOIN Product p ON p.ProductID = sc.ProductID
  WHERE sc.CartID = v_cart AND sc.Ptype = 1 AND (v_sid IS NULL OR v_sid < 0 OR COALESCE(p.SupplierID, 0) = v_sid);
  IF v_qty = 0 THEN errorFlag := 1; errorMsg := '购物车是空的'; RETURN; END IF;
  IF COALESCE(XpProc_Order_Make.rName, '') = '' OR COALESCE(XpProc_Order_Make.rAddress, '') = '' THEN
    errorFlag := 2; errorMsg := '请填写收货人和地址'; RETURN;
  END IF;
  -- the fee the checkout showed for the delivery area (XpProc_AreaShipping_Get)
  v_ship := CASE WHEN COALESCE(XpProc_Order_Make.shippingID, 0) > 0 THEN xp_shipfee(COALESCE(NULLIF(XpProc_Order_Make.thirdAreaID, 0),
    NULLIF(XpProc_Order_Make.subAreaID, 0), XpProc_Order_Make.topAreaID, 0), XpProc_Order_Make.shippingID, v_pdt, v_weight, v_qty,
    EXISTS (SELECT 1 FROM Payment pm WHERE pm.PaymentID = XpProc_Order_Make.payType AND pm.PayType = 5)) END;
  v_ship := COALESCE(v_ship, 0);
  IF xp_shipfree(COALESCE(NULLIF(XpProc_Order_Make.subAreaID, 0), XpProc_Order_Make.topAreaID, 0), v_pdt) THEN v_ship := 0; v_shipfree := 1; END IF;
  IF COALESCE(XpProc_Order_Make.needInvoice, 0) = 1 THEN v_tax := round(v_pdt * COALESCE(XpProc_Order_Make.taxRate, 0) / 100, 2); END IF;
  v_total := v_pdt + v_ship + v_tax;
  -- the coupon the cart holds (XpProc_Coupon_Use), still unused and in date
  SELECT cm.CouponsMemberID, cm.CouponsCode, c.CouponID, c.CouponName, c.CouponValue INTO v_cpn
    FROM ShoppingCartCoupons scc JOIN CouponsMember cm ON cm.CouponsCode = scc.CouponsCode JOIN Coupon c ON c.CouponID = cm.CouponsID
    WHERE scc.CartID = v_cart AND cm.Status <> 1 AND COALESCE(cm.OrderID, 0) = 0 AND c.Status = 1 AND (c.EndTime IS NULL OR c.EndTime >= now())
      AND v_pdt >= COALESCE(c.MinMoney, 0) AND (COALESCE(c.SupplierID, 0) = 0 OR c.SupplierID = COALESCE(v_sid, -1))
    LIMIT 1;
  IF v_cpn.CouponsMemberID IS NOT NULL THEN
    v_cv := LEAST(COALESCE(v_cpn.CouponValue, 0), v_pdt);
    v_total := v_total - v_cv;
  END IF;
  IF COALESCE(XpProc_Order_Make.useadvpay, 0) = 1 AND v_mid > 0 THEN
    SELECT LEAST(COALESCE(m.AdvancePayment, 0), v_total) INTO v_adv FROM Member m WHERE m.MemberID = v_mid;
    v_adv := GREATEST(COALESCE(v_adv, 0), 0);
    UPDATE Member SET AdvancePayment = AdvancePayment - v_adv WHERE MemberID = v_mid;
  END IF;
  v_id := xp_insert('Orders', jsonb_build_object('memberid', v_mid, 'ordertime', now(), 'lastmodify', v_mid,
    'buyername', COALESCE(XpProc_Order_Make.membername, ''), 'buyerphone', COALESCE(XpProc_Order_Make.rPhone, ''),
    'buyeremail', COALESCE(XpProc_Order_Make.rEmail, ''), 'buyeraddress', XpProc_Order_Make.rAddress, 'buyerpostalcode', COALESCE(XpProc_Order_Make.rPostalcode, ''),
    'receivername', XpProc_Order_Make.rName, 'receiverphone', COALESCE(XpProc_Order_Make.rPhone, ''), 'receivermobile', COALESCE(XpProc_Order_Make.rMobile, ''),
    'receiveremail', COALESCE(XpProc_Order_Make.rEmail, ''), 'receiveraddress', XpProc_Order_Make.rAddress,
    'receiverpostalcode', COALESCE(XpProc_Order_Make.rPostalcode, ''), 'remark', COALESCE(XpProc_Order_Make.remark, ''),
    'totalprice', v_total, 'productprice', v_pdt, 'customitemprice', 0, 'discount', 0, 'shipprice', v_ship, 'advancepayment', v_adv,
    'needpaymoney', v_total - v_adv, 'paymenttype', XpProc_Order_Make.payType, 'shippingtype', XpProc_Order_Make.shippingID, 'score', v_score,
    'weight', v_weight, 'quantity', v_qty, 'needinvoice', COALESCE(XpProc_Order_Make.needInvoice, 0), 'taxprice', v_tax, 'cltcharge', 0,
    'paytype', COALESCE((SELECT pm.PayType FROM Payment pm WHERE pm.PaymentID = XpProc_Order_Make.payType), XpProc_Order_Make.payType), 'status', 0, 'code', COALESCE(XpProc_Order_Make.code, ''),
    'isshippingfree', v_shipfree) || jsonb_build_object('type', 0, 'favourable', 0, 'ztdno', COALESCE(XpProc_Order_Make.ztdNo, ''), 'istoerp', 0,
    'ordertype', COALESCE(XpProc_Order_Make.orderType, 0), 'addmethod', COALESCE(XpProc_Order_Make.addMethod, 0),
    'addressid', XpProc_Order_Make.shipAddressID, 'usedscore', 0, 'scoreamount', 0, 'supplierid', COALESCE(v_sid, 0),
    'invoicetype', XpProc_Order_Make.invoiceType, 'invoicehead', XpProc_Order_Make.invoiceHead, 'invoicecontent', XpProc_Order_Make.invoiceContent,
    'shippingtime', XpProc_Order_Make.shippingTime, 'addip', XpProc_Order_Make.addIP, 'topareaid', XpProc_Order_Make.topAreaID,
    'subareaid', XpProc_Order_Make.subAreaID, 'thirdareaid', XpProc_Order_Make.thirdAreaID, 'couponsmemberid', COALESCE(v_cpn.CouponsMemberID, 0),
    'couponname', COALESCE(v_cpn.CouponName, ''), 'couponvalue', v_cv))::integer;
  v_no := xp_order_no(v_id);
  UPDATE Orders SET OrderNo = v_no WHERE OrderID = v_id;
  IF v_adv > 0 THEN
    INSERT INTO AdvancePayment (MemberID, AdvancePayment, Remark, WorkPeople, AddTime) VALUES (v_mid, -v_adv, '订单 ' || v_no, COALESCE(XpProc_Order_Make.membername, ''), now());
  END IF;
  IF v_cpn.CouponsMemberID IS NOT NULL THEN
    UPDATE CouponsMember SET Status = 1, UsedTimes = COALESCE(UsedTimes, 0) + 1, OrderID = v_id, OrderNo = v_no WHERE CouponsMemberID = v_cpn.CouponsMemberID;
    UPDATE Coupon SET UsedNumber = COALESCE(UsedNumber, 0) + 1 WHERE CouponID = v_cpn.CouponID;
    INSERT INTO CouponsUsedItems (CouponsCode, CouponsID, CouponsName, OrderID, OrderNo, Type, UseTime)
      VALUES (v_cpn.CouponsCode, v_cpn.CouponID, COALESCE(v_cpn.CouponName, ''), v_id, v_no, 0, now());
  END IF;
  DELETE FROM ShoppingCartCoupons WHERE CartID = v_cart;
  INSERT INTO OrderProduct (OrderID, ProductID, Items, Quantity, UnitPrice, SubPrice, ItemsPrice, Remark, IsDiscount, ProductName, ProductSpecs,
      ProductNo, ThumbnailImg, CategoryID, BrandID, GoodsID, UsedScore, Ptype, GiftScore, GiftGetType)
    SELECT v_id, sc.ProductID, COALESCE(sc.Items, ''), sc.Quantity, xp_member_price(sc.GoodsID, v_mid),
      xp_member_price(sc.GoodsID, v_mid) * sc.Quantity, 0, '', p.IsDiscount, p.ProductName, COALESCE(sc.ProductSpecs, ''), p.ProductNo,
      p.ThumbnailImg, p.CategoryID, p.BrandID, sc.GoodsID, 0, sc.Ptype, 0, 0
    FROM ShoppingCart sc JOIN Product p ON p.ProductID = sc.ProductID
    WHERE sc.CartID = v_cart AND sc.Ptype = 1 AND (v_sid IS NULL OR v_sid < 0 OR COALESCE(p.SupplierID, 0) = v_sid);
  UPDATE Goods g SET Storage = g.Storage - sc.Quantity FROM ShoppingCart sc
    WHERE sc.CartID = v_cart AND sc.GoodsID = g.GoodsID AND sc.Ptype = 1;
  UPDATE Product p SET Storage = (SELECT COALESCE(SUM(g.Storage), 0) FROM Goods g WHERE g.ProductID = p.ProductID)
    WHERE p.ProductID IN (SELECT sc.ProductID FROM ShoppingCart sc WHERE sc.CartID = v_cart AND sc.Ptype = 1);
  DELETE FROM ShoppingCart sc WHERE sc.CartID = v_cart
    AND (v_sid IS NULL OR v_sid < 0 OR EXISTS (SELECT 1 FROM Product p WHERE p.ProductID = sc.ProductID AND COALESCE(p.SupplierID, 0) = v_sid));
  IF COALESCE(XpProc_Order_Make.isSaveAddress, 0) = 1 AND v_mid > 0 THEN
    PERFORM xp_insert('ReceiverAddress', jsonb_build_object('memberid', v_mid, 'receivername', XpProc_Order_Make.rName,
      'receiveremail', XpProc_Order_Make.rEmail, 'receivermobile', XpProc_Order_Make.rMobile, 'receiverphone', XpProc_Order_Make.rPhone,
      'receiverzip', XpProc_Order_Make.rPostalcode, 'receiveraddress', XpProc_Order_Make.rAddress,
      'addressid', concat_ws(',', COALESCE(XpProc_Order_Make.topAreaID, 0), COALESCE(XpProc_Order_Make.subAreaID, 0), COALESCE(XpProc_Order_Make.thirdAreaID, 0))));
  END IF;
  orderID := v_id; orderNo := v_no; usedAdvPayment := v_adv; pmtPdtPrice := v_pdt; totalPrice := v_total;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_OrderSecKill_Make(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, INOUT orderID integer DEFAULT NULL,
  INOUT orderNo varchar DEFAULT NULL, INOUT usedScore numeric DEFAULT NULL, INOUT scoreSubMoney numeric DEFAULT NULL, INOUT usedAdvPayment numeric DEFAULT NULL,
  INOUT pmtPdtPrice numeric DEFAULT NULL, INOUT totalPrice numeric DEFAULT NULL,
  cartID varchar DEFAULT NULL, memberID integer DEFAULT NULL, membername varchar DEFAULT NULL, rName varchar DEFAULT NULL, rEmail varchar DEFAULT NULL,
  rMobile varchar DEFAULT NULL, rPhone varchar DEFAULT NULL, rPostalcode varchar DEFAULT NULL, rAddress varchar DEFAULT NULL, topAreaID integer DEFAULT NULL,
  subAreaID integer DEFAULT NULL, thirdAreaID integer DEFAULT NULL, isSaveAddress integer DEFAULT 0, shipAddressID integer DEFAULT NULL, payType integer DEFAULT NULL,
  shippingID integer DEFAULT NULL, shippingTime varchar DEFAULT NULL, code varchar DEFAULT NULL, useadvpay integer DEFAULT 0, needInvoice integer DEFAULT 0,
  invoiceType integer DEFAULT NULL, invoiceHead varchar DEFAULT NULL, isDetails smallint DEFAULT NULL, invoiceContent varchar DEFAULT NULL, taxRate numeric DEFAULT 0,
  remark varchar DEFAULT NULL, orderType integer DEFAULT 0, addMethod integer DEFAULT 0, ztdID integer DEFAULT NULL, ztdNo varchar DEFAULT NULL,
  ztdAdminID integer DEFAULT NULL, addIP varchar DEFAULT NULL, supplierid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record;
BEGIN
  r := XpProc_Order_Make(NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24, $25,
    $26, $27, $28, $29, $30, $31, $32, $33, $34, $35, $36, $37, $38, $39, $40, $41, $42);
  errorFlag := r.errorFlag; errorMsg := r.errorMsg; orderID := r.orderID; orderNo := r.orderNo; usedScore := r.usedScore; scoreSubMoney := r.scoreSubMoney;
  usedAdvPayment := r.usedAdvPayment; pmtPdtPrice := r.pmtPdtPrice; totalPrice := r.totalPrice;
END $$;
GO
-- Administrator sign-in: the out values, and the permissions of the administrator's role as rows.
CREATE OR REPLACE FUNCTION XpProc_Admin_Login(INOUT adminID integer DEFAULT NULL, INOUT adminname varchar DEFAULT NULL, INOUT realname varchar DEFAULT NULL,
  INOUT roleid integer DEFAULT NULL, INOUT flag integer DEFAULT NULL, INOUT status integer DEFAULT NULL, name varchar DEFAULT NULL, password varchar DEFAULT NULL,
  ip varchar DEFAULT NULL, sessionID varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE a record;
BEGIN
  adminID := -1; adminname := ''; realname := ''; roleid := 0; flag := -1; status := -1;
  SELECT ad.* INTO a FROM Admin ad WHERE ad.AdminName = $7 AND ad.Password = $8 ORDER BY ad.AdminID LIMIT 1;
  IF FOUND THEN
    adminID := a.AdminID; adminname := a.AdminName; realname := COALESCE(a.RealName, ''); roleid := COALESCE(a.RoleID, 0);
    flag := COALESCE(a.Flag::integer, 0); status := COALESCE(a.Status::integer, 0);
  END IF;
  OPEN _rs FOR SELECT rp.Permission FROM RolePermission rp JOIN Role r ON r.RoleID = rp.RoleID
    WHERE rp.RoleID = XpProc_Admin_Login.roleid AND XpProc_Admin_Login.adminID > 0 AND r.Status::int = 1;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_AdminDetail_Get(INOUT adminname varchar DEFAULT NULL, INOUT realname varchar DEFAULT NULL, INOUT roleid integer DEFAULT NULL,
  INOUT flag integer DEFAULT NULL, INOUT status integer DEFAULT NULL, adminID integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE a record;
BEGIN
  SELECT ad.* INTO a FROM Admin ad WHERE ad.AdminID = $6;
  IF FOUND THEN
    adminname := a.AdminName; realname := COALESCE(a.RealName, ''); roleid := COALESCE(a.RoleID, -1);
    flag := COALESCE(a.Flag::integer, 0); status := COALESCE(a.Status::integer, -1);
  END IF;
  OPEN _rs FOR SELECT rp.Permission FROM RolePermission rp JOIN Role r ON r.RoleID = rp.RoleID
    WHERE rp.RoleID = XpProc_AdminDetail_Get.roleid AND r.Status::int = 1;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Admin_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, adminname varchar DEFAULT NULL,
  password varchar DEFAULT NULL, flag integer DEFAULT 0, realname varchar DEFAULT NULL, roleid integer DEFAULT NULL, status integer DEFAULT 1)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  IF EXISTS (SELECT 1 FROM Admin a WHERE a.AdminName = $3) THEN errorFlag := 1; errorMsg := '管理员名称已存在'; RETURN; END IF;
  PERFORM xp_insert('Admin', jsonb_build_object('adminname', $3, 'password', $4, 'flag', $5, 'realname', $6, 'roleid', $7, 'status', $8, 'power', '', 'memberid', 0));
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Admin_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, adminid integer DEFAULT NULL,
  adminname varchar DEFAULT NULL, password varchar DEFAULT NULL, realname varchar DEFAULT NULL, roleid integer DEFAULT NULL, status integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  IF EXISTS (SELECT 1 FROM Admin a WHERE a.AdminName = $4 AND a.AdminID <> $3) THEN errorFlag := 1; errorMsg := '管理员名称已存在'; RETURN; END IF;
  IF xp_update('Admin', 'AdminID', jsonb_build_object('adminid', $3, 'adminname', $4, 'password', NULLIF($5, ''), 'realname', $6, 'roleid', $7, 'status', $8)) = 0 THEN
    errorFlag := 1; errorMsg := '管理员不存在';
  END IF;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Admin_Delete(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, adminid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  DELETE FROM Admin WHERE AdminID = $3;
  IF NOT FOUND THEN errorFlag := 1; errorMsg := '管理员不存在'; END IF;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_AdminPassword_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, adminid integer DEFAULT NULL,
  password varchar DEFAULT NULL, oldpassword varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  UPDATE Admin SET Password = $4 WHERE AdminID = $3 AND Password = $5;
  IF NOT FOUND THEN errorFlag := 1; errorMsg := '原密码错误'; END IF;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_MemberPassword_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, adminID integer DEFAULT NULL,
  memberName varchar DEFAULT NULL, adminPassword varchar DEFAULT NULL, memberPassword varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  IF NOT EXISTS (SELECT 1 FROM Admin a WHERE a.AdminID = $3 AND a.Password = $5) THEN errorFlag := 1; errorMsg := '管理员密码错误'; RETURN; END IF;
  UPDATE Member SET Password = $6 WHERE Name = $4 AND Status >= 0;
  IF NOT FOUND THEN errorFlag := 2; errorMsg := '会员不存在'; END IF;
END $$;
GO
-- memberIDs and changedScores are parallel lists; flag 1 sets the score to the value, otherwise it is added.
CREATE OR REPLACE FUNCTION XpProc_MemberScore_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, memberIDs varchar DEFAULT NULL,
  changedScores varchar DEFAULT NULL, adminID integer DEFAULT NULL, realName varchar DEFAULT NULL, flag integer DEFAULT 0, modifyIP varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE ids integer[] := xp_splitint($3); sc integer[] := xp_splitint($4); i integer; v integer; old integer;
BEGIN
  errorFlag := 0; errorMsg := '';
  FOR i IN 1 .. COALESCE(array_length(ids, 1), 0) LOOP
    v := COALESCE(sc[i], sc[1], 0);
    SELECT m.Score INTO old FROM Member m WHERE m.MemberID = ids[i];
    CONTINUE WHEN NOT FOUND;
    IF COALESCE($7, 0) = 1 THEN v := v - COALESCE(old, 0); END IF;
    UPDATE Member SET Score = COALESCE(Score, 0) + v WHERE MemberID = ids[i];
    IF v <> 0 THEN
      INSERT INTO ScoreLog (ScoreLogID, MemberID, Score, Remark, WorkPeople, OperateType, AddTime)
      VALUES ((SELECT COALESCE(MAX(s.ScoreLogID), 0) + 1 FROM ScoreLog s), ids[i], abs(v), 'changed by administrator', COALESCE($6, ''), CASE WHEN v > 0 THEN 1 ELSE 0 END, now());
    END IF;
  END LOOP;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Role_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, rolename varchar DEFAULT NULL,
  remark varchar DEFAULT NULL, status integer DEFAULT 1)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  IF EXISTS (SELECT 1 FROM Role r WHERE r.RoleName = $3) THEN errorFlag := 1; errorMsg := '角色名称已存在'; RETURN; END IF;
  PERFORM xp_insert('Role', jsonb_build_object('rolename', $3, 'remark', $4, 'status', $5));
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Role_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, roleid integer DEFAULT NULL,
  rolename varchar DEFAULT NULL, remark varchar DEFAULT NULL, status integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  IF EXISTS (SELECT 1 FROM Role r WHERE r.RoleName = $4 AND r.RoleID <> $3) THEN errorFlag := 1; errorMsg := '角色名称已存在'; RETURN; END IF;
  IF xp_update('Role', 'RoleID', jsonb_build_object('roleid', $3, 'rolename', $4, 'remark', $5, 'status', $6)) = 0 THEN errorFlag := 1; errorMsg := '角色不存在'; END IF;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_Role_Delete(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, roleid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  IF EXISTS (SELECT 1 FROM Admin a WHERE a.RoleID = $3) THEN errorFlag := 1; errorMsg := '该角色下还有管理员，不能删除'; RETURN; END IF;
  DELETE FROM RolePermission WHERE RoleID = $3;
  DELETE FROM Role WHERE RoleID = $3;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_RolePermission_Get(INOUT rolename varchar DEFAULT NULL, roleid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  SELECT r.RoleName INTO rolename FROM Role r WHERE r.RoleID = $2;
  OPEN _rs FOR SELECT rp.* FROM RolePermission rp WHERE rp.RoleID = $2 ORDER BY rp.Permission;
END $$;
GO
-- pids: the permission names, separated by |
CREATE OR REPLACE FUNCTION XpProc_RolePermission_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, roleid integer DEFAULT NULL,
  adduser varchar DEFAULT NULL, pids varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE p text;
BEGIN
  errorFlag := 0; errorMsg := '';
  IF NOT EXISTS (SELECT 1 FROM Role r WHERE r.RoleID = $3) THEN errorFlag := 1; errorMsg := '角色不存在'; RETURN; END IF;
  DELETE FROM RolePermission WHERE RoleID = $3;
  FOREACH p IN ARRAY xp_split($5, '|') LOOP
    PERFORM xp_insert('RolePermission', jsonb_build_object('roleid', $3, 'permission', p, 'adduser', $4, 'addtime', now()));
  END LOOP;
END $$;
GO
-- Home page: 0 the floors of the shop, 1 the products shown on them.
CREATE OR REPLACE FUNCTION XpProc_Default_Init(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0; errorMsg := '';
  OPEN _rs1 FOR SELECT f.* FROM Floor f WHERE f.Status::int = 1 AND COALESCE(f.SupplierID, 0) = 0 AND COALESCE(f.CatID, 0) = 0 ORDER BY f.Sort, f.FloorID;
  OPEN _rs2 FOR SELECT fp.FloorID, fp.Sort AS FloorSort, p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder,
      p.ShortDesc, p.BrandID, p.BrandName, p.CategoryID
    FROM FloorProduct fp JOIN Floor f ON f.FloorID = fp.FloorID JOIN Product p ON p.ProductID = fp.ProductID
    WHERE f.Status::int = 1 AND COALESCE(f.SupplierID, 0) = 0 AND COALESCE(f.CatID, 0) = 0 AND p.Status::int = 1 AND p.IsForSale::int = 1 AND COALESCE(p.IsDel::int, 0) = 0
    ORDER BY fp.FloorID, fp.Sort, p.ProductID;
END $$;
GO
-- Channel (top category) page: 0 the category, 1 its floors, 2 their products, 3 their activities,
-- 4 the brands of the category, 5 commended products, 6 newest products.
CREATE OR REPLACE FUNCTION XpProc_Channel_Init(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, cid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor, OUT _rs7 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_no varchar := f_GetCategoryNo($3);
BEGIN
  errorFlag := 0; errorMsg := '';
  IF v_no IS NULL THEN errorFlag := 1; errorMsg := '分类不存在'; END IF;
  OPEN _rs1 FOR SELECT c.* FROM Category c WHERE c.CategoryID = $3;
  OPEN _rs2 FOR SELECT f.* FROM Floor f WHERE f.Status::int = 1 AND f.CatID = $3 ORDER BY f.Sort, f.FloorID;
  OPEN _rs3 FOR SELECT fp.FloorID, fp.Sort AS FloorSort, p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg,
      p.ShortDesc, p.BrandID, p.BrandName, p.CategoryID
    FROM FloorProduct fp JOIN Floor f ON f.FloorID = fp.FloorID JOIN Product p ON p.ProductID = fp.ProductID
    WHERE f.Status::int = 1 AND f.CatID = $3 AND p.Status::int = 1 AND p.IsForSale::int = 1 ORDER BY fp.FloorID, fp.Sort;
  OPEN _rs4 FOR SELECT a.* FROM Activity a WHERE a.Status::int = 1 ORDER BY a.ActivityID DESC LIMIT 10;
  OPEN _rs5 FOR SELECT DISTINCT b.* FROM Brand b JOIN CatBrand cb ON cb.BrandID = b.BrandID
    WHERE f_GetCategoryNo(cb.CategoryID)::text LIKE v_no || '%';
  OPEN _rs6 FOR SELECT p.* FROM Product p WHERE p.Status::int = 1 AND p.IsForSale::int = 1 AND COALESCE(p.IsDel::int, 0) = 0 AND p.CategoryNo::text LIKE v_no || '%'
    ORDER BY p.Sort, p.ProductID DESC LIMIT 10;
  OPEN _rs7 FOR SELECT p.* FROM Product p WHERE p.Status::int = 1 AND p.IsForSale::int = 1 AND COALESCE(p.IsDel::int, 0) = 0 AND p.CategoryNo::text LIKE v_no || '%'
    ORDER BY p.AddTime DESC LIMIT 10;
END $$;
GO
-- Catalogue search: 0 the page of products, 1 the categories under the category, 2 the brands found.
DO $do$ BEGIN EXECUTE format($f$
CREATE OR REPLACE FUNCTION XpProc_PdtSearch_Init(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL, INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL, INOUT %I varchar DEFAULT NULL, keyword varchar DEFAULT NULL, keysql varchar DEFAULT NULL, cid varchar DEFAULT NULL,
  subcat varchar DEFAULT NULL, bid varchar DEFAULT NULL, lowprice numeric DEFAULT NULL, highprice numeric DEFAULT NULL, p varchar DEFAULT NULL,
  sort varchar DEFAULT NULL, supplierid integer DEFAULT NULL, pagesize integer DEFAULT 20, pageno integer DEFAULT 1,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor)
LANGUAGE plpgsql AS $body$
#variable_conflict use_column
DECLARE w text := 'p.Status::int = 1 AND p.IsForSale::int = 1 AND COALESCE(p.IsDel::int, 0) = 0'; v_cat integer; v_no varchar; o text; n integer; pg integer;
BEGIN
  errorflag := 0; errormsg := '';
  v_cat := CASE WHEN $8 ~ '^[0-9]+$' THEN $8::integer END;
  IF $9 ~ '^[0-9]+$' AND $9::integer > 0 THEN v_cat := $9::integer; END IF;
  IF v_cat > 0 THEN
    v_no := f_GetCategoryNo(v_cat);
    w := w || format(' AND p.CategoryNo::text LIKE %%L', COALESCE(v_no, '-') || '%%');
    SELECT string_agg(c.Name, ' > ' ORDER BY length(c.CategoryNo::text)) INTO $5 FROM Category c WHERE v_no LIKE c.CategoryNo::text || '%%';
  END IF;
  IF $10 ~ '^[0-9]+$' AND $10::integer > 0 THEN w := w || format(' AND p.BrandID = %%s', $10::integer); END IF;
  IF COALESCE($6, '') <> '' THEN w := w || format(' AND (p.ProductName ILIKE %%L OR p.Keyword ILIKE %%L)', '%%' || $6 || '%%', '%%' || $6 || '%%'); END IF;
  IF COALESCE($7, '') <> '' THEN w := w || ' AND (' || xp_tsql($7) || ')'; END IF;
  IF COALESCE($13, '') <> '' THEN w := w || ' AND (' || xp_tsql($13) || ')'; END IF;
  IF COALESCE($11, 0) > 0 THEN w := w || format(' AND p.MemberPrice >= %%s', $11); END IF;
  IF COALESCE($12, 0) > 0 THEN w := w || format(' AND p.MemberPrice <= %%s', $12); END IF;
  IF COALESCE($15, -1) >= 0 THEN w := w || format(' AND COALESCE(p.SupplierID, 0) = %%s', $15); END IF;
  o := CASE lower(COALESCE($14, ''))
    WHEN 'price' THEN 'p.MemberPrice' WHEN 'price_desc' THEN 'p.MemberPrice DESC' WHEN 'pricedesc' THEN 'p.MemberPrice DESC'
    WHEN 'sale' THEN 'p.SaleNum DESC' WHEN 'hits' THEN 'p.Hits DESC' WHEN 'time' THEN 'p.AddTime DESC' WHEN 'new' THEN 'p.AddTime DESC'
    ELSE 'p.Sort, p.ProductID DESC' END;
  n := GREATEST(COALESCE($16, 20), 1); pg := GREATEST(COALESCE($17, 1), 1);
  EXECUTE 'SELECT count(*) FROM Product p WHERE ' || w INTO totalcount;
  totalpage := (totalcount + n - 1) / n;
  OPEN _rs1 FOR EXECUTE 'SELECT p.* FROM Product p WHERE ' || w || ' ORDER BY ' || o || ' LIMIT ' || n || ' OFFSET ' || ((pg - 1) * n);
  OPEN _rs2 FOR SELECT c.* FROM Category c WHERE c.ParentID = COALESCE(v_cat, 0) ORDER BY c.CategoryNo;
  OPEN _rs3 FOR EXECUTE 'SELECT b.BrandID, b.BrandName, count(*) AS Num FROM Product p JOIN Brand b ON b.BrandID = p.BrandID WHERE ' || w
    || ' GROUP BY b.BrandID, b.BrandName ORDER BY b.BrandName';
END $body$
$f$, 'position'); END $do$;
COMMENT ON FUNCTION XpProc_PdtSearch_Init IS 'tsql: keysql, p';
GO
-- product for the edit pages (ProductAdd_Step2.aspx.cs:129-133, store_product_add2.aspx.cs:87-89): Tables[0] the product (with SupplierName, PdtDB.GetPdtDetail), [1] its pictures,
-- [2] its fittings, [3] its related products; catpath: the ids of its categories, root first
CREATE OR REPLACE FUNCTION XpProc_PdtInfo_Select(INOUT catpath varchar DEFAULT NULL, pid integer DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor,
  OUT _rs3 refcursor, OUT _rs4 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_no varchar;
BEGIN
  SELECT p.CategoryNo INTO v_no FROM Product p WHERE p.ProductID = $2;
  SELECT string_agg(c.CategoryID::text, ',' ORDER BY length(c.CategoryNo::text)) INTO catpath FROM Category c WHERE v_no LIKE c.CategoryNo::text || '%';
  OPEN _rs1 FOR SELECT p.*, COALESCE(s.SupplierName, '') AS SupplierName FROM Product p LEFT JOIN Supplier s ON s.SupplierID = p.SupplierID
    WHERE p.ProductID = $2;
  OPEN _rs2 FOR SELECT i.ImgID, p.ImgFolder AS imgfolder, i.img1, i.img2, i.img3, i.img4, i.img5, i.img6, i.Pos
    FROM PdtImg i JOIN Product p ON p.ProductID = i.pid WHERE i.pid = $2 ORDER BY i.Pos, i.ImgID;
  OPEN _rs3 FOR SELECT p.ProductID, p.ProductName, p.ProductNo, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM PdtRelate r JOIN Product p ON p.ProductID = r.RelateID WHERE r.ProductID = $2 AND r.RelateType = 1 ORDER BY p.ProductID;
  OPEN _rs4 FOR SELECT p.ProductID, p.ProductName, p.ProductNo, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM PdtRelate r JOIN Product p ON p.ProductID = r.RelateID WHERE r.ProductID = $2 AND r.RelateType = 2 ORDER BY p.ProductID;
END $$;
GO
-- Runs a batch of SQL given as text (DbOperator.RunSql).
CREATE OR REPLACE FUNCTION Pr_RunSQL(sql text DEFAULT NULL) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
  IF COALESCE(btrim($1), '') <> '' THEN EXECUTE xp_tsql($1); END IF;
END $$;
COMMENT ON FUNCTION Pr_RunSQL IS 'tsql: sql';
GO
-- The names of the categories from the top down to cid (and the brand's name when brandid is given).
CREATE OR REPLACE FUNCTION p_get_category_path(cid integer DEFAULT NULL, brandid integer DEFAULT NULL, INOUT result varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_no text;
BEGIN
  SELECT c.CategoryNo::text INTO v_no FROM Category c WHERE c.CategoryID = $1;
  SELECT string_agg(c.Name, ' > ' ORDER BY length(c.CategoryNo::text)) INTO result FROM Category c WHERE v_no LIKE c.CategoryNo::text || '%';
  IF COALESCE($2, 0) > 0 THEN
    result := COALESCE(result || ' > ', '') || COALESCE((SELECT b.BrandName FROM Brand b WHERE b.BrandID = $2), '');
  END IF;
  result := COALESCE(result, '');
END $$;
GO
-- Sets the limited-time prices of products (lists separated by commas, item by item): each
-- product's BuyLimit row is replaced. Returns the rows written.
CREATE OR REPLACE FUNCTION P_BuyLimit(productIDs varchar DEFAULT NULL,
  limitPrices varchar DEFAULT NULL,
  startTimes varchar DEFAULT NULL,
  endTimes varchar DEFAULT NULL,
  quantitys varchar DEFAULT NULL,
  catID varchar DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
DECLARE p text[] := xp_split(productIDs); pr text[] := xp_split(limitPrices); st text[] := xp_split(startTimes); et text[] := xp_split(endTimes);
  q text[] := xp_split(quantitys); i integer;
BEGIN
  _rowcount := 0;
  FOR i IN 1 .. COALESCE(array_length(p, 1), 0) LOOP
    CONTINUE WHEN p[i] !~ '^[0-9]+$';
    DELETE FROM BuyLimit b WHERE b.ProductID = p[i]::integer;
    INSERT INTO BuyLimit (ProductID, LimitPrice, StartTime, EndTime, Quantity, CategoryID, IsBuyLimited)
      VALUES (p[i]::integer, COALESCE(NULLIF(pr[i], '')::numeric, 0), NULLIF(st[i], '')::timestamp, NULLIF(et[i], '')::timestamp,
        COALESCE(NULLIF(q[i], '')::integer, 0), CASE WHEN catID ~ '^-?[0-9]+$' THEN catID::integer ELSE 0 END, 1);
    _rowcount := _rowcount + 1;
  END LOOP;
END $$;
GO
-- Moves a product category with its sub-categories under a new parent (CategoryDB.UpdateCategoryNo):
-- see xp_category_move. The moved categories' ParentID and their products' CategoryNo follow.
CREATE OR REPLACE FUNCTION P_Category_Update_CategoryNo(CategoryNo numeric DEFAULT NULL,
  newParentNo numeric DEFAULT NULL,
  INOUT mul numeric DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  _rowcount := xp_category_move('category', CategoryNo, newParentNo, mul);
  IF _rowcount > 0 THEN
    UPDATE Category c SET ParentID = COALESCE((SELECT p.CategoryID FROM Category p WHERE p.CategoryNo = c.ParentNo), 0)
      WHERE c.CategoryNo IN (SELECT x.nno FROM xp_catmove x);
    UPDATE Product p SET CategoryNo = c.CategoryNo FROM Category c
      WHERE p.CategoryID = c.CategoryID AND c.CategoryNo IN (SELECT x.nno FROM xp_catmove x);
  END IF;
END $$;
GO
-- Sets the gift products of a promotion (comma separated ids). Returns the rows written.
CREATE OR REPLACE FUNCTION P_PmtProduct(promotionID integer DEFAULT NULL,
  productIDs varchar DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM PmtProduct t WHERE t.PromotionID = P_PmtProduct.promotionID;
  INSERT INTO PmtProduct (PromotionID, ProductID) SELECT P_PmtProduct.promotionID, x FROM unnest(xp_splitint(productIDs)) x;
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- Sets the member groups a promotion is for (comma separated ids). Returns the rows written.
CREATE OR REPLACE FUNCTION P_PromotionMemberGroup(promotionID integer DEFAULT NULL,
  memberGroupIDs varchar DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM PromotionMemberGroup t WHERE t.PromotionID = P_PromotionMemberGroup.promotionID;
  INSERT INTO PromotionMemberGroup (PromotionID, MemberGroupID) SELECT P_PromotionMemberGroup.promotionID, x FROM unnest(xp_splitint(memberGroupIDs)) x;
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- Moves a video category with its sub-categories under a new parent (VideoCatDB.UpdateCategoryNo).
CREATE OR REPLACE FUNCTION P_VideoCat_Update_CategoryNo(oldCategoryNo numeric DEFAULT NULL,
  newParentNo numeric DEFAULT NULL,
  mul numeric DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  _rowcount := xp_category_move('videocat', oldCategoryNo, newParentNo, mul);
END $$;
GO
-- campaign page (Activity.aspx.cs:31): Tables[0] the campaign, [1] its product groups, [2] the products of the groups
CREATE OR REPLACE FUNCTION XpProc_ActivityDetail_Get(actid integer DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  OPEN _rs1 FOR SELECT a.* FROM Activity a WHERE a.ActivityID = $1;
  OPEN _rs2 FOR SELECT c.* FROM ActCat c WHERE c.ActivityID = $1 ORDER BY c.ActCatID;
  OPEN _rs3 FOR SELECT x.ActCatID, x.Sort AS ActSort, p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg,
      p.ImgFolder, p.ShortDesc, p.SaleNum
    FROM ActCatProduct x JOIN ActCat c ON c.ActCatID = x.ActCatID JOIN Product p ON p.ProductID = x.ProductID
    WHERE c.ActivityID = $1 AND COALESCE(p.IsDel, 0) = 0 ORDER BY x.ActCatID, x.Sort DESC, p.ProductID DESC;
END $$;
GO
-- Advance payment of a member: the amount as the caller sends it (012 AdvancePaymentAdd: signed, with flag
-- 1 or -1); flag 0 money paid out. The balance grows or shrinks, not below 0; an AdvancePayment row keeps
-- each change. errorFlag 1: no such member.
CREATE OR REPLACE FUNCTION XpProc_AdvancePayment_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  memberid integer DEFAULT NULL,
  membername varchar DEFAULT NULL,
  money numeric DEFAULT NULL,
  flag integer DEFAULT NULL,
  workpeople varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_mid integer; v_bal numeric; v_change numeric;
BEGIN
  errorFlag := 1;
  SELECT m.MemberID, COALESCE(m.AdvancePayment, 0) INTO v_mid, v_bal FROM Member m
    WHERE (COALESCE(memberid, 0) > 0 AND m.MemberID = memberid) OR (COALESCE(memberid, 0) <= 0 AND m.Name = membername);
  IF v_mid IS NULL THEN errorMsg := '会员不存在'; RETURN; END IF;
  IF COALESCE(money, 0) = 0 THEN errorFlag := 2; errorMsg := '金额不能为0'; RETURN; END IF;
  v_change := CASE WHEN flag = 0 THEN -money ELSE money END;
  IF v_bal + v_change < 0 THEN errorFlag := 3; errorMsg := '预存款余额不足'; RETURN; END IF;
  UPDATE Member m SET AdvancePayment = v_bal + v_change WHERE m.MemberID = v_mid;
  INSERT INTO AdvancePayment (MemberID, AdvancePayment, Remark, WorkPeople, AddTime)
    VALUES (v_mid, v_change, COALESCE(remark, ''), COALESCE(workpeople, ''), now());
  OPEN _rs FOR SELECT m.MemberID, m.Name, m.AdvancePayment FROM Member m WHERE m.MemberID = v_mid;
  errorFlag := 0; errorMsg := '操作成功';
END $$;
GO
-- An agent (promoter) of a member (012 Agent.aspx.cs:295, AgentDB.cs:441): the member is found by name (MemberName) or id; one agent per member.
CREATE OR REPLACE FUNCTION XpProc_Agent_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, LevelID integer DEFAULT NULL,
  MemberID integer DEFAULT NULL, AgentName varchar DEFAULT NULL, AgentPhone varchar DEFAULT NULL, AgentMobile varchar DEFAULT NULL,
  AgentEmail varchar DEFAULT NULL, AgentAddress varchar DEFAULT NULL, AgentQQ varchar DEFAULT NULL, AgentMsn varchar DEFAULT NULL,
  IDCartNo varchar DEFAULT NULL, CompanyName varchar DEFAULT NULL, Postalcode varchar DEFAULT NULL, SiteName varchar DEFAULT NULL,
  SiteUrl varchar DEFAULT NULL, SiteType varchar DEFAULT NULL, SiteAbstruct varchar DEFAULT NULL, BankName varchar DEFAULT NULL,
  AccountName varchar DEFAULT NULL, BankAccount varchar DEFAULT NULL, JumpUrl varchar DEFAULT NULL, AddUser integer DEFAULT NULL,
  AddUserName varchar DEFAULT NULL, Remark varchar DEFAULT NULL, Status integer DEFAULT NULL, MemberName varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE m record;
BEGIN
  errorFlag := 1; errorMsg := '';
  SELECT x.MemberID, x.Name INTO m FROM Member x
    WHERE (COALESCE(btrim(MemberName), '') <> '' AND x.Name = btrim(MemberName)) OR (COALESCE(btrim(MemberName), '') = '' AND x.MemberID = MemberID)
    LIMIT 1;
  IF NOT FOUND THEN errorMsg := '会员不存在'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM Agent a WHERE a.MemberID = m.MemberID) THEN errorMsg := '该会员已经是推广员'; RETURN; END IF;
  IF COALESCE(btrim(AgentName), '') = '' THEN errorMsg := '请输入推广员名称'; RETURN; END IF;
  INSERT INTO Agent (LevelID, AgentLevelID, MemberID, MemberName, AgentName, AgentPhone, AgentMobile, AgentEmail, AgentAddress, AgentQQ, AgentMsn,
      IDCartNo, CompanyName, Postalcode, SiteName, SiteUrl, SiteType, SiteAbstruct, BankName, AccountName, BankAccount, JumpUrl, AddUser,
      AddUserName, AddTime, UpdateTime, Remark, Status, TotalMoney)
    VALUES (COALESCE(LevelID, 0), COALESCE(LevelID, 0), m.MemberID, m.Name, btrim(AgentName), COALESCE(AgentPhone, ''), COALESCE(AgentMobile, ''),
      COALESCE(AgentEmail, ''), COALESCE(AgentAddress, ''), COALESCE(AgentQQ, ''), COALESCE(AgentMsn, ''), COALESCE(IDCartNo, ''),
      COALESCE(CompanyName, ''), COALESCE(Postalcode, ''), COALESCE(SiteName, ''), COALESCE(SiteUrl, ''), COALESCE(SiteType, ''),
      COALESCE(SiteAbstruct, ''), COALESCE(BankName, ''), COALESCE(AccountName, ''), COALESCE(BankAccount, ''), COALESCE(JumpUrl, ''),
      COALESCE(AddUser, 0), COALESCE(AddUserName, ''), now(), now(), COALESCE(Remark, ''), COALESCE(Status, 1), 0);
  errorFlag := 0; errorMsg := '添加成功';
END $$;
GO
-- Removes an agent (012 Agent.aspx.cs:107); his members keep their introducer code.
CREATE OR REPLACE FUNCTION XpProc_Agent_Delete(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, agentID integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_mid integer;
BEGIN
  errorFlag := 1; errorMsg := '';
  SELECT a.MemberID INTO v_mid FROM Agent a WHERE a.AgentID = agentID;
  IF NOT FOUND THEN errorMsg := '推广员不存在'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM AgencyDrawing d WHERE d.MemberID = v_mid AND COALESCE(d.Status, 0) = 0) THEN
    errorMsg := '该推广员还有未处理的提款申请，不能删除'; RETURN;
  END IF;
  DELETE FROM Agent a WHERE a.AgentID = agentID;
  errorFlag := 0; errorMsg := '删除成功';
END $$;
GO
-- Agents (012 Agent.aspx.cs:128/141/210, CardNoAdd.aspx.cs:83): Tables[0] the agent agentID (> 0) or the agents whose member name
-- (type 0) or agent name (type 1) contains keyWord, of level levelID (> 0); Tables[1] the levels (LevelID, LevelName).
CREATE OR REPLACE FUNCTION XpProc_Agent_Get(agentID integer DEFAULT NULL, levelID integer DEFAULT NULL, type integer DEFAULT NULL,
  keyWord varchar DEFAULT NULL, OUT _rs refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE k text := '%' || btrim(COALESCE(keyWord, '')) || '%';
BEGIN
  OPEN _rs FOR SELECT a.*, COALESCE(l.AgentLevelName, '') AS LevelName,
      (SELECT count(*) FROM Member m WHERE m.Code = a.MemberName AND a.MemberName <> '') AS MemberCount
    FROM Agent a LEFT JOIN AgentLevel l ON l.AgentLevelID = a.LevelID
    WHERE (COALESCE(agentID, 0) > 0 AND a.AgentID = agentID)
       OR (COALESCE(agentID, 0) <= 0 AND (COALESCE(levelID, 0) <= 0 OR a.LevelID = levelID)
           AND (COALESCE(btrim(keyWord), '') = '' OR (COALESCE(type, 0) = 1 AND a.AgentName LIKE k) OR (COALESCE(type, 0) <> 1 AND a.MemberName LIKE k)))
    ORDER BY a.AgentID DESC;
  OPEN _rs2 FOR SELECT l.AgentLevelID AS LevelID, l.AgentLevelName AS LevelName, l.AgentIdentify FROM AgentLevel l ORDER BY l.AgentLevelID;
END $$;
GO
-- Moves every agent to the level his members' sales reach (012 Agent.aspx.cs:321): the level's money threshold is
-- AgentLevel.AgentIdentify (XpProc_AgentLevel_Add keeps levelMoney there); TotalMoney takes the sales.
CREATE OR REPLACE FUNCTION XpProc_Agent_LevelID_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE a record; v_sales numeric; v_level integer; n integer := 0;
BEGIN
  FOR a IN SELECT x.AgentID, x.MemberName, x.LevelID FROM Agent x WHERE x.Status = 1 LOOP
    v_sales := (xp_agent_sales(a.MemberName, NULL, NULL, false)).salemoney;
    SELECT l.AgentLevelID INTO v_level FROM AgentLevel l WHERE l.AgentIdentify ~ '^\s*[0-9]+(\.[0-9]+)?\s*$' AND btrim(l.AgentIdentify)::numeric <= v_sales
      ORDER BY btrim(l.AgentIdentify)::numeric DESC LIMIT 1;
    UPDATE Agent x SET TotalMoney = v_sales WHERE x.AgentID = a.AgentID;
    IF v_level IS NOT NULL AND v_level IS DISTINCT FROM a.LevelID THEN
      UPDATE Agent x SET LevelID = v_level, AgentLevelID = v_level, UpdateTime = now() WHERE x.AgentID = a.AgentID;
      n := n + 1;
    END IF;
  END LOOP;
  errorFlag := 0; errorMsg := '级别调整完成，共调整 ' || n || ' 个推广员';
END $$;
GO
-- Changes an agent (012 Agent.aspx.cs:302, AgentDB.cs:485); the member stays the same.
CREATE OR REPLACE FUNCTION XpProc_Agent_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, AgentID integer DEFAULT NULL,
  LevelID integer DEFAULT NULL, MemberID integer DEFAULT NULL, AgentName varchar DEFAULT NULL, AgentPhone varchar DEFAULT NULL,
  AgentMobile varchar DEFAULT NULL, AgentEmail varchar DEFAULT NULL, AgentAddress varchar DEFAULT NULL, AgentQQ varchar DEFAULT NULL,
  AgentMsn varchar DEFAULT NULL, IDCartNo varchar DEFAULT NULL, CompanyName varchar DEFAULT NULL, Postalcode varchar DEFAULT NULL,
  SiteName varchar DEFAULT NULL, SiteUrl varchar DEFAULT NULL, SiteType varchar DEFAULT NULL, SiteAbstruct varchar DEFAULT NULL,
  BankName varchar DEFAULT NULL, AccountName varchar DEFAULT NULL, BankAccount varchar DEFAULT NULL, JumpUrl varchar DEFAULT NULL,
  UpdateUser integer DEFAULT NULL, UpdateUserName varchar DEFAULT NULL, Remark varchar DEFAULT NULL, Status integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 1; errorMsg := '';
  UPDATE Agent a SET LevelID = COALESCE(LevelID, a.LevelID), AgentLevelID = COALESCE(LevelID, a.AgentLevelID),
      AgentName = COALESCE(NULLIF(btrim(AgentName), ''), a.AgentName), AgentPhone = COALESCE(AgentPhone, a.AgentPhone),
      AgentMobile = COALESCE(AgentMobile, a.AgentMobile), AgentEmail = COALESCE(AgentEmail, a.AgentEmail),
      AgentAddress = COALESCE(AgentAddress, a.AgentAddress), AgentQQ = COALESCE(AgentQQ, a.AgentQQ), AgentMsn = COALESCE(AgentMsn, a.AgentMsn),
      IDCartNo = COALESCE(IDCartNo, a.IDCartNo), CompanyName = COALESCE(CompanyName, a.CompanyName), Postalcode = COALESCE(Postalcode, a.Postalcode),
      SiteName = COALESCE(SiteName, a.SiteName), SiteUrl = COALESCE(SiteUrl, a.SiteUrl), SiteType = COALESCE(SiteType, a.SiteType),
      SiteAbstruct = COALESCE(SiteAbstruct, a.SiteAbstruct), BankName = COALESCE(BankName, a.BankName),
      AccountName = COALESCE(AccountName, a.AccountName), BankAccount = COALESCE(BankAccount, a.BankAccount), JumpUrl = COALESCE(JumpUrl, a.JumpUrl),
      UpdateUser = COALESCE(UpdateUser, 0), UpdateUserName = COALESCE(UpdateUserName, ''), UpdateTime = now(),
      Remark = COALESCE(Remark, a.Remark), Status = COALESCE(Status, a.Status)
    WHERE a.AgentID = AgentID;
  IF NOT FOUND THEN errorMsg := '推广员不存在'; RETURN; END IF;
  errorFlag := 0; errorMsg := '修改成功';
END $$;
GO
-- An agent asks to draw money from his commission (Member.Finance): not more than what is not
-- already asked for by drawings still waiting (Status 0).
CREATE OR REPLACE FUNCTION XpProc_AgentDrawing_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, memberID integer DEFAULT NULL,
  drawFinance numeric DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_fin numeric; v_frozen numeric;
BEGIN
  errorFlag := 1;
  SELECT COALESCE(m.Finance, 0) INTO v_fin FROM Member m WHERE m.MemberID = memberID;
  IF NOT FOUND THEN errorMsg := '会员不存在'; RETURN; END IF;
  IF COALESCE(drawFinance, 0) <= 0 THEN errorMsg := '提款金额必须大于0'; RETURN; END IF;
  SELECT COALESCE(SUM(d.DrawFinance), 0) INTO v_frozen FROM AgencyDrawing d WHERE d.MemberID = memberID AND COALESCE(d.Status, 0) = 0;
  IF drawFinance > v_fin - v_frozen THEN errorMsg := '可提款金额不足'; RETURN; END IF;
  INSERT INTO AgencyDrawing (MemberID, DrawFinance, Balance, Status, AddTime) VALUES (memberID, drawFinance, v_fin - v_frozen - drawFinance, 0, now());
  errorFlag := 0; errorMsg := '提款申请已提交';
END $$;
GO
-- Drawings of agents (back office): type 1 keyword is the agent's member name; begin/end on the
-- time asked; status -1 any.
CREATE OR REPLACE FUNCTION XpProc_AgentDrawing_Get(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, type integer DEFAULT NULL,
  keyword varchar DEFAULT NULL, begintime timestamp DEFAULT NULL, endTime timestamp DEFAULT NULL, status integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 0; errorMsg := '';
  OPEN _rs FOR SELECT d.*, d.AgencyDrawingID AS DrawingID, m.Name AS MemberName, m.Realname, m.Finance
    FROM AgencyDrawing d LEFT JOIN Member m ON m.MemberID = d.MemberID
    WHERE (COALESCE(btrim(keyword), '') = '' OR m.Name LIKE '%' || btrim(keyword) || '%' OR m.Realname LIKE '%' || btrim(keyword) || '%')
      AND (begintime IS NULL OR d.AddTime >= begintime) AND (endTime IS NULL OR d.AddTime < endTime + interval '1 day')
      AND (status IS NULL OR status < 0 OR d.Status = status)
    ORDER BY d.AddTime DESC, d.AgencyDrawingID DESC;
END $$;
GO
-- Handles a drawing: status 1 paid (the money leaves the agent's commission), 2 refused.
CREATE OR REPLACE FUNCTION XpProc_AgentDrawing_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, drawingID integer DEFAULT NULL,
  status integer DEFAULT NULL, ip varchar DEFAULT NULL, updateUser integer DEFAULT NULL, updateUsername varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE d record;
BEGIN
  errorFlag := 1;
  SELECT * INTO d FROM AgencyDrawing t WHERE t.AgencyDrawingID = drawingID;
  IF NOT FOUND THEN errorMsg := '提款记录不存在'; RETURN; END IF;
  IF COALESCE(d.Status, 0) <> 0 THEN errorMsg := '该提款已处理'; RETURN; END IF;
  IF status = 1 THEN
    IF (SELECT COALESCE(m.Finance, 0) FROM Member m WHERE m.MemberID = d.MemberID) < d.DrawFinance THEN errorMsg := '代理商余额不足'; RETURN; END IF;
    UPDATE Member m SET Finance = COALESCE(m.Finance, 0) - d.DrawFinance WHERE m.MemberID = d.MemberID;
  END IF;
  UPDATE AgencyDrawing t SET Status = status, DisposeTime = now(),
      Remark = COALESCE(t.Remark, '') || COALESCE(updateUsername, '') || ' ' || COALESCE(ip, '')
    WHERE t.AgencyDrawingID = drawingID;
  errorFlag := 0; errorMsg := '操作成功';
END $$;
GO
-- An agent's money: finance (his commission), frozen (drawings waiting), candrawing, and a page of
-- his drawings.
CREATE OR REPLACE FUNCTION XpProc_AgentDrawingRelateInfo_Get(INOUT finance numeric DEFAULT NULL, INOUT candrawing numeric DEFAULT NULL,
  INOUT frozen numeric DEFAULT NULL, INOUT totalpage integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL,
  issue varchar DEFAULT NULL, memberID integer DEFAULT NULL, pageSize integer DEFAULT NULL, pageNo integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record; n integer := GREATEST(COALESCE(pageSize, 20), 1);
BEGIN
  errorFlag := 0; errorMsg := '';
  SELECT COALESCE(m.Finance, 0) INTO finance FROM Member m WHERE m.MemberID = memberID;
  finance := COALESCE(finance, 0);
  SELECT COALESCE(SUM(d.DrawFinance), 0) INTO frozen FROM AgencyDrawing d WHERE d.MemberID = memberID AND COALESCE(d.Status, 0) = 0;
  candrawing := GREATEST(finance - frozen, 0);
  r := xp_pageopen(format('SELECT d.*, d.AgencyDrawingID AS DrawingID FROM AgencyDrawing d WHERE d.MemberID = %s', COALESCE(memberID, 0)),
    'AddTime DESC, AgencyDrawingID DESC', n, pageNo);
  totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- The commissions due (012 AgentPay.aspx.cs:101, AgentPayAdd.aspx.cs:123): for each active agent, the completed orders of his
-- members between begintime and endtime (days) not yet settled (Orders.IsAgentF 0), their money, the rate and the commission
-- (Finance); totalAgent and totalFinance for all of them. AgentID is the value the page posts back to XpProc_AgentPay_Add.
CREATE OR REPLACE FUNCTION XpProc_AgentFinance_Get(INOUT totalAgent integer DEFAULT NULL, INOUT totalFinance numeric DEFAULT NULL,
  begintime timestamp DEFAULT NULL, endtime timestamp DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE e timestamp := CASE WHEN endtime IS NOT NULL THEN date_trunc('day', endtime) + interval '1 day' END;
BEGIN
  SELECT count(*), COALESCE(SUM(f.Finance), 0) INTO totalAgent, totalFinance FROM xp_agent_due(begintime, e) f;
  OPEN _rs FOR SELECT f.* FROM xp_agent_due(begintime, e) f ORDER BY f.Finance DESC, f.AgentID;
END $$;
GO
-- An agent's commission log (019 MyFinance.aspx.cs:86): his money as outputs and a page of his AgencyFinance rows (issue = PeriodNum,
-- '' all; status is not kept per row).
CREATE OR REPLACE FUNCTION XpProc_AgentFinanceRelateInfo_Get(INOUT finance numeric DEFAULT NULL, INOUT candrawing numeric DEFAULT NULL,
  INOUT frozen numeric DEFAULT NULL, INOUT totalpage integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL,
  issue varchar DEFAULT NULL, memberID integer DEFAULT NULL, pageSize integer DEFAULT NULL, pageNo integer DEFAULT NULL, status integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record; n integer := GREATEST(COALESCE(pageSize, 20), 1);
BEGIN
  errorFlag := 0; errorMsg := '';
  IF NOT EXISTS (SELECT 1 FROM Member m WHERE m.MemberID = memberID) THEN errorFlag := 1; errorMsg := '会员不存在'; END IF;
  SELECT x.finance, x.candrawing, x.frozen INTO finance, candrawing, frozen FROM xp_agent_money(memberID) x;
  r := xp_pageopen(format('SELECT f.*, f.AgencyFinanceID AS ID, f.PeriodNum AS Issue FROM AgencyFinance f WHERE f.MemberID = %s', COALESCE(memberID, 0))
      || CASE WHEN COALESCE(btrim(issue), '') <> '' THEN format(' AND f.PeriodNum = %L', btrim(issue)) ELSE '' END,
    'AddTime DESC, AgencyFinanceID DESC', n, pageNo);
  totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- Agent levels (AgentLevel): add, change, delete, read.
CREATE OR REPLACE FUNCTION XpProc_AgentLevel_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, levelName varchar DEFAULT NULL,
  levelMoney numeric DEFAULT NULL, addUser integer DEFAULT NULL, addUserName varchar DEFAULT NULL, categoryIDs varchar DEFAULT NULL, catRatios varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_id integer;
BEGIN
  errorFlag := 1;
  IF COALESCE(btrim(levelName), '') = '' THEN errorMsg := '请输入等级名称'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM AgentLevel l WHERE l.AgentLevelName = btrim(levelName)) THEN errorMsg := '该等级已存在'; RETURN; END IF;
  INSERT INTO AgentLevel (AgentLevelName, AgentIdentify) VALUES (btrim(levelName), COALESCE(levelMoney, 0)::text) RETURNING AgentLevelID INTO v_id;
  PERFORM xp_agent_ratios_save(v_id, levelMoney, categoryIDs, catRatios);
  errorFlag := 0; errorMsg := '添加成功';
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_AgentLevel_Delete(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, levelID integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 1;
  IF EXISTS (SELECT 1 FROM Agent a WHERE a.AgentLevelID = levelID OR a.LevelID = levelID) THEN errorMsg := '该等级下还有代理商，不能删除'; RETURN; END IF;
  DELETE FROM AgentLevel l WHERE l.AgentLevelID = levelID;
  IF NOT FOUND THEN errorMsg := '等级不存在'; RETURN; END IF;
  DELETE FROM AgentDiscount d WHERE d.AgentLevelID = levelID;
  errorFlag := 0; errorMsg := '删除成功';
END $$;
GO
-- 012 AgentLevel.aspx.cs: levelID 0 lists the levels (Tables[0]) and their category ratios (Tables[1], related on LevelID, kept in AgentDiscount);
-- another levelID is the edit form: a row per top category with its ratio (CategoryID, CatRatio), each with LevelName, LevelMoney (blank for a new level, -1).
CREATE OR REPLACE FUNCTION XpProc_AgentLevel_Get(levelID integer DEFAULT NULL, OUT _rs refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  IF COALESCE(levelID, 0) = 0 THEN
    OPEN _rs FOR SELECT l.*, l.AgentLevelID AS LevelID, l.AgentLevelName AS LevelName, l.AgentIdentify AS LevelMoney FROM AgentLevel l ORDER BY l.AgentLevelID;
    OPEN _rs2 FOR SELECT d.AgentLevelID AS LevelID, d.CategoryID, COALESCE(c.Name, '') AS CategoryName, d.AgentDis AS CatRatio
      FROM AgentDiscount d JOIN AgentLevel l ON l.AgentLevelID = d.AgentLevelID LEFT JOIN Category c ON c.CategoryID = d.CategoryID ORDER BY d.AgentLevelID, d.CategoryID;
  ELSE
    OPEN _rs FOR SELECT COALESCE(l.AgentLevelID, levelID) AS LevelID, COALESCE(l.AgentLevelName, '') AS LevelName, COALESCE(l.AgentIdentify, '0') AS LevelMoney,
        c.CategoryID, c.Name AS CategoryName, COALESCE(d.AgentDis, 0) AS CatRatio
      FROM (SELECT 1) x LEFT JOIN AgentLevel l ON l.AgentLevelID = levelID
        LEFT JOIN Category c ON COALESCE(c.Depth, 0) = 0 AND COALESCE(c.IsDeleted, 0) = 0
        LEFT JOIN AgentDiscount d ON d.AgentLevelID = l.AgentLevelID AND d.CategoryID = c.CategoryID
      ORDER BY c.Sort, c.CategoryID;
    OPEN _rs2 FOR SELECT l.AgentLevelID AS LevelID, 0 AS CategoryID, 0::numeric(18,2) AS CatRatio FROM AgentLevel l WHERE false;
  END IF;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_AgentLevel_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, levelID integer DEFAULT NULL,
  levelName varchar DEFAULT NULL, levelMoney numeric DEFAULT NULL, updateUser integer DEFAULT NULL, updateUserName varchar DEFAULT NULL,
  categoryIDs varchar DEFAULT NULL, catRatios varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 1;
  UPDATE AgentLevel l SET AgentLevelName = COALESCE(NULLIF(btrim(levelName), ''), l.AgentLevelName),
      AgentIdentify = COALESCE(levelMoney::text, l.AgentIdentify) WHERE l.AgentLevelID = levelID;
  IF NOT FOUND THEN errorMsg := '等级不存在'; RETURN; END IF;
  PERFORM xp_agent_ratios_save(levelID, levelMoney, categoryIDs, catRatios);
  errorFlag := 0; errorMsg := '修改成功';
END $$;
GO
-- The members an agent brought (Member.Code = the member name of memberID): 019 MyMember.aspx.cs:90 (a page, key in the name),
-- 012 AgentMember.aspx.cs:35 (pageSize 0: all of them).
CREATE OR REPLACE FUNCTION XpProc_AgentMember_Get(INOUT totalpage integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL, memberID integer DEFAULT NULL, key varchar DEFAULT NULL, pageSize integer DEFAULT NULL,
  pageNo integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_name varchar; q text; r record; n integer;
BEGIN
  errorFlag := 0; errorMsg := ''; totalpage := 0;
  SELECT m.Name INTO v_name FROM Member m WHERE m.MemberID = memberID;
  IF NOT FOUND OR COALESCE(v_name, '') = '' THEN
    errorFlag := 1; errorMsg := '会员不存在';
    OPEN _rs FOR SELECT 0 AS MemberID WHERE false;
    RETURN;
  END IF;
  q := 'SELECT m.MemberID, m.Name, m.Name AS MemberName, m.Realname, m.Email, m.Mobile, m.Phone, m.QQ, m.Address, m.AddDate, m.LastLog, m.Spending, '
    || 'm.Status, (SELECT count(*) FROM Orders o WHERE o.MemberID = m.MemberID) AS OrderCount FROM Member m WHERE ' || format('m.Code = %L', v_name)
    || CASE WHEN COALESCE(btrim(key), '') <> '' THEN format(' AND (m.Name LIKE %L OR m.Realname LIKE %L)', '%' || btrim(key) || '%', '%' || btrim(key) || '%')
       ELSE '' END;
  IF COALESCE(pageSize, 0) <= 0 THEN
    OPEN _rs FOR EXECUTE q || ' ORDER BY m.AddDate DESC, m.MemberID DESC';
    totalpage := 1;
  ELSE
    n := pageSize;
    r := xp_pageopen(q, 'AddDate DESC, MemberID DESC', n, pageNo);
    totalpage := (r.total + n - 1) / n; _rs := r.rs;
  END IF;
END $$;
GO
-- Settles the commissions of the agents agentIDs (012 AgentPay.aspx.cs:171, AgentPayAdd.aspx.cs:173, AgentDrawing.aspx.cs:131):
-- each agent's unsettled completed orders become one AgentPay row of the new issue and one AgencyFinance row; the commission goes to
-- the agent member's Finance; the orders are marked settled (IsAgentF 1, IsAgentFContent the issue).
CREATE OR REPLACE FUNCTION XpProc_AgentPay_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, agentIDs varchar DEFAULT NULL,
  AddUser integer DEFAULT NULL, AddUserName varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE a record; s record; v_rate numeric; v_fin numeric; v_bal numeric; v_issue varchar; v_start timestamp; n integer := 0; v_total numeric := 0;
BEGIN
  errorFlag := 1; errorMsg := '';
  IF COALESCE(array_length(xp_splitint(agentIDs), 1), 0) = 0 THEN errorMsg := '请选择要结算的推广员'; RETURN; END IF;
  v_issue := to_char(now(), 'YYYYMMDDHH24MISS');
  FOR a IN SELECT x.* FROM Agent x WHERE x.AgentID = ANY (xp_splitint(agentIDs)) AND x.Status = 1 LOOP
    SELECT * INTO s FROM xp_agent_sales(a.MemberName, NULL, NULL, true);
    CONTINUE WHEN s.ordercount = 0;
    v_fin := xp_agent_commission(a.MemberName, a.LevelID, NULL, NULL, true);
    v_rate := CASE WHEN s.salemoney > 0 THEN round(v_fin / s.salemoney, 4) ELSE 0 END;
    SELECT min(o.OrderTime) INTO v_start FROM Orders o JOIN Member m ON m.MemberID = o.MemberID
      WHERE m.Code = a.MemberName AND o.Status = 12 AND COALESCE(o.IsAgentF, 0) = 0;
    UPDATE Orders o SET IsAgentF = 1, IsAgentFContent = v_issue FROM Member m
      WHERE m.MemberID = o.MemberID AND m.Code = a.MemberName AND o.Status = 12 AND COALESCE(o.IsAgentF, 0) = 0;
    UPDATE Member m SET Finance = COALESCE(m.Finance, 0) + v_fin WHERE m.MemberID = a.MemberID RETURNING m.Finance INTO v_bal;
    UPDATE Agent x SET TotalMoney = COALESCE(x.TotalMoney, 0) + v_fin WHERE x.AgentID = a.AgentID;
    INSERT INTO AgentPay (AgentID, MemberID, Finance, Issue, Status, AddUser, AddUserName, AddTime)
      VALUES (a.AgentID, a.MemberID, v_fin, v_issue, 1, COALESCE(AddUser, 0), COALESCE(AddUserName, ''), now());
    INSERT INTO AgencyFinance (MemberID, Finance, Balance, PeriodNum, Rate, StartTime, EndTime, AddTime, Remark)
      VALUES (a.MemberID, v_fin, COALESCE(v_bal, 0), v_issue, v_rate, v_start, now(), now(),
        s.ordercount || ' 个订单，销售额 ' || s.salemoney);
    n := n + 1; v_total := v_total + v_fin;
  END LOOP;
  IF n = 0 THEN errorMsg := '所选推广员没有需要结算的提成'; RETURN; END IF;
  errorFlag := 0; errorMsg := '结算成功：' || n || ' 个推广员，共 ' || v_total || ' 元，期号 ' || v_issue;
END $$;
GO
-- Settled commissions (012 AgentPay.aspx.cs:130, AgentPayAdd.aspx.cs:152): Tables[0] the AgentPay rows of issue ('' all) of agents
-- whose name or member name contains agentName; Tables[1] the issues (Issue).
CREATE OR REPLACE FUNCTION XpProc_AgentPay_Get(issue varchar DEFAULT NULL, agentName varchar DEFAULT NULL, OUT _rs refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE k text := '%' || btrim(COALESCE(agentName, '')) || '%';
BEGIN
  OPEN _rs FOR SELECT p.*, COALESCE(a.AgentName, '') AS AgentName, COALESCE(a.MemberName, '') AS MemberName
    FROM AgentPay p LEFT JOIN Agent a ON a.AgentID = p.AgentID
    WHERE (COALESCE(btrim(issue), '') = '' OR p.Issue = btrim(issue))
      AND (COALESCE(btrim(agentName), '') = '' OR a.AgentName LIKE k OR a.MemberName LIKE k)
    ORDER BY p.AddTime DESC, p.AgentPayID DESC;
  OPEN _rs2 FOR SELECT DISTINCT p.Issue FROM AgentPay p WHERE COALESCE(p.Issue, '') <> '' ORDER BY p.Issue DESC;
END $$;
GO
-- One settlement (agentpaydb.cs:90): finance and issue of AgentPay agentPayID (of memberID when > 0) and a page of the orders it settled.
CREATE OR REPLACE FUNCTION XpProc_AgentPayDetail_Get(INOUT finance numeric DEFAULT NULL, INOUT issue varchar DEFAULT NULL,
  INOUT totalpage integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, agentPayID integer DEFAULT NULL,
  memberID integer DEFAULT NULL, pageSize integer DEFAULT NULL, pageNo integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE p record; r record; n integer := GREATEST(COALESCE(pageSize, 20), 1);
BEGIN
  errorFlag := 0; errorMsg := ''; totalpage := 0;
  SELECT x.*, a.MemberName AS AgentMemberName INTO p FROM AgentPay x LEFT JOIN Agent a ON a.AgentID = x.AgentID
    WHERE x.AgentPayID = agentPayID AND (COALESCE(memberID, 0) <= 0 OR x.MemberID = memberID);
  IF NOT FOUND THEN
    errorFlag := 1; errorMsg := '结算记录不存在';
    OPEN _rs FOR SELECT 0 AS OrderID WHERE false;
    RETURN;
  END IF;
  finance := p.Finance; issue := p.Issue;
  r := xp_pageopen(format('SELECT o.OrderID, o.OrderNo, o.OrderTime, o.TotalPrice, o.Status, m.Name AS MemberName FROM Orders o JOIN Member m '
      || 'ON m.MemberID = o.MemberID WHERE o.IsAgentF = 1 AND o.IsAgentFContent = %L AND m.Code = %L', p.Issue, COALESCE(p.AgentMemberName, '')),
    'OrderTime DESC, OrderID DESC', n, pageNo);
  totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- An agent's settled commissions (agentpaydb.cs:63): his money as outputs and a page of his AgentPay rows (issue '' all, status < 0 all).
CREATE OR REPLACE FUNCTION XpProc_AgentPayRelateInfo_Get(INOUT finance numeric DEFAULT NULL, INOUT candrawing numeric DEFAULT NULL,
  INOUT frozen numeric DEFAULT NULL, INOUT totalpage integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL,
  issue varchar DEFAULT NULL, memberID integer DEFAULT NULL, pageSize integer DEFAULT NULL, pageNo integer DEFAULT NULL, status integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record; n integer := GREATEST(COALESCE(pageSize, 20), 1);
BEGIN
  errorFlag := 0; errorMsg := '';
  IF NOT EXISTS (SELECT 1 FROM Member m WHERE m.MemberID = memberID) THEN errorFlag := 1; errorMsg := '会员不存在'; END IF;
  SELECT x.finance, x.candrawing, x.frozen INTO finance, candrawing, frozen FROM xp_agent_money(memberID) x;
  r := xp_pageopen(format('SELECT p.* FROM AgentPay p WHERE p.MemberID = %s', COALESCE(memberID, 0))
      || CASE WHEN COALESCE(btrim(issue), '') <> '' THEN format(' AND p.Issue = %L', btrim(issue)) ELSE '' END
      || CASE WHEN COALESCE(status, -1) >= 0 THEN ' AND p.Status = ' || status ELSE '' END,
    'AddTime DESC, AgentPayID DESC', n, pageNo);
  totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- The member centre's agent page (019 MyAgent.aspx.cs:122): outputs the agent's name, id, jump url, number of members he
-- brought and pages; Tables[0] last month's and Tables[1] this month's totals of his members (NewMembers, OrderCount,
-- SaleMoney), Tables[2] a page of his members (name containing memberName) with their completed orders between beginTime
-- and endtime.
CREATE OR REPLACE FUNCTION XpProc_AgentRelateInfo_Get(INOUT name varchar DEFAULT NULL, INOUT agentID integer DEFAULT NULL,
  INOUT jumpUrl varchar DEFAULT NULL, INOUT totalMembers integer DEFAULT NULL, INOUT totalPage integer DEFAULT NULL,
  INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, memberID integer DEFAULT NULL, beginTime timestamp DEFAULT NULL,
  endtime timestamp DEFAULT NULL, memberName varchar DEFAULT NULL, pageSize integer DEFAULT NULL, pageNo integer DEFAULT NULL,
  OUT _rs refcursor, OUT _rs2 refcursor, OUT _rs2b refcursor, OUT _rs3 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE a record; r record; n integer := GREATEST(COALESCE(pageSize, 20), 1);
  m0 timestamp := date_trunc('month', now()); e timestamp; tc text;
BEGIN
  errorFlag := 0; errorMsg := ''; totalMembers := 0; totalPage := 0;
  SELECT x.* INTO a FROM Agent x WHERE x.MemberID = memberID LIMIT 1;
  IF NOT FOUND THEN
    errorFlag := 1; errorMsg := '您还不是推广员';
    OPEN _rs FOR SELECT 0 AS NewMembers, 0 AS OrderCount, 0::numeric AS SaleMoney WHERE false;
    OPEN _rs2 FOR SELECT 0 AS NewMembers, 0 AS OrderCount, 0::numeric AS SaleMoney WHERE false;
    OPEN _rs2b FOR SELECT 0 AS NewMembers, 0 AS OrderCount, 0::numeric AS SaleMoney WHERE false;
    OPEN _rs3 FOR SELECT 0 AS MemberID WHERE false;
    RETURN;
  END IF;
  IF COALESCE(a.Status, 0) <> 1 THEN errorFlag := 1; errorMsg := '您的推广员资格未审核或已停用'; END IF;
  -- name is what 019 MyAgent.GetMyAgentLink encodes into the link's code, which MemberRegister decodes as the introducer's member name
  name := a.MemberName; agentID := a.AgentID; jumpUrl := COALESCE(a.JumpUrl, '');
  SELECT count(*) INTO totalMembers FROM Member m WHERE m.Code = a.MemberName AND a.MemberName <> '';
  OPEN _rs FOR SELECT (SELECT count(*) FROM Member m WHERE m.Code = a.MemberName AND m.AddDate >= m0 - interval '1 month' AND m.AddDate < m0) AS NewMembers,
      s.ordercount AS OrderCount, s.salemoney AS SaleMoney FROM xp_agent_sales(a.MemberName, m0 - interval '1 month', m0, false) s;
  OPEN _rs2 FOR SELECT (SELECT count(*) FROM Member m WHERE m.Code = a.MemberName AND m.AddDate >= m0) AS NewMembers,
      s.ordercount AS OrderCount, s.salemoney AS SaleMoney FROM xp_agent_sales(a.MemberName, m0, NULL, false) s;
  -- 019 MyAgent.aspx.cs reads 4 sets: last month, this month, all time (dtAll), the page of members
  OPEN _rs2b FOR SELECT (SELECT count(*) FROM Member m WHERE m.Code = a.MemberName) AS NewMembers,
      s.ordercount AS OrderCount, s.salemoney AS SaleMoney FROM xp_agent_sales(a.MemberName, NULL, NULL, false) s;
  e := CASE WHEN endtime IS NOT NULL THEN date_trunc('day', endtime) + interval '1 day' END;
  tc := 'o.MemberID = m.MemberID AND o.Status = 12' || CASE WHEN beginTime IS NOT NULL THEN format(' AND o.OrderTime >= %L::timestamp', beginTime) ELSE '' END
    || CASE WHEN e IS NOT NULL THEN format(' AND o.OrderTime < %L::timestamp', e) ELSE '' END;
  r := xp_pageopen('SELECT m.MemberID, m.Name AS MemberName, m.Realname, m.Email, m.Mobile, m.AddDate, m.Status, '
      || '(SELECT count(*) FROM Orders o WHERE ' || tc || ') AS OrderCount, (SELECT COALESCE(SUM(o.TotalPrice), 0) FROM Orders o WHERE ' || tc
      || ') AS SaleMoney FROM Member m WHERE ' || format('m.Code = %L AND %L <> %L', a.MemberName, a.MemberName, '')
      || CASE WHEN COALESCE(btrim(memberName), '') <> '' THEN format(' AND m.Name LIKE %L', '%' || btrim(memberName) || '%') ELSE '' END,
    'AddDate DESC, MemberID DESC', n, pageNo);
  totalPage := (r.total + n - 1) / n; _rs3 := r.rs;
END $$;
GO
-- An after-sales application (type 1-3 repair/return/exchange with its goods, 4 refund: 019 MyRepaire.aspx.cs:186, MyRefund.aspx.cs:193,
-- 012 AppFormAdd.aspx.cs:120): the order (by number) must be the member's; errorFlag 0 = made.
CREATE OR REPLACE FUNCTION XpProc_AppForm_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  orderNo varchar DEFAULT NULL,
  memberID integer DEFAULT NULL,
  applicant varchar DEFAULT NULL,
  mobile varchar DEFAULT NULL,
  refundType integer DEFAULT NULL,
  type integer DEFAULT NULL,
  reason varchar DEFAULT NULL,
  bankName varchar DEFAULT NULL,
  bankAccount varchar DEFAULT NULL,
  accountName varchar DEFAULT NULL,
  ReceiverName varchar DEFAULT NULL,
  receiveraddress varchar DEFAULT NULL,
  adduser integer DEFAULT NULL,
  addusername varchar DEFAULT NULL,
  gids varchar DEFAULT NULL,
  pids varchar DEFAULT NULL,
  pnos varchar DEFAULT NULL,
  pnames varchar DEFAULT NULL,
  pnums varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE o record; v_aid integer; v_ano varchar; v_type integer := COALESCE($9, 1); g text[] := string_to_array(COALESCE($18, ''), ',');
  p text[] := string_to_array(COALESCE($19, ''), ','); pn text[] := string_to_array(COALESCE($20, ''), ','); nm text[] := string_to_array(COALESCE($21, ''), ',');
  q text[] := string_to_array(COALESCE($22, ''), ','); i integer; v_qty integer;
BEGIN
  errorFlag := 1; errorMsg := '';
  SELECT t.* INTO o FROM Orders t WHERE (COALESCE($3, 0) > 0 AND t.OrderID = $3) OR (COALESCE($3, 0) <= 0 AND t.OrderNo = btrim(COALESCE($4, '')));
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF COALESCE($5, 0) > 0 AND COALESCE(o.MemberID, 0) <> $5 THEN errorMsg := '该订单不是您的订单'; RETURN; END IF;
  IF v_type <> 4 AND COALESCE(array_length(p, 1), 0) = 0 THEN errorMsg := '请选择商品'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM AppForm f WHERE f.OrderID = o.OrderID AND f.Type = v_type AND COALESCE(f.IsCompleted, 0) = 0 AND COALESCE(f.IsConfirm, 0) <> 2) THEN
    errorMsg := '该订单已有未完成的申请'; RETURN;
  END IF;
  INSERT INTO AppForm (OrderID, OrderNo, memberid, Applicant, Mobile, RefundType, Type, Reason, BankName, BankAccount, AccountName, ReceiverName,
      ReceiverAddress, ReceiverPhone, ReceiverPostalcode, AddUser, AddUserName, AddTime, IsConfirm, CheckConfirm, IsCompleted, IsReturn, ReturnConfirm, IsSend,
      SendConfirm, CanRefund, IsRefunded, refundmoney, deductmoney)
    VALUES (o.OrderID, o.OrderNo, o.MemberID, COALESCE($6, ''), COALESCE($7, ''), COALESCE($8, 0), v_type, COALESCE($10, ''), COALESCE($11, ''),
      COALESCE($12, ''), COALESCE($13, ''), COALESCE(NULLIF($14, ''), o.ReceiverName, ''), COALESCE(NULLIF($15, ''), o.ReceiverAddress, ''),
      COALESCE(NULLIF($7, ''), o.ReceiverMobile, o.ReceiverPhone, ''), COALESCE(o.ReceiverPostalcode, ''), COALESCE($16, 0), COALESCE($17, ''), now(),
      0, 0, 0, false, false, false, false, false, false, CASE WHEN v_type = 4 THEN xp_order_paid(o.OrderNo) ELSE 0 END, 0)
    RETURNING AID INTO v_aid;
  v_ano := to_char(now(), 'YYMMDDHH24MISS') || lpad((v_aid % 10000)::text, 4, '0');
  UPDATE AppForm f SET Ano = v_ano WHERE f.AID = v_aid;
  FOR i IN 1 .. COALESCE(array_length(p, 1), 0) LOOP
    CONTINUE WHEN btrim(p[i]) !~ '^[0-9]+$';
    v_qty := CASE WHEN btrim(COALESCE(q[i], '')) ~ '^[0-9]+$' THEN btrim(q[i])::integer ELSE 1 END;
    CONTINUE WHEN v_qty <= 0;
    INSERT INTO AppFormProduct (AID, ANo, GoodsID, ProductID, ProductNo, ProductName, Quantity)
      VALUES (v_aid, v_ano, CASE WHEN btrim(COALESCE(g[i], '')) ~ '^[0-9]+$' THEN btrim(g[i])::integer ELSE 0 END, btrim(p[i])::integer,
        btrim(COALESCE(pn[i], '')), btrim(COALESCE(nm[i], '')), v_qty);
  END LOOP;
  INSERT INTO AppFormLog (AID, ANo, Operation, Status, Remark, OpUser, OpUserName, OpTime)
    VALUES (v_aid, v_ano, 'add', 0, COALESCE($10, ''), COALESCE($16, 0), COALESCE($17, ''), now());
  errorFlag := 0; errorMsg := '提交成功';
END $$;
GO
-- The back office list of applications (012 AppForm.aspx.cs:84): filters '-1' or '' = any; keytype 1 application number, 2 order number,
-- 3 applicant; a page of rows, totalCount = all matching rows.
CREATE OR REPLACE FUNCTION XpProc_AppForm_Get(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  INOUT totalCount integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  pageSize integer DEFAULT NULL,
  isconfirm varchar DEFAULT NULL,
  keytype varchar DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  iscompleted varchar DEFAULT NULL,
  type varchar DEFAULT NULL,
  isReturn varchar DEFAULT NULL,
  returnConfirm varchar DEFAULT NULL,
  isSend varchar DEFAULT NULL,
  sendConfirm varchar DEFAULT NULL,
  canRefund varchar DEFAULT NULL,
  isRefunded varchar DEFAULT NULL,
  starttime varchar DEFAULT NULL,
  endtime varchar DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE q text := 'SELECT a.* FROM AppForm a WHERE true'; r record; k text := '%' || btrim(COALESCE(keyword, '')) || '%';
BEGIN
  errorFlag := 0; errorMsg := '';
  IF COALESCE(btrim(keyword), '') <> '' THEN
    q := q || CASE keytype WHEN '2' THEN format(' AND a.OrderNo LIKE %L', k) WHEN '3' THEN format(' AND a.Applicant LIKE %L', k)
      WHEN '1' THEN format(' AND a.Ano LIKE %L', k) ELSE format(' AND (a.Ano LIKE %L OR a.OrderNo LIKE %L OR a.Applicant LIKE %L)', k, k, k) END;
  END IF;
  IF isconfirm ~ '^[0-9]+$' THEN q := q || ' AND COALESCE(a.IsConfirm, 0) = ' || isconfirm; END IF;
  IF iscompleted ~ '^[0-9]+$' THEN q := q || ' AND COALESCE(a.IsCompleted, 0) = ' || iscompleted; END IF;
  IF type ~ '^[0-9]+$' THEN q := q || ' AND a.Type = ' || type; END IF;
  IF isReturn IN ('0', '1') THEN q := q || ' AND COALESCE(a.IsReturn::int, 0) = ' || isReturn; END IF;
  IF returnConfirm IN ('0', '1') THEN q := q || ' AND COALESCE(a.ReturnConfirm::int, 0) = ' || returnConfirm; END IF;
  IF isSend IN ('0', '1') THEN q := q || ' AND COALESCE(a.IsSend::int, 0) = ' || isSend; END IF;
  IF sendConfirm IN ('0', '1') THEN q := q || ' AND COALESCE(a.SendConfirm::int, 0) = ' || sendConfirm; END IF;
  IF canRefund IN ('0', '1') THEN q := q || ' AND COALESCE(a.CanRefund::int, 0) = ' || canRefund; END IF;
  IF isRefunded IN ('0', '1') THEN q := q || ' AND COALESCE(a.IsRefunded::int, 0) = ' || isRefunded; END IF;
  IF starttime ~ '^[0-9]{4}-' THEN q := q || format(' AND a.AddTime >= %L::timestamp', starttime); END IF;
  IF endtime ~ '^[0-9]{4}-' THEN q := q || format(' AND a.AddTime < %L::timestamp + interval %L', endtime, '1 day'); END IF;
  r := xp_pageopen(q, 'AddTime DESC, AID DESC', pageSize, pageno);
  totalCount := r.total; _rs := r.rs;
END $$;
GO
-- A step of an application (012 AppFormModify.aspx.cs:195/285/345, 019 MyRepairDetail.aspx.cs:176), by operation:
--   isconfirm: the shop accepts (status 1) or refuses (2) it; checkconfirm: the shop has (status 1) or has not received the goods sent back;
--   sendConfirm: the member has received what the shop sent. errorFlag 0 = done, with a message either way; a log row.
--   IsCompleted: 1 closed (refused), 2 done (019 MyRepaire.aspx.cs GetStatus).
CREATE OR REPLACE FUNCTION XpProc_AppForm_Update(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  aid integer DEFAULT NULL,
  ano varchar DEFAULT NULL,
  memberID integer DEFAULT NULL,
  applicant varchar DEFAULT NULL,
  operation varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  type integer DEFAULT NULL,
  remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE a record; v_op text := lower(COALESCE($7, '')); v_st integer := COALESCE($8, 0);
BEGIN
  errorFlag := 1; errorMsg := '';
  SELECT f.* INTO a FROM AppForm f WHERE (COALESCE($3, 0) > 0 AND f.AID = $3) OR (COALESCE($3, 0) <= 0 AND f.Ano = $4);
  IF NOT FOUND THEN errorMsg := '申请单不存在'; RETURN; END IF;
  IF COALESCE(a.IsCompleted, 0) <> 0 THEN errorMsg := '申请单已完成'; RETURN; END IF;
  IF v_op = 'isconfirm' THEN
    IF COALESCE(a.IsConfirm, 0) <> 0 THEN errorMsg := '申请单已审核'; RETURN; END IF;
    UPDATE AppForm f SET IsConfirm = v_st, ConfirmTime = now(), CanRefund = (v_st = 1 AND a.Type = 4),
      IsCompleted = CASE WHEN v_st = 2 THEN 1 ELSE 0 END WHERE f.AID = a.AID;
    errorMsg := CASE WHEN v_st = 1 THEN '申请已通过' ELSE '申请已拒绝' END;
  ELSIF v_op = 'checkconfirm' THEN
    IF COALESCE(a.IsConfirm, 0) <> 1 THEN errorMsg := '申请单还未通过审核'; RETURN; END IF;
    IF NOT COALESCE(a.IsReturn, false) THEN errorMsg := '客户还未寄回商品'; RETURN; END IF;
    UPDATE AppForm f SET CheckConfirm = v_st, CheckTime = now(), ReturnConfirm = (v_st = 1),
      CanRefund = CASE WHEN v_st = 1 AND a.Type = 2 THEN true ELSE f.CanRefund END WHERE f.AID = a.AID;
    errorMsg := CASE WHEN v_st = 1 THEN '已确认收到退回商品' ELSE '已确认未收到退回商品' END;
  ELSIF v_op = 'sendconfirm' THEN
    IF NOT COALESCE(a.IsSend, false) THEN errorMsg := '商品还未发出'; RETURN; END IF;
    UPDATE AppForm f SET SendConfirm = true, IsCompleted = 2 WHERE f.AID = a.AID;
    errorMsg := '已确认收货';
  ELSE
    errorMsg := '未知的操作'; RETURN;
  END IF;
  INSERT INTO AppFormLog (AID, ANo, Operation, Status, Remark, OpUser, OpUserName, OpTime)
    VALUES (a.AID, a.Ano, COALESCE($7, ''), v_st, COALESCE($10, ''), COALESCE($5, 0), COALESCE($6, ''), now());
  errorFlag := 0;
END $$;
GO
-- An application with its goods, its log, its shipments and its refunds (5 sets: 019 MyRefundDetail.aspx.cs:74, MyRepairDetail.aspx.cs:46,
-- 012 AppFormModify.aspx.cs:101, AppRefundModify.aspx.cs:71); errorFlag 1 when there is no such application.
CREATE OR REPLACE FUNCTION XpProc_AppFormRelateInfo_Get(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  ano varchar DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_aid integer;
BEGIN
  SELECT f.AID INTO v_aid FROM AppForm f WHERE f.Ano = $3;
  IF v_aid IS NULL THEN errorFlag := 1; errorMsg := '申请单不存在'; v_aid := -1; ELSE errorFlag := 0; errorMsg := ''; END IF;
  OPEN _rs1 FOR SELECT f.* FROM AppForm f WHERE f.AID = v_aid;
  OPEN _rs2 FOR SELECT p.*, COALESCE(op.UnitPrice, g.MemberPrice) AS UnitPrice FROM AppFormProduct p LEFT JOIN Goods g ON g.GoodsID = p.GoodsID
      LEFT JOIN LATERAL (SELECT x.UnitPrice FROM OrderProduct x JOIN AppForm f ON f.OrderID = x.OrderID
        WHERE f.AID = p.AID AND x.ProductID = p.ProductID AND COALESCE(x.GoodsID, 0) = COALESCE(p.GoodsID, 0) LIMIT 1) op ON true
    WHERE p.AID = v_aid ORDER BY p.ID;
  OPEN _rs3 FOR SELECT l.* FROM AppFormLog l WHERE l.AID = v_aid ORDER BY l.OpTime, l.ID;
  OPEN _rs4 FOR SELECT s.* FROM AppShipping s WHERE s.AID = v_aid ORDER BY s.AppShippingID;
  OPEN _rs5 FOR SELECT r.* FROM AppRefund r WHERE r.AID = v_aid ORDER BY r.RID;
END $$;
GO
-- A refund for an after-sales application (AppForm by aid or ano): the application must be
-- confirmed and not refunded already; the money is what the application asks back less deductMoney.
CREATE OR REPLACE FUNCTION XpProc_AppRefund_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, aid integer DEFAULT NULL,
  ano varchar DEFAULT NULL, adminID integer DEFAULT NULL, applicant varchar DEFAULT NULL, deductMoney numeric DEFAULT NULL, remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE a record; v_money numeric;
BEGIN
  errorFlag := 1;
  SELECT * INTO a FROM AppForm f WHERE (COALESCE(aid, 0) > 0 AND f.aid = aid) OR (COALESCE(aid, 0) <= 0 AND f.Ano = ano);
  IF NOT FOUND THEN errorMsg := '申请单不存在'; RETURN; END IF;
  IF COALESCE(a.IsConfirm, 0) <> 1 THEN errorMsg := '申请单还未确认'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM AppRefund r WHERE r.AID = a.aid) THEN errorMsg := '该申请单已提交退款'; RETURN; END IF;
  v_money := COALESCE(NULLIF(a.refundmoney, 0), (SELECT o.TotalPrice FROM Orders o WHERE o.OrderID = a.OrderID), 0) - COALESCE(deductMoney, 0);
  IF v_money < 0 THEN errorMsg := '扣除金额不能大于退款金额'; RETURN; END IF;
  INSERT INTO AppRefund (RID, AID, ANo, OrderID, OrderNo, RefundType, Money, DeductMoney, BankName, BankAccount, AccountName, MemberID, RealName, Mobile,
      IsConfirm, IsRefunded, AdminID, Applicant, Remark, AddTime)
    VALUES ((SELECT COALESCE(MAX(r.RID), 0) + 1 FROM AppRefund r), a.aid, a.Ano, a.OrderID, a.OrderNo, a.RefundType, v_money, COALESCE(deductMoney, 0),
      a.BankName, a.BankAccount, a.AccountName, a.memberid, a.Applicant, a.Mobile, 0, '0', COALESCE(adminID, 0), COALESCE(applicant, ''),
      COALESCE(remark, ''), now());
  UPDATE AppForm f SET deductmoney = COALESCE(deductMoney, 0), refundmoney = v_money, CanRefund = '1' WHERE f.aid = a.aid;
  errorFlag := 0; errorMsg := '退款单已提交';
END $$;
GO
-- Refunds of after-sales applications, a page of them. keytype 1: keyword is the application
-- number, 2: the order number, 3: the applicant; isRefunded/refundtype '' or -1: any.
CREATE OR REPLACE FUNCTION XpProc_AppRefund_Get(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, INOUT totalCount integer DEFAULT NULL,
  pageno integer DEFAULT NULL, pageSize integer DEFAULT NULL, keytype varchar DEFAULT NULL, keyword varchar DEFAULT NULL, isRefunded varchar DEFAULT NULL,
  refundtype varchar DEFAULT NULL, starttime varchar DEFAULT NULL, endtime varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE q text := 'SELECT r.* FROM AppRefund r WHERE true'; r record; k text := '%' || btrim(COALESCE(keyword, '')) || '%';
BEGIN
  errorFlag := 0; errorMsg := '';
  IF COALESCE(btrim(keyword), '') <> '' THEN
    q := q || CASE keytype WHEN '2' THEN format(' AND r.OrderNo LIKE %L', k) WHEN '3' THEN format(' AND (r.RealName LIKE %L OR r.Applicant LIKE %L)', k, k)
      ELSE format(' AND r.ANo LIKE %L', k) END;
  END IF;
  IF isRefunded IN ('0', '1') THEN q := q || ' AND COALESCE(r.IsRefunded::int, 0) = ' || isRefunded; END IF;
  IF refundtype ~ '^[0-9]+$' THEN q := q || ' AND r.RefundType = ' || refundtype; END IF;
  IF starttime ~ '^[0-9]{4}-' THEN q := q || format(' AND r.AddTime >= %L::timestamp', starttime); END IF;
  IF endtime ~ '^[0-9]{4}-' THEN q := q || format(' AND r.AddTime < %L::timestamp + interval %L', endtime, '1 day'); END IF;
  r := xp_pageopen(q, 'AddTime DESC, RID DESC', pageSize, pageno);
  totalCount := r.total; _rs := r.rs;
END $$;
GO
-- Handles the refund of an after-sales application (operation isconfirm): status 1 confirms it
-- and marks it, and its application, refunded; another status refuses it.
CREATE OR REPLACE FUNCTION XpProc_AppRefund_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, aid integer DEFAULT NULL,
  ano varchar DEFAULT NULL, memberID integer DEFAULT NULL, applicant varchar DEFAULT NULL, operation varchar DEFAULT NULL, status integer DEFAULT NULL,
  remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE rf record;
BEGIN
  errorFlag := 1;
  SELECT * INTO rf FROM AppRefund r WHERE (COALESCE(aid, 0) > 0 AND r.AID = aid) OR (COALESCE(aid, 0) <= 0 AND r.ANo = ano) ORDER BY r.RID DESC LIMIT 1;
  IF NOT FOUND THEN errorMsg := '退款单不存在'; RETURN; END IF;
  IF COALESCE(rf.IsConfirm, 0) = 1 THEN errorMsg := '退款单已处理'; RETURN; END IF;
  IF lower(COALESCE(operation, 'isconfirm')) <> 'isconfirm' THEN errorMsg := '未知的操作'; RETURN; END IF;
  UPDATE AppRefund r SET IsConfirm = COALESCE(status, 1), ConfirmTime = now(),
      IsRefunded = (status = 1), RefundTime = CASE WHEN status = 1 THEN now() END,
      Remark = CASE WHEN COALESCE(remark, '') <> '' THEN COALESCE(r.Remark, '') || ' ' || remark ELSE r.Remark END
    WHERE r.RID = rf.RID;
  IF status = 1 THEN
    UPDATE AppForm f SET IsRefunded = '1', refundtime = now(), refundmoney = rf.Money WHERE f.aid = rf.AID;
  END IF;
  errorFlag := 0; errorMsg := CASE WHEN status = 1 THEN '已确认退款' ELSE '已拒绝退款' END;
END $$;
GO
-- Goods sent for an application (AppShippingDB.cs:47): by the member back to the shop (iscustomer 1: 019 MyRepairDetail.aspx.cs:156,
-- 012 AppFormModify.aspx.cs:322) or by the shop to the member (iscustomer 0: AppFormModify.aspx.cs:259); errorFlag 0 = recorded.
CREATE OR REPLACE FUNCTION XpProc_AppShipping_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  memberID integer DEFAULT NULL,
  applicant varchar DEFAULT NULL,
  aid integer DEFAULT NULL,
  ano varchar DEFAULT NULL,
  shippName varchar DEFAULT NULL,
  shippno varchar DEFAULT NULL,
  shipType varchar DEFAULT NULL,
  shippPrice numeric DEFAULT NULL,
  senderName varchar DEFAULT NULL,
  senderPhone varchar DEFAULT NULL,
  senderPostalcode varchar DEFAULT NULL,
  senderAddress varchar DEFAULT NULL,
  receiverName varchar DEFAULT NULL,
  receiverPhone varchar DEFAULT NULL,
  receiverPostalcode varchar DEFAULT NULL,
  receiverAddress varchar DEFAULT NULL,
  iscustomer boolean DEFAULT NULL,
  type integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE a record; v_cust boolean := COALESCE($20, false);
BEGIN
  errorFlag := 1; errorMsg := '';
  SELECT f.* INTO a FROM AppForm f WHERE (COALESCE($6, 0) > 0 AND f.AID = $6) OR (COALESCE($6, 0) <= 0 AND f.Ano = $7);
  IF NOT FOUND THEN errorMsg := '申请单不存在'; RETURN; END IF;
  IF COALESCE(a.IsConfirm, 0) <> 1 THEN errorMsg := '申请单还未通过审核'; RETURN; END IF;
  IF COALESCE(a.IsCompleted, 0) <> 0 THEN errorMsg := '申请单已完成'; RETURN; END IF;
  IF v_cust AND COALESCE(a.IsReturn, false) THEN errorMsg := '商品已寄回'; RETURN; END IF;
  IF NOT v_cust AND COALESCE(a.IsSend, false) THEN errorMsg := '商品已发出'; RETURN; END IF;
  INSERT INTO AppShipping (AID, ANo, ShippName, ShippNo, ShipType, ShippPrice, SenderName, SenderPhone, SenderPostalcode, SenderAddress,
      ReceiverName, ReceiverPhone, ReceiverPostalcode, ReceiverAddress, ShippTime, AddTime)
    VALUES (a.AID, a.Ano, COALESCE($8, ''), COALESCE($9, ''), COALESCE($10, ''), COALESCE($11, 0), COALESCE($12, ''), COALESCE($13, ''),
      COALESCE($14, ''), COALESCE($15, ''), COALESCE($16, ''), COALESCE($17, ''), COALESCE($18, ''), COALESCE($19, ''), now(), now());
  IF v_cust THEN
    UPDATE AppForm f SET IsReturn = true, ReturnTime = now() WHERE f.AID = a.AID;
  ELSE
    UPDATE AppForm f SET IsSend = true, SendTime = now() WHERE f.AID = a.AID;
  END IF;
  INSERT INTO AppFormLog (AID, ANo, Operation, Status, Remark, OpUser, OpUserName, OpTime)
    VALUES (a.AID, a.Ano, CASE WHEN v_cust THEN 'return' ELSE 'send' END, 1, COALESCE($3, ''), COALESCE($4, 0), COALESCE($5, ''), now());
  errorFlag := 0; errorMsg := CASE WHEN v_cust THEN '退回商品已登记' ELSE '发货已登记' END;
END $$;
GO
-- Shippings an order can go by to an area, with their fee (018 ShippingDB.GetAreaShippings; 019 Checkout,
-- checkout_fq, Checkout_SecKill, 012 OrderAdd read Tables[0] as Shippings JSON). Area: areaIDForPrice
-- (the delivery city), else areaid; the area's Shipps list (else its ShippPay/ShippingPrice rows, else all
-- shippings) says which shippings serve it. Price: xp_shipfee (w weight, p goods price); 0 when the
-- back office's free-shipping rule is met (xp_shipfree).
CREATE OR REPLACE FUNCTION XpProc_AreaShipping_Get(shipType integer DEFAULT NULL,
  areaid integer DEFAULT NULL,
  areaIDForPrice integer DEFAULT NULL,
  pdtPrice numeric DEFAULT NULL,
  weight numeric DEFAULT NULL,
  sid integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_area integer := CASE WHEN COALESCE(areaIDForPrice, 0) > 0 THEN areaIDForPrice ELSE COALESCE(areaid, 0) END;
  v_shipps text; v_free boolean := false; v_p numeric := COALESCE(pdtPrice, 0); v_w numeric := COALESCE(weight, 0);
BEGIN
  SELECT btrim(COALESCE(a.Shipps, ''), ', ') INTO v_shipps FROM ShippingArea a WHERE a.ShippingAreaID = v_area;
  v_free := xp_shipfree(v_area, v_p);
  OPEN _rs FOR SELECT s.ShippingID, s.Name,
      (CASE WHEN COALESCE(v_free, false) THEN 0 ELSE xp_shipfee(v_area, s.ShippingID, v_p, v_w) END)::numeric(18,2) AS Price,
      s.Description, s.QueryUrl
    FROM Shipping s
    WHERE v_area <= 0
       OR (COALESCE(v_shipps, '') <> '' AND s.ShippingID = ANY (xp_splitint(v_shipps)))
       OR (COALESCE(v_shipps, '') = '' AND (EXISTS (SELECT 1 FROM ShippPay pp WHERE pp.ShippAreaID = v_area AND pp.ShippID = s.ShippingID)
                                            OR EXISTS (SELECT 1 FROM ShippingPrice sp WHERE sp.ShippingAreaID = v_area AND sp.ShippingID = s.ShippingID)
                                            OR NOT EXISTS (SELECT 1 FROM ShippPay pp WHERE pp.ShippAreaID = v_area)
                                               AND NOT EXISTS (SELECT 1 FROM ShippingPrice sp WHERE sp.ShippingAreaID = v_area)))
    ORDER BY s.ShippingID;
END $$;
GO
-- The brands of each category (BrandDB.GetCatBrands): CatBrand rows with the brand's and the
-- category's names.
CREATE OR REPLACE FUNCTION XpProc_CatBrand_Get(OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR SELECT cb.CategoryID, cb.BrandID, b.BrandName, b.Logo, c.Name AS CategoryName, c.CategoryNo, cb.Sort
    FROM CatBrand cb JOIN Brand b ON b.BrandID = cb.BrandID LEFT JOIN Category c ON c.CategoryID = cb.CategoryID
    ORDER BY cb.CategoryID, cb.Sort, b.Sort, b.BrandID;
END $$;
GO
-- Adds a product category under parentid (0 = top level; CategoryAdd.aspx.cs). Its number is the
-- parent's number * 1000 + the next free child index (top level: 1001, 1002, ...; the root is 1),
-- ParentPath/Depth follow the parent's (as xp_category_move keeps them), the parent's Child count
-- goes up, and the brands (brandids, comma separated) go to CatBrand. errorflag 0 on success.
CREATE OR REPLACE FUNCTION XpProc_Category_Add(INOUT errorflag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  name varchar DEFAULT NULL,
  typeid integer DEFAULT NULL,
  parentid integer DEFAULT NULL,
  canadd smallint DEFAULT NULL,
  productpagesize integer DEFAULT NULL,
  inbar smallint DEFAULT NULL,
  innav smallint DEFAULT NULL,
  isactive smallint DEFAULT NULL,
  isdeleted smallint DEFAULT NULL,
  isshow smallint DEFAULT NULL,
  picsandcss text DEFAULT NULL,
  logo varchar DEFAULT NULL,
  productad text DEFAULT NULL,
  headad text DEFAULT NULL,
  brandids varchar DEFAULT NULL,
  newscatid integer DEFAULT NULL,
  scorerate numeric DEFAULT NULL,
  bprate numeric DEFAULT NULL,
  adminID integer DEFAULT NULL,
  adminName varchar DEFAULT NULL,
  realname varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_pno numeric := 1; v_path varchar := '0'; v_depth integer := 0; v_no numeric; v_id integer; v_pid integer := COALESCE(parentid, 0);
BEGIN
  IF COALESCE(btrim(name), '') = '' THEN
    errorflag := 1; errorMsg := '分类名必须填写'; RETURN;
  END IF;
  IF v_pid > 0 THEN
    SELECT trunc(c.CategoryNo), COALESCE(NULLIF(c.ParentPath, ''), '0') || ',' || trunc(c.CategoryNo)::text, COALESCE(c.Depth, 0) + 1
      INTO v_pno, v_path, v_depth FROM Category c WHERE c.CategoryID = v_pid;
    IF NOT FOUND THEN
      errorflag := 1; errorMsg := '上级分类不存在'; RETURN;
    END IF;
  END IF;
  SELECT COALESCE(MAX(trunc(c.CategoryNo)), v_pno * 1000) + 1 INTO v_no FROM Category c
    WHERE c.CategoryNo BETWEEN v_pno * 1000 AND v_pno * 1000 + 999;
  INSERT INTO Category (Name, TypeID, ParentID, ParentNo, CategoryNo, ParentPath, Depth, Child, CanAdd, ProductPageSize, InBar, InNav,
      IsActive, IsDeleted, IsShow, PicsAndCSS, Logo, ProductAd, HeadAd, BrandIDs, NewsCatID, ScoreRate, BPRate, Sort, LastUpdate)
    VALUES (btrim(name), COALESCE(typeid, 0), v_pid, v_pno, v_no, v_path, v_depth, 0, COALESCE(canadd, 0), COALESCE(productpagesize, 0),
      COALESCE(inbar, 0), COALESCE(innav, 0), COALESCE(isactive, 0), COALESCE(isdeleted, 0), COALESCE(isshow, 0), COALESCE(picsandcss, ''),
      COALESCE(logo, ''), COALESCE(productad, ''), COALESCE(headad, ''), COALESCE(brandids, ''), COALESCE(newscatid, 0), COALESCE(scorerate, 0),
      COALESCE(bprate, 0), COALESCE((SELECT MAX(c.Sort) FROM Category c WHERE c.ParentNo = v_pno), 0) + 1, now())
    RETURNING CategoryID INTO v_id;
  UPDATE Category c SET Child = (SELECT count(*) FROM Category k WHERE k.ParentNo = v_pno) WHERE c.CategoryNo = v_pno;
  PERFORM xp_category_setbrands(v_id, brandids);
  PERFORM xp_adminlog(adminID, adminName, ip, '添加商品分类：' || btrim(name) || '（ID ' || v_id || '）');
  errorflag := 0; errorMsg := '添加成功';
END $$;
GO
-- Deletes a product category (Category.aspx.cs): refused while it has sub-categories (errorflag 1)
-- or products (errorflag 2); the parent's Child count follows. errorflag 0 on success.
CREATE OR REPLACE FUNCTION XpProc_Category_Delete(INOUT errorflag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  categoryID integer DEFAULT NULL,
  adminID integer DEFAULT NULL,
  adminName varchar DEFAULT NULL,
  realname varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_no numeric; v_pno numeric; v_name varchar;
BEGIN
  SELECT c.CategoryNo, c.ParentNo, c.Name INTO v_no, v_pno, v_name FROM Category c WHERE c.CategoryID = categoryID;
  IF NOT FOUND THEN
    errorflag := 1; errorMsg := '分类不存在'; RETURN;
  END IF;
  IF EXISTS (SELECT 1 FROM Category c WHERE c.ParentNo = v_no) THEN
    errorflag := 1; errorMsg := '该分类下有子分类，不能删除'; RETURN;
  END IF;
  IF EXISTS (SELECT 1 FROM Product p WHERE p.CategoryID = categoryID AND COALESCE(p.IsDel, 0) = 0) THEN
    errorflag := 2; errorMsg := '该分类下有商品，不能删除'; RETURN;
  END IF;
  DELETE FROM CatBrand t WHERE t.CategoryID = categoryID;
  DELETE FROM Category c WHERE c.CategoryID = categoryID;
  UPDATE Category c SET Child = (SELECT count(*) FROM Category k WHERE k.ParentNo = v_pno) WHERE c.CategoryNo = v_pno;
  PERFORM xp_adminlog(adminID, adminName, ip, '删除商品分类：' || COALESCE(v_name, '') || '（ID ' || categoryID || '）');
  errorflag := 0; errorMsg := '删除成功';
END $$;
GO
-- Updates a product category (CategoryAdd.aspx.cs): its values and brands; when parentid is another
-- category than its parent (0 = top level), the category moves there with its sub-categories
-- (xp_category_move renumbers them; ParentID and the products' CategoryNo follow). A move under
-- itself or one of its own sub-categories is refused (errorflag 1).
CREATE OR REPLACE FUNCTION XpProc_Category_Update(INOUT errorflag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  categoryID integer DEFAULT NULL,
  name varchar DEFAULT NULL,
  typeid integer DEFAULT NULL,
  parentid integer DEFAULT NULL,
  canadd smallint DEFAULT NULL,
  productpagesize integer DEFAULT NULL,
  inbar smallint DEFAULT NULL,
  innav smallint DEFAULT NULL,
  isactive smallint DEFAULT NULL,
  isdeleted smallint DEFAULT NULL,
  isshow smallint DEFAULT NULL,
  picsandcss text DEFAULT NULL,
  logo varchar DEFAULT NULL,
  productad text DEFAULT NULL,
  headad text DEFAULT NULL,
  brandids varchar DEFAULT NULL,
  newscatid integer DEFAULT NULL,
  scorerate numeric DEFAULT NULL,
  bprate numeric DEFAULT NULL,
  sort integer DEFAULT NULL,
  adminID integer DEFAULT NULL,
  adminName varchar DEFAULT NULL,
  realname varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_no numeric; v_pno numeric; v_newpno numeric := 1; v_pid integer := COALESCE(parentid, 0); v_n integer;
BEGIN
  SELECT trunc(c.CategoryNo), trunc(c.ParentNo) INTO v_no, v_pno FROM Category c WHERE c.CategoryID = categoryID;
  IF NOT FOUND THEN
    errorflag := 1; errorMsg := '分类不存在'; RETURN;
  END IF;
  IF COALESCE(btrim(name), '') = '' THEN
    errorflag := 1; errorMsg := '分类名必须填写'; RETURN;
  END IF;
  IF v_pid > 0 THEN
    SELECT trunc(c.CategoryNo) INTO v_newpno FROM Category c WHERE c.CategoryID = v_pid;
    IF NOT FOUND THEN
      errorflag := 1; errorMsg := '上级分类不存在'; RETURN;
    END IF;
  END IF;
  IF v_newpno <> v_pno THEN
    IF v_newpno = v_no OR EXISTS (SELECT 1 FROM generate_series(1, 12) j WHERE trunc(v_newpno / 1000 ^ j) = v_no) THEN
      errorflag := 1; errorMsg := '不能移到自己或自己的子分类下'; RETURN;
    END IF;
    SELECT x._rowcount INTO v_n FROM P_Category_Update_CategoryNo(v_no, v_newpno, 1000) x;
  END IF;
  UPDATE Category c SET Name = btrim(name), TypeID = COALESCE(typeid, c.TypeID), CanAdd = COALESCE(canadd, c.CanAdd),
      ProductPageSize = COALESCE(productpagesize, c.ProductPageSize), InBar = COALESCE(inbar, c.InBar), InNav = COALESCE(innav, c.InNav),
      IsActive = COALESCE(isactive, c.IsActive), IsDeleted = COALESCE(isdeleted, c.IsDeleted), IsShow = COALESCE(isshow, c.IsShow),
      PicsAndCSS = COALESCE(picsandcss, c.PicsAndCSS), Logo = COALESCE(logo, c.Logo), ProductAd = COALESCE(productad, c.ProductAd),
      HeadAd = COALESCE(headad, c.HeadAd), BrandIDs = COALESCE(brandids, c.BrandIDs), NewsCatID = COALESCE(newscatid, c.NewsCatID),
      ScoreRate = COALESCE(scorerate, c.ScoreRate), BPRate = COALESCE(bprate, c.BPRate), Sort = COALESCE(sort, c.Sort), LastUpdate = now()
    WHERE c.CategoryID = categoryID;
  IF brandids IS NOT NULL THEN PERFORM xp_category_setbrands(categoryID, brandids); END IF;
  PERFORM xp_adminlog(adminID, adminName, ip, '修改商品分类：' || btrim(name) || '（ID ' || categoryID || '）');
  errorflag := 0; errorMsg := '修改成功';
END $$;
GO
-- What a product form needs for a category (number cid, CategoryDB.GetCatRelateInfo; 012
-- ProductAdd_Step2.aspx.cs SetCatRelateInfo, 016 store_product_add2.aspx.cs): 4 result sets:
-- 0 its brands (BrandID, BrandName: read by ordinal 0/1; all brands when none are set for it),
-- 1 its product type's Props and Paras (JSON, by ordinal 0/1), 2 and 3 the values of the type's two
-- spec properties (PdtType.Prop1 / Prop2: Prop.pid).
CREATE OR REPLACE FUNCTION XpProc_CatRelateInfo_Select(cid varchar DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_catid integer; v_typeid integer; v_p1 integer; v_p2 integer;
BEGIN
  SELECT c.CategoryID, c.TypeID INTO v_catid, v_typeid FROM Category c
    WHERE CASE WHEN $1 ~ '^[0-9]+$' THEN trunc(c.CategoryNo) = $1::numeric ELSE false END;
  SELECT CASE WHEN t.Prop1 ~ '^[0-9]+$' THEN t.Prop1::integer END, CASE WHEN t.Prop2 ~ '^[0-9]+$' THEN t.Prop2::integer END
    INTO v_p1, v_p2 FROM PdtType t WHERE t.TypeID = v_typeid;
  IF EXISTS (SELECT 1 FROM CatBrand cb WHERE cb.CategoryID = v_catid) THEN
    OPEN _rs1 FOR SELECT b.BrandID, b.BrandName, b.Logo, b.Sort FROM CatBrand cb JOIN Brand b ON b.BrandID = cb.BrandID
      WHERE cb.CategoryID = v_catid ORDER BY cb.Sort, b.Sort, b.BrandID;
  ELSE
    OPEN _rs1 FOR SELECT b.BrandID, b.BrandName, b.Logo, b.Sort FROM Brand b ORDER BY b.Sort, b.BrandID;
  END IF;
  OPEN _rs2 FOR SELECT t.Props, t.Paras, t.TypeID, t.TypeName, t.Prop1, t.Prop2 FROM PdtType t WHERE t.TypeID = v_typeid;
  OPEN _rs3 FOR SELECT v.vid, v.vname, v.alias, v.pic, v.pid, p.pname, v.sort FROM PropValue v JOIN Prop p ON p.pid = v.pid
    WHERE v.pid = v_p1 AND COALESCE(v.status, 0) >= 0 ORDER BY v.sort, v.vid;
  OPEN _rs4 FOR SELECT v.vid, v.vname, v.alias, v.pic, v.pid, p.pname, v.sort FROM PropValue v JOIN Prop p ON p.pid = v.pid
    WHERE v.pid = v_p2 AND COALESCE(v.status, 0) >= 0 ORDER BY v.sort, v.vid;
END $$;
GO
-- The page after checkout (019 CheckoutSucc.aspx.cs:49-65 via OrderDB.Process.cs): 0 the order with PayTypeName (its payment's name), PayedMoney
-- (received so far) and NeedPayMoney; 1 the payments it can be paid with; 2 the pick-up points.
CREATE OR REPLACE FUNCTION XpProc_CheckoutSucc_Init(orderid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  OPEN _rs1 FOR SELECT o.OrderID, o.OrderNo, o.PayType, o.PaymentType, COALESCE(pm.Name, pt.PayTypeName, '') AS PayTypeName, o.TotalPrice,
      xp_order_paid(o.OrderNo) AS PayedMoney, GREATEST(COALESCE(o.NeedPayMoney, o.TotalPrice, 0) - xp_order_paid(o.OrderNo), 0) AS NeedPayMoney,
      o.Status, o.MemberID, o.ZtdNo, o.OrderTime
    FROM Orders o LEFT JOIN Payment pm ON pm.PaymentID = o.PaymentType LEFT JOIN PayType pt ON pt.PayTypeID = o.PayType
    WHERE o.OrderID = $1;
  OPEN _rs2 FOR SELECT pm.* FROM Payment pm WHERE pm.Status = 1 ORDER BY pm.Sort, pm.PaymentID;
  OPEN _rs3 FOR SELECT z.* FROM Ztd z ORDER BY z.ZtdID;
END $$;
GO
-- A new coupon kind (012 CouponAdd.aspx.cs:105): the rows added are the value of ExecuteNonQuery (> 0 = added).
CREATE OR REPLACE FUNCTION XpProc_Coupon_Add(CouponName varchar DEFAULT NULL, CouponValue numeric DEFAULT NULL, BeginTime timestamp DEFAULT NULL,
  EndTime timestamp DEFAULT NULL, Status integer DEFAULT NULL, Type integer DEFAULT NULL, SupplierID integer DEFAULT NULL, TotalNumber integer DEFAULT NULL,
  MinMoney numeric DEFAULT NULL, SuitType varchar DEFAULT NULL, SuitValue varchar DEFAULT NULL, Remark varchar DEFAULT NULL, AddUser integer DEFAULT NULL,
  AddUserName varchar DEFAULT NULL, AddIP varchar DEFAULT NULL, AddTime timestamp DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  _rowcount := 0;
  IF COALESCE(btrim($1), '') = '' THEN RETURN; END IF;
  INSERT INTO Coupon (CouponName, CouponValue, BeginTime, EndTime, Status, Type, SupplierID, TotalNumber, MinMoney, SuitType, SuitValue, Remark, AddUser,
      AddUserName, AddIP, AddTime, UpdateTime, GenQuantity, UsedNumber, Score)
    VALUES (btrim($1), COALESCE($2, 0), $3, $4, COALESCE($5, 1), COALESCE($6, 0), COALESCE($7, 0), COALESCE($8, 0), COALESCE($9, 0), COALESCE($10, ''),
      COALESCE($11, ''), COALESCE($12, ''), COALESCE($13, 0), COALESCE($14, ''), COALESCE($15, ''), COALESCE($16, now()), now(), 0, 0, 0);
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- Cancels the use of a coupon held by the cart (see XpProc_Coupon_Use).
CREATE OR REPLACE FUNCTION XpProc_Coupon_Cancle(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  CartID varchar DEFAULT NULL,
  UID integer DEFAULT NULL,
  MemberID integer DEFAULT NULL,
  SupplierID integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  DELETE FROM ShoppingCartCoupons t WHERE t.CartID = XpProc_Coupon_Cancle.CartID
    AND (COALESCE(UID, 0) <= 0 OR t.CouponsCode IN (SELECT cm.CouponsCode FROM CouponsMember cm WHERE cm.CouponsMemberID = UID));
  IF NOT FOUND THEN errorFlag := 1; errorMsg := '没有使用该优惠券'; RETURN; END IF;
  errorFlag := 0; errorMsg := '已取消使用优惠券';
END $$;
GO
-- A member exchanges score for coupons (Num of them) whose Coupon.Score is set.
CREATE OR REPLACE FUNCTION XpProc_Coupon_Exchange(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  CouponID integer DEFAULT NULL,
  MemberID integer DEFAULT NULL,
  Num integer DEFAULT NULL,
  IP varchar DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE c record; v_score integer; v_need integer; i integer; v_n integer := GREATEST(COALESCE(Num, 1), 1);
BEGIN
  errorFlag := 1;
  SELECT * INTO c FROM Coupon t WHERE t.CouponID = XpProc_Coupon_Exchange.CouponID;
  IF NOT FOUND OR c.Status <> 1 OR COALESCE(c.Score, 0) <= 0 THEN errorMsg := '该优惠券不能兑换'; RETURN; END IF;
  IF c.EndTime IS NOT NULL AND c.EndTime < now() THEN errorMsg := '优惠券已过期'; RETURN; END IF;
  IF COALESCE(c.TotalNumber, 0) > 0 AND COALESCE(c.GenQuantity, 0) + v_n > c.TotalNumber THEN errorMsg := '优惠券已兑换完'; RETURN; END IF;
  SELECT mb.Score INTO v_score FROM Member mb WHERE mb.MemberID = XpProc_Coupon_Exchange.MemberID;
  IF NOT FOUND THEN errorMsg := '请先登录'; RETURN; END IF;
  v_need := c.Score * v_n;
  IF COALESCE(v_score, 0) < v_need THEN errorMsg := '您的积分不足'; RETURN; END IF;
  UPDATE Member mb SET Score = mb.Score - v_need WHERE mb.MemberID = XpProc_Coupon_Exchange.MemberID;
  INSERT INTO ScoreLog (MemberID, Score, Remark, WorkPeople, OperateType, AddTime)
    VALUES (XpProc_Coupon_Exchange.MemberID, v_need, '兑换优惠券' || COALESCE(c.CouponName, ''), '', 0, now());
  FOR i IN 1 .. v_n LOOP
    INSERT INTO CouponsMember (CouponsCode, CouponsID, MemberID, OrderID, OrderNo, UsedTimes, AddTime, Status, GetMethod)
      VALUES (xp_coupon_code(), c.CouponID, XpProc_Coupon_Exchange.MemberID, 0, '', 0, now(), 0, 1);
  END LOOP;
  UPDATE Coupon t SET GenQuantity = COALESCE(t.GenQuantity, 0) + v_n WHERE t.CouponID = c.CouponID;
  OPEN _rs FOR SELECT cm.* FROM CouponsMember cm WHERE cm.MemberID = XpProc_Coupon_Exchange.MemberID AND cm.CouponsID = c.CouponID
    ORDER BY cm.CouponsMemberID DESC LIMIT v_n;
  errorFlag := 0; errorMsg := '兑换成功';
END $$;
GO
-- Gives coupons to members (names separated by commas, semicolons or line breaks; none and
-- isPublic: every member), number codes each; Coupon.GenQuantity counts the codes given.
CREATE OR REPLACE FUNCTION XpProc_Coupon_Issue(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  CouponID integer DEFAULT NULL,
  memberName varchar DEFAULT NULL,
  number integer DEFAULT NULL,
  supplierID integer DEFAULT NULL,
  sendReason varchar DEFAULT NULL,
  isPublic boolean DEFAULT NULL,
  remark varchar DEFAULT NULL,
  addUserName varchar DEFAULT NULL,
  IP varchar DEFAULT NULL,
  GetMethod smallint DEFAULT NULL,
  BeginTime timestamp DEFAULT NULL,
  EndTime timestamp DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE c record; names text[]; mids integer[]; missing text; m integer; i integer; k integer := 0;
BEGIN
  errorFlag := 1;
  SELECT * INTO c FROM Coupon t WHERE t.CouponID = XpProc_Coupon_Issue.CouponID;
  IF NOT FOUND THEN errorMsg := '优惠券不存在'; RETURN; END IF;
  IF c.Status <> 1 THEN errorMsg := '优惠券已禁用'; RETURN; END IF;
  IF c.EndTime IS NOT NULL AND c.EndTime < now() THEN errorMsg := '优惠券已过期'; RETURN; END IF;
  IF COALESCE(number, 0) <= 0 THEN errorMsg := '发放数量必须大于0'; RETURN; END IF;
  names := xp_split(regexp_replace(COALESCE(memberName, ''), '[;；，\r\n]', ',', 'g'));
  IF COALESCE(array_length(names, 1), 0) = 0 THEN
    IF NOT COALESCE(isPublic, false) THEN errorMsg := '请输入会员名'; RETURN; END IF;
    SELECT array_agg(mb.MemberID ORDER BY mb.MemberID) INTO mids FROM Member mb;
  ELSE
    SELECT string_agg(x, ',') INTO missing FROM unnest(names) x WHERE NOT EXISTS (SELECT 1 FROM Member mb WHERE mb.Name = x);
    IF missing IS NOT NULL THEN errorMsg := '会员不存在：' || missing; RETURN; END IF;
    SELECT array_agg(DISTINCT mb.MemberID) INTO mids FROM Member mb WHERE mb.Name = ANY (names);
  END IF;
  IF COALESCE(c.TotalNumber, 0) > 0 AND COALESCE(c.GenQuantity, 0) + COALESCE(array_length(mids, 1), 0) * number > c.TotalNumber THEN
    errorMsg := '超出优惠券发行总量'; RETURN;
  END IF;
  FOREACH m IN ARRAY COALESCE(mids, '{}'::integer[]) LOOP
    FOR i IN 1 .. number LOOP
      INSERT INTO CouponsMember (CouponsCode, CouponsID, MemberID, OrderID, OrderNo, UsedTimes, AddTime, Status, GetMethod)
        VALUES (xp_coupon_code(), c.CouponID, m, 0, '', 0, now(), 0, COALESCE(GetMethod, 0));
      k := k + 1;
    END LOOP;
  END LOOP;
  UPDATE Coupon t SET GenQuantity = COALESCE(t.GenQuantity, 0) + k WHERE t.CouponID = c.CouponID;
  errorFlag := 0; errorMsg := '成功发放' || k || '张优惠券';
END $$;
GO
-- Changes a coupon kind (012 CouponAdd.aspx.cs:117): the rows changed are the value of ExecuteNonQuery.
CREATE OR REPLACE FUNCTION XpProc_Coupon_Update(CouponID integer DEFAULT NULL, CouponName varchar DEFAULT NULL, CouponValue numeric DEFAULT NULL,
  BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL, Status integer DEFAULT NULL, Type integer DEFAULT NULL, SupplierID integer DEFAULT NULL,
  TotalNumber integer DEFAULT NULL, MinMoney numeric DEFAULT NULL, SuitType varchar DEFAULT NULL, SuitValue varchar DEFAULT NULL, Remark varchar DEFAULT NULL,
  UpdateUser integer DEFAULT NULL, UpdateUserName varchar DEFAULT NULL, UpdateTime timestamp DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE Coupon c SET CouponName = COALESCE(NULLIF(btrim($2), ''), c.CouponName), CouponValue = COALESCE($3, c.CouponValue), BeginTime = COALESCE($4, c.BeginTime),
      EndTime = COALESCE($5, c.EndTime), Status = COALESCE($6, c.Status), Type = COALESCE($7, c.Type), SupplierID = COALESCE($8, c.SupplierID),
      TotalNumber = COALESCE($9, c.TotalNumber), MinMoney = COALESCE($10, c.MinMoney), SuitType = COALESCE($11, c.SuitType),
      SuitValue = COALESCE($12, c.SuitValue), Remark = COALESCE($13, c.Remark), UpdateUser = COALESCE($14, c.UpdateUser),
      UpdateUserName = COALESCE($15, c.UpdateUserName), UpdateTime = COALESCE($16, now())
    WHERE c.CouponID = $1;
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- Uses a coupon (UID = CouponsMemberID, or its code) for the cart at checkout: it is checked
-- (member, unused, enabled, dates, shop, least order money) and held for the cart in
-- ShoppingCartCoupons until XpProc_Order_Make spends it or the use is cancelled.
-- IsValidate 1: usable; the row gives the coupon's values.
CREATE OR REPLACE FUNCTION XpProc_Coupon_Use(INOUT IsValidate integer DEFAULT NULL,
  INOUT ErrorMsg varchar DEFAULT NULL,
  CartID varchar DEFAULT NULL,
  UID integer DEFAULT NULL,
  CouponCode varchar DEFAULT NULL,
  MemberID integer DEFAULT NULL,
  SupplierID integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_cmid integer; cm record; c record; v_total numeric; v_sid integer := COALESCE(SupplierID, -1);
BEGIN
  IsValidate := 0;
  OPEN _rs FOR SELECT NULL::integer AS CouponsMemberID WHERE false;
  IF COALESCE(MemberID, 0) <= 0 THEN ErrorMsg := '请先登录'; RETURN; END IF;
  v_cmid := xp_coupon_find(UID, CouponCode, MemberID);
  SELECT * INTO cm FROM CouponsMember t WHERE t.CouponsMemberID = v_cmid;
  IF NOT FOUND THEN ErrorMsg := '优惠券不存在'; RETURN; END IF;
  IF cm.Status = 1 OR COALESCE(cm.OrderID, 0) > 0 THEN ErrorMsg := '优惠券已使用'; RETURN; END IF;
  SELECT * INTO c FROM Coupon t WHERE t.CouponID = cm.CouponsID;
  IF NOT FOUND OR c.Status <> 1 THEN ErrorMsg := '优惠券已禁用'; RETURN; END IF;
  IF c.BeginTime IS NOT NULL AND c.BeginTime > now() THEN ErrorMsg := '优惠券还未到使用时间'; RETURN; END IF;
  IF c.EndTime IS NOT NULL AND c.EndTime < now() THEN ErrorMsg := '优惠券已过期'; RETURN; END IF;
  IF COALESCE(c.SupplierID, 0) > 0 AND c.SupplierID <> v_sid THEN ErrorMsg := '该优惠券不能在本店使用'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM ShoppingCartCoupons t WHERE t.CartID = XpProc_Coupon_Use.CartID AND t.CouponsCode <> cm.CouponsCode) THEN
    ErrorMsg := '每个订单只能使用一张优惠券'; RETURN;
  END IF;
  SELECT COALESCE(SUM(f_BuyLimitPrice(sc.GoodsID, now()::timestamp) * sc.Quantity), 0) INTO v_total
    FROM ShoppingCart sc JOIN Product p ON p.ProductID = sc.ProductID
    WHERE sc.CartID = XpProc_Coupon_Use.CartID AND sc.Ptype = 1 AND (v_sid < 0 OR COALESCE(p.SupplierID, 0) = v_sid);
  IF v_total <= 0 THEN ErrorMsg := '购物车是空的'; RETURN; END IF;
  IF v_total < COALESCE(c.MinMoney, 0) THEN ErrorMsg := '订单金额满' || c.MinMoney::text || '元才能使用该优惠券'; RETURN; END IF;
  DELETE FROM ShoppingCartCoupons t WHERE t.CartID = XpProc_Coupon_Use.CartID;
  INSERT INTO ShoppingCartCoupons (CartID, CouponsCode, CouponsID, Discount, PromotionID, PromotionType, Status)
    VALUES (CartID, cm.CouponsCode, c.CouponID, LEAST(c.CouponValue, v_total), 0, 0, 0);
  CLOSE _rs;
  OPEN _rs FOR SELECT cm.CouponsMemberID, cm.CouponsMemberID AS UID, cm.CouponsCode, c.CouponID, c.CouponName, c.CouponValue, c.MinMoney, c.BeginTime, c.EndTime,
    LEAST(c.CouponValue, v_total) AS UsedValue;
  IsValidate := 1; ErrorMsg := '';
END $$;
GO
-- The promotions that give the coupon couponid (012 Coupons.aspx.cs:79, shown as JSON 'Promotion'): the coupon-issuing rules naming it
-- in PmtCouponList, with the number and validity they give.
CREATE OR REPLACE FUNCTION XpProc_CouponPmt_Get(couponid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR SELECT r.RuleID, r.RuleName, r.PmtType, r.PmtTypeName, r.BeginTime, r.EndTime, r.Status, l.Num, l.Validity
    FROM PmtCouponList l JOIN PmtRule r ON r.RuleID = l.RuleID WHERE l.CouponID = $1 ORDER BY r.RuleID DESC;
END $$;
GO
-- A member's coupons, a page of them: flag active (usable), used, expired; other: all.
CREATE OR REPLACE FUNCTION XpProc_CouponsMember_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  flag varchar DEFAULT NULL,
  memberID integer DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE q text; r record;
BEGIN
  errorflag := 0; errormsg := '';
  q := format('SELECT cm.CouponsMemberID, cm.CouponsCode, cm.CouponsID, cm.MemberID, cm.OrderID, cm.OrderNo, cm.UsedTimes, cm.AddTime, cm.Status, cm.GetMethod,
      c.CouponName, c.CouponValue, c.MinMoney, c.BeginTime, c.EndTime, c.SupplierID, c.Remark
    FROM CouponsMember cm JOIN Coupon c ON c.CouponID = cm.CouponsID WHERE cm.MemberID = %s', COALESCE(memberID, 0));
  q := q || CASE lower(COALESCE(flag, ''))
    WHEN 'active' THEN ' AND cm.Status <> 1 AND COALESCE(cm.OrderID, 0) = 0 AND c.Status = 1 AND (c.EndTime IS NULL OR c.EndTime >= now())'
    WHEN 'used' THEN ' AND cm.Status = 1'
    WHEN 'expired' THEN ' AND cm.Status <> 1 AND c.EndTime < now()'
    ELSE '' END;
  r := xp_pageopen(q, 'AddTime DESC, CouponsMemberID DESC', pagesize, pageno);
  totalcount := r.total; _rs := r.rs;
  totalpage := (totalcount + GREATEST(COALESCE(pagesize, 20), 1) - 1) / GREATEST(COALESCE(pagesize, 20), 1);
END $$;
GO
-- The coupons given to members, searched and paged (back office).
-- searchtype 1: keyword is a coupon code, 2: a coupon name; type: Coupon.Type (-1 any);
-- isused: 1 used, 0 not used (-1 any); stime/etime: given between; susetime/eusetime: the
-- order that used it was made between.
CREATE OR REPLACE FUNCTION XpProc_CouponsMember_PageList_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  searchtype varchar DEFAULT NULL,
  type varchar DEFAULT NULL,
  minusetimes varchar DEFAULT NULL,
  maxusetimes varchar DEFAULT NULL,
  membername varchar DEFAULT NULL,
  stime varchar DEFAULT NULL,
  etime varchar DEFAULT NULL,
  susetime varchar DEFAULT NULL,
  eusetime varchar DEFAULT NULL,
  isused varchar DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE q text; r record;
BEGIN
  errorflag := 0; errormsg := '';
  q := 'SELECT cm.CouponsMemberID, cm.CouponsCode, cm.CouponsID, cm.MemberID, mb.Name AS MemberName, cm.OrderID, cm.OrderNo, cm.UsedTimes, cm.AddTime,
      cm.Status, cm.GetMethod, c.CouponName, c.CouponValue, c.MinMoney, c.BeginTime, c.EndTime, c.Type, c.SupplierID, o.OrderTime AS UseTime
    FROM CouponsMember cm JOIN Coupon c ON c.CouponID = cm.CouponsID LEFT JOIN Member mb ON mb.MemberID = cm.MemberID
      LEFT JOIN Orders o ON o.OrderID = cm.OrderID AND cm.OrderID > 0 WHERE true';
  IF COALESCE(btrim(keyword), '') <> '' THEN
    q := q || CASE searchtype WHEN '1' THEN format(' AND cm.CouponsCode LIKE %L', '%' || btrim(keyword) || '%')
      WHEN '2' THEN format(' AND c.CouponName LIKE %L', '%' || btrim(keyword) || '%')
      ELSE format(' AND (cm.CouponsCode LIKE %L OR c.CouponName LIKE %L)', '%' || btrim(keyword) || '%', '%' || btrim(keyword) || '%') END;
  END IF;
  IF type ~ '^[0-9]+$' THEN q := q || ' AND c.Type = ' || type; END IF;
  IF minusetimes ~ '^[0-9]+$' THEN q := q || ' AND cm.UsedTimes >= ' || minusetimes; END IF;
  IF maxusetimes ~ '^[0-9]+$' THEN q := q || ' AND cm.UsedTimes <= ' || maxusetimes; END IF;
  IF COALESCE(btrim(membername), '') <> '' THEN q := q || format(' AND mb.Name LIKE %L', '%' || btrim(membername) || '%'); END IF;
  IF stime ~ '^[0-9]{4}-' THEN q := q || format(' AND cm.AddTime >= %L::timestamp', stime); END IF;
  IF etime ~ '^[0-9]{4}-' THEN q := q || format(' AND cm.AddTime < %L::timestamp + interval %L', etime, '1 day'); END IF;
  IF susetime ~ '^[0-9]{4}-' THEN q := q || format(' AND o.OrderTime >= %L::timestamp', susetime); END IF;
  IF eusetime ~ '^[0-9]{4}-' THEN q := q || format(' AND o.OrderTime < %L::timestamp + interval %L', eusetime, '1 day'); END IF;
  IF isused = '1' THEN q := q || ' AND cm.Status = 1'; ELSIF isused = '0' THEN q := q || ' AND cm.Status <> 1'; END IF;
  IF COALESCE(supplierid, 0) > 0 THEN q := q || ' AND c.SupplierID = ' || supplierid; END IF;
  r := xp_pageopen(q, 'CouponsMemberID DESC', pagesize, pageno);
  totalcount := r.total; _rs := r.rs;
  totalpage := (totalcount + GREATEST(COALESCE(pagesize, 20), 1) - 1) / GREATEST(COALESCE(pagesize, 20), 1);
END $$;
GO
-- Coupons that can still be given: enabled, not expired, not all given (TotalNumber -1 or 0: no limit, as CouponAdd writes an empty total).
CREATE OR REPLACE FUNCTION XpProc_CouponWaitIssue_Get(OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR SELECT c.* FROM Coupon c
    WHERE c.Status = 1 AND (c.EndTime IS NULL OR c.EndTime >= now())
      AND (COALESCE(c.TotalNumber, 0) <= 0 OR COALESCE(c.GenQuantity, 0) < c.TotalNumber)
    ORDER BY c.CouponID DESC;
END $$;
GO
-- A supplier replies to an evaluation of his shop (EvalReplyDB.AddEvalReply, 016 ShopEvalDetailView.aspx.cs):
-- errorFlag 0 when added (the evaluation is marked replied), 1 for an evaluation of another shop or an
-- empty reply.
CREATE OR REPLACE FUNCTION XpProc_EvalReply_Insert(seid integer DEFAULT NULL,
  body text DEFAULT NULL,
  ip varchar DEFAULT NULL,
  sid integer DEFAULT NULL,
  userName varchar DEFAULT NULL,
  INOUT errorFlag integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  IF COALESCE(btrim(body), '') = '' OR NOT EXISTS (SELECT 1 FROM ShopEval e WHERE e.ShopEvalID = seid AND e.SupplierID = COALESCE(sid, 0)) THEN
    errorFlag := 1; RETURN;
  END IF;
  INSERT INTO EvalReply (ShopEvalID, SupplierID, UserName, Body, IP, ReplyTime, Status)
    VALUES (seid, COALESCE(sid, 0), COALESCE(userName, ''), btrim(body), COALESCE(ip, ''), now(), 1);
  UPDATE ShopEval e SET IsReply = true WHERE e.ShopEvalID = seid;
  errorFlag := 0;
END $$;
GO
-- The shop's finance summaries matching keys, for export.
CREATE OR REPLACE FUNCTION XpProc_ExportFinanceSummaries(keys varchar DEFAULT NULL, sort varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE w text := btrim(xp_tsql(COALESCE(keys, ''))); s text := btrim(COALESCE(sort, ''));
BEGIN
  IF w = '' THEN w := 'true'; END IF;
  IF s !~* '^[a-z_.]+( (asc|desc))?$' THEN s := 'FinanceSummariesID'; END IF;
  OPEN _rs FOR EXECUTE 'SELECT * FROM (SELECT f.FinanceSummariesID, f.Issue, f.Amount, f.TuiKuan, f.YongJin, f.Amount - f.TuiKuan - f.YongJin AS ShiFu, f.Status,
      i.StartTime, i.EndTime FROM FinanceSummaries f LEFT JOIN FinanceIssue i ON i.Issue = f.Issue) t WHERE ' || w || ' ORDER BY ' || s;
END $$;
COMMENT ON FUNCTION XpProc_ExportFinanceSummaries IS 'tsql: keys, sort';
GO
-- The finance summaries of suppliers matching keys (a condition from the back office), for export.
CREATE OR REPLACE FUNCTION XpProc_ExportFinanceSummary(keys varchar DEFAULT NULL, sort varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE w text := btrim(xp_tsql(COALESCE(keys, ''))); s text := btrim(COALESCE(sort, ''));
BEGIN
  IF w = '' THEN w := 'true'; END IF;
  IF s !~* '^[a-z_.]+( (asc|desc))?$' THEN s := 'FinanceSummaryID'; END IF;
  OPEN _rs FOR EXECUTE 'SELECT * FROM (SELECT f.FinanceSummaryID, f.Issue, f.Amount, f.TuiKuan, f.YongJin, f.Amount - f.TuiKuan - f.YongJin AS ShiFu, f.Status,
      f.SupplierID, s.SupplierName, i.StartTime, i.EndTime
    FROM FinanceSummary f LEFT JOIN Supplier s ON s.SupplierID = f.SupplierID LEFT JOIN FinanceIssue i ON i.Issue = f.Issue) t WHERE ' || w || ' ORDER BY ' || s;
END $$;
COMMENT ON FUNCTION XpProc_ExportFinanceSummary IS 'tsql: keys, sort';
GO
-- listpagetext-shaped pages over the finance tables (FinanceDetailDB.cs:163, FinanceSummaryDB.cs:150); the finance detail
-- pages read a second set too (016 BalanceOrderList.aspx.cs:69, EnvelopeList.aspx.cs:73 Tables[1]): listpagetext's count.
DROP FUNCTION IF EXISTS XpProc_FinanceDetail_Select(integer, integer, varchar, varchar, varchar, varchar, varchar, varchar, integer);
CREATE OR REPLACE FUNCTION XpProc_FinanceDetail_Select(pagerows integer DEFAULT NULL, pageindex integer DEFAULT NULL, tab varchar DEFAULT NULL,
  keyid varchar DEFAULT NULL, total varchar DEFAULT NULL, sort varchar DEFAULT NULL, kid varchar DEFAULT NULL, tt varchar DEFAULT NULL,
  INOUT rows integer DEFAULT NULL, OUT _rs refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  SELECT l.rows, l._rs, l._rs2 INTO rows, _rs, _rs2 FROM listpagetext($1, $2, COALESCE(NULLIF($3, ''), 'FinanceDetail'), $4, $5, $6, $7, $8) l;
END $$;
COMMENT ON FUNCTION XpProc_FinanceDetail_Select IS 'tsql: tab, total, sort, kid, tt';
GO
-- A member's advance-payment movements (019 MyFinanceLog.aspx.cs:85, FinanceLogDB.cs:26): currentFinance = Member.AdvancePayment,
-- a page (pageno 0 = 1) of his AdvancePayment rows, newest first; flag 0 = all times, otherwise AddTime between the days beginTime and endTime.
CREATE OR REPLACE FUNCTION XpProc_FinanceLog_Get(INOUT currentFinance numeric DEFAULT NULL, INOUT totalcount integer DEFAULT NULL,
  INOUT totalpage integer DEFAULT NULL, memberid integer DEFAULT NULL, pageno integer DEFAULT NULL, pagesize integer DEFAULT NULL,
  flag integer DEFAULT NULL, beginTime timestamp DEFAULT NULL, endTime timestamp DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record; n integer := GREATEST(COALESCE(pagesize, 20), 1);
BEGIN
  SELECT COALESCE(m.AdvancePayment, 0) INTO currentFinance FROM Member m WHERE m.MemberID = memberid;
  currentFinance := COALESCE(currentFinance, 0);
  r := xp_pageopen(format('SELECT a.AdvancePaymentID, a.MemberID, a.AdvancePayment, a.Remark, a.WorkPeople, a.AddTime FROM AdvancePayment a WHERE a.MemberID = %s',
      COALESCE(memberid, 0))
      || CASE WHEN COALESCE(flag, 0) <> 0 AND beginTime IS NOT NULL THEN format(' AND a.AddTime >= %L::timestamp', date_trunc('day', beginTime)) ELSE '' END
      || CASE WHEN COALESCE(flag, 0) <> 0 AND endTime IS NOT NULL THEN format(' AND a.AddTime < %L::timestamp', date_trunc('day', endTime) + interval '1 day') ELSE '' END,
    'AddTime DESC, AdvancePaymentID DESC', n, GREATEST(COALESCE(pageno, 1), 1));
  totalcount := r.total; totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- The shop's clearing summaries, listpagetext-shaped (012 FinanceSummariesDB.cs:126: tab FinanceSummaries, kid '*,(Amount-TuiKuan-YongJin)as ShiFu').
CREATE OR REPLACE FUNCTION XpProc_FinanceSummaries_SelectByFenYe(pagerows integer DEFAULT NULL, pageindex integer DEFAULT NULL, tab varchar DEFAULT NULL,
  keyid varchar DEFAULT NULL, total varchar DEFAULT NULL, sort varchar DEFAULT NULL, kid varchar DEFAULT NULL, tt varchar DEFAULT NULL,
  INOUT rows integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  SELECT l.rows, l._rs INTO rows, _rs FROM listpagetext($1, $2, COALESCE(NULLIF($3, ''), 'FinanceSummaries'), COALESCE(NULLIF($4, ''), 'FinanceSummariesID'),
    $5, $6, $7, $8) l;
  rows := COALESCE(rows, 0);
END $$;
COMMENT ON FUNCTION XpProc_FinanceSummaries_SelectByFenYe IS 'tsql: tab, total, sort, kid, tt';
GO
-- Finance statistics of the shop (012 FinanceStatistics.aspx.cs:112, type 1): a page of FinanceSummaries rows matching the T-SQL condition total
-- (over FinanceSummaries), newest first, then one total row (ID 0, Issue '合计') of all matching rows; rows = the count of matching rows.
CREATE OR REPLACE FUNCTION XpProc_FinanceSummariesStatistics_Select(pagerows integer DEFAULT NULL, pageindex integer DEFAULT NULL,
  total varchar DEFAULT NULL, INOUT rows integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE w text := COALESCE(NULLIF(btrim(xp_tsql(COALESCE(total, ''))), ''), '1=1'); n integer := GREATEST(COALESCE(pagerows, 15), 1);
  p integer := GREATEST(COALESCE(pageindex, 1), 1); q text;
BEGIN
  q := 'SELECT * FROM FinanceSummaries WHERE ' || w;
  EXECUTE 'SELECT count(*) FROM (' || q || ') t' INTO rows;
  OPEN _rs FOR EXECUTE 'SELECT ID, Issue, Amount, TuiKuan, YongJin, ShiFu, Status FROM (SELECT * FROM (SELECT 1 AS k, f.FinanceSummariesID AS ID, f.Issue, f.Amount, f.TuiKuan, f.YongJin, f.Amount - f.TuiKuan - f.YongJin AS ShiFu, '
    || 'f.Status FROM (' || q || ') f ORDER BY f.FinanceSummariesID DESC LIMIT ' || n || ' OFFSET ' || ((p - 1) * n) || ') a '
    || 'UNION ALL SELECT 2, 0, ' || quote_literal('合计') || ', COALESCE(SUM(f.Amount), 0), COALESCE(SUM(f.TuiKuan), 0), COALESCE(SUM(f.YongJin), 0), '
    || 'COALESCE(SUM(f.Amount - f.TuiKuan - f.YongJin), 0), 0 FROM (' || q || ') f HAVING count(*) > 0) u ORDER BY k, ID DESC';
END $$;
COMMENT ON FUNCTION XpProc_FinanceSummariesStatistics_Select IS 'tsql: total';
GO
CREATE OR REPLACE FUNCTION XpProc_FinanceSummary_Select(pagerows integer DEFAULT NULL, pageindex integer DEFAULT NULL, tab varchar DEFAULT NULL,
  INOUT keyid varchar DEFAULT NULL, total varchar DEFAULT NULL, sort varchar DEFAULT NULL, kid varchar DEFAULT NULL, tt varchar DEFAULT NULL,
  INOUT rows integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  SELECT l.rows, l._rs INTO rows, _rs FROM listpagetext($1, $2, COALESCE(NULLIF($3, ''), 'FinanceSummary'), $4, $5, $6, $7, $8) l;
END $$;
COMMENT ON FUNCTION XpProc_FinanceSummary_Select IS 'tsql: tab, total, sort, kid, tt';
GO
-- Finance statistics of the suppliers (012 FinanceStatistics.aspx.cs:116, type 0): a page of FinanceSummary rows (with SupplierName) matching the
-- T-SQL condition total (over FinanceSummary), newest first, then one total row (ID 0, Issue '合计'); rows = the count of matching rows.
CREATE OR REPLACE FUNCTION XpProc_FinanceSummaryStatistics_Select(pagerows integer DEFAULT NULL, pageindex integer DEFAULT NULL,
  total varchar DEFAULT NULL, INOUT rows integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE w text := COALESCE(NULLIF(btrim(xp_tsql(COALESCE(total, ''))), ''), '1=1'); n integer := GREATEST(COALESCE(pagerows, 15), 1);
  p integer := GREATEST(COALESCE(pageindex, 1), 1); q text;
BEGIN
  q := 'SELECT * FROM FinanceSummary WHERE ' || w;
  EXECUTE 'SELECT count(*) FROM (' || q || ') t' INTO rows;
  OPEN _rs FOR EXECUTE 'SELECT ID, Issue, SupplierID, SupplierName, Amount, TuiKuan, YongJin, ShiFu, Status FROM (SELECT * FROM (SELECT 1 AS k, f.FinanceSummaryID AS ID, f.Issue, f.SupplierID, COALESCE(s.SupplierName, ' || quote_literal('') || ') AS SupplierName, '
    || 'f.Amount, f.TuiKuan, f.YongJin, f.Amount - f.TuiKuan - f.YongJin AS ShiFu, f.Status FROM (' || q || ') f LEFT JOIN Supplier s ON s.SupplierID = f.SupplierID '
    || 'ORDER BY f.FinanceSummaryID DESC LIMIT ' || n || ' OFFSET ' || ((p - 1) * n) || ') a '
    || 'UNION ALL SELECT 2, 0, ' || quote_literal('合计') || ', 0, ' || quote_literal('') || ', COALESCE(SUM(f.Amount), 0), COALESCE(SUM(f.TuiKuan), 0), '
    || 'COALESCE(SUM(f.YongJin), 0), COALESCE(SUM(f.Amount - f.TuiKuan - f.YongJin), 0), 0 FROM (' || q || ') f HAVING count(*) > 0) u ORDER BY k, ID DESC';
END $$;
COMMENT ON FUNCTION XpProc_FinanceSummaryStatistics_Select IS 'tsql: total';
GO
-- Adds an ad (012 FlashAD.aspx, 016 flash_ad_add.aspx through 018 FlashADDB.AddFlashAD): the readers
-- take FlashName, FlashImg, FlashLink, Folder, ADCategoryID, Sort, Status, SupplierID. errorFlag 0 = done.
CREATE OR REPLACE FUNCTION XpProc_FlashAD_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  title varchar DEFAULT NULL,
  img varchar DEFAULT NULL,
  folder varchar DEFAULT NULL,
  link varchar DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  catid integer DEFAULT NULL,
  sort integer DEFAULT NULL,
  status integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  INSERT INTO FlashAD (FlashName, Title, FlashImg, Img, FlashLink, Link, Folder, SupplierID, ADCategoryID, Sort, Status, AddTime)
  VALUES (COALESCE(title, ''), COALESCE(title, ''), COALESCE(img, ''), COALESCE(img, ''), COALESCE(link, ''), COALESCE(link, ''),
          COALESCE(folder, ''), COALESCE(supplierid, 0), COALESCE(catid, 0), COALESCE(sort, 0), COALESCE(status, 1), now());
  errorFlag := 0; errorMsg := '广告添加成功';
END $$;
GO
-- Changes an ad (018 FlashADDB.UpdateFlashAD): errorFlag 0 = done, 1 = no such ad.
CREATE OR REPLACE FUNCTION XpProc_FlashAD_Update(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  flashid integer DEFAULT NULL,
  title varchar DEFAULT NULL,
  img varchar DEFAULT NULL,
  folder varchar DEFAULT NULL,
  link varchar DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  catid integer DEFAULT NULL,
  sort integer DEFAULT NULL,
  status integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  UPDATE FlashAD f SET FlashName = COALESCE(title, ''), Title = COALESCE(title, ''), FlashImg = COALESCE(img, f.FlashImg), Img = COALESCE(img, f.Img),
      FlashLink = COALESCE(link, ''), Link = COALESCE(link, ''), Folder = COALESCE(folder, f.Folder), SupplierID = COALESCE(supplierid, f.SupplierID),
      ADCategoryID = COALESCE(catid, f.ADCategoryID), Sort = COALESCE(sort, f.Sort), Status = COALESCE(status, f.Status)
    WHERE f.FlashID = flashid;
  IF FOUND THEN errorFlag := 0; errorMsg := '广告修改成功';
  ELSE errorFlag := 1; errorMsg := '广告不存在'; END IF;
END $$;
GO
-- Sorts of flash pictures (ids and sorts, comma separated, item by item).
CREATE OR REPLACE FUNCTION XpProc_FlashADSort_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, ids varchar DEFAULT NULL,
  sorts varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE FlashAD f SET Sort = x.s FROM unnest(xp_splitint(ids), xp_splitint(sorts)) AS x(i, s) WHERE f.FlashID = x.i AND x.s IS NOT NULL;
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- Adds a floor (of the shop, or of a supplier) with its products.
CREATE OR REPLACE FUNCTION XpProc_Floor_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, floorName varchar DEFAULT NULL,
  catid integer DEFAULT NULL, TopAD varchar DEFAULT NULL, ContentAD varchar DEFAULT NULL, Backgroundimage varchar DEFAULT NULL, Sort integer DEFAULT NULL,
  Status integer DEFAULT NULL, supplierid integer DEFAULT NULL, pids varchar DEFAULT NULL, gids varchar DEFAULT NULL, sorts varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_id integer;
BEGIN
  errorFlag := 1;
  IF COALESCE(btrim(floorName), '') = '' THEN errorMsg := '请输入楼层名称'; RETURN; END IF;
  INSERT INTO Floor (FloorName, CatID, TopAD, ContentAD, Backgroundimage, Sort, Status, SupplierID, AddTime)
    VALUES (floorName, COALESCE(catid, 0), COALESCE(TopAD, ''), COALESCE(ContentAD, ''), COALESCE(Backgroundimage, ''), COALESCE(Sort, 0), COALESCE(Status, 1),
      COALESCE(supplierid, 0), now())
    RETURNING FloorID INTO v_id;
  PERFORM xp_floor_setproducts(v_id, pids, gids, sorts);
  errorFlag := 0; errorMsg := '添加成功';
END $$;
GO
-- Deletes a floor with its products; a supplier deletes only his own floors.
CREATE OR REPLACE FUNCTION XpProc_Floor_Delete(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, floorID integer DEFAULT NULL,
  supplierID integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 1;
  DELETE FROM Floor f WHERE f.FloorID = floorID AND (COALESCE(supplierID, 0) <= 0 OR f.SupplierID = supplierID);
  IF NOT FOUND THEN errorMsg := '楼层不存在'; RETURN; END IF;
  DELETE FROM FloorProduct fp WHERE fp.FloorID = floorID;
  errorFlag := 0; errorMsg := '删除成功';
END $$;
GO
-- The floors of the shop (sid 0) or of a supplier, of one category (cid) or all (cid < 0).
CREATE OR REPLACE FUNCTION XpProc_Floor_Get(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, sid integer DEFAULT NULL,
  cid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 0; errorMsg := '';
  OPEN _rs FOR SELECT f.*, (SELECT c.Name FROM Category c WHERE c.CategoryID = f.CatID) AS CatName FROM Floor f
    WHERE COALESCE(f.SupplierID, 0) = GREATEST(COALESCE(sid, 0), 0) AND (cid IS NULL OR cid < 0 OR COALESCE(f.CatID, 0) = cid)
    ORDER BY f.Sort, f.FloorID;
END $$;
GO
-- Changes a floor and its products; a supplier changes only his own floors.
CREATE OR REPLACE FUNCTION XpProc_Floor_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, floorID integer DEFAULT NULL,
  floorName varchar DEFAULT NULL, catid integer DEFAULT NULL, topAD varchar DEFAULT NULL, contentAD varchar DEFAULT NULL, backgroundimage varchar DEFAULT NULL,
  sort integer DEFAULT NULL, status integer DEFAULT NULL, supplierid integer DEFAULT NULL, pids varchar DEFAULT NULL, gids varchar DEFAULT NULL,
  sorts varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 1;
  UPDATE Floor f SET FloorName = COALESCE(floorName, f.FloorName), CatID = COALESCE(catid, f.CatID), TopAD = COALESCE(topAD, f.TopAD),
      ContentAD = COALESCE(contentAD, f.ContentAD), Backgroundimage = COALESCE(backgroundimage, f.Backgroundimage), Sort = COALESCE(sort, 0),
      Status = COALESCE(status, f.Status)
    WHERE f.FloorID = floorID AND (COALESCE(supplierid, 0) <= 0 OR f.SupplierID = supplierid);
  IF NOT FOUND THEN errorMsg := '楼层不存在'; RETURN; END IF;
  PERFORM xp_floor_setproducts(floorID, pids, gids, sorts);
  errorFlag := 0; errorMsg := '修改成功';
END $$;
GO
-- The shown floors of the shop (sid 0) or of a supplier's shop, of one category (cid; < 0 all):
-- 0 the floors, 1 their products on sale.
CREATE OR REPLACE FUNCTION XpProc_FloorAndPdt_Get(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, sid integer DEFAULT NULL,
  cid integer DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 0; errorMsg := '';
  OPEN _rs1 FOR SELECT f.* FROM Floor f
    WHERE f.Status = 1 AND COALESCE(f.SupplierID, 0) = GREATEST(COALESCE(sid, 0), 0) AND (cid IS NULL OR cid < 0 OR COALESCE(f.CatID, 0) = cid)
    ORDER BY f.Sort, f.FloorID;
  OPEN _rs2 FOR SELECT fp.FloorID, fp.Sort AS FloorSort, fp.GroupID AS GoodsID, p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice,
      p.ThumbnailImg, p.ImgFolder, p.ShortDesc, p.BrandID, p.BrandName, p.CategoryID
    FROM FloorProduct fp JOIN Floor f ON f.FloorID = fp.FloorID JOIN Product p ON p.ProductID = fp.ProductID
    WHERE f.Status = 1 AND COALESCE(f.SupplierID, 0) = GREATEST(COALESCE(sid, 0), 0) AND (cid IS NULL OR cid < 0 OR COALESCE(f.CatID, 0) = cid)
      AND p.Status >= 0 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0
    ORDER BY fp.FloorID, fp.Sort, p.ProductID;
END $$;
GO
-- A floor for editing: 0 the floor, 1 its products (with the goods and sort kept for them);
-- pids the ids of its products.
CREATE OR REPLACE FUNCTION XpProc_FloorRelatedInfo_Get(INOUT pids varchar DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL, supplierid integer DEFAULT NULL, floorid integer DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 0; errorMsg := '';
  IF NOT EXISTS (SELECT 1 FROM Floor f WHERE f.FloorID = floorid AND (COALESCE(supplierid, 0) <= 0 OR f.SupplierID = supplierid)) THEN
    errorFlag := 1; errorMsg := '楼层不存在';
  END IF;
  SELECT string_agg(fp.ProductID::text, ',' ORDER BY fp.Sort, fp.ProductID) INTO pids FROM FloorProduct fp WHERE fp.FloorID = floorid;
  pids := COALESCE(pids, '');
  OPEN _rs1 FOR SELECT f.* FROM Floor f WHERE f.FloorID = floorid AND (COALESCE(supplierid, 0) <= 0 OR f.SupplierID = supplierid);
  OPEN _rs2 FOR SELECT fp.FloorID, fp.Sort, fp.GroupID AS GoodsID, p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg,
      p.ImgFolder, p.Status, p.IsForSale
    FROM FloorProduct fp JOIN Product p ON p.ProductID = fp.ProductID WHERE fp.FloorID = floorid ORDER BY fp.Sort, p.ProductID;
END $$;
GO
-- A supplier's shop front (015 Store/Default.aspx.cs:57): 0 the supplier, 1 its top store categories (cid, cname), 2 all its store categories,
-- 3 its best selling products, 4 its newest products (topnum of them), 5 its floors, 6 the floors' products (FloorID of set 5),
-- 7 its navigation bar, 8 its flash adverts. No rows in set 0 when there is no such supplier. The store categories are all
-- shown: no page sets SubCategory.Status (it stays the 0 that Store_Category_Add inserts).
CREATE OR REPLACE FUNCTION XpProc_GetShopSettingBySid(sid integer DEFAULT NULL,
  topnum integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor,
  OUT _rs7 refcursor, OUT _rs8 refcursor, OUT _rs9 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE n integer := GREATEST(COALESCE($2, 10), 1);
BEGIN
  OPEN _rs1 FOR SELECT s.* FROM Supplier s WHERE s.SupplierID = $1;
  OPEN _rs2 FOR SELECT c.cid, c.cname, c.sort FROM SubCategory c
    WHERE c.sid = $1 AND COALESCE(NULLIF(btrim(c.parentid), ''), '0') = '0' ORDER BY c.sort, c.cid;
  OPEN _rs3 FOR SELECT c.* FROM SubCategory c WHERE c.sid = $1 ORDER BY c.depth, c.sort, c.cid;
  OPEN _rs4 FOR SELECT p.ProductID, p.ProductName, p.MarketPrice, p.MemberPrice, p.ImgFolder, p.ThumbnailImg, p.ProductImg, p.SaleNum, p.Hits, p.AddTime
    FROM Product p WHERE p.SupplierID = $1 AND p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0
    ORDER BY p.SaleNum DESC, p.Hits DESC, p.ProductID DESC LIMIT n;
  OPEN _rs5 FOR SELECT p.ProductID, p.ProductName, p.MarketPrice, p.MemberPrice, p.ImgFolder, p.ThumbnailImg, p.ProductImg, p.SaleNum, p.Hits, p.AddTime
    FROM Product p WHERE p.SupplierID = $1 AND p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0
    ORDER BY p.AddTime DESC, p.ProductID DESC LIMIT n;
  OPEN _rs6 FOR SELECT f.* FROM Floor f WHERE f.SupplierID = $1 AND COALESCE(f.Status, 1) = 1 ORDER BY f.Sort, f.FloorID;
  OPEN _rs7 FOR SELECT fp.FloorID, fp.Sort, p.ProductID, p.ProductName, p.MarketPrice, p.MemberPrice, p.ImgFolder, p.ThumbnailImg, p.ProductImg
    FROM FloorProduct fp JOIN Floor f ON f.FloorID = fp.FloorID JOIN Product p ON p.ProductID = fp.ProductID
    WHERE f.SupplierID = $1 AND COALESCE(f.Status, 1) = 1 AND p.Status = 1 AND COALESCE(p.IsDel, 0) = 0 ORDER BY fp.FloorID, fp.Sort, p.ProductID;
  OPEN _rs8 FOR SELECT nb.* FROM NavBar nb WHERE nb.SupplierID = $1 ORDER BY nb.Sort, nb.NavBarID;
  OPEN _rs9 FOR SELECT a.* FROM FlashAD a WHERE a.SupplierID = $1 AND COALESCE(a.Status, 1) = 1 ORDER BY a.Sort, a.FlashID;
END $$;
GO
-- The names of a shop's own category cid and those above it, top first, joined by ' > ' (015 Store
-- Default.aspx.cs GetCurrentPosition); '' for an unknown one.
CREATE OR REPLACE FUNCTION XpProc_GetSubCategory_Path(cid varchar DEFAULT NULL,
  sid integer DEFAULT NULL,
  INOUT result varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_id integer; v_name varchar; v_parent varchar; i integer := 0;
BEGIN
  result := '';
  IF btrim(COALESCE(cid, '')) !~ '^[0-9]+$' THEN RETURN; END IF;
  v_id := btrim(cid)::integer;
  WHILE v_id > 0 AND i < 20 LOOP
    SELECT s.cname, s.parentid INTO v_name, v_parent FROM SubCategory s WHERE s.cid = v_id AND (sid IS NULL OR s.sid = sid);
    EXIT WHEN NOT FOUND;
    result := v_name || CASE WHEN result = '' THEN '' ELSE ' > ' || result END;
    v_id := CASE WHEN btrim(COALESCE(v_parent, '')) ~ '^[0-9]+$' THEN btrim(v_parent)::integer ELSE 0 END;
    i := i + 1;
  END LOOP;
END $$;
GO
-- Adds a gift (GiftDB.AddGift) made of the product or goods with the number ProductNo (a product's
-- number gives its first goods; a goods number its product): the gift copies its descriptions.
-- errorFlag 0 when added, 1 when no product has the number or the name is empty.
CREATE OR REPLACE FUNCTION XpProc_Gift_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  ProductNo varchar DEFAULT NULL,
  giftName varchar DEFAULT NULL,
  score integer DEFAULT NULL,
  storage integer DEFAULT NULL,
  LimitedNumber integer DEFAULT NULL,
  CatID varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record;
BEGIN
  IF COALESCE(btrim(giftName), '') = '' THEN errorFlag := 1; errorMsg := '礼品名称不能为空'; RETURN; END IF;
  SELECT * INTO r FROM xp_gift_product(ProductNo);
  IF r.pid IS NULL THEN errorFlag := 1; errorMsg := '商品编号不存在'; RETURN; END IF;
  INSERT INTO Gift (GiftName, ProductID, ProductNo, GoodsID, GoodsNo, Score, Integral, Storage, LimitedNumber, CatID, AlreadyExchaged,
      ExchagedMembers, Description, PackingList, AfterService, Spec, SpecDesc, SkuMap, Weight)
    SELECT btrim(giftName), r.pid, p.ProductNo, COALESCE(r.gid, 0), COALESCE(r.gno, ''), COALESCE(score, 0), COALESCE(score, 0),
      COALESCE(storage, 0), COALESCE(LimitedNumber, 0), COALESCE(btrim(CatID), ''),
      0, 0, p.Description, p.PackingList, p.AfterService, p.Spec, p.SpecDesc, p.SkuMap, p.Weight
    FROM Product p WHERE p.ProductID = r.pid;
  errorFlag := 0; errorMsg := '添加成功';
END $$;
GO
-- Deletes a gift (GiftDB.DeleteGift); errorFlag 1 for an unknown gift.
CREATE OR REPLACE FUNCTION XpProc_Gift_Delete(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  giftID integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  DELETE FROM Gift g WHERE g.GiftID = giftID;
  IF FOUND THEN errorFlag := 0; errorMsg := '删除成功'; ELSE errorFlag := 1; errorMsg := '礼品不存在'; END IF;
END $$;
GO
-- Updates a gift (GiftDB.UpdateGift); see XpProc_Gift_Add. errorFlag 1 for an unknown gift or number.
CREATE OR REPLACE FUNCTION XpProc_Gift_Update(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  giftID integer DEFAULT NULL,
  ProductNo varchar DEFAULT NULL,
  giftName varchar DEFAULT NULL,
  score integer DEFAULT NULL,
  storage integer DEFAULT NULL,
  LimitedNumber integer DEFAULT NULL,
  CatID varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record;
BEGIN
  IF NOT EXISTS (SELECT 1 FROM Gift g WHERE g.GiftID = giftID) THEN errorFlag := 1; errorMsg := '礼品不存在'; RETURN; END IF;
  IF COALESCE(btrim(giftName), '') = '' THEN errorFlag := 1; errorMsg := '礼品名称不能为空'; RETURN; END IF;
  SELECT * INTO r FROM xp_gift_product(ProductNo);
  IF r.pid IS NULL THEN errorFlag := 1; errorMsg := '商品编号不存在'; RETURN; END IF;
  UPDATE Gift g SET GiftName = btrim(giftName), ProductID = r.pid, ProductNo = p.ProductNo, GoodsID = COALESCE(r.gid, 0),
      GoodsNo = COALESCE(r.gno, ''), Score = COALESCE(score, g.Score), Integral = COALESCE(score, g.Integral), Storage = COALESCE(storage, g.Storage),
      LimitedNumber = COALESCE(LimitedNumber, g.LimitedNumber),
      CatID = COALESCE(btrim(CatID), g.CatID),
      Description = p.Description, PackingList = p.PackingList, AfterService = p.AfterService, Spec = p.Spec, SpecDesc = p.SpecDesc,
      SkuMap = p.SkuMap, Weight = p.Weight
    FROM Product p WHERE g.GiftID = giftID AND p.ProductID = r.pid;
  errorFlag := 0; errorMsg := '修改成功';
END $$;
GO
-- How many more of gift gid the member may put in cart cartID (GiftDB.GetGiftCanExchageNum): its
-- storage less what the cart holds of it (ShoppingCart Ptype 2), and, when the gift limits each
-- member (LimitedNumber > 0), that limit less what the member has had of it (OrderProduct Ptype 2)
-- and what the cart holds. 0 for an unknown gift.
CREATE OR REPLACE FUNCTION XpProc_GiftCanExchageNum_Count(INOUT canexchangenum integer DEFAULT NULL,
  cartID varchar DEFAULT NULL,
  memberID integer DEFAULT NULL,
  gid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE g record; v_cart integer; v_had integer;
BEGIN
  SELECT * INTO g FROM Gift t WHERE t.GiftID = gid;
  IF NOT FOUND THEN canexchangenum := 0; RETURN; END IF;
  SELECT COALESCE(SUM(sc.Quantity), 0) INTO v_cart FROM ShoppingCart sc WHERE sc.CartID = cartID AND sc.Ptype = 2 AND sc.ProductID = gid;
  SELECT COALESCE(SUM(op.Quantity), 0) INTO v_had FROM OrderProduct op JOIN Orders o ON o.OrderID = op.OrderID
    WHERE op.Ptype = 2 AND op.ProductID = gid AND o.MemberID = COALESCE(memberID, 0) AND COALESCE(memberID, 0) > 0 AND o.Status NOT IN (10, 11);
  canexchangenum := COALESCE(g.Storage, 0) - v_cart;
  IF COALESCE(g.LimitedNumber, 0) > 0 THEN
    canexchangenum := LEAST(canexchangenum, g.LimitedNumber - v_had - v_cart);
  END IF;
  canexchangenum := GREATEST(canexchangenum, 0);
END $$;
GO
-- gift list page (Gifts.aspx.cs:67): Tables[0] the page of gifts, Tables[1] the most exchanged gifts, Tables[2] the gift categories;
-- sort is the caller's T-SQL ORDER BY over Gift (alias g)
DO $do$ BEGIN EXECUTE format($f$
CREATE OR REPLACE FUNCTION XpProc_GiftList_Select(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, INOUT %1$I varchar DEFAULT NULL,
  cid varchar DEFAULT NULL, lowScore integer DEFAULT NULL, hightScore integer DEFAULT NULL, pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL, sort varchar DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor)
LANGUAGE plpgsql AS $body$
#variable_conflict use_column
DECLARE w text := 'true'; s text := btrim(COALESCE($11, '')); n integer := GREATEST(COALESCE($9, 12), 1); pg integer := GREATEST(COALESCE($10, 1), 1);
BEGIN
  errorflag := 0; errormsg := '';
  IF $6 ~ '^[0-9]+$' AND $6::integer > 0 THEN
    w := w || format(' AND g.CatID = %%s', $6::integer);
    SELECT c.CatName INTO $5 FROM GiftCat c WHERE c.CatID = $6::integer;
  END IF;
  IF COALESCE($7, 0) > 0 THEN w := w || format(' AND g.Score >= %%s', $7); END IF;
  IF COALESCE($8, 0) > 0 THEN w := w || format(' AND g.Score <= %%s', $8); END IF;
  IF s = '' THEN s := 'ORDER BY GiftID DESC'; ELSIF s !~* '^order\s+by' THEN s := 'ORDER BY ' || s; END IF;
  EXECUTE 'SELECT count(*) FROM Gift g WHERE ' || w INTO totalcount;
  totalpage := (totalcount + n - 1) / n;
  OPEN _rs1 FOR EXECUTE 'SELECT * FROM (SELECT g.*, p.ImgFolder, p.ThumbnailImg, p.ProductImg FROM Gift g LEFT JOIN Product p ON p.ProductID = g.ProductID) g WHERE '
    || w || ' ' || s || ' LIMIT ' || n || ' OFFSET ' || ((pg - 1) * n);
  OPEN _rs2 FOR SELECT g.GiftID, g.GiftName, g.Score, g.AlreadyExchaged, p.ImgFolder, p.ThumbnailImg FROM Gift g LEFT JOIN Product p ON p.ProductID = g.ProductID
    ORDER BY g.AlreadyExchaged DESC, g.GiftID DESC LIMIT 10;
  OPEN _rs3 FOR SELECT c.CatID, c.CatName FROM GiftCat c ORDER BY c.CatID;
END $body$
$f$, 'position'); END $do$;
COMMENT ON FUNCTION XpProc_GiftList_Select IS 'tsql: sort';
GO
-- gift detail (05GiftDetail.aspx.cs:58): Tables[0] the gift, Tables[1] the pictures of its product, Tables[2] other gifts members exchanged
DO $do$ BEGIN EXECUTE format($f$
CREATE OR REPLACE FUNCTION XpProc_GiftRelateInfo_Get(INOUT %1$I varchar DEFAULT NULL, giftID integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor)
LANGUAGE plpgsql AS $body$
#variable_conflict use_column
BEGIN
  SELECT COALESCE(c.CatName || ' > ', '') || g.GiftName INTO $1 FROM Gift g LEFT JOIN GiftCat c ON c.CatID = g.CatID WHERE g.GiftID = $2;
  OPEN _rs1 FOR SELECT g.*, p.ImgFolder, p.ThumbnailImg, p.ProductImg FROM Gift g LEFT JOIN Product p ON p.ProductID = g.ProductID WHERE g.GiftID = $2;
  OPEN _rs2 FOR SELECT p.ImgFolder AS imgfolder, i.img1, i.img2, i.img3, i.img4, i.img5, i.img6
    FROM Gift g JOIN PdtImg i ON i.pid = g.ProductID JOIN Product p ON p.ProductID = g.ProductID WHERE g.GiftID = $2 ORDER BY i.Pos, i.ImgID;
  OPEN _rs3 FOR SELECT g.GiftID, g.GiftName, g.Score, g.AlreadyExchaged FROM Gift g
    WHERE g.GiftID <> $2 AND g.AlreadyExchaged > 0 ORDER BY g.AlreadyExchaged DESC, g.GiftID DESC LIMIT 10;
END $body$
$f$, 'position'); END $do$;
GO
-- Products or goods for a picker (PdtDB.SearchGoods; 012 get_product.ashx, get_goods_for_suit.ashx,
-- 016 get_goods_for_floor.ashx): searchType 0 gives one row per product (its first goods), other types
-- one row per goods (SKU: the goods' GoodsID, GoodsNo, GoodsName, MemberPrice, MarketPrice, Storage
-- over the product's); a page of them; totalpage / totalcount count the rows.
CREATE OR REPLACE FUNCTION XpProc_GoodsSearch_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  searchType integer DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  cid varchar DEFAULT NULL,
  subcat varchar DEFAULT NULL,
  bids varchar DEFAULT NULL,
  pids varchar DEFAULT NULL,
  productno varchar DEFAULT NULL,
  isdel integer DEFAULT NULL,
  status integer DEFAULT NULL,
  isforsale integer DEFAULT NULL,
  lowprice numeric DEFAULT NULL,
  highprice numeric DEFAULT NULL,
  lowstock integer DEFAULT NULL,
  highstock integer DEFAULT NULL,
  starttime varchar DEFAULT NULL,
  endtime varchar DEFAULT NULL,
  tag varchar DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE w text; q text; n integer := GREATEST(COALESCE(pagesize, 15), 1); pg integer := GREATEST(COALESCE(pageno, 1), 1);
BEGIN
  w := xp_pick_where(keyword, cid, subcat, bids, pids, productno, status, isdel, isforsale, lowprice, highprice, lowstock, highstock,
    starttime, endtime, tag, supplierid);
  IF COALESCE(searchType, 0) = 0 THEN
    q := 'SELECT p.ProductID, COALESCE(g.GoodsID, 0) AS GoodsID, p.ProductName, p.ProductNo, COALESCE(g.GoodsNo, p.ProductNo) AS GoodsNo,
        COALESCE(g.GoodsName, '''') AS GoodsName, p.MemberPrice, p.MarketPrice, p.Storage, p.MiniBuyNum, p.Score, p.Weight, p.ImgFolder,
        p.ProductImg, p.ThumbnailImg, p.Img5, p.BrandID, p.BrandName, p.CategoryID, p.CategoryNo, p.Status, p.IsForSale, p.SupplierID,
        p.Sort, p.AddTime, p.Unit
      FROM Product p LEFT JOIN LATERAL (SELECT g1.GoodsID, g1.GoodsNo, g1.GoodsName FROM Goods g1 WHERE g1.ProductID = p.ProductID
        ORDER BY g1.GoodsID LIMIT 1) g ON true WHERE ' || w;
  ELSE
    q := 'SELECT p.ProductID, g.GoodsID, CASE WHEN COALESCE(g.GoodsName, '''') = '''' THEN p.ProductName ELSE p.ProductName || '' '' || g.GoodsName END AS ProductName,
        p.ProductNo, g.GoodsNo, g.GoodsName, g.MemberPrice, g.MarketPrice, g.Storage, p.MiniBuyNum, g.Score, g.Weight, p.ImgFolder,
        p.ProductImg, p.ThumbnailImg, p.Img5, p.BrandID, p.BrandName, p.CategoryID, p.CategoryNo, p.Status, p.IsForSale, p.SupplierID,
        p.Sort, p.AddTime, p.Unit
      FROM Product p JOIN Goods g ON g.ProductID = p.ProductID WHERE ' || w;
  END IF;
  EXECUTE 'SELECT count(*) FROM (' || q || ') x' INTO totalcount;
  totalpage := (totalcount + n - 1) / n;
  OPEN _rs FOR EXECUTE 'SELECT * FROM (' || q || ') x' || format(' ORDER BY x.Sort DESC, x.ProductID DESC, x.GoodsID LIMIT %s OFFSET %s', n, (pg - 1) * n);
  errorflag := 0; errormsg := '';
END $$;
GO
-- limit-time sale page (LimitTime.aspx.cs:36): Tables[0] the running (else the next) limit-time rule, [1] its goods;
-- errorflag: seconds until the rule ends (or starts, when it has not started), errormsg: its start time
CREATE OR REPLACE FUNCTION XpProc_LimitTime_RuleAndPdt_Get(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_rule integer; v_begin timestamp; v_end timestamp;
BEGIN
  SELECT r.RuleID, r.BeginTime, r.EndTime INTO v_rule, v_begin, v_end FROM PmtRule r
    WHERE r.PmtType = '1' AND r.Status = 1 AND r.EndTime > now() ORDER BY (r.BeginTime <= now()) DESC, r.BeginTime LIMIT 1;
  errorflag := CASE WHEN v_rule IS NULL THEN 0 WHEN v_begin > now() THEN extract(epoch FROM v_begin - now())::integer
    ELSE extract(epoch FROM v_end - now())::integer END;
  errormsg := COALESCE(to_char(v_begin, 'YYYY-MM-DD HH24:MI:SS'), '');
  OPEN _rs1 FOR SELECT r.* FROM PmtRule r WHERE r.RuleID = v_rule;
  OPEN _rs2 FOR SELECT l.PmtGoodsID AS ID, l.RuleID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.SaleNum AS PmtSaleNum, l.Sort AS PmtSort,
      p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder, p.ShortDesc, p.SaleNum
    FROM PmtGoodsList l JOIN Product p ON p.ProductID = l.ProductID WHERE l.RuleID = v_rule AND COALESCE(p.IsDel, 0) = 0 ORDER BY l.Sort DESC, l.PmtGoodsID;
END $$;
GO
-- The back office's summary line (StatisticsDB.GetMainStatistics): today's orders and their amount,
-- orders not paid, paid orders not shipped, members, products on sale, reviews and evaluations not
-- audited, as one text.
CREATE OR REPLACE FUNCTION XpProc_MainStatisics_Get(INOUT message varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
BEGIN
  SELECT '今日订单：' || count(*) FILTER (WHERE o.OrderTime >= date_trunc('day', now())) || '笔，金额：'
      || COALESCE(SUM(o.TotalPrice) FILTER (WHERE o.OrderTime >= date_trunc('day', now())), 0) || '元；未付款订单：'
      || count(*) FILTER (WHERE o.Status IN (0, 1)) || '笔；待发货订单：' || count(*) FILTER (WHERE o.Status IN (2, 3, 4, 5)) || '笔；'
    INTO message FROM Orders o;
  message := message || '会员：' || (SELECT count(*) FROM Member) || '人；在售商品：'
    || (SELECT count(*) FROM Product p WHERE p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0) || '件；待审核评论：'
    || (SELECT count(*) FROM ProductReview r WHERE r.Status = 0) || '条；待审核商家评价：'
    || (SELECT count(*) FROM ShopEval e WHERE e.Status = 0) || '条';
END $$;
GO
-- Deletes bookings (ids in uids) not yet ordered (012 MemberBookTG.aspx.cs:97); errorflag 0 = done.
CREATE OR REPLACE FUNCTION XpProc_MemberBookTG_Delete(INOUT errorflag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  uids varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE n integer;
BEGIN
  DELETE FROM MemberBookTG b WHERE b.UID = ANY (xp_splitint($3)) AND COALESCE(b.Status, 0) = 0;
  GET DIAGNOSTICS n = ROW_COUNT;
  IF n = 0 THEN errorflag := 1; errorMsg := '没有可删除的预订'; ELSE errorflag := 0; errorMsg := '已删除' || n::text || '条'; END IF;
END $$;
GO
-- Group-buy bookings (MemberBookTG rows, made by XpProc_TuanGou_Add): the back office list (012 MemberBookTG.aspx.cs:67) of the goods gid
-- (GID: the PmtGoodsList id; 0 = all) with status -1 = any, 0 booked, 1 ordered; page pageindex of pagesize rows.
CREATE OR REPLACE FUNCTION XpProc_MemberBookTG_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  gid integer DEFAULT NULL,
  status integer DEFAULT NULL,
  pageindex integer DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE r record; n integer := GREATEST(COALESCE($8, 20), 1);
BEGIN
  errorflag := 0; errorMsg := '';
  r := xp_pageopen(format('SELECT b.*, p.ProductName, p.ProductNo, pr.RuleName
    FROM MemberBookTG b LEFT JOIN Product p ON p.ProductID = b.ProductID LEFT JOIN PmtRule pr ON pr.RuleID = b.RuleID
    WHERE (%1$s <= 0 OR b.GID = %1$s) AND (%2$s < 0 OR b.Status = %2$s)', COALESCE($5, 0), COALESCE($6, -1)), 'AddTime DESC, UID DESC', n, $7);
  totalcount := r.total; totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- A member's orders (OrderDB.Process.cs GetMyOrders): status < 0 all, else that status; key in the order number or a product name; a page of
-- them (newest first) with the number of their product lines.
CREATE OR REPLACE FUNCTION XpProc_MyOrders_Get(INOUT totalpage integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL,
  memberID integer DEFAULT NULL, status integer DEFAULT NULL, key varchar DEFAULT NULL, pageSize integer DEFAULT NULL, pageNo integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record; n integer := GREATEST(COALESCE(pageSize, 10), 1); k text := '%' || btrim(COALESCE(key, '')) || '%';
BEGIN
  errorFlag := 0; errorMsg := '';
  IF NOT EXISTS (SELECT 1 FROM Member m WHERE m.MemberID = memberID) THEN errorFlag := 1; errorMsg := '会员不存在'; END IF;
  r := xp_pageopen(format('SELECT o.*, (SELECT count(*) FROM OrderProduct p WHERE p.OrderID = o.OrderID) AS ProductCount FROM Orders o WHERE o.MemberID = %s',
      COALESCE(memberID, 0))
      || CASE WHEN COALESCE(status, -1) >= 0 THEN ' AND o.Status = ' || status ELSE '' END
      || CASE WHEN COALESCE(btrim(key), '') <> '' THEN format(' AND (o.OrderNo LIKE %L OR EXISTS (SELECT 1 FROM OrderProduct p WHERE p.OrderID = o.OrderID AND p.ProductName LIKE %L))', k, k)
         ELSE '' END,
    'OrderTime DESC, OrderID DESC', n, pageNo);
  totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- The newest questions of a supplier's products (0: the shop's) with their replies, as the shop front shows them
-- (015 StoreAsk.aspx.cs): those the supplier hid (PdtAskDetailView UpdateIsHide) left out; newest first.
CREATE OR REPLACE FUNCTION XpProc_NewPdtAsk_Select(sid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR SELECT a.*, p.ProductName, p.ProductNo, p.ThumbnailImg FROM ProductAsk a LEFT JOIN Product p ON p.ProductID = a.ProductID
    WHERE NOT COALESCE(a.IsHide, false) AND (XpProc_NewPdtAsk_Select.sid IS NULL OR XpProc_NewPdtAsk_Select.sid < 0 OR COALESCE(a.SupplierID, 0) = XpProc_NewPdtAsk_Select.sid)
    ORDER BY a.AddTime DESC, a.ProductAskID DESC;
END $$;
GO
-- The products a member received (orders 7 signed or 12 completed) and has not reviewed yet
-- (ProductReviewDB.GetNotReviewProduct, 019 MemberCenter.aspx.cs), newest order first.
CREATE OR REPLACE FUNCTION XpProc_NotReviewProduct_Select(memberid integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  OPEN _rs FOR
    SELECT op.OrderProductID, op.OrderID, o.OrderNo, o.OrderTime, op.ProductID, op.GoodsID, op.ProductName, op.ProductNo, op.ProductSpecs,
      op.UnitPrice, op.Quantity, COALESCE(p.ThumbnailImg, op.ThumbnailImg) AS ThumbnailImg, COALESCE(p.ImgFolder, '') AS ImgFolder
    FROM OrderProduct op JOIN Orders o ON o.OrderID = op.OrderID LEFT JOIN Product p ON p.ProductID = op.ProductID
    WHERE o.MemberID = memberid AND o.Status IN (7, 12) AND COALESCE(op.Ptype, 1) <> 2
      AND NOT EXISTS (SELECT 1 FROM ProductReview r WHERE r.OrderID = op.OrderID AND r.ProductID = op.ProductID AND r.MemberID = memberid)
    ORDER BY o.OrderTime DESC, op.OrderProductID;
END $$;
GO
-- Cancels an order. flag 0: the buyer cancels (only an unpaid order of his own); otherwise the
-- shop (administrator or supplier) cancels any order not yet shipped. An order with money received
-- waits for its refund (8), else it is cancelled (10); its goods go back in stock.
CREATE OR REPLACE FUNCTION XpProc_Order_Cancel(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  operator integer DEFAULT NULL,
  opname varchar DEFAULT NULL,
  opRule varchar DEFAULT NULL,
  flag integer DEFAULT NULL,
  remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record; v_new integer;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = XpProc_Order_Cancel.orderID;
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF COALESCE(flag, 0) = 0 THEN
    IF COALESCE(operator, 0) > 0 AND o.MemberID <> operator THEN errorMsg := '这不是您的订单'; RETURN; END IF;
    IF o.Status <> 0 THEN errorMsg := '订单状态为' || xp_order_status_text(o.Status) || '，不能取消'; RETURN; END IF;
  ELSIF o.Status NOT IN (0, 1, 2, 3, 4) THEN
    errorMsg := '订单状态为' || xp_order_status_text(o.Status) || '，不能取消'; RETURN;
  END IF;
  v_new := CASE WHEN xp_order_paid(o.OrderNo) > 0 THEN 8 ELSE 10 END;
  PERFORM xp_order_giveback(o.OrderID);
  UPDATE Orders t SET CancelTime = now() WHERE t.OrderID = o.OrderID;
  PERFORM xp_order_setstatus(o.OrderID, v_new, operator, opname, opRule, '取消订单', remark);
  errorFlag := 0; errorMsg := '订单已取消';
END $$;
GO
-- Completes (files) a signed or shipped order; the buyer gets the order's score.
CREATE OR REPLACE FUNCTION XpProc_Order_Complete(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  operator integer DEFAULT NULL,
  opname varchar DEFAULT NULL,
  opRule varchar DEFAULT NULL,
  opDesc varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = XpProc_Order_Complete.orderID;
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF o.Status NOT IN (6, 7) THEN errorMsg := '订单状态为' || xp_order_status_text(o.Status) || '，不能归档'; RETURN; END IF;
  IF COALESCE(o.MemberID, 0) > 0 AND COALESCE(o.Score, 0) > 0 THEN
    UPDATE Member m SET Score = COALESCE(m.Score, 0) + o.Score WHERE m.MemberID = o.MemberID;
    INSERT INTO ScoreLog (MemberID, Score, Remark, WorkPeople, OperateType, AddTime)
      VALUES (o.MemberID, o.Score, '订单' || COALESCE(o.OrderNo, '') || '完成获得积分', COALESCE(opname, ''), 1, now());
  END IF;
  UPDATE Orders t SET FinishedTotalPrice = t.TotalPrice WHERE t.OrderID = o.OrderID;
  PERFORM xp_order_setstatus(o.OrderID, 12, operator, opname, opRule, COALESCE(opDesc, '订单完成'), '');
  errorFlag := 0; errorMsg := '订单已完成';
END $$;
GO
-- Confirms an order (unpaid, part paid or paid) of the shop, or of the supplier given.
CREATE OR REPLACE FUNCTION XpProc_Order_Confirm(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  opName varchar DEFAULT NULL,
  operator varchar DEFAULT NULL,
  supplierID integer DEFAULT NULL,
  opRule varchar DEFAULT NULL,
  remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = XpProc_Order_Confirm.orderID;
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF COALESCE(supplierID, 0) > 0 AND COALESCE(o.SupplierID, 0) <> supplierID THEN errorMsg := '这不是本店的订单'; RETURN; END IF;
  IF o.Status NOT IN (0, 1, 2) THEN errorMsg := '订单状态为' || xp_order_status_text(o.Status) || '，不能确认'; RETURN; END IF;
  PERFORM xp_order_setstatus(o.OrderID, 3, CASE WHEN operator ~ '^[0-9]+$' THEN operator::integer ELSE 0 END, opName, opRule, '确认订单', remark);
  errorFlag := 0; errorMsg := '订单已确认';
END $$;
GO
-- The buyer has received the goods (signed).
CREATE OR REPLACE FUNCTION XpProc_Order_ConfirmReceived(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  opName varchar DEFAULT NULL,
  operator integer DEFAULT NULL,
  opRule varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = XpProc_Order_ConfirmReceived.orderID;
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF o.Status NOT IN (5, 6) THEN errorMsg := '订单状态为' || xp_order_status_text(o.Status) || '，不能签收'; RETURN; END IF;
  UPDATE Orders t SET ReceiveTime = now() WHERE t.OrderID = o.OrderID;
  PERFORM xp_order_setstatus(o.OrderID, 7, operator, opName, opRule, '确认收货', '');
  errorFlag := 0; errorMsg := '已签收';
END $$;
GO
-- Deletes orders (a comma separated list) with their products and logs.
CREATE OR REPLACE FUNCTION XpProc_Order_Delete(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderIDs varchar DEFAULT NULL,
  adminID integer DEFAULT NULL,
  adminName varchar DEFAULT NULL,
  realName varchar DEFAULT NULL,
  opRule varchar DEFAULT NULL,
  opDesc varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE ids integer[] := xp_splitint(orderIDs); n integer;
BEGIN
  errorFlag := 1;
  IF COALESCE(array_length(ids, 1), 0) = 0 THEN errorMsg := '请选择要删除的订单'; RETURN; END IF;
  DELETE FROM OrderProduct op WHERE op.OrderID = ANY (ids);
  DELETE FROM ShippingInvoice s WHERE s.OrderID = ANY (ids);
  DELETE FROM OrderOpLog l WHERE l.OrderID = ANY (ids);
  DELETE FROM Orders t WHERE t.OrderID = ANY (ids);
  GET DIAGNOSTICS n = ROW_COUNT;
  errorFlag := 0; errorMsg := '已删除' || n || '个订单';
END $$;
GO
-- Refund by the shop: as XpProc_OrderRefundNotify_Add, for an order given by its id, with messages.
CREATE OR REPLACE FUNCTION XpProc_Order_Refund(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  opName varchar DEFAULT NULL,
  operator integer DEFAULT NULL,
  opRule varchar DEFAULT NULL,
  ip varchar DEFAULT NULL,
  payerName varchar DEFAULT NULL,
  payBank varchar DEFAULT NULL,
  payBankAccount varchar DEFAULT NULL,
  bank varchar DEFAULT NULL,
  bankAccount varchar DEFAULT NULL,
  payTime timestamp DEFAULT NULL,
  payMethod integer DEFAULT NULL,
  paymentName varchar DEFAULT NULL,
  money numeric DEFAULT NULL,
  outTradeNo varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record; v_paid numeric;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = XpProc_Order_Refund.orderID;
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF COALESCE(money, 0) <= 0 THEN errorMsg := '退款金额必须大于0'; RETURN; END IF;
  v_paid := xp_order_paid(o.OrderNo);
  IF money > v_paid THEN errorMsg := '退款金额不能大于已收款金额' || v_paid::text; RETURN; END IF;
  INSERT INTO ReceivePay (OrderNo, MemberName, Bank, BankAccount, PayBank, PayBankAccount, PayerName, Money, PayMethod, PaymentName, WorkPeople, PayTime, AddTime,
      Status, Remark, IsReceive, OutTradeNo)
    VALUES (o.OrderNo, COALESCE(o.BuyerName, ''), COALESCE(bank, ''), COALESCE(bankAccount, ''), COALESCE(payBank, ''), COALESCE(payBankAccount, ''),
      COALESCE(payerName, ''), money, COALESCE(payMethod, 0), COALESCE(paymentName, ''), COALESCE(opName, ''), COALESCE(payTime, now()), now(),
      COALESCE(status, 1), COALESCE(remark, ''), false, COALESCE(outTradeNo, ''));
  PERFORM xp_order_setstatus(o.OrderID, CASE WHEN v_paid - money <= 0 THEN 9 ELSE 8 END, operator, opName, opRule, '退款 ' || money::text, remark);
  errorFlag := 0; errorMsg := '退款成功';
END $$;
GO
-- Goods sent: a ShippingInvoice row, the order partly (flag 0) or wholly (flag 1) shipped.
CREATE OR REPLACE FUNCTION XpProc_Order_SendGoods(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID varchar DEFAULT NULL,
  shippingID integer DEFAULT NULL,
  expressName varchar DEFAULT NULL,
  transNum varchar DEFAULT NULL,
  queryUrl varchar DEFAULT NULL,
  shippingPrice numeric DEFAULT NULL,
  receiverName varchar DEFAULT NULL,
  receiverEmail varchar DEFAULT NULL,
  receiverPhone varchar DEFAULT NULL,
  receiverPostalcode varchar DEFAULT NULL,
  receiverAddress varchar DEFAULT NULL,
  shippingRemark varchar DEFAULT NULL,
  opName varchar DEFAULT NULL,
  operator integer DEFAULT NULL,
  remark varchar DEFAULT NULL,
  opRule varchar DEFAULT NULL,
  pdtQuantity varchar DEFAULT NULL,
  pdtIDs varchar DEFAULT NULL,
  goodsIDs varchar DEFAULT NULL,
  pdtNames varchar DEFAULT NULL,
  flag varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record; v_new integer; v_items text := ''; q text[] := xp_split(pdtQuantity); n text[] := xp_split(pdtNames); i integer;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID::text = btrim(XpProc_Order_SendGoods.orderID);
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF NOT (o.Status IN (2, 3, 4, 5) OR (o.Status IN (0, 1) AND o.PayType IN (5, 6))) THEN
    errorMsg := '订单状态为' || xp_order_status_text(o.Status) || '，不能发货'; RETURN;
  END IF;
  FOR i IN 1 .. COALESCE(array_length(n, 1), 0) LOOP
    v_items := v_items || n[i] || ' x ' || COALESCE(q[i], '') || ';';
  END LOOP;
  INSERT INTO ShippingInvoice (OrderID, MemberName, ShippingPrice, ShippingID, ShipCompanyName, ShippingNo, ReceiverName, Address, PostalCode, Tel, Email,
      Admin, AddTime, Remark, Status, IsReturn)
    VALUES (o.OrderID, COALESCE(o.BuyerName, ''), COALESCE(shippingPrice, 0), COALESCE(shippingID, 0), COALESCE(expressName, ''), COALESCE(transNum, ''),
      COALESCE(receiverName, ''), COALESCE(receiverAddress, ''), COALESCE(receiverPostalcode, ''), COALESCE(receiverPhone, ''), COALESCE(receiverEmail, ''),
      COALESCE(opName, ''), now(), COALESCE(shippingRemark, '') || CASE WHEN v_items <> '' THEN ' ' || v_items ELSE '' END, 1, false);
  v_new := CASE WHEN COALESCE(flag, '1') = '0' THEN 5 ELSE 6 END;
  UPDATE Orders t SET SendTime = now(), ShippingType = COALESCE(NULLIF(shippingID, -1), t.ShippingType) WHERE t.OrderID = o.OrderID;
  PERFORM xp_order_setstatus(o.OrderID, v_new, operator, opName, opRule, '发货 ' || COALESCE(expressName, '') || ' ' || COALESCE(transNum, ''), remark);
  errorFlag := 0; errorMsg := CASE WHEN v_new = 5 THEN '部分发货成功' ELSE '发货成功' END;
END $$;
GO
-- The orders paid through China CITIC Bank (Payment.InterfaceID 36, 013 OrderPay.cs:647) on the day transdate (OrderDB2.cs GetCiticOrders),
-- their number and money.
CREATE OR REPLACE FUNCTION XpProc_OrderCitic_Select(INOUT totalTrsCnt integer DEFAULT NULL, INOUT traSumAmt numeric DEFAULT NULL,
  transdate timestamp DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE d timestamp := date_trunc('day', COALESCE(transdate, now()));
BEGIN
  SELECT count(*), COALESCE(SUM(o.TotalPrice), 0) INTO totalTrsCnt, traSumAmt FROM Orders o JOIN Payment p ON p.PaymentID = o.PaymentType
    WHERE p.InterfaceID = 36 AND o.OrderTime >= d AND o.OrderTime < d + interval '1 day' AND o.Status IN (2, 3, 4, 5, 6, 7, 12);
  OPEN _rs FOR SELECT o.OrderID, o.OrderNo, o.OrderTime, o.TotalPrice, o.Status FROM Orders o JOIN Payment p ON p.PaymentID = o.PaymentType
    WHERE p.InterfaceID = 36 AND o.OrderTime >= d AND o.OrderTime < d + interval '1 day' AND o.Status IN (2, 3, 4, 5, 6, 7, 12)
    ORDER BY o.OrderTime, o.OrderID;
END $$;
GO
-- A supplier's orders (016 OrderList.aspx.cs:100, OrderDB.Process.cs GetOrderList): the orders matching the T-SQL condition total (over Orders,
-- e.g. orders.SupplierID = n and status = 6), pagerows orders of page pageindex, newest first, one row per product line (the page merges the
-- cells of one order); rows = the number of matching orders, pageSize = the number of pages, pageQuantity = the number of rows given,
-- pageTotalPrice = the money of the orders on the page.
CREATE OR REPLACE FUNCTION XpProc_OrderList_Get(INOUT rows integer DEFAULT NULL, INOUT pageSize integer DEFAULT NULL, INOUT pageQuantity integer DEFAULT NULL,
  INOUT pageTotalPrice numeric DEFAULT NULL, pagerows integer DEFAULT NULL, pageindex integer DEFAULT NULL, total varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE w text := COALESCE(NULLIF(btrim(xp_tsql(COALESCE(total, ''))), ''), '1=1'); n integer := GREATEST(COALESCE(pagerows, 15), 1);
  p integer := GREATEST(COALESCE(pageindex, 1), 1); ids integer[];
BEGIN
  EXECUTE 'SELECT count(*) FROM Orders WHERE ' || w INTO rows;
  EXECUTE 'SELECT array_agg(OrderID ORDER BY OrderTime DESC, OrderID DESC) FROM (SELECT OrderID, OrderTime FROM Orders WHERE ' || w
    || ' ORDER BY OrderTime DESC, OrderID DESC LIMIT ' || n || ' OFFSET ' || ((p - 1) * n) || ') t' INTO ids;
  ids := COALESCE(ids, '{}');
  pageSize := (rows + n - 1) / n;
  SELECT COALESCE(SUM(o.TotalPrice), 0) INTO pageTotalPrice FROM Orders o WHERE o.OrderID = ANY (ids);
  SELECT count(*) INTO pageQuantity FROM Orders o LEFT JOIN OrderProduct op ON op.OrderID = o.OrderID WHERE o.OrderID = ANY (ids);
  OPEN _rs FOR SELECT o.*, op.OrderProductID, op.ProductID, op.GoodsID, op.ProductName, op.ProductNo, op.ProductSpecs, op.ThumbnailImg, op.UnitPrice,
      op.Quantity AS ProductQuantity, op.SubPrice
    FROM Orders o LEFT JOIN OrderProduct op ON op.OrderID = o.OrderID
    WHERE o.OrderID = ANY (ids) ORDER BY array_position(ids, o.OrderID), op.OrderProductID;
END $$;
COMMENT ON FUNCTION XpProc_OrderList_Get IS 'tsql: total';
GO
-- Changes the money of an unpaid order: dprice is taken off the goods' price, shipprice is the
-- new shipping charge.
CREATE OR REPLACE FUNCTION XpProc_OrderMoney_Change(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderid integer DEFAULT NULL,
  adminid integer DEFAULT NULL,
  adminname varchar DEFAULT NULL,
  dprice numeric DEFAULT NULL,
  shipprice numeric DEFAULT NULL,
  remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record; v_total numeric;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = XpProc_OrderMoney_Change.orderid;
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF o.Status <> 0 THEN errorMsg := '订单状态为' || xp_order_status_text(o.Status) || '，不能修改金额'; RETURN; END IF;
  v_total := COALESCE(o.ProductPrice, 0) - COALESCE(dprice, 0) + COALESCE(shipprice, o.ShipPrice, 0) + COALESCE(o.TaxPrice, 0)
    + COALESCE(o.CltCharge, 0) + COALESCE(o.CustomItemPrice, 0) - COALESCE(o.CouponValue, 0) - COALESCE(o.ScoreAmount, 0);
  IF v_total < COALESCE(o.AdvancePayment, 0) THEN errorMsg := '修改后的订单金额不能小于已用预存款'; RETURN; END IF;
  UPDATE Orders t SET LessMoney = COALESCE(dprice, 0), ShipPrice = COALESCE(shipprice, t.ShipPrice), TotalPrice = v_total,
    NeedPayMoney = v_total - COALESCE(t.AdvancePayment, 0) WHERE t.OrderID = o.OrderID;
  PERFORM xp_order_setstatus(o.OrderID, NULL, adminid, adminname, '管理员',
    '修改订单金额：' || o.TotalPrice::text || ' -> ' || v_total::text, remark);
  errorFlag := 0; errorMsg := '修改成功';
END $$;
GO
-- Money received for an order (by its number): a ReceivePay row and a PayNotify row; the order
-- becomes paid when what was received covers what it needs, else part paid.
CREATE OR REPLACE FUNCTION XpProc_OrderPayNotify_Add(INOUT errorFlag integer DEFAULT NULL,
  orderNo varchar DEFAULT NULL,
  buyName varchar DEFAULT NULL,
  payBank varchar DEFAULT NULL,
  payAccount varchar DEFAULT NULL,
  sellerBank varchar DEFAULT NULL,
  sellerAccount varchar DEFAULT NULL,
  workPeople varchar DEFAULT NULL,
  payTime timestamp DEFAULT NULL,
  payMethod integer DEFAULT NULL,
  paymentName varchar DEFAULT NULL,
  money numeric DEFAULT NULL,
  outTradeNo varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  remark varchar DEFAULT NULL,
  opRule varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record; v_need numeric; v_paid numeric;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderNo = XpProc_OrderPayNotify_Add.orderNo;
  IF NOT FOUND OR COALESCE(money, 0) <= 0 THEN RETURN; END IF;
  IF o.Status IN (8, 9, 10, 11, 12) THEN errorFlag := 2; RETURN; END IF;
  IF COALESCE(outTradeNo, '') <> '' AND EXISTS (SELECT 1 FROM ReceivePay rp WHERE rp.OrderNo = o.OrderNo AND rp.OutTradeNo = outTradeNo AND rp.IsReceive) THEN
    errorFlag := 0; RETURN;
  END IF;
  INSERT INTO ReceivePay (OrderNo, MemberName, Bank, BankAccount, PayBank, PayBankAccount, PayerName, Money, PayMethod, PaymentName, WorkPeople, PayTime, AddTime,
      Status, Remark, IsReceive, OutTradeNo)
    VALUES (o.OrderNo, COALESCE(o.BuyerName, ''), COALESCE(sellerBank, ''), COALESCE(sellerAccount, ''), COALESCE(payBank, ''), COALESCE(payAccount, ''),
      COALESCE(buyName, ''), money, COALESCE(payMethod, 0), COALESCE(paymentName, ''), COALESCE(workPeople, ''), COALESCE(payTime, now()), now(),
      COALESCE(status, 1), COALESCE(remark, ''), true, COALESCE(outTradeNo, ''));
  INSERT INTO PayNotify (OrderID, OrderNo, MemberID, MemberName, Amount, PayMoney, PayerBank, PayerAccount, PayerName, ReceiverBank, ReceiverAccount, ReceiverName,
      SellerBank, SellerAccount, PayType, PayMethod, PaymentName, PayTime, AddTime, OutTradeNo, WorkPeople, OpRule, Attach, Remark, Status, IsDelete)
    VALUES (o.OrderID, o.OrderNo, COALESCE(o.MemberID, 0), COALESCE(o.BuyerName, ''), money, money::text, COALESCE(payBank, ''), COALESCE(payAccount, ''),
      COALESCE(buyName, ''), COALESCE(sellerBank, ''), COALESCE(sellerAccount, ''), '', COALESCE(sellerBank, ''), COALESCE(sellerAccount, ''), 0,
      COALESCE(payMethod, 0), COALESCE(paymentName, ''), COALESCE(payTime, now()), now(), COALESCE(outTradeNo, ''), COALESCE(workPeople, ''),
      COALESCE(opRule, ''), '', COALESCE(remark, ''), COALESCE(status, 1), 0);
  v_need := COALESCE(NULLIF(o.NeedPayMoney, 0), o.TotalPrice - COALESCE(o.AdvancePayment, 0));
  v_paid := xp_order_paid(o.OrderNo);
  IF o.Status IN (0, 1) THEN
    PERFORM xp_order_setstatus(o.OrderID, CASE WHEN v_paid >= v_need THEN 2 ELSE 1 END, 0, COALESCE(workPeople, ''), opRule,
      '收款 ' || money::text, remark);
  ELSE
    PERFORM xp_order_setstatus(o.OrderID, NULL, 0, COALESCE(workPeople, ''), opRule, '收款 ' || money::text, remark);
  END IF;
  errorFlag := 0;
END $$;
GO
-- The product lines of one order for an after-sales application (012 AppFormAdd.aspx.cs:54 by member name, 019 MyRepaire.aspx.cs:68 by
-- memberID): the order orderNo of that member; no such order: errorFlag 1. type (the application's kind) does not change the lines.
CREATE OR REPLACE FUNCTION XpProc_OrderProduct_Get(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, memberID integer DEFAULT NULL,
  name varchar DEFAULT NULL, type integer DEFAULT NULL, orderNo varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  errorFlag := 1; errorMsg := '';
  SELECT x.OrderID, x.MemberID, m.Name INTO o FROM Orders x LEFT JOIN Member m ON m.MemberID = x.MemberID WHERE x.OrderNo = btrim(COALESCE(orderNo, '')) LIMIT 1;
  IF NOT FOUND THEN
    errorMsg := '订单不存在';
  ELSIF COALESCE(memberID, 0) > 0 AND COALESCE(o.MemberID, 0) <> memberID THEN
    errorMsg := '该订单不是您的订单';
  ELSIF COALESCE(btrim(name), '') <> '' AND COALESCE(o.Name, '') <> btrim(name) THEN
    errorMsg := '不是该会员的订单';
  ELSE
    errorFlag := 0;
  END IF;
  OPEN _rs FOR SELECT p.OrderProductID, p.OrderID, p.GoodsID, p.ProductID, p.ProductNo, p.ProductName, p.ProductSpecs, p.Quantity, p.UnitPrice, p.SubPrice,
      p.ThumbnailImg, p.Ptype, x.MemberID, x.OrderNo
    FROM OrderProduct p JOIN Orders x ON x.OrderID = p.OrderID
    WHERE errorFlag = 0 AND p.OrderID = o.OrderID AND COALESCE(p.Ptype, 1) = 1 ORDER BY p.OrderProductID;
END $$;
GO
-- Money refunded for an order (by its number): a ReceivePay row that is not a receipt; the order
-- is refunded (9) once what was received has all gone back, else it waits for the rest (8).
CREATE OR REPLACE FUNCTION XpProc_OrderRefundNotify_Add(INOUT errorFlag integer DEFAULT NULL,
  orderNo varchar DEFAULT NULL,
  money numeric DEFAULT NULL,
  payMethod integer DEFAULT NULL,
  paymentName varchar DEFAULT NULL,
  buyName varchar DEFAULT NULL,
  payBank varchar DEFAULT NULL,
  payAccount varchar DEFAULT NULL,
  sellerBank varchar DEFAULT NULL,
  sellerAccount varchar DEFAULT NULL,
  workPeople varchar DEFAULT NULL,
  payTime timestamp DEFAULT NULL,
  outTradeNo varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  OPRule varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderNo = XpProc_OrderRefundNotify_Add.orderNo;
  IF NOT FOUND OR COALESCE(money, 0) <= 0 THEN RETURN; END IF;
  IF money > xp_order_paid(o.OrderNo) THEN errorFlag := 2; RETURN; END IF;
  INSERT INTO ReceivePay (OrderNo, MemberName, Bank, BankAccount, PayBank, PayBankAccount, PayerName, Money, PayMethod, PaymentName, WorkPeople, PayTime, AddTime,
      Status, Remark, IsReceive, OutTradeNo)
    VALUES (o.OrderNo, COALESCE(o.BuyerName, ''), COALESCE(payBank, ''), COALESCE(payAccount, ''), COALESCE(sellerBank, ''), COALESCE(sellerAccount, ''),
      COALESCE(buyName, ''), money, COALESCE(payMethod, 0), COALESCE(paymentName, ''), COALESCE(workPeople, ''), COALESCE(payTime, now()), now(),
      COALESCE(status, 1), COALESCE(remark, ''), false, COALESCE(outTradeNo, ''));
  PERFORM xp_order_setstatus(o.OrderID, CASE WHEN xp_order_paid(o.OrderNo) <= 0 THEN 9 ELSE 8 END, 0, COALESCE(workPeople, ''), OPRule,
    '退款 ' || money::text, remark);
  errorFlag := 0;
END $$;
GO
-- The sets of an order's detail pages, chosen by flag (OrderDB.Payment.cs):
--   0 member's order page (019 OrderDetail.aspx.cs:105, id = member): 8 sets, errorFlag 1 when the order is not the member's;
--   1 supplier's order page (016 OrderDetailView.aspx.cs:79, id = supplier): 7 sets, errorFlag 1 when the order IS the supplier's;
--   2 printing (012 OrderPrint.aspx.cs:42): 6 sets; 3 back office (012 OrderModify.aspx.cs:170, OrderList.aspx.cs:253): 22 sets.
-- Sets 0-3 are alike: the order (with shipping, payment, last notice and last shipment), its invoice, its products (Ptype 1, 3), its gifts (Ptype 2).
CREATE OR REPLACE FUNCTION XpProc_OrderRelateInfo_Get(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  id integer DEFAULT NULL,
  flag integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor,
  OUT _rs7 refcursor, OUT _rs8 refcursor, OUT _rs9 refcursor, OUT _rs10 refcursor, OUT _rs11 refcursor, OUT _rs12 refcursor,
  OUT _rs13 refcursor, OUT _rs14 refcursor, OUT _rs15 refcursor, OUT _rs16 refcursor, OUT _rs17 refcursor, OUT _rs18 refcursor,
  OUT _rs19 refcursor, OUT _rs20 refcursor, OUT _rs21 refcursor, OUT _rs22 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE o record; v_oid integer := -1; v_flag integer := COALESCE($5, 0);
BEGIN
  errorFlag := 0; errorMsg := '';
  SELECT t.* INTO o FROM Orders t WHERE t.OrderID = $3;
  IF v_flag = 0 THEN
    IF NOT FOUND OR COALESCE(o.MemberID, 0) <> COALESCE($4, 0) THEN errorFlag := 1; errorMsg := '订单不存在'; ELSE v_oid := o.OrderID; END IF;
  ELSIF v_flag = 1 THEN
    IF FOUND AND COALESCE(o.SupplierID, 0) = COALESCE($4, 0) THEN errorFlag := 1; v_oid := o.OrderID; ELSE errorMsg := '订单不存在或订单不属于这个商家'; END IF;
  ELSE
    IF NOT FOUND THEN errorFlag := 1; errorMsg := '订单不存在'; ELSE v_oid := o.OrderID; END IF;
  END IF;
  OPEN _rs1 FOR SELECT t.*, s.Name AS ShippingName, COALESCE(NULLIF(si.QueryUrl, ''), s.QueryUrl) AS QueryUrl, pn.PayNotifyID,
      si.ShippingInvoiceID, si.ShipCompanyName, si.ShippingNo, COALESCE(pm.Name, '') AS PayMentName
    FROM Orders t LEFT JOIN Shipping s ON s.ShippingID = t.ShippingType LEFT JOIN Payment pm ON pm.PaymentID = t.PaymentType
      LEFT JOIN LATERAL (SELECT n.PayNotifyID FROM PayNotify n WHERE n.OrderID = t.OrderID ORDER BY n.PayNotifyID DESC LIMIT 1) pn ON true
      LEFT JOIN LATERAL (SELECT i.ShippingInvoiceID, i.ShipCompanyName, i.ShippingNo,
          (SELECT e.QueryUrl FROM Express e WHERE e.ExpressName = i.ShipCompanyName ORDER BY e.ExpressID LIMIT 1) AS QueryUrl
        FROM ShippingInvoice i WHERE i.OrderID = t.OrderID AND NOT COALESCE(i.IsReturn, false) ORDER BY i.ShippingInvoiceID DESC LIMIT 1) si ON true
    WHERE t.OrderID = v_oid;
  OPEN _rs2 FOR SELECT i.* FROM OrderInvoice i WHERE i.OrderID = v_oid;
  OPEN _rs3 FOR SELECT op.*, COALESCE(g.MemberPrice, op.UnitPrice) AS MemberPrice, g.GoodsNo, p.ImgFolder
    FROM OrderProduct op LEFT JOIN Goods g ON g.GoodsID = op.GoodsID LEFT JOIN Product p ON p.ProductID = op.ProductID
    WHERE op.OrderID = v_oid AND COALESCE(op.Ptype, 1) <> 2 ORDER BY op.OrderProductID;
  OPEN _rs4 FOR SELECT op.*, COALESCE(g.MemberPrice, op.UnitPrice) AS MemberPrice, g.GoodsNo
    FROM OrderProduct op LEFT JOIN Goods g ON g.GoodsID = op.GoodsID
    WHERE op.OrderID = v_oid AND op.Ptype = 2 ORDER BY op.OrderProductID;
  IF v_flag = 2 THEN
    OPEN _rs5 FOR SELECT p.ProductID, p.ProductName, p.ProductNo, p.ImgFolder, p.ThumbnailImg FROM Product p
      WHERE p.ProductID IN (SELECT op.ProductID FROM OrderProduct op WHERE op.OrderID = v_oid) ORDER BY p.ProductID;
    OPEN _rs6 FOR SELECT pr.* FROM OrderPresent pr WHERE pr.OrderID = v_oid ORDER BY pr.OrderPresentID;
    RETURN;
  END IF;
  OPEN _rs5 FOR SELECT l.* FROM OrderOpLog l WHERE l.OrderID = v_oid ORDER BY l.OPTime, l.ID;
  IF v_flag = 1 THEN
    OPEN _rs6 FOR SELECT op.OrderProductID, op.ProductID, op.GoodsID, op.ProductName, op.ProductNo, op.ProductSpecs, op.Quantity, op.UnitPrice, op.SubPrice
      FROM OrderProduct op WHERE op.OrderID = v_oid ORDER BY op.OrderProductID;
    OPEN _rs7 FOR SELECT e.* FROM Express e WHERE COALESCE(e.IsUseful, true) AND COALESCE(e.SupplierID, 0) IN (0, COALESCE($4, 0)) ORDER BY e.Sort, e.ExpressID;
    RETURN;
  END IF;
  IF v_flag = 0 THEN
    -- other unpaid orders of the member that this one could be joined with
    OPEN _rs6 FOR SELECT count(*)::integer AS total FROM Orders t
      WHERE v_oid > 0 AND t.MemberID = o.MemberID AND t.OrderID <> v_oid AND t.Status = 0 AND o.Status = 0;
    OPEN _rs7 FOR SELECT pr.* FROM OrderPresent pr WHERE pr.OrderID = v_oid ORDER BY pr.OrderPresentID;
    OPEN _rs8 FOR SELECT ci.*, NULL::integer AS ProductID FROM CouponsOrderItems ci WHERE ci.OrderID = v_oid ORDER BY ci.CouponsOrderItemsID;
    RETURN;
  END IF;
  -- back office (flag 3 and the others)
  OPEN _rs6 FOR SELECT pt.* FROM PayType pt ORDER BY pt.Sort, pt.PayTypeID;
  OPEN _rs7 FOR SELECT s.* FROM Shipping s ORDER BY s.ShippingID;
  OPEN _rs8 FOR SELECT pm.* FROM Payment pm ORDER BY pm.Sort, pm.PaymentID;
  OPEN _rs9 FOR SELECT z.* FROM Ztd z ORDER BY z.ZtdID;
  OPEN _rs10 FOR SELECT rp.* FROM ReceivePay rp WHERE rp.OrderNo = o.OrderNo AND v_oid > 0 AND rp.IsReceive ORDER BY rp.ReceivePayID;
  OPEN _rs11 FOR SELECT rp.* FROM ReceivePay rp WHERE rp.OrderNo = o.OrderNo AND v_oid > 0 AND NOT COALESCE(rp.IsReceive, false) ORDER BY rp.ReceivePayID;
  OPEN _rs12 FOR SELECT i.* FROM ShippingInvoice i WHERE i.OrderID = v_oid AND NOT COALESCE(i.IsReturn, false) ORDER BY i.ShippingInvoiceID;
  OPEN _rs13 FOR SELECT i.* FROM ShippingInvoice i WHERE i.OrderID = v_oid AND i.IsReturn ORDER BY i.ShippingInvoiceID;
  OPEN _rs14 FOR SELECT r.* FROM OrderReview r WHERE r.OrderID = v_oid ORDER BY r.OrderReviewID;
  OPEN _rs15 FOR SELECT pr.* FROM OrderPresent pr WHERE pr.OrderID = v_oid ORDER BY pr.OrderPresentID;
  OPEN _rs16 FOR SELECT op.OrderProductID, op.ProductID, op.GoodsID, op.ProductName, op.ProductNo, op.ProductSpecs, op.Quantity, op.UnitPrice, op.SubPrice
    FROM OrderProduct op WHERE op.OrderID = v_oid ORDER BY op.OrderProductID;
  OPEN _rs17 FOR SELECT e.* FROM Express e WHERE COALESCE(e.IsUseful, true) AND COALESCE(e.SupplierID, 0) IN (0, COALESCE(o.SupplierID, 0)) ORDER BY e.Sort, e.ExpressID;
  OPEN _rs18 FOR SELECT xp_order_paid(o.OrderNo) AS paid WHERE v_oid > 0;
  OPEN _rs19 FOR SELECT pm.PaymentID, pm.Name FROM Payment pm ORDER BY pm.Sort, pm.PaymentID;
  OPEN _rs20 FOR SELECT DISTINCT rp.Bank, rp.BankAccount FROM ReceivePay rp WHERE COALESCE(rp.Bank, '') <> '' ORDER BY 1, 2;
  OPEN _rs21 FOR SELECT DISTINCT rp.PayBank, rp.PayBankAccount FROM ReceivePay rp WHERE COALESCE(rp.PayBank, '') <> '' ORDER BY 1, 2;
  OPEN _rs22 FOR SELECT ci.*, NULL::integer AS ProductID FROM CouponsOrderItems ci WHERE ci.OrderID = v_oid ORDER BY ci.CouponsOrderItemsID;
END $$;
GO
-- Sets an order's remark, with a log row.
CREATE OR REPLACE FUNCTION XpProc_OrderRemark_Update(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  orderid integer DEFAULT NULL,
  operator integer DEFAULT NULL,
  opname varchar DEFAULT NULL,
  oprule varchar DEFAULT NULL,
  ip varchar DEFAULT NULL,
  remark varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 1;
  UPDATE Orders t SET Remark = COALESCE(remark, '') WHERE t.OrderID = XpProc_OrderRemark_Update.orderid;
  IF NOT FOUND THEN errorMsg := '订单不存在'; RETURN; END IF;
  PERFORM xp_order_setstatus(XpProc_OrderRemark_Update.orderid, NULL, operator, opname, oprule, '修改备注', remark);
  errorFlag := 0; errorMsg := '修改成功';
END $$;
GO
-- Sales by period (012 SaleState.aspx.cs:703/718, exported as 销售总数, 销售总额, 销售时间): OrderDateType year, month or day: each period from
-- startTime to endTime with the goods sold (Quantity) and the money (TotalPrice) of its orders; hour: the 24 hours of the day over the window.
-- Cancelled, failed and refunded orders (Status 9, 10, 11) are left out.
CREATE OR REPLACE FUNCTION XpProc_Orders_Search(OrderDateType varchar DEFAULT NULL, startTime timestamp DEFAULT NULL, endTime timestamp DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE u text := lower(COALESCE(btrim(OrderDateType), 'day')); b timestamp := COALESCE(startTime, date_trunc('day', now()) - interval '30 day');
  e timestamp := date_trunc('day', COALESCE(endTime, now())) + interval '1 day';
BEGIN
  IF u = 'hour' THEN
    OPEN _rs FOR SELECT COALESCE(SUM(o.Quantity), 0)::integer AS TotalCount, COALESCE(SUM(o.TotalPrice), 0) AS TotalPrice,
        lpad(h::text, 2, '0') || ':00-' || lpad(h::text, 2, '0') || ':59' AS SaleTime
      FROM generate_series(0, 23) h LEFT JOIN Orders o ON extract(hour FROM o.OrderTime) = h AND o.OrderTime >= b AND o.OrderTime < e
        AND COALESCE(o.Status, 0) NOT IN (9, 10, 11)
      GROUP BY h ORDER BY h;
    RETURN;
  END IF;
  IF u NOT IN ('year', 'month', 'day') THEN u := 'day'; END IF;
  OPEN _rs FOR SELECT COALESCE(SUM(o.Quantity), 0)::integer AS TotalCount, COALESCE(SUM(o.TotalPrice), 0) AS TotalPrice,
      to_char(t, CASE u WHEN 'year' THEN 'YYYY' WHEN 'month' THEN 'YYYY-MM' ELSE 'YYYY-MM-DD' END) AS SaleTime
    FROM generate_series(date_trunc(u, b), e - interval '1 second', ('1 ' || u)::interval) t
      LEFT JOIN Orders o ON date_trunc(u, o.OrderTime) = t AND o.OrderTime >= b AND o.OrderTime < e AND COALESCE(o.Status, 0) NOT IN (9, 10, 11)
    GROUP BY t ORDER BY t;
END $$;
GO
-- Sets an order's status (payment returns, the buyer's own actions), with a log row; shipping
-- values given are kept on a ShippingInvoice row.
CREATE OR REPLACE FUNCTION XpProc_OrdersStatus_Update(INOUT errorFlag integer DEFAULT NULL,
  orderid integer DEFAULT NULL,
  status integer DEFAULT NULL,
  operator integer DEFAULT NULL,
  opremark varchar DEFAULT NULL,
  transNum varchar DEFAULT NULL,
  expressName varchar DEFAULT NULL,
  pdtQuantity varchar DEFAULT NULL,
  pdtIDs varchar DEFAULT NULL,
  goodsIDs varchar DEFAULT NULL,
  pdtNames varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = XpProc_OrdersStatus_Update.orderid;
  IF NOT FOUND OR status IS NULL OR status NOT BETWEEN 0 AND 12 THEN RETURN; END IF;
  IF o.Status IN (9, 10, 11, 12) AND status <> o.Status THEN errorFlag := 2; RETURN; END IF;
  IF status IN (5, 6) AND (COALESCE(transNum, '') <> '' OR COALESCE(expressName, '') <> '') THEN
    INSERT INTO ShippingInvoice (OrderID, MemberName, ShippingID, ShipCompanyName, ShippingNo, ReceiverName, Address, PostalCode, Tel, Email, Admin, AddTime,
        Remark, Status, IsReturn)
      VALUES (o.OrderID, COALESCE(o.BuyerName, ''), COALESCE(o.ShippingType, 0), COALESCE(expressName, ''), COALESCE(transNum, ''), COALESCE(o.ReceiverName, ''),
        COALESCE(o.ReceiverAddress, ''), COALESCE(o.ReceiverPostalcode, ''), COALESCE(o.ReceiverPhone, ''), COALESCE(o.ReceiverEmail, ''), '', now(),
        COALESCE(pdtNames, ''), 1, false);
    UPDATE Orders t SET SendTime = now() WHERE t.OrderID = o.OrderID;
  ELSIF status = 7 THEN
    UPDATE Orders t SET ReceiveTime = now() WHERE t.OrderID = o.OrderID;
  ELSIF status IN (10, 11) AND o.Status NOT IN (10, 11) THEN
    PERFORM xp_order_giveback(o.OrderID);
    UPDATE Orders t SET CancelTime = now() WHERE t.OrderID = o.OrderID;
  END IF;
  PERFORM xp_order_setstatus(o.OrderID, status, operator, '', '', xp_order_status_text(status), opremark);
  errorFlag := 0;
END $$;
GO
-- Order statistics of a supplier (sid; 0 = the shop's own orders) (OrderDB2.GetOrderStatistics, 016
-- Store_OrderStatistics.aspx.cs): 2 result sets: 0 per day (flag false, the last 30 days) or per
-- month (flag true, the last 12 months): the orders made, their amount, those paid and their
-- amount, those cancelled; 1 the totals of the same over all the supplier's orders.
CREATE OR REPLACE FUNCTION XpProc_OrderStatistics(flag boolean DEFAULT NULL, sid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_month boolean := COALESCE(flag, false);
BEGIN
  OPEN _rs1 FOR
    SELECT to_char(d.t, CASE WHEN v_month THEN 'YYYY-MM' ELSE 'YYYY-MM-DD' END)::varchar AS StatDate,
      count(o.OrderID)::integer AS OrderCount, COALESCE(SUM(o.TotalPrice), 0)::numeric(18,2) AS OrderAmount,
      count(o.OrderID) FILTER (WHERE o.Status IN (2, 3, 4, 5, 6, 7, 12))::integer AS PaidCount,
      COALESCE(SUM(o.TotalPrice) FILTER (WHERE o.Status IN (2, 3, 4, 5, 6, 7, 12)), 0)::numeric(18,2) AS PaidAmount,
      count(o.OrderID) FILTER (WHERE o.Status IN (10, 11))::integer AS CancelCount
    FROM generate_series(date_trunc(CASE WHEN v_month THEN 'month' ELSE 'day' END, now()) - CASE WHEN v_month THEN interval '11 months' ELSE interval '29 days' END,
        date_trunc(CASE WHEN v_month THEN 'month' ELSE 'day' END, now()), CASE WHEN v_month THEN interval '1 month' ELSE interval '1 day' END) d(t)
    LEFT JOIN Orders o ON o.SupplierID = COALESCE(sid, 0)
      AND o.OrderTime >= d.t AND o.OrderTime < d.t + CASE WHEN v_month THEN interval '1 month' ELSE interval '1 day' END
    GROUP BY d.t ORDER BY d.t DESC;
  OPEN _rs2 FOR
    SELECT count(o.OrderID)::integer AS OrderCount, COALESCE(SUM(o.TotalPrice), 0)::numeric(18,2) AS OrderAmount,
      count(o.OrderID) FILTER (WHERE o.Status IN (2, 3, 4, 5, 6, 7, 12))::integer AS PaidCount,
      COALESCE(SUM(o.TotalPrice) FILTER (WHERE o.Status IN (2, 3, 4, 5, 6, 7, 12)), 0)::numeric(18,2) AS PaidAmount,
      count(o.OrderID) FILTER (WHERE o.Status IN (10, 11))::integer AS CancelCount
    FROM Orders o WHERE o.SupplierID = COALESCE(sid, 0);
END $$;
GO
-- Makes one order for each booking in uids not yet ordered (012 MemberBookTG.aspx.cs:110, memberid = the administrator): the booked goods at
-- the group-buy price, to the booking's receiver; the booking becomes status 1 with its order. errorflag 0 = at least one order made.
CREATE OR REPLACE FUNCTION XpProc_OrderTG_BatchMake(INOUT errorflag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  uids varchar DEFAULT NULL,
  memberid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE b record; v_id integer; v_no varchar; v_total numeric; n integer := 0; v_admin varchar;
BEGIN
  errorflag := 1; errorMsg := '';
  SELECT a.RealName INTO v_admin FROM Admin a WHERE a.AdminID = $4;
  FOR b IN SELECT x.*, p.ProductName, p.ProductNo, p.ThumbnailImg, p.CategoryID, p.BrandID, p.Weight, p.SupplierID, m.Name AS MemberName2, m.Email
      FROM MemberBookTG x JOIN Product p ON p.ProductID = x.ProductID LEFT JOIN Member m ON m.MemberID = x.MemberID
      WHERE x.UID = ANY (xp_splitint($3)) AND COALESCE(x.Status, 0) = 0 ORDER BY x.UID FOR UPDATE OF x LOOP
    v_total := COALESCE(b.PmtPrice, 0) * GREATEST(COALESCE(b.Quantity, 1), 1);
    INSERT INTO Orders (MemberID, OrderTime, LastModify, BuyerName, BuyerPhone, BuyerMobile, BuyerEmail, BuyerAddress, BuyerPostalcode, ReceiverName,
        ReceiverPhone, ReceiverMobile, ReceiverEmail, ReceiverAddress, ReceiverPostalcode, Remark, TotalPrice, ProductPrice, CustomItemPrice, Discount,
        ShipPrice, AdvancePayment, NeedPayMoney, PaymentType, ShippingType, Score, Weight, Quantity, NeedInvoice, TaxPrice, CltCharge, PayType, Status, Code,
        IsShippingFree, Type, OrderType, AddMethod, SupplierID, ManageHistory)
      VALUES (b.MemberID, now(), COALESCE($4, 0), COALESCE(b.MemberName2, b.MemberName, ''), COALESCE(b.ReceiverPhone, ''), COALESCE(b.ReceiverMobile, ''),
        COALESCE(b.Email, ''), COALESCE(b.ReceiverAddress, ''), COALESCE(b.ReceiverPostalCode, ''), COALESCE(b.ReceiverName, ''), COALESCE(b.ReceiverPhone, ''),
        COALESCE(b.ReceiverMobile, ''), COALESCE(b.Email, ''), COALESCE(b.ReceiverAddress, ''), COALESCE(b.ReceiverPostalCode, ''), '团购订单', v_total, v_total,
        0, '', 0, 0, v_total, 0, 0, 0, COALESCE(b.Weight, 0) * GREATEST(COALESCE(b.Quantity, 1), 1), GREATEST(COALESCE(b.Quantity, 1), 1), 0, 0, 0, 0, 0, '',
        0, 0, 0, 1, COALESCE(b.SupplierID, 0), COALESCE(v_admin, ''))
      RETURNING OrderID INTO v_id;
    v_no := xp_order_no(v_id);
    UPDATE Orders o SET OrderNo = v_no WHERE o.OrderID = v_id;
    INSERT INTO OrderProduct (OrderID, ProductID, GoodsID, Items, Quantity, UnitPrice, SubPrice, ItemsPrice, Remark, IsDiscount, ProductName, ProductSpecs,
        ProductNo, ThumbnailImg, CategoryID, BrandID, UsedScore, Ptype, GiftScore, GiftGetType, MemberID)
      VALUES (v_id, b.ProductID, COALESCE(b.GoodsID, 0), '', GREATEST(COALESCE(b.Quantity, 1), 1), COALESCE(b.PmtPrice, 0), v_total, 0, '', 0, b.ProductName,
        COALESCE((SELECT g.GoodsNo FROM Goods g WHERE g.GoodsID = b.GoodsID), ''), b.ProductNo, b.ThumbnailImg, b.CategoryID, b.BrandID, 0, 1, 0, 0, b.MemberID);
    UPDATE MemberBookTG x SET Status = 1, OrderID = v_id, OrderNo = v_no WHERE x.UID = b.UID;
    n := n + 1;
  END LOOP;
  IF n = 0 THEN errorMsg := '没有可生成订单的预订'; RETURN; END IF;
  errorflag := 0; errorMsg := '已生成' || n::text || '个订单';
END $$;
GO
-- The payment of an order (PaymentDB.cs GetOrderPayment): the Payment row the order is paid with, with the order's number and money.
CREATE OR REPLACE FUNCTION XpProc_PaymentOrder_Get(orderID integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  OPEN _rs FOR SELECT p.*, o.OrderID, o.OrderNo, o.TotalPrice, o.NeedPayMoney, o.Status AS OrderStatus
    FROM Orders o JOIN Payment p ON p.PaymentID = o.PaymentType WHERE o.OrderID = orderID;
END $$;
GO
-- Adds a product (PdtDB.AddPdt: 012 ProductAdd_Step2.aspx.cs, 016 store_product_add2.aspx.cs) with
-- its goods (one per spec combination), pictures, fittings and related products. categoryNo is the
-- category's number (its CategoryID is looked up). Gives back the new productid and imgfolder, the
-- sub-folder of Upload/ProductImg/ the form saves the pictures in (ending with /). A product number
-- already in use gives errorFlag 1.
CREATE OR REPLACE FUNCTION XpProc_Pdt_Insert(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  INOUT productid integer DEFAULT NULL,
  INOUT imgfolder varchar DEFAULT NULL,
  productName varchar DEFAULT NULL,
  categoryNo varchar DEFAULT NULL,
  subCategoryID varchar DEFAULT NULL,
  productNo varchar DEFAULT NULL,
  brandID integer DEFAULT NULL,
  brandName varchar DEFAULT NULL,
  shortDesc varchar DEFAULT NULL,
  unit varchar DEFAULT NULL,
  weight numeric DEFAULT NULL,
  marketPrice numeric DEFAULT NULL,
  memberPrice numeric DEFAULT NULL,
  score integer DEFAULT NULL,
  description text DEFAULT NULL,
  packingList varchar DEFAULT NULL,
  afterService varchar DEFAULT NULL,
  storage integer DEFAULT NULL,
  aarnNum integer DEFAULT NULL,
  isForSale smallint DEFAULT NULL,
  isBuyLimited smallint DEFAULT NULL,
  isPackaged smallint DEFAULT NULL,
  packageInfo varchar DEFAULT NULL,
  addTime varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  sort integer DEFAULT NULL,
  isVirtual smallint DEFAULT NULL,
  canReview smallint DEFAULT NULL,
  isDiscount smallint DEFAULT NULL,
  spec varchar DEFAULT NULL,
  specDesc varchar DEFAULT NULL,
  properties text DEFAULT NULL,
  title varchar DEFAULT NULL,
  metaKeywords varchar DEFAULT NULL,
  metaDescription varchar DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  supplierID integer DEFAULT NULL,
  useScore integer DEFAULT NULL,
  p1 smallint DEFAULT NULL,
  p2 smallint DEFAULT NULL,
  p3 smallint DEFAULT NULL,
  p4 smallint DEFAULT NULL,
  p5 smallint DEFAULT NULL,
  p6 smallint DEFAULT NULL,
  p7 smallint DEFAULT NULL,
  p8 smallint DEFAULT NULL,
  p9 smallint DEFAULT NULL,
  p10 smallint DEFAULT NULL,
  isDlvUnit integer DEFAULT NULL,
  dlvUnit integer DEFAULT NULL,
  isOfferInvoice integer DEFAULT NULL,
  isNeedStorage integer DEFAULT NULL,
  addPic1 varchar DEFAULT NULL,
  addPic2 varchar DEFAULT NULL,
  addPic3 varchar DEFAULT NULL,
  addPic4 varchar DEFAULT NULL,
  addPic5 varchar DEFAULT NULL,
  addPic6 varchar DEFAULT NULL,
  gprices varchar DEFAULT NULL,
  gstocks varchar DEFAULT NULL,
  gcodes varchar DEFAULT NULL,
  props varchar DEFAULT NULL,
  propsDesc varchar DEFAULT NULL,
  propsname varchar DEFAULT NULL,
  addFit varchar DEFAULT NULL,
  delFit varchar DEFAULT NULL,
  addRlt varchar DEFAULT NULL,
  delRlt varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_catid integer := 0; v_catno numeric := 0; v_id integer; v_at timestamp;
BEGIN
  IF COALESCE(btrim(productName), '') = '' THEN
    errorFlag := 1; errorMsg := '商品名称不能为空'; RETURN;
  END IF;
  IF COALESCE(productNo, '') <> '' AND EXISTS (SELECT 1 FROM Product p WHERE p.ProductNo = productNo AND COALESCE(p.IsDel, 0) = 0) THEN
    errorFlag := 1; errorMsg := '商品编号已存在'; RETURN;
  END IF;
  IF COALESCE(categoryNo, '') ~ '^[0-9]+(\.0*)?$' THEN
    SELECT c.CategoryID, c.CategoryNo INTO v_catid, v_catno FROM Category c WHERE trunc(c.CategoryNo) = trunc(categoryNo::numeric);
    v_catid := COALESCE(v_catid, 0); v_catno := COALESCE(v_catno, trunc(categoryNo::numeric));
  END IF;
  BEGIN v_at := addTime::timestamp; EXCEPTION WHEN others THEN v_at := now(); END;
  v_at := COALESCE(v_at, now());
  imgfolder := to_char(now(), 'YYYYMM') || '/';
  INSERT INTO Product (ProductName, CategoryID, CategoryNo, subcategoryid, ProductNo, BrandID, BrandName, ShortDesc, Unit, Weight,
      MarketPrice, MemberPrice, Score, Description, PackingList, AfterService, Storage, AarnNum, IsForSale, IsBuyLimited, IsPackaged,
      PackageInfo, AddTime, UpdateTime, Status, Sort, IsVirtual, CanReview, IsDiscount, Spec, SpecDesc, Properties, Title, MetaKeywords,
      MetaDescription, Keyword, SupplierID, UseScore, P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, IsDlvUnit, DlvUnit, IsOfferInvoice,
      IsNeedStorage, ImgFolder, IsDel, ThumbnailImg, ProductImg, Img5)
    VALUES (btrim(productName), v_catid, trunc(v_catno)::varchar, COALESCE(subCategoryID, ''), COALESCE(productNo, ''), COALESCE(brandID, 0),
      COALESCE(brandName, ''), COALESCE(shortDesc, ''), COALESCE(unit, ''), COALESCE(weight, 0), COALESCE(marketPrice, 0),
      COALESCE(memberPrice, 0), COALESCE(score, 0), COALESCE(description, ''), COALESCE(packingList, ''), COALESCE(afterService, ''),
      COALESCE(storage, 0), COALESCE(aarnNum, 0), COALESCE(isForSale, 0), COALESCE(isBuyLimited, 0), COALESCE(isPackaged, 0),
      COALESCE(packageInfo, ''), v_at, v_at, COALESCE(status, 0), COALESCE(sort, 0), COALESCE(isVirtual, 0), COALESCE(canReview, 0),
      COALESCE(isDiscount, 0), COALESCE(spec, ''), COALESCE(specDesc, ''), COALESCE(properties, ''), COALESCE(title, ''),
      COALESCE(metaKeywords, ''), COALESCE(metaDescription, ''), COALESCE(keyword, ''), COALESCE(supplierID, 0), COALESCE(useScore, 0),
      COALESCE(p1, 0), COALESCE(p2, 0), COALESCE(p3, 0), COALESCE(p4, 0), COALESCE(p5, 0), COALESCE(p6, 0), COALESCE(p7, 0),
      COALESCE(p8, 0), COALESCE(p9, 0), COALESCE(p10, 0), COALESCE(isDlvUnit, 0), COALESCE(dlvUnit, 0), COALESCE(isOfferInvoice, 0),
      COALESCE(isNeedStorage, 0), imgfolder, 0, '', '', '')
    RETURNING Product.ProductID INTO v_id;
  PERFORM xp_pdt_setgoods(v_id, NULL, gprices, gstocks, gcodes, props, propsDesc, propsname);
  PERFORM xp_pdt_setpics(v_id, addPic1, addPic2, addPic3, addPic4, addPic5, addPic6, NULL, NULL, NULL, NULL);
  PERFORM xp_pdt_setrelates(v_id, addFit, delFit, addRlt, delRlt);
  UPDATE Category c SET ProductNum = (SELECT count(*) FROM Product p WHERE p.CategoryID = c.CategoryID AND COALESCE(p.IsDel, 0) = 0)
    WHERE c.CategoryID = v_catid;
  productid := v_id;
  errorFlag := 0; errorMsg := '添加成功';
END $$;
GO
-- Updates a product (PdtDB.UpdatePdt) with its goods (gids: the ids of the goods rows on the form),
-- pictures (new ones at addPos, delPic taken off, updatePic moved to updatePos), fittings and related
-- products. The category changes only when categoryNo names a category (the form sends 1 when it has
-- none). Gives back the product's imgfolder; the rows affected is 1 (0 for an unknown product).
CREATE OR REPLACE FUNCTION XpProc_Pdt_Update(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  INOUT imgfolder varchar DEFAULT NULL,
  ProductID integer DEFAULT NULL,
  productName varchar DEFAULT NULL,
  categoryID integer DEFAULT NULL,
  categoryNo varchar DEFAULT NULL,
  subCategoryID varchar DEFAULT NULL,
  productNo varchar DEFAULT NULL,
  brandID integer DEFAULT NULL,
  brandName varchar DEFAULT NULL,
  shortDesc varchar DEFAULT NULL,
  unit varchar DEFAULT NULL,
  weight numeric DEFAULT NULL,
  marketPrice numeric DEFAULT NULL,
  memberPrice numeric DEFAULT NULL,
  score integer DEFAULT NULL,
  description text DEFAULT NULL,
  packingList varchar DEFAULT NULL,
  afterService varchar DEFAULT NULL,
  storage integer DEFAULT NULL,
  aarnNum integer DEFAULT NULL,
  isForSale smallint DEFAULT NULL,
  isBuyLimited smallint DEFAULT NULL,
  isPackaged smallint DEFAULT NULL,
  packageInfo varchar DEFAULT NULL,
  updateTime varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  isVirtual smallint DEFAULT NULL,
  canReview smallint DEFAULT NULL,
  isDiscount smallint DEFAULT NULL,
  spec varchar DEFAULT NULL,
  specDesc varchar DEFAULT NULL,
  properties text DEFAULT NULL,
  title varchar DEFAULT NULL,
  metaKeywords varchar DEFAULT NULL,
  metaDescription varchar DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  supplierID integer DEFAULT NULL,
  useScore integer DEFAULT NULL,
  p1 smallint DEFAULT NULL,
  p2 smallint DEFAULT NULL,
  p3 smallint DEFAULT NULL,
  p4 smallint DEFAULT NULL,
  p5 smallint DEFAULT NULL,
  p6 smallint DEFAULT NULL,
  p7 smallint DEFAULT NULL,
  p8 smallint DEFAULT NULL,
  p9 smallint DEFAULT NULL,
  p10 smallint DEFAULT NULL,
  isDlvUnit integer DEFAULT NULL,
  dlvUnit integer DEFAULT NULL,
  isOfferInvoice integer DEFAULT NULL,
  isNeedStorage integer DEFAULT NULL,
  addPic1 varchar DEFAULT NULL,
  addPic2 varchar DEFAULT NULL,
  addPic3 varchar DEFAULT NULL,
  addPic4 varchar DEFAULT NULL,
  addPic5 varchar DEFAULT NULL,
  addPic6 varchar DEFAULT NULL,
  addPos varchar DEFAULT NULL,
  delPic varchar DEFAULT NULL,
  updatePic varchar DEFAULT NULL,
  updatePos varchar DEFAULT NULL,
  gids varchar DEFAULT NULL,
  gprices varchar DEFAULT NULL,
  gstocks varchar DEFAULT NULL,
  gcodes varchar DEFAULT NULL,
  props varchar DEFAULT NULL,
  propsDesc varchar DEFAULT NULL,
  propsname varchar DEFAULT NULL,
  addFit varchar DEFAULT NULL,
  delFit varchar DEFAULT NULL,
  addRlt varchar DEFAULT NULL,
  delRlt varchar DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_oldcat integer; v_catid integer; v_catno numeric; v_at timestamp; v_folder varchar;
BEGIN
  _rowcount := 0;
  SELECT p.CategoryID, p.ImgFolder INTO v_oldcat, v_folder FROM Product p WHERE p.ProductID = ProductID;
  IF NOT FOUND THEN
    errorFlag := 1; errorMsg := '商品不存在'; imgfolder := ''; RETURN;
  END IF;
  IF COALESCE(btrim(productName), '') = '' THEN
    errorFlag := 1; errorMsg := '商品名称不能为空'; imgfolder := COALESCE(v_folder, ''); RETURN;
  END IF;
  IF COALESCE(productNo, '') <> '' AND EXISTS (SELECT 1 FROM Product p WHERE p.ProductNo = productNo AND p.ProductID <> ProductID
      AND COALESCE(p.IsDel, 0) = 0) THEN
    errorFlag := 1; errorMsg := '商品编号已存在'; imgfolder := COALESCE(v_folder, ''); RETURN;
  END IF;
  IF COALESCE(categoryNo, '') ~ '^[0-9]+(\.0*)?$' THEN
    SELECT c.CategoryID, c.CategoryNo INTO v_catid, v_catno FROM Category c WHERE trunc(c.CategoryNo) = trunc(categoryNo::numeric);
  END IF;
  IF v_catid IS NULL AND COALESCE(categoryID, 0) > 0 THEN
    SELECT c.CategoryID, c.CategoryNo INTO v_catid, v_catno FROM Category c WHERE c.CategoryID = categoryID;
  END IF;
  BEGIN v_at := updateTime::timestamp; EXCEPTION WHEN others THEN v_at := now(); END;
  v_at := COALESCE(v_at, now());
  imgfolder := COALESCE(NULLIF(v_folder, ''), to_char(now(), 'YYYYMM') || '/');
  UPDATE Product p SET ProductName = btrim(productName), CategoryID = COALESCE(v_catid, p.CategoryID), CategoryNo = COALESCE(trunc(v_catno)::varchar, p.CategoryNo),
      subcategoryid = COALESCE(subCategoryID, p.subcategoryid), ProductNo = COALESCE(productNo, p.ProductNo), BrandID = COALESCE(brandID, p.BrandID),
      BrandName = COALESCE(brandName, p.BrandName), ShortDesc = COALESCE(shortDesc, p.ShortDesc), Unit = COALESCE(unit, p.Unit),
      Weight = COALESCE(weight, p.Weight), MarketPrice = COALESCE(marketPrice, p.MarketPrice), MemberPrice = COALESCE(memberPrice, p.MemberPrice),
      Score = COALESCE(score, p.Score), Description = COALESCE(description, p.Description), PackingList = COALESCE(packingList, p.PackingList),
      AfterService = COALESCE(afterService, p.AfterService), Storage = COALESCE(storage, p.Storage), AarnNum = COALESCE(aarnNum, p.AarnNum),
      IsForSale = COALESCE(isForSale, p.IsForSale), IsBuyLimited = COALESCE(isBuyLimited, p.IsBuyLimited), IsPackaged = COALESCE(isPackaged, p.IsPackaged),
      PackageInfo = COALESCE(packageInfo, p.PackageInfo), UpdateTime = v_at, Status = COALESCE(status, p.Status), IsVirtual = COALESCE(isVirtual, p.IsVirtual),
      CanReview = COALESCE(canReview, p.CanReview), IsDiscount = COALESCE(isDiscount, p.IsDiscount), Spec = COALESCE(spec, p.Spec),
      SpecDesc = COALESCE(specDesc, p.SpecDesc), Properties = COALESCE(properties, p.Properties), Title = COALESCE(title, p.Title),
      MetaKeywords = COALESCE(metaKeywords, p.MetaKeywords), MetaDescription = COALESCE(metaDescription, p.MetaDescription),
      Keyword = COALESCE(keyword, p.Keyword), SupplierID = COALESCE(supplierID, p.SupplierID), UseScore = COALESCE(useScore, p.UseScore),
      P1 = COALESCE(p1, p.P1), P2 = COALESCE(p2, p.P2), P3 = COALESCE(p3, p.P3), P4 = COALESCE(p4, p.P4), P5 = COALESCE(p5, p.P5),
      P6 = COALESCE(p6, p.P6), P7 = COALESCE(p7, p.P7), P8 = COALESCE(p8, p.P8), P9 = COALESCE(p9, p.P9), P10 = COALESCE(p10, p.P10),
      IsDlvUnit = COALESCE(isDlvUnit, p.IsDlvUnit), DlvUnit = COALESCE(dlvUnit, p.DlvUnit), IsOfferInvoice = COALESCE(isOfferInvoice, p.IsOfferInvoice),
      IsNeedStorage = COALESCE(isNeedStorage, p.IsNeedStorage), ImgFolder = imgfolder
    WHERE p.ProductID = ProductID;
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
  PERFORM xp_pdt_setgoods(ProductID, gids, gprices, gstocks, gcodes, props, propsDesc, propsname);
  PERFORM xp_pdt_setpics(ProductID, addPic1, addPic2, addPic3, addPic4, addPic5, addPic6, addPos, delPic, updatePic, updatePos);
  PERFORM xp_pdt_setrelates(ProductID, addFit, delFit, addRlt, delRlt);
  UPDATE Category c SET ProductNum = (SELECT count(*) FROM Product p WHERE p.CategoryID = c.CategoryID AND COALESCE(p.IsDel, 0) = 0)
    WHERE c.CategoryID IN (v_oldcat, v_catid);
  errorFlag := 0; errorMsg := '修改成功';
END $$;
GO
-- Product questions, a page of them (front: a product's shown questions; back office: searched).
-- searchType 1: keyword in the question, 2: in the reply; status 0 not replied, 1 replied (-1 any);
-- ishide 0/1 (-1 any); sorttype: a column to order by (AddTime by default), newest first.
CREATE OR REPLACE FUNCTION XpProc_PdtAsk_Get(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL, INOUT totalpage integer DEFAULT NULL, pageNo integer DEFAULT NULL, PageSize integer DEFAULT NULL,
  searchType integer DEFAULT NULL, keyword varchar DEFAULT NULL, status integer DEFAULT NULL, ishide integer DEFAULT NULL,
  productname varchar DEFAULT NULL, productid integer DEFAULT NULL, memberid integer DEFAULT NULL, membername varchar DEFAULT NULL,
  startaddtime varchar DEFAULT NULL, endaddtime varchar DEFAULT NULL, startreplytime varchar DEFAULT NULL, endreplytime varchar DEFAULT NULL,
  supplierid integer DEFAULT NULL, isbackground boolean DEFAULT NULL, sorttype varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE q text; r record; ord text;
BEGIN
  errorFlag := 0; errorMsg := '';
  q := 'SELECT a.*, p.ProductName, p.ProductNo, p.ThumbnailImg FROM ProductAsk a LEFT JOIN Product p ON p.ProductID = a.ProductID WHERE true';
  IF NOT COALESCE(isbackground, false) THEN q := q || ' AND NOT COALESCE(a.IsHide::int, 0) = 1'; END IF;
  IF COALESCE(productid, 0) > 0 THEN q := q || ' AND a.ProductID = ' || productid; END IF;
  IF COALESCE(memberid, 0) > 0 THEN q := q || ' AND a.MemberID = ' || memberid; END IF;
  IF COALESCE(supplierid, 0) > 0 THEN q := q || ' AND a.SupplierID = ' || supplierid; END IF;
  IF COALESCE(btrim(keyword), '') <> '' THEN
    q := q || format(CASE searchType WHEN 2 THEN ' AND a.Reply LIKE %L' ELSE ' AND a.Body LIKE %L' END, '%' || btrim(keyword) || '%');
  END IF;
  IF status IN (0, 1) THEN q := q || ' AND COALESCE(a.Status, 0) = ' || status; END IF;
  IF ishide IN (0, 1) THEN q := q || ' AND COALESCE(a.IsHide::int, 0) = ' || ishide; END IF;
  IF COALESCE(btrim(productname), '') <> '' THEN q := q || format(' AND p.ProductName LIKE %L', '%' || btrim(productname) || '%'); END IF;
  IF COALESCE(btrim(membername), '') <> '' THEN q := q || format(' AND a.MemberName LIKE %L', '%' || btrim(membername) || '%'); END IF;
  IF startaddtime ~ '^[0-9]{4}-' THEN q := q || format(' AND a.AddTime >= %L::timestamp', startaddtime); END IF;
  IF endaddtime ~ '^[0-9]{4}-' THEN q := q || format(' AND a.AddTime < %L::timestamp + interval %L', endaddtime, '1 day'); END IF;
  IF startreplytime ~ '^[0-9]{4}-' THEN q := q || format(' AND a.ReplyTime >= %L::timestamp', startreplytime); END IF;
  IF endreplytime ~ '^[0-9]{4}-' THEN q := q || format(' AND a.ReplyTime < %L::timestamp + interval %L', endreplytime, '1 day'); END IF;
  ord := CASE WHEN sorttype ~* '^[a-z]+( (asc|desc))?$' AND lower(split_part(sorttype, ' ', 1)) IN ('addtime', 'replytime', 'productaskid', 'yesnum', 'notnum', 'status')
    THEN sorttype ELSE 'AddTime DESC' END;
  IF ord !~* ' (asc|desc)$' THEN ord := ord || ' DESC'; END IF;
  r := xp_pageopen(q, ord || ', ProductAskID DESC', PageSize, pageNo);
  totalcount := r.total; _rs := r.rs;
  totalpage := (totalcount + GREATEST(COALESCE(PageSize, 20), 1) - 1) / GREATEST(COALESCE(PageSize, 20), 1);
END $$;
GO
-- One product question with its product.
CREATE OR REPLACE FUNCTION XpProc_PdtAsk_Select(aid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR SELECT a.*, p.ProductName, p.ProductNo, p.ThumbnailImg FROM ProductAsk a LEFT JOIN Product p ON p.ProductID = a.ProductID
    WHERE a.ProductAskID = XpProc_PdtAsk_Select.aid;
END $$;
GO
-- Replies to a product question (reply, status, hidden), or only shows/hides it (isonlychangehide:
-- ishide given, else hidden turned over).
CREATE OR REPLACE FUNCTION XpProc_PdtAsk_Update(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, paid integer DEFAULT NULL,
  operatorid integer DEFAULT NULL, realName varchar DEFAULT NULL, reply varchar DEFAULT NULL, status integer DEFAULT NULL, ishide boolean DEFAULT NULL,
  isonlychangehide boolean DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorflag := 1;
  IF COALESCE(isonlychangehide, false) THEN
    UPDATE ProductAsk a SET IsHide = COALESCE(ishide, NOT COALESCE(a.IsHide, false)) WHERE a.ProductAskID = paid;
  ELSE
    UPDATE ProductAsk a SET Reply = COALESCE(reply, a.Reply), ReplyTime = CASE WHEN reply IS NOT NULL THEN now() ELSE a.ReplyTime END,
      AdminName = COALESCE(realName, a.AdminName), Status = COALESCE(status, CASE WHEN COALESCE(reply, '') <> '' THEN 1 ELSE a.Status END),
      IsHide = COALESCE(ishide, a.IsHide) WHERE a.ProductAskID = paid;
  END IF;
  IF NOT FOUND THEN errormsg := '咨询不存在'; RETURN; END IF;
  errorflag := 0; errormsg := '操作成功';
END $$;
GO
-- The products to export (ProductDB.ExportPdtsGet, 012 Product.aspx.cs export): those of pids, or
-- else those matching the search (xp_pdt_where), with the columns the export reads.
CREATE OR REPLACE FUNCTION XpProc_PdtExport_Get(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  pids varchar DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  catIDs varchar DEFAULT NULL,
  brandIDs varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  isDel integer DEFAULT NULL,
  isForSale integer DEFAULT NULL,
  searchType integer DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  lowprice varchar DEFAULT NULL,
  highprice varchar DEFAULT NULL,
  lowstorage varchar DEFAULT NULL,
  highstorage varchar DEFAULT NULL,
  startTime varchar DEFAULT NULL,
  endTime varchar DEFAULT NULL,
  tag varchar DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE w text;
BEGIN
  IF EXISTS (SELECT 1 FROM unnest(xp_splitint(pids)) x WHERE x > 0) THEN
    w := xp_pdt_where(NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, pids);
  ELSE
    w := xp_pdt_where(keyword, catIDs, brandIDs, status, isDel, isForSale, searchType, NULL, supplierid, lowprice, highprice,
      lowstorage, highstorage, startTime, endTime, tag, NULL);
  END IF;
  OPEN _rs FOR EXECUTE 'SELECT p.ProductID, p.ProductName, p.ProductNo, p.CategoryID, p.BrandID, p.BrandName, p.Weight, p.Unit,
      p.MarketPrice, p.MemberPrice, p.Storage, p.Score, p.IsForSale, p.Status FROM Product p WHERE ' || w || ' ORDER BY p.Sort DESC, p.ProductID DESC';
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- Products on sale for the Baidu open feed, a page of them (numbered from 0, as SiteMap.aspx lists them), with their review count and mark.
CREATE OR REPLACE FUNCTION XpProc_PdtForBaiduOpen_Get(INOUT totalpage integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL, pageSize integer DEFAULT NULL, pageNo integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE r record; n integer := GREATEST(COALESCE(pageSize, 100), 1);
BEGIN
  errorFlag := 0; errorMsg := '';
  r := xp_pageopen('SELECT p.ProductID, p.ProductName, p.CategoryID, p.BrandName, p.MemberPrice, p.ThumbnailImg AS Image, p.ImgFolder, f_getstorage(p.ProductID) AS Storage,
      (SELECT count(*) FROM ProductReview v WHERE v.ProductID = p.ProductID) AS Reviews,
      COALESCE((SELECT round(avg(v.Score)::numeric, 1) FROM ProductReview v WHERE v.ProductID = p.ProductID), 5) AS Pingfen
    FROM Product p WHERE p.IsForSale = 1 AND p.Status = 1 AND p.IsDel = 0', 'ProductID', n, pageNo + 1);
  totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- the picture files of products (Product.aspx.cs:185 deletes them): column 0 the folder, then the six file names
CREATE OR REPLACE FUNCTION XpProc_PdtImg_Get(INOUT errorFlag integer DEFAULT NULL, pdtIDs varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  errorFlag := 0;
  OPEN _rs FOR SELECT p.ImgFolder AS imgfolder, i.img1, i.img2, i.img3, i.img4, i.img5, i.img6
    FROM PdtImg i JOIN Product p ON p.ProductID = i.pid WHERE i.pid = ANY (xp_splitint($2)) ORDER BY i.pid, i.Pos;
  SELECT count(*) INTO errorFlag FROM PdtImg i WHERE i.pid = ANY (xp_splitint($2));
END $$;
GO
-- Limited-time offers running now (019 Modules/BuyLimited.ascx through 018 BuyLimitDB.GetLimitTimePdts):
-- the top newest of category cid and its sub-categories (0 = all), stock left, product on sale.
CREATE OR REPLACE FUNCTION XpProc_PdtLimitTime_Get(cid integer DEFAULT NULL,
  top integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_no text := CASE WHEN COALESCE(cid, 0) > 0 THEN f_GetCategoryNo(cid)::text END;
BEGIN
  OPEN _rs FOR SELECT b.*, f_GetCategoryNo(b.CategoryID) AS CategoryNo, p.ProductName, p.ProductNo, p.ThumbnailImg, p.ProductImg, p.ImgFolder,
      p.MarketPrice, p.MemberPrice, p.ShortDesc, p.SaleNum
    FROM BuyLimit b JOIN Product p ON p.ProductID = b.ProductID
    WHERE localtimestamp BETWEEN b.StartTime AND b.EndTime AND b.Quantity > 0 AND p.Status > -1 AND COALESCE(p.IsDel::int, 0) = 0
      AND (v_no IS NULL OR b.CategoryID = cid OR f_GetCategoryNo(b.CategoryID)::text LIKE v_no || '%')
    ORDER BY b.BuyLimitID DESC
    LIMIT CASE WHEN COALESCE(top, 0) > 0 THEN top END;
END $$;
GO
-- The limited-time offers, a page at a time (018 BuyLimitDB.GetBuyLimitedTable): running or coming
-- offers of category cid (id; '' or 0 = all), sort = a T-SQL ORDER BY text or ''; outputs the page
-- count and total; errorFlag 1 when there is none.
CREATE OR REPLACE FUNCTION XpProc_PdtLimitTime_PageList_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  cid varchar DEFAULT NULL,
  sort varchar DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_cid integer := CASE WHEN btrim(COALESCE(cid, '')) ~ '^[0-9]+$' THEN btrim(cid)::integer ELSE 0 END;
  v_no text; n integer := GREATEST(COALESCE(pagesize, 20), 1); pg integer := GREATEST(COALESCE(pageno, 1), 1);
  s text := btrim(COALESCE(sort, '')); q text;
BEGIN
  IF v_cid > 0 THEN v_no := f_GetCategoryNo(v_cid)::text; END IF;
  IF s = '' THEN s := 'ORDER BY StartTime, BuyLimitID DESC';
  ELSIF s !~* '^order\s+by' THEN s := 'ORDER BY ' || s; END IF;
  q := format('SELECT b.*, f_GetCategoryNo(b.CategoryID) AS CategoryNo, p.ProductName, p.ProductNo, p.ThumbnailImg, p.ProductImg, p.ImgFolder,
      p.MarketPrice, p.MemberPrice, p.ShortDesc, p.SaleNum
    FROM BuyLimit b JOIN Product p ON p.ProductID = b.ProductID
    WHERE b.EndTime >= localtimestamp AND b.Quantity > 0 AND p.Status > -1 AND COALESCE(p.IsDel::int, 0) = 0
      AND (%L IS NULL OR b.CategoryID = %s OR f_GetCategoryNo(b.CategoryID)::text LIKE %L || ''%%'')', v_no, v_cid, v_no);
  EXECUTE 'SELECT count(*) FROM (' || q || ') x' INTO totalcount;
  totalpage := CEIL(totalcount::numeric / n)::integer;
  errorflag := CASE WHEN totalcount = 0 THEN 1 ELSE 0 END;
  errormsg := CASE WHEN totalcount = 0 THEN '没有抢购商品' ELSE '' END;
  OPEN _rs FOR EXECUTE 'SELECT * FROM (' || q || ') x ' || s || ' LIMIT ' || n || ' OFFSET ' || ((pg - 1) * n);
END $$;
COMMENT ON FUNCTION XpProc_PdtLimitTime_PageList_Get IS 'tsql: sort';
GO
-- A page of the back office's product list (ProductDB.SearchProducts; 012 Product.aspx.cs turns the
-- rows into JSON): the products matching xp_pdt_where, with CategoryName and the goods' storage
-- (GoodsStorage), ordered by sortType (a Product column, optionally followed by asc/desc; sort or
-- empty: Sort, newest first); totalcount = how many match.
CREATE OR REPLACE FUNCTION XpProc_PdtList_Get(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  catIDs varchar DEFAULT NULL,
  brandIDs varchar DEFAULT NULL,
  pageNo integer DEFAULT NULL,
  PageSize integer DEFAULT NULL,
  status integer DEFAULT NULL,
  isDel integer DEFAULT NULL,
  isForSale integer DEFAULT NULL,
  searchType integer DEFAULT NULL,
  ispackaged boolean DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  sortType varchar DEFAULT NULL,
  lowprice varchar DEFAULT NULL,
  highprice varchar DEFAULT NULL,
  lowstorage varchar DEFAULT NULL,
  highstorage varchar DEFAULT NULL,
  startTime varchar DEFAULT NULL,
  endTime varchar DEFAULT NULL,
  tag varchar DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE w text; o text := 'p.Sort DESC, p.ProductID DESC'; m text[]; n integer := GREATEST(COALESCE(PageSize, 15), 1);
  pg integer := GREATEST(COALESCE(pageNo, 1), 1);
BEGIN
  w := xp_pdt_where(keyword, catIDs, brandIDs, status, isDel, isForSale, searchType, ispackaged, supplierid, lowprice, highprice,
    lowstorage, highstorage, startTime, endTime, tag, NULL);
  m := regexp_match(btrim(COALESCE(sortType, '')), '^([A-Za-z_][A-Za-z0-9_]*)(\s+(asc|desc))?$', 'i');
  IF m IS NOT NULL AND lower(m[1]) <> 'sort' AND EXISTS (SELECT 1 FROM xp_tabcols('product') c WHERE c.colname = lower(m[1])) THEN
    o := format('p.%I %s, p.ProductID DESC', lower(m[1]), COALESCE(upper(m[3]), 'DESC'));
  END IF;
  EXECUTE 'SELECT count(*) FROM Product p WHERE ' || w INTO totalcount;
  OPEN _rs FOR EXECUTE 'SELECT p.*, COALESCE(c.Name, '''') AS CategoryName,
      (SELECT COALESCE(SUM(g.Storage), 0) FROM Goods g WHERE g.ProductID = p.ProductID)::integer AS GoodsStorage
    FROM Product p LEFT JOIN Category c ON c.CategoryID = p.CategoryID WHERE ' || w || ' ORDER BY ' || o
    || format(' LIMIT %s OFFSET %s', n, (pg - 1) * n);
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- storefront product list (List.aspx.cs:160, BrandList.aspx.cs:244): Tables[0] the category, [1] the page of products, [2] brands,
-- [3] the category type's properties (JSON, first column), [4] top sales, [5] recently viewed, [6] most viewed, [7] newest.
-- keysql and p are the caller's T-SQL conditions (p starts with 'and'), sort its T-SQL ORDER BY over Product (alias p)
DO $do$ BEGIN EXECUTE format($f$
CREATE OR REPLACE FUNCTION XpProc_PdtList_Search(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, INOUT %1$I varchar DEFAULT NULL,
  keyword varchar DEFAULT NULL, keysql varchar DEFAULT NULL, cid varchar DEFAULT NULL, subcat varchar DEFAULT NULL, bid varchar DEFAULT NULL,
  lowprice numeric DEFAULT NULL, highprice numeric DEFAULT NULL, p varchar DEFAULT NULL, tagid integer DEFAULT NULL, sort varchar DEFAULT NULL,
  supplierid integer DEFAULT NULL, recent varchar DEFAULT NULL, pagesize integer DEFAULT NULL, pageno integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor,
  OUT _rs7 refcursor, OUT _rs8 refcursor)
LANGUAGE plpgsql AS $body$
#variable_conflict use_column
DECLARE w text := 'p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0'; c text; v_cat integer := 0; v_no varchar;
  v_type integer; s text := btrim(COALESCE($15, '')); n integer := GREATEST(COALESCE($18, 20), 1); pg integer := GREATEST(COALESCE($19, 1), 1);
BEGIN
  errorflag := 0; errormsg := '';
  IF $8 ~ '^[0-9]+$' THEN v_cat := $8::integer; END IF;
  IF v_cat > 0 THEN
    SELECT c2.CategoryNo::text, c2.TypeID INTO v_no, v_type FROM Category c2 WHERE c2.CategoryID = v_cat;
    IF v_no IS NULL THEN
      errorflag := 1; errormsg := '分类不存在';
    ELSE
      -- subcat 1: this category only; else the category and the categories under it
      IF $9 = '1' THEN w := w || format(' AND p.CategoryID = %%s', v_cat);
      ELSE w := w || format(' AND p.CategoryNo::text LIKE %%L', v_no || '%%'); END IF;
      SELECT string_agg(c2.Name, ' > ' ORDER BY length(c2.CategoryNo::text)) INTO $5 FROM Category c2 WHERE v_no LIKE c2.CategoryNo::text || '%%';
    END IF;
  END IF;
  c := w;  -- the category part alone, for the side lists
  IF $10 ~ '^[0-9]+$' AND $10::integer > 0 THEN w := w || format(' AND p.BrandID = %%s', $10::integer); END IF;
  IF COALESCE($6, '') <> '' THEN w := w || format(' AND (p.ProductName ILIKE %%L OR p.Keyword ILIKE %%L OR p.ProductNo ILIKE %%L)', '%%' || $6 || '%%', '%%' || $6 || '%%', '%%' || $6 || '%%'); END IF;
  IF btrim(COALESCE($7, '')) <> '' THEN w := w || ' AND (' || $7 || ')'; END IF;
  IF btrim(COALESCE($13, '')) <> '' THEN
    w := w || ' ' || CASE WHEN btrim($13) ~* '^and\M' THEN btrim($13) ELSE 'AND (' || $13 || ')' END;
  END IF;
  IF COALESCE($11, 0) > 0 THEN w := w || format(' AND p.MemberPrice >= %%s', $11); END IF;
  IF COALESCE($12, 0) > 0 THEN w := w || format(' AND p.MemberPrice <= %%s', $12); END IF;
  IF COALESCE($14, 0) > 0 THEN w := w || format(' AND EXISTS (SELECT 1 FROM PdtTag t WHERE t.ProductID = p.ProductID AND t.TagID = %%s)', $14); END IF;
  IF COALESCE($16, -1) >= 0 THEN w := w || format(' AND COALESCE(p.SupplierID, 0) = %%s', $16); END IF;
  IF s = '' THEN s := 'ORDER BY p.Sort DESC, p.ProductID DESC'; ELSIF s !~* '^order\s+by' THEN s := 'ORDER BY ' || s; END IF;
  EXECUTE 'SELECT count(*) FROM Product p WHERE ' || w INTO totalcount;
  totalpage := (totalcount + n - 1) / n;
  IF v_cat > 0 THEN
    OPEN _rs1 FOR SELECT c2.* FROM Category c2 WHERE c2.CategoryID = v_cat;
  ELSE
    OPEN _rs1 FOR SELECT 0 AS CategoryID, ''::varchar AS Name, 0::numeric AS CategoryNo, 0::numeric AS ParentNo, ''::text AS ProductAd;
  END IF;
  OPEN _rs2 FOR EXECUTE 'SELECT p.* FROM Product p WHERE ' || w || ' ' || s || ' LIMIT ' || n || ' OFFSET ' || ((pg - 1) * n);
  OPEN _rs3 FOR EXECUTE 'SELECT b.BrandID, b.BrandName, count(*) AS Num FROM Product p JOIN Brand b ON b.BrandID = p.BrandID WHERE ' || c
    || ' GROUP BY b.BrandID, b.BrandName ORDER BY b.BrandName';
  OPEN _rs4 FOR SELECT t.Props FROM PdtType t WHERE t.TypeID = v_type;
  OPEN _rs5 FOR EXECUTE 'SELECT p.ProductID, p.ProductName, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder, p.SaleNum FROM Product p WHERE '
    || c || ' ORDER BY p.SaleNum DESC, p.ProductID DESC LIMIT 10';
  OPEN _rs6 FOR SELECT p2.ProductID, p2.ProductName, p2.MemberPrice, p2.MarketPrice, p2.ThumbnailImg, p2.ImgFolder
    FROM Product p2 JOIN unnest(xp_splitint($17)) WITH ORDINALITY AS r(id, k) ON r.id = p2.ProductID WHERE COALESCE(p2.IsDel, 0) = 0 ORDER BY r.k LIMIT 10;
  OPEN _rs7 FOR EXECUTE 'SELECT p.ProductID, p.ProductName, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder, p.Hits FROM Product p WHERE '
    || c || ' ORDER BY p.Hits DESC, p.ProductID DESC LIMIT 10';
  OPEN _rs8 FOR EXECUTE 'SELECT p.ProductID, p.ProductName, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder, p.AddTime FROM Product p WHERE '
    || c || ' ORDER BY p.AddTime DESC, p.ProductID DESC LIMIT 10';
END $body$
$f$, 'position'); END $do$;
COMMENT ON FUNCTION XpProc_PdtList_Search IS 'tsql: keysql, p, sort';
GO
-- The promotion page promo-rid-page-sort (019 promotion.aspx through 018 PromotionDB.GetPromotionPdt):
-- 0 the rule (PmtRule), 1 a page of its goods (PmtGoodsList joined with Product, not deleted); sort is
-- '' or a T-SQL ORDER BY on PmtPrice. errorflag 1 when the rule has no products.
DROP FUNCTION IF EXISTS XpProc_PdtPromotion_PageList_Get(integer, integer, integer, varchar, integer, varchar, integer, integer);
CREATE OR REPLACE FUNCTION XpProc_PdtPromotion_PageList_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  ruleid integer DEFAULT NULL,
  sort varchar DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  OUT _rs refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE n integer := GREATEST(COALESCE(pagesize, 24), 1); pg integer := GREATEST(COALESCE(pageno, 1), 1);
  s text := btrim(COALESCE(sort, ''));
BEGIN
  IF s = '' THEN s := 'ORDER BY Sort DESC, PmtGoodsID';
  ELSIF s !~* '^order\s+by' THEN s := 'ORDER BY ' || s; END IF;
  SELECT count(*) INTO totalcount FROM PmtGoodsList l JOIN Product p ON p.ProductID = l.ProductID
    WHERE l.RuleID = ruleid AND COALESCE(p.IsDel::int, 0) = 0 AND p.Status > -1;
  totalpage := CEIL(totalcount::numeric / n)::integer;
  errorflag := CASE WHEN totalcount = 0 THEN 1 ELSE 0 END;
  errormsg := CASE WHEN totalcount = 0 THEN '该活动没有商品' ELSE '' END;
  OPEN _rs FOR SELECT r.* FROM PmtRule r WHERE r.RuleID = ruleid;
  OPEN _rs2 FOR EXECUTE 'SELECT * FROM (SELECT l.PmtGoodsID, l.RuleID, l.GoodsID, l.ProductID, l.PmtPrice, l.PmtNum, l.LimitNum, l.SaleNum, l.Sort,
      p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder, p.ShortDesc, p.BrandName
    FROM PmtGoodsList l JOIN Product p ON p.ProductID = l.ProductID
    WHERE l.RuleID = $1 AND COALESCE(p.IsDel::int, 0) = 0 AND p.Status > -1) x ' || s || ' LIMIT ' || n || ' OFFSET ' || ((pg - 1) * n)
    USING ruleid;
END $$;
COMMENT ON FUNCTION XpProc_PdtPromotion_PageList_Get IS 'tsql: sort';
GO
-- The products a visitor viewed lately (PdtDB.GetRecentViewPdt, 019 UserNewlyViewProducts.ascx):
-- recent is the cookie's comma separated product ids, latest first; in that order.
CREATE OR REPLACE FUNCTION XpProc_PdtRecentView_Get(recent varchar DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  OPEN _rs FOR
    SELECT p.ProductID, p.ProductName, p.ProductNo, p.ShortDesc, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.Img5,
      p.ImgFolder, p.SaleNum, p.Hits, p.CategoryID, p.BrandName, p.Score
    FROM unnest(xp_splitint(recent)) WITH ORDINALITY AS x(id, n) JOIN Product p ON p.ProductID = x.id
    WHERE COALESCE(p.IsDel, 0) = 0 AND p.Status = 1
    ORDER BY x.n;
END $$;
GO
-- product page (Show.aspx.cs:132-142): [0] the product unless it is in the recycle bin (IsDel), a row for each of its goods (GoodsID,
-- GoodsName, GoodsPrice), with its supplier, stock Balance, running limit-time price, review shares Hpd/Zpd/Cpd, [1] pictures,
-- [2] promotions running for it, [3] top sales of its category this month, [4] most viewed of its
-- category, [5] recently viewed (@recent), [6] fittings, [7] related products, [8] suits it is the master of, [9] the goods of those suits
CREATE OR REPLACE FUNCTION XpProc_PdtRelateInfo_Get(pid integer DEFAULT NULL, mid integer DEFAULT NULL, recent varchar DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor, OUT _rs6 refcursor,
  OUT _rs7 refcursor, OUT _rs8 refcursor, OUT _rs9 refcursor, OUT _rs10 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_no text; v_n integer;
BEGIN
  SELECT left(p.CategoryNo::text, GREATEST(length(p.CategoryNo::text) - 3, 1)) INTO v_no FROM Product p WHERE p.ProductID = $1;
  SELECT count(*) INTO v_n FROM ProductReview r WHERE r.ProductID = $1 AND r.Status = 1;
  OPEN _rs1 FOR SELECT p.*, COALESCE(s.SupplierName, '') AS SupplierName, COALESCE(s.Address, '') AS Address,
      CASE WHEN EXISTS (SELECT 1 FROM Goods g WHERE g.ProductID = p.ProductID) THEN f_getstorage(p.ProductID) ELSE p.Storage END AS Balance,
      g.GoodsID, g.GoodsName, g.MemberPrice AS GoodsPrice,
      CASE WHEN b.LimitPrice IS NULL THEN 0 ELSE 1 END AS IsPromotion, COALESCE(b.LimitPrice, -1) AS PmtPrice, b.EndTime AS PmtEndTime,
      CASE WHEN v_n = 0 THEN '100' ELSE round(100.0 * (SELECT count(*) FROM ProductReview r WHERE r.ProductID = $1 AND r.Status = 1 AND r.Score >= 4) / v_n)::text END AS Hpd,
      CASE WHEN v_n = 0 THEN '0' ELSE round(100.0 * (SELECT count(*) FROM ProductReview r WHERE r.ProductID = $1 AND r.Status = 1 AND r.Score = 3) / v_n)::text END AS Zpd,
      CASE WHEN v_n = 0 THEN '0' ELSE round(100.0 * (SELECT count(*) FROM ProductReview r WHERE r.ProductID = $1 AND r.Status = 1 AND r.Score <= 2) / v_n)::text END AS Cpd
    FROM Product p LEFT JOIN Supplier s ON s.SupplierID = p.SupplierID
      LEFT JOIN LATERAL (SELECT l.LimitPrice, l.EndTime FROM BuyLimit l WHERE l.ProductID = p.ProductID AND now() BETWEEN l.StartTime AND l.EndTime
        ORDER BY l.LimitPrice LIMIT 1) b ON true
      LEFT JOIN Goods g ON g.ProductID = p.ProductID
    WHERE p.ProductID = $1 AND COALESCE(p.IsDel, 0) = 0 ORDER BY g.GoodsID;
  OPEN _rs2 FOR SELECT i.ImgID, p.ImgFolder AS imgfolder, i.img1, i.img2, i.img3, i.img4, i.img5, i.img6
    FROM PdtImg i JOIN Product p ON p.ProductID = i.pid WHERE i.pid = $1 ORDER BY i.Pos, i.ImgID;
  OPEN _rs3 FOR SELECT r.RuleID, r.RuleName, r.PmtType, r.PmtTypeName, r.SubType, r.BeginTime, r.EndTime, r.RuleAD, l.PmtPrice, l.GoodsID
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID
    WHERE l.ProductID = $1 AND r.Status = 1 AND now() BETWEEN r.BeginTime AND r.EndTime ORDER BY r.RuleID;
  OPEN _rs4 FOR SELECT p.ProductID, p.ProductName, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder, sum(o.Quantity) AS Num
    FROM OrderProduct o JOIN Orders d ON d.OrderID = o.OrderID JOIN Product p ON p.ProductID = o.ProductID
    WHERE d.OrderTime >= now() - interval '1 month' AND d.Status >= 0 AND p.CategoryNo::text LIKE v_no || '%' AND p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0
    GROUP BY p.ProductID, p.ProductName, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder ORDER BY Num DESC LIMIT 10;
  OPEN _rs5 FOR SELECT p.ProductID, p.ProductName, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder, p.Hits FROM Product p
    WHERE p.CategoryNo::text LIKE v_no || '%' AND p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0 ORDER BY p.Hits DESC LIMIT 10;
  OPEN _rs6 FOR SELECT p.ProductID, p.ProductName, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM Product p JOIN unnest(xp_splitint($3)) WITH ORDINALITY AS x(id, k) ON x.id = p.ProductID WHERE COALESCE(p.IsDel, 0) = 0 ORDER BY x.k LIMIT 10;
  OPEN _rs7 FOR SELECT p.ProductID, p.ProductName, p.ProductNo, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM PdtRelate r JOIN Product p ON p.ProductID = r.RelateID WHERE r.ProductID = $1 AND r.RelateType = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0 ORDER BY p.ProductID;
  OPEN _rs8 FOR SELECT p.ProductID, p.ProductName, p.ProductNo, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM PdtRelate r JOIN Product p ON p.ProductID = r.RelateID WHERE r.ProductID = $1 AND r.RelateType = 2 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0 ORDER BY p.ProductID;
  OPEN _rs9 FOR SELECT s.* FROM Suit s WHERE EXISTS (SELECT 1 FROM SuitGoods g WHERE g.SuitID = s.SuitID AND g.ProductID = $1) ORDER BY s.SuitID;
  OPEN _rs10 FOR SELECT g.SuitID, g.ProductID, g.GoodsID, g.SuitPrice, g.SuitNum, g.Sort, g.IsMaster, g.Score, p.ProductName, p.MemberPrice, p.MarketPrice,
      p.ThumbnailImg, p.ImgFolder
    FROM SuitGoods g JOIN Product p ON p.ProductID = g.ProductID
    WHERE g.SuitID IN (SELECT g2.SuitID FROM SuitGoods g2 WHERE g2.ProductID = $1) ORDER BY g.SuitID, g.Sort;
END $$;
GO
-- Adds a review written in the back office for a product (ProductReviewDB.BatchAddPdtReview): shown
-- at once (Status 1), under the given member name and time; the product's review count follows.
-- errorFlag 1 for an unknown product.
CREATE OR REPLACE FUNCTION XpProc_PdtReview_BatchAdd(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  productID integer DEFAULT NULL,
  title varchar DEFAULT NULL,
  body text DEFAULT NULL,
  score integer DEFAULT NULL,
  addTime timestamp DEFAULT NULL,
  memberName varchar DEFAULT NULL,
  ip varchar DEFAULT NULL,
  operatorID integer DEFAULT NULL,
  operatorName varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_sid integer;
BEGIN
  SELECT p.SupplierID INTO v_sid FROM Product p WHERE p.ProductID = productID;
  IF NOT FOUND THEN errorFlag := 1; errorMsg := '商品不存在'; RETURN; END IF;
  INSERT INTO ProductReview (ProductID, MemberID, MemberName, Title, Body, Score, IP, ReviewType, Status, SupplierID, AddTime, Auditor,
      AuditorName, AuditTime, IsReply, YesNum, NotNum)
    VALUES (productID, 0, COALESCE(memberName, ''), COALESCE(title, ''), COALESCE(body, ''), COALESCE(score, 0), COALESCE(ip, ''), 1, 1,
      COALESCE(v_sid, 0), COALESCE(addTime, now()), COALESCE(operatorID, 0), COALESCE(operatorName, ''), now(), false, 0, 0);
  UPDATE Product p SET Reviews = (SELECT count(*) FROM ProductReview r WHERE r.ProductID = p.ProductID AND r.Status = 1) WHERE p.ProductID = productID;
  errorFlag := 0; errorMsg := '添加成功';
END $$;
GO
-- A page of product reviews (ProductReviewDB.GetPdtReveiwList; 012 ProductReview.aspx.cs, 019
-- ProductReview.aspx.cs): productID (0: all), score (NULL or 0: all), status (0 not audited, 1 shown,
-- 2 hidden, -1: all), memberID (NULL or 0: all), reviewType (0 or less: all); keyword searched by
-- searchType (1 title and text, 2 the member's name, 3 the product's name, else any of them);
-- AddTime startTime..endTime (days). Rows: the review with ProductName (isShowPName) and the member's
-- group name GroupName (isGetMemberGroupInfo), newest first; totalCount = how many match. The storefront's
-- call (isGetMemberGroupInfo true: 019 passes a sort code 2 as status and the viewer as memberID) lists the
-- shown reviews (Status 1) of every member.
CREATE OR REPLACE FUNCTION XpProc_PdtReviewList_Get(INOUT errorFlag integer DEFAULT NULL,
  INOUT totalCount integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  curPage integer DEFAULT NULL,
  pageSize integer DEFAULT NULL,
  productID integer DEFAULT NULL,
  score integer DEFAULT NULL,
  status integer DEFAULT NULL,
  memberID integer DEFAULT NULL,
  reviewType integer DEFAULT NULL,
  isGetMemberGroupInfo boolean DEFAULT NULL,
  isShowPName boolean DEFAULT NULL,
  searchType integer DEFAULT NULL,
  keyword varchar DEFAULT NULL,
  startTime varchar DEFAULT NULL,
  endTime varchar DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE n integer := GREATEST(COALESCE(pageSize, 20), 1); pg integer := GREATEST(COALESCE(curPage, 1), 1);
  k text := NULLIF(btrim(COALESCE(keyword, '')), ''); v_ids integer[]; v_st timestamp; v_et timestamp;
BEGIN
  BEGIN v_st := NULLIF(btrim(startTime), '')::timestamp; EXCEPTION WHEN others THEN v_st := NULL; END;
  BEGIN v_et := NULLIF(btrim(endTime), '')::timestamp + interval '1 day'; EXCEPTION WHEN others THEN v_et := NULL; END;
  k := '%' || k || '%';
  v_ids := ARRAY(SELECT r.ProductReviewID FROM ProductReview r LEFT JOIN Product p ON p.ProductID = r.ProductID
    WHERE (COALESCE(productID, 0) <= 0 OR r.ProductID = productID)
      AND (COALESCE(score, 0) <= 0 OR r.Score = score)
      AND (CASE WHEN COALESCE(isGetMemberGroupInfo, false) THEN r.Status = 1 ELSE COALESCE(status, -1) < 0 OR r.Status = status END)
      AND (COALESCE(isGetMemberGroupInfo, false) OR COALESCE(memberID, 0) <= 0 OR r.MemberID = memberID)
      AND (COALESCE(reviewType, 0) <= 0 OR r.ReviewType = reviewType)
      AND (v_st IS NULL OR r.AddTime >= v_st) AND (v_et IS NULL OR r.AddTime < v_et)
      AND (k IS NULL OR CASE COALESCE(searchType, 0)
        WHEN 1 THEN r.Title ILIKE k OR r.Body ILIKE k
        WHEN 2 THEN r.MemberName ILIKE k
        WHEN 3 THEN p.ProductName ILIKE k
        ELSE r.Title ILIKE k OR r.Body ILIKE k OR r.MemberName ILIKE k OR p.ProductName ILIKE k END)
    ORDER BY r.AddTime DESC, r.ProductReviewID DESC);
  totalCount := COALESCE(array_length(v_ids, 1), 0);
  OPEN _rs FOR
    SELECT r.*, CASE WHEN COALESCE(isShowPName, true) THEN COALESCE(p.ProductName, '') ELSE '' END AS ProductName,
      COALESCE(p.ImgFolder, '') AS ImgFolder, COALESCE(p.ThumbnailImg, '') AS ThumbnailImg,
      CASE WHEN COALESCE(isGetMemberGroupInfo, false) THEN COALESCE(g.GroupName, '') ELSE '' END AS GroupName
    FROM unnest(v_ids[(pg - 1) * n + 1 : pg * n]) WITH ORDINALITY AS x(id, o) JOIN ProductReview r ON r.ProductReviewID = x.id
    LEFT JOIN Product p ON p.ProductID = r.ProductID
    LEFT JOIN Member m ON m.MemberID = r.MemberID
    LEFT JOIN MemberGroup g ON g.MemberGroupID = m.GroupID
    ORDER BY x.o;
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- Products for a picker (PdtDB.SearchProducts; 016 get_product_for_floor): a page of the products
-- matching xp_pick_where (not deleted), each with its first goods (GoodsID); totalpage / totalcount.
CREATE OR REPLACE FUNCTION XpProc_PdtSearch_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  key varchar DEFAULT NULL,
  cid varchar DEFAULT NULL,
  subcat varchar DEFAULT NULL,
  bid varchar DEFAULT NULL,
  pids varchar DEFAULT NULL,
  productno varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  lowprice numeric DEFAULT NULL,
  highprice numeric DEFAULT NULL,
  lowstock integer DEFAULT NULL,
  highstock integer DEFAULT NULL,
  starttime varchar DEFAULT NULL,
  endtime varchar DEFAULT NULL,
  tag varchar DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE w text; n integer := GREATEST(COALESCE(pagesize, 15), 1); pg integer := GREATEST(COALESCE(pageno, 1), 1);
BEGIN
  w := xp_pick_where(key, cid, subcat, bid, pids, productno, status, 0, -1, lowprice, highprice, lowstock, highstock, starttime, endtime, tag, supplierid);
  EXECUTE 'SELECT count(*) FROM Product p WHERE ' || w INTO totalcount;
  totalpage := (totalcount + n - 1) / n;
  OPEN _rs FOR EXECUTE 'SELECT p.*, COALESCE((SELECT MIN(g.GoodsID) FROM Goods g WHERE g.ProductID = p.ProductID), 0) AS GoodsID
    FROM Product p WHERE ' || w || format(' ORDER BY p.Sort DESC, p.ProductID DESC LIMIT %s OFFSET %s', n, (pg - 1) * n);
  errorflag := 0; errormsg := '';
END $$;
GO
-- Products for a promotion rule's picker (012 get_product_for_pmtrule.ashx): as XpProc_PdtSearch_Get,
-- each with the single-product promotion (RuleID, RuleName; 0 and '' when none) whose goods list holds
-- it and whose time overlaps pbegintime..pendtime.
CREATE OR REPLACE FUNCTION XpProc_PdtSearchForRule_Get(INOUT totalpage integer DEFAULT NULL,
  INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  pbegintime varchar DEFAULT NULL,
  pendtime varchar DEFAULT NULL,
  key varchar DEFAULT NULL,
  cid varchar DEFAULT NULL,
  subcat varchar DEFAULT NULL,
  bid varchar DEFAULT NULL,
  pids varchar DEFAULT NULL,
  productno varchar DEFAULT NULL,
  status integer DEFAULT NULL,
  lowprice numeric DEFAULT NULL,
  highprice numeric DEFAULT NULL,
  lowstock integer DEFAULT NULL,
  highstock integer DEFAULT NULL,
  starttime varchar DEFAULT NULL,
  endtime varchar DEFAULT NULL,
  tag varchar DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL,
  supplierid integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE w text; n integer := GREATEST(COALESCE(pagesize, 15), 1); pg integer := GREATEST(COALESCE(pageno, 1), 1);
  v_bt timestamp; v_et timestamp;
BEGIN
  BEGIN v_bt := NULLIF(btrim(pbegintime), '')::timestamp; EXCEPTION WHEN others THEN v_bt := NULL; END;
  BEGIN v_et := NULLIF(btrim(pendtime), '')::timestamp; EXCEPTION WHEN others THEN v_et := NULL; END;
  w := xp_pick_where(key, cid, subcat, bid, pids, productno, status, 0, -1, lowprice, highprice, lowstock, highstock, starttime, endtime, tag,
    CASE WHEN COALESCE(supplierid, 0) > 0 THEN supplierid ELSE -1 END);
  EXECUTE 'SELECT count(*) FROM Product p WHERE ' || w INTO totalcount;
  totalpage := (totalcount + n - 1) / n;
  OPEN _rs FOR EXECUTE 'SELECT p.*, COALESCE((SELECT MIN(g.GoodsID) FROM Goods g WHERE g.ProductID = p.ProductID), 0) AS GoodsID,
      COALESCE(r.RuleID, 0) AS RuleID, COALESCE(r.RuleName, '''') AS RuleName
    FROM Product p LEFT JOIN LATERAL (SELECT pr.RuleID, pr.RuleName FROM PmtRule pr
      WHERE pr.Status >= 0 AND EXISTS (SELECT 1 FROM PmtGoodsList gl WHERE gl.RuleID = pr.RuleID AND gl.ProductID = p.ProductID)
        AND ($1 IS NULL OR pr.EndTime IS NULL OR pr.EndTime >= $1) AND ($2 IS NULL OR pr.BeginTime IS NULL OR pr.BeginTime <= $2)
      ORDER BY pr.RuleID DESC LIMIT 1) r ON true
    WHERE ' || w || format(' ORDER BY p.Sort DESC, p.ProductID DESC LIMIT %s OFFSET %s', n, (pg - 1) * n) USING v_bt, v_et;
  errorflag := 0; errormsg := '';
END $$;
GO
-- Sec-kill goods (goods of running PmtType 2 rules) of supplier sid (0 = every supplier): 019 Modules/MySeckill.ascx.cs:19.
CREATE OR REPLACE FUNCTION XpProc_PdtSecKill_Get(sid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  OPEN _rs FOR SELECT l.PmtGoodsID AS ID, l.RuleID, l.ProductID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.SaleNum,
      GREATEST(COALESCE(l.PmtNum, 0) - COALESCE(l.SaleNum, 0), 0) AS Balance, r.RuleName, r.RuleAD, r.BeginTime, r.EndTime,
      p.ProductName, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder, p.SupplierID
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID
    WHERE r.PmtType = '2' AND r.Status = 1 AND now() <= r.EndTime AND COALESCE(p.IsDel, 0) = 0 AND p.Status = 1
      AND (COALESCE($1, 0) <= 0 OR COALESCE(r.SupplierID, 0) = $1 OR p.SupplierID = $1)
    ORDER BY r.BeginTime, l.Sort, l.PmtGoodsID;
END $$;
GO
-- A page of sec-kill goods, running and coming (BuyLimitDB.cs:33).
CREATE OR REPLACE FUNCTION XpProc_PdtSecKill_PageList_Get(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, pagesize integer DEFAULT NULL, pageno integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE x record; n integer := GREATEST(COALESCE($5, 20), 1);
BEGIN
  errorflag := 0; errormsg := '';
  x := xp_pageopen('SELECT l.PmtGoodsID AS ID, l.RuleID, l.ProductID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.SaleNum, l.Sort,
      GREATEST(COALESCE(l.PmtNum, 0) - COALESCE(l.SaleNum, 0), 0) AS Balance, r.RuleName, r.RuleAD, r.BeginTime, r.EndTime,
      CASE WHEN now() < r.BeginTime THEN 1 ELSE 2 END AS SecKillStatus,
      p.ProductName, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID
    WHERE r.PmtType = ' || quote_literal('2') || ' AND r.Status = 1 AND now() <= r.EndTime AND COALESCE(p.IsDel, 0) = 0 AND p.Status = 1',
    'BeginTime, Sort, ID', n, $6);
  totalcount := x.total; totalpage := (x.total + n - 1) / n; _rs := x.rs;
END $$;
GO
-- Sets one status column (name: Status, IsForSale, ... a number column of Product) of product pid
-- to value (012 Actions.aspx.cs ChangeProductStatus / ChangeProductIsForSale) and logs it.
-- errorFlag 0 when changed, 1 otherwise.
CREATE OR REPLACE FUNCTION XpProc_PdtStatus_Update(INOUT errorFlag integer DEFAULT NULL,
  pid varchar DEFAULT NULL,
  name varchar DEFAULT NULL,
  value integer DEFAULT NULL,
  memberID integer DEFAULT NULL,
  memberName varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE n integer := 0; v_col text := lower(btrim(COALESCE(name, '')));
BEGIN
  errorFlag := 1;
  IF btrim(COALESCE(pid, '')) !~ '^[0-9]+$' OR value IS NULL
     OR NOT EXISTS (SELECT 1 FROM xp_tabcols('product') c WHERE c.colname = v_col AND c.coltype IN ('integer', 'smallint', 'tinyint')
       AND v_col NOT IN ('productid')) THEN
    RETURN;
  END IF;
  EXECUTE format('UPDATE Product SET %I = $1, UpdateTime = now() WHERE ProductID = $2', v_col) USING value, btrim(pid)::integer;
  GET DIAGNOSTICS n = ROW_COUNT;
  IF n > 0 THEN
    errorFlag := 0;
    PERFORM xp_adminlog(memberID, memberName, ip, '修改商品状态：商品 ' || btrim(pid) || ' ' || name || ' = ' || value);
  END IF;
END $$;
GO
-- Tags products (PdtTagDB.AddPdtTag, 012 ProductStatus.aspx.cs Save): pids, cids and sorts are comma
-- separated item by item (a missing category or sort takes the first one / 0); a product already
-- carrying the tag there gets the new sort. errorFlag 0, or 1 with a message for an unknown tag id.
CREATE OR REPLACE FUNCTION XpProc_PdtTag_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  tagid integer DEFAULT NULL,
  ishomeshow boolean DEFAULT NULL,
  pids varchar DEFAULT NULL,
  cids varchar DEFAULT NULL,
  sorts varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE ap text[] := xp_split(pids); ac text[] := xp_split(cids); s text[] := xp_split(sorts); i integer; v_pid integer; v_cid integer; v_sort integer;
BEGIN
  IF COALESCE(tagid, 0) <= 0 THEN errorFlag := 1; errorMsg := '请选择标签'; RETURN; END IF;
  FOR i IN 1 .. COALESCE(array_length(ap, 1), 0) LOOP
    CONTINUE WHEN btrim(COALESCE(ap[i], '')) !~ '^[0-9]+$';
    v_pid := btrim(ap[i])::integer;
    v_cid := COALESCE(NULLIF(btrim(COALESCE(ac[i], ac[1], '')), ''), '0')::integer;
    v_sort := COALESCE(NULLIF(btrim(COALESCE(s[i], '')), ''), '0')::integer;
    UPDATE PdtTag t SET Sort = v_sort WHERE t.ProductID = v_pid AND t.TagID = tagid AND t.IsHomeShow = COALESCE(ishomeshow, false)
      AND t.CategoryID = v_cid;
    IF NOT FOUND THEN
      INSERT INTO PdtTag (ProductID, TagID, IsHomeShow, CategoryID, Sort, IsPackaged)
        SELECT v_pid, tagid, COALESCE(ishomeshow, false), v_cid, v_sort, p.IsPackaged FROM Product p WHERE p.ProductID = v_pid;
    END IF;
  END LOOP;
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- The products carrying tag tagid (PdtDB.GetTagPdt: storefront tag boxes and floors): on sale, not
-- deleted; in the categories cids (comma separated ids: the tag rows set for them or the products
-- under them; none: all), only the home page's rows when ishomeshow; the first num by the tag's sort.
CREATE OR REPLACE FUNCTION XpProc_PdtTag_Get(cids varchar DEFAULT NULL,
  tagid integer DEFAULT NULL,
  num integer DEFAULT NULL,
  ishomeshow boolean DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_ids integer[] := ARRAY(SELECT x FROM unnest(xp_splitint(cids)) x WHERE x > 0); v_nos text[];
BEGIN
  v_nos := ARRAY(SELECT trunc(c.CategoryNo)::text || '%' FROM Category c WHERE c.CategoryID = ANY (v_ids));
  OPEN _rs FOR
    SELECT p.ProductID, p.ProductName, p.ProductNo, p.ShortDesc, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.Img5,
      p.ImgFolder, p.SaleNum, p.Hits, p.Storage, p.CategoryID, p.CategoryNo, p.BrandID, p.BrandName, p.Score, p.AddTime, p.Reviews,
      t.TagID, t.Sort, t.PdtTagID
    FROM (SELECT DISTINCT ON (t1.ProductID) t1.* FROM PdtTag t1 WHERE t1.TagID = tagid AND (NOT COALESCE(ishomeshow, false) OR t1.IsHomeShow)
          ORDER BY t1.ProductID, t1.Sort DESC) t
    JOIN Product p ON p.ProductID = t.ProductID
    WHERE p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0
      AND (COALESCE(array_length(v_ids, 1), 0) = 0 OR t.CategoryID = ANY (v_ids) OR p.CategoryNo::text LIKE ANY (v_nos))
    ORDER BY t.Sort DESC, p.ProductID DESC
    LIMIT GREATEST(COALESCE(num, 10), 1);
END $$;
GO
-- The best sellers of category cid and those under it (all when unknown or 0), the first num by
-- SaleNum (PdtDB.GetTopSalePdts, 019 TopSaleProduct.ascx); catname = the category's name.
CREATE OR REPLACE FUNCTION XpProc_PdtTopSale_Get(INOUT catname varchar DEFAULT NULL,
  cid integer DEFAULT NULL,
  num integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_no text;
BEGIN
  SELECT c.Name, trunc(c.CategoryNo)::text INTO catname, v_no FROM Category c WHERE c.CategoryID = cid;
  catname := COALESCE(catname, '');
  OPEN _rs FOR
    SELECT p.ProductID, p.ProductName, p.ProductNo, p.ShortDesc, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.Img5,
      p.ImgFolder, p.SaleNum, p.Hits, p.Storage, p.CategoryID, p.CategoryNo, p.BrandName, p.Score, p.Reviews
    FROM Product p
    WHERE p.Status = 1 AND p.IsForSale = 1 AND COALESCE(p.IsDel, 0) = 0 AND (v_no IS NULL OR p.CategoryNo::text LIKE v_no || '%')
    ORDER BY p.SaleNum DESC, p.Hits DESC, p.ProductID DESC
    LIMIT GREATEST(COALESCE(num, 10), 1);
END $$;
GO
-- Promotion goods for a side list (019 Modules/LeftNavPT.ascx.cs:32): rules of PmtType type (1 limit-time, 2 sec-kill, 3 group-buy), status 1 running,
-- 0 not begun, 2 ended, other any; the first top goods.
CREATE OR REPLACE FUNCTION XpProc_PmtGoods_Get(type integer DEFAULT NULL, top integer DEFAULT NULL, status integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  OPEN _rs FOR SELECT l.PmtGoodsID AS ID, l.RuleID, l.ProductID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.SaleNum,
      GREATEST(COALESCE(l.PmtNum, 0) - COALESCE(l.SaleNum, 0), 0) AS Balance, r.RuleName, r.BeginTime, r.EndTime,
      p.ProductName, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID
    WHERE r.PmtType = $1::text AND r.Status = 1 AND COALESCE(p.IsDel, 0) = 0 AND p.Status = 1
      AND (CASE COALESCE($3, -1) WHEN 1 THEN now() BETWEEN r.BeginTime AND r.EndTime WHEN 0 THEN now() < r.BeginTime WHEN 2 THEN now() > r.EndTime ELSE true END)
    ORDER BY l.Sort, r.BeginTime, l.PmtGoodsID LIMIT GREATEST(COALESCE($2, 10), 1);
END $$;
GO
-- The goods of a rule (012 pmtgoods_tg_list.aspx.cs:45), all of them.
CREATE OR REPLACE FUNCTION XpProc_PmtGoodsRelateInfo_Get(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL, INOUT errorflag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL, ruleid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorflag := 0; errorMsg := '';
  SELECT count(*)::integer INTO totalcount FROM PmtGoodsList l WHERE l.RuleID = $5;
  totalpage := CASE WHEN totalcount > 0 THEN 1 ELSE 0 END;
  OPEN _rs FOR SELECT l.PmtGoodsID AS ID, l.RuleID, l.ProductID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.Sort, l.SaleNum,
      GREATEST(COALESCE(l.PmtNum, 0) - COALESCE(l.SaleNum, 0), 0) AS Balance, p.ProductName, p.ProductNo, p.MemberPrice, p.MarketPrice, p.ThumbnailImg,
      p.ImgFolder, g.GoodsName, g.GoodsNo, r.RuleName, r.BeginTime, r.EndTime
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID LEFT JOIN Goods g ON g.GoodsID = l.GoodsID
    WHERE l.RuleID = $5 ORDER BY l.Sort, l.PmtGoodsID;
END $$;
GO
-- A promotion campaign (012 PmtList.aspx.cs:126); the caller tests the rows added.
CREATE OR REPLACE FUNCTION XpProc_PmtList_Insert(PmtName varchar DEFAULT NULL, BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL,
  Description varchar DEFAULT NULL, AddUser integer DEFAULT NULL, AddUserName varchar DEFAULT NULL, Status integer DEFAULT NULL, SupplierID integer DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  INSERT INTO PmtList (PmtName, BeginTime, EndTime, Description, AddUser, AddUserName, AddTime, Status, SupplierID)
    VALUES (COALESCE($1, ''), $2, $3, COALESCE($4, ''), COALESCE($5, 0), COALESCE($6, ''), now(), COALESCE($7, 1), COALESCE($8, 0));
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- A promotion campaign changed (012 PmtList.aspx.cs:117); the caller tests the rows changed.
CREATE OR REPLACE FUNCTION XpProc_PmtList_Update(PmtID integer DEFAULT NULL, PmtName varchar DEFAULT NULL, BeginTime timestamp DEFAULT NULL,
  EndTime timestamp DEFAULT NULL, Description varchar DEFAULT NULL, UpdateUser integer DEFAULT NULL, UpdateUserName varchar DEFAULT NULL,
  UpdateTime timestamp DEFAULT NULL, Status integer DEFAULT NULL, SupplierID integer DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  UPDATE PmtList t SET PmtName = COALESCE($2, t.PmtName), BeginTime = COALESCE($3, t.BeginTime), EndTime = COALESCE($4, t.EndTime),
      Description = COALESCE($5, t.Description), UpdateUser = $6, UpdateUserName = $7, UpdateTime = COALESCE($8, now()), Status = COALESCE($9, t.Status),
      SupplierID = COALESCE($10, t.SupplierID)
    WHERE t.PmtID = $1;
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- A coupon-issuing rule (012 CouponPmtAdd_Step2.aspx.cs:267): register / goods (pids) / order amount (MinValue-MaxValue) gives coupons cids.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_CouponIssue_Insert(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, RuleName varchar DEFAULT NULL,
  PmtID integer DEFAULT NULL, PmtType varchar DEFAULT NULL, PmtTypeName varchar DEFAULT NULL, BasicType varchar DEFAULT NULL, SubType varchar DEFAULT NULL,
  BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL, MinValue numeric DEFAULT NULL, MaxValue numeric DEFAULT NULL, GroupIDs varchar DEFAULT NULL,
  AddUser integer DEFAULT NULL, AddUserName varchar DEFAULT NULL, Status integer DEFAULT NULL, Remark varchar DEFAULT NULL, SupplierID integer DEFAULT NULL,
  pids varchar DEFAULT NULL, cids varchar DEFAULT NULL, nums varchar DEFAULT NULL, validitys varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_id integer;
BEGIN
  errorflag := 1; errormsg := '';
  IF btrim(COALESCE($3, '')) = '' THEN errormsg := '规则名称不能为空'; RETURN; END IF;
  IF $9 IS NULL OR $10 IS NULL OR $10 <= $9 THEN errormsg := '结束时间必须晚于开始时间'; RETURN; END IF;
  IF COALESCE(array_length(xp_splitint($20), 1), 0) = 0 THEN errormsg := '请选择优惠券'; RETURN; END IF;
  INSERT INTO PmtRule (RuleName, PmtID, PmtType, PmtTypeName, BasicType, SubType, BeginTime, EndTime, MinValue, MaxValue, GroupIDs, AddUser, AddUserName, AddTime,
      Status, Remark, SupplierID, CanUseCoupon, IsHomeShow, Discount, LessMoney, IsAutoAdded)
    VALUES (btrim($3), COALESCE($4, 0), COALESCE($5, ''), COALESCE($6, ''), COALESCE($7, ''), COALESCE($8, ''), $9, $10, COALESCE($11, 0), COALESCE($12, 0),
      COALESCE($13, ''), COALESCE($14, 0), COALESCE($15, ''), now(), COALESCE($16, 1), COALESCE($17, ''), COALESCE($18, 0), true, false, 0, 0, 0)
    RETURNING RuleID INTO v_id;
  PERFORM xp_pmtcoupon_save(v_id, $19, $20, $21, $22);
  errorflag := 0; errormsg := '添加成功';
END $$;
GO
-- A coupon-issuing rule for editing (012 CouponPmtAdd_Step2.aspx.cs:66): Tables[0] the rule, Tables[1] its coupons (with Num, Validity);
-- pids, cids its goods and its coupons.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_CouponIssue_RelatedInfo_Get(INOUT pids varchar DEFAULT NULL, INOUT cids varchar DEFAULT NULL, ruleid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  SELECT COALESCE(string_agg(l.ProductID::text, ',' ORDER BY l.Sort, l.PmtGoodsID), '') INTO pids FROM PmtGoodsList l WHERE l.RuleID = $3;
  SELECT COALESCE(string_agg(l.CouponID::text, ',' ORDER BY l.ID), '') INTO cids FROM PmtCouponList l WHERE l.RuleID = $3;
  OPEN _rs1 FOR SELECT r.* FROM PmtRule r WHERE r.RuleID = $3;
  OPEN _rs2 FOR SELECT c.*, l.Num, l.Validity FROM PmtCouponList l JOIN Coupon c ON c.CouponID = l.CouponID WHERE l.RuleID = $3 ORDER BY l.ID;
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_PmtRule_CouponIssue_Update(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, RuleID integer DEFAULT NULL,
  RuleName varchar DEFAULT NULL, PmtID integer DEFAULT NULL, PmtType varchar DEFAULT NULL, PmtTypeName varchar DEFAULT NULL, BasicType varchar DEFAULT NULL,
  SubType varchar DEFAULT NULL, BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL, MinValue numeric DEFAULT NULL, MaxValue numeric DEFAULT NULL,
  GroupIDs varchar DEFAULT NULL, UpdateUser integer DEFAULT NULL, UpdateUserName varchar DEFAULT NULL, Status integer DEFAULT NULL, Remark varchar DEFAULT NULL,
  SupplierID integer DEFAULT NULL, ids varchar DEFAULT NULL, pids varchar DEFAULT NULL, cids varchar DEFAULT NULL, nums varchar DEFAULT NULL,
  validitys varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorflag := 1; errormsg := '';
  IF NOT EXISTS (SELECT 1 FROM PmtRule r WHERE r.RuleID = $3) THEN errormsg := '规则不存在'; RETURN; END IF;
  IF $10 IS NULL OR $11 IS NULL OR $11 <= $10 THEN errormsg := '结束时间必须晚于开始时间'; RETURN; END IF;
  IF COALESCE(array_length(xp_splitint($22), 1), 0) = 0 THEN errormsg := '请选择优惠券'; RETURN; END IF;
  UPDATE PmtRule r SET RuleName = COALESCE(NULLIF(btrim($4), ''), r.RuleName), PmtID = COALESCE($5, r.PmtID), PmtType = COALESCE($6, r.PmtType),
      PmtTypeName = COALESCE($7, r.PmtTypeName), BasicType = COALESCE($8, r.BasicType), SubType = COALESCE($9, r.SubType), BeginTime = $10, EndTime = $11,
      MinValue = COALESCE($12, r.MinValue), MaxValue = COALESCE($13, r.MaxValue), GroupIDs = COALESCE($14, r.GroupIDs), UpdateUser = $15,
      UpdateUserName = $16, UpdateTime = now(), Status = COALESCE($17, r.Status), Remark = COALESCE($18, r.Remark), SupplierID = COALESCE($19, r.SupplierID)
    WHERE r.RuleID = $3;
  PERFORM xp_pmtcoupon_save($3, $21, $22, $23, $24);
  errorflag := 0; errormsg := '修改成功';
END $$;
GO
CREATE OR REPLACE FUNCTION XpProc_PmtRule_Delete(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  ruleid varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorFlag := 0;
  errorMsg := '';
  -- ruleid: a comma list of rule ids; the rules go with their goods and coupons
  DELETE FROM PmtGoodsList t WHERE t.RuleID = ANY (xp_splitint(XpProc_PmtRule_Delete.ruleid));
  DELETE FROM PmtCouponList t WHERE t.RuleID = ANY (xp_splitint(XpProc_PmtRule_Delete.ruleid));
  DELETE FROM PmtRule t WHERE t.RuleID = ANY (xp_splitint(XpProc_PmtRule_Delete.ruleid));
END $$;
GO
-- A plain promotion rule (PromotionDB.cs:225, no page calls it); the rows added.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_Insert(RuleName varchar DEFAULT NULL, PmtID integer DEFAULT NULL, BasicType varchar DEFAULT NULL, SubType varchar DEFAULT NULL,
  BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL, Discount numeric DEFAULT NULL, LessMoney numeric DEFAULT NULL, MinValue numeric DEFAULT NULL,
  MaxValue numeric DEFAULT NULL, IsAutoAdded integer DEFAULT NULL, GroupIDs varchar DEFAULT NULL, AddUser integer DEFAULT NULL, AddUserName varchar DEFAULT NULL,
  Status integer DEFAULT NULL, Remark varchar DEFAULT NULL, SupplierID integer DEFAULT NULL, CanUseCoupon boolean DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  INSERT INTO PmtRule (RuleName, PmtID, BasicType, SubType, BeginTime, EndTime, Discount, LessMoney, MinValue, MaxValue, IsAutoAdded, GroupIDs, AddUser,
      AddUserName, AddTime, Status, Remark, SupplierID, CanUseCoupon)
    VALUES (COALESCE($1, ''), COALESCE($2, 0), COALESCE($3, ''), COALESCE($4, ''), $5, $6, COALESCE($7, 0), COALESCE($8, 0), COALESCE($9, 0), COALESCE($10, 0),
      COALESCE($11, 0), COALESCE($12, ''), COALESCE($13, 0), COALESCE($14, ''), now(), COALESCE($15, 1), COALESCE($16, ''), COALESCE($17, 0), COALESCE($18, false));
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- A limit-time (PmtType 1), sec-kill (2) or group-buy (3) rule with its goods (012 pmtrule_limit_time.aspx.cs:237, pmtrule_sec_kill.cs:272,
-- pmtrule_tg.aspx.cs:263); errorflag 0 = added.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_LimitTime_Insert(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, RuleName varchar DEFAULT NULL,
  PmtID integer DEFAULT NULL, RuleNo varchar DEFAULT NULL, PmtType varchar DEFAULT NULL, PmtTypeName varchar DEFAULT NULL, BasicType varchar DEFAULT NULL,
  SubType varchar DEFAULT NULL, BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL, MinValue numeric DEFAULT NULL, MaxValue numeric DEFAULT NULL,
  GroupIDs varchar DEFAULT NULL, AddUser integer DEFAULT NULL, AddUserName varchar DEFAULT NULL, Status integer DEFAULT NULL, RuleAD varchar DEFAULT NULL,
  Remark varchar DEFAULT NULL, SupplierID integer DEFAULT NULL, CanUseCoupon boolean DEFAULT NULL, IsHomeShow boolean DEFAULT NULL, BankNo varchar DEFAULT NULL,
  pids varchar DEFAULT NULL, gids varchar DEFAULT NULL, pmtprices varchar DEFAULT NULL, pmtnums varchar DEFAULT NULL, limitnums varchar DEFAULT NULL,
  sorts varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_id integer;
BEGIN
  errorflag := 1; errormsg := '';
  IF btrim(COALESCE($3, '')) = '' THEN errormsg := '规则名称不能为空'; RETURN; END IF;
  IF $10 IS NULL OR $11 IS NULL OR $11 <= $10 THEN errormsg := '结束时间必须晚于开始时间'; RETURN; END IF;
  IF COALESCE(array_length(xp_splitint($24), 1), 0) = 0 THEN errormsg := '请选择商品'; RETURN; END IF;
  INSERT INTO PmtRule (RuleName, PmtID, RuleNo, PmtType, PmtTypeName, BasicType, SubType, BeginTime, EndTime, MinValue, MaxValue, GroupIDs, AddUser, AddUserName,
      AddTime, Status, RuleAD, Remark, SupplierID, CanUseCoupon, IsHomeShow, BankNo, Discount, LessMoney, IsAutoAdded)
    VALUES (btrim($3), COALESCE($4, 0), COALESCE($5, ''), COALESCE($6, ''), COALESCE($7, ''), COALESCE($8, ''), COALESCE($9, ''), $10, $11, COALESCE($12, 0),
      COALESCE($13, 0), COALESCE($14, ''), COALESCE($15, 0), COALESCE($16, ''), now(), COALESCE($17, 1), COALESCE($18, ''), COALESCE($19, ''), COALESCE($20, 0),
      COALESCE($21, false), COALESCE($22, false), COALESCE($23, ''), 0, 0, 0)
    RETURNING RuleID INTO v_id;
  PERFORM xp_pmtgoods_save(v_id, $24, $25, $26, $27, $28, $29);
  errorflag := 0; errormsg := '添加成功';
END $$;
GO
-- A limit-time/sec-kill/group-buy rule for editing: Tables[0] the rule, Tables[1] its goods; pids, gids its goods' product and goods ids.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_LimitTime_RelatedInfo_Get(INOUT pids varchar DEFAULT NULL, INOUT gids varchar DEFAULT NULL, ruleid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  SELECT COALESCE(string_agg(l.ProductID::text, ',' ORDER BY l.Sort, l.PmtGoodsID), ''), COALESCE(string_agg(COALESCE(l.GoodsID, 0)::text, ',' ORDER BY l.Sort, l.PmtGoodsID), '')
    INTO pids, gids FROM PmtGoodsList l WHERE l.RuleID = $3;
  OPEN _rs1 FOR SELECT r.* FROM PmtRule r WHERE r.RuleID = $3;
  OPEN _rs2 FOR SELECT l.PmtGoodsID AS ID, l.RuleID, l.ProductID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.Sort, l.SaleNum,
      p.ProductName, p.ProductNo, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder, g.GoodsName, g.GoodsNo, g.MemberPrice AS GoodsPrice, g.Storage
    FROM PmtGoodsList l JOIN Product p ON p.ProductID = l.ProductID LEFT JOIN Goods g ON g.GoodsID = l.GoodsID
    WHERE l.RuleID = $3 ORDER BY l.Sort, l.PmtGoodsID;
END $$;
GO
-- The same rule changed (ids: the goods' products before the change, not needed here); errorflag 0 = changed.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_LimitTime_Update(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, RuleID integer DEFAULT NULL,
  RuleName varchar DEFAULT NULL, PmtID integer DEFAULT NULL, RuleNo varchar DEFAULT NULL, PmtType varchar DEFAULT NULL, PmtTypeName varchar DEFAULT NULL,
  BasicType varchar DEFAULT NULL, SubType varchar DEFAULT NULL, BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL, MinValue numeric DEFAULT NULL,
  MaxValue numeric DEFAULT NULL, GroupIDs varchar DEFAULT NULL, UpdateUser integer DEFAULT NULL, UpdateUserName varchar DEFAULT NULL, Status integer DEFAULT NULL,
  RuleAD varchar DEFAULT NULL, Remark varchar DEFAULT NULL, SupplierID integer DEFAULT NULL, CanUseCoupon boolean DEFAULT NULL, IsHomeShow boolean DEFAULT NULL,
  BankNo varchar DEFAULT NULL, ids varchar DEFAULT NULL, pids varchar DEFAULT NULL, gids varchar DEFAULT NULL, pmtprices varchar DEFAULT NULL,
  pmtnums varchar DEFAULT NULL, limitnums varchar DEFAULT NULL, sorts varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  errorflag := 1; errormsg := '';
  IF NOT EXISTS (SELECT 1 FROM PmtRule r WHERE r.RuleID = $3) THEN errormsg := '规则不存在'; RETURN; END IF;
  IF $11 IS NULL OR $12 IS NULL OR $12 <= $11 THEN errormsg := '结束时间必须晚于开始时间'; RETURN; END IF;
  IF COALESCE(array_length(xp_splitint($26), 1), 0) = 0 THEN errormsg := '请选择商品'; RETURN; END IF;
  UPDATE PmtRule r SET RuleName = COALESCE(NULLIF(btrim($4), ''), r.RuleName), PmtID = COALESCE($5, r.PmtID), RuleNo = COALESCE($6, r.RuleNo),
      PmtType = COALESCE($7, r.PmtType), PmtTypeName = COALESCE($8, r.PmtTypeName), BasicType = COALESCE($9, r.BasicType), SubType = COALESCE($10, r.SubType),
      BeginTime = $11, EndTime = $12, MinValue = COALESCE($13, r.MinValue), MaxValue = COALESCE($14, r.MaxValue), GroupIDs = COALESCE($15, r.GroupIDs),
      UpdateUser = $16, UpdateUserName = $17, UpdateTime = now(), Status = COALESCE($18, r.Status), RuleAD = COALESCE($19, r.RuleAD),
      Remark = COALESCE($20, r.Remark), SupplierID = COALESCE($21, r.SupplierID), CanUseCoupon = COALESCE($22, r.CanUseCoupon),
      IsHomeShow = COALESCE($23, r.IsHomeShow), BankNo = COALESCE($24, r.BankNo)
    WHERE r.RuleID = $3;
  PERFORM xp_pmtgoods_save($3, $26, $27, $28, $29, $30, $31);
  errorflag := 0; errormsg := '修改成功';
END $$;
GO
-- A page of promotion rules (012 pmtrule_list.ashx.cs:61): pmttype -1 = any, basictype/subtype '' = any, supplierid -1 = any.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_PageList_Get(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL, INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL, pmttype integer DEFAULT NULL, basictype varchar DEFAULT NULL, subtype varchar DEFAULT NULL, pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL, supplierid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE q text := 'SELECT r.*, CASE WHEN now() < r.BeginTime THEN 0 WHEN now() > r.EndTime THEN 2 ELSE 1 END AS RunStatus FROM PmtRule r WHERE true';
  x record; n integer := GREATEST(COALESCE($8, 20), 1);
BEGIN
  errorflag := 0; errormsg := '';
  IF COALESCE($5, -1) >= 0 THEN q := q || format(' AND r.PmtType = %L', $5::text); END IF;
  IF COALESCE($6, '') <> '' THEN q := q || format(' AND r.BasicType = %L', $6); END IF;
  IF COALESCE($7, '') <> '' THEN q := q || format(' AND r.SubType = %L', $7); END IF;
  IF COALESCE($10, -1) >= 0 THEN q := q || format(' AND COALESCE(r.SupplierID, 0) = %s', $10); END IF;
  x := xp_pageopen(q, 'RuleID DESC', n, $9);
  totalcount := x.total; totalpage := (x.total + n - 1) / n; _rs := x.rs;
END $$;
GO
-- A plain promotion rule changed (PromotionDB.cs:517, no page calls it). The caller sends no RuleID: the rule is the one of campaign PmtID
-- with the same RuleName (the latest such); the rows changed.
CREATE OR REPLACE FUNCTION XpProc_PmtRule_Update(RuleName varchar DEFAULT NULL, PmtID integer DEFAULT NULL, BasicType varchar DEFAULT NULL, SubType varchar DEFAULT NULL,
  BeginTime timestamp DEFAULT NULL, EndTime timestamp DEFAULT NULL, Discount numeric DEFAULT NULL, LessMoney numeric DEFAULT NULL, MinValue numeric DEFAULT NULL,
  MaxValue numeric DEFAULT NULL, IsAutoAdded integer DEFAULT NULL, GroupIDs varchar DEFAULT NULL, UpdateTime timestamp DEFAULT NULL, UpdateUser integer DEFAULT NULL,
  UpdateUserName varchar DEFAULT NULL, Status integer DEFAULT NULL, Remark varchar DEFAULT NULL, SupplierID integer DEFAULT NULL, CanUseCoupon boolean DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  UPDATE PmtRule r SET BasicType = COALESCE($3, r.BasicType), SubType = COALESCE($4, r.SubType), BeginTime = COALESCE($5, r.BeginTime),
      EndTime = COALESCE($6, r.EndTime), Discount = COALESCE($7, r.Discount), LessMoney = COALESCE($8, r.LessMoney), MinValue = COALESCE($9, r.MinValue),
      MaxValue = COALESCE($10, r.MaxValue), IsAutoAdded = COALESCE($11, r.IsAutoAdded), GroupIDs = COALESCE($12, r.GroupIDs), UpdateTime = COALESCE($13, now()),
      UpdateUser = $14, UpdateUserName = $15, Status = COALESCE($16, r.Status), Remark = COALESCE($17, r.Remark), SupplierID = COALESCE($18, r.SupplierID),
      CanUseCoupon = COALESCE($19, r.CanUseCoupon)
    WHERE r.RuleID = (SELECT x.RuleID FROM PmtRule x WHERE x.RuleName = $1 AND COALESCE(x.PmtID, 0) = COALESCE($2, 0) ORDER BY x.RuleID DESC LIMIT 1);
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- brand: every picked product gets brand ModifiBrandID / BrandName
CREATE OR REPLACE FUNCTION XpProc_Proc_BatchUpdateBrand(ModifiBrandID integer DEFAULT NULL, BrandName varchar DEFAULT NULL, ProductID integer DEFAULT NULL,
  ProductName varchar DEFAULT NULL, Keyword varchar DEFAULT NULL, CategoryID integer DEFAULT NULL, BrandID integer DEFAULT NULL,
  StartMemberPrice numeric DEFAULT NULL, EndMemberPrice numeric DEFAULT NULL, StartStorage integer DEFAULT NULL, EndStorage integer DEFAULT NULL,
  StartAddTime varchar DEFAULT NULL, EndAddTime varchar DEFAULT NULL, IsForSale smallint DEFAULT NULL, Status integer DEFAULT NULL,
  ProductNo varchar DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
DECLARE v_name varchar := $2;
BEGIN
  IF COALESCE(v_name, '') = '' THEN SELECT b.BrandName INTO v_name FROM Brand b WHERE b.BrandID = $1; END IF;
  UPDATE Product p SET BrandID = COALESCE($1, 0), BrandName = COALESCE(v_name, ''), Brand = COALESCE(v_name, ''), UpdateTime = now()
  WHERE p.ProductID IN (SELECT xp_batch_pids($3, $4, $16, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15));
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- on/off sale: type 1 (Shelve) turns each picked product's IsForSale over (on sale <-> off sale), 2 (OutOfStock) sets its stock
-- and its goods' stock to 0 (EnumInfo.BatchUpdateIsforsaleType)
CREATE OR REPLACE FUNCTION XpProc_Proc_BatchUpdateIsforsale(type integer DEFAULT NULL, ProductID integer DEFAULT NULL, ProductName varchar DEFAULT NULL,
  Keyword varchar DEFAULT NULL, CategoryID integer DEFAULT NULL, BrandID integer DEFAULT NULL, StartMemberPrice numeric DEFAULT NULL,
  EndMemberPrice numeric DEFAULT NULL, StartStorage integer DEFAULT NULL, EndStorage integer DEFAULT NULL, StartAddTime varchar DEFAULT NULL,
  EndAddTime varchar DEFAULT NULL, IsForSale smallint DEFAULT NULL, Status integer DEFAULT NULL, ProductNo varchar DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
DECLARE v_ids integer[];
BEGIN
  v_ids := ARRAY(SELECT xp_batch_pids($2, $3, $15, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14));
  IF $1 = 1 THEN
    UPDATE Product p SET IsForSale = CASE WHEN p.IsForSale = 1 THEN 0 ELSE 1 END, UpdateTime = now() WHERE p.ProductID = ANY (v_ids);
    GET DIAGNOSTICS _rowcount = ROW_COUNT;
  ELSIF $1 = 2 THEN
    UPDATE Goods g SET Storage = 0 WHERE g.ProductID = ANY (v_ids);
    UPDATE Product p SET Storage = 0, UpdateTime = now() WHERE p.ProductID = ANY (v_ids);
    GET DIAGNOSTICS _rowcount = ROW_COUNT;
  ELSE
    _rowcount := 0;
  END IF;
END $$;
GO
-- name: nameType 1 prepend, 2 append, 3 replace all, 4 find/replace (EnumInfo.BatchUpdateName)
CREATE OR REPLACE FUNCTION XpProc_Proc_BatchUpdateName(nameType integer DEFAULT NULL, find varchar DEFAULT NULL, replace varchar DEFAULT NULL,
  ValueName varchar DEFAULT NULL, ProductID integer DEFAULT NULL, ProductName varchar DEFAULT NULL, Keyword varchar DEFAULT NULL,
  CategoryID integer DEFAULT NULL, BrandID integer DEFAULT NULL, StartMemberPrice numeric DEFAULT NULL, EndMemberPrice numeric DEFAULT NULL,
  StartStorage integer DEFAULT NULL, EndStorage integer DEFAULT NULL, StartAddTime varchar DEFAULT NULL, EndAddTime varchar DEFAULT NULL,
  IsForSale smallint DEFAULT NULL, Status integer DEFAULT NULL, ProductNo varchar DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  IF ($1 = 4 AND COALESCE($2, '') = '') OR ($1 = 3 AND COALESCE($4, '') = '') THEN _rowcount := 0; RETURN; END IF;
  UPDATE Product p SET ProductName = left(CASE $1 WHEN 1 THEN COALESCE($4, '') || p.ProductName WHEN 2 THEN p.ProductName || COALESCE($4, '')
      WHEN 3 THEN $4 WHEN 4 THEN replace(p.ProductName, $2, COALESCE($3, '')) ELSE p.ProductName END, 255), UpdateTime = now()
  WHERE $1 IN (1, 2, 3, 4) AND p.ProductID IN (SELECT xp_batch_pids($5, $6, $18, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17));
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- prices (EnumInfo.BatchUpdatePriceType): 1 sets the sale price (MemberPrice) to the value, 2 changes the sale and market prices from
-- themselves by PricFlag and the given amounts, 3 sets them from the cost price by PricFlag and the given amounts; goods follow the product
CREATE OR REPLACE FUNCTION XpProc_Proc_BatchUpdatePrice(ProductID integer DEFAULT NULL, PricType integer DEFAULT NULL, PricFlag varchar DEFAULT NULL,
  MarketPrice numeric DEFAULT NULL, MemberPrice numeric DEFAULT NULL, ProductName varchar DEFAULT NULL, Keyword varchar DEFAULT NULL,
  CategoryID integer DEFAULT NULL, BrandID integer DEFAULT NULL, StartMemberPrice numeric DEFAULT NULL, EndMemberPrice numeric DEFAULT NULL,
  StartStorage integer DEFAULT NULL, EndStorage integer DEFAULT NULL, StartAddTime varchar DEFAULT NULL, EndAddTime varchar DEFAULT NULL,
  IsForSale smallint DEFAULT NULL, Status integer DEFAULT NULL, ProductNo varchar DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
DECLARE v_ids integer[];
BEGIN
  v_ids := ARRAY(SELECT xp_batch_pids($1, $6, $18, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17));
  IF $2 = 1 THEN
    UPDATE Product p SET MemberPrice = COALESCE($5, 0), UpdateTime = now() WHERE p.ProductID = ANY (v_ids);
  ELSIF $2 = 2 THEN
    UPDATE Product p SET MemberPrice = xp_batch_calc(p.MemberPrice, $3, $5), MarketPrice = xp_batch_calc(p.MarketPrice, $3, $4), UpdateTime = now()
    WHERE p.ProductID = ANY (v_ids);
  ELSIF $2 = 3 THEN
    UPDATE Product p SET MemberPrice = CASE WHEN COALESCE($5, 0) = 0 THEN p.MemberPrice ELSE xp_batch_calc(p.CostPrice, $3, $5) END,
      MarketPrice = CASE WHEN COALESCE($4, 0) = 0 THEN p.MarketPrice ELSE xp_batch_calc(p.CostPrice, $3, $4) END, UpdateTime = now()
    WHERE p.ProductID = ANY (v_ids);
  ELSE
    _rowcount := 0; RETURN;
  END IF;
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
  UPDATE Goods g SET MemberPrice = p.MemberPrice, MarketPrice = p.MarketPrice FROM Product p WHERE g.ProductID = p.ProductID AND p.ProductID = ANY (v_ids);
END $$;
GO
-- A product's price changed by the back office's own SQL (ProductDB.UpdatePrice: the product list, ModifyPrice): its goods that
-- were sold at the product's old price follow it, as the batch procedure above does, so that the cart charges what the product page shows.
CREATE OR REPLACE FUNCTION xp_product_price_follow() RETURNS trigger
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE Goods g SET MemberPrice = CASE WHEN g.MemberPrice = OLD.MemberPrice THEN NEW.MemberPrice ELSE g.MemberPrice END,
    MarketPrice = CASE WHEN g.MarketPrice = OLD.MarketPrice THEN NEW.MarketPrice ELSE g.MarketPrice END
  WHERE g.ProductID = NEW.ProductID AND (g.MemberPrice = OLD.MemberPrice OR g.MarketPrice = OLD.MarketPrice);
  RETURN NULL;
END $$;
GO
DROP TRIGGER IF EXISTS product_price_follow ON Product;
CREATE TRIGGER product_price_follow AFTER UPDATE OF MemberPrice, MarketPrice ON Product FOR EACH ROW
  WHEN (OLD.MemberPrice IS DISTINCT FROM NEW.MemberPrice OR OLD.MarketPrice IS DISTINCT FROM NEW.MarketPrice) EXECUTE FUNCTION xp_product_price_follow();
GO
-- short description: nameType 1 prepend, 2 append, 3 replace all, 4 find/replace (EnumInfo.BatchUpdateDesc)
CREATE OR REPLACE FUNCTION XpProc_Proc_BatchUpdateShortDesc(ShortDescType integer DEFAULT NULL, find varchar DEFAULT NULL, replace varchar DEFAULT NULL,
  ShortDesc varchar DEFAULT NULL, ProductID integer DEFAULT NULL, ProductName varchar DEFAULT NULL, Keyword varchar DEFAULT NULL,
  CategoryID integer DEFAULT NULL, BrandID integer DEFAULT NULL, StartMemberPrice numeric DEFAULT NULL, EndMemberPrice numeric DEFAULT NULL,
  StartStorage integer DEFAULT NULL, EndStorage integer DEFAULT NULL, StartAddTime varchar DEFAULT NULL, EndAddTime varchar DEFAULT NULL,
  IsForSale smallint DEFAULT NULL, Status integer DEFAULT NULL, ProductNo varchar DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  IF $1 = 4 AND COALESCE($2, '') = '' THEN _rowcount := 0; RETURN; END IF;
  UPDATE Product p SET ShortDesc = CASE $1 WHEN 1 THEN COALESCE($4, '') || COALESCE(p.ShortDesc, '') WHEN 2 THEN COALESCE(p.ShortDesc, '') || COALESCE($4, '')
      WHEN 3 THEN COALESCE($4, '') WHEN 4 THEN replace(COALESCE(p.ShortDesc, ''), $2, COALESCE($3, '')) ELSE p.ShortDesc END, UpdateTime = now()
  WHERE $1 IN (1, 2, 3, 4) AND p.ProductID IN (SELECT xp_batch_pids($5, $6, $18, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17));
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- weight: weightType 1 changes it by WeightFlag (+ - * /) and Weight, 2 sets it to Weight (EnumInfo.BatchUpdateWeightType)
CREATE OR REPLACE FUNCTION XpProc_Proc_BatchUpdateWeight(weightType integer DEFAULT NULL, WeightFlag varchar DEFAULT NULL, Weight numeric DEFAULT NULL,
  ProductID integer DEFAULT NULL, ProductName varchar DEFAULT NULL, Keyword varchar DEFAULT NULL, CategoryID integer DEFAULT NULL,
  BrandID integer DEFAULT NULL, StartMemberPrice numeric DEFAULT NULL, EndMemberPrice numeric DEFAULT NULL, StartStorage integer DEFAULT NULL,
  EndStorage integer DEFAULT NULL, StartAddTime varchar DEFAULT NULL, EndAddTime varchar DEFAULT NULL, IsForSale smallint DEFAULT NULL,
  Status integer DEFAULT NULL, ProductNo varchar DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE Product p SET Weight = CASE WHEN $1 = 2 THEN COALESCE($3, 0) ELSE xp_batch_calc(p.Weight, COALESCE(NULLIF($2, ''), '+'), $3) END, UpdateTime = now()
  WHERE $1 IN (1, 2) AND p.ProductID IN (SELECT xp_batch_pids($4, $5, $17, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16));
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- Products to the recycle bin (flag 0), deleted for good from it (1, with their goods), or taken
-- back from it (2). errorFlag 0: done.
CREATE OR REPLACE FUNCTION XpProc_Product_Delete(INOUT errorFlag integer DEFAULT NULL, pdtIDs varchar DEFAULT NULL, memberID integer DEFAULT NULL,
  memberName varchar DEFAULT NULL, ip varchar DEFAULT NULL, flag integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE ids integer[] := xp_splitint(pdtIDs);
BEGIN
  errorFlag := 1;
  IF COALESCE(array_length(ids, 1), 0) = 0 THEN OPEN _rs FOR SELECT NULL::integer AS ProductID WHERE false; RETURN; END IF;
  IF flag = 1 THEN
    DELETE FROM Goods WHERE ProductID = ANY (ids) AND ProductID IN (SELECT p.ProductID FROM Product p WHERE p.ProductID = ANY (ids) AND p.IsDel = 1);
    DELETE FROM Product p WHERE p.ProductID = ANY (ids) AND p.IsDel = 1;
  ELSE
    UPDATE Product p SET IsDel = CASE WHEN flag = 2 THEN 0 ELSE 1 END WHERE p.ProductID = ANY (ids);
  END IF;
  OPEN _rs FOR SELECT p.ProductID, p.ProductName, p.IsDel FROM Product p WHERE p.ProductID = ANY (ids);
  errorFlag := 0;
END $$;
GO
-- supplier's product list (016 ProductList.aspx.cs:111): Tables[0] the supplier's own categories (cid, cname), Tables[1] the page of
-- products; strWhere is the caller's T-SQL condition over the product columns and cid (the product's supplier category)
CREATE OR REPLACE FUNCTION XpProc_ProductList_Select(INOUT totalCount integer DEFAULT NULL, pageIndex integer DEFAULT NULL,
  pageSize integer DEFAULT NULL, strWhere varchar DEFAULT NULL, sid integer DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE w text := COALESCE(NULLIF(btrim($4), ''), 'true'); n integer := GREATEST(COALESCE($3, 20), 1); pg integer := GREATEST(COALESCE($2, 1), 1);
  t text := '(SELECT p.*, p.subcategoryid AS cid FROM Product p WHERE p.SupplierID = ' || COALESCE($5, 0) || ') t';
BEGIN
  EXECUTE 'SELECT count(*) FROM ' || t || ' WHERE ' || w INTO totalCount;
  OPEN _rs1 FOR SELECT s.cid::varchar AS cid, s.cname, s.parentid, s.depth FROM SubCategory s WHERE s.sid = COALESCE($5, 0) ORDER BY s.sort, s.cid;
  OPEN _rs2 FOR EXECUTE 'SELECT * FROM ' || t || ' WHERE ' || w || ' ORDER BY Sort DESC, ProductID DESC LIMIT ' || n || ' OFFSET ' || ((pg - 1) * n);
END $$;
COMMENT ON FUNCTION XpProc_ProductList_Select IS 'tsql: strwhere';
GO
-- May the member review the product of his order? The order must be his and received or
-- completed, hold the product, and the product not be reviewed yet for it. errorFlag 0: yes.
CREATE OR REPLACE FUNCTION XpProc_ProductReview_Check(orderID integer DEFAULT NULL, orderProductID integer DEFAULT NULL, productID integer DEFAULT NULL,
  memberID integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  errorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = orderID;
  IF NOT FOUND OR COALESCE(o.MemberID, 0) <> COALESCE(memberID, -1) THEN errorMsg := '订单不存在'; RETURN; END IF;
  IF o.Status NOT IN (7, 12) THEN errorMsg := '订单完成后才能评价'; RETURN; END IF;
  IF NOT EXISTS (SELECT 1 FROM OrderProduct op WHERE op.OrderID = orderID AND op.ProductID = productID
      AND (COALESCE(orderProductID, 0) <= 0 OR op.OrderProductID = orderProductID)) THEN
    errorMsg := '订单中没有该商品'; RETURN;
  END IF;
  IF EXISTS (SELECT 1 FROM ProductReview r WHERE r.OrderID = orderID AND r.ProductID = productID AND r.MemberID = memberID) THEN
    errorMsg := '您已评价过该商品'; RETURN;
  END IF;
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- Deletes product reviews (ProductReviewDB.DeleteProductReview: prids comma separated) and logs who
-- did it; the products' review counts follow. errorFlag 0 when any was deleted, 1 otherwise.
CREATE OR REPLACE FUNCTION XpProc_ProductReview_Delete(INOUT errorFlag integer DEFAULT NULL,
  prids varchar DEFAULT NULL,
  auditor integer DEFAULT NULL,
  auditorName varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_pids integer[]; n integer;
BEGIN
  v_pids := ARRAY(SELECT DISTINCT r.ProductID FROM ProductReview r WHERE r.ProductReviewID = ANY (xp_splitint(prids)));
  DELETE FROM ProductReview r WHERE r.ProductReviewID = ANY (xp_splitint(prids));
  GET DIAGNOSTICS n = ROW_COUNT;
  IF n = 0 THEN errorFlag := 1; RETURN; END IF;
  UPDATE Product p SET Reviews = (SELECT count(*) FROM ProductReview r WHERE r.ProductID = p.ProductID AND r.Status = 1)
    WHERE p.ProductID = ANY (v_pids);
  PERFORM xp_adminlog(auditor, auditorName, ip, '删除商品评论：' || COALESCE(prids, ''));
  errorFlag := 0;
END $$;
GO
-- A member reviews a product of his order (ProductReviewDB.AddProductReview, 019 ProductReview.aspx.cs):
-- the review waits for the audit (Status 0) and carries the order's number and the product's supplier.
-- errorFlag 1 with a message for an unknown product or an empty text.
CREATE OR REPLACE FUNCTION XpProc_ProductReview_Insert(orderID integer DEFAULT NULL,
  orderproductid integer DEFAULT NULL,
  productID integer DEFAULT NULL,
  memberID integer DEFAULT NULL,
  title varchar DEFAULT NULL,
  body text DEFAULT NULL,
  score integer DEFAULT NULL,
  ip varchar DEFAULT NULL,
  memberName varchar DEFAULT NULL,
  memberScore integer DEFAULT NULL,
  reviewType integer DEFAULT NULL,
  isToMessage smallint DEFAULT NULL,
  INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMessage varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_sid integer; o record;
BEGIN
  SELECT p.SupplierID INTO v_sid FROM Product p WHERE p.ProductID = productID;
  IF NOT FOUND THEN errorFlag := 1; errorMessage := '商品不存在'; RETURN; END IF;
  IF COALESCE(btrim(body), '') = '' AND COALESCE(btrim(title), '') = '' THEN errorFlag := 1; errorMessage := '评论内容不能为空'; RETURN; END IF;
  SELECT t.OrderNo, t.OrderTime INTO o FROM Orders t WHERE t.OrderID = orderID;
  INSERT INTO ProductReview (OrderID, OrderNo, OrderTime, ProductID, MemberID, MemberName, MemberScore, Title, Body, Score, IP, ReviewType,
      IsToMessage, Status, SupplierID, AddTime, IsReply, YesNum, NotNum)
    VALUES (COALESCE(orderID, 0), COALESCE(o.OrderNo, ''), o.OrderTime, productID, COALESCE(memberID, 0), COALESCE(memberName, ''),
      COALESCE(memberScore, 0), COALESCE(title, ''), COALESCE(body, ''), COALESCE(score, 0), COALESCE(ip, ''), COALESCE(reviewType, 0),
      COALESCE(isToMessage, 0), 0, COALESCE(v_sid, 0), now(), false, 0, 0);
  errorFlag := 0; errorMessage := '评论已提交，审核后显示';
END $$;
GO
-- Audits a product review.
CREATE OR REPLACE FUNCTION XpProc_ProductReview_Update(prid integer DEFAULT NULL, status integer DEFAULT NULL, auditor integer DEFAULT NULL,
  auditorName varchar DEFAULT NULL, ip varchar DEFAULT NULL, remark varchar DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  UPDATE ProductReview r SET Status = COALESCE(status, r.Status), Auditor = COALESCE(auditor, 0), AuditorName = COALESCE(auditorName, ''),
      AuditorIP = COALESCE(ip, ''), AuditRemark = COALESCE(remark, ''), AuditTime = now()
    WHERE r.ProductReviewID = prid;
  errorFlag := CASE WHEN FOUND THEN 0 ELSE 1 END;
END $$;
GO
-- Sales statistics of a supplier's products (PdtDB.GetProductStatistics, 016 ProductStatistics.aspx.cs):
-- the products of supplier sid (pid: one product id, -1 or empty: all) with what was ordered of them
-- between start and the end of the day end (not cancelled orders): SaleNum (quantity), SaleMoney,
-- OrderNum and LastTime (the last order's time; for the detail link); a page of them (pageIndex from
-- 1, pageSize), most sold first; totalCount = how many products. The 6th parameter is named end.
DO $do$ BEGIN EXECUTE format($f$
CREATE OR REPLACE FUNCTION XpProc_ProductStatistics_Select(INOUT totalCount integer DEFAULT NULL,
  pageIndex integer DEFAULT NULL,
  pageSize integer DEFAULT NULL,
  pid varchar DEFAULT NULL,
  start timestamp DEFAULT NULL,
  %I timestamp DEFAULT NULL,
  sid integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $body$
#variable_conflict use_variable
DECLARE v_n integer := GREATEST(COALESCE(pageSize, 20), 1); v_pg integer := GREATEST(COALESCE(pageIndex, 1), 1);
  v_pid integer := CASE WHEN btrim(COALESCE(pid, '')) ~ '^[0-9]+$' THEN btrim(pid)::integer END;
  v_start timestamp := COALESCE(start, '1900-01-01'); v_end timestamp := date_trunc('day', COALESCE($6, now())) + interval '1 day';
BEGIN
  SELECT count(*) INTO totalCount FROM Product p WHERE p.SupplierID = COALESCE(sid, 0) AND COALESCE(p.IsDel, 0) = 0
    AND (v_pid IS NULL OR p.ProductID = v_pid);
  OPEN _rs FOR
    SELECT p.ProductID, p.ProductName, p.ProductNo, p.MemberPrice, p.MarketPrice, p.ThumbnailImg, p.ImgFolder,
      COALESCE(s.SaleNum, 0)::integer AS SaleNum, COALESCE(s.SaleMoney, 0)::numeric(18,2) AS SaleMoney,
      COALESCE(s.OrderNum, 0)::integer AS OrderNum, s.LastTime
    FROM Product p
    LEFT JOIN LATERAL (SELECT SUM(op.Quantity) AS SaleNum, SUM(COALESCE(NULLIF(op.SubPrice, 0), op.UnitPrice * op.Quantity)) AS SaleMoney,
        count(DISTINCT op.OrderID) AS OrderNum, MAX(o.OrderTime) AS LastTime
      FROM OrderProduct op JOIN Orders o ON o.OrderID = op.OrderID
      WHERE op.ProductID = p.ProductID AND o.OrderTime >= v_start AND o.OrderTime < v_end AND o.Status NOT IN (8, 9, 10, 11)) s ON true
    WHERE p.SupplierID = COALESCE(sid, 0) AND COALESCE(p.IsDel, 0) = 0 AND (v_pid IS NULL OR p.ProductID = v_pid)
    ORDER BY COALESCE(s.SaleNum, 0) DESC, p.ProductID DESC
    LIMIT v_n OFFSET (v_pg - 1) * v_n;
END $body$
$f$, 'end'); END $do$;
GO
-- Deletes a property with its values (PropDB.DeleteProp); refused (errorflag 1) while a product type
-- uses it as a spec property (PdtType.Prop1 / Prop2) or for an unknown property.
CREATE OR REPLACE FUNCTION XpProc_Prop_Delete(INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  pid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  IF NOT EXISTS (SELECT 1 FROM Prop p WHERE p.pid = pid) THEN errorflag := 1; errormsg := '属性不存在'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM PdtType t WHERE t.Prop1 = pid::text OR t.Prop2 = pid::text) THEN
    errorflag := 1; errormsg := '该属性正被商品类型使用，不能删除'; RETURN;
  END IF;
  DELETE FROM PropValue v WHERE v.pid = pid;
  DELETE FROM Prop p WHERE p.pid = pid;
  errorflag := 0; errormsg := '删除成功';
END $$;
GO
-- Adds a value to property pid (PropDB.AddPropValue); refused (errorflag 1) for an unknown property,
-- an empty name or a name the property already has.
CREATE OR REPLACE FUNCTION XpProc_PropValue_Add(INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  vname varchar DEFAULT NULL,
  alias varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  pid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  IF NOT EXISTS (SELECT 1 FROM Prop p WHERE p.pid = pid) THEN errorflag := 1; errormsg := '属性不存在'; RETURN; END IF;
  IF COALESCE(btrim(vname), '') = '' THEN errorflag := 1; errormsg := '属性值不能为空'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM PropValue v WHERE v.pid = pid AND v.vname = btrim(vname)) THEN
    errorflag := 1; errormsg := '该属性值已存在'; RETURN;
  END IF;
  INSERT INTO PropValue (pid, vname, alias, remark, sort, status, isparent, pic)
    VALUES (pid, btrim(vname), COALESCE(alias, ''), COALESCE(remark, ''), COALESCE((SELECT MAX(v.sort) FROM PropValue v WHERE v.pid = pid), 0) + 1, 1, 0, '');
  errorflag := 0; errormsg := '添加成功';
END $$;
GO
-- Sorts of property values (vids and sorts, comma separated, item by item).
CREATE OR REPLACE FUNCTION XpProc_PropValueSort_Update(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, vids varchar DEFAULT NULL,
  sorts varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
BEGIN
  UPDATE PropValue v SET sort = x.s FROM unnest(xp_splitint(vids), xp_splitint(sorts)) AS x(i, s) WHERE v.vid = x.i AND x.s IS NOT NULL;
  errorflag := 0; errormsg := '';
END $$;
GO
-- Pays the refund of an after-sales application (012 AppRefundModify.aspx.cs:171): records the payment (ReceivePay, IsReceive false),
-- refundType 1 puts the money on the member's advance payment (with an AdvancePayment row), 2 is paid to his bank account; the refund
-- (AppRefund) and the application (AppForm) are marked refunded.
CREATE OR REPLACE FUNCTION XpProc_ReceivePay_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, refundType integer DEFAULT NULL,
  orderNo varchar DEFAULT NULL, bank varchar DEFAULT NULL, bankAccount varchar DEFAULT NULL, PayerName varchar DEFAULT NULL, money numeric DEFAULT NULL,
  payMethod integer DEFAULT NULL, paymentName varchar DEFAULT NULL, workPeople varchar DEFAULT NULL, payTime timestamp DEFAULT NULL,
  status integer DEFAULT NULL, remark varchar DEFAULT NULL, isReceive boolean DEFAULT NULL, outTradeNo varchar DEFAULT NULL, PayBank varchar DEFAULT NULL,
  PayBankAccount varchar DEFAULT NULL, aid integer DEFAULT NULL, ano varchar DEFAULT NULL, adminID integer DEFAULT NULL, realname varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE a record; v_mid integer; v_mname varchar;
BEGIN
  errorFlag := 1; errorMsg := '';
  SELECT f.* INTO a FROM AppForm f WHERE (COALESCE(aid, 0) > 0 AND f.aid = aid) OR (COALESCE(aid, 0) <= 0 AND f.Ano = ano) LIMIT 1;
  IF NOT FOUND THEN errorMsg := '申请单不存在'; RETURN; END IF;
  IF COALESCE(money, 0) <= 0 THEN errorMsg := '退款金额必须大于0'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM ReceivePay r WHERE r.AID = a.aid AND NOT COALESCE(r.IsReceive, false)) THEN
    errorMsg := '该申请单已退款'; RETURN;
  END IF;
  IF refundType NOT IN (1, 2) THEN errorMsg := '请选择退款方式'; RETURN; END IF;
  v_mid := a.memberid;
  SELECT m.Name INTO v_mname FROM Member m WHERE m.MemberID = v_mid;
  IF refundType = 1 THEN
    IF v_mname IS NULL THEN errorMsg := '会员不存在，不能退到预存款'; RETURN; END IF;
    UPDATE Member m SET AdvancePayment = COALESCE(m.AdvancePayment, 0) + money WHERE m.MemberID = v_mid;
    INSERT INTO AdvancePayment (MemberID, AdvancePayment, Remark, WorkPeople, AddTime)
      VALUES (v_mid, money, '售后退款 ' || COALESCE(a.Ano, ''), COALESCE(realname, workPeople, ''), now());
  END IF;
  INSERT INTO ReceivePay (AID, ANo, OrderNo, Bank, BankAccount, PayerName, Money, PayMethod, PaymentName, WorkPeople, PayTime, Status, Remark, IsReceive,
      OutTradeNo, PayBank, PayBankAccount, RefundType, MemberName, AddTime)
    VALUES (a.aid, a.Ano, COALESCE(NULLIF(orderNo, ''), a.OrderNo, ''), COALESCE(bank, ''), COALESCE(bankAccount, ''), COALESCE(PayerName, ''), money,
      COALESCE(payMethod, 0), COALESCE(paymentName, ''), COALESCE(workPeople, ''), COALESCE(payTime, now()), COALESCE(status, 1), COALESCE(remark, ''),
      COALESCE(isReceive, false), COALESCE(outTradeNo, ''), COALESCE(PayBank, ''), COALESCE(PayBankAccount, ''), refundType, COALESCE(v_mname, ''), now());
  UPDATE AppRefund r SET IsRefunded = true, RefundTime = now(), IsConfirm = 1, ConfirmTime = COALESCE(r.ConfirmTime, now()) WHERE r.AID = a.aid;
  UPDATE AppForm f SET IsRefunded = true, refundtime = now(), refundmoney = money WHERE f.aid = a.aid;
  errorFlag := 0; errorMsg := CASE WHEN refundType = 1 THEN '已退款到会员预存款' ELSE '退款已记录' END;
END $$;
GO
-- A member's new receiver address (019 MyAddresses.aspx.cs:83, ComOrder.aspx.cs:421); the rows added are the value of ExecuteNonQuery.
CREATE OR REPLACE FUNCTION XpProc_ReceiverAddress_Insert(ReceiverName varchar DEFAULT NULL, ReceiverAddress varchar DEFAULT NULL, ReceiverZip varchar DEFAULT NULL,
  ReceiverPhone varchar DEFAULT NULL, ReceiverMobile varchar DEFAULT NULL, MemberID integer DEFAULT NULL, AddressID varchar DEFAULT NULL,
  ReceiverEmail varchar DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  _rowcount := 0;
  IF COALESCE($6, 0) <= 0 OR COALESCE(btrim($1), '') = '' THEN RETURN; END IF;
  INSERT INTO ReceiverAddress (ReceiverName, ReceiverAddress, ReceiverZip, ReceiverPhone, ReceiverMobile, MemberID, AddressID, ReceiverEmail)
    VALUES (btrim($1), COALESCE($2, ''), COALESCE($3, ''), COALESCE($4, ''), COALESCE($5, ''), $6, COALESCE($7, ''), COALESCE($8, ''));
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
END $$;
GO
-- A member charges his score from a score card (number and password): the card must be enabled,
-- not yet used and not expired; its score goes to the member and the card becomes his.
CREATE OR REPLACE FUNCTION XpProc_Score_Recharge(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  memberID integer DEFAULT NULL,
  memberName varchar DEFAULT NULL,
  scoreNo numeric DEFAULT NULL,
  scorePass varchar DEFAULT NULL,
  ip varchar DEFAULT NULL,
  mobile varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE c record;
BEGIN
  errorFlag := 1;
  IF NOT EXISTS (SELECT 1 FROM Member m WHERE m.MemberID = XpProc_Score_Recharge.memberID) THEN errorMsg := '请先登录'; RETURN; END IF;
  SELECT * INTO c FROM Card t WHERE regexp_replace(t.CardNo::text, '[.]0*$', '') = trunc(scoreNo)::text AND t.PassWord = COALESCE(scorePass, '');
  IF NOT FOUND THEN errorMsg := '卡号或密码错误'; RETURN; END IF;
  IF c.Status <> 1 THEN errorMsg := '该卡已被禁用'; RETURN; END IF;
  IF COALESCE(c.MemberID, 0) <> 0 THEN errorMsg := '该卡已被使用'; RETURN; END IF;
  IF c.ExpireDate IS NOT NULL AND c.ExpireDate < now() THEN errorMsg := '该卡已过期'; RETURN; END IF;
  UPDATE Card t SET MemberID = XpProc_Score_Recharge.memberID, ActiveDate = now() WHERE t.CardID = c.CardID;
  UPDATE Member m SET Score = COALESCE(m.Score, 0) + COALESCE(c.Score, 0) WHERE m.MemberID = XpProc_Score_Recharge.memberID;
  INSERT INTO ScoreLog (MemberID, Score, Remark, WorkPeople, OperateType, AddTime)
    VALUES (XpProc_Score_Recharge.memberID, COALESCE(c.Score, 0), '积分卡充值 ' || trunc(scoreNo)::text, COALESCE(memberName, ''), 1, now());
  errorFlag := 0; errorMsg := '充值成功，获得' || COALESCE(c.Score, 0) || '积分';
END $$;
GO
-- A member's score log (ScoreLogDetails.cs GetScoreLog): consumescores / getscores the points spent (OperateType 0) / gained (1),
-- totalscores his score now; flag 1 only gains, 2 only spending, else all; a page, newest first.
CREATE OR REPLACE FUNCTION XpProc_ScoreLog_Init(INOUT consumescores integer DEFAULT NULL, INOUT getscores integer DEFAULT NULL,
  INOUT totalscores integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL, INOUT totalpage integer DEFAULT NULL, memberid integer DEFAULT NULL,
  flag integer DEFAULT NULL, pageno integer DEFAULT NULL, pagesize integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE r record; n integer := GREATEST(COALESCE(pagesize, 20), 1);
BEGIN
  SELECT COALESCE(SUM(CASE WHEN s.OperateType = 0 THEN s.Score END), 0), COALESCE(SUM(CASE WHEN s.OperateType = 1 THEN s.Score END), 0)
    INTO consumescores, getscores FROM ScoreLog s WHERE s.MemberID = memberid;
  totalscores := COALESCE((SELECT m.Score FROM Member m WHERE m.MemberID = memberid), 0);
  r := xp_pageopen(format('SELECT s.* FROM ScoreLog s WHERE s.MemberID = %s', COALESCE(memberid, 0))
      || CASE COALESCE(flag, 0) WHEN 1 THEN ' AND s.OperateType = 1' WHEN 2 THEN ' AND s.OperateType = 0' ELSE '' END,
    'AddTime DESC, ScoreLogID DESC', n, pageno);
  totalcount := r.total; totalpage := (r.total + n - 1) / n; _rs := r.rs;
END $$;
GO
-- A member takes a sec-kill goods (BuyLimitDB.cs:79): the rule (PmtType 2) must be running, goods left, the member under the limit per
-- member (1 when none is set); a SecKill row (status 0: not ordered yet), the sold count raised. balance = what is left; errorFlag 0 = taken.
CREATE OR REPLACE FUNCTION XpProc_SecKill_Add(INOUT balance integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL,
  ruleid integer DEFAULT NULL, productid integer DEFAULT NULL, goodsid integer DEFAULT NULL, memberid integer DEFAULT NULL, addip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE l record; v_had integer;
BEGIN
  errorFlag := 1; errormsg := ''; balance := 0;
  IF COALESCE($7, 0) <= 0 THEN errormsg := '请先登录'; RETURN; END IF;
  SELECT x.*, r.BeginTime, r.EndTime, r.Status AS RuleStatus INTO l FROM PmtGoodsList x JOIN PmtRule r ON r.RuleID = x.RuleID
    WHERE x.RuleID = $4 AND x.ProductID = $5 AND (COALESCE($6, 0) <= 0 OR COALESCE(x.GoodsID, 0) = $6) AND r.PmtType = '2'
    ORDER BY x.PmtGoodsID LIMIT 1 FOR UPDATE OF x;
  IF NOT FOUND THEN errormsg := '秒杀商品不存在'; RETURN; END IF;
  balance := GREATEST(COALESCE(l.PmtNum, 0) - COALESCE(l.SaleNum, 0), 0);
  IF COALESCE(l.RuleStatus, 0) <> 1 OR now() < l.BeginTime THEN errormsg := '秒杀还未开始'; RETURN; END IF;
  IF now() > l.EndTime THEN errormsg := '秒杀已结束'; RETURN; END IF;
  IF balance <= 0 THEN errormsg := '商品已被抢完'; RETURN; END IF;
  SELECT count(*) INTO v_had FROM SecKill s WHERE s.RuleID = l.RuleID AND s.ProductID = l.ProductID AND s.MemberID = $7;
  IF v_had >= GREATEST(COALESCE(l.LimitNum, 0), 1) THEN errormsg := '您已秒杀过该商品'; RETURN; END IF;
  INSERT INTO SecKill (RuleID, ProductID, GoodsID, MemberID, AddIP, AddTime, Status) VALUES (l.RuleID, l.ProductID, COALESCE(l.GoodsID, 0), $7, COALESCE($8, ''), now(), 0);
  UPDATE PmtGoodsList x SET SaleNum = COALESCE(x.SaleNum, 0) + 1 WHERE x.PmtGoodsID = l.PmtGoodsID;
  balance := balance - 1; errorFlag := 0; errormsg := '秒杀成功';
END $$;
GO
-- A member's sec-kills, a page of them (BuyLimitDB.cs:104); status -1 = any.
CREATE OR REPLACE FUNCTION XpProc_SecKillMember_Get(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL, INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL, status integer DEFAULT NULL, memberID integer DEFAULT NULL, pagesize integer DEFAULT NULL, pageno integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE x record; n integer := GREATEST(COALESCE($7, 20), 1);
BEGIN
  errorflag := 0; errormsg := '';
  x := xp_pageopen(format('SELECT s.*, l.PmtPrice, r.RuleName, r.BeginTime, r.EndTime, p.ProductName, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ImgFolder
    FROM SecKill s JOIN Product p ON p.ProductID = s.ProductID LEFT JOIN PmtRule r ON r.RuleID = s.RuleID
      LEFT JOIN PmtGoodsList l ON l.RuleID = s.RuleID AND l.ProductID = s.ProductID AND COALESCE(l.GoodsID, 0) = COALESCE(s.GoodsID, 0)
    WHERE s.MemberID = %s', COALESCE($6, 0)) || CASE WHEN COALESCE($5, -1) >= 0 THEN format(' AND s.Status = %s', $5) ELSE '' END,
    'AddTime DESC', n, $8);
  totalcount := x.total; totalpage := (x.total + n - 1) / n; _rs := x.rs;
END $$;
GO
-- The shipping formulas page of a supplier (016 ShippingPrice.aspx.cs, ShippingPriceDB.GetAreasAndShippingsBySid):
-- 3 result sets: 0 the top-level shipping areas (shippingareaid, name), 1 the shippings (shippingid,
-- name), 2 for the area parentid and the shipping shippingid: the area and its sub-areas (name first,
-- a sub-area as 'area->sub-area', as the back office's ShippingPrice page shows them), each with its
-- ShippingPriceID (0 when none yet) and ShippingExpression.
CREATE OR REPLACE FUNCTION XpProc_ShippingPrice_Select(sid integer DEFAULT NULL,
  parentid integer DEFAULT NULL,
  shippingid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_no varchar; v_name varchar;
BEGIN
  SELECT trunc(a.ShippingAreaNo)::varchar, a.Name INTO v_no, v_name FROM ShippingArea a WHERE a.ShippingAreaID = parentid;
  OPEN _rs1 FOR SELECT a.ShippingAreaID, a.Name, a.ShippingAreaNo FROM ShippingArea a WHERE a.ParentNo = '1' ORDER BY a.Sort, a.ShippingAreaID;
  OPEN _rs2 FOR SELECT s.ShippingID, s.Name, s.Price FROM Shipping s ORDER BY s.ShippingID;
  OPEN _rs3 FOR SELECT CASE WHEN a.ShippingAreaID = parentid THEN a.Name ELSE v_name || '->' || a.Name END AS Name,
      a.ShippingAreaID, COALESCE(sp.ShippingPriceID, 0) AS ShippingPriceID, COALESCE(sp.ShippingExpression, '') AS ShippingExpression,
      COALESCE(shippingid, 0) AS ShippingID
    FROM ShippingArea a
    LEFT JOIN LATERAL (SELECT p.ShippingPriceID, p.ShippingExpression FROM ShippingPrice p
      WHERE p.ShippingAreaID = a.ShippingAreaID AND p.ShippingID = shippingid ORDER BY p.ShippingPriceID LIMIT 1) sp ON true
    WHERE v_no IS NOT NULL AND COALESCE(shippingid, 0) > 0 AND (a.ShippingAreaID = parentid OR a.ParentNo = v_no)
    ORDER BY CASE WHEN a.ShippingAreaID = parentid THEN 0 ELSE 1 END, a.Sort, a.ShippingAreaID;
END $$;
GO
-- Saves the shipping formulas of areas for a shipping (ShippingPriceDB.SetAreasAndShippingsBySid):
-- shippingareaids, shippingexpression and shippingpriceids are comma separated, item by item; a
-- formula with a price id updates that row, one without (0 or empty) updates the area's row for the
-- shipping or adds it. errorFlag 0 when saved, 1 when the lists do not match.
CREATE OR REPLACE FUNCTION XpProc_ShippingPrice_Update(INOUT errorFlag integer DEFAULT NULL,
  sid integer DEFAULT NULL,
  shippingareaids varchar DEFAULT NULL,
  shippingexpression varchar DEFAULT NULL,
  shippingpriceids varchar DEFAULT NULL,
  shippingid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE aa text[] := xp_split(shippingareaids); ae text[] := string_to_array(shippingexpression, ','); ap text[] := xp_split(shippingpriceids);
  i integer; v_area integer; v_pid integer;
BEGIN
  IF COALESCE(array_length(aa, 1), 0) = 0 OR COALESCE(array_length(ae, 1), 0) <> array_length(aa, 1) OR COALESCE(shippingid, 0) <= 0 THEN
    errorFlag := 1; RETURN;
  END IF;
  FOR i IN 1 .. array_length(aa, 1) LOOP
    CONTINUE WHEN btrim(COALESCE(aa[i], '')) !~ '^[0-9]+$';
    v_area := btrim(aa[i])::integer;
    v_pid := CASE WHEN btrim(COALESCE(ap[i], '')) ~ '^[0-9]+$' THEN btrim(ap[i])::integer ELSE 0 END;
    IF v_pid > 0 THEN
      UPDATE ShippingPrice p SET ShippingExpression = btrim(ae[i]) WHERE p.ShippingPriceID = v_pid;
      CONTINUE WHEN FOUND;
    END IF;
    UPDATE ShippingPrice p SET ShippingExpression = btrim(ae[i]) WHERE p.ShippingAreaID = v_area AND p.ShippingID = shippingid;
    IF NOT FOUND THEN
      INSERT INTO ShippingPrice (ShippingAreaID, ShippingID, ShippingExpression) VALUES (v_area, shippingid, btrim(ae[i]));
    END IF;
  END LOOP;
  errorFlag := 0;
END $$;
GO
-- May the member rate the shop for his order? The order must be his, received or completed, and
-- not rated yet. isErrorFlag 0: yes.
CREATE OR REPLACE FUNCTION XpProc_ShopEval_Check(orderID integer DEFAULT NULL, memberID integer DEFAULT NULL, INOUT isErrorFlag integer DEFAULT NULL,
  INOUT errorMessage varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  isErrorFlag := 1;
  SELECT * INTO o FROM Orders t WHERE t.OrderID = orderID;
  IF NOT FOUND OR COALESCE(o.MemberID, 0) <> COALESCE(memberID, -1) THEN errorMessage := '订单不存在'; RETURN; END IF;
  IF o.Status NOT IN (7, 12) THEN errorMessage := '订单完成后才能评价'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM ShopEval e WHERE e.OrderID = orderID AND e.MemberID = memberID) THEN errorMessage := '您已评价过该订单'; RETURN; END IF;
  isErrorFlag := 0; errorMessage := '';
END $$;
GO
-- Deletes shop evaluations with their replies (ShopEvalDB.DeleteShopEval: seids comma separated).
-- isErrorFlag 0 when any was deleted, 1 otherwise.
CREATE OR REPLACE FUNCTION XpProc_ShopEval_Delete(seids varchar DEFAULT NULL,
  INOUT isErrorFlag integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  DELETE FROM EvalReply r WHERE r.ShopEvalID = ANY (xp_splitint($1));
  DELETE FROM ShopEval e WHERE e.ShopEvalID = ANY (xp_splitint($1));
  GET DIAGNOSTICS n = ROW_COUNT;
  isErrorFlag := CASE WHEN n > 0 THEN 0 ELSE 1 END;
END $$;
GO
-- A member evaluates the shop of his order (ShopEvalDB.AddShopEval): scores pj1..pj4, PingFen their
-- average; the evaluation carries the order's number and supplier and waits for the audit (Status 0).
-- isErrorFlag 1 with a message when the order is not the member's or is evaluated already.
CREATE OR REPLACE FUNCTION XpProc_ShopEval_Insert(INOUT isErrorFlag integer DEFAULT NULL,
  INOUT errorMessage varchar DEFAULT NULL,
  orderID integer DEFAULT NULL,
  memberID integer DEFAULT NULL,
  title varchar DEFAULT NULL,
  body text DEFAULT NULL,
  ip varchar DEFAULT NULL,
  memberName varchar DEFAULT NULL,
  memberScore integer DEFAULT NULL,
  isToMessage smallint DEFAULT NULL,
  pj1 integer DEFAULT NULL,
  pj2 integer DEFAULT NULL,
  pj3 integer DEFAULT NULL,
  pj4 integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE o record;
BEGIN
  SELECT t.OrderNo, t.SupplierID, t.MemberID, t.ReceiveTime INTO o FROM Orders t WHERE t.OrderID = orderID;
  IF NOT FOUND OR COALESCE(o.MemberID, 0) <> COALESCE(memberID, -1) THEN
    isErrorFlag := 1; errorMessage := '订单不存在'; RETURN;
  END IF;
  IF EXISTS (SELECT 1 FROM ShopEval e WHERE e.OrderID = orderID AND e.MemberID = memberID) THEN
    isErrorFlag := 1; errorMessage := '您已评价过该订单'; RETURN;
  END IF;
  INSERT INTO ShopEval (OrderID, OrderNo, SupplierID, MemberID, MemberName, MemberScore, Title, Body, IP, IsToMessage, Pj1, Pj2, Pj3, Pj4,
      PingFen, Status, AddTime, ReceiveTime, IsReply, YesNum, NotNum)
    VALUES (orderID, COALESCE(o.OrderNo, ''), COALESCE(o.SupplierID, 0), memberID, COALESCE(memberName, ''), COALESCE(memberScore, 0),
      COALESCE(title, ''), COALESCE(body, ''), COALESCE(ip, ''), COALESCE(isToMessage, 0), COALESCE(pj1, 0), COALESCE(pj2, 0), COALESCE(pj3, 0),
      COALESCE(pj4, 0), round((COALESCE(pj1, 0) + COALESCE(pj2, 0) + COALESCE(pj3, 0) + COALESCE(pj4, 0)) / 4.0, 2), 0, now(), o.ReceiveTime,
      false, 0, 0);
  isErrorFlag := 0; errorMessage := '评价已提交';
END $$;
GO
-- One shop evaluation with its replies (ShopEvalDB.GetShopEvalAndReply(seid), 016 ShopEvalDetailView.aspx.cs):
-- 0 the evaluation, 1 its replies (oldest first).
CREATE OR REPLACE FUNCTION XpProc_ShopEval_Select(seid integer DEFAULT NULL, OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs1 FOR SELECT e.* FROM ShopEval e WHERE e.ShopEvalID = $1;
  OPEN _rs2 FOR SELECT r.* FROM EvalReply r WHERE r.ShopEvalID = $1 ORDER BY r.ReplyTime, r.EvalReplyID;
END $$;
GO
-- Audits a shop rating.
CREATE OR REPLACE FUNCTION XpProc_ShopEval_Update(seid integer DEFAULT NULL, status integer DEFAULT NULL, auditor integer DEFAULT NULL,
  auditorName varchar DEFAULT NULL, ip varchar DEFAULT NULL, remark varchar DEFAULT NULL, INOUT isErrorFlag integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  UPDATE ShopEval e SET Status = COALESCE(status, e.Status), Auditor = COALESCE(auditor, 0), AuditorName = COALESCE(auditorName, ''),
      AuditorIP = COALESCE(ip, ''), AuditRemark = COALESCE(remark, ''), AuditTime = now()
    WHERE e.shopEvalID = seid;
  isErrorFlag := CASE WHEN FOUND THEN 0 ELSE 1 END;
END $$;
GO
-- The shown evaluations of shop sid, a page of them, with their replies (ShopEvalDB.GetShopEvalAndReply,
-- 015 Store ShopEval.aspx.cs): sort 1 good (PingFen 4 and up), 2 middling (2 to 4), 3 bad (under 2),
-- else all, newest first. 4 result sets: 0 the evaluations, 1 their replies (related by ShopEvalID),
-- 2 the shop's average scores (Pj1..Pj4, PingFen, Total), 3 the counts and shares of good, middling
-- and bad evaluations. totalCount / totalPage count the evaluations of the sort; errorFlag 0.
CREATE OR REPLACE FUNCTION XpProc_ShopEvalAndReply_Select(INOUT errorFlag integer DEFAULT NULL,
  INOUT totalCount integer DEFAULT NULL,
  INOUT totalPage integer DEFAULT NULL,
  pageSize integer DEFAULT NULL,
  pageNo integer DEFAULT NULL,
  sort varchar DEFAULT NULL,
  sid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE n integer := GREATEST(COALESCE(pageSize, 10), 1); pg integer := GREATEST(COALESCE(pageNo, 1), 1); v_ids integer[];
  v_s text := btrim(COALESCE(sort, '0'));
BEGIN
  v_ids := ARRAY(SELECT e.ShopEvalID FROM ShopEval e WHERE e.SupplierID = COALESCE(sid, 0) AND e.Status = 1
    AND CASE v_s WHEN '1' THEN e.PingFen >= 4 WHEN '2' THEN e.PingFen >= 2 AND e.PingFen < 4 WHEN '3' THEN e.PingFen < 2 ELSE true END
    ORDER BY e.AddTime DESC, e.ShopEvalID DESC);
  totalCount := COALESCE(array_length(v_ids, 1), 0);
  totalPage := (totalCount + n - 1) / n;
  v_ids := v_ids[(pg - 1) * n + 1 : pg * n];
  OPEN _rs1 FOR SELECT e.* FROM unnest(v_ids) WITH ORDINALITY AS x(id, o) JOIN ShopEval e ON e.ShopEvalID = x.id ORDER BY x.o;
  OPEN _rs2 FOR SELECT r.* FROM EvalReply r WHERE r.ShopEvalID = ANY (v_ids) ORDER BY r.ShopEvalID, r.ReplyTime, r.EvalReplyID;
  OPEN _rs3 FOR SELECT COALESCE(round(avg(e.Pj1), 2), 0) AS Pj1, COALESCE(round(avg(e.Pj2), 2), 0) AS Pj2, COALESCE(round(avg(e.Pj3), 2), 0) AS Pj3,
      COALESCE(round(avg(e.Pj4), 2), 0) AS Pj4, COALESCE(round(avg(e.PingFen), 2), 0) AS PingFen, count(*)::integer AS Total
    FROM ShopEval e WHERE e.SupplierID = COALESCE(sid, 0) AND e.Status = 1;
  OPEN _rs4 FOR SELECT count(*) FILTER (WHERE e.PingFen >= 4)::integer AS GoodNum,
      count(*) FILTER (WHERE e.PingFen >= 2 AND e.PingFen < 4)::integer AS MiddleNum,
      count(*) FILTER (WHERE e.PingFen < 2)::integer AS BadNum, count(*)::integer AS Total,
      CASE WHEN count(*) = 0 THEN 0 ELSE round(100.0 * count(*) FILTER (WHERE e.PingFen >= 4) / count(*), 2) END AS GoodPercent,
      CASE WHEN count(*) = 0 THEN 0 ELSE round(100.0 * count(*) FILTER (WHERE e.PingFen >= 2 AND e.PingFen < 4) / count(*), 2) END AS MiddlePercent,
      CASE WHEN count(*) = 0 THEN 0 ELSE round(100.0 * count(*) FILTER (WHERE e.PingFen < 2) / count(*), 2) END AS BadPercent
    FROM ShopEval e WHERE e.SupplierID = COALESCE(sid, 0) AND e.Status = 1;
  errorFlag := 0;
END $$;
GO
-- Stock in (flag 1) or out (other flags) for goods (Storage.AddStorage): goodsIDs, amounts and
-- remarks are comma separated, item by item. Each goods' storage and its product's follow, and a
-- Storage row records it (Warehousing 1 / -1, Leave = the storage after). errorFlag 0 when done,
-- 1 when a goods is unknown (nothing is changed then).
CREATE OR REPLACE FUNCTION XpProc_Storage_Add(INOUT errorFlag integer DEFAULT NULL,
  goodsIDs varchar DEFAULT NULL,
  amounts varchar DEFAULT NULL,
  remarks varchar DEFAULT NULL,
  flag integer DEFAULT NULL,
  adminid integer DEFAULT NULL,
  adminname varchar DEFAULT NULL,
  realname varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE ag text[] := xp_split(goodsIDs); aa text[] := xp_split(amounts); ar text[] := xp_split(remarks); i integer;
  v_dir integer := CASE WHEN COALESCE(flag, 1) = 1 THEN 1 ELSE -1 END;
BEGIN
  errorFlag := xp_storage_move(ag, aa, ar, array_fill(v_dir::text, ARRAY[COALESCE(array_length(ag, 1), 0)]), NULL, adminid, false);
END $$;
GO
-- A stock check (StorageCheckDB.AddStorageCheck, 012 StorageCheckAdd.aspx.cs): goods goodsIDs get
-- amounts more (warehousings item 1) or less (-1 / 0) stock, recorded in StorageCheck under the issue.
-- errorFlag 0 and a message when done, 1 when a goods is unknown or an amount wrong.
CREATE OR REPLACE FUNCTION XpProc_StorageCheck_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  goodsIDs varchar DEFAULT NULL,
  warehousings varchar DEFAULT NULL,
  amounts varchar DEFAULT NULL,
  remarks varchar DEFAULT NULL,
  issue varchar DEFAULT NULL,
  adminid integer DEFAULT NULL,
  adminname varchar DEFAULT NULL,
  realname varchar DEFAULT NULL,
  ip varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := xp_storage_move(xp_split(goodsIDs), xp_split(amounts), xp_split(remarks), xp_split(warehousings), issue, adminid, true);
  errorMsg := CASE WHEN errorFlag = 0 THEN '盘点成功' ELSE '盘点失败：商品或数量不正确' END;
  IF errorFlag = 0 THEN
    PERFORM xp_adminlog(adminid, adminname, ip, '库存盘点：期号 ' || COALESCE(issue, ''));
  END IF;
END $$;
GO
-- Deletes a supplier's shop categories (comma separated cid), not those of other suppliers.
CREATE OR REPLACE FUNCTION XpProc_SubCategory_Delete(cid varchar DEFAULT NULL, sid integer DEFAULT NULL, OUT _rowcount integer)
LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM SubCategory s WHERE s.cid = ANY (xp_splitint(XpProc_SubCategory_Delete.cid))
    AND (XpProc_SubCategory_Delete.sid IS NULL OR s.sid = XpProc_SubCategory_Delete.sid);
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
  -- the parents' childs follow (the list offers a delete link only for a category without children)
  UPDATE SubCategory p SET childs = (SELECT count(*) FROM SubCategory k WHERE k.parentid = p.cid::varchar AND k.sid = p.sid)
    WHERE XpProc_SubCategory_Delete.sid IS NULL OR p.sid = XpProc_SubCategory_Delete.sid;
END $$;
GO
-- Adds a shop's own category (SubCategoryDB.AddSubCategory; 016 Store_Category_Add.aspx.cs,
-- Store_SubCategory_Add.cs) under parentid (0 or empty: top level, depth 1); the parent's childs go up.
-- cid is numbered within the shop: 10, 11, ... at the top, the parent's cid and two digits below it (1001, 1002, ...),
-- as 018 PdtDB.GetPdtTable and 016 ProductList.aspx.cs read it (left(cid,2) = a top category, 4 digits = one under it).
-- Rows affected 1 when added (the callers test > 0).
CREATE OR REPLACE FUNCTION XpProc_SubCategory_Insert(cname varchar DEFAULT NULL,
  logo varchar DEFAULT NULL,
  parentid varchar DEFAULT NULL,
  catad varchar DEFAULT NULL,
  pagesize integer DEFAULT NULL,
  sort integer DEFAULT NULL,
  stype smallint DEFAULT NULL,
  status integer DEFAULT NULL,
  sid integer DEFAULT NULL,
  OUT _rowcount integer)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_parent integer := 0; v_depth integer := 1; v_cid integer;
BEGIN
  _rowcount := 0;
  IF COALESCE(btrim(cname), '') = '' THEN RETURN; END IF;
  IF btrim(COALESCE(parentid, '')) ~ '^[0-9]+$' AND btrim(parentid)::integer > 0 THEN
    SELECT s.cid, s.depth + 1 INTO v_parent, v_depth FROM SubCategory s WHERE s.cid = btrim(parentid)::integer AND s.sid = COALESCE(sid, 0);
    IF NOT FOUND THEN RETURN; END IF;
  END IF;
  SELECT COALESCE(max(s.cid), CASE WHEN v_parent > 0 THEN v_parent * 100 ELSE 9 END) + 1 INTO v_cid FROM SubCategory s
    WHERE s.sid = COALESCE(sid, 0) AND COALESCE(NULLIF(btrim(s.parentid), ''), '0') = v_parent::varchar;
  INSERT INTO SubCategory (cid, cname, logo, parentid, depth, catad, childs, pdtnum, pagesize, sort, stype, status, sid, addtime)
    VALUES (v_cid, btrim(cname), COALESCE(logo, ''), v_parent::varchar, v_depth, COALESCE(catad, ''), 0, 0, COALESCE(pagesize, 0), COALESCE(sort, 0),
      COALESCE(stype, 0), COALESCE(status, 0), COALESCE(sid, 0), now());
  GET DIAGNOSTICS _rowcount = ROW_COUNT;
  IF v_parent > 0 THEN
    UPDATE SubCategory s SET childs = (SELECT count(*) FROM SubCategory k WHERE k.parentid = v_parent::varchar AND k.sid = s.sid) WHERE s.cid = v_parent AND s.sid = COALESCE(sid, 0);
  END IF;
END $$;
GO
-- A shop's own categories (SubCategoryDB.GetAllSubCategorysBySid, read by ordinal: cid, cname, logo,
-- parentid, depth, catad, childs, pdtnum, pagesize, sort, stype, status, sid, addtime), as a tree:
-- each category followed by those under it, by sort.
CREATE OR REPLACE FUNCTION XpProc_SubCategory_Select(sid integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR
    WITH RECURSIVE t AS (
      SELECT s.cid, ARRAY[s.sort, s.cid] AS path FROM SubCategory s
        WHERE s.sid = COALESCE($1, 0) AND COALESCE(NULLIF(s.parentid, ''), '0') = '0'
      UNION ALL
      SELECT s.cid, t.path || ARRAY[s.sort, s.cid] FROM SubCategory s JOIN t ON s.parentid = t.cid::varchar
        WHERE s.sid = COALESCE($1, 0) AND array_length(t.path, 1) < 40)
    SELECT s.cid, s.cname, s.logo, s.parentid, s.depth, s.catad, s.childs,
      (SELECT count(*) FROM Product p WHERE p.subcategoryid = s.cid::varchar AND p.SupplierID = s.sid AND COALESCE(p.IsDel, 0) = 0)::integer AS pdtnum,
      s.pagesize, s.sort, s.stype, s.status, s.sid, s.addtime
    FROM t JOIN SubCategory s ON s.cid = t.cid AND s.sid = COALESCE($1, 0) ORDER BY t.path;
END $$;
GO
-- Adds a suit (products sold together at suit prices) with its goods.
CREATE OR REPLACE FUNCTION XpProc_Suit_Add(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, suitname varchar DEFAULT NULL,
  stock integer DEFAULT NULL, begintime timestamp DEFAULT NULL, endtime timestamp DEFAULT NULL, pids varchar DEFAULT NULL, gids varchar DEFAULT NULL,
  prices varchar DEFAULT NULL, nums varchar DEFAULT NULL, sorts varchar DEFAULT NULL, ms varchar DEFAULT NULL, scores varchar DEFAULT NULL,
  remark varchar DEFAULT NULL, adduser integer DEFAULT NULL, addusername varchar DEFAULT NULL, supplierid integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_id integer;
BEGIN
  errorFlag := 1;
  IF COALESCE(btrim(suitname), '') = '' THEN errorMsg := '请输入套装名称'; RETURN; END IF;
  IF COALESCE(array_length(xp_splitint(pids), 1), 0) < 2 THEN errorMsg := '套装至少要有两个商品'; RETURN; END IF;
  IF endtime IS NOT NULL AND begintime IS NOT NULL AND endtime < begintime THEN errorMsg := '结束时间不能早于开始时间'; RETURN; END IF;
  INSERT INTO Suit (SuitName, Stock, BeginTime, EndTime, Remark, AddUser, AddUserName, SupplierID)
    VALUES (suitname, COALESCE(stock, 0), begintime, endtime, COALESCE(remark, ''), COALESCE(adduser, 0), COALESCE(addusername, ''), COALESCE(supplierid, 0))
    RETURNING SuitID INTO v_id;
  PERFORM xp_suit_setgoods(v_id, pids, gids, prices, nums, sorts, ms, scores);
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- Deletes suits (comma separated ids) with their goods.
CREATE OR REPLACE FUNCTION XpProc_Suit_Delete(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, suitids varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
DECLARE ids integer[] := xp_splitint(suitids);
BEGIN
  errorFlag := 1;
  IF COALESCE(array_length(ids, 1), 0) = 0 THEN errorMsg := '请选择套装'; RETURN; END IF;
  DELETE FROM SuitGoods WHERE SuitID = ANY (ids);
  DELETE FROM Suit WHERE SuitID = ANY (ids);
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- Changes a suit and its goods.
CREATE OR REPLACE FUNCTION XpProc_Suit_Update(INOUT errorFlag integer DEFAULT NULL, INOUT errorMsg varchar DEFAULT NULL, suitid integer DEFAULT NULL,
  suitname varchar DEFAULT NULL, stock integer DEFAULT NULL, begintime timestamp DEFAULT NULL, endtime timestamp DEFAULT NULL, pids varchar DEFAULT NULL,
  gids varchar DEFAULT NULL, prices varchar DEFAULT NULL, nums varchar DEFAULT NULL, sorts varchar DEFAULT NULL, ms varchar DEFAULT NULL,
  scores varchar DEFAULT NULL, remark varchar DEFAULT NULL, updateuser integer DEFAULT NULL, updateusername varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  errorFlag := 1;
  IF COALESCE(array_length(xp_splitint(pids), 1), 0) < 2 THEN errorMsg := '套装至少要有两个商品'; RETURN; END IF;
  UPDATE Suit s SET SuitName = COALESCE(suitname, s.SuitName), Stock = COALESCE(stock, s.Stock), BeginTime = begintime, EndTime = endtime,
      Remark = COALESCE(remark, s.Remark), UpdateUser = COALESCE(updateuser, 0), UpdateUserName = COALESCE(updateusername, '')
    WHERE s.SuitID = suitid;
  IF NOT FOUND THEN errorMsg := '套装不存在'; RETURN; END IF;
  PERFORM xp_suit_setgoods(suitid, pids, gids, prices, nums, sorts, ms, scores);
  errorFlag := 0; errorMsg := '';
END $$;
GO
-- The suits, a page of them, newest first, with the number of their goods and their price.
CREATE OR REPLACE FUNCTION XpProc_SuitList_Get(INOUT totalCount integer DEFAULT NULL, pageNo integer DEFAULT NULL, pageSize integer DEFAULT NULL,
  OUT _rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE r record;
BEGIN
  r := xp_pageopen('SELECT s.*, (SELECT count(*) FROM SuitGoods sg WHERE sg.SuitID = s.SuitID) AS GoodsNum,
      (SELECT COALESCE(SUM(sg.SuitPrice * sg.SuitNum), 0) FROM SuitGoods sg WHERE sg.SuitID = s.SuitID) AS SuitPrice FROM Suit s', 'SuitID DESC', pageSize, pageNo);
  totalCount := r.total; _rs := r.rs;
END $$;
GO
-- A suit for editing: 0 the suit, 1 its goods with their products; pids/gids its products and goods.
CREATE OR REPLACE FUNCTION XpProc_SuitRelatedInfo_Get(INOUT pids varchar DEFAULT NULL, INOUT gids varchar DEFAULT NULL, suitid integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  SELECT COALESCE(string_agg(sg.ProductID::text, ',' ORDER BY sg.Sort, sg.ProductID), ''), COALESCE(string_agg(sg.GoodsID::text, ',' ORDER BY sg.Sort, sg.ProductID), '')
    INTO pids, gids FROM SuitGoods sg WHERE sg.SuitID = suitid;
  OPEN _rs1 FOR SELECT s.* FROM Suit s WHERE s.SuitID = suitid;
  OPEN _rs2 FOR SELECT sg.*, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ImgFolder, g.GoodsName, g.GoodsNo,
      g.MemberPrice AS GoodsPrice
    FROM SuitGoods sg JOIN Product p ON p.ProductID = sg.ProductID LEFT JOIN Goods g ON g.GoodsID = sg.GoodsID
    WHERE sg.SuitID = suitid ORDER BY sg.Sort, sg.ProductID;
END $$;
GO
-- Deletes a supplier with its shop administrators and navigation bar (012 Supplier.aspx.cs:413); ErrorMsg is shown either way.
CREATE OR REPLACE FUNCTION XpProc_Supplier_ShopAdmin_Delete(supplierID integer DEFAULT NULL,
  INOUT ErrorFlag integer DEFAULT NULL,
  INOUT ErrorMsg varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  ErrorFlag := 1;
  IF NOT EXISTS (SELECT 1 FROM Supplier s WHERE s.SupplierID = $1) THEN ErrorMsg := '商家不存在'; RETURN; END IF;
  DELETE FROM ShopAdmin a WHERE a.supplierid = $1;
  DELETE FROM NavBar n WHERE n.SupplierID = $1;
  DELETE FROM Supplier s WHERE s.SupplierID = $1;
  ErrorFlag := 0; ErrorMsg := '删除成功';
END $$;
GO
-- A supplier and its shop administrator (back office 012 Supplier.aspx.cs:348 -> SupplierDB.cs:243): the administrator signs in to the
-- supplier centre with the supplier's name and password. errorFlag 1 when the name is taken; supplierid = the new supplier.
CREATE OR REPLACE FUNCTION XpProc_Supplier_ShopAdmin_Insert(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  INOUT supplierid integer DEFAULT NULL,
  supplierName varchar DEFAULT NULL,
  logo varchar DEFAULT NULL,
  description varchar DEFAULT NULL,
  address varchar DEFAULT NULL,
  phone varchar DEFAULT NULL,
  contacter varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  banner varchar DEFAULT NULL,
  contactInfo varchar DEFAULT NULL,
  auditor integer DEFAULT NULL,
  auditorName varchar DEFAULT NULL,
  expireTime timestamp DEFAULT NULL,
  password varchar DEFAULT NULL,
  BankName varchar DEFAULT NULL,
  BankAccount varchar DEFAULT NULL,
  BankNo varchar DEFAULT NULL,
  BankAddress varchar DEFAULT NULL,
  CategoryNo varchar DEFAULT NULL,
  BPRate double precision DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_name varchar := btrim(COALESCE($4, '')); v_id integer;
BEGIN
  errorFlag := 1; supplierid := -1;
  IF v_name = '' THEN errorMsg := '商家名称不能为空'; RETURN; END IF;
  IF EXISTS (SELECT 1 FROM Supplier s WHERE s.SupplierName = v_name) OR EXISTS (SELECT 1 FROM ShopAdmin a WHERE a.username = v_name) THEN
    errorMsg := '商家名称已存在'; RETURN;
  END IF;
  INSERT INTO Supplier (SupplierName, Logo, Description, Address, Phone, Contacter, Remark, Banner, ContactInfo, Auditor, AuditorName, AuditTime,
      ExpireTime, Password, bankname, bankaccount, bankno, bankaddress, categoryno, BPRate, Status, Shut, PdtNum, Reviews, AddTime, UpdateTime)
    VALUES (v_name, COALESCE($5, ''), COALESCE($6, ''), COALESCE($7, ''), COALESCE($8, ''), COALESCE($9, ''), COALESCE($10, ''), COALESCE($11, ''),
      COALESCE($12, ''), COALESCE($13, 0), COALESCE($14, ''), now(), $15, COALESCE($16, ''), COALESCE($17, ''), COALESCE($18, ''), COALESCE($19, ''),
      COALESCE($20, ''), COALESCE($21, ''), COALESCE($22, 0), 1, 0, 0, 0, now(), now())
    RETURNING SupplierID INTO v_id;
  INSERT INTO ShopAdmin (username, password, flag, power, supplierid, realname, phone, email, status, addtime)
    VALUES (v_name, COALESCE($16, ''), 1, '', v_id, COALESCE($9, ''), COALESCE($8, ''), '', 1, now());
  supplierid := v_id; errorFlag := 0; errorMsg := '添加商家成功';
END $$;
GO
-- a supplier's details in the order SupplierDB.cs:95-140 reads them by index
CREATE OR REPLACE FUNCTION XpProc_Supplier_ShopAdmin_Select(supplierID integer DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR SELECT s.SupplierID, COALESCE(s.SupplierName, '') AS SupplierName, COALESCE(s.Logo, '') AS Logo, COALESCE(s.Description, '') AS Description,
      COALESCE(s.Address, '') AS Address, COALESCE(s.Phone, '') AS Phone, COALESCE(s.Contacter, '') AS Contacter, COALESCE(s.Remark, '') AS Remark,
      COALESCE(s.AddTime, now()) AS AddTime, s.Banner, s.ContactInfo, s.Template, COALESCE(s.PdtNum, 0) AS PdtNum, s.Status, s.UpdateTime, s.AuditTime,
      s.Auditor, s.AuditorName, COALESCE(s.Shut, 0) AS Shut, s.Password, s.ExpireTime, COALESCE(s.Reviews, 0) AS Reviews,
      COALESCE(s.Pj1, 0) AS Pj1, COALESCE(s.Pj2, 0) AS Pj2, COALESCE(s.Pj3, 0) AS Pj3, COALESCE(s.Pj4, 0) AS Pj4, COALESCE(s.Pj5, 0) AS Pj5,
      s.Title, s.Keyword, s.Destn, s.bankname AS BankName, s.bankaccount AS BankAccount, s.bankno AS BankNo, s.bankaddress AS BankAddress,
      s.categoryno AS CategoryNo, s.BPRate, s.PingFen, s.TopAD
    FROM Supplier s WHERE s.SupplierID = $1;
END $$;
GO
-- A supplier's details (012 Supplier.aspx.cs:294, 016 SupplierInfo.aspx.cs:143); values not given (NULL) and an empty password stay as
-- they are; a new password is also its shop administrators' password. ErrorFlag 0 = changed, 1 = no such supplier.
CREATE OR REPLACE FUNCTION XpProc_Supplier_ShopAdmin_Update(INOUT ErrorFlag integer DEFAULT NULL,
  supplierID integer DEFAULT NULL,
  supplierName varchar DEFAULT NULL,
  logo varchar DEFAULT NULL,
  description varchar DEFAULT NULL,
  address varchar DEFAULT NULL,
  phone varchar DEFAULT NULL,
  contacter varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  banner varchar DEFAULT NULL,
  contactInfo varchar DEFAULT NULL,
  auditor integer DEFAULT NULL,
  auditorName varchar DEFAULT NULL,
  expireTime timestamp DEFAULT NULL,
  password varchar DEFAULT NULL,
  BankName varchar DEFAULT NULL,
  BankAccount varchar DEFAULT NULL,
  BankNo varchar DEFAULT NULL,
  BankAddress varchar DEFAULT NULL,
  CategoryNo varchar DEFAULT NULL,
  BPRate double precision DEFAULT NULL,
  TopAD text DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE s record;
BEGIN
  ErrorFlag := 1;
  SELECT t.* INTO s FROM Supplier t WHERE t.SupplierID = $2;
  IF NOT FOUND THEN RETURN; END IF;
  UPDATE Supplier t SET SupplierName = COALESCE(NULLIF(btrim($3), ''), t.SupplierName), Logo = COALESCE($4, t.Logo), Description = COALESCE($5, t.Description),
      Address = COALESCE($6, t.Address), Phone = COALESCE($7, t.Phone), Contacter = COALESCE($8, t.Contacter), Remark = COALESCE($9, t.Remark),
      Banner = COALESCE($10, t.Banner), ContactInfo = COALESCE($11, t.ContactInfo), Auditor = COALESCE($12, t.Auditor),
      AuditorName = COALESCE($13, t.AuditorName), ExpireTime = COALESCE($14, t.ExpireTime), Password = COALESCE(NULLIF($15, ''), t.Password),
      bankname = COALESCE($16, t.bankname), bankaccount = COALESCE($17, t.bankaccount), bankno = COALESCE($18, t.bankno),
      bankaddress = COALESCE($19, t.bankaddress), categoryno = COALESCE($20, t.categoryno), BPRate = COALESCE($21, t.BPRate), TopAD = COALESCE($22, t.TopAD),
      UpdateTime = now()
    WHERE t.SupplierID = $2;
  IF COALESCE($15, '') <> '' THEN UPDATE ShopAdmin a SET password = $15 WHERE a.supplierid = $2 AND a.username = s.SupplierName; END IF;
  IF NULLIF(btrim($3), '') IS NOT NULL AND btrim($3) <> s.SupplierName THEN
    UPDATE ShopAdmin a SET username = btrim($3) WHERE a.supplierid = $2 AND a.username = s.SupplierName
      AND NOT EXISTS (SELECT 1 FROM ShopAdmin b WHERE b.username = btrim($3));
  END IF;
  ErrorFlag := 0;
END $$;
GO
-- A supplier's shop (SupplierDB.cs:33): Tables[0] the supplier, Tables[1] its navigation bar.
CREATE OR REPLACE FUNCTION XpProc_SupplierInfo_Get(sid integer DEFAULT NULL,
  OUT _rs1 refcursor,
  OUT _rs2 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
  OPEN _rs1 FOR SELECT s.* FROM Supplier s WHERE s.SupplierID = $1;
  OPEN _rs2 FOR SELECT n.* FROM NavBar n WHERE n.SupplierID = $1 ORDER BY n.Sort, n.NavBarID;
END $$;
GO
-- supplier login (ShopAdminDB.cs:58-72 reads by index): 0 id, 1 username, 2 password, 3 flag, 4 power, 5 supplierid, 6 realname, 7 phone,
-- 8 email, 9 status, 10 addtime
CREATE OR REPLACE FUNCTION XpProc_SupplierLogin_Select(username varchar DEFAULT NULL, password varchar DEFAULT NULL, OUT _rs refcursor)
LANGUAGE plpgsql AS $$
BEGIN
  OPEN _rs FOR SELECT a.ID, COALESCE(a.username, '') AS username, COALESCE(a.password, '') AS password, a.flag, COALESCE(a.power, '') AS power,
      COALESCE(a.supplierid, 0) AS supplierid, a.realname, a.phone, a.email, a.status, COALESCE(a.addtime, now()) AS addtime
    FROM ShopAdmin a WHERE a.username = $1 AND a.password = $2 ORDER BY a.ID LIMIT 1;
END $$;
GO
-- group-buy list (TGProducts.aspx.cs:81): Tables[0] the page of group-buy goods, [1] the best sold running ones, [2] the coming ones,
-- [3] the latest ended ones. number: a category id (0 all); sort 1 price high-low, 2 price low-high, 3 sales high-low, 4 sales low-high;
-- status 1 coming, 2 running, 3 ended, else all
CREATE OR REPLACE FUNCTION XpProc_TGGoodsList_Select(INOUT totalpage integer DEFAULT NULL, INOUT totalcount integer DEFAULT NULL,
  INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, cid varchar DEFAULT NULL, pagesize integer DEFAULT NULL,
  pageno integer DEFAULT NULL, number varchar DEFAULT NULL, sort integer DEFAULT NULL, status integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE n integer := GREATEST(COALESCE($6, 12), 1); pg integer := GREATEST(COALESCE($7, 1), 1); v_no text;
BEGIN
  errorflag := 0; errormsg := '';
  IF $8 ~ '^[0-9]+$' AND $8::integer > 0 THEN SELECT c.CategoryNo::text INTO v_no FROM Category c WHERE c.CategoryID = $8::integer; END IF;
  SELECT count(*) INTO totalcount FROM xp_tggoods(v_no) t WHERE COALESCE($10, 0) NOT IN (1, 2, 3) OR t.TGStatus = $10;
  totalpage := (totalcount + n - 1) / n;
  OPEN _rs1 FOR SELECT t.* FROM xp_tggoods(v_no) t WHERE COALESCE($10, 0) NOT IN (1, 2, 3) OR t.TGStatus = $10
    ORDER BY CASE $9 WHEN 1 THEN -t.PmtPrice WHEN 2 THEN t.PmtPrice WHEN 3 THEN -t.TGSaleNum WHEN 4 THEN t.TGSaleNum ELSE 0 END, t.TGSort DESC, t.ID DESC
    LIMIT n OFFSET (pg - 1) * n;
  OPEN _rs2 FOR SELECT t.* FROM xp_tggoods(v_no) t WHERE t.TGStatus = 2 ORDER BY t.TGSaleNum DESC, t.ID DESC LIMIT 5;
  OPEN _rs3 FOR SELECT t.* FROM xp_tggoods(v_no) t WHERE t.TGStatus = 1 ORDER BY t.BeginTime, t.ID LIMIT 5;
  OPEN _rs4 FOR SELECT t.* FROM xp_tggoods(v_no) t WHERE t.TGStatus = 3 ORDER BY t.EndTime DESC, t.ID DESC LIMIT 5;
END $$;
GO
-- group-buy goods page (TGShow.aspx.cs:70): Tables[0] the goods with its rule, [1]-[3] as the list's side lists, [4] who joined (BuyRecored)
CREATE OR REPLACE FUNCTION XpProc_TGGoodsRelateInfo_Get(INOUT errorflag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL, id integer DEFAULT NULL,
  OUT _rs1 refcursor, OUT _rs2 refcursor, OUT _rs3 refcursor, OUT _rs4 refcursor, OUT _rs5 refcursor)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE v_pid integer;
BEGIN
  errorflag := 0; errormsg := '';
  SELECT l.ProductID INTO v_pid FROM PmtGoodsList l WHERE l.PmtGoodsID = $3;
  IF v_pid IS NULL THEN errorflag := 1; errormsg := '团购商品不存在'; END IF;
  OPEN _rs1 FOR SELECT l.PmtGoodsID AS ID, l.RuleID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.SaleNum AS TGSaleNum, r.RuleName, r.BeginTime, r.EndTime,
      r.Remark AS Description, r.RuleAD, CASE WHEN now() < r.BeginTime THEN 1 WHEN now() > r.EndTime THEN 3 ELSE 2 END AS TGStatus,
      GREATEST(COALESCE(l.PmtNum, 0) - COALESCE(l.SaleNum, 0), 0) AS Balance, g.GoodsName, g.GoodsNo, g.Storage AS GoodsStorage,
      p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder, p.ShortDesc, p.Description AS ProductDescription,
      p.Spec, p.SpecDesc, p.SkuMap, p.Unit, p.Weight
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID LEFT JOIN Goods g ON g.GoodsID = l.GoodsID
    WHERE l.PmtGoodsID = $3;
  OPEN _rs2 FOR SELECT l.PmtGoodsID AS ID, l.PmtPrice, p.ProductID, p.ProductName, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID
    WHERE r.PmtType = '3' AND r.Status = 1 AND now() BETWEEN r.BeginTime AND r.EndTime AND l.PmtGoodsID <> $3 ORDER BY l.SaleNum DESC LIMIT 5;
  OPEN _rs3 FOR SELECT l.PmtGoodsID AS ID, l.PmtPrice, p.ProductID, p.ProductName, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID
    WHERE r.PmtType = '3' AND r.Status = 1 AND now() < r.BeginTime ORDER BY r.BeginTime LIMIT 5;
  OPEN _rs4 FOR SELECT l.PmtGoodsID AS ID, l.PmtPrice, p.ProductID, p.ProductName, p.MarketPrice, p.ThumbnailImg, p.ImgFolder
    FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID
    WHERE r.PmtType = '3' AND r.Status = 1 AND now() > r.EndTime ORDER BY r.EndTime DESC LIMIT 5;
  OPEN _rs5 FOR SELECT b.* FROM BuyRecored b WHERE b.PdtID = v_pid ORDER BY b.BuyTime DESC, b.BuyRecoredID DESC LIMIT 50;
END $$;
GO
-- Joining a group-buy (019 TGShow.aspx.cs:104): the goods must be on offer in a running group-buy rule (PmtType 3), within its quantity and
-- its limit per member; a booking (MemberBookTG, made an order by XpProc_OrderTG_BatchMake) and a BuyRecored row (the goods page's list of
-- buyers), the goods' sold count raised. balance = what is left; errorFlag 0 = joined.
CREATE OR REPLACE FUNCTION XpProc_TuanGou_Add(INOUT balance integer DEFAULT NULL, INOUT errorFlag integer DEFAULT NULL, INOUT errormsg varchar DEFAULT NULL,
  ruleid integer DEFAULT NULL, productid integer DEFAULT NULL, goodsid integer DEFAULT NULL, memberid integer DEFAULT NULL, addip varchar DEFAULT NULL,
  receiverName varchar DEFAULT NULL, receiverAddress varchar DEFAULT NULL, receiverPostalCode varchar DEFAULT NULL, receiverPhone varchar DEFAULT NULL,
  receiverMobile varchar DEFAULT NULL, quantity integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE l record; v_qty integer := COALESCE($14, 1); v_had integer; v_name varchar;
BEGIN
  errorFlag := 1; errormsg := ''; balance := 0;
  SELECT x.*, r.BeginTime, r.EndTime, r.Status AS RuleStatus INTO l FROM PmtGoodsList x JOIN PmtRule r ON r.RuleID = x.RuleID
    WHERE x.RuleID = $4 AND x.ProductID = $5 AND (COALESCE($6, 0) <= 0 OR COALESCE(x.GoodsID, 0) = $6) AND r.PmtType = '3'
    ORDER BY x.PmtGoodsID LIMIT 1 FOR UPDATE OF x;
  IF NOT FOUND THEN errormsg := '团购商品不存在'; RETURN; END IF;
  balance := GREATEST(COALESCE(l.PmtNum, 0) - COALESCE(l.SaleNum, 0), 0);
  IF COALESCE(l.RuleStatus, 0) <> 1 OR now() < l.BeginTime THEN errormsg := '团购还未开始'; RETURN; END IF;
  IF now() > l.EndTime THEN errormsg := '团购已结束'; RETURN; END IF;
  IF v_qty <= 0 THEN errormsg := '数量必须大于0'; RETURN; END IF;
  IF btrim(COALESCE($9, '')) = '' OR btrim(COALESCE($10, '')) = '' THEN errormsg := '请填写收货人和地址'; RETURN; END IF;
  IF COALESCE(l.PmtNum, 0) > 0 AND v_qty > balance THEN errormsg := '剩余数量不足'; RETURN; END IF;
  SELECT COALESCE(sum(b.Quantity), 0) INTO v_had FROM BuyRecored b WHERE b.PdtID = l.ProductID AND b.MemberID = COALESCE($7, 0) AND b.Type = 3
    AND b.BuyTime BETWEEN l.BeginTime AND l.EndTime;
  IF COALESCE(l.LimitNum, 0) > 0 AND v_had + v_qty > l.LimitNum THEN errormsg := '超过每人限购数量' || l.LimitNum::text; RETURN; END IF;
  SELECT m.Name INTO v_name FROM Member m WHERE m.MemberID = $7;
  INSERT INTO BuyRecored (PdtID, PdtName, MemberID, MemberName, BuyerName, Address, Phone, Quantity, BuyTime, Status, Type, OrderID)
    SELECT l.ProductID, p.ProductName, COALESCE($7, 0), COALESCE(v_name, ''), btrim($9),
      btrim($10) || CASE WHEN COALESCE($11, '') <> '' THEN ' ' || $11 ELSE '' END, COALESCE(NULLIF($13, ''), $12, ''), v_qty, now(), 0, 3, 0
    FROM Product p WHERE p.ProductID = l.ProductID;
  INSERT INTO MemberBookTG (RuleID, GID, ProductID, GoodsID, MemberID, MemberName, AddIP, ReceiverName, ReceiverAddress, ReceiverPostalCode,
      ReceiverPhone, ReceiverMobile, Quantity, PmtPrice, AddTime, Status, OrderID, OrderNo)
    VALUES (l.RuleID, l.PmtGoodsID, l.ProductID, COALESCE(l.GoodsID, 0), COALESCE($7, 0), COALESCE(v_name, ''), COALESCE($8, ''), btrim($9), btrim($10),
      COALESCE($11, ''), COALESCE($12, ''), COALESCE($13, ''), v_qty, l.PmtPrice, now(), 0, 0, '');
  UPDATE PmtGoodsList x SET SaleNum = COALESCE(x.SaleNum, 0) + v_qty WHERE x.PmtGoodsID = l.PmtGoodsID;
  balance := CASE WHEN COALESCE(l.PmtNum, 0) > 0 THEN balance - v_qty ELSE 0 END;
  errorFlag := 0; errormsg := '团购成功';
END $$;
GO
-- Finance, third step (the summary of an issue is exported for settling): the summary of the
-- issue, of one supplier (supplierID given) or of the whole shop (FinanceSummaries), with its
-- order details, goes from 2 (can be settled) to 3 (being settled). error 0: done, 1: nothing to do.
CREATE OR REPLACE FUNCTION XpProc_UpdateFinanceStatus_Step3(issue varchar DEFAULT NULL,
  INOUT error integer DEFAULT NULL, supplierID integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE n integer;
BEGIN
  IF supplierID IS NULL THEN
    UPDATE FinanceSummaries t SET Status = 3 WHERE t.Issue = issue AND t.Status = 2;
    GET DIAGNOSTICS n = ROW_COUNT;
    UPDATE FinanceSummary t SET Status = 3 WHERE t.Issue = issue AND t.Status = 2;
    UPDATE FinanceDetail t SET Status = 3 WHERE t.Issue = issue AND t.Status = 2;
  ELSE
    UPDATE FinanceSummary t SET Status = 3 WHERE t.Issue = issue AND t.SupplierID = supplierID AND t.Status = 2;
    GET DIAGNOSTICS n = ROW_COUNT;
    UPDATE FinanceDetail t SET Status = 3 WHERE t.Issue = issue AND t.SupplierID = supplierID AND t.Status = 2;
  END IF;
  error := CASE WHEN n > 0 THEN 0 ELSE 1 END;
END $$;
GO
-- Finance, fourth step (settled): the supplier's summary of the issue and its order details go
-- from 3 (being settled) to 4 (settled); once no summary of the issue is left unsettled, the
-- shop's summary of the issue (FinanceSummaries) is settled too.
CREATE OR REPLACE FUNCTION XpProc_UpdateFinanceStatus_Step4(INOUT errorflag integer DEFAULT NULL,
  INOUT errormsg varchar DEFAULT NULL,
  issue varchar DEFAULT NULL,
  supplierID integer DEFAULT NULL,
  serialNumber varchar DEFAULT NULL,
  remark varchar DEFAULT NULL,
  adminID integer DEFAULT NULL,
  realName varchar DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE st integer;
BEGIN
  errorflag := 1;
  SELECT t.Status INTO st FROM FinanceSummary t WHERE t.Issue = issue AND t.SupplierID = supplierID;
  IF NOT FOUND THEN errormsg := '没有该期的财务汇总'; RETURN; END IF;
  IF st = 4 THEN errormsg := '该期已结款完成'; RETURN; END IF;
  IF st <> 3 THEN errormsg := '请先导出该期的财务汇总表'; RETURN; END IF;
  UPDATE FinanceSummary t SET Status = 4 WHERE t.Issue = issue AND t.SupplierID = supplierID;
  UPDATE FinanceDetail t SET Status = 4 WHERE t.Issue = issue AND t.SupplierID = supplierID;
  IF NOT EXISTS (SELECT 1 FROM FinanceSummary t WHERE t.Issue = issue AND t.Status <> 4) THEN
    UPDATE FinanceSummaries t SET Status = 4 WHERE t.Issue = issue;
  END IF;
  errorflag := 0; errormsg := '';
END $$;
GO
-- A member finds an evaluation of shop type useful (flag 1) or not (ShopEvalDB.ShopEvalVote, 015 Store
-- ShopEval.aspx.cs): its YesNum or NotNum goes up. errorFlag 1 with a message for a visitor who is not
-- signed in or an unknown evaluation.
CREATE OR REPLACE FUNCTION XpProc_Vote_Add(INOUT errorFlag integer DEFAULT NULL,
  INOUT errorMsg varchar DEFAULT NULL,
  mid integer DEFAULT NULL,
  id integer DEFAULT NULL,
  type integer DEFAULT NULL,
  flag integer DEFAULT NULL)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
  IF COALESCE(mid, 0) <= 0 THEN errorFlag := 1; errorMsg := '请先登录'; RETURN; END IF;
  UPDATE ShopEval e SET YesNum = e.YesNum + CASE WHEN flag = 1 THEN 1 ELSE 0 END, NotNum = e.NotNum + CASE WHEN flag = 1 THEN 0 ELSE 1 END
    WHERE e.ShopEvalID = id AND (COALESCE(type, 0) <= 0 OR e.SupplierID = type);
  IF FOUND THEN errorFlag := 0; errorMsg := '投票成功'; ELSE errorFlag := 1; errorMsg := '评价不存在'; END IF;
END $$;
GO
-- Text of an order status (as OrderDB.GetOrderStatus shows it).
CREATE OR REPLACE FUNCTION xp_order_status_text(st integer) RETURNS varchar
LANGUAGE sql IMMUTABLE AS $$
  SELECT (ARRAY['未付款','部分付款','已付款','已确认','正在配货','部分发货','已发货','已签收','等待退款','已退款','交易取消','交易失败','交易完成'])[$1 + 1]
$$;
GO
-- Writes one row of an order's processing log (OrderOpLog) and moves the order to its new status.
CREATE OR REPLACE FUNCTION xp_order_setstatus(p_orderid integer, p_newstatus integer, p_operator integer, p_opname varchar, p_oprule varchar,
  p_opdesc varchar, p_opremark varchar) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE o record;
BEGIN
  SELECT * INTO o FROM Orders WHERE OrderID = p_orderid;
  IF NOT FOUND THEN RETURN; END IF;
  IF p_newstatus IS NOT NULL THEN
    UPDATE Orders SET Status = p_newstatus WHERE OrderID = p_orderid;
  END IF;
  INSERT INTO OrderOpLog (OrderID, OrderNo, PreStatus, PreStatusInfo, OPStatus, OPStatusInfo, Operator, OPName, OPTime, OPRule, OPDesc, OPRemark, Status)
  VALUES (p_orderid, COALESCE(o.OrderNo, ''), COALESCE(o.Status, 0), COALESCE(xp_order_status_text(o.Status), ''), COALESCE(p_newstatus, o.Status, 0),
    COALESCE(xp_order_status_text(COALESCE(p_newstatus, o.Status)), ''), COALESCE(p_operator, 0), COALESCE(p_opname, ''), now(), COALESCE(p_oprule, ''),
    COALESCE(p_opdesc, ''), COALESCE(p_opremark, ''), 1);
END $$;
GO
-- Puts an order's goods back in stock and gives back the advance payment it used (cancel).
CREATE OR REPLACE FUNCTION xp_order_giveback(p_orderid integer) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE o record;
BEGIN
  SELECT * INTO o FROM Orders WHERE OrderID = p_orderid;
  UPDATE Goods g SET Storage = g.Storage + op.Quantity FROM OrderProduct op
    WHERE op.OrderID = p_orderid AND op.GoodsID = g.GoodsID AND op.Ptype = 1;
  UPDATE Product p SET Storage = (SELECT COALESCE(SUM(g.Storage), 0) FROM Goods g WHERE g.ProductID = p.ProductID)
    WHERE p.ProductID IN (SELECT op.ProductID FROM OrderProduct op WHERE op.OrderID = p_orderid AND op.Ptype = 1);
  IF COALESCE(o.AdvancePayment, 0) > 0 AND COALESCE(o.MemberID, 0) > 0 THEN
    UPDATE Member SET AdvancePayment = COALESCE(AdvancePayment, 0) + o.AdvancePayment WHERE MemberID = o.MemberID;
    INSERT INTO AdvancePayment (MemberID, AdvancePayment, Remark, WorkPeople, AddTime) VALUES (o.MemberID, o.AdvancePayment, '取消订单 ' || COALESCE(o.OrderNo, ''), '', now());
  END IF;
  IF COALESCE(o.CouponsMemberID, 0) > 0 THEN
    UPDATE CouponsMember SET Status = 0, OrderID = 0, OrderNo = '' WHERE CouponsMemberID = o.CouponsMemberID;
  END IF;
END $$;
GO
-- Money received for an order (ReceivePay rows with IsReceive) less the money refunded.
CREATE OR REPLACE FUNCTION xp_order_paid(p_orderno varchar) RETURNS numeric
LANGUAGE sql STABLE AS $$
  SELECT COALESCE(SUM(CASE WHEN rp.IsReceive THEN rp.Money ELSE -rp.Money END), 0) FROM ReceivePay rp WHERE rp.OrderNo = $1
$$;
GO
-- Opens one page of the rows of a query (a full SELECT whose values are quoted into it), ordered
-- by orderby; total is the count of all rows of the query.
CREATE OR REPLACE FUNCTION xp_pageopen(query text, orderby text, pagesize integer, pageno integer, OUT total integer, OUT rs refcursor)
LANGUAGE plpgsql AS $$
DECLARE n integer := GREATEST(COALESCE(pagesize, 20), 1); p integer := GREATEST(COALESCE(pageno, 1), 1);
BEGIN
  EXECUTE 'SELECT count(*) FROM (' || query || ') q' INTO total;
  OPEN rs FOR EXECUTE 'SELECT * FROM (' || query || ') q ORDER BY ' || COALESCE(orderby, '1') || ' LIMIT ' || n || ' OFFSET ' || ((p - 1) * n);
END $$;
GO
-- A new coupon code: 12 characters, not yet used by any CouponsMember row.
CREATE OR REPLACE FUNCTION xp_coupon_code() RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE c varchar;
BEGIN
  LOOP
    c := upper(substr(md5(random()::text || clock_timestamp()::text), 1, 12));
    EXIT WHEN NOT EXISTS (SELECT 1 FROM CouponsMember WHERE CouponsCode = c);
  END LOOP;
  RETURN c;
END $$;
GO
-- The CouponsMember row a member names at checkout: by its id (UID), else by its code.
CREATE OR REPLACE FUNCTION xp_coupon_find(p_uid integer, p_code varchar, p_memberid integer) RETURNS integer
LANGUAGE sql STABLE AS $$
  SELECT cm.CouponsMemberID FROM CouponsMember cm
  WHERE (CASE WHEN COALESCE($1, 0) > 0 THEN cm.CouponsMemberID = $1 ELSE cm.CouponsCode = btrim(COALESCE($2, '')) END)
    AND (cm.MemberID = COALESCE($3, 0) OR COALESCE(cm.MemberID, 0) = 0)
  LIMIT 1
$$;
GO
-- Moves the category numbered oldno, with all its sub-categories, under the category numbered
-- newparentno (1: the top). Numbers nest by mul: the children of P are numbered P*mul+1 ..
-- P*mul+mul-1, so a category below oldno at j levels is oldno*mul^j + r; it becomes newno*mul^j + r,
-- newno being the next free child number of newparentno. ParentNo, ParentPath (the parents' numbers,
-- 0 at the top), Depth and the Child counts of the two parents follow. Returns the rows moved.
CREATE OR REPLACE FUNCTION xp_category_move(tab text, oldno numeric, newparentno numeric, mul numeric) RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE m numeric := COALESCE(NULLIF(mul, 0), 1000); newno numeric; oldparent numeric; n integer; lvl integer; pathtop text; depthtop integer;
BEGIN
  oldno := trunc(oldno); newparentno := trunc(COALESCE(newparentno, 1));
  EXECUTE format('SELECT trunc(ParentNo::numeric) FROM %I WHERE CategoryNo = $1', tab) INTO oldparent USING oldno;
  IF oldparent IS NULL OR oldparent = newparentno THEN RETURN 0; END IF;
  -- not under itself
  IF newparentno = oldno OR EXISTS (SELECT 1 FROM generate_series(1, 12) j WHERE trunc(newparentno / m ^ j) = oldno) THEN RETURN 0; END IF;
  EXECUTE format('SELECT COALESCE(MAX(trunc(CategoryNo::numeric)), $1 * $2) + 1 FROM %I WHERE CategoryNo BETWEEN $1 * $2 AND ($1 + 1) * $2 - 1', tab)
    INTO newno USING newparentno, m;
  IF newparentno = 1 THEN pathtop := '0'; depthtop := 0;
  ELSE
    EXECUTE format('SELECT COALESCE(NULLIF(ParentPath, %L), %L) || %L || $1::text, COALESCE(Depth, 0) + 1 FROM %I WHERE CategoryNo = $1', '', '0', ',', tab)
      INTO pathtop, depthtop USING newparentno;
    IF pathtop IS NULL THEN RETURN 0; END IF;
  END IF;
  CREATE TEMP TABLE IF NOT EXISTS xp_catmove (no numeric, lv integer, nno numeric, npar numeric) ON COMMIT DROP;
  DELETE FROM xp_catmove;
  EXECUTE format('INSERT INTO xp_catmove SELECT trunc(c.CategoryNo::numeric), s.j, $2 * $3 ^ s.j + (trunc(c.CategoryNo::numeric) - $1 * $3 ^ s.j), NULL
    FROM %I c JOIN LATERAL (SELECT MIN(j) AS j FROM generate_series(0, 12) j WHERE trunc(trunc(c.CategoryNo::numeric) / $3 ^ j) = $1) s ON s.j IS NOT NULL', tab)
    USING oldno, newno, m;
  UPDATE xp_catmove SET npar = CASE WHEN lv = 0 THEN newparentno ELSE trunc(nno / m) END;
  EXECUTE format('UPDATE %I c SET CategoryNo = x.nno, ParentNo = x.npar FROM xp_catmove x WHERE trunc(c.CategoryNo::numeric) = x.no', tab);
  GET DIAGNOSTICS n = ROW_COUNT;
  FOR lvl IN 0 .. 12 LOOP
    IF lvl = 0 THEN
      EXECUTE format('UPDATE %I c SET ParentPath = $1, Depth = $2 FROM xp_catmove x WHERE x.lv = 0 AND c.CategoryNo = x.nno', tab) USING pathtop, depthtop;
    ELSE
      EXECUTE format('UPDATE %I c SET ParentPath = p.ParentPath || %L || trunc(p.CategoryNo::numeric)::text, Depth = COALESCE(p.Depth, 0) + 1
        FROM xp_catmove x, %I p WHERE x.lv = $1 AND c.CategoryNo = x.nno AND p.CategoryNo = x.npar', tab, ',', tab) USING lvl;
    END IF;
  END LOOP;
  EXECUTE format('UPDATE %I c SET Child = (SELECT count(*) FROM %I k WHERE k.ParentNo = c.CategoryNo) WHERE c.CategoryNo IN ($1, $2)', tab, tab)
    USING oldparent, newparentno;
  RETURN n;
END $$;
GO
CREATE OR REPLACE FUNCTION f_addsign(num integer) RETURNS varchar
LANGUAGE sql IMMUTABLE AS $$ SELECT (',' || COALESCE($1::text, '') || ',')::varchar $$;
GO
-- Takes the commas off the left of a list (,1,2, -> 1,2,).
CREATE OR REPLACE FUNCTION f_l_removesign(str text) RETURNS varchar
LANGUAGE sql IMMUTABLE AS $$ SELECT ltrim(COALESCE($1, ''), ',')::varchar $$;
GO
-- Takes the commas off the right of a list (1,2, -> 1,2).
CREATE OR REPLACE FUNCTION f_r_removesign(str text) RETURNS varchar
LANGUAGE sql IMMUTABLE AS $$ SELECT rtrim(COALESCE($1, ''), ',')::varchar $$;
GO
-- A shipping area's number (ShippingArea.ShippingAreaNo) as text without decimals, 1 (the root)
-- for an unknown area, as ShippingAreaDB.GetShippingAreaNo gives it: compared with ParentNo
-- (text) and used as a prefix (ShippingAreaNo LIKE f_GetShippingAreaNo(id) + '%').
CREATE OR REPLACE FUNCTION f_GetShippingAreaNo(areaid integer) RETURNS varchar
LANGUAGE sql STABLE AS $$
  SELECT COALESCE((SELECT trunc(a.ShippingAreaNo::numeric)::varchar FROM ShippingArea a WHERE a.ShippingAreaID = $1), '1')
$$;
GO
-- Puts a comma before and after a list (1,2 -> ,1,2,), so that an item is matched as ,item,
-- (MemberDB.cs CharIndex on subscriptions, ShippingAreaDB.cs removing a shipping from Shipps).
CREATE OR REPLACE FUNCTION f_addsign(str text) RETURNS varchar
LANGUAGE sql IMMUTABLE AS $$ SELECT (',' || COALESCE($1, '') || ',')::varchar $$;
GO
-- Puts the products of a floor (lists separated by commas, item by item: product, goods, sort).
CREATE OR REPLACE FUNCTION xp_floor_setproducts(p_floorid integer, p_pids varchar, p_gids varchar, p_sorts varchar) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE p integer[] := xp_splitint(p_pids); g integer[] := xp_splitint(p_gids); s integer[] := xp_splitint(p_sorts); i integer;
BEGIN
  DELETE FROM FloorProduct WHERE FloorID = p_floorid;
  FOR i IN 1 .. COALESCE(array_length(p, 1), 0) LOOP
    INSERT INTO FloorProduct (FloorID, ProductID, GroupID, Sort) VALUES (p_floorid, p[i], COALESCE(g[i], 0), COALESCE(s[i], i));
  END LOOP;
END $$;
GO
-- Puts the goods of a suit (lists separated by commas, item by item).
CREATE OR REPLACE FUNCTION xp_suit_setgoods(p_suitid integer, p_pids varchar, p_gids varchar, p_prices varchar, p_nums varchar, p_sorts varchar,
  p_ms varchar, p_scores varchar) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE p integer[] := xp_splitint(p_pids); g integer[] := xp_splitint(p_gids); pr text[] := xp_split(p_prices); n integer[] := xp_splitint(p_nums);
  s integer[] := xp_splitint(p_sorts); m integer[] := xp_splitint(p_ms); sc integer[] := xp_splitint(p_scores); i integer;
BEGIN
  DELETE FROM SuitGoods WHERE SuitID = p_suitid;
  FOR i IN 1 .. COALESCE(array_length(p, 1), 0) LOOP
    INSERT INTO SuitGoods (SuitID, ProductID, GoodsID, SuitPrice, SuitNum, Sort, IsMaster, Score)
      VALUES (p_suitid, p[i], COALESCE(g[i], 0), CASE WHEN pr[i] ~ '^[0-9]+([.][0-9]+)?$' THEN pr[i]::numeric ELSE 0 END, COALESCE(n[i], 1), COALESCE(s[i], i),
        COALESCE(m[i], 0), COALESCE(sc[i], 0));
  END LOOP;
END $$;
GO
-- the group-buy goods (rules of type 3 in force) with their rule and product, under a category number (NULL: all)
CREATE OR REPLACE FUNCTION xp_tggoods(catno text) RETURNS TABLE (ID integer, RuleID integer, GoodsID integer, PmtPrice numeric, PmtNum integer,
  LimitNum integer, TGSaleNum integer, TGSort integer, RuleName varchar, BeginTime timestamp, EndTime timestamp, Description text, RuleAD varchar,
  TGStatus integer, ProductID integer, ProductName varchar, ProductNo varchar, MarketPrice numeric, MemberPrice numeric, ThumbnailImg varchar,
  ProductImg varchar, ImgFolder varchar, ShortDesc text)
LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_column
BEGIN
  RETURN QUERY SELECT l.PmtGoodsID, l.RuleID, l.GoodsID, l.PmtPrice, l.PmtNum, l.LimitNum, l.SaleNum, l.Sort, r.RuleName, r.BeginTime, r.EndTime, r.Remark, r.RuleAD,
    CASE WHEN now() < r.BeginTime THEN 1 WHEN now() > r.EndTime THEN 3 ELSE 2 END,
    p.ProductID, p.ProductName, p.ProductNo, p.MarketPrice, p.MemberPrice, p.ThumbnailImg, p.ProductImg, p.ImgFolder, p.ShortDesc
  FROM PmtGoodsList l JOIN PmtRule r ON r.RuleID = l.RuleID JOIN Product p ON p.ProductID = l.ProductID
  WHERE r.PmtType = '3' AND r.Status = 1 AND COALESCE(p.IsDel, 0) = 0 AND ($1 IS NULL OR p.CategoryNo::text LIKE $1 || '%');
END $$;
GO
-- the products that the batch edit page's filters pick (product_batch_update.aspx.cs): 0, '' and out-of-range flags
-- (isforsale/status 3 or 8 = all) leave a filter out; a category takes the categories under it too
CREATE OR REPLACE FUNCTION xp_batch_pids(pid integer, pname varchar, pno varchar, kw varchar, catid integer, bid integer,
  lowprice numeric, highprice numeric, lowstock integer, highstock integer, starttime varchar, endtime varchar, forsale integer, pstatus integer)
RETURNS SETOF integer LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_variable
DECLARE v_no text;
BEGIN
  IF COALESCE(catid, 0) > 0 THEN SELECT c.CategoryNo::text INTO v_no FROM Category c WHERE c.CategoryID = catid; END IF;
  RETURN QUERY SELECT p.ProductID FROM Product p
    WHERE COALESCE(p.IsDel, 0) = 0
      AND (COALESCE(pid, 0) <= 0 OR p.ProductID = pid)
      AND (COALESCE(pname, '') = '' OR p.ProductName ILIKE '%' || pname || '%')
      AND (COALESCE(pno, '') = '' OR p.ProductNo ILIKE '%' || pno || '%')
      AND (COALESCE(kw, '') = '' OR p.Keyword ILIKE '%' || kw || '%' OR p.ShortDesc ILIKE '%' || kw || '%' OR p.ProductName ILIKE '%' || kw || '%')
      AND (COALESCE(catid, 0) <= 0 OR p.CategoryNo::text LIKE COALESCE(v_no, '-') || '%')
      AND (COALESCE(bid, 0) <= 0 OR p.BrandID = bid)
      AND (COALESCE(lowprice, 0) <= 0 OR p.MemberPrice >= lowprice)
      AND (COALESCE(highprice, 0) <= 0 OR p.MemberPrice <= highprice)
      AND (COALESCE(lowstock, 0) <= 0 OR p.Storage >= lowstock)
      AND (COALESCE(highstock, 0) <= 0 OR p.Storage <= highstock)
      AND (COALESCE(starttime, '') !~ '^\d{4}-\d{1,2}-\d{1,2}' OR p.AddTime >= starttime::timestamp)
      AND (COALESCE(endtime, '') !~ '^\d{4}-\d{1,2}-\d{1,2}' OR p.AddTime < endtime::date + 1)
      AND (COALESCE(forsale, 3) NOT IN (0, 1) OR p.IsForSale = forsale)
      AND (COALESCE(pstatus, 3) NOT IN (-1, 0, 1, 2) OR p.Status = pstatus);
END $$;
GO
-- a value changed by an operator from the page's flag (+ - * / or = ; empty: set), a zero operand leaves it as it is
CREATE OR REPLACE FUNCTION xp_batch_calc(base numeric, flag varchar, val numeric) RETURNS numeric
LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE WHEN COALESCE($3, 0) = 0 AND btrim(COALESCE($2, '')) NOT IN ('', '=') THEN $1
    WHEN btrim($2) IN ('+', 'add', '1') THEN COALESCE($1, 0) + $3
    WHEN btrim($2) IN ('-', 'sub', '2') THEN GREATEST(COALESCE($1, 0) - $3, 0)
    WHEN btrim($2) IN ('*', 'x', 'mul', '3') THEN COALESCE($1, 0) * $3
    WHEN btrim($2) IN ('/', 'div', '4') THEN COALESCE($1, 0) / $3
    WHEN btrim($2) = '%' THEN COALESCE($1, 0) * $3 / 100
    ELSE COALESCE($3, $1) END
$$;
GO
-- Sets the brands of a category (CatBrand rows) from a comma separated list of brand ids.
CREATE OR REPLACE FUNCTION xp_category_setbrands(p_catid integer, p_brandids varchar) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM CatBrand t WHERE t.CategoryID = p_catid;
  INSERT INTO CatBrand (CategoryID, BrandID, Sort, AddTime)
    SELECT p_catid, x.b, x.n::integer, now() FROM unnest(xp_splitint(p_brandids)) WITH ORDINALITY AS x(b, n) WHERE x.b > 0;
END $$;
GO
-- Writes what an administrator did to the event log.
CREATE OR REPLACE FUNCTION xp_adminlog(p_adminid integer, p_adminname varchar, p_ip varchar, p_text text) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
  INSERT INTO EventLog (MemberID, MemberName, IP, Description, AddTime)
    VALUES (COALESCE(p_adminid, 0), COALESCE(p_adminname, ''), COALESCE(p_ip, ''), p_text, now());
END $$;
GO
-- The pictures of a product (PdtImg) from the product form (012 ProductAdd_Step2.aspx.cs, 016
-- store_product_add2.aspx.cs): p1..p6 are '|'-joined file names of the new pictures' six sizes, item
-- by item; p_pos their places ('|'-joined; none: after the others); p_del the pictures taken off and
-- p_upd / p_updpos those moved to a new place (a picture is named by its ImgID or one of its file
-- names). Then the product's ThumbnailImg / ProductImg / Img5 come from its first picture.
CREATE OR REPLACE FUNCTION xp_pdt_setpics(p_pid integer, p1 varchar, p2 varchar, p3 varchar, p4 varchar, p5 varchar, p6 varchar,
  p_pos varchar, p_del varchar, p_upd varchar, p_updpos varchar) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE a1 text[] := xp_split(p1, '|'); a2 text[] := xp_split(p2, '|'); a3 text[] := xp_split(p3, '|'); a4 text[] := xp_split(p4, '|');
  a5 text[] := xp_split(p5, '|'); a6 text[] := xp_split(p6, '|'); ap text[] := xp_split(p_pos, '|');
  ad text[] := xp_split(p_del, '|'); au text[] := xp_split(p_upd, '|'); aup text[] := xp_split(p_updpos, '|');
  i integer; v_max integer;
BEGIN
  IF COALESCE(array_length(ad, 1), 0) > 0 THEN
    DELETE FROM PdtImg t WHERE t.pid = p_pid AND (t.ImgID::text = ANY (ad) OR t.img1 = ANY (ad) OR t.img2 = ANY (ad) OR t.img3 = ANY (ad)
      OR t.img4 = ANY (ad) OR t.img5 = ANY (ad) OR t.img6 = ANY (ad));
  END IF;
  FOR i IN 1 .. COALESCE(array_length(au, 1), 0) LOOP
    IF COALESCE(aup[i], '') ~ '^[0-9]+$' THEN
      UPDATE PdtImg t SET Pos = aup[i]::integer WHERE t.pid = p_pid AND (t.ImgID::text = au[i] OR au[i] IN (t.img1, t.img2, t.img3, t.img4, t.img5, t.img6));
    END IF;
  END LOOP;
  SELECT COALESCE(MAX(t.Pos), 0) INTO v_max FROM PdtImg t WHERE t.pid = p_pid;
  FOR i IN 1 .. COALESCE(array_length(a1, 1), 0) LOOP
    CONTINUE WHEN COALESCE(a1[i], '') = '';
    INSERT INTO PdtImg (pid, img1, img2, img3, img4, img5, img6, Pos)
      VALUES (p_pid, a1[i], COALESCE(a2[i], ''), COALESCE(a3[i], ''), COALESCE(a4[i], ''), COALESCE(a5[i], ''), COALESCE(a6[i], ''),
        CASE WHEN COALESCE(ap[i], '') ~ '^[0-9]+$' THEN ap[i]::integer ELSE v_max + i END);
  END LOOP;
  UPDATE Product p SET ThumbnailImg = COALESCE(f.img3, ''), ProductImg = COALESCE(f.img5, ''), Img5 = COALESCE(f.img6, '')
    FROM (SELECT NULL::integer AS x) d
    LEFT JOIN LATERAL (SELECT t.img3, t.img5, t.img6 FROM PdtImg t WHERE t.pid = p_pid ORDER BY t.Pos, t.ImgID LIMIT 1) f ON true
    WHERE p.ProductID = p_pid;
END $$;
GO
-- The goods of a product from the product form: one goods per spec combination (p_props: comma
-- separated 'a;b' value ids; p_names / p_descs the names, p_prices / p_stocks / p_codes item by item,
-- p_gids the ids of goods already there, 0 or empty for new ones). Without specs the product is one
-- goods with the product's own number, prices and storage. The product's other goods are removed;
-- its Storage becomes the goods' sum. Goods.Props keeps each goods' spec combination where the
-- column exists.
CREATE OR REPLACE FUNCTION xp_pdt_setgoods(p_pid integer, p_gids varchar, p_prices varchar, p_stocks varchar, p_codes varchar,
  p_props varchar, p_descs varchar, p_names varchar) RETURNS void
LANGUAGE plpgsql AS $$
DECLARE pr record; ag text[] := xp_split(p_gids); apr text[] := xp_split(p_prices); ast text[] := xp_split(p_stocks);
  ac text[] := xp_split(p_codes); aps text[] := xp_split(p_props); ade text[] := xp_split(p_descs); an text[] := xp_split(p_names);
  i integer; n integer; v_gid integer; v_keep integer[] := '{}'; v_hasprops boolean;
  v_price numeric; v_stock integer; v_code varchar; v_name varchar;
BEGIN
  SELECT p.ProductNo, p.MarketPrice, p.MemberPrice, p.Storage, p.Weight, p.Score INTO pr FROM Product p WHERE p.ProductID = p_pid;
  IF NOT FOUND THEN RETURN; END IF;
  v_hasprops := EXISTS (SELECT 1 FROM xp_tabcols('goods') c WHERE c.colname = 'props');
  n := GREATEST(COALESCE(array_length(aps, 1), 0), COALESCE(array_length(apr, 1), 0));
  IF n = 0 THEN
    -- one goods: the product itself
    v_gid := (SELECT MIN(g.GoodsID) FROM Goods g WHERE g.ProductID = p_pid
      AND (COALESCE(p_gids, '') = '' OR g.GoodsID = ANY (xp_splitint(p_gids))));
    IF v_gid IS NULL THEN
      INSERT INTO Goods (ProductID, GoodsNo, GoodsName, MarketPrice, MemberPrice, Weight, Score, Storage)
        VALUES (p_pid, pr.ProductNo, '', pr.MarketPrice, pr.MemberPrice, pr.Weight, pr.Score, pr.Storage) RETURNING GoodsID INTO v_gid;
    ELSE
      UPDATE Goods g SET GoodsNo = pr.ProductNo, GoodsName = '', MarketPrice = pr.MarketPrice, MemberPrice = pr.MemberPrice,
        Weight = pr.Weight, Score = pr.Score, Storage = pr.Storage WHERE g.GoodsID = v_gid;
    END IF;
    IF v_hasprops THEN EXECUTE format('UPDATE Goods SET %I = $1 WHERE GoodsID = $2', 'props') USING '', v_gid; END IF;
    v_keep := ARRAY[v_gid];
  ELSE
    FOR i IN 1 .. n LOOP
      v_price := CASE WHEN btrim(COALESCE(apr[i], '')) ~ '^[0-9]+(\.[0-9]+)?$' THEN btrim(apr[i])::numeric ELSE pr.MemberPrice END;
      v_stock := CASE WHEN btrim(COALESCE(ast[i], '')) ~ '^-?[0-9]+$' THEN btrim(ast[i])::integer ELSE 0 END;
      v_code := COALESCE(NULLIF(btrim(COALESCE(ac[i], '')), ''), pr.ProductNo || '-' || i);
      v_name := COALESCE(NULLIF(an[i], ''), NULLIF(ade[i], ''), '');
      v_gid := NULL;
      IF btrim(COALESCE(ag[i], '')) ~ '^[0-9]+$' THEN
        SELECT g.GoodsID INTO v_gid FROM Goods g WHERE g.GoodsID = btrim(ag[i])::integer AND g.ProductID = p_pid;
      END IF;
      IF v_gid IS NULL THEN
        INSERT INTO Goods (ProductID, GoodsNo, GoodsName, MarketPrice, MemberPrice, Weight, Score, Storage)
          VALUES (p_pid, v_code, v_name, pr.MarketPrice, v_price, pr.Weight, pr.Score, v_stock) RETURNING GoodsID INTO v_gid;
      ELSE
        UPDATE Goods g SET GoodsNo = v_code, GoodsName = v_name, MarketPrice = pr.MarketPrice, MemberPrice = v_price,
          Weight = pr.Weight, Score = pr.Score, Storage = v_stock WHERE g.GoodsID = v_gid;
      END IF;
      IF v_hasprops THEN EXECUTE format('UPDATE Goods SET %I = $1 WHERE GoodsID = $2', 'props') USING COALESCE(aps[i], ''), v_gid; END IF;
      v_keep := v_keep || v_gid;
    END LOOP;
    UPDATE Product p SET Storage = (SELECT COALESCE(SUM(g.Storage), 0) FROM Goods g WHERE g.GoodsID = ANY (v_keep)) WHERE p.ProductID = p_pid;
  END IF;
  DELETE FROM Goods g WHERE g.ProductID = p_pid AND NOT g.GoodsID = ANY (v_keep);
END $$;
GO
-- The fittings (RelateType 1) and related products (2) of a product: comma separated product ids
-- to add and to take off.
CREATE OR REPLACE FUNCTION xp_pdt_setrelates(p_pid integer, p_addfit varchar, p_delfit varchar, p_addrlt varchar, p_delrlt varchar) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM PdtRelate r WHERE r.ProductID = p_pid AND r.RelateType = 1 AND r.RelateID = ANY (xp_splitint(p_delfit));
  DELETE FROM PdtRelate r WHERE r.ProductID = p_pid AND r.RelateType = 2 AND r.RelateID = ANY (xp_splitint(p_delrlt));
  INSERT INTO PdtRelate (ProductID, RelateID, RelateType)
    SELECT DISTINCT p_pid, x, 1 FROM unnest(xp_splitint(p_addfit)) x
    WHERE x > 0 AND x <> p_pid AND NOT EXISTS (SELECT 1 FROM PdtRelate r WHERE r.ProductID = p_pid AND r.RelateID = x AND r.RelateType = 1);
  INSERT INTO PdtRelate (ProductID, RelateID, RelateType)
    SELECT DISTINCT p_pid, x, 2 FROM unnest(xp_splitint(p_addrlt)) x
    WHERE x > 0 AND x <> p_pid AND NOT EXISTS (SELECT 1 FROM PdtRelate r WHERE r.ProductID = p_pid AND r.RelateID = x AND r.RelateType = 2);
END $$;
GO
-- The goods of a promotion rule (limit-time, sec-kill, group-buy: PromotionDB.cs:266-364) from the callers' comma lists: pids, gids and the
-- per-goods price, quantity on offer, limit per member and sort. Goods kept keep their sold count; goods no longer listed go.
CREATE OR REPLACE FUNCTION xp_pmtgoods_save(p_ruleid integer, pids varchar, gids varchar, pmtprices varchar, pmtnums varchar, limitnums varchar, sorts varchar)
RETURNS integer LANGUAGE plpgsql AS $$
DECLARE p text[] := string_to_array(COALESCE($2, ''), ','); g text[] := string_to_array(COALESCE($3, ''), ','); pr text[] := string_to_array(COALESCE($4, ''), ',');
  nm text[] := string_to_array(COALESCE($5, ''), ','); lm text[] := string_to_array(COALESCE($6, ''), ','); so text[] := string_to_array(COALESCE($7, ''), ',');
  i integer; v_pid integer; v_gid integer; v_id integer; keep integer[] := '{}'; n integer := 0;
BEGIN
  FOR i IN 1 .. COALESCE(array_length(p, 1), 0) LOOP
    CONTINUE WHEN btrim(p[i]) !~ '^[0-9]+$';
    v_pid := btrim(p[i])::integer;
    v_gid := CASE WHEN btrim(COALESCE(g[i], '')) ~ '^-?[0-9]+$' THEN btrim(g[i])::integer ELSE 0 END;
    SELECT l.PmtGoodsID INTO v_id FROM PmtGoodsList l WHERE l.RuleID = $1 AND l.ProductID = v_pid AND COALESCE(l.GoodsID, 0) = v_gid AND NOT l.PmtGoodsID = ANY (keep);
    IF v_id IS NULL THEN
      INSERT INTO PmtGoodsList (RuleID, ProductID, GoodsID, PmtPrice, PmtNum, LimitNum, Sort, SaleNum) VALUES ($1, v_pid, v_gid, 0, 0, 0, 0, 0) RETURNING PmtGoodsID INTO v_id;
    END IF;
    UPDATE PmtGoodsList l SET PmtPrice = CASE WHEN btrim(COALESCE(pr[i], '')) ~ '^[0-9]+([.][0-9]+)?$' THEN btrim(pr[i])::numeric ELSE 0 END,
        PmtNum = CASE WHEN btrim(COALESCE(nm[i], '')) ~ '^[0-9]+$' THEN btrim(nm[i])::integer ELSE 0 END,
        LimitNum = CASE WHEN btrim(COALESCE(lm[i], '')) ~ '^[0-9]+$' THEN btrim(lm[i])::integer ELSE 0 END,
        Sort = CASE WHEN btrim(COALESCE(so[i], '')) ~ '^-?[0-9]+$' THEN btrim(so[i])::integer ELSE 0 END
      WHERE l.PmtGoodsID = v_id;
    keep := keep || v_id; n := n + 1;
  END LOOP;
  DELETE FROM PmtGoodsList l WHERE l.RuleID = $1 AND NOT l.PmtGoodsID = ANY (keep);
  RETURN n;
END $$;
GO
-- The coupons a coupon-issuing rule gives (PmtCouponList) from the callers' lists: cids with their numbers and validity days.
CREATE OR REPLACE FUNCTION xp_pmtcoupon_save(p_ruleid integer, pids varchar, cids varchar, nums varchar, validitys varchar)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE c text[] := string_to_array(COALESCE($3, ''), ','); nm text[] := string_to_array(COALESCE($4, ''), ','); v text[] := string_to_array(COALESCE($5, ''), ',');
  i integer;
BEGIN
  DELETE FROM PmtGoodsList l WHERE l.RuleID = $1;
  INSERT INTO PmtGoodsList (RuleID, ProductID, GoodsID, PmtPrice, PmtNum, LimitNum, Sort, SaleNum)
    SELECT $1, x, 0, 0, 0, 0, n, 0 FROM unnest(xp_splitint($2)) WITH ORDINALITY AS u(x, n);
  DELETE FROM PmtCouponList l WHERE l.RuleID = $1;
  FOR i IN 1 .. COALESCE(array_length(c, 1), 0) LOOP
    CONTINUE WHEN btrim(c[i]) !~ '^[0-9]+$';
    INSERT INTO PmtCouponList (RuleID, CouponID, Num, Validity)
      VALUES ($1, btrim(c[i])::integer, CASE WHEN btrim(COALESCE(nm[i], '')) ~ '^[0-9]+$' THEN btrim(nm[i])::integer ELSE 1 END,
        CASE WHEN btrim(COALESCE(v[i], '')) ~ '^[0-9]+$' THEN btrim(v[i])::integer ELSE 0 END);
  END LOOP;
END $$;
GO
-- The product and goods a gift is made of, from a product or goods number.
CREATE OR REPLACE FUNCTION xp_gift_product(p_no varchar, OUT pid integer, OUT gid integer, OUT gno varchar)
LANGUAGE plpgsql STABLE AS $$
BEGIN
  SELECT p.ProductID, g.GoodsID, g.GoodsNo INTO pid, gid, gno FROM Product p
    LEFT JOIN LATERAL (SELECT g.GoodsID, g.GoodsNo FROM Goods g WHERE g.ProductID = p.ProductID ORDER BY g.GoodsID LIMIT 1) g ON true
    WHERE p.ProductNo = btrim(p_no) AND COALESCE(p.IsDel, 0) = 0 ORDER BY p.ProductID LIMIT 1;
  IF pid IS NULL THEN
    SELECT g.ProductID, g.GoodsID, g.GoodsNo INTO pid, gid, gno FROM Goods g WHERE g.GoodsNo = btrim(p_no) ORDER BY g.GoodsID LIMIT 1;
  END IF;
END $$;
GO
-- Moves stock of goods item by item (ids, amounts, remarks, directions 1 / -1) and records each move
-- in Storage (p_check false) or StorageCheck (p_check true, with the issue). Returns 0, or 1 when a
-- goods is unknown or an amount not a number (then nothing is done).
CREATE OR REPLACE FUNCTION xp_storage_move(ag text[], aa text[], ar text[], ad text[], p_issue varchar, p_admin integer, p_check boolean)
RETURNS integer
LANGUAGE plpgsql AS $$
DECLARE i integer; v_gid integer; v_amt integer; v_dir integer; g record; v_leave integer;
BEGIN
  IF COALESCE(array_length(ag, 1), 0) = 0 THEN RETURN 1; END IF;
  FOR i IN 1 .. array_length(ag, 1) LOOP
    IF btrim(COALESCE(ag[i], '')) !~ '^[0-9]+$' OR btrim(COALESCE(aa[i], '')) !~ '^-?[0-9]+$'
       OR NOT EXISTS (SELECT 1 FROM Goods t WHERE t.GoodsID = btrim(ag[i])::integer) THEN
      RETURN 1;
    END IF;
  END LOOP;
  FOR i IN 1 .. array_length(ag, 1) LOOP
    v_gid := btrim(ag[i])::integer; v_amt := btrim(aa[i])::integer;
    v_dir := CASE WHEN btrim(COALESCE(ad[i], '1')) IN ('-1', '0', '2') THEN -1 ELSE 1 END;
    UPDATE Goods t SET Storage = COALESCE(t.Storage, 0) + v_dir * v_amt WHERE t.GoodsID = v_gid RETURNING t.Storage INTO v_leave;
    SELECT t.GoodsID, t.ProductID, t.GoodsName, COALESCE(NULLIF(p.ProductNo, ''), t.GoodsNo) AS pno INTO g
      FROM Goods t LEFT JOIN Product p ON p.ProductID = t.ProductID WHERE t.GoodsID = v_gid;
    UPDATE Product p SET Storage = (SELECT COALESCE(SUM(t.Storage), 0) FROM Goods t WHERE t.ProductID = p.ProductID) WHERE p.ProductID = g.ProductID;
    IF p_check THEN
      INSERT INTO StorageCheck (ProductNo, Amount, Warehousing, Leave, MemberID, Times, Remark, Issue, GoodsID, Specs)
        VALUES (COALESCE(g.pno, ''), v_amt, v_dir, v_leave, COALESCE(p_admin, 0), now(), COALESCE(ar[i], ''), COALESCE(p_issue, ''), v_gid, COALESCE(g.GoodsName, ''));
    ELSE
      INSERT INTO Storage (ProductNo, Amount, Warehousing, Leave, MemberID, Times, Remark, GoodsID, Specs)
        VALUES (COALESCE(g.pno, ''), v_amt, v_dir, v_leave, COALESCE(p_admin, 0), now(), COALESCE(ar[i], ''), v_gid, COALESCE(g.GoodsName, ''));
    END IF;
  END LOOP;
  RETURN 0;
END $$;
GO
-- The condition (on Product p) of the back office's product searches (012 Product.aspx.cs
-- SearchProductsAjax / export, ProductDB.SearchProducts / ExportPdtsGet): keyword searched by
-- searchType (1 the name, 2 the number, 3 the keywords, else any of them); catIDs / brandIDs comma
-- separated ids ('0' or empty: all; a category with the categories under it); status (-2: any),
-- isDel (-1: any), isForSale (-1: any), ispackaged (NULL: any), supplierid (-2 or less: any), a
-- member price range lowprice..highprice, a storage range, an AddTime range startTime..endTime, a tag
-- id (0: any); pids (comma separated ids, empty: all).
CREATE OR REPLACE FUNCTION xp_pdt_where(p_keyword varchar, p_catids varchar, p_brandids varchar, p_status integer, p_isdel integer,
  p_isforsale integer, p_searchtype integer, p_ispackaged boolean, p_sid integer, p_lowprice varchar, p_highprice varchar,
  p_lowstorage varchar, p_highstorage varchar, p_start varchar, p_end varchar, p_tag varchar, p_pids varchar) RETURNS text
LANGUAGE plpgsql STABLE AS $$
DECLARE w text := 'true'; k text := btrim(COALESCE(p_keyword, '')); v_nos text;
BEGIN
  IF k <> '' THEN
    k := '%' || k || '%';
    w := w || CASE COALESCE(p_searchtype, 0)
      WHEN 1 THEN format(' AND p.ProductName ILIKE %L', k)
      WHEN 2 THEN format(' AND p.ProductNo ILIKE %L', k)
      WHEN 3 THEN format(' AND p.Keyword ILIKE %L', k)
      ELSE format(' AND (p.ProductName ILIKE %L OR p.ProductNo ILIKE %L OR p.Keyword ILIKE %L)', k, k, k) END;
  END IF;
  IF EXISTS (SELECT 1 FROM unnest(xp_splitint(p_catids)) x WHERE x > 0) THEN
    SELECT string_agg(format('p.CategoryNo::text LIKE %L', trunc(c.CategoryNo)::text || '%'), ' OR ') INTO v_nos
      FROM Category c WHERE c.CategoryID = ANY (xp_splitint(p_catids));
    w := w || ' AND (' || COALESCE(v_nos, 'false') || ')';
  END IF;
  IF EXISTS (SELECT 1 FROM unnest(xp_splitint(p_brandids)) x WHERE x > 0) THEN
    w := w || format(' AND p.BrandID = ANY (%L::integer[])', xp_splitint(p_brandids));
  END IF;
  IF COALESCE(p_status, -2) <> -2 THEN w := w || format(' AND p.Status = %s', p_status); END IF;
  IF COALESCE(p_isdel, -1) >= 0 THEN w := w || format(' AND COALESCE(p.IsDel, 0) = %s', p_isdel); END IF;
  IF COALESCE(p_isforsale, -1) >= 0 THEN w := w || format(' AND p.IsForSale = %s', p_isforsale); END IF;
  IF p_ispackaged IS NOT NULL THEN w := w || format(' AND COALESCE(p.IsPackaged, 0) = %s', CASE WHEN p_ispackaged THEN 1 ELSE 0 END); END IF;
  IF COALESCE(p_sid, -2) > -2 THEN w := w || format(' AND COALESCE(p.SupplierID, 0) = %s', p_sid); END IF;
  IF btrim(COALESCE(p_lowprice, '')) ~ '^[0-9]+(\.[0-9]+)?$' THEN w := w || format(' AND p.MemberPrice >= %s', btrim(p_lowprice)); END IF;
  IF btrim(COALESCE(p_highprice, '')) ~ '^[0-9]+(\.[0-9]+)?$' THEN w := w || format(' AND p.MemberPrice <= %s', btrim(p_highprice)); END IF;
  IF btrim(COALESCE(p_lowstorage, '')) ~ '^-?[0-9]+$' THEN w := w || format(' AND p.Storage >= %s', btrim(p_lowstorage)); END IF;
  IF btrim(COALESCE(p_highstorage, '')) ~ '^-?[0-9]+$' THEN w := w || format(' AND p.Storage <= %s', btrim(p_highstorage)); END IF;
  IF btrim(COALESCE(p_start, '')) ~ '^[0-9]{4}-[0-9]{1,2}-[0-9]{1,2}' THEN w := w || format(' AND p.AddTime >= %L::timestamp', btrim(p_start)); END IF;
  IF btrim(COALESCE(p_end, '')) ~ '^[0-9]{4}-[0-9]{1,2}-[0-9]{1,2}' THEN
    w := w || format(' AND p.AddTime < %L::timestamp + interval %L', btrim(p_end), '1 day');
  END IF;
  IF btrim(COALESCE(p_tag, '')) ~ '^[0-9]+$' AND btrim(p_tag)::integer > 0 THEN
    w := w || format(' AND EXISTS (SELECT 1 FROM PdtTag t WHERE t.ProductID = p.ProductID AND t.TagID = %s)', btrim(p_tag)::integer);
  END IF;
  IF EXISTS (SELECT 1 FROM unnest(xp_splitint(p_pids)) x WHERE x > 0) THEN
    w := w || format(' AND p.ProductID = ANY (%L::integer[])', xp_splitint(p_pids));
  END IF;
  RETURN w;
END $$;
GO
-- The condition (on Product p) of the pickers' product searches (012 get_product.ashx,
-- get_goods_for_suit.ashx, get_product_for_pmtrule.ashx; 016 get_product_for_floor, get_goods_for_floor):
-- keyword (name, number or keywords), cid a category id (0/-1/empty: any) with the categories under it
-- when subcat is 1, bids comma separated brand ids (0/-1: any), pids comma separated product ids,
-- productno (part of the product or a goods number), status (-1: any), isdel / isforsale (-1: any),
-- member price lowprice..highprice and storage lowstock..highstock (0: no bound), AddTime
-- starttime..endtime, tag comma separated tag ids, supplierid (-1: any).
CREATE OR REPLACE FUNCTION xp_pick_where(p_key varchar, p_cid varchar, p_subcat varchar, p_bids varchar, p_pids varchar,
  p_productno varchar, p_status integer, p_isdel integer, p_isforsale integer, p_lowprice numeric, p_highprice numeric,
  p_lowstock integer, p_highstock integer, p_start varchar, p_end varchar, p_tag varchar, p_sid integer) RETURNS text
LANGUAGE plpgsql STABLE AS $$
DECLARE w text := 'true'; k text := btrim(COALESCE(p_key, '')); v_no text; v_cid integer;
BEGIN
  IF k <> '' THEN
    k := '%' || k || '%';
    w := w || format(' AND (p.ProductName ILIKE %L OR p.ProductNo ILIKE %L OR p.Keyword ILIKE %L)', k, k, k);
  END IF;
  IF btrim(COALESCE(p_cid, '')) ~ '^[0-9]+$' AND btrim(p_cid)::integer > 0 THEN
    v_cid := btrim(p_cid)::integer;
    IF btrim(COALESCE(p_subcat, '')) = '1' THEN
      SELECT trunc(c.CategoryNo)::text INTO v_no FROM Category c WHERE c.CategoryID = v_cid;
      w := w || format(' AND p.CategoryNo::text LIKE %L', COALESCE(v_no, '-') || '%');
    ELSE
      w := w || format(' AND p.CategoryID = %s', v_cid);
    END IF;
  END IF;
  IF EXISTS (SELECT 1 FROM unnest(xp_splitint(p_bids)) x WHERE x > 0) THEN
    w := w || format(' AND p.BrandID = ANY (%L::integer[])', xp_splitint(p_bids));
  END IF;
  IF EXISTS (SELECT 1 FROM unnest(xp_splitint(p_pids)) x WHERE x > 0) THEN
    w := w || format(' AND p.ProductID = ANY (%L::integer[])', xp_splitint(p_pids));
  END IF;
  IF btrim(COALESCE(p_productno, '')) <> '' THEN
    w := w || format(' AND (p.ProductNo ILIKE %L OR EXISTS (SELECT 1 FROM Goods g2 WHERE g2.ProductID = p.ProductID AND g2.GoodsNo ILIKE %L))',
      '%' || btrim(p_productno) || '%', '%' || btrim(p_productno) || '%');
  END IF;
  IF COALESCE(p_status, -1) <> -1 THEN w := w || format(' AND p.Status = %s', p_status); END IF;
  IF COALESCE(p_isdel, -1) >= 0 THEN w := w || format(' AND COALESCE(p.IsDel, 0) = %s', p_isdel); END IF;
  IF COALESCE(p_isforsale, -1) >= 0 THEN w := w || format(' AND p.IsForSale = %s', p_isforsale); END IF;
  IF COALESCE(p_lowprice, 0) > 0 THEN w := w || format(' AND p.MemberPrice >= %s', p_lowprice); END IF;
  IF COALESCE(p_highprice, 0) > 0 THEN w := w || format(' AND p.MemberPrice <= %s', p_highprice); END IF;
  IF COALESCE(p_lowstock, 0) > 0 THEN w := w || format(' AND p.Storage >= %s', p_lowstock); END IF;
  IF COALESCE(p_highstock, 0) > 0 THEN w := w || format(' AND p.Storage <= %s', p_highstock); END IF;
  IF btrim(COALESCE(p_start, '')) ~ '^[0-9]{4}-[0-9]{1,2}-[0-9]{1,2}' THEN w := w || format(' AND p.AddTime >= %L::timestamp', btrim(p_start)); END IF;
  IF btrim(COALESCE(p_end, '')) ~ '^[0-9]{4}-[0-9]{1,2}-[0-9]{1,2}' THEN
    w := w || format(' AND p.AddTime < %L::timestamp + interval %L', btrim(p_end), '1 day');
  END IF;
  IF EXISTS (SELECT 1 FROM unnest(xp_splitint(p_tag)) x WHERE x > 0) THEN
    w := w || format(' AND EXISTS (SELECT 1 FROM PdtTag t WHERE t.ProductID = p.ProductID AND t.TagID = ANY (%L::integer[]))', xp_splitint(p_tag));
  END IF;
  IF COALESCE(p_sid, -1) >= 0 THEN w := w || format(' AND COALESCE(p.SupplierID, 0) = %s', p_sid); END IF;
  RETURN w;
END $$;
GO
-- Sales of the members an agent brought (Member.Code = the agent's member name): completed orders (Status 12).
CREATE OR REPLACE FUNCTION xp_agent_sales(p_membername varchar, p_begin timestamp, p_end timestamp, p_unsettled boolean,
  OUT ordercount integer, OUT salemoney numeric)
LANGUAGE sql STABLE AS $$
  SELECT count(*)::integer, COALESCE(SUM(o.TotalPrice), 0) FROM Orders o JOIN Member m ON m.MemberID = o.MemberID
    WHERE COALESCE(p_membername, '') <> '' AND m.Code = p_membername AND o.Status = 12
      AND (p_begin IS NULL OR o.OrderTime >= p_begin) AND (p_end IS NULL OR o.OrderTime < p_end)
      AND (NOT p_unsettled OR COALESCE(o.IsAgentF, 0) = 0)
$$;
GO
-- Keeps the ratios (percent) an agent level's form posts per top category (012 AgentLevel.aspx.cs:93, categoryids and catratios,
-- comma lists in the same order) as its AgentDiscount rows; AgentLower is the level's money.
CREATE OR REPLACE FUNCTION xp_agent_ratios_save(p_level integer, p_money numeric, p_cats varchar, p_ratios varchar) RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM AgentDiscount d WHERE d.AgentLevelID = p_level;
  INSERT INTO AgentDiscount (AgentLevelID, CategoryID, AgentDis, AgentLower)
    SELECT p_level, btrim(t.c)::integer, btrim(t.r)::numeric, COALESCE(p_money, 0)
    FROM unnest(string_to_array(COALESCE(p_cats, ''), ','), string_to_array(COALESCE(p_ratios, ''), ',')) AS t(c, r)
    WHERE btrim(t.c) ~ '^[0-9]+$' AND btrim(t.r) ~ '^[0-9]+([.][0-9]+)?$' AND btrim(t.r)::numeric > 0;
END $$;
GO
-- The commission rate of an agent level for a category: the level's AgentDiscount ratio (percent) of the category or of the
-- nearest of its parents that has one.
CREATE OR REPLACE FUNCTION xp_agent_rate(p_level integer, p_category integer) RETURNS numeric
LANGUAGE sql STABLE AS $$
  SELECT COALESCE((SELECT d.AgentDis / 100 FROM AgentDiscount d JOIN Category k ON k.CategoryID = d.CategoryID, Category c
    WHERE d.AgentLevelID = p_level AND c.CategoryID = p_category
      AND (k.CategoryID = c.CategoryID OR trunc(k.CategoryNo)::text = ANY (string_to_array(c.ParentPath, ',')))
    ORDER BY COALESCE(k.Depth, 0) DESC LIMIT 1), 0)
$$;
GO
-- The commission on the completed orders of the members an agent brought: each order line at his level's rate for its category.
CREATE OR REPLACE FUNCTION xp_agent_commission(p_membername varchar, p_level integer, p_begin timestamp, p_end timestamp, p_unsettled boolean)
RETURNS numeric
LANGUAGE sql STABLE AS $$
  SELECT COALESCE(round(SUM(op.SubPrice * xp_agent_rate(p_level, op.CategoryID)), 2), 0)
    FROM Orders o JOIN Member m ON m.MemberID = o.MemberID JOIN OrderProduct op ON op.OrderID = o.OrderID
    WHERE COALESCE(p_membername, '') <> '' AND m.Code = p_membername AND o.Status = 12
      AND (p_begin IS NULL OR o.OrderTime >= p_begin) AND (p_end IS NULL OR o.OrderTime < p_end)
      AND (NOT p_unsettled OR COALESCE(o.IsAgentF, 0) = 0)
$$;
GO
-- The commissions due per active agent for the unsettled completed orders of his members between p_begin and p_end.
CREATE OR REPLACE FUNCTION xp_agent_due(p_begin timestamp, p_end timestamp) RETURNS TABLE (AgentID integer, MemberID integer, MemberName varchar,
  AgentName varchar, LevelName varchar, OrderCount integer, SaleMoney numeric, Rate numeric, Finance numeric)
LANGUAGE sql STABLE AS $$
  SELECT a.AgentID, a.MemberID, a.MemberName, a.AgentName, COALESCE(l.AgentLevelName, ''), s.ordercount, s.salemoney,
      CASE WHEN s.salemoney > 0 THEN round(f.fin / s.salemoney, 4) ELSE 0 END, f.fin
    FROM Agent a LEFT JOIN AgentLevel l ON l.AgentLevelID = a.LevelID, xp_agent_sales(a.MemberName, p_begin, p_end, true) s,
      xp_agent_commission(a.MemberName, a.LevelID, p_begin, p_end, true) f(fin)
    WHERE a.Status = 1 AND s.ordercount > 0 AND f.fin > 0
$$;
GO
-- The money of an agent member: finance (Member.Finance), frozen (drawings waiting), candrawing.
CREATE OR REPLACE FUNCTION xp_agent_money(p_memberid integer, OUT finance numeric, OUT candrawing numeric, OUT frozen numeric)
LANGUAGE sql STABLE AS $$
  SELECT f, GREATEST(f - z, 0), z FROM (SELECT COALESCE((SELECT m.Finance FROM Member m WHERE m.MemberID = p_memberid), 0) AS f,
    COALESCE((SELECT SUM(d.DrawFinance) FROM AgencyDrawing d WHERE d.MemberID = p_memberid AND COALESCE(d.Status, 0) = 0), 0) AS z) t
$$;
GO
-- A shipping formula (012/016 ShippingPrice: w weight, p price, q quantity, c ceiling, [] {} brackets)
-- worked out as 018 ShippingPriceDB.CountExpression does it.
CREATE OR REPLACE FUNCTION xp_shipexpr(expr text, w numeric, p numeric, q integer) RETURNS numeric
LANGUAGE plpgsql AS $$
DECLARE e text := lower(COALESCE(expr, '')); r numeric;
BEGIN
  IF e !~ '^[][{}()0-9wpqc+*/. -]+$' THEN RETURN 0; END IF;
  e := replace(replace(replace(replace(e, 'c', 'ceiling'), 'w', '(' || w::text || ')'), 'p', '(' || p::text || ')'), 'q', '(' || q::text || ')');
  e := translate(e, '[]{}', '()()');
  EXECUTE 'SELECT (' || e || ')::numeric' INTO r;
  RETURN round(COALESCE(r, 0), 2);
EXCEPTION WHEN others THEN RETURN 0;
END $$;
GO
-- The fee of a shipping to an area (XpProc_AreaShipping_Get shows it, XpProc_Order_Make charges it) as the storefront's
-- code reckons it (ComOrder/ModifyPay GetShippingPrice: ShippingPriceDB.GetShippingPriceExpression, CountExpression): the
-- area's own ShippingPrice formula, else Shipping.Price, worked out with w weight, p goods price, q quantity; cash on
-- delivery (p_cod) adds the area's ShippPay fee for the shipping (FeesType 1: percent of the goods price).
CREATE OR REPLACE FUNCTION xp_shipfee(p_area integer, p_shipid integer, p_price numeric, p_weight numeric, p_qty integer DEFAULT 1,
  p_cod boolean DEFAULT false) RETURNS numeric
LANGUAGE plpgsql STABLE AS $$
DECLARE v_expr text; v_fee numeric;
BEGIN
  SELECT sp.ShippingExpression INTO v_expr FROM ShippingPrice sp
    WHERE sp.ShippingAreaID = p_area AND sp.ShippingID = p_shipid AND btrim(COALESCE(sp.ShippingExpression, '')) <> '' ORDER BY sp.ShippingPriceID LIMIT 1;
  IF v_expr IS NULL THEN SELECT s.Price INTO v_expr FROM Shipping s WHERE s.ShippingID = p_shipid; END IF;
  v_fee := xp_shipexpr(btrim(COALESCE(v_expr, '')), COALESCE(p_weight, 0), COALESCE(p_price, 0), COALESCE(p_qty, 1));
  IF p_cod THEN
    v_fee := v_fee + COALESCE((SELECT CASE WHEN pp.FeesType = 1 THEN round(COALESCE(p_price, 0) * pp.Fees / 100, 2) ELSE pp.Fees END FROM ShippPay pp
      WHERE pp.ShippAreaID = p_area AND pp.ShippID = p_shipid ORDER BY pp.ShippPayID LIMIT 1), 0);
  END IF;
  RETURN v_fee;
END $$;
GO
-- Is the shipping free by the back office's rule (ShippingFree setting 1, as ComOrder/ModifyPay read it)? FreeType 0: never;
-- 1: the goods price reaches LeastMoney; else: it reaches the delivery area's own Least (ShippingFree.aspx sets it per area).
CREATE OR REPLACE FUNCTION xp_shipfree(p_area integer, p_price numeric) RETURNS boolean
LANGUAGE sql STABLE AS $$
  SELECT COALESCE((SELECT CASE WHEN f.FreeType = 0 THEN false WHEN f.FreeType = 1 THEN COALESCE(p_price, 0) >= f.LeastMoney
      ELSE COALESCE(p_price, 0) >= (SELECT a.Least FROM ShippingArea a WHERE a.ShippingAreaID = p_area) END
    FROM ShippingFree f WHERE f.ShippingFreeID = 1), false)
$$;
GO
