// Stand-in for the SQL-DMO COM interop (no COM on Mono): the backup/restore members DbOperator calls; they send the T-SQL BACKUP/RESTORE statements to the connected server over SqlClient.
using System;
using System.Data;
using System.Data.SqlClient;

namespace SQLDMO
{
    public enum SQLDMO_BACKUP_TYPE
    {
        SQLDMOBackup_Database = 0,
        SQLDMOBackup_Differential = 1,
        SQLDMOBackup_Files = 2,
        SQLDMOBackup_Log = 3
    }

    public enum SQLDMO_RESTORE_TYPE
    {
        SQLDMORestore_Database = 0,
        SQLDMORestore_Files = 1,
        SQLDMORestore_Log = 2
    }

    public interface SQLServer
    {
        bool LoginSecure { get; set; }
        void Connect(object serverName, object login, object password);
        void DisConnect();
    }

    public class SQLServerClass : SQLServer
    {
        private string connectionString;

        public bool LoginSecure { get; set; }

        public void Connect(object serverName, object login, object password)
        {
            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder();
            b.DataSource = Convert.ToString(serverName);
            if (LoginSecure)
            {
                b.IntegratedSecurity = true;
            }
            else
            {
                b.UserID = Convert.ToString(login);
                b.Password = Convert.ToString(password);
            }
            // Fails here, as SQL-DMO does, when the server cannot be reached or the login is refused.
            using (SqlConnection conn = new SqlConnection(b.ConnectionString))
            {
                conn.Open();
            }
            connectionString = b.ConnectionString;
        }

        public void DisConnect()
        {
            connectionString = null;
        }

        internal void Execute(string database, string sql, params SqlParameter[] parms)
        {
            if (connectionString == null)
                throw new InvalidOperationException("SQLServer is not connected.");
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddRange(parms);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        internal static SQLServerClass Of(SQLServer server)
        {
            SQLServerClass s = server as SQLServerClass;
            if (s == null)
                throw new ArgumentException("server");
            return s;
        }
    }

    internal static class Names
    {
        internal static string Quote(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }
    }

    public interface Backup
    {
        SQLDMO_BACKUP_TYPE Action { get; set; }
        string Database { get; set; }
        string Files { get; set; }
        string BackupSetName { get; set; }
        string BackupSetDescription { get; set; }
        bool Initialize { get; set; }
        void SQLBackup(SQLServer server);
    }

    public class BackupClass : Backup
    {
        public SQLDMO_BACKUP_TYPE Action { get; set; }
        public string Database { get; set; }
        public string Files { get; set; }
        public string BackupSetName { get; set; }
        public string BackupSetDescription { get; set; }
        public bool Initialize { get; set; }

        public void SQLBackup(SQLServer server)
        {
            string sql = (Action == SQLDMO_BACKUP_TYPE.SQLDMOBackup_Log ? "BACKUP LOG " : "BACKUP DATABASE ") + Names.Quote(Database)
                + " TO DISK = @file WITH NAME = @name, DESCRIPTION = @desc"
                + (Initialize ? ", INIT" : ", NOINIT")
                + (Action == SQLDMO_BACKUP_TYPE.SQLDMOBackup_Differential ? ", DIFFERENTIAL" : "");
            SQLServerClass.Of(server).Execute(Database, sql,
                new SqlParameter("@file", (object)Files ?? DBNull.Value),
                new SqlParameter("@name", (object)BackupSetName ?? DBNull.Value),
                new SqlParameter("@desc", (object)BackupSetDescription ?? DBNull.Value));
        }
    }

    public interface Restore
    {
        SQLDMO_RESTORE_TYPE Action { get; set; }
        string Database { get; set; }
        string Files { get; set; }
        int FileNumber { get; set; }
        bool ReplaceDatabase { get; set; }
        void SQLRestore(SQLServer server);
    }

    public class RestoreClass : Restore
    {
        public SQLDMO_RESTORE_TYPE Action { get; set; }
        public string Database { get; set; }
        public string Files { get; set; }
        public int FileNumber { get; set; }
        public bool ReplaceDatabase { get; set; }

        public void SQLRestore(SQLServer server)
        {
            string sql = (Action == SQLDMO_RESTORE_TYPE.SQLDMORestore_Log ? "RESTORE LOG " : "RESTORE DATABASE ") + Names.Quote(Database)
                + " FROM DISK = @file WITH FILE = " + Math.Max(1, FileNumber)
                + (ReplaceDatabase ? ", REPLACE" : "");
            SQLServerClass.Of(server).Execute(Database, sql, new SqlParameter("@file", (object)Files ?? DBNull.Value));
        }
    }
}
