/*
 * Lets a logged-in member spend points on chosen gifts and give a receiver's details. Page_Load
 * first checks WebUtils.GiftApply against the request URL and sends the visitor to the shop home
 * page if that check fails. On a first load it adds the gid query value to the comma-separated id
 * list in Session["Gift"], binds those gifts to dlGift and refills the receiver boxes from the
 * query string. btnSave_Click checks the order conditions, writes the order and its items, clears
 * the session list and updates the member's score.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Security.Cryptography;
using System.Text;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// GiftInfo 的摘要说明。
	/// </summary>
	public class GiftInfo : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlGift;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtReceiverName;
		protected System.Web.UI.WebControls.TextBox txtReceiverPhone;
		protected System.Web.UI.WebControls.TextBox txtReceiverAddress;
		protected System.Web.UI.WebControls.TextBox txtReceiverPostalcode;
		private MeltaRo.Utility.GiftDB giftDB = new MeltaRo.Utility.GiftDB();
		/// <summary>
		/// Reloaded from ConfigDB on every load; a non-empty html value makes index.html the home
		/// page instead of Default.aspx.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{
		
			MeltaRo.Utility.ConfigDB bll=new MeltaRo.Utility.ConfigDB();
			config=bll.GetSystemConfig();      	  
			btnSave.Text=GetResourceString("Submit");
			if(!WebUtils.GiftApply(Request.Url.ToString()))
			{
				// ShopFolder is joined directly to the page name, so ShopFolder "shop/" with a
				// non-empty html value gives "/shop/index.html".
				string url = "/"+ConfigurationSettings.AppSettings["ShopFolder"];
				if(config.html!="") url+="index.html"; else url+="Default.aspx";
				Response.Write(WebUtils.Redirect(url)); 
			}
			else if(!IsPostBack)
				if(MeltaRo.Utility.WebUtils.CurrentUser!=null)
				{
					// A gid is added only if it is comma-separated digits. A non-empty list gets
					// it after a comma, so "3" plus gid "7,9" becomes "3,7,9", and an id already
					// in the list is appended again.
					if(Request.QueryString["gid"]!=null && IsGiftIdList(Request.QueryString["gid"]))
						if(Session["Gift"]!=null)
							if(Session["Gift"].ToString()!="") 
								Session["Gift"]=Session["Gift"].ToString()+","+Request.QueryString["gid"]; 
							else Session["Gift"]=Request.QueryString["gid"];
						else  Session["Gift"]=Request.QueryString["gid"];	
					if(Session["Gift"]!=null && Session["Gift"].ToString()!="")
					{
						dlGift.DataSource=giftDB.GetDSGifts(Session["Gift"].ToString());
						dlGift.DataBind();
						// These values arrive from btnSave_Click's redirect, so a rejected
						// submission keeps what the user typed.
						if(Request.QueryString["ReceiverName"]!=null) txtReceiverName.Text=Request.QueryString["ReceiverName"];
						if(Request.QueryString["ReceiverPhone"]!=null) txtReceiverPhone.Text=Request.QueryString["ReceiverPhone"];
						if(Request.QueryString["ReceiverAddress"]!=null) txtReceiverAddress.Text=Request.QueryString["ReceiverAddress"];
						if(Request.QueryString["ReceiverPostalcode"]!=null) txtReceiverPostalcode.Text=Request.QueryString["ReceiverPostalcode"];
					}
				}
				else 
				{ 
					Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseLogin"))); 
					// The gid is carried inside ReturnUrl so the selection is part of the return
					// address.
					Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] +  "Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "GiftInfo.aspx" + (Request.QueryString["gid"]!=null?"?gid="+Request.QueryString["gid"]:"")));
				}
		}
		//取总积分
		public string GetTotal()
		{
			// Sums the integer in column index 5 of every row loaded for the session id list, so
			// rows holding 100 and 250 give "350". It returns "0" when dlGift has no items or the
			// session list is empty.
			int total=0;
			if(dlGift.Items.Count>0 && Session["Gift"]!=null && Session["Gift"].ToString()!="")
			{
				System.Data.DataTable dt=giftDB.GetDSGifts(Session["Gift"].ToString()).Tables[0];
				for(int i=0;i<dt.Rows.Count;i++)
					total=total+int.Parse(dt.Rows[i][5].ToString());
			}
			return total.ToString();
		}
		//取会员积分
		public string GetMemberScore()
		{
			if(MeltaRo.Utility.WebUtils.CurrentUser!=null)  
				return  MeltaRo.Utility.WebUtils.CurrentUser.Score.ToString();
			else return "0";
		}
		//礼品编号须为逗号分隔的数字
		private static bool IsGiftIdList(string value)
		{
			// Accepts only non-empty parts made of ASCII digits: "12,5" passes, while "", "12,,5",
			// "-3" and " 4" fail.
			if(value==null || value=="") return false;
			foreach(string part in value.Split(','))
			{
				if(part.Length==0) return false;
				foreach(char c in part)
					if(c<'0' || c>'9') return false;
			}
			return true;
		}
		#region Web 窗体设计器生成的代码
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Each field is URL-encoded so a redirect back to this page lets Page_Load refill the
			// boxes.
			String url="ReceiverName="+HttpUtility.UrlEncode(txtReceiverName.Text)+"&ReceiverPhone="+HttpUtility.UrlEncode(txtReceiverPhone.Text)+"&ReceiverAddress="+HttpUtility.UrlEncode(txtReceiverAddress.Text)+"&ReceiverPostalcode="+HttpUtility.UrlEncode(txtReceiverPostalcode.Text);
			// The checks run in order: logged in, nonzero total, score at least the total, then
			// all four fields non-blank. Each else below pairs with the nearest open if, giving
			// the not-enough-score, select-gifts and please-login messages.
			if(MeltaRo.Utility.WebUtils.CurrentUser!=null)
				if(GetTotal()!="0")
					if(MeltaRo.Utility.WebUtils.CurrentUser.Score>=int.Parse(GetTotal()))
						if(txtReceiverAddress.Text.Trim()=="" || txtReceiverName.Text.Trim()=="" || txtReceiverPhone.Text.Trim()=="" || txtReceiverPostalcode.Text.Trim()=="")
						{
							Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseFillInCompleteInformation"))); 
							Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] +  "GiftInfo.aspx?" + url)); 
						}
						else
						{
							string gifts="";
							// Joins each item's txtID text with commas, and the next step drops
							// the trailing one, so "3,7," becomes "3,7". A nonzero total needs at
							// least one dlGift item, so the string is never empty here.
							for(int i=0;i<dlGift.Items.Count;i++)
							{
								TextBox txtID=(System.Web.UI.WebControls.TextBox)dlGift.Items[i].FindControl("txtID");
								gifts=gifts+txtID.Text+",";
							}
							gifts=gifts.Remove(gifts.Length-1,1);
							MeltaRo.Utility.GiftOrderDB giftOrderDB=new MeltaRo.Utility.GiftOrderDB();
							// The returned order id links each item row added below to this order.
							int orderID=giftOrderDB.AddGiftOrder(MeltaRo.Utility.WebUtils.CurrentUser.MemberID,DateTime.Now,txtReceiverName.Text,txtReceiverPhone.Text,"",txtReceiverAddress.Text,txtReceiverPostalcode.Text,int.Parse(GetTotal()),gifts);
							System.Data.DataTable dt=giftDB.GetDSGifts(Session["Gift"].ToString()).Tables[0];
							// Each item stores the row's columns 0 and 1 and the points from
							// column 5.
							for(int i=0;i<dt.Rows.Count;i++)
								giftOrderDB.AddGiftOrderItem(orderID,int.Parse(dt.Rows[i][0].ToString()),dt.Rows[i][1].ToString(),int.Parse(dt.Rows[i][5].ToString()));
							
							Session["Gift"]="";
							MeltaRo.Utility.MemberDB memberDB=new MeltaRo.Utility.MemberDB();
							memberDB.UpdateMemberScore(MeltaRo.Utility.WebUtils.CurrentUser.MemberID,-int.Parse(GetTotal())); 
							// Replaces the CurrentUser session entry with freshly loaded member
							// details.
							Session["CurrentUser"]=memberDB.GetMemberDetails(MeltaRo.Utility.WebUtils.CurrentUser.MemberID);
							Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted"))); 
							Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"]+"Gifts.aspx")); 
						}
					else 
					{ 					
						Response.Write(WebUtils.ShowMsg(GetResourceString("ScoreIsNotEnough"))); 
						Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"]+"GiftInfo.aspx")); 
					}
				else 
				{ 					
					Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseSelectGifts"))); 
					Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"]+"GiftInfo.aspx")); 
				}
			else 
			{ 
				Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseLogin"))); 
				Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"]+"Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "GiftInfo.aspx")); 
			}
		}
	}
}
