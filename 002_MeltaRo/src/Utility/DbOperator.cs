/*
 * Backs up and restores the configured SQL Server database through the SQLDMO COM objects, and
 * runs arbitrary SQL text through a stored procedure. The constructor parses server, user,
 * password and database from the SQLConnString app setting. The backup and restore methods reuse
 * those fields to log in with SQL Server authentication. The static helpers instead use
 * ConnectionString.GetSQLConnectionString and the DbName setting, so they need no instance.
 */
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    using System;
    using System.Data;
    using System.Configuration;

    public class DbOperator
    {
        private string server;
        private string uid;
        private string pwd;
        private string database;

        private string conn;

        public DbOperator()
        {
            // The setting must contain server=, uid=, pwd= and database= written without spaces,
            // in any letter case; a missing key makes Cut throw.
            string raw=ConfigurationSettings.AppSettings["SQLConnString"];
            conn=raw;
            // Lower-casing makes the key search case-insensitive, but it also lower-cases the
            // server, user and database values.
            conn=conn.ToLower();

            server=Cut(conn,"server=");
            uid=Cut(conn,"uid=");
            // The password keeps its original case; positions match because lower-casing keeps the length.
            pwd=raw.Substring(conn.IndexOf("pwd=")+"pwd=".Length,Cut(conn,"pwd=").Length);
            database=Cut(conn,"database=");
        }
        /// <summary>
        /// Returns the text between bg and the next ';' (or the end). The key must be present. For
        /// example, "server=db1;uid=sa" with "uid=" gives "sa".
        /// </summary>
        public string Cut(string str,string bg)
        {
            // IndexOf gives -1 for an absent key, which makes Substring throw
            // ArgumentOutOfRangeException; only the first occurrence of bg is used.
            string tmp=str.Substring(str.IndexOf(bg),str.Length-str.IndexOf(bg));
            int end=tmp.IndexOf(";");
            if(end<0) end=tmp.Length;
            tmp=tmp.Substring(bg.Length,end-bg.Length);
            return tmp;
        }
        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool DbBackup(string filePath)
        {

            SQLDMO.Backup oBackup=new SQLDMO.BackupClass();
            SQLDMO.SQLServer oSQLServer=new SQLDMO.SQLServerClass();
            bool r = false;
            try
            {

                // LoginSecure false selects SQL Server authentication with the parsed uid and pwd
                // instead of a Windows login.
                oSQLServer.LoginSecure=false;
                oSQLServer.Connect(server,uid,pwd);
                oBackup.Action=SQLDMO.SQLDMO_BACKUP_TYPE.SQLDMOBackup_Database;
                oBackup.Database=database;
                oBackup.Files=filePath;
                oBackup.BackupSetName=database;
                oBackup.BackupSetDescription="DataBaseBackup";
                // Initialize true makes the backup overwrite the file's existing backup sets
                // instead of appending to them.
                oBackup.Initialize=true;
                oBackup.SQLBackup(oSQLServer);
                r=true;
                return r;
            }
            catch
            {
                // Errors are rethrown, so the method either returns true or throws; false is never
                // returned.
                r = false;
                throw;
            }
            finally
            {
                // Disconnecting in finally releases the SQLDMO session on both the success and the
                // failure path.
                oSQLServer.DisConnect();
            }
        }



        /// <summary>
        /// 恢复数据库
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool DbRestore(string filePath)
        {
            SQLDMO.Restore oRestore=new SQLDMO.RestoreClass();
            SQLDMO.SQLServer oSQLServer=new SQLDMO.SQLServerClass();
            bool r = false;
            try
            {
                oSQLServer.LoginSecure=false;
                oSQLServer.Connect(server,uid,pwd);

                oRestore.Action = SQLDMO.SQLDMO_RESTORE_TYPE.SQLDMORestore_Database;
                oRestore.Database=database;
                oRestore.Files=filePath;

                // FileNumber 1 restores the first backup set in the file, which is the set
                // DbBackup writes because it initializes the file.
                oRestore.FileNumber=1;
                // ReplaceDatabase lets the restore overwrite the existing database of that name.
                oRestore.ReplaceDatabase=true;
                oRestore.SQLRestore(oSQLServer);
                r = true;
                return r;
            }
            catch
            {
                r = false;
                throw;
            }
            finally
            {
                oSQLServer.DisConnect();
            }
        }

        /// <summary>
        /// Sends the statement text to stored procedure Pr_RunSQL as an ntext parameter; any
        /// exception is swallowed and shows only as false.
        /// </summary>
        public static bool RunSql(string sql)
        {
            bool result = false;
            SqlConnection conn = new SqlConnection(ConnectionString.GetSQLConnectionString());
            SqlCommand comm = new SqlCommand("Pr_RunSQL", conn);
            comm.CommandType = CommandType.StoredProcedure;
            SqlParameter Param_Sql = new SqlParameter("@sql", SqlDbType.NText);
            Param_Sql.Value = sql;
            comm.Parameters.Add(Param_Sql);
            try
            {
                comm.Connection.Open();
                comm.ExecuteNonQuery();
                result = true;
            }
            catch
            {
            }
            finally
            {
                // Closing in finally releases the connection even when Open or the procedure
                // throws.
                comm.Connection.Close();
            }
            return result;
        }
        /// <summary>
        /// 收缩数据库
        /// </summary>
        public static void CleanDB()
        {
            // The database name comes from the DbName setting, trimmed. RunSql's result is
            // ignored, so a failed run goes unreported.
            string sql = "DUMP TRANSACTION [" + ConfigurationSettings.AppSettings["DbName"].Trim() + "] WITH NO_LOG";
            DbOperator.RunSql(sql);
        }
    }
    



}
