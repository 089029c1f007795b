/*
 * Imports stock-in records from an uploaded .xls file. The upload handler saves the file under
 * ../Upload and reads Sheet1 through the Jet OLE DB provider. It writes a progress page to the
 * browser, then for each row calls InsertStorage and streams a script that advances the bar and
 * logs the step. A success message and a redirect follow only when every row inserts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;

namespace MeltaRo.Manage
{
	public class StorageAdd_Excel : AdminBase
	{
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputFile excel1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.StorageAdd);
		}

		private void btnUpload_Click(object sender, System.EventArgs e)
		{
			HttpPostedFile myFile = excel1.PostedFile;
			// The saved name is today's date, the admin ID and the extension, so a second upload
			// by the same admin on the same day overwrites the first.
			string baseFileName = DateTime.Now.ToString("yyyy-MM-dd") + base.CurrentAdmin.AdminID.ToString();  //文件基本名称
			// An empty or missing file does nothing and writes no message.
			if (myFile.ContentLength > 0)
			{
				string FileType = System.IO.Path.GetExtension(myFile.FileName).ToLower();  //文件后缀名
				string FileName = baseFileName + FileType;  //保存为完整的文件名
				// Only the lower-cased extension is checked, so .XLS is accepted too; any other
				// type gets a prompt to choose an Excel file.
				if (FileType == ".xls")
				{
					myFile.SaveAs(Server.MapPath("../Upload/" + FileName));
					string connStr = "Provider=Microsoft.Jet.Oledb.4.0;Data Source="
						+ Server.MapPath("../Upload/" + FileName) + ";Extended Properties=Excel 8.0";
					OleDbConnection conn = new OleDbConnection(connStr);
					// The first worksheet must be named Sheet1; Fill opens and closes the
					// connection itself.
					OleDbDataAdapter myda = new OleDbDataAdapter("Select * from [Sheet1$]", conn);
					DataSet ds = new DataSet();
					//填充一个或多个 DataTable 对象以与数据源中的记录相匹配，
					//如果指定的数据源中不存在 DataTable，则使用本机映射中的或默认的表名创建 DataTable。
					
						myda.Fill(ds, "Book1");
						Label1.Text = FileName;
						int sucnum = 1;
					
					// progressbar.htm is written first so the browser has the bar before the
					// per-row scripts arrive. Those scripts call setPgb and addLog, which that
					// page must provide, and each Flush sends a step out at once.
					string strpath = Path.Combine(Server.MapPath("."), "progressbar.htm");
					StreamReader sr = new StreamReader(strpath);
					string appstr = sr.ReadToEnd();
					Response.Write(appstr);
					Response.Flush();
					int maxNumber = ds.Tables[0].Rows.Count;

					for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					{    //循环导入Excel表每一行记录
						// sucnum starts at 1 and stays 1 only while every row returns a positive
						// result; one failed row sets it to 0 for the rest of the import.
						sucnum = (InsertStorage(ds, i) > 0 && sucnum == 1) ? 1 : 0;  //成功导入Excel表每一行记录
						int percentage = GetPercentage(i + 1, maxNumber);
						string jsscript = "<script>setPgb('pgbMain', '" + percentage + "'); ";
						jsscript += "addLog('logMain', '<br/>执行步骤 #" + (i + 1).ToString() + " ');</script>";
						Response.Write(jsscript);
						Response.Flush();

					}
					Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><b>执行完毕 !</b>');</script>");
					Response.Flush();

					// If any row failed, no success message or redirect is written, and the
					// failures show only in the log lines.
					if (sucnum == 1)
					{
						Response.Write(Utils.ShowMsg("入库成功！"));
						Response.Write(Utils.Redirect("StorageAdd_Excel.aspx"));
					}
				}
				else
				{
					Utils.ShowMsg2(this,"请选择一个Execl文件！");
				}
			}
		}

		public int InsertStorage(DataSet ds, int index)
		{
			StorageDB bll = new StorageDB();
			ProductDB bll1 = new ProductDB();
			int ret = 0;
			try
			{
                // Column 0 is the product key, column 1 the quantity and column 2 a text value.
                // The new stock level passed is the current stock from ProductDB plus the
                // quantity, e.g. 40 in stock plus 10 gives 50.
                ret = bll.AddStorage(ds.Tables[0].Rows[index][0].ToString().Trim(), int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()), 1, bll1.GetStorage(ds.Tables[0].Rows[index][0].ToString().Trim()) + int.Parse(ds.Tables[0].Rows[index][1].ToString().Trim()), CurrentAdmin.AdminID, DateTime.Now, ds.Tables[0].Rows[index][2].ToString().Trim(), 0, "");
			}
			catch
			{
				// Any exception, such as a non-numeric quantity, logs the 1-based row number as
				// failed and leaves ret at 0.
				Response.Write("<script>addLog('logMain', '<br/><b>第 " + (index + 1).ToString() + " 行导入失败！</b>');</script>");
			}
			return ret;
		}

		//计算完成百分比
		public int GetPercentage(int currentValue, int maxValue)
		{
			// The value is incremented once more on top of the i + 1 passed in, so with 10 rows
			// the first row reports (0+1+1)*100/10 = 20% and the last 110%, which is clamped to
			// 100. Results stay within 1 to 100; a maxValue of 0 would divide by zero.
			currentValue++;

			int percentage = currentValue * 100 / maxValue;

			if (percentage <= 0)
				percentage = 1;

			if (percentage > 100)
				percentage = 100;



			return percentage;
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// OnInit calls InitializeComponent, which attaches the private btnUpload_Click to the
		/// button's Click event; nothing else wires that handler, so uploads depend on this call.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
		}
		#endregion
	}
}
