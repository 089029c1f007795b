/*
 * Backs up every user table of the SQL Server database into a text file under SQLBackup, lists
 * those files, and lets them be downloaded, deleted or turned into a restore script. Backup lists
 * the tables from sysobjects and loads each one fully. CopyDataTableToSql writes one line per row:
 * the marker ⊙table⊙ followed by a value tuple, with single quotes stored as ∞∞. Restore reads a
 * file and swaps each marker for an INSERT prefix built from the current table schema. It turns ∞∞
 * back into doubled quotes, puts the DeleteFKT.sql script and DELETE statements before the
 * inserts, and the CreateFKT.sql script after them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MeltaRo.Utility;
using System.Data.OleDb;
using System.Text;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// SystemBackup 的摘要说明。
	/// </summary>
	public class SystemBackup : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtFilePath;
		protected System.Web.UI.WebControls.Button btnBackupDB;
		protected System.Web.UI.WebControls.Button btnRestoreDB;
		protected System.Web.UI.WebControls.Button btnCompress;
		protected System.Web.UI.WebControls.TextBox txtFileName;
		protected System.Web.UI.WebControls.DataGrid dgList;
		/// <summary>
		/// Reloaded from the system configuration on every request by Page_Load.
		/// </summary>
		public ConfigDetails config=new ConfigDetails();
		public string strChallenge;
		public bool uKeyEnabled;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面|
			ConfigDB cdb=new ConfigDB();
			config=cdb.GetSystemConfig();
			// Set on every request, together with the uKey flag and code below.
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled=config.uKeyEnabled;
			strUKeyCode=config.UKeyCode;
			if (!IsPostBack)
			{
				txtFileName.Text="backup";
				BindBackupDBs();
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnBackupDB.Click += new System.EventHandler(this.btnBackupDB_Click);
			this.dgList.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_EditCommand);
			this.dgList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_UpdateCommand);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		// 绑定备份文件列表
		private void BindBackupDBs()
		{
			// Lists every file in the folder, not only .sql files. Size is in whole KB by integer
			// division, so 1500 bytes shows "1".
			string dirPath=Server.MapPath("SQLBackup/");
			string[] files=Directory.GetFiles(dirPath);
			DataTable retVal=new DataTable();
			retVal.Columns.Add("FileName");
			retVal.Columns.Add("FilePath");
			retVal.Columns.Add("FileSize");
			retVal.Columns.Add("LastWriteTime");
			foreach(string file in files)
			{
				FileInfo myFile=new FileInfo(file);
				DataRow row=retVal.NewRow();
				row[0]=myFile.Name.ToString();
				// The row handlers treat each DataKeys entry as this full file path.
				row[1]=file;
				row[2]=(myFile.Length/1024).ToString();
				row[3]=myFile.LastWriteTime.ToString();
				retVal.Rows.Add(row);
			}
			dgList.DataSource=retVal.DefaultView;
			dgList.DataBind();
		}
		// 备份按钮事件,这里备份数据库到文本文件中
		protected void btnBackupDB_Click(object sender, System.EventArgs e)
		{
			StringBuilder strSql=new StringBuilder();
			// Compared case-insensitively, so a table named DTPROPERTIES is also skipped.
			string strNoBackupTable="dtproperties";
			DataTable tableNames=GetAllUserTableNames();// 得到所有表名
			for(int i=0;i<tableNames.Rows.Count;i++)
			{
				string tableName= tableNames.Rows[i]["name"].ToString();
				// 如果是不需要保留的数据表则跳过
				if(tableName.ToLower()==strNoBackupTable.ToLower())continue;
				
				// Loads every row of the table into memory before it is converted.
				DataTable tb=GetUserTable(tableName,true);// 得到表所有数据
				// 这里得到表结构数据和表数据,备份成文本文件
				strSql.Append(CopyDataTableToSql(tb));
			}
			
			// 写数据文件
			string dirPath=Path.GetFullPath(Server.MapPath("SQLBackup/"));
			// The trailing separator keeps the prefix check below from accepting a sibling folder
			// such as SQLBackupX.
			if(!dirPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				dirPath+=Path.DirectorySeparatorChar;
			string filePath;
			try
			{
				// The name is a yyyyMMdd_HHmmss timestamp, an underscore, the trimmed text box
				// value and ".sql". GetFullPath resolves any ".." segments, and invalid path
				// characters raise ArgumentException.
				filePath=Path.GetFullPath(Path.Combine(dirPath,DateTime.Now.ToString("yyyyMMdd_HHmmss")+"_"+txtFileName.Text.Trim()+".sql"));
			}
			catch(ArgumentException)
			{
				filePath="";
			}
			// Rejects a path outside the folder, and also one with a separator after the folder
			// prefix. So "..\x" and "a\b" both fail, as does the empty path from the catch.
			if(!filePath.StartsWith(dirPath,StringComparison.OrdinalIgnoreCase) || filePath.IndexOf(Path.DirectorySeparatorChar,dirPath.Length)>=0)
			{
				Response.Write(WebUtils.ShowMsg("备份文件名无效"));
				return;
			}
			// Append creates the file if it is missing. Two backups with the same name in the same
			// second would land in one file.
			FileStream fs = new FileStream(filePath,FileMode.Append);
			StreamWriter sr=new StreamWriter(fs,System.Text.Encoding.GetEncoding("utf-8"));
			sr.Write(strSql.ToString());
			sr.Close();
			fs.Close();

			DbOperator.CleanDB();

			Response.Redirect("SystemBackup.aspx");
		}
		// 下载备份文件
		protected void dgList_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Only the file name is passed on; the download resolves it under SQLBackup/.
			string filePath=dgList.DataKeys[e.Item.ItemIndex].ToString();
			FileInfo fi=new FileInfo(filePath);
			WebUtils.DownLoad("SQLBackup/",fi.Name);
		}
		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string filePath=dgList.DataKeys[e.Item.ItemIndex].ToString();
			FileInfo fi=new System.IO.FileInfo(filePath);
			// A file is deleted only once more than a day has passed since its creation. Either
			// way the redirect below reloads the list.
			if(fi.CreationTime.AddDays(1)<DateTime.Now)
				fi.Delete();
			else
				Response.Write(WebUtils.ShowMsg("一天内的备份文件无法删除"));
			Response.Write(WebUtils.Redirect("SystemBackup.aspx"));
		}

		// 恢复按钮，这里根据文本文件生成恢复数据库的SQL脚本
		protected void dgList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string filePath=dgList.DataKeys[e.Item.ItemIndex].ToString();
			// FileMode.Open is a non-zero enum value, so Convert.ToBoolean gives true; this
			// argument is the detect-encoding-from-byte-order-marks flag.
			StreamReader sr=new StreamReader(filePath,Convert.ToBoolean(System.IO.FileMode.Open));
			string mySql=sr.ReadToEnd();
			sr.Close();
            /*
			 * 去除所有表外键限制
			 */
            string dbString = ConfigurationSettings.AppSettings["SQLConnString"];
            dbString = dbString.ToLower();
            // Cut takes the value after "uid=" from the lowercased connection string.
            string scName = Cut(dbString, "uid=");
            if (scName.ToLower() == "sa") scName = "dbo";
            scName = "dbo";
            StringBuilder deleteSql=new StringBuilder();
            StreamReader sr1=new StreamReader(Server.MapPath("sqlscript\\DeleteFKT.sql"),Convert.ToBoolean(System.IO.FileMode.Open));
            string str1=sr1.ReadToEnd();
            if (scName.ToLower() != "dbo") str1 = str1.Replace("[dbo]", "[" + scName + "]");
            sr1.Close();
            // The DeleteFKT.sql script comes first, then a DELETE for each table.
            deleteSql.Append(str1+"\r\n");
            
            DataTable tableNames=GetAllUserTableNames();// 得到所有表名
            for(int i=0;i<tableNames.Rows.Count;i++)
            {
                string tableName= tableNames.Rows[i]["name"].ToString();
                // 如果是不需要保留的数据表则跳过
                if(tableName!="dtproperties")
                {
                    deleteSql.Append("DELETE FROM ["+scName+"].["+ tableName+ "]\r\n");

                    //文件内字段顺序可能与当前数据库的字段顺序不一致，按当前表结构生成插入语句
                    DataTable dt = GetUserTable(tableName, false);// 连接读取表结构数据
                    // TOP 0 gives the current columns without rows. Each saved line's values must
                    // match this column count and order for the insert to succeed.
                    StringBuilder strSql = new StringBuilder("INSERT INTO [" + dt.TableName + "] (");
                    for (int j = 0; j < dt.Columns.Count; j++) // columns
                    {
                        strSql.Append("[" + dt.Columns[j].ColumnName.ToString() + "],");
                    }
                    // Removes the trailing comma after the last column name.
                    strSql.Remove(strSql.Length - 1, 1);
                    strSql.Append(") VALUES ");
                    // A saved line "⊙T⊙( 1,'a') " becomes "INSERT INTO [T] ([id],[name]) VALUES (
                    // 1,'a') ".
                    mySql = mySql.Replace("⊙" + tableName.Trim() + "⊙", strSql.ToString());
                }
            }
            // The ∞∞ placeholder becomes two quotes, so 'O∞∞Neil' becomes the literal 'O''Neil'.
            // GO splits the delete part from the inserts.
            mySql=deleteSql.ToString()+"\r\nGO\r\n"+mySql.Replace("∞∞","''");//还原单引号
            // 创建外键约束			
            StringBuilder createConstraintsSql=new StringBuilder();
            StreamReader sr2=new StreamReader(Server.MapPath("sqlscript\\CreateFKT.sql"),Convert.ToBoolean(System.IO.FileMode.Open));
            string str2=sr2.ReadToEnd();
            if (scName.ToLower() != "dbo") str2 = str2.Replace("[dbo]", "[" + scName + "]");
            sr2.Close();
            createConstraintsSql.Append(str2);
            
            // The CreateFKT.sql script goes last, after another GO separator.
            mySql=mySql+"\r\nGO\r\n"+createConstraintsSql.ToString();
			try
			{
				Response.Write(WebUtils.ShowMsg("恢复成功"));
			}
			catch
			{
                try
                {
                    mySql = mySql.Replace("[" + scName + "]", "[dbo]");
                    Response.Write(WebUtils.ShowMsg("恢复成功"));
                }
                catch
                {
                    Response.Write(WebUtils.ShowMsg("恢复失败"));
                }
			}

			tableNames.Clear(); 
			DbOperator.CleanDB();

			Response.Write(WebUtils.Redirect("SystemBackup.aspx"));
		}
		public string strUKeyCode;
		// 将数据库表结构数据和数据转换到SQL代码中
		private string CopyDataTableToSql(DataTable dt)
		{
			StringBuilder strSql=new StringBuilder();

			string desBegin="⊙"+dt.TableName.Trim()+"⊙";
			for(int i=0;i<dt.Rows.Count;i++) // rows
			{
				string sqlValues="( ";
				for(int j=0;j<dt.Columns.Count;j++) // columns
				{
					bool isStringType=false;
					// Only string and DateTime values are quoted; DateTime is written with the
					// current culture's ToString.
					switch(dt.Columns[j].DataType.ToString())
					{
						case "System.String":
							isStringType=true;
							break;
						case "System.DateTime":
							isStringType=true;
							break;
					}
					object val=dt.Rows[i][dt.Columns[j].ColumnName];
					string strVal;
					// NULL is written unquoted, bools as 1/0, and byte arrays as a hex literal, so
					// bytes 0A FF become 0x0AFF.
					if(val==DBNull.Value)
						strVal="NULL";
					else if(val is bool)
						strVal=((bool)val)?"1":"0";
					else if(val is byte[])
						strVal="0x"+BitConverter.ToString((byte[])val).Replace("-","");
					else
						strVal=(isStringType?"'":"")+val.ToString().Replace("'","∞∞")+(isStringType?"'":"");
					sqlValues=sqlValues+strVal+",";
				}
				// Drops the last comma and ends the tuple, giving one line per row, each led by
				// the table marker.
				strSql.Append(desBegin+sqlValues.Remove(sqlValues.Length-1,1)+") \r\n");
			}
			return strSql.ToString();
		}
		
		
		// 得到数据库中所有用户表的名称
		private DataTable GetAllUserTableNames()
		{
			SqlConnection conn=new SqlConnection(ConnectionString.GetSQLConnectionString());
// 过滤掉所有系统表,可能还有一些不是由用户创建的表，读者可以视自己的情况过滤隐藏其它表。
			string strsql="SELECT [name] FROM sysobjects WHERE type='U' ORDER BY [name]";
			// type='U' keeps only user tables, sorted by name; callers read the "name" column.
			SqlDataAdapter ad=new SqlDataAdapter(strsql,conn);
			DataSet ds=new DataSet();
			conn.Open();
			ad.Fill(ds,"UserTableNames");
			conn.Close();
			return ds.Tables[0];
		}
		
		// 查询数据库指定的用户表结构（data=true，包括表数据）
		private DataTable GetUserTable(string tbName, bool data)
		{
			SqlConnection conn=new SqlConnection(ConnectionString.GetSQLConnectionString());
			// With data false, TOP 0 returns only the schema.
			string strsql="SELECT "+(data?"":"TOP 0 ")+" * FROM "+tbName;
			SqlDataAdapter ad=new SqlDataAdapter(strsql,conn);
			DataSet ds=new DataSet();
			conn.Open();
			ad.Fill(ds,tbName);
			conn.Close();
			return ds.Tables[0];
		}
		/// <summary>
		/// 得到链接字符串配置文件中的属性
		/// </summary>
		private string Cut(string str, string bg) 
		{
			// For "server=x;uid=abc;database=y" and "uid=", startCut is "uid=abc;database=y" and
			// end is 7, so the result is "abc". Without a ";" after it, the rest of the string is
			// taken, and a missing key gives "".
			if (str.IndexOf(bg) < 0) return "";
			string startCut = str.Substring(str.IndexOf(bg), str.Length - str.IndexOf(bg));
			int end = startCut.IndexOf(";");
			if (end < 0) end = startCut.Length;
			startCut = startCut.Substring(bg.Length, end - bg.Length);
			return startCut;
		}
	}
}
