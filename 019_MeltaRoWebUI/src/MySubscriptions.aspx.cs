/*
 * Lets a signed-in member choose subscription options. A missing user is redirected to login, and
 * an anonymous user is sent to the index page. On the first request each subscription is bound to
 * a repeater row, and that row's CheckBoxList is filled with its options, with the options the
 * member saved already checked. btnSure_Click gathers every checked value into one comma-separated
 * string. It updates the member's record if one exists or adds one otherwise, then alerts and
 * redirects back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// MySubscriptions 的摘要说明。
	/// </summary>
	public class MySubscriptions : WebUIBase
	{
		protected HtmlForm Form1;
		protected Modules.Header Header1;
		protected Modules.MemberMenu MemberMenu1;
		protected System.Web.UI.WebControls.Repeater rptSubscriptions;
		protected System.Web.UI.WebControls.Button btnSure;
		protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;

		/// <summary>
		/// Holds the member's saved option IDs as one string, filled in BindSubscriptions.
		/// </summary>
		public string subscriptionsOptionsIDs = "";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(CurrentUser == null)
			{
				string redirectUrl = "Login.aspx?ReturnUrl=/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MySubscriptions.aspx";
				// Response.Redirect ends the response, so the else branch never runs without a
				// user.
				Response.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + redirectUrl);
			}
			else
			{
				if(CurrentUser.Name=="anonymous")
				{
					string redirectUrl = "index." + config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + redirectUrl));
					Response.End();
				}
				if(!IsPostBack)
				{
					BindSubscriptions();
				}
			}
		}

		private void BindSubscriptions()
		{
			SubscriptionsDB db = new SubscriptionsDB();
			DataTable dt = db.GetSubscriptions();
			rptSubscriptions.DataSource = dt;
			rptSubscriptions.DataBind();

			MemberSubscriptionsDB msdb = new MemberSubscriptionsDB();
			subscriptionsOptionsIDs = msdb.GetSubscriptionsOptionsIDs(CurrentUser.MemberID );

			// Repeater item i is paired with dt row i, whose first column is parsed as the
			// subscription ID. This relies on both being in the same order and count.
			for(int i=0; i<rptSubscriptions.Items.Count; i++)
			{
				CheckBoxList chkOptions = (CheckBoxList)rptSubscriptions.Items[i].FindControl("chkOptions");
				SqlDataReader dr = BindOptions(int.Parse(dt.Rows[i][0].ToString() ));
				while(dr.Read())
				{
				    ListItem listItem = new ListItem(dr["SubscriptionsOptionsName"].ToString(),dr["SubscriptionsOptionsID"].ToString());    
					chkOptions.Items.Add(listItem);
					// The check is a substring search after Utils.LeeAddSign is applied to both
					// the saved list and the candidate ID.
					if(Utils.LeeAddSign(subscriptionsOptionsIDs).IndexOf(Utils.LeeAddSign(dr["SubscriptionsOptionsID"].ToString()))>-1)
					{
						listItem.Selected = true;
					}
				}
				// Each reader is closed before the next loop pass opens another.
				dr.Close();
			}
		}

		public SqlDataReader BindOptions(int subscriptionsID)
		{
			SubscriptionsOptionsDB db = new SubscriptionsOptionsDB();
			return db.GetSubscriptionsOptionss(subscriptionsID);
		}

		protected void btnSure_Click(object sender, System.EventArgs e)
		{
			string ids = "";
			for(int i=0; i<rptSubscriptions.Items.Count; i++)
			{
				CheckBoxList chkOptions = (CheckBoxList)rptSubscriptions.Items[i].FindControl("chkOptions");
				for(int h=0; h<chkOptions.Items.Count; h++)
				{
					if(chkOptions.Items[h].Selected)
					{
						// A comma goes only between values, giving for example "3,7,12". If
						// nothing is checked the string is empty and is still saved.
						ids += (ids=="" ? "" : ",") + chkOptions.Items[h].Value ;
					}
				}
			}
			MemberSubscriptionsDB msdb = new MemberSubscriptionsDB();
			int msid  = msdb.GetMemberSubscriptionsID(CurrentUser.MemberID );
			// A positive ID means the member already has a record, which is updated instead of
			// adding a second one.
			if(msid > 0)
			{
				msdb.UpdateMemberSubscriptions(msid, CurrentUser.MemberID , ids);
			}
			else
			{
				msdb.AddMemberSubscriptions(CurrentUser.MemberID , ids);
			}
			Response.Write(Utils.ShowMsg("提交成功！"));
			Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MySubscriptions.aspx"));
		}
	}
}
