/*
 * Admin page on which a user holding the Manager power views and edits the power set of another
 * administrator, chosen by the AdminID query value. On first load it reads that administrator's
 * record into currentAdmin and ticks one checkbox per power token found in the stored power
 * string. IsPowerIncluded does that lookup, so it gives correct answers only after currentAdmin
 * has been loaded. On save, btnSave_Click rebuilds the whole string from the checkboxes and writes
 * it back, so any token that has no checkbox here is dropped. The select-all box copies its own
 * state to every power checkbox.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ManagerPower 的摘要说明。
	/// </summary>
	public class ManagerPower : AdminBase
	{
		/// <summary>
		/// Each power checkbox pairs with one token name. For a power to survive a load and save
		/// cycle, the same name must be used in Page_Load, in btnSave_Click and in
		/// cbxSelectAll_CheckedChanged.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxOrderNumberRule;
		protected System.Web.UI.WebControls.CheckBox cbxOrderReview;
		protected System.Web.UI.WebControls.CheckBox cbxOrderAdd;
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
		/// <summary>
		/// Not a power itself: it is never written into the power string and only drives
		/// cbxSelectAll_CheckedChanged.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxSelectAll;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.CheckBox cbxProductCategory;

		/// <summary>
		/// Shows the edited administrator's member name followed by a fixed heading suffix.
		/// </summary>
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
		protected System.Web.UI.WebControls.CheckBox cbxOrderDelete;
		
        protected System.Web.UI.WebControls.CheckBox cbxOrderManage2;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage1;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage3;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage4;
		protected System.Web.UI.WebControls.CheckBox cbxOrderManage5;
		protected System.Web.UI.WebControls.CheckBox cbxUnion;

        /// <summary>
        /// Shared by every handler. currentAdmin starts as a blank record and is replaced only in
        /// the first-load branch, so on postbacks it does not hold the edited administrator.
        /// </summary>
        AdminDB adminDB=new AdminDB();
        AdminDetails currentAdmin=new AdminDetails();

        #region Page_Load
        /// <summary>
        /// The first step checks the signed-in user's own power string for the text Manager and
        /// ends the response if it is absent, so nothing below runs for users without that power.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
		{
            // 在此处放置用户代码以初始化页面			
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Manager")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Stops the request after the alert and redirect script are written, so neither
				// the checkboxes nor the save handler are reached.
				Response.End();
			}

			// Runs only on first load. On postbacks the checkbox states come back from the posted
			// form, and re-reading them here would overwrite the user's edits before btnSave_Click
			// reads them.
			if(this.IsPostBack==false)
			{
				if(Request.QueryString["AdminID"]!=null)
				{
  					// int.Parse throws on a value that is not numeric, so a malformed AdminID
  					// surfaces as an error and not as a message.
  					int adminID=int.Parse(Request.QueryString["AdminID"].Trim());
					// Must come before the IsPowerIncluded calls below, because they search
					// currentAdmin.Power.
					currentAdmin=adminDB.GetAdminDetails(adminID);
					
 			 		MeltaRo.Utility.MemberDB memberDB=new MeltaRo.Utility.MemberDB();
					lblAction.Text=memberDB.GetMemberNameByMemberID(adminDB.GetAdminDetails(adminID).MemberID) + " 的权限设置";
                
                    cbxOrderAll.Checked=IsPowerIncluded("OrderAll");
                    cbxOrderManage1.Checked=IsPowerIncluded("OrderManage1");
                    cbxOrderManage2.Checked=IsPowerIncluded("OrderManage2");
                    cbxOrderManage3.Checked=IsPowerIncluded("OrderManage3");
                    cbxOrderManage4.Checked=IsPowerIncluded("OrderManage4");
                    cbxOrderManage5.Checked=IsPowerIncluded("OrderManage5");
                    cbxOrderDelete.Checked=IsPowerIncluded("OrderDelete");
                    
					
					cbxOrderNumberRule.Checked=IsPowerIncluded("OrderNumberRule");
					cbxOrderReview.Checked=IsPowerIncluded("OrderReview");
                    					

					cbxProductField.Checked=IsPowerIncluded("ProductField");
					cbxProductCategory.Checked=IsPowerIncluded("ProductCategory");
					cbxProductManage.Checked=IsPowerIncluded("ProductManage");//在comPower中是否含有ProductManage
                    
                    
					cbxProductAdd.Checked=IsPowerIncluded("ProductAdd");
					cbxProductNoRule.Checked=IsPowerIncluded("ProductNoRule");

                    
					cbxStorageAdd.Checked=IsPowerIncluded("StorageAdd");
					cbxStorage.Checked=IsPowerIncluded("Storage");
					cbxStorageCheckAdd.Checked=IsPowerIncluded("StorageCheckAdd");
					cbxStorageCheck.Checked=IsPowerIncluded("StorageCheck");

                     
                   
					// This is the same token that Page_Load looks for on the current user.
					// Clearing it on one's own record removes access to this page after saving.
					cbxManager.Checked=IsPowerIncluded("Manager");

                    
					cbxMemberManage.Checked=IsPowerIncluded("MemberManage");
					cbxMemberGroup.Checked=IsPowerIncluded("MemberGroup");
					cbxAdvancePayment.Checked=IsPowerIncluded("AdvancePayment");
					
					cbxCurrency.Checked=IsPowerIncluded("Currency");
					cbxPayment.Checked=IsPowerIncluded("Payment");
					
					
					cbxShipping.Checked=IsPowerIncluded("Shipping");
					cbxShippingArea.Checked=IsPowerIncluded("ShippingArea");
					cbxShippingPrice.Checked=IsPowerIncluded("ShippingPrice");
					cbxShippingFree.Checked=IsPowerIncluded("ShippingFree");
					
					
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
					
					
					cbxGiftApply.Checked=IsPowerIncluded("GiftApply");
					cbxGift.Checked=IsPowerIncluded("Gift");
					cbxCoupon.Checked=IsPowerIncluded("Coupon");
					
					
					cbxAgent.Checked=IsPowerIncluded("Agent");
					cbxBrand.Checked=IsPowerIncluded("Brand");
					cbxCatalogue.Checked=IsPowerIncluded("Catalogue");
					
					
					cbxNewNumber.Checked=IsPowerIncluded("NewNumber");
					cbxPMProduct.Checked=IsPowerIncluded("PMProduct");
					cbxTGProduct.Checked=IsPowerIncluded("TGProduct");                    
                    					
                    // The stored token is the text "cbxOrderAdd", not "OrderAdd". btnSave_Click
                    // writes the same text, so the two must be changed together.
                    cbxOrderAdd.Checked=IsPowerIncluded("cbxOrderAdd");
                    cbxUnion.Checked=IsPowerIncluded("Union");
				}	
				else
				{
					// Reached when AdminID is missing. The checkboxes stay unticked, because
					// IsPowerIncluded also returns false without AdminID.
					Response.Write(WebUtils.ShowMsg("获取管理员信息出错，请重新操作"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
				}
			}

		}
		#endregion


		/// <summary>
		/// Returns true when the pipe-delimited token is in currentAdmin.Power. With Power
		/// "|OrderAll|HelpCategory|", "Help" looks for "|Help|" and returns false, while
		/// "HelpCategory" returns true.
		/// </summary>
		bool IsPowerIncluded(string power)
		{
			if(Request.QueryString["AdminID"]!=null)
			{
			 	// The pipes on both sides keep one token from matching inside a longer one. This
			 	// relies on the stored string starting with "|" and ending every token with "|",
			 	// which is the format btnSave_Click writes.
			 	if(currentAdmin.Power.IndexOf("|" + power + "|")>=0)
					return true;
				else
					return false;
			}
			else
				return false;
		}


		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent attaches Page_Load to Load, so it has to run before the page
			// reaches its Load stage.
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

        #region btnSave_Click
        /// <summary>
        /// Builds the new power string from the posted checkbox states and saves it for the AdminID
        /// administrator. It refuses only when a non-super administrator edits a super
        /// administrator.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
		{
			string comPower;

            // The string starts with "|" and appends "Token|" for each ticked box in a fixed
            // order. For example, ticking OrderAll and Help gives "|OrderAll|Help|", and ticking
            // nothing gives "|".
            comPower="|" + (cbxOrderAll.Checked ? "OrderAll|" : "") + (cbxOrderManage1.Checked ? "OrderManage1|" : "") + (cbxOrderManage2.Checked ? "OrderManage2|" : "") + (cbxOrderManage3.Checked ? "OrderManage3|" : "") + (cbxOrderManage4.Checked ? "OrderManage4|" : "") + (cbxOrderManage5.Checked ? "OrderManage5|" : "") + (cbxOrderDelete.Checked ? "OrderDelete|" : "") + (cbxOrderNumberRule.Checked ? "OrderNumberRule|" : "") + (cbxOrderReview.Checked ? "OrderReview|" : "") + (cbxProductField.Checked ? "ProductField|" : "") + (cbxProductCategory.Checked ? "ProductCategory|" : "") + (cbxProductManage.Checked ? "ProductManage|" : "") + (cbxProductAdd.Checked ? "ProductAdd|" : "") + (cbxProductNoRule.Checked ? "ProductNoRule|" : "") + (cbxStorageAdd.Checked ? "StorageAdd|" : "") + (cbxStorage.Checked ? "Storage|" : "") + (cbxStorageCheckAdd.Checked ? "StorageCheckAdd|" : "") + (cbxStorageCheck.Checked ? "StorageCheck|" : "") + (cbxManager.Checked ? "Manager|" : "") + (cbxMemberManage.Checked ? "MemberManage|" : "") + (cbxMemberGroup.Checked ? "MemberGroup|" : "") + (cbxAdvancePayment.Checked ? "AdvancePayment|" : "") + (cbxCurrency.Checked ? "Currency|" : "") + (cbxPayment.Checked ? "Payment|" : "") + (cbxShipping.Checked ? "Shipping|" : "") + (cbxShippingArea.Checked ? "ShippingArea|" : "") + (cbxShippingPrice.Checked ? "ShippingPrice|" : "") + (cbxShippingFree.Checked ? "ShippingFree|" : "") + (cbxBulletin.Checked ? "Bulletin|" : "") + (cbxHelpCategory.Checked ? "HelpCategory|" : "") + (cbxHelp.Checked ? "Help|" : "") + (cbxArticleCategory.Checked ? "ArticleCategory|" : "") + (cbxArticle.Checked ? "Article|" : "") + (cbxSystemConfig.Checked ? "SystemConfig|" : "") + (cbxSystemBackup.Checked ? "SystemBackup|" : "") + (cbxTemplate.Checked ? "Template|" : "") + (cbxUploadFile.Checked ? "UploadFile|" : "") + (cbxCache.Checked ? "Cache|" : "") + (cbxLink.Checked ? "Link|" : "") + (cbxAD.Checked ? "AD|" : "") + (cbxPublication.Checked ? "Publication|" : "") + (cbxProductReview.Checked ? "ProductReview|" : "") + (cbxGuestReview.Checked ? "GuestReview|" : "") + (cbxEmail.Checked ? "Email|" : "") + (cbxPoll.Checked ? "Poll|" : "") + (cbxVisitStat.Checked ? "VisitStat|" : "") + (cbxSaleStat.Checked ? "SaleStat|" : "") + (cbxIP.Checked ? "IP|" : "") + (cbxGiftApply.Checked ? "GiftApply|" : "") + (cbxGift.Checked ? "Gift|" : "") + (cbxCoupon.Checked ? "Coupon|" : "") + (cbxAgent.Checked ? "Agent|" : "") + (cbxBrand.Checked ? "Brand|" : "") + (cbxCatalogue.Checked ? "Catalogue|" : "") + (cbxNewNumber.Checked ? "NewNumber|" : "") + (cbxPMProduct.Checked ? "PMProduct|" : "") + (cbxTGProduct.Checked ? "TGProduct|" : "") + (cbxOrderAdd.Checked ? "cbxOrderAdd|" : "") + (cbxUnion.Checked ? "Union|" : "");
			
			if(Request.QueryString["AdminID"]!=null)
			{
				int adminID=int.Parse(Request.QueryString["AdminID"].Trim());
				// A flag of 3 marks a super administrator here. If the target has flag 3 and the
				// editor has flag 2, only a message is shown and nothing is saved. An editor with
				// flag 3 passes on to the update.
				if(adminDB.GetAdminDetails(adminID).Flag==3 && (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID)).Flag<3)
					Response.Write(WebUtils.ShowMsg("普通管理员无法修改超级管理员的权限"));
				else
				{
					// Replaces the whole stored power string; existing tokens are not merged in.
					adminDB.UpdateAdminPower(adminID,comPower);
					Response.Write(WebUtils.ShowMsg("操作已成功"));
					Response.Write(WebUtils.Redirect("Manager.aspx?Action=Manage"));
				}
			}
			else
			{
				Response.Write(WebUtils.ShowMsg("获取管理员信息出错，请重新操作"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
			}

		}
        #endregion

        #region cbxSelectAll_CheckedChanged
        /// <summary>
        /// Copies the select-all state to every power checkbox, the select-all box itself excluded.
        /// Nothing is saved until btnSave_Click runs.
        /// </summary>
        private void cbxSelectAll_CheckedChanged(object sender, System.EventArgs e)
		{
            bool isChecked=cbxSelectAll.Checked;
			cbxOrderManage1.Checked=isChecked;
			cbxOrderManage2.Checked=isChecked;
			cbxOrderManage3.Checked=isChecked;
			cbxOrderManage4.Checked=isChecked;
			cbxOrderManage5.Checked=isChecked;
			cbxOrderAll.Checked=isChecked;
			cbxOrderDelete.Checked=isChecked;
			
			cbxOrderNumberRule.Checked=isChecked;
			cbxOrderReview.Checked=isChecked;
			
			cbxProductField.Checked=isChecked;
			cbxProductCategory.Checked=isChecked;
			cbxProductManage.Checked=isChecked;			
			cbxProductAdd.Checked=isChecked;
			cbxProductNoRule.Checked=isChecked;
			
			cbxStorageAdd.Checked=isChecked;
			cbxStorage.Checked=isChecked;
			cbxStorageCheckAdd.Checked=isChecked;
			cbxStorageCheck.Checked=isChecked;

			cbxManager.Checked=isChecked;

			cbxMemberManage.Checked=isChecked;
			
			cbxCurrency.Checked=isChecked;
			cbxPayment.Checked=isChecked;
			
			cbxShipping.Checked=isChecked;
			cbxShippingArea.Checked=isChecked;
			cbxShippingPrice.Checked=isChecked;
			cbxShippingFree.Checked=isChecked;
			
			cbxBulletin.Checked=isChecked;
			cbxHelpCategory.Checked=isChecked;
			cbxHelp.Checked=isChecked;
			cbxArticleCategory.Checked=isChecked;
			cbxArticle.Checked=isChecked;
			
			cbxSystemConfig.Checked=isChecked;
			cbxSystemBackup.Checked=isChecked;
			cbxTemplate.Checked=isChecked;
			cbxUploadFile.Checked=isChecked;
			cbxCache.Checked=isChecked;
			
			cbxLink.Checked=isChecked;
			cbxPublication.Checked=isChecked;
			
			
			cbxProductReview.Checked=isChecked;
			cbxGuestReview.Checked=isChecked;
			
			cbxEmail.Checked=isChecked;
			cbxPoll.Checked=isChecked;
			
			cbxVisitStat.Checked=isChecked;
			cbxSaleStat.Checked=isChecked;
			
			cbxIP.Checked=isChecked;

			cbxMemberGroup.Checked=isChecked;
			cbxAdvancePayment.Checked=isChecked;
			cbxAD.Checked=isChecked;

			cbxGiftApply.Checked=isChecked;
			cbxGift.Checked=isChecked;
			cbxCoupon.Checked=isChecked;

			cbxAgent.Checked=isChecked;
			cbxBrand.Checked=isChecked;
			cbxCatalogue.Checked=isChecked;
			
			cbxNewNumber.Checked=isChecked;
			cbxPMProduct.Checked=isChecked;
			cbxTGProduct.Checked=isChecked;

			cbxOrderAdd.Checked=isChecked;
			cbxUnion.Checked=isChecked;
			
		}
        #endregion

    }
}
