/*
 * Imports products into the catalogue from an uploaded CSV file and streams a live progress log
 * back to the browser. The upload handler saves the posted file under ../Upload and passes its
 * path to aMain. aMain reads the file as GB2312 text, drops the header line and hands the rest to
 * SplitCSV, which turns it into a rectangular string grid; the file is then deleted. Each grid row
 * is checked by fixed column positions, passed to ProductDB.AddProduct, and reported as a script
 * snippet that moves the progress bar, using GetPercentage, and appends a log line.
 * CreateDataTable is a separate path that maps raw lines into a 21-column DataTable for the xp and
 * tb layouts.
 */
using System;
using System.IO;
using MeltaRo.Utility;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ProductAdd_csv Summary
	/// </summary>
	public class ProductAdd_csv : AdminBase
	{
		protected System.Web.UI.WebControls.Button btnUpload;
		protected System.Web.UI.WebControls.Label Label1;
		/// <summary>
		/// File input whose posted file btnUpload_Click reads.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile csv1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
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
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion



        /// <summary>
        /// Turns a row position into a progress-bar percentage between 1 and 100. The value is
        /// incremented once more here, so a caller passing i + 1 gets (i + 2) * 100 / maxValue with
        /// integer division: for i = 0 and maxValue = 4 that is 2 * 100 / 4 = 50, and for i = 3 it
        /// is 125. maxValue must be non-zero; both callers only call this inside a loop that has at
        /// least one row.
        /// </summary>
        public int GetPercentage(int currentValue, int maxValue)
        {
            currentValue++;
            int result = (currentValue * 100) / maxValue;

            // Clamp so the bar never shows 0 and never passes 100; the i = 3 of 4 case above
            // becomes 100.
            if (result <= 0)
                result = 1;
            if (result > 100)
                result = 100;

            return result;
        }


       

       



		/// <summary>
		/// Handles the whole import in one request: it checks the upload, parses it, then writes
		/// progress markup a piece at a time with Response.Flush so the browser sees each row's
		/// outcome as it is processed. An empty upload (ContentLength 0) writes no output at all.
		/// </summary>
		private void btnUpload_Click(object sender, System.EventArgs e)
		{
            System.Web.HttpPostedFile csvFile = this.csv1.PostedFile;
            // Temp file name: the current time formatted yyyyMMddhhmmss, where hh is the 12-hour
            // clock, followed by the member ID; the upload's extension is appended below.
            string fileName = DateTime.Now.ToString("yyyyMMddhhmmss") + WebUtils.CurrentUser.MemberID.ToString();
            //判断是不是csv文件；
            if (csvFile.ContentLength > 0)
            {
               
                // The extension is lowered here, so a name like DATA.CSV passes the check.
                string fileExtension = System.IO.Path.GetExtension(csvFile.FileName).ToLower();
                string fileUrl = fileName + fileExtension;

                if (fileExtension.ToLower()  == ".csv")
                {
                    // data_from selects the source layout. xp, tb and ex are recognised; any other
                    // value leaves the grid null, which is reported below as a failure.
                    string type = Request.Form["data_from"].ToString();
                    try
                    {
                        // The file is written to disk first because aMain reads it by path, not
                        // from the request stream.
                        csvFile.SaveAs(Server.MapPath("../Upload/" + fileUrl));

                        string[][] s = null;
                        // All three recognised layouts are parsed the same way by aMain. The
                        // switch only decides whether parsing happens at all, and the same value
                        // is used again by the catch block to choose the error text.
                        switch (type)
                        {
                            case "xp":
                                s = aMain(Server.MapPath("../Upload/" + fileUrl));
                                break;
                            case "tb":
                                string[][] stb = aMain(Server.MapPath("../Upload/" + fileUrl));
                                s = stb;
                                break;
                            case "ex":
                                string[][] ss2 = aMain(Server.MapPath("../Upload/" + fileUrl));
                                s = ss2;
                                break;
                            default:
                                break;
                        }
                        
                        // The file is deleted as soon as parsing returns, before any row is
                        // imported; if aMain throws, control jumps to the catch below instead.
                        System.IO.File.Delete(Server.MapPath("../Upload/" + fileUrl));

                        // s is null only when the layout value was unrecognised, because aMain
                        // never returns null; the user sees the message and is redirected back.
                        if (s == null)
                        {
                            Response.Write(WebUtils.ShowMsg("请关闭要上传的文件后再进行操作"));
                            Response.Write(WebUtils.Redirect("ProductAdd_csv.aspx"));
                            return;
                        }
                        
                        
                        // The progress page is read and sent first. Every later snippet calls
                        // setPgb and addLog, so this markup must reach the browser before them.
                        string pgFile = Path.Combine(Server.MapPath("."), "progressbar.htm");
                        StreamReader rProc = new StreamReader(pgFile);
                        string content = rProc.ReadToEnd();
                        rProc.Close();

                        Response.Write(content);
                        Response.Flush();

                        // count tallies failed rows, msg collects a per-row error summary, and
                        // total is the grid row count used for the percentage and the final
                        // success figure.
                        ProductDB prodDB = new ProductDB();
                        int count = 0;
                        string msg = null;
                        int total = s.Length;

                        // Row numbers shown to the user are i + 2, counting the header as row 1,
                        // so i = 0 is reported as #2.
                        for (int i = 0; i < s.Length; i++)
                        {
                            // Numeric fields default to zero and are parsed independently, so one
                            // row can collect several error tags in ErrMsg. Blank cells, including
                            // the padding SplitCSV adds to short records, fail to parse and are
                            // tagged.
                            decimal Weight = new decimal(0);
                            decimal MarketPrice = new decimal(0);
                            decimal MemberPrice = new decimal(0);

                            int Stock = 0;
                            int StockWarning = 0;
                            int MinBy = 0;
                            string ErrMsg = null;
                            int percentage = 0;
                            try
                            {
                                // Column positions for numbers: 5 weight, 6 market price, 7 member
                                // price, 9 stock, 20 stock warning, 16 minimum purchase. If the
                                // grid is narrower than 21 columns, the read of index 20 throws
                                // and is tagged the same way.
                                Weight = decimal.Parse(s[i][5].ToString().Trim());
                            }
                            catch
                            {
                                ErrMsg += "(重量错误)";                                
                            }

                            try
                            {
                                MarketPrice = decimal.Parse(s[i][6].ToString().Trim());
                            }
                            catch
                            {
                                ErrMsg += "(市场价格错误)";
                            }

                            try
                            {
                                MemberPrice = decimal.Parse(s[i][7].ToString().Trim());
                            }
                            catch
                            {
                                ErrMsg += "(会员价格错误)";
                            }

                            try
                            {
                                Stock = int.Parse(s[i][9].ToString().Trim());
                            }
                            catch
                            {
                                ErrMsg += "(库存错误)";
                            }

                            try
                            {
                                StockWarning = int.Parse(s[i][20].ToString().Trim());
                            }
                            catch
                            {
                                ErrMsg += "(库存警告数量错误)";
                            }
                            try
                            {
                                MinBy = int.Parse(s[i][16].ToString().Trim());
                            }
                            catch
                            {
                                ErrMsg += "(最小购买数量错误)";
                            }


                            // ErrMsg stays null only when all six parses succeeded. Any tag means
                            // the row is logged in red and skipped without calling AddProduct.
                            if (ErrMsg != null)
                            {
                                percentage = GetPercentage(i + 1, total);
                                // The snippet moves the bar to the computed percentage and appends
                                // a red log line naming the row and its error tags.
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
                                // Flags come from columns 10 to 15. A cell must equal the literal
                                // 是 exactly, with no trimming, to become true; a blank cell or any
                                // other text gives false. Discount reads column 14 and special
                                // reads column 15.
                                if (s[i][10].ToString() == "是")
                                    isOnSale = true;
                                else
                                    isOnSale = false;

                                if (s[i][11].ToString() == "是")
                                    isReview = true;
                                else
                                    isReview = false;

                                if (s[i][12].ToString() == "是")
                                    isHot = true;
                                else
                                    isHot = false;

                                if (s[i][13].ToString() == "是")
                                    isCommend = true;
                                else
                                    isCommend = false;
                                if (s[i][15].ToString() == "是")
                                    isSpecial = true;
                                else
                                    isSpecial = false;

                                if (s[i][14].ToString() == "是")
                                    isDiscount = true;
                                else
                                    isDiscount = false;


                                
                                //添加产品信息
                                int iResult = 0;
                                string categoryPath;

                                // categoryPath is read from column 1 and passed by ref, so
                                // AddProduct may change it. Any exception thrown inside the call
                                // becomes -1, the same value treated below as failure.
                                try
                                {
                                    categoryPath = s[i][1].ToString();                                   
                                    // Argument sources by column: 0 name, then 17 trimmed, the
                                    // category by ref, 2 trimmed, 3 and 4, the parsed numbers,
                                    // then 19, 18 and 8 before stock. The last three text
                                    // arguments are name and column 1 joined with a pipe, followed
                                    // by the meta keywords and description from config.
                                    iResult = prodDB.AddProduct(

                                      s[i][0].ToString(), //产品名称
                                      s[i][17].ToString().Trim(),
                                      ref categoryPath,
                                      s[i][2].ToString().Trim(), //品牌
                                      "",
                                      s[i][3].ToString(),//短简介描述
                                      s[i][4].ToString().Trim(),//单位
                                      Weight,  //重量
                                      MarketPrice,
                                      MemberPrice,
                                      0,
                                      s[i][19].ToString().Trim(),
                                      s[i][18].ToString(),
                                      s[i][8].ToString(),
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
                                      "",
                                      MinBy,   //最小购买数量
                                      "",
                                      0,
                                      s[i][0].ToString() + "|" + s[i][1].ToString(),
                                      config.MetaKeywords,
                                      config.MetaDescription
                                      );
                                }
                                catch  //若类别查找过程出现任何问题，将导致无法插入新记录
                                {
                                    iResult = -1;
                                }

                                // Only -1 counts as failure; every other return value from
                                // AddProduct is reported as success.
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
                        }

                        // The final snippet pins the bar at 100 and prints the totals, with
                        // success as total minus count: 10 rows with 3 failures shows 7 and 3.
                        Response.Write("<script>setPgb('pgbMain', '100'); " +
                                    "addLog('logMain', '<br/>" +
                                    "<br/>" +
                                    "<span style=\"font-size:12px;font-weight:bold;color:red;\">" +
                                    "执行完毕!" +
                                    "成功(" + (total - count).ToString() + "),失败(" + count + ")</span></b>');" +
                        "</script>");
                        Response.Flush();
                        // With no failures the user gets an alert and is sent back to the upload
                        // page. Otherwise the response is ended without a redirect so the red log
                        // lines stay on screen.
                        if (count == 0)
                        {
                            Response.Write(WebUtils.ShowMsg("上传成功！"));
                            Response.Write(WebUtils.Redirect("ProductAdd_csv.aspx"));
                        }
                        else
                        {
                            Response.Write(WebUtils.ShowMsg("上传过程出现问题,请注意查看红色标记的错误信息!"));
                            Response.End();
                        }
                        
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // Response.End inside the try raises ThreadAbortException. Rethrowing it
                        // here keeps the general catch below from treating the normal end of the
                        // request as an upload error.
                        throw;
                    }
                    catch
                    {
						// Any other exception, for example SplitCSV rejecting a quote, a read
						// failure or an error during the row loop, shows a layout-specific hint.
						// An empty or unknown layout yields an empty message.
						string str="";
						  switch (type)
							{
								case "" :
									str="";
									break;
								case "xp":
									str="请上传本系统标准CSV数据包！";
									break;
								case "tb":
									str="请上传淘宝网标准CSV数据包！";
									break;
								 case "ex":
									str="请上传ShopEx标准CSV数据包！";
									break;
								default:
									str="";
									break;
							 }
                        Response.Write(WebUtils.ShowMsg(str));
                        Response.Write(WebUtils.Redirect("ProductAdd_csv.aspx"));
                    }
                }
                else  //如果没有上传"csv",给提示信息
                {
                    // A non-.csv upload gets a plain alert and a redirect; nothing is saved.
                    Response.Write("<script>alert('请选择一个csv文件！')</script>");
                    Response.Write(WebUtils.Redirect("ProductAdd_csv.aspx"));
                }
            }
        }

        /// <summary>
        /// State-machine CSV parser. str collects the current field, rec the current record, and
        /// quoted is true while inside a field that began with a quote. Commas end fields, and CR,
        /// LF, CRLF or LFCR end records, unless quoted, in which case they become part of the
        /// field. A quote is allowed only as the first character of a field or, inside a quoted
        /// field, doubled or as the closing quote. For example a,"b,c" followed by LF yields one
        /// row with the fields a and b,c.
        /// </summary>
        public string[][] SplitCSV(string src)
        {
            // Null or empty input returns an empty grid rather than null, so callers can read
            // Length without a check.
            if (src == null || src.Length == 0)
            {
                return new string[0][];
            }

            string str = "";
            ArrayList lstDat = new ArrayList();
            ArrayList rec = new ArrayList();
            Boolean quoted = false;
            int maxCol = 0;

            for (int i = 0; i < src.Length; i++)
            {
                char c = src[i];
                // A bare CR and a CR followed by LF each end one record. The ++i swallows the LF
                // so CRLF does not also produce an empty record.
                if (c == '\r')
                {

                    if (quoted)
                        str += c;
                    else
                    {
                        if (i + 1 < src.Length && src[i + 1] == '\n')
                            ++i;
                        rec.Add(str);
                        str = "";
                        quoted = false;
                        // maxCol tracks the widest record so far; at the end it sets the width
                        // every row is padded to.
                        maxCol = rec.Count > maxCol ? rec.Count : maxCol;
                        lstDat.Add(rec);
                        str = "";
                        rec = new ArrayList();
                    }

                }
                else if (c == '\n')
                {

                    if (quoted)
                        str += c;
                    else
                    {
                        // LF followed by CR is also treated as one break, matching the CR branch.
                        if (i + 1 < src.Length && src[i + 1] == '\r')
                            ++i;
                        rec.Add(str);
                        str = "";
                        quoted = false;
                        maxCol = rec.Count > maxCol ? rec.Count : maxCol;
                        lstDat.Add(rec);
                        str = "";
                        rec = new ArrayList();
                    }

                }
                else if (c == '"')
                {

                    if (quoted)
                    {
                        // The character after a quote is consumed here. A doubled quote therefore
                        // adds one quote, and a closing quote also consumes its comma. A line
                        // break after it ends the record; any other character after it throws.
                        ++i;
                        if (i >= src.Length)
                        {
                            rec.Add(str);
                            str = "";
                            quoted = false;
                        }
                        else if ((c = src[i]) == '"')
                            str += c;
                        else if (c == ',')
                        {
                            rec.Add(str);
                            str = "";
                            quoted = false;
                        }
                        else if (c == '\r' || c == '\n')
                        {
                            // Step back so the next iteration sees the line break while unquoted
                            // and closes the record through the normal branch.
                            --i;
                            quoted = false;
                        }
                        else
                        {
                            throw (new Exception("Single double-quote char mustn't exist in filed " + (rec.Count + 1) + " while it is begined with quote\nchar at:" + i));
                        }
                    }
                    else if (str.Length == 0)
                        quoted = true;
                    else
                        throw (new Exception("Quote cannot exist in a filed which doesn't begin with quote!\nfield:" + (rec.Count + 1)));

                }
                else if (c == ',')
                {

                    // Inside quotes a comma is data. Outside quotes it closes the field, which may
                    // be empty: a,,b gives three fields with an empty middle.
                    if (quoted)
                        str += c;
                    else
                    {
                        rec.Add(str);
                        str = "";
                        quoted = false;
                    }

                }
                else
                    str += c;
            }

            // Input that does not end with a line break leaves the last record pending. It is
            // flushed here only if its final field is non-empty, and an unclosed quote throws.
            if (str.Length != 0)
            {
                if (quoted)
                    throw (new Exception("last field is begin with but not end with double quote"));
                rec.Add(str);
                maxCol = rec.Count > maxCol ? rec.Count : maxCol;
                lstDat.Add(rec);
            }

            // Rows are copied into a jagged array and padded with empty strings up to maxCol, so
            // records of 3 and 5 fields both come out with 5 entries.
            string[][] record = new string[lstDat.Count][];
            for (int i = 0; i < record.Length; i++)
            {
                rec = (ArrayList)lstDat[i];
                record[i] = new string[maxCol];
                for (int j = 0; j < maxCol; j++)
                    record[i][j] = j < rec.Count ? rec[j].ToString() : "";
            }

            return record;
        }


        /// <summary>
        /// Reads the file as GB2312, drops its first line (the header), rejoins the remaining lines
        /// with LF and parses the result with SplitCSV, so row 0 of the result is the first data
        /// record. Because ReadLine splits lines and they are rejoined with LF, a quoted field
        /// spanning lines keeps an LF break, whatever the original line endings. The loop stops
        /// when Peek returns 0 or less, which is end of stream, or earlier if the next character is
        /// NUL.
        /// </summary>
        public string[][] aMain(string sFile)
        {
            string sfileData = "";
            System.IO.StreamReader sFileRead = new System.IO.StreamReader(sFile, System.Text.Encoding.GetEncoding("GB2312"));
            int i = 0;
            while (sFileRead.Peek() > 0)
            {
                string sLine = sFileRead.ReadLine();
                if (i > 0)
                {
                    sfileData += sLine + "\n";
                }
                i++;
            }
            sFileRead.Close();
            string[][] s = SplitCSV(sfileData);
            return s;
            //一维数组为行，二维数组为列
            //s[一维数组][二维数组]

        }
        /// <summary>
        /// Builds a 21-column string DataTable from an upload by fixed positions, without using
        /// SplitCSV. It saves the file, reads it line by line as GB2312, skips the first line and
        /// converts each further line according to type. For xp, quote-comma-quote separators
        /// become tabs, remaining quotes are removed and cells fill columns in order. For tb, the
        /// line is split on tabs and selected source columns plus defaults fill the row; ex lines
        /// add nothing.
        /// </summary>
        private System.Data.DataTable CreateDataTable(System.Web.HttpPostedFile csvFile, string fileName1, string type)
        {
            csvFile.SaveAs(Server.MapPath("../Upload/" + fileName1));  //保存文件
            System.IO.StreamReader csvFileRead = new System.IO.StreamReader(Server.MapPath("../Upload/" + fileName1), System.Text.Encoding.GetEncoding("GB2312"));

            #region 增加必须的列头信息
            DataTable table = new DataTable();
            table.Columns.Add(new DataColumn("Name", typeof(string)));
            table.Columns.Add(new DataColumn("ProductNo", typeof(string)));
            table.Columns.Add(new DataColumn("Brand", typeof(string)));
            table.Columns.Add(new DataColumn("ShortDesc", typeof(string)));
            table.Columns.Add(new DataColumn("Unit", typeof(string)));
            table.Columns.Add(new DataColumn("Weight", typeof(string)));
            table.Columns.Add(new DataColumn("MarketPrice", typeof(string)));
            table.Columns.Add(new DataColumn("MemberPrice", typeof(string)));
            table.Columns.Add(new DataColumn("Description", typeof(string)));
            table.Columns.Add(new DataColumn("Storage", typeof(string)));
            table.Columns.Add(new DataColumn("IsForSale", typeof(string)));
            table.Columns.Add(new DataColumn("IsCommend", typeof(string)));
            table.Columns.Add(new DataColumn("IsHot", typeof(string)));
            table.Columns.Add(new DataColumn("IsSpecialOffer", typeof(string)));
            table.Columns.Add(new DataColumn("IsDiscount", typeof(string)));
            table.Columns.Add(new DataColumn("CanReview", typeof(string)));
            table.Columns.Add(new DataColumn("Min", typeof(string)));
            table.Columns.Add(new DataColumn("Categorys", typeof(string)));
            table.Columns.Add(new DataColumn("ProductImg", typeof(string)));
            table.Columns.Add(new DataColumn("ThumbnailImg", typeof(string)));
            table.Columns.Add(new DataColumn("MiniNum", typeof(string)));
            #endregion

            //开始读取
            int j = 0;
            while (csvFileRead.Peek() > 0)
            {
                string csvFileLine = csvFileRead.ReadLine();
                if (j > 0)  //作为DataTable的列名的一行不读取
                {
                    if (type == "xp") //如果是本站导出过的数据
                        {

                            #region 操作本站导出过的CSV数据


                            //添加一行数据
                            csvFileLine = csvFileLine.Replace("\",\"", "\t");  //替换每一项的""
                            csvFileLine = csvFileLine.Replace("\"", ""); //替换每一项的""


                            // Cells are assigned by position, so a line with more than 21 fields
                            // throws on assignment. The last cell, whatever its index, is stored
                            // as -1 if it equals the literal 不警告.
                            string[] csvFileLineItem = csvFileLine.Split('\t');
                            DataRow dataRow1 = table.NewRow();


                            //for 每一项赋值
                            for (int i = 0; i < csvFileLineItem.Length; i++)
                            {
                                if (i == csvFileLineItem.Length - 1 && csvFileLineItem[i].ToString() == "不警告")
                                    dataRow1[i] = "-1";
                                else
                                    dataRow1[i] = csvFileLineItem[i].ToString();
                            }


                            table.Rows.Add(dataRow1);

                            #endregion  

                        }

                     
                    else if (type == "tb")
                        {
                            #region 操作淘宝的CSV数据

                            // A ConfigDB and a ProductDB are created and the number rule is
                            // fetched for every tb line. GetProductNo builds each product number
                            // from that rule, the zero-based data line index j - 1 and the current
                            // time.
                            ConfigDB conDB = new ConfigDB();
                            ProductDB pdb = new ProductDB();

                            string m = conDB.GetProductNoRule(1);
                            //添加一行数据
                            string[] csvFileLineItem = csvFileLine.Split('\t');
                            DataRow dataRow1 = table.NewRow();
                            // Source indexes read for tb are 0, 2, 7, 9, 20, 21, 24 and 35, so a
                            // line needs at least 36 tab-separated fields or an
                            // IndexOutOfRangeException is thrown.
                            dataRow1[0] = csvFileLineItem[0].ToString(); //产品名称
                            dataRow1[1] = pdb.GetProductNo(m, (j - 1).ToString(), DateTime.Now);//产品编号
                            dataRow1[2] = "0";//品牌，暂不支持
                            dataRow1[3] = "";
                            dataRow1[4] = "件"; //默认单位
                            dataRow1[5] = "0";//默认重量
                            // Source column 7 fills both the market price and the member price.
                            dataRow1[6] = csvFileLineItem[7].ToString(); //产品定价
                            dataRow1[7] = csvFileLineItem[7].ToString(); //产品定价
                            dataRow1[8] = csvFileLineItem[24].ToString(); //产品描述
                            dataRow1[9] = csvFileLineItem[9].ToString(); //产品库存
                            // The sale flag is inverted: a source value of 0 gives 1, and anything
                            // else gives 0.
                            dataRow1[10] = csvFileLineItem[20].ToString()=="0"?"1":"0"; //是否上架
                            dataRow1[11] = csvFileLineItem[21].ToString(); //是否可评论
                            dataRow1[12] = "1"; //是否热卖
                            dataRow1[13] = "1"; //是否推荐
                            dataRow1[14] = "1"; //是否特价
                            dataRow1[15] = "1"; //是否打折
                            dataRow1[16] = "1"; //最低购买数量
                            dataRow1[17] = csvFileLineItem[2].ToString(); //产品分类
                            // Non-blank image names get .jpg appended in both image columns; a
                            // blank or whitespace-only value is copied unchanged.
                            if (csvFileLineItem[35].ToString().Trim() != "")
                            {
                                dataRow1[18] = csvFileLineItem[35].ToString() + ".jpg"; //产品图片
                                dataRow1[19] = csvFileLineItem[35].ToString() + ".jpg"; //产品图片
                            }
                            else
                            {
                                dataRow1[18] = csvFileLineItem[35].ToString(); //产品图片
                                dataRow1[19] = csvFileLineItem[35].ToString(); //产品图片
                            }

                            // The stock-warning column is always -1 for this layout.
                            dataRow1[20] = "-1";

                            table.Rows.Add(dataRow1);

                            #endregion  

                        }

                        else if (type == "ex")
                        {


                        }
                    
                   
                    

                }
                // j counts every line read, header included, so the header is j = 0 and the first
                // data line is j = 1.
                j++;
            }
            csvFileRead.Close();
            //删除临时转存的csv文件
            try
            {
                // Deletion failures are swallowed so the table is still returned.
                System.IO.File.Delete(Server.MapPath("../Upload/" + fileName1));
            }
            catch
            {
            }
            return table;
        }

	}
}
