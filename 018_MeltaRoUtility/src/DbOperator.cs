/*
 * Reads the SQLConnString setting once at construction, splits it into server, login, password and
 * database name, and uses those parts to drive SQL-DMO full-database backup and restore against
 * that server. The static helpers take a separate path: RunSql hands arbitrary SQL text to the
 * Pr_RunSQL stored procedure over a connection from ConnectionString, and CleanDB uses it to
 * truncate the log of the database named by the DbName setting.
 */
using System;
using MeltaRo.DBUtility;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;


namespace MeltaRo.Utility
{
	/// <summary>
	/// Summary description for DbOperator.
	/// </summary>
	public class DbOperator
	{
		string server;
		string uid;
		string pwd;
		string database;
		string conn;

		/// <summary>
		/// Every key must be present in the setting, because Cut throws when it cannot find one;
		/// server, uid and database come back lower-cased.
		/// </summary>
		public DbOperator()
		{
			conn = System.Configuration.ConfigurationSettings.AppSettings["SQLConnString"]; 
			
			string raw=conn;
			conn=conn.ToLower();
			server=Cut(conn,"server=");
			uid=Cut(conn,"uid=");
			// The password keeps its original case; lower-casing keeps the positions.
			pwd=raw.Substring(conn.IndexOf("pwd=")+"pwd=".Length,Cut(conn,"pwd=").Length);
			database=Cut(conn,"database=");
		}

		/// <summary>
		/// Returns the text after the first occurrence of bg up to the next semicolon or the end of
		/// the string, e.g. "server=db1;uid=sa" with "uid=" gives "sa"; if bg is absent IndexOf
		/// yields -1 and Substring throws.
		/// </summary>
		public string Cut(string str,string bg)
		{
			string retstr;
			retstr=str.Substring(str.IndexOf(bg),str.Length-str.IndexOf(bg));
			int end=retstr.IndexOf(";");
			if(end<0) end=retstr.Length;
			retstr = retstr.Substring(bg.Length,end-bg.Length);
			return  retstr;

		}

		/// <summary>
		/// Connects with SQL Server authentication using the parsed credentials; any failure is
		/// rethrown to the caller, and the connection is closed in every case.
		/// </summary>
		public bool DbBackup(string filePath)
		{
			SQLDMO.Backup oBackup=new SQLDMO.BackupClass();
			SQLDMO.SQLServer oSQLServer=new SQLDMO.SQLServerClass();
			bool retvalue = false;
			try
			{
				oSQLServer.LoginSecure = false;                          
				oSQLServer.Connect(server, uid, pwd );             //连接数据库
			
				oBackup.Action = SQLDMO.SQLDMO_BACKUP_TYPE.SQLDMOBackup_Database;      //备份整个数据库
				oBackup.Database = database;                           //指定数据库名称
				oBackup.Files = filePath;                              //备份文件路径及名称
				oBackup.BackupSetName = database;
				oBackup.BackupSetDescription = "DataBaseBackup";
				// Initialize makes the backup overwrite whatever sets the target file already
				// holds instead of appending.
				oBackup.Initialize = true;
				oBackup.SQLBackup(oSQLServer);
				retvalue = true;
			}
			catch
			{
				retvalue = false;
				throw;
			}
			finally
			{
				oSQLServer.DisConnect();
			}
			return retvalue;
		}


	

		public bool DbRestore(string filePath)
		{
			SQLDMO.Restore oRestore=new SQLDMO.RestoreClass();			//创建对象
			SQLDMO.SQLServer oSQLServer=new SQLDMO.SQLServerClass();
			bool retvalue = false;

			try
			{
				oSQLServer.LoginSecure = false;                          
				oSQLServer.Connect(server, uid, pwd );			//连接数据库

				oRestore.Action = SQLDMO.SQLDMO_RESTORE_TYPE.SQLDMORestore_Database;	//还原整个数据库
				oRestore.Database = database;														//指定数据库名称
				oRestore.Files = filePath;																//指定还原路径及名称
				// Restores the first backup set in the file, and ReplaceDatabase lets it overwrite
				// the existing database of the same name.
				oRestore.FileNumber = 1;
				oRestore.ReplaceDatabase = true;																	//指定覆盖原有数据库

				oRestore.SQLRestore(oSQLServer);
				retvalue = true;
			}
			catch
			{
				retvalue = false;
				throw;
				//操作出现异常
			}
			finally
			{
				oSQLServer.DisConnect();
			}

			return retvalue;
		}


		/// <summary>
		/// Returns true only when the procedure ran without an exception; every error is caught and
		/// reported as false.
		/// </summary>
		public static bool RunSql(string sql)
		{
			bool runResult = false;
			string connString = ConnectionString.GetSQLConnectionString();
			SqlConnection conn = new SqlConnection(connString);
			SqlCommand cmd = new SqlCommand("Pr_RunSQL", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter para1 = new SqlParameter("@sql", SqlDbType.NText);
			para1.Value = sql;

			cmd.Parameters.Add(para1);

			try
			{
				cmd.Connection.Open();
				
				cmd.ExecuteNonQuery();
				 runResult = true;
			}
			catch
			{ }
			finally
			{ 
				cmd.Connection.Close();
			}

			return runResult;
		}


		public static void CleanDB()
		{
			// The configured name is trimmed and wrapped in brackets so names with spaces still
			// form a valid statement.
			string databaseName="DUMP TRANSACTION ["+ConfigurationSettings.AppSettings["DbName"].Trim()+"] WITH NO_LOG";
			RunSql(databaseName);

		}

		
	}
}
