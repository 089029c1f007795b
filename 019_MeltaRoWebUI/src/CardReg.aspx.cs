/*
 * Lets a logged-in member activate a membership card. Page_Load sends visitors with no current
 * user to the login page, with a return URL pointing back here. On submit, the handler reloads the
 * member into session and stops if a card is already bound. It then parses the card number,
 * registers the card against the member, and moves the member into the card's group when one
 * exists. Every outcome ends by writing a message and a client-side redirect.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.WebUI.Modules;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 激活会员卡页
	/// </summary>
	public class CardReg : WebUIBase//System.Web.UI.Page
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.TextBox txtCardNo;
		protected System.Web.UI.WebControls.TextBox txtCardPwd;
		protected System.Web.UI.WebControls.Button btnSubmit;

		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		    if(CurrentUser == null)
                {
				// The return URL includes ShopFolder, so after login the member lands back on this
				// page. Response.Redirect ends the response by default, so nothing after it runs.
				string strRedirect = "Login.aspx?ReturnUrl=/" + ShopFolder + "CardReg.aspx";
				Response.Redirect(strRedirect);
			}
            
		}

		/// <summary>
		/// 激活会员卡
		/// </summary>
		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{

			MemberDB member = new MemberDB();
            // Reloads the member before the CardNo check, so a card activated in another session
            // is seen.
            this.Session["CurrentUser"] = member.GetMemberDetails(CurrentUser.MemberID);
			
			// A non-empty CardNo means a card is already active; only the empty string passes.
			if(CurrentUser.CardNo != "")
			{
				Response.Write(Utils.ShowMsg("您已经激活了会员卡"));
				Response.Write(Utils.Redirect("/" + ShopFolder + "MemberCenter.aspx"));
				return;
			}
			ulong numbers;
			try
			{
				// ulong.Parse throws on an empty, non-numeric, negative or overflowing value. For
				// example "00123" becomes 123, while "-5" falls into the catch below.
				numbers = ulong.Parse(txtCardNo.Text.Trim());
			}
			catch
			{
				Response.Write(Utils.ShowMsg("卡号填写有误"));
				Response.Write(Utils.Redirect("/" + ShopFolder + "CardReg.aspx"));
				return;
			}

			CardDB card = new CardDB();
			AgentDB agent = new AgentDB();
			AgentLevelDB agentLevel = new AgentLevelDB();
            string providerError = "";
			// A positive return from RegCard is treated as success; zero or negative takes the
			// failure branch.
			if(card.RegCard(CurrentUser.MemberID, numbers, txtCardPwd.Text.Trim(),providerError) > 0)
			{
				//更新会员折扣..
				int id = card.GetCardGroupID(txtCardNo.Text.Trim(),txtCardPwd.Text.Trim());
				// An id of 0 means the card has no group, so the member's group is left unchanged.
				if(id!=0)
				{
					member.UpdateMemberGroupID(CurrentUser.MemberID,id);
				}
                // Reloads the member again so the session holds the new CardNo and group for later
                // pages.
                this.Session["CurrentUser"] = member.GetMemberDetails(CurrentUser.MemberID);

				Response.Write(Utils.ShowMsg("会员卡激活成功"));
				Response.Write(Utils.Redirect("/" + ShopFolder + "MemberCenter.aspx"));
				return;
			}
			else
			{
				Response.Write(Utils.ShowMsg("会员卡激活失败，请重新输入"));
				Response.Write(Utils.Redirect("/" + ShopFolder + "CardReg.aspx"));
			}
		}
	}
}
