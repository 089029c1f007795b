/*
 * Creates score cards in bulk, either as a numbered range with generated passwords or from the
 * rows of an uploaded Excel sheet. btnSave_Click validates the face value, the range and the
 * expiry date, stops when CheckAvailable reports cards in the range, and then adds one card per
 * number. btnAddExcel_Click saves the upload under a temporary name, reads its first sheet through
 * the Jet OLE DB provider and deletes the file. It then streams a progress page, checks every row
 * and inserts the rows one by one, writing a progress script for each. SplitCSV and aMain turn a
 * CSV file into a padded string matrix.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Web;
using System.Text;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
	/// <summary>
	/// ScoreNoAdd 的摘要说明
	/// </summary>
	public class ScoreNoAdd : AdminBase
	{
        protected System.Web.UI.WebControls.Label lblTitleInfo;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        private readonly ScoreDB scoreDB = new ScoreDB();
        protected System.Web.UI.WebControls.TextBox txtScoreName;
        protected System.Web.UI.WebControls.TextBox txtScoreNum;
        protected System.Web.UI.WebControls.TextBox txtExpireDate;
        protected System.Web.UI.HtmlControls.HtmlInputFile csv1;
        protected System.Web.UI.WebControls.TextBox txtStartNum;
        protected System.Web.UI.WebControls.TextBox txtEndNum;
        protected System.Web.UI.WebControls.Button btnAddExcel;
        protected System.Web.UI.WebControls.Button btnSave;		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower( CurrentAdmin.Powers.ScoreCardAdd);
			if (!IsPostBack)
			{
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
		#region  读取CSV
		/**//// <summary>
			/// 把一个CSV文本源转换为字符串数组形式
			/// </summary>
			/// <param name="src">要处理的字符串</param>
			/// <returns>分割得到的记录数据，第一维数组为文件的行，
			/// 第二维数组为某一行的某一列数据(通过0开始的行和列维数组索引
			/// 访问相应行列的数据)</returns>
			public string [][] SplitCSV(string src)
			{
				string [][] ret ;
				// Null or empty input gives an array with no rows rather than null.
				if( src ==null || src.Length ==0 )               
					return new string[0][]  ;//为了规范化操作
             
				//用于存储列的数据
				string items = "";
				// items collects the current field, cols the fields of the current row and lines
				// the finished rows. inQuote tells whether the scan is inside a quoted field, and
				// maxCol keeps the widest row for padding at the end.
				ArrayList lines = new ArrayList();
				ArrayList cols = new ArrayList();
				bool inQuote = false ;
				int maxCol = 0  ;//用户最终确定每行存储列数

				for(int i =0; i <src.Length ; i++)
				{
					char ch = src[i] ;

					// A CR inside quotes is kept as field data. Outside quotes it ends the field
					// and the row, and a following LF is skipped, so a CRLF pair counts as one
					// break.
					if( ch =='\r' )
					{
						if( inQuote)
						{
							//引号内的数据不理会CR，LF，直接添加，此属于数据的一部分（Excel会转换为ALT+Enter）
							items += ch ;
							continue;
						}
						else
						{
							//对于LF+CR的情况跳过 
							if( i+1<src.Length && src[i+1] =='\n')
							{
								i++;
							}

                            
							cols.Add( items );

							items ="";
							inQuote = false ;
                           
							//试图获取最多的列并且保存到最后用来规范化输出
							maxCol = cols.Count> maxCol ? cols.Count : maxCol ;
                            
							lines.Add( cols);
							items ="";
							cols = new ArrayList();
						}
						continue;
					}
                    
					if( ch =='\n')
					{
						if( inQuote )
						{
							//同CR
							items+=ch ;
						}
						else
						{
							//同CR的处理一样
							if( i+1<src.Length && src[i+1]=='\r')
							{
								i++;
							}
                            
							cols.Add( items );
							items ="";
							inQuote = false ;

							maxCol = cols.Count> maxCol ?
								cols.Count : maxCol ;

							lines.Add( cols);
							items ="";
							cols = new ArrayList();

						}
						continue;
					}

					if( ch =='"')
					{
						// Inside a quoted field, a quote is judged by the character after it. A
						// second quote adds one literal quote, a comma ends the field, a line
						// break ends the quoting and goes to the newline branches, and anything
						// else throws. For example, "a""b",c gives the fields a"b and c.
						if( inQuote)
						{
							//处理转义
							i++;
							//最后一个引号，没有对应的字符了
							if( i>=src.Length )
							{
								//后面无数据了
								cols.Add( items);
								items ="";
								inQuote =false ;
								break;
							}
							else
							{
								//不是最后一个引号
								ch = src[i];
                                
								//不是转义
								if( ch=='"')
								{
									items +=ch ;
								}
                                    
								//列数据结束
								else if( ch ==',')
								{
									cols.Add( items );
									items ="";
									inQuote = false ;
									continue;
								}
								else if( ch =='\r' || ch =='\n')
								{
									//列数据结束于行尾，交给换行处理
									inQuote = false ;
									// Stepping back one character lets the next pass see the CR or
									// LF and close the row there.
									i--;
									continue;
								}
								else
								{
									//恢复状态,保留由于数据格式错误而形成的烂数据,在用户界面体现给用户和维护人员
                                
									//不是转义又不是分隔符号,发现单个引号不能存在在非空格开始的域中
									throw(new Exception("Single double-quote char mustn't exist in filed "+(cols.Count+1)+" while it is begined with quote\nchar at:"+i));
								}
							}
						}
                        //在引号内部的字段中发现单个的引号，此时引号非首尾字符，而且不是出现在首位置
						else
						{
							//前面有数据
							if( items.Length != 0)
							{
								//数据格式错误,在双引号段之前不能存在有效数据（空格除外）
								throw(new Exception("Quote cannot exist in a filed which doesn't begin with quote!\nfield:"+(cols.Count+1)));
							}
                            
							//首个通常的双引号（双引号不在引号保护的数据段内部）
							inQuote = true ;
						}
						continue;
					}

					if( ch ==',')
					{
						//如果在引号内部则当数据处理，不理会分隔符
						if( inQuote)
						{
							items += ch ;
						}
						else
						{
							//分隔符号标志着数据的分界线
							cols.Add(items );
							items ="";
							inQuote = false ;
						}
						continue;
					}


					//简单数据
					items += ch ;
				}

				//最后缓存数据
				if( items != "")
				{
					//引号没有配用完全
					if( inQuote)
					{
						throw(new Exception("last field is begin with but not end with double quote"));
					}
					cols.Add(items);

					maxCol = cols.Count> maxCol ?
						cols.Count : maxCol ;
                    
					lines.Add( cols);

				}
                
				//用于规范化矩阵
				ret = new string[lines.Count][];
				for(int i =0 ; i <ret.Length ; i++)
				{
					cols = (ArrayList)lines[i];
                
					ret[i] = new string[maxCol];
					for(int j=0 ; j <maxCol ; j++)
					{
						ret[i][j] = j < cols.Count ? cols[j].ToString() : "";
					}
				}

				return ret ;
			}
		#endregion
         
			#region csv 生成数组
			/**//// <summary>
				/// 获得CSV域成员
				/// </summary>
				/// <returns></returns>
				public string [][] aMain(string sFile)
				{
					//源数据
					string src="";
					//读取数据
					StreamReader sr = new StreamReader(sFile,System.Text.Encoding.GetEncoding("GB2312")) ;
				    //数据
					int n=0;
					while(sr.Peek()>0)
					{
                         string line = sr.ReadLine();
						if(n>0)
						{
							src=src+line+"\n";
						}
						n++;
					}
					sr.Close();

					//分割成数组
					string [][] ret = SplitCSV(src ) ;
					return ret ;

				}
				#endregion

		#region 计算进度条百分比
		/// <summary>
		/// The value is raised by one before scaling and the result is clamped to 1 through 100.
		/// With currentValue 1 and maxValue 4: 2 * 100 / 4 = 50. maxValue must be non-zero; the
		/// only caller runs inside a loop over at least one row.
		/// </summary>
		public int GetPercentage(int currentValue, int maxValue)
		{
			currentValue++;
			int percentge = currentValue * 100 / maxValue;
			if (percentge <= 0)
				percentge = 1;
			if (percentge > 100)
				percentge = 100;
			return percentge;
		}
		#endregion

		#region 同账户密码生成积分卡
		/// <summary>
		/// 同账户密码生成积分卡
		/// </summary>
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
            MeltaRo.Utility.ScoreDB scoreDB = new MeltaRo.Utility.ScoreDB();//积分变动表
            Int32 ScoreNum = 0;
            UInt64 StartNo= 0;
            UInt64 EndNo = 0;
            try
            {
                // Each field is parsed in its own try block, so the message names the field that
                // failed and the handler returns before anything is written.
                ScoreNum = Int32.Parse(txtScoreNum.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "积分面值填写有误");
                return;
            }
            try 
            { 
                StartNo = UInt64.Parse(txtStartNum.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "起始号码填写有误");
                return;
            }
            try 
            {
                EndNo = UInt64.Parse(txtEndNum.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "结束号码填写有误");
                return;
            }
            // The range is inclusive and must not be reversed. A positive result from
            // CheckAvailable, which the message reports as cards already generated in the range,
            // stops generation.
            if (StartNo > EndNo)
            {
                Utils.ShowMsg2(this, "起始号码不能大于结束号码");
                return;
            }
            else
            {
                //根据卡号起始结束和面值判断卡是否重复
                if (scoreDB.CheckAvailable(StartNo, EndNo) > 0)
                {
                    Utils.ShowMsg2(this, "已经有生成的卡号在您输入的卡号范围内,请重新输入开始号码和结束号码");
                    return;
                }
            }
            try
            {
                // The date is parsed here only to validate it. The insert parses it again with
                // 23:59:59 appended, so a card stays valid through the whole expiry day.
                DateTime dt = DateTime.Parse(Request.Form["txtExpireDate"].Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "过期时间填写有误");
                return;
            }

            int iTotal = 0;//总共的积分卡数
            System.Security.Cryptography.RNGCryptoServiceProvider ra = new System.Security.Cryptography.RNGCryptoServiceProvider();
            byte[] randomBytes = new byte[4];
            // One card per number from StartNo to EndNo inclusive, so 1000 to 1004 creates five
            // cards. iTotal sums the values AddScore returns, and the final message reports that
            // sum.
            for (UInt64 orderby = StartNo; orderby <=EndNo; orderby++)
            {
                string tempPass=""; 
                // Eight draws from the cryptographic generator, each reduced modulo 9, give a
                // string of eight digits from 0 to 8.
                for (int i = 0; i < 8; i++)
                {
                    ra.GetBytes(randomBytes);
                    tempPass += BitConverter.ToUInt32(randomBytes, 0) % 9;
                }
                // The digit string goes through Utils.EncryptionString with 16. The eight
                // characters from index 1 of the result, with e replaced by a and upper-cased,
                // become the card password.
                tempPass = Utils.EncryptionString(tempPass, 16).Substring(1, 8).Replace("e","a").ToUpper();
                iTotal += scoreDB.AddScore(txtScoreName.Text.Trim(), orderby, tempPass, ScoreNum, 0, DateTime.Now, "", DateTime.Parse(Request.Form["txtExpireDate"].Trim()+" 23:59:59"), 1);
            }

                Utils.ShowMsg2(this, "已成功生成" + iTotal + "个积分卡");
        }
		#endregion

        #region 根据EXCEL生成积分卡
        protected void btnAddExcel_Click(object sender, System.EventArgs e)
        {

            #region 检查数据格式
            int ScoreNum = 0;
            try
            {
                ScoreNum = Int32.Parse(txtScoreNum.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "积分面值填写有误");
                return;
            }
            try
            {
                DateTime dt = DateTime.Parse(Request.Form["txtExpireDate"].Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "过期时间填写有误");
                return;
            }
            #endregion
            #region 上传文件

            HttpPostedFile file = csv1.PostedFile;
            string FileExtension = Path.GetExtension(file.FileName).ToLower();
            // 判断是否是Excel文件
            if (FileExtension != ".xls")
            {

                Utils.ShowMsg2(this, "请上传Excel文件");
            }
            else
            {
                // The temporary name joins the current time to the second with the admin id. The
                // file is deleted once its rows are in the DataSet.
                string XlsPath = DateTime.Now.ToString("yyyyMMddhhmmss") + CurrentAdmin.AdminID.ToString() + ".xls";
                file.SaveAs(Server.MapPath(XlsPath));
                // HDR=YES makes the first sheet row the header, so data row k is sheet row k + 2,
                // the number every message shows. IMEX=1 has the provider read mixed columns as
                // text.
                string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(XlsPath) + ";Extended Properties='Excel 8.0;HDR=YES;IMEX=1;'";
                System.Data.OleDb.OleDbConnection oleDbConnection = new System.Data.OleDb.OleDbConnection(connectionString);
                //连接OleDb
                oleDbConnection.Open();
                DataTable tbExcel = oleDbConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null);
                //获取表名
                string worksheet = tbExcel.Rows[0][2].ToString().Trim();
                //读取excel文档
                System.Data.OleDb.OleDbDataAdapter myCommand = new System.Data.OleDb.OleDbDataAdapter("SELECT * FROM [" + worksheet + "]", connectionString);
                //填充到dateSet 
                DataSet ds = new DataSet();
                myCommand.Fill(ds);
                //关闭oleDbConnection
                if (oleDbConnection.State == ConnectionState.Open)
                {
                    oleDbConnection.Close();
                }

                //删除暂存EXCEL文件
                System.IO.File.Delete(Server.MapPath(XlsPath));
                DataTable datatable = ds.Tables[0];

                #endregion


                #region 读取EXCEL到DATATABLE
                // The progress page's relative links are rewritten for this folder, and its back
                // link points here again with addtype URL-encoded. The page is flushed before any
                // work, and the scripts written later call its setPgb and addLog.
                StreamReader sr = new StreamReader(Server.MapPath("../progressbar.htm"));
                string progressPage = sr.ReadToEnd().Replace("progressbar/", "../progressbar/").Replace("back.html", "ScoreNoAdd.aspx?addtype=" + HttpUtility.UrlEncode(Request.QueryString["addtype"] ?? ""));
                sr.Close();
                Response.Write(progressPage);
                Response.Flush();

                string sMessage = null;
                // The whole sheet is checked before anything is inserted: column 0 must parse as
                // UInt64 and column 1 must be at most 20 characters after trimming. Every bad row
                // is reported, not only the first.
                for (int k = 0; k < datatable.Rows.Count; k++)
                {
                    try
                    {
                        UInt64.Parse(datatable.Rows[k][0].ToString());
                    }
                    catch
                    {
                        sMessage = "错误：行号" + (k + 2) + "处卡号格式不正确！可能有非数字或位数过多。";
                        Response.Write("<script type='text/javascript'>addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + sMessage + "</span> ');</script>");
                        Response.Flush();
                    }
                    if (datatable.Rows[k][1].ToString().Trim().Length > 20)
                    {
                        sMessage = "错误：行号" + (k + 2) + "处卡号密码过长。";
                        Response.Write("<script type='text/javascript'>addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + sMessage + "</span> ');</script>");
                        Response.Flush();
                    }

                }

                // sMessage is set only by a failed check, so a non-null value ends the response
                // before any insert.
                if (sMessage != null)
                {
                    Response.Write("<script type='text/javascript'>addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">检测到填写的数据有错误，请重新填写。</span> ');</script>");
                    Response.End();
                }

                int iTotalRecord = datatable.Rows.Count;
                int iFailCount = 0;
                for (int k = 0; k < iTotalRecord; k++)
                {
                    int pgb;
                    int iTotal = iTotalRecord;
                    // Row k passes k + 1, which GetPercentage raises once more, so for 4 rows the
                    // bar shows 50, 75, 100 and 100.
                    pgb = GetPercentage(k + 1, iTotal);
                    string strExcute = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    // An existing card number counts as a failure and is skipped. Otherwise a
                    // result above zero from AddScore counts as success.
                    if (scoreDB.isExistScoreNo(datatable.Rows[k][0].ToString().Trim()))
                    {
                        sMessage = "插入失败：行号" + (k + 2) + "处的卡号已经存在！";
                        strExcute += "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + sMessage + "</span> ');</script>";
                        iFailCount++;
                    }
                    else
                    {

                        int iReCode;
                        iReCode = scoreDB.AddScore(txtScoreName.Text.Trim(), UInt64.Parse(datatable.Rows[k][0].ToString().Trim()), datatable.Rows[k][1].ToString().Trim(), Int32.Parse(txtScoreNum.Text.Trim()), 0, DateTime.Now, "", DateTime.Parse(Request.Form["txtExpireDate"].Trim() + " 23:59:59"), 1);
                        if (iReCode > 0)
                        {
                            strExcute += "addLog('logMain', '<br/><span style=\"font-size:12px;color:blue;\">第" + (k + 2).ToString() + "行插入成功</span> ');</script>";
                        }
                        else
                        {
                            strExcute += "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">第" + (k + 2).ToString() + "行失败：未知错误</span> ');</script>";
                            iFailCount++;
                        }
                    }

                    Response.Write(strExcute);
                    Response.Flush();
                }
                // Successes are total rows minus failures. Response.End stops the page, so no
                // normal page output follows the streamed scripts.
                Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><span style=\"font-size:12px;font-weight:bold;color:blue;\">执行完毕!成功(" + (iTotalRecord - iFailCount).ToString() + ")</span>,<span style=\"font-size:12px;font-weight:bold;color:red;\">失败(" + iFailCount + ")</span></b>');</script>");
                Response.End();
                #endregion

            }
        }
        #endregion
    }
}
