/*
 * Bulk stock-in from an uploaded .xls workbook. The file is saved under ../Upload, named by date
 * plus member id, and Sheet1 is read through OLE DB into a DataSet. Each row (product number,
 * quantity, remark) then goes through InsertStorage. progressbar.htm is streamed first, then one
 * script per row calling setPgb and addLog, with a flush after each so the browser shows progress
 * as it happens. Failed row numbers are collected and reported at the end.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// StorageAdd_Excel 的摘要说明。
	/// </summary>
	public class StorageAdd_Excel : AdminBase
	{
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlInputFile excel1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			AdminDB adminMan = new AdminDB();
			if(adminMan.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("StorageAdd")<0)
			{  
				Response.Write( WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write( WebUtils.Redirect("Main.aspx") );
				Response.End();
			}

		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
		
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);

		}
		#endregion

		private void btnUpload_Click(object sender, System.EventArgs e)
		{   	
			System.Web.HttpPostedFile hpfile=excel1.PostedFile;
			// The same member uploading twice on one day gets the same file name.
			string fileName=DateTime.Now.ToString("yyyy-MM-dd")+WebUtils.CurrentUser.MemberID.ToString();
			if (hpfile.ContentLength > 0)			//新建文件
			{
			  //获取文件名的后缀(扩展名)
			  string fileExtention= Path.GetExtension(hpfile.FileName).ToLower();
				  string ExcelPath=fileName+fileExtention;
				  if(fileExtention == ".xls")
				  {
					  hpfile.SaveAs(Server.MapPath("../Upload/"+ExcelPath));
					  string strCon="Provider=Microsoft.Jet.Oledb.4.0;Data Source="
						+Server.MapPath("../Upload/"+ExcelPath)
						+";Extended Properties=Excel 8.0";
				  
					  System.Data.OleDb.OleDbConnection myConn=new System.Data.OleDb.OleDbConnection(strCon);
					  // The sheet must be named Sheet1. With the Excel 8.0 default, the first row
					  // is read as column headers, not as data.
					  System.Data.OleDb.OleDbDataAdapter myCommand=new System.Data.OleDb.OleDbDataAdapter("Select * from [Sheet1$]",myConn);
					  DataSet myDataSet=new DataSet();
					  myCommand.Fill(myDataSet,"Book1");
					  Label1.Text=ExcelPath;
					  int flag=1;
					  string failedRows="";
				  
					  string filePath=Path.Combine(Server.MapPath("."),"progressbar.htm");
					  StreamReader sr = new StreamReader(filePath);
					  string strResponse = sr.ReadToEnd();
					  Response.Write(strResponse);
					  Response.Flush();

					  int totalValue = myDataSet.Tables[0].Rows.Count;
					  for (int index=0; index<myDataSet.Tables[0].Rows.Count; index++) 
					  {
						  flag=InsertStorage(myDataSet,index);
						  // Rows are numbered from 1 among the data rows, so failures on the
						  // second and fifth rows give "#2 #5 ".
						  if(flag<=0) failedRows+="#"+(index+1).ToString()+" ";
						  int percent = GetPercentage(index+1,totalValue);
						  string strWrite = "<script>setPgb('pgbMain', '" + percent + "'); ";
						  strWrite += "addLog('logMain', '<br/>执行步骤 #" + (index+1).ToString () + (flag<=0 ? " 入库失败" : "") + " ');</script>";
						  Response.Write(strWrite);
						  Response.Flush();
					  }
					  Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><b>执行完毕 !</b>');</script>");
					  Response.Flush();

					  // The page only redirects back to the upload form when every row succeeded;
					  // otherwise it stays on the failure list.
					  if(failedRows.Length==0)
					  {
						  Response.Write( WebUtils.ShowMsg("入库成功！") );
						  Response.Write( WebUtils.Redirect("StorageAdd_Excel.aspx") );
					  }
					  else
					  {
						  Response.Write( WebUtils.ShowMsg("以下步骤入库失败：" + failedRows) );
					  }
							
				  }//if(fileExtention==".xls") End..
				 else
					 Response.Write("<script>alert('请选择一个Execl文件！')</script>");
			}
		}

		/// <summary>
		/// Reads columns 0, 1 and 2 of the given row. The new stock level is the current stock plus
		/// the quantity, as in StorageAdd. Any exception, such as a non-numeric quantity, is
		/// swallowed and the method returns 0, which the caller counts as a failure.
		/// </summary>
		public int InsertStorage(DataSet ds,int index)
		{
			Utility.StorageDB storageMan=new Utility.StorageDB();
			Utility.ProductDB productMan=new Utility.ProductDB();
			int storageID=0;
			
			try
			{
				storageID = storageMan.AddStorage(ds.Tables[0].Rows[index][0].ToString().Trim(),
					int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()),//入库数量
					1,//入库类型(1为普通入库) 
					productMan.GetStorage(ds.Tables[0].Rows[index][0].ToString().Trim())+   //库存数量
					int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()),
					WebUtils.CurrentUser.MemberID,//操作员
					DateTime.Now,//入库日期
					ds.Tables[0].Rows[index][2].ToString().Trim()//备注
					);	
			}
			catch{}
			return storageID;

		}

		/// <summary>
		/// One is added before scaling. For index 0 of 4 rows, the caller passes 1, which becomes
		/// 2, giving 2*100/4 = 50. The result is then clamped to the range 1 to 100.
		/// </summary>
		public int GetPercentage (int currentValue, int maxValue)
		{
			currentValue=currentValue+1;
			int percentage = currentValue * 100 / maxValue; 

			if (percentage <= 0) percentage = 1;
			if (percentage > 100) percentage = 100;

			return percentage;
		}
	}
}
