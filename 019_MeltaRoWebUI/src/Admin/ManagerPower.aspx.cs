/*
 * Lets an administrator view and change another administrator's permission list, which is stored
 * as one string of power names with a "|" after each. Page_Load rejects users without the Manager
 * power. On the first request it loads the target admin named by the AdminID query value into
 * currentAdmin and ticks each checkbox through IsPowerIncluded. On postback, btnSave_Click
 * rebuilds the string from the checkboxes and saves it unless the target's Flag is 3 or more.
 * cbxSelectAll_CheckedChanged sets every power box at once, so a new power must be added in all
 * three places.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class ManagerPower : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage;
		protected System.Web.UI.WebControls.CheckBox cbxOrderNumberRule;
		protected System.Web.UI.WebControls.CheckBox cbxOrderReview;
		protected System.Web.UI.WebControls.CheckBox cbxProductField;
		protected System.Web.UI.WebControls.CheckBox cbxProductManage;
		protected System.Web.UI.WebControls.CheckBox cbxProductAdd;
		protected System.Web.UI.WebControls.CheckBox cbxManager;
		protected System.Web.UI.WebControls.CheckBox cbxMemberManage;
		protected System.Web.UI.WebControls.CheckBox cbxCurrency;
		protected System.Web.UI.WebControls.CheckBox cbxPayment;
		protected System.Web.UI.WebControls.CheckBox cbxShipping;
		protected System.Web.UI.WebControls.CheckBox cbxShippingArea;
		protected System.Web.UI.WebControls.CheckBox cbxShippingPrice;
		protected System.Web.UI.WebControls.CheckBox cbxBulletin;
		protected System.Web.UI.WebControls.CheckBox cbxHelpCategory;
		protected System.Web.UI.WebControls.CheckBox cbxHelp;
		protected System.Web.UI.WebControls.CheckBox cbxArticleCategory;
		protected System.Web.UI.WebControls.CheckBox cbxArticle;
		protected System.Web.UI.WebControls.CheckBox cbxSystemConfig;
		protected System.Web.UI.WebControls.CheckBox cbxSystemBackup;
		protected System.Web.UI.WebControls.CheckBox cbxTemplate;
		protected System.Web.UI.WebControls.CheckBox cbxUploadFile;
		protected System.Web.UI.WebControls.CheckBox cbxCache;
		protected System.Web.UI.WebControls.CheckBox cbxLink;
		protected System.Web.UI.WebControls.CheckBox cbxPublication;
		protected System.Web.UI.WebControls.CheckBox cbxProductReview;
		protected System.Web.UI.WebControls.CheckBox cbxGuestReview;
		protected System.Web.UI.WebControls.CheckBox cbxEmail;
		protected System.Web.UI.WebControls.CheckBox cbxPoll;
		protected System.Web.UI.WebControls.CheckBox cbxVisitStat;
		protected System.Web.UI.WebControls.CheckBox cbxSaleStat;
		protected System.Web.UI.WebControls.CheckBox cbxIP;
		protected System.Web.UI.WebControls.CheckBox cbxSelectAll;
		protected System.Web.UI.WebControls.Button btnSave;
		/// <summary>
		/// Data access object used for the current user's permission check, for loading the target
		/// admin and for saving the new power string.
		/// </summary>
		AdminDB adminDB = new AdminDB();
		/// <summary>
		/// Holds the target admin only during the first, non-postback request: Page_Load assigns it
		/// before the checkboxes are filled, and IsPowerIncluded reads it. Each postback gets a new
		/// page instance, so this is an empty AdminDetails there and btnSave_Click loads the admin
		/// again.
		/// </summary>
		AdminDetails currentAdmin = new AdminDetails();
		protected System.Web.UI.WebControls.CheckBox cbxProductCategory;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.CheckBox cbxMemberGroup;
		protected System.Web.UI.WebControls.CheckBox cbxAdvancePayment;
		protected System.Web.UI.WebControls.CheckBox cbxAD;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The test is a plain substring search, so any stored power whose name contains
			// "Manager" passes. On failure the message and redirect script are written, and
			// Response.End stops the page so the code below never runs.
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Manager")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}


			// Checkboxes are filled only on the first request so that the user's ticks survive
			// postback and are what btnSave_Click reads.
			if (!IsPostBack)
			{
				//修改管理员

				if (Request.QueryString["AdminID"]!=null)
				{
					// int.Parse throws on a non-numeric AdminID. There is no catch here.
					int adminID = int.Parse(Request.QueryString["AdminID"].Trim());
					// This must come before the IsPowerIncluded calls, because they read
					// currentAdmin.
					currentAdmin = adminDB.GetAdminDetails(adminID);
					MemberDB memberDB = new MemberDB();
					// Shows the member name of the target admin as the page heading. It looks up
					// the admin a second time to get the MemberID.
					lblAction.Text=memberDB.GetMemberNameByMemberID(adminDB.GetAdminDetails(adminID).MemberID)+" 的权限设置";
					cbxOrderManage.Checked=IsPowerIncluded("OrderManage");
					cbxOrderNumberRule.Checked=IsPowerIncluded("OrderNumberRule");
					cbxOrderReview.Checked=IsPowerIncluded("OrderReview");
					cbxProductField.Checked=IsPowerIncluded("ProductField");
					cbxProductCategory.Checked=IsPowerIncluded("ProductCategory");
					cbxProductManage.Checked=IsPowerIncluded("ProductManage");
					cbxProductAdd.Checked=IsPowerIncluded("ProductAdd");
					cbxManager.Checked=IsPowerIncluded("Manager");
					cbxMemberManage.Checked=IsPowerIncluded("MemberManage");
					cbxMemberGroup.Checked=IsPowerIncluded("MemberGroup");
					cbxAdvancePayment.Checked=IsPowerIncluded("AdvancePayment");
					cbxCurrency.Checked=IsPowerIncluded("Currency");
					cbxPayment.Checked=IsPowerIncluded("Payment");
					cbxShipping.Checked=IsPowerIncluded("Shipping");
					cbxShippingArea.Checked=IsPowerIncluded("ShippingArea");
					cbxShippingPrice.Checked=IsPowerIncluded("ShippingPrice");
					cbxBulletin.Checked=IsPowerIncluded("Bulletin");
					cbxHelpCategory.Checked=IsPowerIncluded("HelpCategory");
					cbxHelp.Checked=IsPowerIncluded("Help");
					cbxArticleCategory.Checked=IsPowerIncluded("ArticleCategory");
					cbxArticle.Checked=IsPowerIncluded("Article");
					cbxSystemConfig.Checked=IsPowerIncluded("SystemConfig");
					cbxSystemBackup.Checked=IsPowerIncluded("SystemBackup");
					cbxTemplate.Checked=IsPowerIncluded("Template");
					cbxUploadFile.Checked=IsPowerIncluded("UploadFile");
					cbxCache.Checked=IsPowerIncluded("Cache");
					cbxLink.Checked=IsPowerIncluded("Link");
					cbxAD.Checked=IsPowerIncluded("AD");
					cbxPublication.Checked=IsPowerIncluded("Publication");
					cbxProductReview.Checked=IsPowerIncluded("ProductReview");
					cbxGuestReview.Checked=IsPowerIncluded("GuestReview");
					cbxEmail.Checked=IsPowerIncluded("Email");
					cbxPoll.Checked=IsPowerIncluded("Poll");
					cbxVisitStat.Checked=IsPowerIncluded("VisitStat");
					cbxSaleStat.Checked=IsPowerIncluded("SaleStat");
					cbxIP.Checked=IsPowerIncluded("IP");
				}
				else
				{
					// Without AdminID there is no admin to edit, so the user gets an error message
					// and a script redirect to Main.aspx. The page is not ended, so the rest of it
					// still renders.
					Response.Write(WebUtils.ShowMsg("获取管理员信息出错，请重新操作"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
				}
			}
		}

		/// <summary>
		/// Returns true only when the exact power name is one whole entry of currentAdmin.Power.
		/// The leading "|" is added because the stored string has a separator only after each name.
		/// For example, "OrderManage|Help|" becomes "|OrderManage|Help|". Searching for "|Help|"
		/// then matches, but searching for "|HelpCategory|" or "|Manager|" does not. An empty Power
		/// string gives "|", which matches nothing.
		/// </summary>
		private bool IsPowerIncluded(string power)
		{
			// Returns false for every power when AdminID is absent, so all boxes stay unticked.
			if (Request.QueryString["AdminID"]!=null){
				if (("|"+currentAdmin.Power).IndexOf("|"+power+"|")>=0){
					return true;
				}
				else{
					return false;
				}
			}
			else{
				return false;
			}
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
			this.cbxSelectAll.CheckedChanged += new System.EventHandler(this.cbxSelectAll_CheckedChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region 获得管理员权限
		/// <summary>
		/// Builds the power string by appending "Name|" for each ticked box in a fixed order. For
		/// example, ticking OrderManage and Help gives "OrderManage|Help|". If nothing is ticked
		/// the result is the empty string, which still gets saved. This format is what
		/// IsPowerIncluded and the Page_Load checks search.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//获得权限
			string power =""
				+ (cbxOrderManage.Checked?"OrderManage|":"" )
				+ (cbxOrderNumberRule.Checked?"OrderNumberRule|":"" )
				+ (cbxOrderReview.Checked?"OrderReview|":"" )
				+ (cbxProductField.Checked?"ProductField|":"" )
				+ (cbxProductCategory.Checked?"ProductCategory|":"" )
				+ (cbxProductManage.Checked?"ProductManage|":"" )
				+ (cbxProductAdd.Checked?"ProductAdd|":"" )
				+ (cbxManager.Checked?"Manager|":"" )
				+ (cbxMemberManage.Checked?"MemberManage|":"" )
				+ (cbxMemberGroup.Checked?"MemberGroup|":"" )
				+ (cbxAdvancePayment.Checked?"AdvancePayment|":"" )
				+ (cbxCurrency.Checked?"Currency|":"" )
				+ (cbxPayment.Checked?"Payment|":"" )
				+ (cbxShipping.Checked?"Shipping|":"" )
				+ (cbxShippingArea.Checked?"ShippingArea|":"" )
				+ (cbxShippingPrice.Checked?"ShippingPrice|":"" )
				+ (cbxBulletin.Checked?"Bulletin|":"" )
				+ (cbxHelpCategory.Checked?"HelpCategory|":"" )
				+ (cbxHelp.Checked?"Help|":"" )
				+ (cbxArticleCategory.Checked?"ArticleCategory|":"" )
				+ (cbxArticle.Checked?"Article|":"" )
				+ (cbxSystemConfig.Checked?"SystemConfig|":"" )
				+ (cbxSystemBackup.Checked?"SystemBackup|":"" )
				+ (cbxTemplate.Checked?"Template|":"" )
				+ (cbxUploadFile.Checked?"UploadFile|":"" )
				+ (cbxCache.Checked?"Cache|":"" )
				+ (cbxLink.Checked?"Link|":"" )
				+ (cbxAD.Checked?"AD|":"" )
				+ (cbxPublication.Checked?"Publication|":"" )
				+ (cbxProductReview.Checked?"ProductReview|":"" )
				+ (cbxGuestReview.Checked?"GuestReview|":"" )
				+ (cbxEmail.Checked?"Email|":"" )
				+ (cbxPoll.Checked?"Poll|":"" )
				+ (cbxVisitStat.Checked?"VisitStat|":"" )
				+ (cbxSaleStat.Checked?"SaleStat|":"" )
				+ (cbxIP.Checked?"IP|":"");


			if (Request.QueryString["AdminID"]!=null)
			{
				int adminID = int.Parse(Request.QueryString["AdminID"].Trim());

				// The target admin is loaded again because currentAdmin is empty on postback. An
				// admin whose Flag is 3 or more is never updated, and the message calls it the
				// super administrator. Only a successful update redirects to the admin list.
				if (adminDB.GetAdminDetails(adminID).Flag < 3){
					adminDB.UpdateAdminPower(adminID,power);
					Response.Write(WebUtils.ShowMsg("操作已成功"));
					Response.Write(WebUtils.Redirect("Manager.aspx?Action=Manage"));
				}
				else{
					Response.Write(WebUtils.ShowMsg("无法修改超级管理员的权限"));
				}
			}
			else
			{
				Response.Write(WebUtils.ShowMsg("获取管理员信息出错，请重新操作"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
			}
	
		}
		#endregion

		#region 全选所有的权限
		/// <summary>
		/// Copies the select-all state to every power checkbox, including Manager. Nothing is saved
		/// until btnSave_Click runs. A power added elsewhere must also be added to this chain.
		/// </summary>
		private void cbxSelectAll_CheckedChanged(object sender, System.EventArgs e)
		{
			bool value = cbxSelectAll.Checked;
			cbxOrderManage.Checked=value;
			cbxOrderNumberRule.Checked=cbxOrderReview.Checked=cbxProductField.Checked=cbxProductCategory.Checked=cbxProductManage.Checked=cbxProductAdd.Checked=cbxManager.Checked=cbxMemberManage.Checked=cbxMemberGroup.Checked=cbxAdvancePayment.Checked=cbxCurrency.Checked=cbxPayment.Checked=cbxShipping.Checked=cbxShippingArea.Checked=cbxShippingPrice.Checked=cbxBulletin.Checked=cbxHelpCategory.Checked=cbxHelp.Checked=cbxArticleCategory.Checked=cbxArticle.Checked=cbxSystemConfig.Checked=cbxSystemBackup.Checked=cbxTemplate.Checked=cbxUploadFile.Checked=cbxCache.Checked=cbxLink.Checked=cbxAD.Checked=cbxPublication.Checked=cbxProductReview.Checked=cbxGuestReview.Checked=cbxEmail.Checked=cbxPoll.Checked=cbxVisitStat.Checked=cbxSaleStat.Checked=cbxIP.Checked=value;
		}
		#endregion
	}
}
