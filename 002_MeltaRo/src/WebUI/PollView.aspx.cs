/*
 * Shows one poll, counts a visitor's vote and renders either the voting form or the results as an
 * HTML string. Page_Load runs first: when pollID is present and type is not, it checks the PollID
 * cookie, calls AddPoll and records the poll in the cookie. GetPoll then builds the markup using
 * the isExist flag that Page_Load sets, so it must run after Page_Load. Counts are stored as one
 * comma-separated number per item position.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// PollView 的摘要说明。
	/// </summary>
	public class PollView : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal ltTitle;
		protected System.Web.UI.WebControls.Literal ltPoll;
		protected System.Web.UI.WebControls.Literal CopyRight;

		public Utility.ConfigDetails config = new Utility.ConfigDetails();
		private Utility.PollDB pollDB =new Utility.PollDB();
		private bool isExist=false;

		private void Page_Load(object sender, System.EventArgs e)
		{
			Utility.ConfigDB configDB=new Utility.ConfigDB();
			config=configDB.GetSystemConfig();
			if (!this.IsPostBack)
			{
				if (Request.QueryString["pollID"]!=null)
				{
					//检查是否已经投过票
					try
					{
						// A type parameter, as on the results button's type=view link, means
						// viewing only, so no vote is counted.
						if (Request.QueryString["type"]==null)
						{
							if(Request.Cookies["PollID"]!=null)
							{
								string IDs=Request.Cookies["PollID"].Value;
								// The cookie lists every poll voted on, joined by commas, e.g.
								// "3,7"; an exact match with pollID marks a repeat vote.
								string[] aryIDs=IDs.Split(',');				
								for(int i=0;i<aryIDs.Length;i++)
								{
									if(Request.QueryString["pollID"]==aryIDs[i].ToString())
										this.isExist=true;
								}
								if(!this.isExist)
								{
									// The cookie is written only after AddPoll returns; on a plain
									// visit with no posted item field AddPoll throws, the empty
									// catch below absorbs it, and neither the counts nor the
									// cookie change.
									AddPoll();
									Response.Cookies["PollID"].Value=Request.Cookies["PollID"].Value+","+Request.QueryString["pollID"];
									Response.Cookies["PollID"].Expires=System.DateTime.Now.AddMonths(1);
								}
								else
								{
									Response.Write(WebUtils.ShowMsg(GetResourceString("Poll_Voted")));
								}
							}
							else
							{
								AddPoll();
								Response.Cookies["PollID"].Value=Request.QueryString["pollID"];
								Response.Cookies["PollID"].Expires=System.DateTime.Now.AddMonths(1);
							}
						}
					}
					catch
					{}
				}

			}
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		/// <summary>
		/// Adds one to each chosen item's count and saves the poll with its other fields unchanged.
		/// The posted item field lists item indexes separated by commas, and a single-choice poll
		/// keeps only the first. Example: Vote "3,5,0" with item "0,2" becomes "4,5,1" when
		/// multiple choice is on and "4,5,0" otherwise.
		/// </summary>
		private void AddPoll()
		{
			if (Request.QueryString["pollID"]!=null)
			{
				//进行投票
				Utility.PollDetails pd=pollDB.GetPollDetails(int.Parse(Request.QueryString["pollID"]));
				string Votes=pd.Vote;
				string[] aryVote;
				string[] aryItem;
				aryVote=Votes.Split(',');
				string strItems=Request.Form["item"].ToString();
				aryItem=strItems.Split(',');
				if (!pd.Multiple && aryItem.Length>1)
					aryItem=new string[]{aryItem[0]};
				string vote="";
				for (int i=0;i<aryVote.Length;i++)
				{
					int count=int.Parse(aryVote[i].ToString());
					for (int j=0;j<aryItem.Length;j++)
					{
						if (i.ToString()==aryItem[j])
						{
							count++;
							break;
						}
					}
					vote=vote+count.ToString()+",";
				}
				if (vote.Length>0)
					vote=vote.Remove(vote.Length-1,1);
				pollDB.UpdatePoll(int.Parse(Request.QueryString["pollID"]),pd.Title,pd.Items,vote,pd.Multiple,pd.inIndex);
			}
			else
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("Error")));
				return;
			}
		}

		/// <summary>
		/// Returns the form when nothing is posted, no type is given and the visitor has not voted,
		/// and the results otherwise. Query string lookups ignore case, so the PollID links reach
		/// the same pollID value.
		/// </summary>
		public string GetPoll()
		{
			string strPolling="";
			if(Request.QueryString["pollID"]!=null)
			{
				if (Request.Form["item"]==null && Request.QueryString["type"]==null && !this.isExist)
				{
					//显示投票项
					Utility.PollDetails pd=pollDB.GetPollDetails(int.Parse(Request.QueryString["pollID"]));
					strPolling+="<table width=95%><tr><td>";
					strPolling=strPolling+"<form action='pollView.aspx?pollID="+Request.QueryString["pollID"]+"' method=post><b>"+pd.Title.ToString()+"</b><br><br>";
					string strItems=pd.Items.ToString();
					string[] aryItem;
					// Items are split on carriage returns, and each input's value is its
					// zero-based position, which AddPoll matches to a count.
					aryItem=strItems.Split('\r');
					if (pd.Multiple==false)
					{
						//单选
						for(int i=0;i<aryItem.Length;i++)
						{
							strPolling+="<input type=radio value="+i.ToString()+" name=item>"+aryItem[i].ToString()+"<br>";
						}
					}
					else
					{
						//多选
						for(int i=0;i<aryItem.Length;i++)
						{
							strPolling+="<input type=checkbox value="+i.ToString()+" name=item>"+aryItem[i].ToString()+"<br>";
						}
					}
					strPolling+="</td></tr><tr><td align=center><input type=submit value="+GetResourceString("PollSubmit")+">&nbsp; &nbsp;<input type=button value="+GetResourceString("PollResult")+" onclick=javascript:window.location.href='PollView.aspx?type=view&PollID="+Request.QueryString["PollID"]+"'><br><br></form></td></tr></table>";
				}
				else
				{
					//显示投票结果
					Utility.PollDetails pd=pollDB.GetPollDetails(int.Parse(Request.QueryString["pollID"]));
					strPolling+="<table width=95%>";
					strPolling=strPolling+"<tr><td colspan=3><b>"+pd.Title.ToString()+"</b></td></tr>";
					string strItems=pd.Items.ToString();
					string[] aryItem;
					aryItem=strItems.Split('\r');

					string strVote=pd.Vote;
					string[] aryVote;
					aryVote=strVote.Split(',');

					// Rows index aryVote by item position, so the stored counts need at least as
					// many entries as there are item lines.
					int total=0;
					for (int i=0;i<aryVote.Length;i++)
					{
						total+=int.Parse(aryVote[i].ToString());
					}

					for (int i=0;i<aryItem.Length;i++)
					{
						strPolling=strPolling+"<tr><td height=20 width=20%>"+aryItem[i].ToString()+"</td><td align=left width=55%><img src='images/voteBar_l.gif'>";
						if (total!=0)
							strPolling=strPolling+"<img src='images/voteBar_m.gif' width="+(200*int.Parse(aryVote[i].ToString())/total)+" height=20>";
						strPolling+="<img src='images/voteBar_r.gif'></td><td width=20%>";
						if (total!=0)
							strPolling=strPolling+String.Format("{0:f2}",int.Parse(aryVote[i].ToString())*100/total)+"%&nbsp;("+aryVote[i]+")</td></tr>";
						else
							strPolling=strPolling+"0"+"%&nbsp;("+aryVote[i]+")</td></tr>";
					}

					strPolling=strPolling+"<tr><td colspan=3 align=center><br><b>"+GetResourceString("Poll_Total")+":"+total+"</b></td></tr><tr><td colspan=3 align=center><br>[　<a href='PollView.aspx?PollID="+Request.QueryString["PollID"]+"'>"+GetResourceString("PollSubmit")+"</a>　|　<a href='#' onclick='window.close()'>"+GetResourceString("CloseWindows")+"</a>　]</td></tr></table>";
				}

			}
			return strPolling;
		}
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			if(cssMember.Trim()=="")
				return defaultCss;
			else
				return cssMember;
		}
		public string GetTitlePic(string picMember,string title)
		{
			string strTitlePic;
			if(picMember.Trim()=="")
				strTitlePic="<span class=tt>"+title+"</span>";
			else
				strTitlePic="<img src="+picMember+" border=0 alt="+title+">";
			return strTitlePic;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
