/*
 * Imports stock-check records from an uploaded .xls file. The upload handler saves the file and
 * reads Sheet1 through the Jet OLE DB provider. It streams a progress page to the browser and
 * calls InsertStorageCheck for each row, updating the bar and log after every row. GetPercentage
 * turns the row position into the bar value. A success message with a redirect is written only
 * when every row returns a positive result.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// StorageCheckAdd_Excel 的摘要说明。
	/// </summary>
	public class StorageCheckAdd_Excel : AdminBase
	{
		protected HtmlForm Form1;
		protected HtmlInputFile excel1;
		protected Button btnUpload;
		protected Label Label1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.StorageCheckAdd);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		protected void btnUpload_Click(object sender, System.EventArgs e)
		{
			// The saved name is the current day followed by the admin id, so uploads by the same
			// admin on the same day share one name.
			HttpPostedFile postedfile=excel1.PostedFile;//获取上传文件
			//将文件按登录用户+上传时间命名以防重复
			string filename = System.DateTime.Now.ToString("yyyy-MM-dd") +CurrentAdmin.AdminID.ToString();
			// An empty upload does nothing at all.
			if (postedfile.ContentLength>0)
			{
				//取得扩展名
        string strExtension = Path.GetExtension(postedfile.FileName).ToLower();
				//得到文件名
				string name = filename + strExtension;
				// Only a lower-cased .xls extension is processed; any other extension, .xlsx
				// included, gets the choose-a-file message.
				if(strExtension ==".xls")
				{
					postedfile.SaveAs(Server.MapPath("../Upload/"+name)); //保存文件
					// The Jet 4.0 provider with Excel 8.0 reads the file as a database, and the
					// query takes every row of the sheet named Sheet1.
					string strConn="Provider=Microsoft.Jet.Oledb.4.0;Data Source="+Server.MapPath("../Upload/"+name)+";Extended Properties=Excel 8.0";
					System.Data.OleDb.OleDbConnection conn=new System.Data.OleDb.OleDbConnection(strConn);
					System.Data.OleDb.OleDbDataAdapter da=new System.Data.OleDb.OleDbDataAdapter("Select * from [Sheet1$]",conn);
					DataSet ds=new DataSet();
					da.Fill(ds,"Book1");
					Label1.Text=name;
					#region 实时返回服务器端执行信息的前台流提示
					// r starts at 1 and drops to 0 for good once any row returns 0 or less, so a
					// single failed row suppresses the final success message.
					int r=1;
					string filepath=Path.Combine(Server.MapPath("."),"progressbar.htm");
					StreamReader objsrep=new StreamReader(filepath);
					string strhtml=objsrep.ReadToEnd();
					// The progress page is sent and flushed first, so the script written for each
					// row can update it while the loop is still running.
					Response.Write(strhtml); //先输出页头 
					Response.Flush(); //绝对不可少，确保将数据流提返回到客户端浏览器上 
					int totalValues=ds.Tables[0].Rows.Count;
					for(int i=0;i<ds.Tables[0].Rows.Count;i++)
					{
						r=(InsertStorageCheck(ds,i)>0&&r==1)?1:0;
						int Percentage =GetPercentage(i+1,totalValues);
                        // Each row emits a script that moves the bar to the computed percentage
                        // and logs the step number, flushed immediately so it shows as it happens.
                        string js = "<script>setPgb('pgbMain', '" + Percentage + "'); ";
						js = js+"addLog('logMain', '<br/>执行步骤 #" + (i+1).ToString() + " ');</script>";        
						Response.Write(js);
						Response.Flush(); 
					}
					Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><b>执行完毕 !</b>');</script>");
					Response.Flush(); 
				
					#endregion
					if(r==1)		
					{
						Response.Write(Utils.ShowMsg("盘点成功！"));
						Response.Write(Utils.Redirect("StorageCheckAdd_Excel.aspx"));	
					}					
				}
				else
				{
					Response.Write("<script>alert('请选择一个Execl文件！')</script>");
					Utils.ShowMsg2(this,"请选择一个Execl文件！");
				}
			}
		}
		public int InsertStorageCheck(DataSet ds,int index)//动态插入入库数据
		{
			StorageCheckDB lishidb=new StorageCheckDB();
			ProductDB pdb=new ProductDB();
			int retval=0;//返回判断内容
			try
			{
				// Only the exact text 增加 in the third column counts as an increase; anything else,
				// including an empty cell, is treated as a decrease.
				int increaseordecrease=ds.Tables[0].Rows[index][2].ToString().Trim()=="增加"?1:-1;//判断增加减少
				// Column 0 is the product key passed to GetStorage, and column 1 is the quantity.
				// The new stock is current stock plus direction times quantity; e.g. stock 10,
				// quantity 3 and a decrease give 10 - 3 = 7. Columns 3 and 4 are passed on as
				// text.
				retval=lishidb.AddStorageCheck(ds.Tables[0].Rows[index][0].ToString().Trim(),int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()),increaseordecrease,pdb.GetStorage(ds.Tables[0].Rows[index][0].ToString())+increaseordecrease*int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()),CurrentAdmin.AdminID,System.DateTime.Now,ds.Tables[0].Rows[index][3].ToString(),ds.Tables[0].Rows[index][4].ToString().Trim(),0,"");
			}
			catch
			{
				// Any exception, such as a non-numeric quantity or a short row, logs the row
				// number to the progress page and leaves retval at 0.
				Response.Write("<script>addLog('logMain', '<br/><b>第 " + (index + 1).ToString() + " 行导入失败！</b>');</script>");
			}
			return retval;
		}
		/// <summary>
		/// The argument is incremented before the division, and the result is clamped to 1..100.
		/// Called with i+1 for four rows, the first row gives (2*100)/4 = 50 and the last gives
		/// 500/4 = 125, which is clamped to 100.
		/// </summary>
		public int GetPercentage(int currentValue, int maxValue)
		{
			currentValue++;
			int p = currentValue * 100 / maxValue;
			if (p <= 0) p = 1;
			if (p > 100) p = 100;
			return p;
		}
	}
}
