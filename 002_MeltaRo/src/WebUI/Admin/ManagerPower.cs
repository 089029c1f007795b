/*
 * Lets an administrator holding the Manager power view and rewrite the power set of another
 * administrator, chosen by the AdminID query value. On the first request Page_Load loads that
 * administrator into currentAdmin and checks each box through IsPowerIncluded, which searches the
 * stored Power string. On save, btnSave_Click rebuilds the string from the boxes as "|" plus
 * "Name|" per checked box and stores it through adminDB, unless an ordinary administrator is
 * editing one whose Flag is 3. Page_Load, btnSave_Click and cbxSelectAll_CheckedChanged each spell
 * out the same power names, so a new power needs a field and an entry in all three.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		ManagerPower 的摘要说明。
	/// </summary>
	public class ManagerPower : AdminBase
	{
		/// <summary>
		/// Used by every handler for admin lookups and for the power update; like the page itself,
		/// it is built anew for each request.
		/// </summary>
		MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
		/// <summary>
		/// Holds the administrator being edited. Page_Load fills it only on the first request and
		/// IsPowerIncluded reads it, so on a postback it is still the newly constructed object.
		/// </summary>
		MeltaRo.Utility.AdminDetails currentAdmin = new MeltaRo.Utility.AdminDetails();
		/// <summary>
		/// Each power box maps to one power name, which is its field name without the cbx prefix;
		/// cbxSelectAll is the only box that is not itself a power.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxOrderNumberRule;
		protected System.Web.UI.WebControls.CheckBox cbxOrderReview;
		protected System.Web.UI.WebControls.CheckBox cbxProductField;
		protected System.Web.UI.WebControls.CheckBox cbxProductManage;
		protected System.Web.UI.WebControls.CheckBox cbxProductAdd;
		protected System.Web.UI.WebControls.CheckBox cbxProductNoRule;
		protected System.Web.UI.WebControls.CheckBox cbxStorageAdd;
		protected System.Web.UI.WebControls.CheckBox cbxStorage;
		protected System.Web.UI.WebControls.CheckBox cbxStorageCheckAdd;
		protected System.Web.UI.WebControls.CheckBox cbxStorageCheck;
		protected System.Web.UI.WebControls.CheckBox cbxManager;
		protected System.Web.UI.WebControls.CheckBox cbxMemberManage;
		protected System.Web.UI.WebControls.CheckBox cbxCurrency;
		protected System.Web.UI.WebControls.CheckBox cbxPayment;
		protected System.Web.UI.WebControls.CheckBox cbxShipping;
		protected System.Web.UI.WebControls.CheckBox cbxShippingArea;
		protected System.Web.UI.WebControls.CheckBox cbxShippingPrice;
		protected System.Web.UI.WebControls.CheckBox cbxShippingFree;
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
		protected System.Web.UI.WebControls.CheckBox cbxProductCategory;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.CheckBox cbxMemberGroup;
		protected System.Web.UI.WebControls.CheckBox cbxAdvancePayment;
		protected System.Web.UI.WebControls.CheckBox cbxAD;
		protected System.Web.UI.WebControls.CheckBox cbxGiftApply;
		protected System.Web.UI.WebControls.CheckBox cbxGift;
		protected System.Web.UI.WebControls.CheckBox cbxCoupon;
		protected System.Web.UI.WebControls.CheckBox cbxAgent;
		protected System.Web.UI.WebControls.CheckBox cbxBrand;
		protected System.Web.UI.WebControls.CheckBox cbxCatalogue;
		protected System.Web.UI.WebControls.CheckBox cbxNewNumber;
		protected System.Web.UI.WebControls.CheckBox cbxPMProduct;
		protected System.Web.UI.WebControls.CheckBox cbxTGProduct;
		protected System.Web.UI.WebControls.CheckBox cbxOrderAll;
		protected System.Web.UI.WebControls.CheckBox cbxOrderAssign;
		protected System.Web.UI.WebControls.CheckBox cbxOrderDelete;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage2;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage1;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage3;		protected System.Web.UI.WebControls.CheckBox cbxOrderManage4;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage5;
	
		/// <summary>
		/// Runs on every request, postbacks included. It first checks that the current user's admin
		/// record contains the text Manager somewhere in its Power string; unlike IsPowerIncluded,
		/// this is a plain substring search with no pipes.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//检查权限
			if(this.adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Manager")<0)
			{
				// The message and the redirect to Main.aspx go out in the response, and
				// Response.End then stops processing, so nothing below runs for a user without the
				// power.
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}			
			// Boxes are filled only on the first request. On a postback their states come from the
			// submitted form, and that is what btnSave_Click and the select-all handler then read
			// or change.
			if(!IsPostBack)
			{
				if(Request.QueryString["AdminID"] != null)
				{
					// AdminID is trimmed and parsed as an int; a value that is not a whole number
					// makes int.Parse throw before anything is shown.
					int adminid = int.Parse(Request.QueryString["AdminID"].Trim());
					currentAdmin = this.adminDB.GetAdminDetails(adminid);
					MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
					// The heading names the member behind this admin record: the admin's MemberID
					// is looked up again through adminDB and turned into a member name.
					this.lblAction.Text = memberDB.GetMemberNameByMemberID(this.adminDB.GetAdminDetails(adminid).MemberID)+" 的权限设置";
					// Each box mirrors one stored power; for example, with Power
					// "|OrderAll|Help|", only cbxOrderAll and cbxHelp end up checked.
					this.cbxOrderAll.Checked = IsPowerIncluded("OrderAll");
					this.cbxOrderManage1.Checked = IsPowerIncluded("OrderManage1");
					this.cbxOrderManage2.Checked = IsPowerIncluded("OrderManage2");
					this.cbxOrderManage3.Checked = IsPowerIncluded("OrderManage3");
					this.cbxOrderManage4.Checked = IsPowerIncluded("OrderManage4");
					this.cbxOrderManage5.Checked = IsPowerIncluded("OrderManage5");
					this.cbxOrderAssign.Checked = IsPowerIncluded("OrderAssign");
					this.cbxOrderDelete.Checked = IsPowerIncluded("OrderDelete");
					this.cbxOrderNumberRule.Checked = IsPowerIncluded("OrderNumberRule");
					this.cbxOrderReview.Checked = IsPowerIncluded("OrderReview");
					this.cbxProductField.Checked = IsPowerIncluded("ProductField");
					this.cbxProductCategory.Checked = IsPowerIncluded("ProductCategory");
					this.cbxProductManage.Checked = IsPowerIncluded("ProductManage");
					this.cbxProductAdd.Checked = IsPowerIncluded("ProductAdd");
					this.cbxProductNoRule.Checked = IsPowerIncluded("ProductNoRule");
					this.cbxStorageAdd.Checked = IsPowerIncluded("StorageAdd");
					this.cbxStorage.Checked  =  IsPowerIncluded("Storage");
					this.cbxStorageCheckAdd.Checked = IsPowerIncluded("StorageCheckAdd");
					this.cbxStorageCheck.Checked = IsPowerIncluded("StorageCheck");
					this.cbxManager.Checked = IsPowerIncluded("Manager");
					this.cbxMemberManage.Checked = IsPowerIncluded("MemberManage");
					this.cbxMemberGroup.Checked = IsPowerIncluded("MemberGroup");
					this.cbxAdvancePayment.Checked = IsPowerIncluded("AdvancePayment");
					this.cbxCurrency.Checked = IsPowerIncluded("Currency");
					this.cbxPayment.Checked = IsPowerIncluded("Payment");
					this.cbxShipping.Checked = IsPowerIncluded("Shipping");
					this.cbxShippingArea.Checked = IsPowerIncluded("ShippingArea");
					this.cbxShippingPrice.Checked = IsPowerIncluded("ShippingPrice");
					this.cbxShippingFree.Checked = IsPowerIncluded("ShippingFree");
					this.cbxBulletin.Checked = IsPowerIncluded("Bulletin");
					this.cbxHelpCategory.Checked = IsPowerIncluded("HelpCategory");
					this.cbxHelp.Checked = IsPowerIncluded("Help");
					this.cbxArticleCategory.Checked  = IsPowerIncluded("ArticleCategory");
					this.cbxArticle.Checked = IsPowerIncluded("Article");
					this.cbxSystemConfig.Checked = IsPowerIncluded("SystemConfig");
					this.cbxSystemBackup.Checked = IsPowerIncluded("SystemBackup");
					this.cbxTemplate.Checked = IsPowerIncluded("Template");
					this.cbxUploadFile.Checked = IsPowerIncluded("UploadFile");
					this.cbxCache.Checked = IsPowerIncluded("Cache");
					this.cbxLink.Checked = IsPowerIncluded("Link");
					this.cbxAD.Checked=IsPowerIncluded("AD");
					this.cbxPublication.Checked = IsPowerIncluded("Publication");
					this.cbxProductReview.Checked =IsPowerIncluded("ProductReview");
					this.cbxGuestReview.Checked = IsPowerIncluded("GuestReview");
					this.cbxEmail.Checked = IsPowerIncluded("Email");
					this.cbxPoll.Checked = IsPowerIncluded("Poll");
					this.cbxVisitStat.Checked = IsPowerIncluded("VisitStat");
					this.cbxSaleStat.Checked = IsPowerIncluded("SaleStat");
					this.cbxIP.Checked = IsPowerIncluded("IP");
					this.cbxGiftApply.Checked=IsPowerIncluded("GiftApply");
					this.cbxGift.Checked =IsPowerIncluded("Gift"); 
					this.cbxCoupon.Checked =IsPowerIncluded("Coupon"); 
					this.cbxAgent.Checked =IsPowerIncluded("Agent"); 
					this.cbxBrand.Checked =IsPowerIncluded("Brand");
					this.cbxCatalogue.Checked =IsPowerIncluded("Catalogue");				
					this.cbxNewNumber.Checked =IsPowerIncluded("NewNumber"); 
					this.cbxPMProduct.Checked =IsPowerIncluded("PMProduct");
					this.cbxTGProduct.Checked =IsPowerIncluded("TGProduct");
				}
				else
				{
					// Without AdminID no admin can be loaded, so the page shows an error and sends
					// the user back to Main.aspx; the boxes stay unchecked.
					Response.Write(WebUtils.ShowMsg("获取管理员信息出错，请重新操作"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
				}
			}
		}

		/// <summary>
		/// Returns whether power is one whole entry in currentAdmin.Power by searching for it
		/// wrapped in pipes, so one name cannot match inside a longer one. With Power
		/// "|StorageAdd|Help|", "Storage" searches for "|Storage|", gets -1 and returns false,
		/// while "Help" finds "|Help|" and returns true. This needs the stored string to start and
		/// end with "|", as btnSave_Click writes it. It also needs currentAdmin to be loaded, which
		/// Page_Load does just before the calls on the first request.
		/// </summary>
		private bool IsPowerIncluded(string power)
		{
			// With no AdminID there is no loaded admin, so every power reports false.
			if(Request.QueryString["AdminID"] != null)
			{
				if(currentAdmin.Power.IndexOf("|"+power+"|")>=0)
					return true;
				else
					return false;
			}
			else
				return false;
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches the Load, save and select-all handlers during Init, which
		/// is before the Load stage and the postback events that would call them.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.cbxSelectAll.CheckedChanged += new System.EventHandler(this.cbxSelectAll_CheckedChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// The array holds a leading "|" and then one entry per box in a fixed order: the power
			// name plus "|" when the box is checked, or an empty string otherwise. Unchecked boxes
			// add nothing, so joining the entries gives a pipe-wrapped list. With only cbxStorage
			// and cbxHelp checked the result is "|Storage|Help|", and with none checked it is just
			// "|".
			string[] power = {"|",
								 this.cbxOrderAll.Checked?"OrderAll|":"",
								 this.cbxOrderManage1.Checked?"OrderManage1|":"",
								 this.cbxOrderManage2.Checked?"OrderManage2|":"",
								 this.cbxOrderManage3.Checked?"OrderManage3|":"",
								 this.cbxOrderManage4.Checked?"OrderManage4|":"",
								 this.cbxOrderManage5.Checked?"OrderManage5|":"",
								 this.cbxOrderAssign.Checked?"OrderAssign|":"",
				                 this.cbxOrderDelete.Checked?"OrderDelete|":"",
								 this.cbxOrderNumberRule.Checked?"OrderNumberRule|":"",
				                 this.cbxOrderReview.Checked?"OrderReview|":"", 
				                 this.cbxProductField.Checked?"ProductField|":"", 
								this.cbxProductCategory.Checked?"ProductCategory|":"",
				                 this.cbxProductManage.Checked?"ProductManage|":"",
				                 this.cbxProductAdd.Checked?"ProductAdd|":"", 
				                 this.cbxProductNoRule.Checked?"ProductNoRule|":"",
				                 this.cbxStorageAdd.Checked?"StorageAdd|":"",
				                 this.cbxStorage.Checked?"Storage|":"", 
                                 this.cbxStorageCheckAdd.Checked?"StorageCheckAdd|":"",
                                 this.cbxStorageCheck.Checked?"StorageCheck|":"",
				                 this.cbxManager.Checked?"Manager|":"",
				                 this.cbxMemberManage.Checked?"MemberManage|":"", 
				                 this.cbxMemberGroup.Checked?"MemberGroup|":"", 
				                 this.cbxAdvancePayment.Checked?"AdvancePayment|":"", 
				                 this.cbxCurrency.Checked?"Currency|":"",
                                 this.cbxPayment.Checked?"Payment|":"",
                                 this.cbxShipping.Checked?"Shipping|":"", 
                                 this.cbxShippingArea.Checked?"ShippingArea|":"", 
				                                 this.cbxShippingPrice.Checked?"ShippingPrice|":"",
				                 this.cbxShippingFree.Checked?"ShippingFree|":"",
				                 this.cbxBulletin.Checked?"Bulletin|":"",
				                 this.cbxHelpCategory.Checked?"HelpCategory|":"", 
				                 this.cbxHelp.Checked?"Help|":"", 
				                 this.cbxArticleCategory.Checked?"ArticleCategory|":"",
				                 this.cbxArticle.Checked?"Article|":"",
				                 this.cbxSystemConfig.Checked?"SystemConfig|":"",
				                 this.cbxSystemBackup.Checked?"SystemBackup|":"",
				                 this.cbxTemplate.Checked?"Template|":"", 
				                 this.cbxUploadFile.Checked?"UploadFile|":"", 
				                 this.cbxCache.Checked?"Cache|":"",
				                 this.cbxLink.Checked?"Link|":"",
				                 this.cbxAD.Checked?"AD|":"",
				                 this.cbxPublication.Checked?"Publication|":"", 
				                 this.cbxProductReview.Checked?"ProductReview|":"", 						       
				                 this.cbxGuestReview.Checked?"GuestReview|":"",
				                 this.cbxEmail.Checked?"Email|":"",
				                 this.cbxPoll.Checked?"Poll|":"",
				                 this.cbxVisitStat.Checked?"VisitStat|":"", 
				                 this.cbxSaleStat.Checked?"SaleStat|":"", 
				                 this.cbxIP.Checked?"IP|":"" ,
								 this.cbxGiftApply.Checked?"GiftApply|":"",
								 this.cbxGift.Checked?"Gift|":"" ,
				                 this.cbxCoupon.Checked?"Coupon|":"" ,
				                 this.cbxAgent.Checked?"Agent|":"",
								 this.cbxBrand.Checked?"Brand|":"",
								 this.cbxCatalogue.Checked?"Catalogue|":"" ,
				                 this.cbxNewNumber.Checked?"NewNumber|":"" ,
				                 this.cbxPMProduct.Checked?"PMProduct|":"" ,
				                 this.cbxTGProduct.Checked?"TGProduct|":""
			};
			string powers;
			// String.Concat joins the pieces with no separator, so the pipes come only from the
			// pieces themselves, and the array's order is the order the powers take in the stored
			// string.
			powers = String.Concat(power);
			if(Request.QueryString["AdminID"] != null)
			{
				int adminid = int.Parse(Request.QueryString["AdminID"].Trim());
				// Flag 3 marks an admin that only a user whose own admin record has Flag 3 or more
				// may edit; otherwise the message is shown and nothing is written.
				if(adminDB.GetAdminDetails(adminid).Flag==3 && adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Flag<3)
					Response.Write(WebUtils.ShowMsg("普通管理员无法修改超级管理员的权限"));
				else
				{
					// Replaces the whole stored power string, so any power left unchecked on the
					// form is removed. Afterwards the user is sent back to the manager list.
					adminDB.UpdateAdminPower(adminid,powers);
					Response.Write(WebUtils.ShowMsg("操作已成功"));
					Response.Write(WebUtils.Redirect("Manager.aspx?Action=Manage"));
				}
			}
			else
			{
				// Same missing-AdminID path as in Page_Load; nothing is saved.
				Response.Write(WebUtils.ShowMsg("获取管理员信息出错，请重新操作"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
			}
		}

		/// <summary>
		/// Copies the select-all box's new state onto each power box it lists. This changes only
		/// what the form shows, so any box the user set by hand is overwritten, and nothing is
		/// stored until btnSave_Click runs.
		/// </summary>
		private void cbxSelectAll_CheckedChanged(object sender, System.EventArgs e)
		{
			bool isChecked = this.cbxSelectAll.Checked;
			this.cbxOrderManage1.Checked=isChecked;
			this.cbxOrderManage2.Checked = isChecked;
			this.cbxOrderManage3.Checked = isChecked;
			this.cbxOrderManage4.Checked = isChecked;
			this.cbxOrderManage5.Checked = isChecked;
			this.cbxOrderAll.Checked = isChecked;
			this.cbxOrderAssign.Checked = isChecked;
			this.cbxOrderDelete.Checked = isChecked ;
			this.cbxOrderNumberRule.Checked = isChecked ;
			this.cbxOrderReview.Checked = isChecked ;
			this.cbxProductField.Checked = isChecked ;
			this.cbxProductCategory.Checked = isChecked ;
			this.cbxProductManage.Checked = isChecked ;
			this.cbxProductAdd.Checked = isChecked ;
			this.cbxStorageAdd.Checked = isChecked ;
			this.cbxProductNoRule.Checked = isChecked ;
			this.cbxStorage.Checked = isChecked;
			this.cbxStorageCheckAdd.Checked = isChecked ;
			this.cbxStorageCheck.Checked = isChecked ;
			this.cbxManager.Checked = isChecked ;
			this.cbxMemberManage.Checked = isChecked ;
			this.cbxMemberGroup.Checked = isChecked ;
			this.cbxAdvancePayment.Checked = isChecked ;
			this.cbxCurrency.Checked  = isChecked;
			this.cbxPayment.Checked = isChecked;
			this.cbxShipping.Checked = isChecked ;
			this.cbxShippingArea.Checked = isChecked ;
			this.cbxShippingPrice.Checked = isChecked ;
			this.cbxShippingFree.Checked = isChecked ;
			this.cbxBulletin.Checked = isChecked ;
			this.cbxHelpCategory.Checked = isChecked ;
			this.cbxHelp.Checked = isChecked ;
			this.cbxArticleCategory.Checked = isChecked ;
			this.cbxArticle.Checked = isChecked ;
			this.cbxSystemConfig.Checked = isChecked ;
			this.cbxSystemBackup.Checked = isChecked ;
			this.cbxTemplate.Checked = isChecked ;
			this.cbxUploadFile.Checked = isChecked ;
			this.cbxCache.Checked = isChecked ;
			this.cbxLink.Checked = isChecked ;
			this.cbxAD.Checked = isChecked;
			this.cbxPublication.Checked = isChecked ;
			this.cbxProductReview.Checked = isChecked ;
			this.cbxGuestReview.Checked = isChecked ;
			this.cbxEmail.Checked = isChecked ;
			this.cbxPoll.Checked = isChecked ;
			this.cbxVisitStat.Checked = isChecked ;
			this.cbxSaleStat.Checked = isChecked ;
			this.cbxIP.Checked = isChecked ;
			this.cbxGiftApply.Checked = isChecked;
			this.cbxGift.Checked = isChecked ;
			this.cbxCoupon.Checked = isChecked;
			this.cbxAgent.Checked = isChecked ;
			this.cbxBrand.Checked = isChecked;
			this.cbxCatalogue.Checked = isChecked ;
			this.cbxNewNumber.Checked = isChecked ;
			this.cbxPMProduct.Checked = isChecked ;
			this.cbxTGProduct.Checked = isChecked ;		
		}
	}
}
