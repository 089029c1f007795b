/*
 * Imports products from an uploaded .xls workbook, reading its first sheet through OLE DB and
 * streaming a per-row progress log to the browser. The click handler saves the file under
 * ../Upload, fills a DataSet from Sheet1 and sends the progress page. It then checks each row by
 * fixed column positions and passes it to ProductDB.AddProduct, writing a script snippet per row
 * that moves the bar via GetPercentage and logs success or failure. Column positions and per-row
 * checks follow the CSV import page, and columns 21 to 24 also feed the final text arguments.
 */
using System;
using MeltaRo.Utility;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ProductAdd_excel 的摘要说明。
	/// </summary>
	public class ProductAdd_excel : AdminBase
	{
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.WebControls.Label Label1;
		/// <summary>
		/// File input whose posted file the click handler reads.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile excel1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        /// <summary>
        /// Maps a row position to a bar percentage between 1 and 100, adding one before the integer
        /// division. With i + 1 passed for i = 0 of 8 rows it gives 2 * 100 / 8 = 25; results above
        /// 100 are clamped.
        /// </summary>
        public int GetPercentage(int currentValue, int maxValue)
        {
            currentValue++;
            int result = (currentValue * 100) / maxValue;

            if (result <= 0)
                result = 1;
            if (result > 100)
                result = 100;

            return result;
        }






		/// <summary>
		/// Runs the whole import in one request, and an empty upload writes nothing. There is no
		/// try around the work, so an exception from opening the workbook or from the row loop
		/// propagates out of the handler.
		/// </summary>
		private void btnUpload_Click(object sender, System.EventArgs e)
		{
            System.Web.HttpPostedFile excel1 = this.excel1.PostedFile;
            // The temp name is the date formatted yyyy-MM-dd plus the member ID, so one member's
            // uploads on the same day use the same path.
            string fileName = DateTime.Now.ToString("yyyy-MM-dd") + WebUtils.CurrentUser.MemberID.ToString();
            //判断是不是execl文件；
            if (excel1.ContentLength > 0)
            {
               
                string fileExtension = System.IO.Path.GetExtension(excel1.FileName).ToLower();
                string fileUrl = fileName + fileExtension;
                // Only a .xls extension, compared case-insensitively, is accepted. Other
                // extensions get an alert without a redirect.
                if (fileExtension == ".xls" )
                {
                    excel1.SaveAs(Server.MapPath("../Upload/" + fileUrl));
                   
                    //链接OLEDB数据库
                    string connString = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + Server.MapPath("../Upload/" + fileUrl) + ";Extended Properties=Excel 8.0";
                    // The connection string targets the saved file with the Excel 8.0 extended
                    // property. With the provider's default header setting, the first sheet row
                    // becomes column names, so data row i sits on sheet row i + 2, which is the
                    // number logged below.
                    OleDbConnection conn = new OleDbConnection(connString);
                    // Only the sheet named Sheet1 is read. Fill opens and closes the connection
                    // itself when it starts closed, and the rows land in ds.Tables[0] under the
                    // name Book1.
                    OleDbDataAdapter da = new OleDbDataAdapter("Select * from [Sheet1$]", conn);
                    DataSet ds = new DataSet();
                    da.Fill(ds, "Book1");


                    
                    // Label1 receives the saved file name.
                    Label1.Text = fileUrl;
                    //载入进度条

                    string pgFile = Server.MapPath("progressbar.htm");
                    System.IO.StreamReader rProc = new System.IO.StreamReader(pgFile);
                    string content = rProc.ReadToEnd();
                    // References to back.html in the progress page are replaced with this page's
                    // name before the markup is sent and flushed, ahead of the setPgb and addLog
                    // snippets that depend on it.
                    content = content.Replace("back.html", "ProductAdd_excel.aspx");
                    rProc.Close();


                    Response.Write(content);
                    Response.Flush();

                    ProductDB prodDB = new ProductDB();
                    int count = 0;
                    string msg = null;
                    // Cells are read by column index, so the sheet's column order must match the
                    // positions used below: 5 weight, 6 and 7 prices, 9 stock, 16 minimum
                    // purchase, 20 stock warning, 10 to 15 flags.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        decimal Weight = new decimal(0);
                        decimal MarketPrice = new decimal(0);
                        decimal MemberPrice = new decimal(0);

                        int Stock = 0;
                        int StockWarning = 0;
                        int MinBy = 0;
                        string ErrMsg = null;
                        int total = ds.Tables[0].Rows.Count;
                        int percentage = 0;
                        
                        // Each numeric parse has its own try, so one row can collect several error
                        // tags. Empty cells come back as DBNull, whose ToString is empty, so they
                        // fail to parse and are tagged.
                        try
                        {
                            Weight = decimal.Parse(ds.Tables[0].Rows[i][5].ToString().Trim());
                        }
                        catch
                        {
                            ErrMsg += "(重量错误)";                          
                        }

                        try
                        {
                            MarketPrice = decimal.Parse(ds.Tables[0].Rows[i][6].ToString().Trim());
                        }
                        catch
                        {
                            ErrMsg += "(市场价格错误)";
                        }

                        try
                        {
                            MemberPrice = decimal.Parse(ds.Tables[0].Rows[i][7].ToString().Trim());
                        }
                        catch
                        {
                            ErrMsg += "(会员价格错误)";
                        }

                       try
                        {
                            Stock = int.Parse(ds.Tables[0].Rows[i][9].ToString().Trim());
                        }
                        catch
                        {
                            ErrMsg += "(库存错误)";
                        }

                        try
                        {
                            StockWarning = int.Parse(ds.Tables[0].Rows[i][20].ToString().Trim());
                        }
                        catch
                        {
                            ErrMsg += "(库存警告数量错误)";
                        }
                        try
                        {
                            MinBy = int.Parse(ds.Tables[0].Rows[i][16].ToString().Trim());
                        }
                        catch
                        {
                            ErrMsg += "(最小购买数量错误)";
                        }
  

                        // Any tag skips AddProduct for this row and logs it in red with its tags.
                        if (ErrMsg != null)
                        {
                            percentage = GetPercentage(i + 1, total);
                            string t = "<script>setPgb('pgbMain', '" + percentage + "'); " +
                                  "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + "插入行号 #" + (i + 2).ToString() + " 失败" + ErrMsg + "</span> ');</script>";
                            Response.Write(t);
                            Response.Flush();

                            //统计失败了多少记录
                            count++;

                            msg += "#"+(i + 2).ToString() + ":" + ErrMsg + "<br/>";
                          
                        }

                        else
                        {
                                
                            bool isOnSale;
                            bool isReview;
                            bool isHot;
                            bool isCommend;
                            bool isSpecial;
                            bool isDiscount;
                            // A flag is true only if its cell equals the literal 是 exactly. Column
                            // 14 maps to discount and column 15 to special.
                            if (ds.Tables[0].Rows[i][10].ToString() == "是")
                                isOnSale = true;
                            else
                                isOnSale = false;

                            if (ds.Tables[0].Rows[i][11].ToString() == "是")
                                isReview = true;
                            else
                                isReview = false;

                            if (ds.Tables[0].Rows[i][12].ToString() == "是")
                                isHot = true;
                            else
                                isHot = false;

                            if (ds.Tables[0].Rows[i][13].ToString() == "是")
                                isCommend = true;
                            else
                                isCommend = false;

                            if (ds.Tables[0].Rows[i][15].ToString() == "是")
                                isSpecial = true;
                            else
                                isSpecial = false;

                            if (ds.Tables[0].Rows[i][14].ToString() == "是")
                                isDiscount = true;
                            else
                                isDiscount = false;


                              
                            //添加产品信息
                            int iResult = 0;
                            string categoryPath;

                            try
                            {
                                categoryPath = ds.Tables[0].Rows[i][1].ToString();
                                // Compared with the CSV mapping, column 24 is passed with
                                // full-width commas turned into ASCII commas. Columns 21, 22 and
                                // 23 supply the last three text arguments when non-blank, each
                                // falling back to columns 0 and 1 joined with a pipe.
                                iResult = prodDB.AddProduct(

                                    ds.Tables[0].Rows[i][0].ToString(), //产品名称
                                    ds.Tables[0].Rows[i][17].ToString().Trim(),
                                    ref categoryPath,
                                    ds.Tables[0].Rows[i][2].ToString().Trim(), //品牌
                                    "",
                                    ds.Tables[0].Rows[i][3].ToString(),//短简介描述
                                    ds.Tables[0].Rows[i][4].ToString().Trim(),//单位
                                    Weight,  //重量
                                    MarketPrice,
                                    MemberPrice,
                                    0,
                                    ds.Tables[0].Rows[i][19].ToString().Trim(),
                                    ds.Tables[0].Rows[i][18].ToString(),
                                    ds.Tables[0].Rows[i][8].ToString(),
                                    Stock, //库存
                                    StockWarning, //库存警告数量
                                    isOnSale,
                                    isReview,
                                    isHot,
                                    isCommend,
                                    DateTime.Now,  //上架日期
                                    1,  //上架配置,暂时只支持立即上架
                                    false,
                                    isSpecial, //是否促销产品
                                    isDiscount, //是否是折扣产品
                                    "",
                                    ds.Tables[0].Rows[i][24].ToString().Trim().Replace("，", ","),
                                    MinBy,   //最小购买数量
                                   "",
                                    0,
                                    ds.Tables[0].Rows[i][21].ToString().Trim()!=""?ds.Tables[0].Rows[i][21].ToString().Trim():ds.Tables[0].Rows[i][0].ToString() + "|" + ds.Tables[0].Rows[i][1].ToString(),
                                    ds.Tables[0].Rows[i][22].ToString().Trim()!=""?ds.Tables[0].Rows[i][22].ToString().Trim():ds.Tables[0].Rows[i][0].ToString() + "|" + ds.Tables[0].Rows[i][1].ToString(),
                                    ds.Tables[0].Rows[i][23].ToString().Trim() != "" ? ds.Tables[0].Rows[i][23].ToString().Trim() : ds.Tables[0].Rows[i][0].ToString() + "|" + ds.Tables[0].Rows[i][1].ToString()
                                 );
                            }
                            catch  //若类别查找过程出现任何问题，将导致无法插入新记录
                            {
                                iResult = -1;
                            }

                            // Only -1, whether returned or set by the catch, counts as failure.
                            if (iResult != -1)
                            {
                                percentage = GetPercentage(i + 1, total);
                                string t = "<script>setPgb('pgbMain', '" + percentage + "'); " +
                                    "addLog('logMain', '<br/>插入行号 #" + (i + 2).ToString() + " 成功 ');</script>";
                                Response.Write(t);
                                Response.Flush();
                            }
                            else
                            {
                                percentage = GetPercentage(i + 1, total);
                                string t = "<script>setPgb('pgbMain', '" + percentage + "'); " +
                                    "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + "插入行号 #" + (i + 2).ToString() + " 失败(未知错误)</span> ');</script>";
                                Response.Write(t);
                                Response.Flush();

                                //统计失败了多少记录
                                count++;

                                msg += "#" + (i + 2).ToString() + ":" + "未知错误" + "<br/>";
                            }
                          
                        }
                    } Response.Write("<script>setPgb('pgbMain', '100'); " +
                                    "addLog('logMain', '<br/>" +
                                    "<br/>" +
                                    "<span style=\"font-size:12px;font-weight:bold;color:red;\">" +
                                    "执行完毕!" +
                                    "成功(" + (ds.Tables[0].Rows.Count - count).ToString() + "),失败(" + count + ")</span></b>');" +
                        "</script>");
                    // The totals snippet written just above reports success as the row count minus
                    // the failures.
                    Response.Flush();
                    // A clean run alerts and redirects back. Any failure ends the response without
                    // a redirect so the red log stays visible.
                    if (count == 0)
                    {
                        Response.Write(WebUtils.ShowMsg("上传成功！"));
                        Response.Write(WebUtils.Redirect("ProductAdd_excel.aspx"));
                    }
                    else
                    {
                        Response.Write(WebUtils.ShowMsg("上传过程出现问题,请注意查看红色标记的错误信息!"));
                        Response.End();
                    }
                }
                else { Response.Write("<script>alert('请选择一个execl文件！')</script>"); }
            }
        }
	}
}
