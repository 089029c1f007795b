/*
 * Admin page for creating member cards for a chosen agent, either as a continuous number range
 * with random six-character passwords or by importing card numbers and passwords from the first
 * sheet of an uploaded .xls workbook. Page_Load checks the card-add power. It then either answers
 * an ajax request with period option HTML from BindPeriod, or fills the agent list, member group
 * list and default score. Both save handlers validate the same three inputs and pass each card to
 * CardDB.AddCard with the posted ddlPeriod value. The import handler streams a progress page and
 * writes one script call per row as it goes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Utility;
using System.Data.OleDb;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 生成卡号后台
	/// </summary>
    public class CardNoAdd : AdminBase
	{
	    protected DropDownList ddlGroup;
	    protected HtmlForm Form1;
	    protected DropDownList ddlAgent;
	    protected TextBox txtScore;
	    protected TextBox txtStartNum;
	    protected TextBox txtEndNum;
	    protected HtmlInputFile csv1;
	    protected Button btnSave;
	    protected Button btnAddExcel;

	    /// <summary>
	    /// Shared by BindPeriod and both save handlers for period lookups, range and duplicate
	    /// checks, and inserts.
	    /// </summary>
	    private CardDB cardDB = new CardDB();
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //在此处放置用户代码以初始化页面
			this.CheckPower(CurrentAdmin.Powers.MemberCardAdd);           //检测管理员是否具有添加卡号的权限

            // The ajax branch sits inside the first-load check, so it only answers non-postback
            // requests. A period request must carry both type=ajax and AgentMemberID, and
            // int.Parse throws on a non-numeric AgentMemberID.
            if (!IsPostBack)
            {
                //如果是异步请求绑定期数列表
                if (Request.QueryString["type"] == "ajax" && (Request.QueryString["AgentMemberID"] != null))
                {
                    Response.Write(this.BindPeriod(int.Parse(Request.QueryString["AgentMemberID"])));
                    // Ending the response here means only the option HTML goes back to the caller,
                    // without the page markup.
                    Response.End();
                }
                else
                {
                    this.BindAgent();
                    this.BindMemberGroup();

                    // config.CardScore is only the first-load default. Both save handlers re-read
                    // the text box, so the admin may change the score before saving.
                    this.txtScore.Text = config.CardScore.ToString();
                }
            }
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
            //
            //CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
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

        /// <summary>
        /// 绑定代理员类型
        /// </summary>
        private void BindAgent()
        {
            DataTable dt = AgentDB.GetAgent(0, 0, 0, "").Tables[0];

            // AppendDataBoundItems keeps the placeholder added below when DataBind runs, and Clear
            // drops items from any earlier binding. Value 0 is that placeholder, which both save
            // handlers reject.
            ddlAgent.AppendDataBoundItems  =  true; 
            ddlAgent.Items.Clear();
            
            System.Web.UI.WebControls.ListItem li =new System.Web.UI.WebControls.ListItem("选择推广员","0");
            ddlAgent.Items.Add(li);
            
            ddlAgent.DataSource = dt.DefaultView;
            ddlAgent.DataTextField = "agentname"; ;
            ddlAgent.DataValueField = "MemberID"; // Card.AgentMemberID: the agent's member (CardDB.GetList, RegCard, GetPeriod)
            ddlAgent.DataBind();
        }

        /// <summary>
		/// 绑定会员组
		/// </summary>
		private void BindMemberGroup()
		{
            ddlGroup.Items.Clear();

			//会员组
			MemberGroupDB dbMemberGroup = new MemberGroupDB();
			// The reader is closed after the loop; each row fills one group item.
			SqlDataReader dr=dbMemberGroup.GetMemberGroups();
			while(dr.Read())
			{
                // Column 1 of the reader is the item text and column 0 its value, which the save
                // handlers parse as the group ID.
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(dr[1].ToString(), dr[0].ToString());
			    this.ddlGroup.Items.Add(item);
			}
			dr.Close();
		}

		/// <summary>
		/// Builds option HTML for the period select. The first option is a new period named after
		/// today's date plus the next number, followed by every existing period of the agent. With
		/// a highest Num of 4, intPeriod becomes 5 and the new option reads today's date as
		/// yyyy-MM-dd followed by -005. With memberID 0, or no rows, it becomes -001.
		/// </summary>
		public string BindPeriod(int memberID)
		{
			string Strsb="";
			int intPeriod=0;
			
			if(memberID!=0)
			{
				SqlDataReader dr=cardDB.GetPeriodNum(memberID);
				while (dr.Read())
				{
					if((int)dr["Num"]>intPeriod)
						intPeriod=(int)dr["Num"];
				}
				dr.Close();
			}
			
			intPeriod=intPeriod+1;
			
			Strsb=Strsb + "<option value='" + System.DateTime.Now.ToString("yyyy-MM-dd") + "-" + intPeriod.ToString().PadLeft(3,'0') + "'>" + System.DateTime.Now.ToString("yyyy-MM-dd") + "-" + intPeriod.ToString().PadLeft(3,'0') + "</option>";
			
				
			if(memberID!=0)
			{
				SqlDataReader dr2=cardDB.GetPeriod(memberID);
				while (dr2.Read())
				{
					// Re-selects the period the browser last posted as ddlPeriod, so a posted
					// choice survives a rebuild of the list.
					Strsb=Strsb + "<option value='" + dr2["Period"] + "' " + (Request.Form["ddlPeriod"]==dr2["Period"].ToString()?"selected='selected'":"") + ">" + dr2["Period"] + "</option>";
				}
				dr2.Close();
			}
			
			return Strsb;
		}

        /// <summary>
        /// Parses CSV text into rows of fields. It handles quoted fields, doubled quotes, and
        /// commas or line breaks inside quotes. Every row is padded with empty strings to the
        /// widest row's field count, so the result is rectangular. Example: a,"b,""c""" then a
        /// newline then d gives two rows: a and b,"c" in the first, d and an empty string in the
        /// second.
        /// </summary>
        public string[][] SplitCSV(string src)
        {
            // Null or empty input yields an empty array, not a single empty row.
            if (src == null || src.Length == 0) return new string[0][];
            string buider = "";
            System.Collections.ArrayList filed = new System.Collections.ArrayList();
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            bool lock_para = false;
            int maxFiled = 0;
            for (int i = 0; i < src.Length; i++)
            {
                char x = src[i];
                switch (x)
                {
                    // CR ends the current row unless inside quotes; a directly following LF is
                    // consumed, so CRLF counts as one break.
                    case '\r':
                        if (lock_para)
                        {
                            buider += x;
                            break;
                        }
                        if (i + 1 < src.Length && src[i + 1] == '\n')
                        {
                            ++i;
                        }
                        filed.Add(buider);
                        buider = "";
                        lock_para = false;
                        maxFiled = filed.Count > maxFiled ? filed.Count : maxFiled;
                        result.Add(filed);
                        buider = "";
                        filed = new System.Collections.ArrayList();
                        break;

                    // LF ends the row in the same way and also swallows a directly following CR,
                    // so LFCR is one break too.
                    case '\n':
                        if (lock_para)
                        {
                            buider += x;
                            break;
                        }
                        if (i + 1 < src.Length && src[i + 1] == '\r')
                        {
                            ++i;
                        }
                        filed.Add(buider);
                        buider = "";
                        lock_para = false;
                        maxFiled = filed.Count > maxFiled ? filed.Count : maxFiled;
                        result.Add(filed);
                        buider = "";
                        filed = new System.Collections.ArrayList();
                        break;
                    case '\"':
                        if (lock_para)
                        {
                            // Inside a quoted field, a quote must be followed by a second quote (a
                            // literal quote), a comma (field ends) or a line break. A line break
                            // is stepped back so the next pass ends the row. End of input closes
                            // the field. Any other character throws.
                            i++;
                            if (i < src.Length)
                            {
                                x = src[i];
                                if (x == '\"')
                                {
                                    buider += x;
                                }
                                else if (x == ',')
                                {
                                    filed.Add(buider);
                                    buider = "";
                                    lock_para = false;
                                }
                                else if (x == '\r' || x == '\n')
                                {
                                    i--;
                                    lock_para = false;
                                }
                                else
                                {
                                    throw new Exception("Single double-quote char mustn't exist in filed " + (filed.Count + 1) + " while it is begined with quote\nchar at:" + i);
                                }

                            }
                            else
                            {
                                filed.Add(buider);
                                buider = "";
                                lock_para = false;
                            }

                        }
                        else if (buider.Length == 0)
                        {
                            // A quote opens quoted mode only as the first character of a field; a
                            // quote in the middle of an unquoted field throws below.
                            lock_para = true;

                        }
                        else
                        {
                            throw new Exception("Quote cannot exist in a filed which doesn't begin with quote!\nfield:" + (filed.Count + 1));
                        }
                        break;
                    case ',':
                        if (lock_para)
                        {
                            buider += x;
                            break;
                        }
                        filed.Add(buider);
                        buider = "";
                        lock_para = false;
                        break;

                    default:
                        buider += x;
                        break;
                }
            }
            // Flushes the final row when the text has no trailing line break; an unclosed quote at
            // that point throws. Text ending in a line break adds no extra empty row.
            if (buider.Length != 0)
            {
                if (lock_para)
                {
                    throw new Exception("last field is begin with but not end with double quote");
                }
                filed.Add(buider);
                maxFiled = filed.Count > maxFiled ? filed.Count : maxFiled;
                result.Add(filed);
            }
            string[][] s = new string[result.Count][];
            for (int i = 0; i < s.Length; i++)
            {
                filed = (System.Collections.ArrayList)result[i];
                s[i] = new string[maxFiled];
                for (int j = 0; j < maxFiled; j++)
                {
                    s[i][j] = j < filed.Count ? filed[j].ToString() : "";
                }
            }
            return s;
        }

        /// <summary>
        /// Reads a CSV file as GB2312, drops its first line as a header and re-joins the remaining
        /// lines with LF before handing them to SplitCSV.
        /// </summary>
        public string[][] aMain(string sFile)
        {
            string sContent = "";
            StreamReader sr = new StreamReader(sFile, System.Text.Encoding.GetEncoding("GB2312"));
            int i = 0;
            while (sr.Peek() > 0)
            {
                string TMP = sr.ReadLine();
                if (i > 0)
                {
                    sContent = sContent + TMP + "\n";

                }
                i = i + 1;
            }
            sr.Close();
            string[][] filed = SplitCSV(sContent);
            return filed;
        }

        /// <summary>
        /// Adds one to currentValue before scaling, uses integer division, then clamps to 1..100.
        /// With maxValue 4, currentValue 1 gives 2*100/4 = 50. A maxValue of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public int GetPercentage(int currentValue, int maxValue)
        {
            currentValue = currentValue + 1;
            int proSize = currentValue * 100 / maxValue;   //计算每次传输后的比例值
            if (proSize <= 0)
            {
                proSize = 1;
            }
            if (proSize > 100)
            {
                proSize = 100;
            }
            return proSize;
        }
		/// <summary>
		/// Validates agent, score, group and an inclusive number range. It refuses the range if
		/// CheckAvailable reports any existing card in it, then inserts one card per number. Every
		/// failed check shows a message and returns before any insert. A range of 1000 to 1002
		/// creates cards 1000, 1001 and 1002, and the final message reports the sum of the AddCard
		/// results.
		/// </summary>
		protected void btnSave_Click(object sender, EventArgs e)
		{
            //经销商ID
		    int agentMemberID = 0;
            //积分
		    int intScore = 0;
            //会员组
		    int intMemberGroupID = 0;
            //开始号码
            ulong  startNumber = 0;
            //结束号码
            ulong endNumber  = 0;
            
			//验证经销商
            agentMemberID = int.Parse(ddlAgent.SelectedValue);
            // 0 is the placeholder item added by BindAgent.
            if (agentMemberID == 0)
            {
                Utils.ShowMsg2(this,"请先选择经销商");
                return;
            }

			//验证积分
            try
            {
                intScore = int.Parse(this.txtScore.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "积分填写有误");
                return;
            }

            //会员组
            try
            {
                intMemberGroupID = int.Parse(this.ddlGroup.SelectedValue);
            }
            catch
            {
                Utils.ShowMsg2(this,"请选择会员卡所属的会员组");
                return;
            }

			//验证数字开头和结束字符
            try
            {
                startNumber = ulong.Parse(this.txtStartNum.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "起始号码填写有误");
                return;
            }
            try
            {
                endNumber = ulong.Parse(this.txtEndNum.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "结束号码填写有误");
                return;
            }
            // Equal start and end numbers are allowed and create a single card.
            if (startNumber > endNumber)
            {
                Utils.ShowMsg2(this, "起始号码不能大于结束号码");
                return;
            }

			// 验证会员卡是否已经生成
            if (cardDB.CheckAvailable(startNumber, endNumber) > 0)
            {
                Utils.ShowMsg2(this,"已经有生成的卡号在您输入的卡号范围内,请重新输入开始号码和结束号码");
                return;
            }
			
			//生成会员号
			int count=0;
			// One generator serves the whole range; each card draws six single random bytes.
			System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create();
			byte[] randomByte = new byte[1];
			for(ulong i=startNumber;i<=endNumber;i++)
			{
				string pwd="";
				for(int j=0;j<6;j++)
				{
					do
					{
						rng.GetBytes(randomByte);
					}
					while (randomByte[0] >= 252);
					// Bytes 252 to 255 are redrawn above because 252 = 28 × 9, so randomByte % 9
					// gives each digit 0 to 8 with equal chance.
					pwd+=(randomByte[0] % 9).ToString();
				}
				// The six digits are not stored as drawn. Characters 1 to 6 of the
				// Utils.EncryptionString result, with every e turned into a, become the card
				// password.
				pwd=Utils.EncryptionString(pwd,16).Substring(1,6).Replace("e","a");
				// The card number is passed as decimal, and the period is the raw ddlPeriod form
				// value from the option list BindPeriod built.
				count+=cardDB.AddCard((decimal)i,pwd,agentMemberID,System.DateTime.Now,System.DateTime.Now,System.DateTime.Now,intScore,0,0,this.Request.Form["ddlPeriod"],1,intMemberGroupID);
			}
			Utils.ShowMsg2(this,"已成功生成" + count + "个会员卡");
		}
		
		/// <summary>
		/// Imports cards from the first sheet of an uploaded .xls file, using the same agent, score
		/// and group checks as btnSave_Click. It first checks every row and stops on any error,
		/// then inserts row by row. After each row it writes a script that moves the progress bar
		/// and logs the outcome.
		/// </summary>
		protected void btnAddExcel_Click(object sender, EventArgs e)
		{
		    //经销商ID
		    int agentMemberID = 0;
            //积分
		    int intScore = 0;
            //会员组
		    int intMemberGroupID = 0;

            //验证会员
            agentMemberID = int.Parse(ddlAgent.SelectedValue);
            if (agentMemberID == 0)
            {
                Utils.ShowMsg2(this, "请先选择代理员");
                return;
            }

            //验证积分
            try
            {
                intScore = int.Parse(this.txtScore.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "积分填写有误");
                return;
            }

            //会员组
            try
            {
                intMemberGroupID = int.Parse(ddlGroup.SelectedValue);
            }
            catch
            {
				Utils.ShowMsg2(this,"请选择会员卡所属的会员组");
                return;
            }

            //设置文件类型
            HttpPostedFile SaveFile = csv1.PostedFile;
            // Only the .xls extension passes, compared in lower case; the Jet provider below reads
            // Excel 8.0 workbooks.
            if (System.IO.Path.GetExtension(SaveFile.FileName).ToLower() != ".xls")
            {
                Utils.ShowMsg2(this,"请上传Excel文件" );
                return;
            }
            else
            {
                // The saved name joins a timestamp with the AdminID, so two admins uploading in
                // the same second write different files.
                string filename = DateTime.Now.ToString("yyyyMMddhhmmss") + CurrentAdmin.AdminID.ToString() + ".xls"; //保存名称。
                SaveFile.SaveAs(Server.MapPath(filename));


                // HDR=YES makes sheet row 1 the column names, so data starts at sheet row 2;
                // IMEX=1 reads mixed-type columns as text.
                string sStrConn = "Provider=Microsoft.Jet.OLEDB.4.0;"
                            + "Data Source=" + Server.MapPath(filename) + ";"
                            + "Extended Properties='Excel 8.0;HDR=YES;IMEX=1;'";

                OleDbConnection CONN = new OleDbConnection(sStrConn);
                CONN.Open();
                System.Data.DataTable dt = CONN.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                // Column 2 of the tables schema rows is TABLE_NAME.
                string tableName = dt.Rows[0][2].ToString().Trim(); //取得Excel里面第一工作表的表名
                OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM [" + tableName + "]", sStrConn);
                DataSet ds = new DataSet();
                da.Fill(ds);
                if (CONN.State == ConnectionState.Open)  //如果连接打开，就关闭
                {
                    CONN.Close();
                }
                // The uploaded file is removed once its data sits in the DataSet.
                File.Delete(Server.MapPath(filename));

                // Columns are read by position: column 0 is the card number and column 1 the
                // password.
                System.Data.DataTable filed = ds.Tables[0];
				
                StreamReader sr = new StreamReader(Server.MapPath("../progressbar.htm"));
                // Rewrites the template's relative progressbar/ paths and its back.html link, so
                // they resolve from this page and return to CardNoAdd.aspx with the same addtype.
                // The template must define setPgb and addLog, which every later script call uses.
                string bottReplace = sr.ReadToEnd().Replace("progressbar/", "../progressbar/").Replace("back.html", "CardNoAdd.aspx?addtype=" + HttpUtility.UrlEncode(Request.QueryString["addtype"] ?? ""));
                sr.Close();
                Response.Write(bottReplace);
                // Flushing now lets the browser render the progress page before the long row loop.
                Response.Flush();

                //检测提交的数据是否有错误
                string errstr = null;
                // The first pass checks every row before any insert and keeps going after a bad
                // row, so all errors are listed. Messages use i + 2 as the row number because
                // sheet row 1 is the header.
                for (int i = 0; i < filed.Rows.Count; i++)
                {
                    try
                    {
                        ulong.Parse(filed.Rows[i][0].ToString());
                    }
                    catch
                    {
                        errstr = "错误：行号" + (i + 2) + "处卡号格式不正确！可能有非数字或位数过多。";
                        Response.Write("<script type='text/javascript'>addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + errstr + "</span> ');</script>");
                        Response.Flush();
                    }

                    if (filed.Rows[i][1].ToString().Trim().Length > 20)
                    {
                        errstr = "错误：行号" + (i + 2) + "处卡号密码过长。";
                        Response.Write("<script type='text/javascript'>addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + errstr + "</span> ');</script>");
                        Response.Flush();
                    }
                }
                // Any error found in the first pass stops the whole import before a single card is
                // written.
                if (errstr != null)
                {
                    Response.Write("<script type='text/javascript'>addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">检测到填写的数据有错误，请重新填写。</span> ');</script>");
                    Response.End();
                }

                //开始记录
                int Count = filed.Rows.Count;
                int ErrCount = 0;
                int proSize;
                int mValue = Count;
                for (int i = 0; i < Count; i++)
                {
                    // The percentage drives the progress bar; each row's script block is opened
                    // here and closed by whichever log call follows.
                    proSize = GetPercentage(i + 1, mValue);
                    string curRow = "<script>setPgb('pgbMain', '" + proSize + "'); ";//计算显示进度条的值
                    // Numbers that already exist are skipped and counted as failures, not
                    // overwritten.
                    if (cardDB.isExistCardNo(filed.Rows[i][0].ToString().Trim()))
                    {
                        errstr = "插入失败：行号" + (i + 2) + "处的卡号已经存在！";
                        curRow += "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + errstr + "</span> ');</script>";
                        ErrCount++;
                    }
                    else
                    {
                        int count = cardDB.AddCard(ulong.Parse(filed.Rows[i][0].ToString().Trim()), filed.Rows[i][1].ToString().Trim(), agentMemberID, System.DateTime.Now, System.DateTime.Now, System.DateTime.Now, intScore, 0, 0, this.Request.Form["ddlPeriod"], 1, intMemberGroupID);
                        if (count > 0)
                        {
                            curRow += "addLog('logMain', '<br/><span style=\"font-size:12px;color:blue;\">" + "第" + (i + 2).ToString() + "行插入成功" + "</span> ');</script>";
                        }
                        else
                        {
                            curRow += "addLog('logMain', '<br/><span style=\"font-size:12px;color:red;\">" + "第" + (i + 2).ToString() + "行失败：未知错误" + "</span> ');</script>";
                            ErrCount++;
                        }
                    }
                    Response.Write(curRow);
                    Response.Flush();          //系统缓冲区的内容立即写入客户端
                } //循环结束

                // The success count is total rows minus failures, and the bar is forced to 100.
                Response.Write("<script>setPgb('pgbMain', '100'); addLog('logMain', '<br/><br/><span style=\"font-size:12px;font-weight:bold;color:blue;\">执行完毕!成功(" + (Count - ErrCount).ToString() + ")</span>,<span style=\"font-size:12px;font-weight:bold;color:red;\">失败(" + ErrCount + ")</span></b>');</script>");
                Response.End();
            }
    }
    }
}
