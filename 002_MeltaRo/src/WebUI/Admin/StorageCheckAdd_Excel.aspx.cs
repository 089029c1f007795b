/*
 * Imports stock-check rows from an uploaded .xls file. The file is saved under ../Upload, named by
 * date and member ID, and Sheet1 is read through the Jet OLE DB provider. progressbar.htm is
 * streamed first. Each row then flushes a script call that moves the bar and logs a step while
 * InsertStorageCheck writes the row. The success alert and redirect appear only if every row
 * returned a positive result.
 */
using System;
using System.Data;
using System.Data.OleDb; 
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	public class StorageCheckAdd_Excel : AdminBase
	{
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlInputFile excel1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb=new AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("StorageCheckAdd")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{//上传
			HttpPostedFile oFile=excel1.PostedFile;
			// Uploads by the same member on the same day get the same name, so SaveAs replaces the
			// earlier file.
			string fileName = System.DateTime.Now.ToString("yyyy-MM-dd") + WebUtils.CurrentUser.MemberID.ToString();
			if(oFile.ContentLength>0)
			{
				string filePath=System.IO.Path.GetExtension(oFile.FileName).ToLower();
				string newFileName=fileName+filePath;		
				if(filePath==".xls")
				{
					oFile.SaveAs(Server.MapPath("../Upload/" + newFileName));
					//连接
					string con="Provider=Microsoft.Jet.Oledb.4.0;Data Source="+Server.MapPath("../Upload/"+newFileName)+";Extended Properties=Excel 8.0";
					OleDbConnection conn=new OleDbConnection(con);		
					OleDbDataAdapter oda=new OleDbDataAdapter("Select * from [Sheet1$]",conn);
					DataSet ds=new DataSet();
					oda.Fill(ds,"Book1");
					Label1.Text=newFileName;
					int result=1;
					//用输出流的方式显示进度
					string filename = Path.Combine(Server.MapPath("."),"progressbar.htm");
					StreamReader reader = new StreamReader(filename);

					string content = reader.ReadToEnd();
					Response.Write(content);
					Response.Flush();

					Random random = new Random();
					int percentage ;
					int max=ds.Tables[0].Rows.Count;
					for(int i=0;i<ds.Tables[0].Rows.Count;i++)
					{
						// Each row is checked on its own; a failed row sets result to 0 but the
						// loop goes on with the rest.
						if(InsertStorageCheck(ds,i)<=0) result=0;
						percentage = GetPercentage(i+1,max);

						string message = "<script>setPgb('pgbMain', '" + percentage + "'); ";
						message = message+ "addLog('logMain', '<br/>执行步骤 #" + (i+1).ToString() + " ');</script>";
						Response.Write(message);
						Response.Flush();
					}
					Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><b>执行完毕 !</b>');</script>");
					Response.Flush();
						
					if (result==1)
					{
						Response.Write(WebUtils.ShowMsg("盘点成功！"));
						Response.Write(WebUtils.Redirect("StorageCheckAdd_Excel.aspx"));
					}
				}
				else
					Response.Write("<script>alert('请选择一个Execl文件！')</script>");
			}
		}

		/// <summary>
		/// Column 0 is the product number, 1 the count, 2 the operation ("增加" gives 1, anything
		/// else -1), 3 the remark and 4 the issue. New stock is current stock plus type times
		/// count. Any exception, such as a non-numeric count, is swallowed and 0 is returned.
		/// </summary>
		public int InsertStorageCheck(System.Data.DataSet ds,int index)
		{
			StorageCheckDB storageCheckDB=new StorageCheckDB();
			ProductDB productDB=new ProductDB();
			int result=0;
			try
			{
				int _operationType=ds.Tables[0].Rows[index][2].ToString().Trim()=="增加"?1:-1;
				result=storageCheckDB.AddStorageCheck(
					ds.Tables[0].Rows[index][0].ToString().Trim(),
					int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()),
					_operationType,
					productDB.GetStorage(ds.Tables[0].Rows[index][0].ToString())+_operationType*int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()),
					WebUtils.CurrentUser.MemberID,
					System.DateTime.Now,
					ds.Tables[0].Rows[index][3].ToString(),
					ds.Tables[0].Rows[index][4].ToString().Trim()
					);
			}
			catch
			{
			}
			return result;

		}
		/// <summary>
		/// currentValue is raised by one before scaling, and the result is clamped to 1..100: for
		/// the first of 4 rows the caller passes 1, which becomes 2, giving 200 / 4 = 50. It is
		/// only called inside the row loop, so maxValue is at least 1.
		/// </summary>
		public int GetPercentage(int currentValue,int maxValue)
		{
			currentValue++;
			int percentage = currentValue *100 / maxValue  ;
			if(percentage <= 0)
				percentage = 1;
			if(percentage > 100)
				percentage = 100;
			return percentage;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
		}
		#endregion
	}
}
