/*
 * Backs up or restores the site database to a file inside the application folder, chosen by an
 * administrator. On the first request, Page_Load proposes a dated file name. Both the backup and
 * restore handlers reject an empty name, resolve it through GetBackupFilePath, and stop when that
 * returns null. Backup then refuses an existing file and branches on the DbType setting. Restore
 * passes the path straight to DbOperator.DbRestore.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using System.IO;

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

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack) 
			{
				// The default name has the form db/backupyyyyMMdd.cs with an eight-digit date, and
				// is resolved later relative to the VirtualDir folder.
				txtFilePath.Text="db/backup" + DateTime.Now.ToString("yyyyMMdd") +".cs";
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
			this.btnRestoreDB.Click += new System.EventHandler(this.btnRestoreDB_Click);
			this.btnCompress.Click += new System.EventHandler(this.btnCompress_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnBackupDB_Click(object sender, System.EventArgs e)
		{
			if(txtFilePath.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("备份路径必须填写"));
				return;
			}

            string FilePath = GetBackupFilePath(txtFilePath.Text);
			if(FilePath==null)
			{
				Response.Write(WebUtils.ShowMsg("备份路径无效，请输入网站目录下的文件名"));
				return;
			}
		
			if(File.Exists(FilePath))
			{
				Response.Write(WebUtils.ShowMsg("该文件已经存在，请输入别的文件名"));
				return;
			}
			// DbType is matched after trimming and lowercasing. A value other than sqlserver or
			// access writes nothing at all.
			if(ConfigurationSettings.AppSettings["DbType"].Trim().ToLower()=="sqlserver")
			{
			
				MeltaRo.Utility.DbOperator od = new DbOperator();
				bool reuslt = od.DbBackup(FilePath);
				if(reuslt)
				{
					Response.Write("<font color=red>数据库备份成功，请到相应位置下载</font>");
				}
				else
				{
					Response.Write("备份数据库出现错误，请检查数据库与Web程序是否运行于同一服务器上");
				}
            }
            else if (ConfigurationSettings.AppSettings["DbType"].Trim().ToLower() == "access")
            {
                // Copies the database file named by MDBpath without overwrite; the existence check
                // above has already turned away a taken name.
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["MDBpath"], FilePath);
                Response.Write("<font color=red>数据库备份成功，请到相应位置下载</font>");
            }
		}

		private void btnRestoreDB_Click(object sender, System.EventArgs e)
		{
			if(txtFilePath.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("备份路径必须填写"));
				return;
			}

			string FilePath = GetBackupFilePath(txtFilePath.Text);
			if(FilePath==null)
			{
				Response.Write(WebUtils.ShowMsg("备份路径无效，请输入网站目录下的文件名"));
				return;
			}

			MeltaRo.Utility.DbOperator od = new DbOperator();
			bool result = od.DbRestore(FilePath);
			if(result)
			{
				Response.Write("succ");
			}
			else
			{
				Response.Write("备份数据库出现错误");
			}

		}

		private void btnCompress_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Joins the base directory, VirtualDir and the entered name, and lets GetFullPath collapse
		/// any .. segments before the prefix test. For example, ../x.bak with an empty VirtualDir
		/// resolves to the base folder's parent and yields null. Any exception from path handling,
		/// such as illegal characters, also yields null.
		/// </summary>
		private string GetBackupFilePath(string fileName)
		{
			try
			{
				string baseFolder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
				// The trailing separator stops a sibling folder whose name merely begins with the
				// base folder's name from passing the prefix test.
				if(!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
					baseFolder += Path.DirectorySeparatorChar;
				string filePath = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + fileName);
				if(!filePath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
					return null;
				return filePath;
			}
			catch(Exception)
			{
				return null;
			}
		}

	}
}
