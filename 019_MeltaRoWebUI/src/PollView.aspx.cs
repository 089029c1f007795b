/*
 * Poll page that both records votes and renders the poll as hand-built HTML. On a first request
 * with a pollID and no type, Page_Load checks the comma-separated PollID cookie. If this poll is
 * not listed, it calls AddPoll to add the posted choices to the stored counts, then appends the ID
 * to the cookie for a month. GetPoll returns either the results table or the voting form and reads
 * isExist, so it depends on Page_Load having run first. Counts are kept as one comma-separated
 * string whose positions match the items separated by carriage returns.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.DBUtility;
	using MeltaRo.Utility;
	using MeltaRo.Common;

	/// <summary>
	///		PollView 的摘要说明。
	/// </summary>
	public class PollView : MeltaRo.WebUI.WebUIBase
	{
        /// <summary>
        /// Page_Load sets this when the cookie already lists the poll, and GetPoll then shows
        /// results instead of the form.
        /// </summary>
        private bool isExist = false;
		PollDB pollDB = new PollDB();

		protected System.Web.UI.WebControls.Literal ltTitle;
		protected System.Web.UI.WebControls.Literal ltPoll;
		protected System.Web.UI.WebControls.Literal CopyRight;
		protected MeltaRo.WebUI.Modules.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(Request.QueryString["pollID"]!=null)
				{
					// Any exception in this block is swallowed, such as a missing item field in
					// AddPoll or a non-numeric pollID, and the cookie line after AddPoll is then
					// skipped.
					try
					{
						// A type query value means the visitor is only viewing results, so no vote
						// is counted.
						if(Request.QueryString["type"] == null)
						{
							if(Request.Cookies["PollID"] != null)
							{
								string PollID_Value = Request.Cookies["PollID"].Value;
								string[] pollIDSplit = PollID_Value.Split(',');
								for(int i=0;i<pollIDSplit.Length;i++)
								{
									// Whole entries are compared, so pollID 1 does not match a
									// cookie of "12,13".
									if(Request.QueryString["pollID"] == pollIDSplit[i].ToString()) 
									{
										isExist = true;
									}

								}
								if(!isExist)
								{
									AddPoll();
									// The cookie becomes the old list plus this ID, for example
									// "3,7" becomes "3,7,9", and its expiry moves a month ahead.
									Response.Cookies["PollID"].Value = Request.Cookies["PollID"].Value+","+Request.QueryString["pollID"]; 
									Response.Cookies["PollID"].Expires = DateTime.Now.AddMonths(1);  
								}
								else
								{
									Response.Write(Utils.ShowMsg(GetResourceString("Poll_Voted")));
								}

							}
							else
							{
								AddPoll();
								Response.Cookies["PollID"].Value = Request.QueryString["pollID"]; 
								Response.Cookies["PollID"].Expires = DateTime.Now.AddMonths(1);  
							}
						} 
					}
					catch{}
				}
			}			
		} 

		

		private void AddPoll() 

		{
			string newVote = "";
			if(Request.QueryString["pollID"]!=null)
			{
				PollDetails pi = pollDB.GetPollDetails(int.Parse(Request.QueryString["pollID"]));

				string[] pollVoteSplit = pi.Vote.Split(',');
				// The item field holds the chosen item indexes, comma-joined when several
				// checkboxes share the name; without this field, ToString throws.
				string[] voteSplit = Request.Form["item"].ToString().Split(',');
				if(!pi.Multiple && voteSplit.Length > 1)
				{
					// Single-choice polls keep only the first selection.
					voteSplit = new string[]{ voteSplit[0] };
				}

				// Rebuilds the count string position by position and adds one wherever that index
				// was chosen: counts "3,5,0" with item "1" become "3,6,0".
				for(int i=0;i<pollVoteSplit.Length;i++)
				{
					int ps = int.Parse(pollVoteSplit[i].ToString());
					for(int vi=0;vi<voteSplit.Length;vi++)
					{
						if(i.ToString() == voteSplit[vi])
						{
							ps++;
							break;
						}
					}
					newVote = newVote+ps.ToString()+","; 
				}
				if(newVote.Length!=0)
				{
					// Drops the trailing comma left by the loop.
					newVote = newVote.Remove(newVote.Length-1,1);
				}
				
				// Title, items, Multiple and inIndex are written back unchanged; only the vote
				// string differs.
				pollDB.UpdatePoll(int.Parse(Request.QueryString["pollID"]), pi.Title, pi.Items, newVote, pi.Multiple, pi.inIndex) ;
			}
			else
            {
                Response.Write(Utils.ShowMsg(GetResourceString("Error")));
            }
		}

		public string GetPoll()
		{
			string Content="";
			if(Request.QueryString["pollID"]!=null)
			{
				// Results are shown after a vote is posted, when type is given, or when the cookie
				// shows an earlier vote; otherwise the voting form is built.
				if(Request.Form["item"]!=null || Request.QueryString["type"]!=null || isExist)
				{
					PollDetails pi = pollDB.GetPollDetails(int.Parse(Request.QueryString["pollID"]));

					Content = Content+"<table width=95%>";
					Content = Content+"<tr><td colspan=3><b>"+pi.Title.ToString()+"</b></td></tr>";

					string[] pollSplit = pi.Items.ToString().Split('\r');//投票选项 
					string[] pollVoteSplit = pi.Vote.Split(',');//获得票数  

					int pollCount = 0;//总票数
					
																			   
					for(int i=0;i<pollVoteSplit.Length;i++)
					{
						// int.Parse throws on any non-numeric count, including an empty entry.
						pollCount = pollCount+int.Parse(pollVoteSplit[i].ToString());
					} 
		 
					for(int i=0;i<pollSplit.Length;i++)
					{
						Content = Content+"<tr><td height=20 width=20%>"+pollSplit[i].ToString()+"</td><td align=left width=55%><img src='images/voteBar_l.gif'>";
						if(pollCount!=0)
						{
							// Each bar is scaled against the total up to 200 pixels, so 3 of 4
							// votes gives a width of 150.
							Content = Content+"<img src='images/voteBar_m.gif' width="+(200*int.Parse(pollVoteSplit[i].ToString())/pollCount).ToString()+" height=20>";  
						}
														   
						Content = Content+"<img src='images/voteBar_r.gif'></td><td width=20%>";

						if(pollCount!=0)
						{
							
							// The integer division happens before formatting, so 1 vote of 3 shows
							// as "33.00%".
							Content = Content+string.Format("{0:f2}",(int.Parse(pollVoteSplit[i].ToString())*100/pollCount))+"%&nbsp;("+pollVoteSplit[i]+")</td></tr>";							
						}
						else
						{
							Content = Content+"0%&nbsp;("+pollVoteSplit[i]+")</td></tr>";						
						}

					} 
					Content = Content+"<tr><td colspan=3 align=center><br><b>"+GetResourceString("Poll_Total")+":"+pollCount.ToString()+"</b></td></tr>"+
						"<tr><td colspan=3 align=center><br>[　<a href='PollView.aspx?PollID="+HttpUtility.UrlEncode(Request.QueryString["PollID"])+"'>"+GetResourceString("PollSubmit")+"</a>　|　<a href='#' onclick='window.close()'>"+GetResourceString("CloseWindows")+"</a>　]</td></tr>"+
						"</table>";   
				}
				else
				{
					PollDetails pi = pollDB.GetPollDetails(int.Parse(Request.QueryString["pollID"]));

					Content = Content+"<table width=95%><tr><td>";
					// The form posts back to this page with the same pollID, so the submission
					// reaches Page_Load and AddPoll.
					Content = Content+"<form action='pollView.aspx?pollID="+HttpUtility.UrlEncode(Request.QueryString["pollID"])+"' method=post>"+"<b>"+pi.Title.ToString()+"</b>";
					Content = Content+"<br><br>"; 
					string[] pollSplit = pi.Items.ToString().Split('\r');
					if(!pi.Multiple)
					{
						for(int i=0;i<pollSplit.Length;i++)
						{
							// Option values are zero-based item positions, the same indexes
							// AddPoll compares against.
							Content = Content+"<input type=radio value="+i.ToString()+" name=item>"+pollSplit[i].ToString()+"<br>";	 
						} 
					}
					else
					{
						for(int i=0;i<pollSplit.Length;i++)
						{
							Content = Content+"<input type=checkbox value="+i.ToString()+" name=item>"+pollSplit[i].ToString()+"<br>";	 
						} 
					}
					Content = Content+"</td></tr><tr><td align=center><input type=submit value="+GetResourceString("PollSubmit")+">"+"&nbsp; &nbsp;"+
						"<input type=button value="+GetResourceString("PollResult")+" onclick=javascript:window.location.href='PollView.aspx?type=view&PollID="+HttpUtility.UrlEncode(Request.QueryString["PollID"])+"'>"+"<br><br>"+
						"</form></td></tr></table>"; 
				}
			}
			return Content;
		}

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
    }
}
