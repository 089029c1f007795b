/*
 * Shows and saves the permission set of one admin role as a page of checkboxes. Page_Load checks
 * for the Role power and reads the role id from the request. On the first load it asks RoleDB for
 * the role's name and permission rows, and SetCheckEnable ticks the box for each permission name
 * it recognises. btnSave_Click goes through the permission checkboxes in a fixed order, joins the
 * trimmed Text of each ticked one with '|', and passes that string to RoleDB.AddRolePermission,
 * which reports back through ref parameters. A permission round-trips only if its checkbox Text is
 * spelled exactly like the string its switch case tests.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;
using System.Text;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 角色权限页面
    /// </summary>
    public class RolePermission : AdminBase
    {
        /// <summary>
        /// Controls are bound to the page markup by field name. For each permission checkbox, the
        /// value saved is its Text, not its field name.
        /// </summary>
        protected HtmlForm Form1;
        protected Label lblAction;
        /// <summary>
        /// cbxSelectAll is never read by btnSave_Click and never set by SetCheckEnable, so its
        /// state has no direct effect on what is saved.
        /// </summary>
        protected CheckBox cbxSelectAll;
        protected CheckBox cbxOrderView;
        protected CheckBox cbxOrderConfirm;
        protected CheckBox cbxOrderCollection;
        protected CheckBox cbxOrderDelivery;
        protected CheckBox cbxOrderComplete;
        protected CheckBox cbxOrderCancel;
        protected CheckBox cbxOrderPriceModify;
        protected CheckBox cbxOrderModify;
        protected CheckBox cbxOrderDelete;
        protected CheckBox cbxExportOrder;
        protected CheckBox cbxOrderNumberRule;
        protected CheckBox cbxTaxRate;
        protected CheckBox cbxOrderReview;
        protected CheckBox cbxGiftApply;
        protected CheckBox cbxInvoice;
        protected CheckBox cbxOrderAdd;
        protected CheckBox cbxBuyRecord;
        protected CheckBox cbxFinanceManage;
        protected CheckBox cbxProductCategory;
        protected CheckBox cbxBrand;
        protected CheckBox cbxPdtType;
        protected CheckBox cbxProductManage;
        protected CheckBox cbxProductAdd;
        protected CheckBox cbxProductPriceModify;
        protected CheckBox cbxProductAudit;
        protected CheckBox cbxProductSale;
        protected CheckBox cbxProductSort;
        protected CheckBox cbxProductModify;
        protected CheckBox cbxProductDelete;
        protected CheckBox cbxProductStatus;
        protected CheckBox cbxProductBatchModify;
        protected CheckBox cbxProductNoRule;
        protected CheckBox cbxSpec;
        protected CheckBox cbxPmtIcon;
        protected CheckBox cbxTopSale;
        protected CheckBox cbxExportProduct;
        protected CheckBox cbxStorageAdd;
        protected CheckBox cbxStorage;
        protected CheckBox cbxStorageCheckAdd;
        protected CheckBox cbxStorageCheck;
        protected CheckBox cbxRole;
        protected CheckBox cbxSupplier;
        protected CheckBox cbxManager;
        protected CheckBox cbxMemberManage;
        protected CheckBox cbxMemberAdd;
        protected CheckBox cbxMemberModify;
        protected CheckBox cbxMemberDelete;
        protected CheckBox cbxMemberScore;
        protected CheckBox cbxExportMember;
        protected CheckBox cbxMemberGroup;
        protected CheckBox cbxAdvancePayment;
        protected CheckBox cbxComplaint;
        protected CheckBox cbxMessage;
        protected CheckBox cbxOutStockReg;
        protected CheckBox cbxPdtAsk;
        protected CheckBox cbxPdtReview;
        protected CheckBox cbxGuestReview;
        protected CheckBox cbxService;
        protected CheckBox cbxTelAsk;
        protected CheckBox cbxExportTelAsk;
        protected CheckBox cbxScoreCard;
        protected CheckBox cbxExportScoreCard;
        protected CheckBox cbxScoreCardAdd;
        protected CheckBox cbxScoreCardModify;
        protected CheckBox cbxScoreCardDelete;
        protected CheckBox cbxMemberCard;
        protected CheckBox cbxExportMemberCard;
        protected CheckBox cbxMemberCardAdd;
        protected CheckBox cbxMemberCardModify;
        protected CheckBox cbxMemberCardDelete;
        protected CheckBox cbxCurrency;
        protected CheckBox cbxPayment;
        protected CheckBox cbxShipping;
        protected CheckBox cbxShippingArea;
        protected CheckBox cbxShippingPrice;
        protected CheckBox cbxShippingFree;
        protected CheckBox cbxBulletin;
        protected CheckBox cbxHelpCategory;
        protected CheckBox cbxHelp;
        protected CheckBox cbxArticleCategory;
        protected CheckBox cbxArticle;
        protected CheckBox cbxArticleAudit;
        protected CheckBox cbxArticleKeyword;
        protected CheckBox cbxSystemConfig;
        protected CheckBox cbxNavManage;
        protected CheckBox cbxDataBackUp;
        protected CheckBox cbxTemplate;
        protected CheckBox cbxCache;
        protected CheckBox cbxEventLog;
        protected CheckBox cbxPromotion;
        protected CheckBox cbxCoupons;
        protected CheckBox cbxCouponsAdd;
        protected CheckBox cbxCouponsModify;
        protected CheckBox cbxCouponsDelete;
        protected CheckBox cbxCouponsIssue;
        protected CheckBox cbxCouponsExchange;
        protected CheckBox cbxBinding;
        protected CheckBox cbxLink;
        protected CheckBox cbxAD;
        protected CheckBox cbxGift;
        protected CheckBox cbxAgent;
        protected CheckBox cbxCatalogue;
        protected CheckBox cbxActivity;
        protected CheckBox cbxSubscription;
        protected CheckBox cbxVideo;
        protected CheckBox cbxPMProduct;
        protected CheckBox cbxPublication;
        protected CheckBox cbxEmail;
        protected CheckBox cbxPoll;
        protected CheckBox cbxVisitState;
        protected CheckBox cbxSaleState;
        protected CheckBox cbxExportSaleState;
        protected CheckBox cbxSurvey;
        protected Button btnSave;

        /// <summary>
        /// 角色ID
        /// </summary>
        public int roleID = -1;
        /// <summary>
        /// Page_Load runs before btnSave_Click in the page lifecycle, so the power check and the
        /// roleID read both happen ahead of any save.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The power check comes before the role id is read or any role data is loaded.
            CheckPower(CurrentAdmin.Powers.Role);
            // The id is read on every request, postbacks included, so btnSave_Click saves against
            // the roleid in the current request. The -1 passed as the default is the "no role"
            // marker tested below.
            roleID = Utils.ReqIntParams("roleid", -1);
            // Checkbox states survive postbacks on their own, so they are filled from the database
            // only on the first load. Refilling on a postback would re-tick stored permissions
            // that the user had just cleared, before btnSave_Click reads them.
            if (!IsPostBack)
            {
                // Equals with an int argument behaves like roleID == -1 here.
                if (!roleID.Equals(-1))
                {
                    string roleName = string.Empty;
                    // roleName is set before the call because C# requires a ref argument to be
                    // assigned. The call fills it along with the returned table, whose Permission
                    // column drives SetCheckEnable.
                    DataTable dt = RoleDB.GetRolePermission(roleID, ref roleName);
                    lblAction.Text = roleName + " 的权限设置";
                    // The label is set first and the boxes second. SetCheckEnable only turns boxes
                    // on, so permissions the role lacks depend on the boxes starting unticked.
                    SetCheckEnable(dt);
                }
                else
                {
                    // Response.Write only adds the message script and the redirect to Main.aspx to
                    // the output; it does not end the request by itself.
                    Response.Write(Utils.ShowMsg("获取管理员信息出错，请重新操作"));
                    Response.Write(Utils.Redirect("Main.aspx"));
                }
            }
        }

        /// <summary>
        /// 设置已选中的checkbox
        /// </summary>
        protected void SetCheckEnable(DataTable dtPower)
        {
            #region 设置已选中的复选框状态
            // Every row is examined in turn. A table with no rows leaves every box as it was, and
            // since this method only ever assigns true, it never clears a box.
            for (int i = 0; i < dtPower.Rows.Count; i++)
            {
                // The table must have a Permission column, because indexing a DataRow by a missing
                // column name throws. The value goes through Utils.Parse with an empty-string
                // default, and an empty or unknown name matches no case, so that row is skipped
                // silently.
                string Permission = Utils.Parse(dtPower.Rows[i]["Permission"], "");
                // String switch matching is exact and case-sensitive. For example, a row holding
                // "Cache" ticks cbxCache, while "cache" or " Cache" ticks nothing. The compiler
                // rejects repeated case labels, so a name can tick only one box, and a name that
                // appears in several rows just sets the same box to true again.
                switch (Permission)
                {
                    // A new permission needs three parts to round-trip: a checkbox field, a case
                    // here naming its stored string, and an append in btnSave_Click. Without the
                    // case, the box stays unticked on reload; without the append, the permission
                    // is dropped on every save.
                    case "SystemConfig":
                        cbxSystemConfig.Checked = true;
                        break;
                    case "NavManage":
                        cbxNavManage.Checked = true;
                        break;
                    // The string tested here is SystemBackup, although the field is cbxDataBackUp.
                    // Only the string takes part in the match, so the checkbox Text must carry
                    // this spelling for a saved grant to come back ticked.
                    case "SystemBackup":
                        cbxDataBackUp.Checked = true;
                        break;
                    case "Template":
                        cbxTemplate.Checked = true;
                        break;
                    case "Cache":
                        cbxCache.Checked = true;
                        break;
                    case "EventLog":
                        cbxEventLog.Checked = true;
                        break;
                    //商品管理-------
                    case "ProductCategory":
                        // The position of a case inside the switch has no effect on the result,
                        // because each label is a distinct string. The grouping by area is only
                        // for reading.
                        cbxProductCategory.Checked = true;
                        break;
                    case "Brand":
                        cbxBrand.Checked = true;
                        break;
                    case "PdtType":
                        cbxPdtType.Checked = true;
                        break;
                    case "ProductManage":
                        cbxProductManage.Checked = true;
                        break;
                    case "ProductAdd":
                        cbxProductAdd.Checked = true;
                        break;
                    case "ProductNoRule":
                        cbxProductNoRule.Checked = true;
                        break;
                    case "Spec":
                        cbxSpec.Checked = true;
                        break;
                    case "PmtIcon":
                        cbxPmtIcon.Checked = true;
                        break;
                    case "TopSale":
                        cbxTopSale.Checked = true;
                        break;
                    case "ExportProduct":
                        cbxExportProduct.Checked = true;
                        break;
                    // Price changes, audit, sale, sort, modify, delete, status and batch modify
                    // are each their own name, so a role can hold any one of them without the
                    // others and without ProductManage.
                    case "ProductPriceModify":
                        cbxProductPriceModify.Checked = true;
                        break;
                    case "ProductAudit":
                        cbxProductAudit.Checked = true;
                        break;
                    case "ProductSale":
                        cbxProductSale.Checked = true;
                        break;
                    case "ProductSort":
                        cbxProductSort.Checked = true;
                        break;
                    case "ProductModify":
                        cbxProductModify.Checked = true;
                        break;
                    case "ProductDelete":
                        cbxProductDelete.Checked = true;
                        break;
                    case "ProductStatus":
                        cbxProductStatus.Checked = true;
                        break;
                    case "ProductBatchModify":
                        cbxProductBatchModify.Checked = true;
                        break;
                    // btnSave_Click appends order permissions in a slightly different sequence
                    // than this switch lists them. That difference is harmless, because loading
                    // looks up each stored name on its own rather than by position.
                    case "OrderView":
                        cbxOrderView.Checked = true;
                        break;
                    case "OrderConfirm":
                        cbxOrderConfirm.Checked = true;
                        break;
                    case "OrderCollection":
                        cbxOrderCollection.Checked = true;
                        break;
                    case "OrderDelivery":
                        cbxOrderDelivery.Checked = true;
                        break;
                    case "OrderComplete":
                        cbxOrderComplete.Checked = true;
                        break;
                    case "OrderCancel":
                        cbxOrderCancel.Checked = true;
                        break;
                    case "OrderPriceModify":
                        cbxOrderPriceModify.Checked = true;
                        break;
                    case "OrderDelete":
                        cbxOrderDelete.Checked = true;
                        break;
                    case "OrderNumberRule":
                        cbxOrderNumberRule.Checked = true;
                        break;
                    case "OrderReview":
                        cbxOrderReview.Checked = true;
                        break;
                    case "OrderAdd":
                        cbxOrderAdd.Checked = true;
                        break;
                    case "TaxRate":
                        cbxTaxRate.Checked = true;
                        break;
                    case "GiftApply":
                        cbxGiftApply.Checked = true;
                        break;
                    case "ExportOrder":
                        cbxExportOrder.Checked = true;
                        break;
                    case "Invoice":
                        cbxInvoice.Checked = true;
                        break;
                    case "FinanceManage":
                        cbxFinanceManage.Checked = true;
                        break;
                    case "BuyRecord":
                        cbxBuyRecord.Checked = true;
                        break;
                    case "OrderModify":
                        cbxOrderModify.Checked = true;
                        break;
                    #region 库存管理
                    // A #region groups lines for the editor only. Role, supplier, manager and
                    // member group cases inside this region behave exactly like cases outside it.
                    case "StorageAdd":
                        cbxStorageAdd.Checked = true;
                        break;
                    case "Storage":
                        cbxStorage.Checked = true;
                        break;
                    case "StorageCheckAdd":
                        cbxStorageCheckAdd.Checked = true;
                        break;
                    case "StorageCheck":
                        cbxStorageCheck.Checked = true;
                        break;
                    case "Role":
                        cbxRole.Checked = true;
                        break;
                    case "Supplier":
                        cbxSupplier.Checked = true;
                        break;
                    case "Manager":
                        cbxManager.Checked = true;
                        break;
                    // MemberManage is matched here, while MemberAdd, MemberModify and MemberDelete
                    // sit further down in the card region. Each name still ticks only its own box.
                    case "MemberManage":
                        cbxMemberManage.Checked = true;
                        break;
                    case "MemberGroup":
                        cbxMemberGroup.Checked = true;
                        break;
                    case "AdvancePayment":
                        cbxAdvancePayment.Checked = true;
                        break;
                    case "Message":
                        cbxMessage.Checked = true;
                        break;
                    case "OutStockReg":
                        cbxOutStockReg.Checked = true;
                        break;
                    #endregion
                    case "PdtAsk":
                        cbxPdtAsk.Checked = true;
                        break;
                    case "PdtReview":
                        cbxPdtReview.Checked = true;
                        break;
                    case "Service":
                        cbxService.Checked = true;
                        break;
                    case "Complaint":
                        cbxComplaint.Checked = true;
                        break;
                    case "GuestReview":
                        cbxGuestReview.Checked = true;
                        break;
                    case "MemberScore":
                        cbxMemberScore.Checked = true;
                        break;
                    // Export permissions are stored under their own names and tick only their own
                    // box. For example, holding ExportMember does not tick cbxMemberManage.
                    case "ExportMember":
                        cbxExportMember.Checked = true;
                        break;
                    #region 电话征询
                    // ExportTelAsk and TelAsk are separate strings, so granting the export does
                    // not tick the view box, and granting the view does not tick the export box.
                    case "ExportTelAsk":
                        cbxExportTelAsk.Checked = true;
                        break;
                    case "TelAsk":
                        cbxTelAsk.Checked = true;
                        break;
                    #endregion
                    #region 充值卡管理
                    // ScoreCard and MemberCard are distinct from their Add, Modify, Delete and
                    // Export variants, which have their own cases below, so each action is loaded
                    // independently.
                    case "ScoreCard":
                        cbxScoreCard.Checked = true;
                        break;
                    case "MemberCard":
                        cbxMemberCard.Checked = true;
                        break;
                    case "MemberAdd":
                        cbxMemberAdd.Checked = true;
                        break;

                    case "MemberModify":
                        cbxMemberModify.Checked = true;
                        break;
                    case "MemberDelete":
                        cbxMemberDelete.Checked = true;
                        break;
                    case "ExportScoreCard":
                        cbxExportScoreCard.Checked = true;
                        break;
                    case "ScoreCardAdd":
                        cbxScoreCardAdd.Checked = true;
                        break;
                    case "ScoreCardModify":
                        cbxScoreCardModify.Checked = true;
                        break;
                    case "ScoreCardDelete":
                        cbxScoreCardDelete.Checked = true;
                        break;
                    case "ExportMemberCard":
                        cbxExportMemberCard.Checked = true;
                        break;
                    case "MemberCardAdd":
                        cbxMemberCardAdd.Checked = true;
                        break;
                    case "MemberCardModify":
                        cbxMemberCardModify.Checked = true;
                        break;
                    case "MemberCardDelete":
                        cbxMemberCardDelete.Checked = true;
                        break;
                    #endregion
                    // Currency, shipping and payment names follow. Each ShippingArea,
                    // ShippingPrice and ShippingFree grant is independent of the plain Shipping
                    // grant.
                    case "Currency":
                        cbxCurrency.Checked = true;
                        break;
                    case "Shipping":
                        cbxShipping.Checked = true;
                        break;
                    case "ShippingArea":
                        cbxShippingArea.Checked = true;
                        break;
                    case "ShippingPrice":
                        cbxShippingPrice.Checked = true;
                        break;
                    case "ShippingFree":
                        cbxShippingFree.Checked = true;
                        break;
                    case "Payment":
                        cbxPayment.Checked = true;
                        break;
                    case "Bulletin":
                        cbxBulletin.Checked = true;
                        break;
                    case "HelpCategory":
                        cbxHelpCategory.Checked = true;
                        break;
                    case "Help":
                        cbxHelp.Checked = true;
                        break;
                    case "ArticleCategory":
                        cbxArticleCategory.Checked = true;
                        break;
                    case "Article":
                        cbxArticle.Checked = true;
                        break;
                    case "ArticleAudit":
                        cbxArticleAudit.Checked = true;
                        break;
                    case "ArticleKeyword":
                        cbxArticleKeyword.Checked = true;
                        break;
                    #region 电子商务
                    case "Catalogue":
                        cbxCatalogue.Checked = true;
                        break;
                    case "Activity":
                        cbxActivity.Checked = true;
                        break;
                    case "Subscription":
                        cbxSubscription.Checked = true;
                        break;
                    case "Video":
                        cbxVideo.Checked = true;
                        break;
                    #endregion
                    // Coupons and its Add, Modify, Delete, Issue and Exchange actions are spread
                    // over this part of the switch. Their order has no effect, since matching is
                    // by exact name.
                    case "Promotion":
                        cbxPromotion.Checked = true;
                        break;
                    case "Coupons":
                        cbxCoupons.Checked = true;
                        break;
                    case "Binding":
                        cbxBinding.Checked = true;
                        break;
                    case "Link":
                        cbxLink.Checked = true;
                        break;
                    case "AD":
                        cbxAD.Checked = true;
                        break;
                    case "Gift":
                        cbxGift.Checked = true;
                        break;
                    case "Agent":
                        cbxAgent.Checked = true;
                        break;
                    case "Email":
                        cbxEmail.Checked = true;
                        break;
                    case "PMProduct":
                        cbxPMProduct.Checked = true;
                        break;
                    case "Publication":
                        cbxPublication.Checked = true;
                        break;
                    case "CouponsAdd":
                        cbxCouponsAdd.Checked = true;
                        break;
                    case "CouponsModify":
                        cbxCouponsModify.Checked = true;
                        break;
                    case "CouponsDelete":
                        cbxCouponsDelete.Checked = true;
                        break;
                    case "CouponsIssue":
                        cbxCouponsIssue.Checked = true;
                        break;
                    case "CouponsExchange":
                        cbxCouponsExchange.Checked = true;
                        break;
                    #region 网上调查
                    // Poll, VisitState, SaleState, ExportSaleState and Survey close the switch. A
                    // stored name beyond all these labels falls through with no default branch and
                    // changes nothing.
                    case "Poll":
                        cbxPoll.Checked = true;
                        break;
                    case "VisitState":
                        cbxVisitState.Checked = true;
                        break;
                    case "SaleState":
                        cbxSaleState.Checked = true;
                        break;
                    case "Survey":
                        cbxSurvey.Checked = true;
                        break;
                    case "ExportSaleState":
                        cbxExportSaleState.Checked = true;
                        break;
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// 保存角色权限
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            #region 构造权限字符串
            // Each ticked box appends '|' and then its trimmed Text, so the builder always starts
            // with a separator whenever anything is ticked. That leading separator is removed
            // before saving.
            StringBuilder Sb = new StringBuilder();
            // Checked reflects what the user submitted on this postback, because the boxes were
            // filled only on the first load. Example: with only cbxSystemConfig and cbxCache
            // ticked, and Texts "SystemConfig" and "Cache", the builder holds
            // "|SystemConfig|Cache".
            if (cbxSystemConfig.Checked)
                Sb.Append("|" + cbxSystemConfig.Text.Trim());
            if (cbxNavManage.Checked)
                Sb.Append("|" + cbxNavManage.Text.Trim());
            if (cbxDataBackUp.Checked)
                Sb.Append("|" + cbxDataBackUp.Text.Trim());
            if (cbxTemplate.Checked)
                Sb.Append("|" + cbxTemplate.Text.Trim());
            if (cbxCache.Checked)
                Sb.Append("|" + cbxCache.Text.Trim());
            if (cbxEventLog.Checked)
                Sb.Append("|" + cbxEventLog.Text.Trim());
            // The order of these appends fixes the order of names in the saved string but carries
            // no meaning on load, where each name is matched on its own.
            if (cbxProductCategory.Checked)
                Sb.Append("|" + cbxProductCategory.Text.Trim());
            if (cbxBrand.Checked)
                Sb.Append("|" + cbxBrand.Text.Trim());
            if (cbxPdtType.Checked)
                Sb.Append("|" + cbxPdtType.Text.Trim());
            if (cbxProductManage.Checked)
                Sb.Append("|" + cbxProductManage.Text.Trim());
            if (cbxProductAdd.Checked)
                Sb.Append("|" + cbxProductAdd.Text.Trim());
            if (cbxProductNoRule.Checked)
                Sb.Append("|" + cbxProductNoRule.Text.Trim());
            if (cbxSpec.Checked)
                Sb.Append("|" + cbxSpec.Text.Trim());
            if (cbxPmtIcon.Checked)
                Sb.Append("|" + cbxPmtIcon.Text.Trim());
            if (cbxTopSale.Checked)
                Sb.Append("|" + cbxTopSale.Text.Trim());
            if (cbxExportProduct.Checked)
                Sb.Append("|" + cbxExportProduct.Text.Trim());
            if (cbxProductPriceModify.Checked)
                Sb.Append("|" + cbxProductPriceModify.Text.Trim());
            if (cbxProductAudit.Checked)
                Sb.Append("|" + cbxProductAudit.Text.Trim());
            if (cbxProductSale.Checked)
                Sb.Append("|" + cbxProductSale.Text.Trim());
            if (cbxProductSort.Checked)
                Sb.Append("|" + cbxProductSort.Text.Trim());
            if (cbxProductModify.Checked)
                Sb.Append("|" + cbxProductModify.Text.Trim());
            if (cbxProductDelete.Checked)
                Sb.Append("|" + cbxProductDelete.Text.Trim());
            if (cbxProductStatus.Checked)
                Sb.Append("|" + cbxProductStatus.Text.Trim());
            if (cbxProductBatchModify.Checked)
                Sb.Append("|" + cbxProductBatchModify.Text.Trim());
            // Trim removes surrounding whitespace from the Text, so padding in a label does not
            // reach storage. A Text that trims to empty still adds a separator, which leaves an
            // empty entry in the middle, such as "SystemConfig||Cache".
            if (cbxOrderView.Checked)
                Sb.Append("|" + cbxOrderView.Text.Trim());
            if (cbxOrderConfirm.Checked)
                Sb.Append("|" + cbxOrderConfirm.Text.Trim());
            if (cbxOrderCollection.Checked)
                Sb.Append("|" + cbxOrderCollection.Text.Trim());
            if (cbxOrderDelivery.Checked)
                Sb.Append("|" + cbxOrderDelivery.Text.Trim());
            if (cbxOrderComplete.Checked)
                Sb.Append("|" + cbxOrderComplete.Text.Trim());
            if (cbxOrderCancel.Checked)
                Sb.Append("|" + cbxOrderCancel.Text.Trim());
            if (cbxOrderPriceModify.Checked)
                Sb.Append("|" + cbxOrderPriceModify.Text.Trim());
            if (cbxOrderDelete.Checked)
                Sb.Append("|" + cbxOrderDelete.Text.Trim());
            if (cbxExportOrder.Checked)
                Sb.Append("|" + cbxExportOrder.Text.Trim());
            if (cbxOrderNumberRule.Checked)
                Sb.Append("|" + cbxOrderNumberRule.Text.Trim());
            if (cbxTaxRate.Checked)
                Sb.Append("|" + cbxTaxRate.Text.Trim());
            if (cbxOrderReview.Checked)
                Sb.Append("|" + cbxOrderReview.Text.Trim());
            if (cbxGiftApply.Checked)
                Sb.Append("|" + cbxGiftApply.Text.Trim());
            if (cbxInvoice.Checked)
                Sb.Append("|" + cbxInvoice.Text.Trim());
            if (cbxOrderAdd.Checked)
                Sb.Append("|" + cbxOrderAdd.Text.Trim());
            if (cbxBuyRecord.Checked)
                Sb.Append("|" + cbxBuyRecord.Text.Trim());
            if (cbxFinanceManage.Checked)
                Sb.Append("|" + cbxFinanceManage.Text.Trim());
            if (cbxOrderModify.Checked)
                Sb.Append("|" + cbxOrderModify.Text.Trim());
            #region 库存管理
            // The storage region also appends role, manager and member entries. The region only
            // groups lines and does not change which boxes are saved.
            if (cbxStorageAdd.Checked)
                Sb.Append("|" + cbxStorageAdd.Text.Trim());
            if (cbxStorage.Checked)
                Sb.Append("|" + cbxStorage.Text.Trim());
            if (cbxStorageCheckAdd.Checked)
                Sb.Append("|" + cbxStorageCheckAdd.Text.Trim());
            if (cbxStorageCheck.Checked)
                Sb.Append("|" + cbxStorageCheck.Text.Trim());
            if (cbxRole.Checked)
                Sb.Append("|" + cbxRole.Text.Trim());
            if (cbxManager.Checked)
                Sb.Append("|" + cbxManager.Text.Trim());
            if (cbxMemberManage.Checked)
                Sb.Append("|" + cbxMemberManage.Text.Trim());
            if (cbxMemberScore.Checked)
                Sb.Append("|" + cbxMemberScore.Text.Trim());
            if (cbxExportMember.Checked)
                Sb.Append("|" + cbxExportMember.Text.Trim());
            if (cbxMemberGroup.Checked)
                Sb.Append("|" + cbxMemberGroup.Text.Trim());
            if (cbxAdvancePayment.Checked)
                Sb.Append("|" + cbxAdvancePayment.Text.Trim());
            if (cbxComplaint.Checked)
                Sb.Append("|" + cbxComplaint.Text.Trim());
            if (cbxMessage.Checked)
                Sb.Append("|" + cbxMessage.Text.Trim());
            if (cbxOutStockReg.Checked)
                Sb.Append("|" + cbxOutStockReg.Text.Trim());
            #endregion
            if (cbxPdtAsk.Checked)
                Sb.Append("|" + cbxPdtAsk.Text.Trim());
            if (cbxPdtReview.Checked)
                Sb.Append("|" + cbxPdtReview.Text.Trim());
            if (cbxService.Checked)
                Sb.Append("|" + cbxService.Text.Trim());
            #region 电话征询
            // The view and export telephone permissions are appended separately, matching the two
            // separate cases in SetCheckEnable.
            if (cbxTelAsk.Checked)
                Sb.Append("|" + cbxTelAsk.Text.Trim());
            if (cbxExportTelAsk.Checked)
                Sb.Append("|" + cbxExportTelAsk.Text.Trim());
            #endregion
            if (cbxGuestReview.Checked)
                Sb.Append("|" + cbxGuestReview.Text.Trim());
            // Supplier is appended here, away from its neighbours in the switch, with the same
            // effect as anywhere else in the sequence.
            if (cbxSupplier.Checked)
                Sb.Append("|" + cbxSupplier.Text.Trim());


            #region 充值卡管理
            // Card permissions and the member add, modify and delete actions are appended one by
            // one, so the saved string holds only the actions the user actually ticked.
            if (cbxScoreCard.Checked)
                Sb.Append("|" + cbxScoreCard.Text.Trim());

            if (cbxMemberCard.Checked)
                Sb.Append("|" + cbxMemberCard.Text.Trim());
            if (cbxMemberAdd.Checked)
                Sb.Append("|" + cbxMemberAdd.Text.Trim());
            if (cbxMemberModify.Checked)
                Sb.Append("|" + cbxMemberModify.Text.Trim());
            if (cbxMemberDelete.Checked)
                Sb.Append("|" + cbxMemberDelete.Text.Trim());
            if (cbxExportScoreCard.Checked)
                Sb.Append("|" + cbxExportScoreCard.Text.Trim());
            if (cbxScoreCardAdd.Checked)
                Sb.Append("|" + cbxScoreCardAdd.Text.Trim());
            if (cbxScoreCardModify.Checked)
                Sb.Append("|" + cbxScoreCardModify.Text.Trim());
            if (cbxScoreCardDelete.Checked)
                Sb.Append("|" + cbxScoreCardDelete.Text.Trim());
            if (cbxExportMemberCard.Checked)
                Sb.Append("|" + cbxExportMemberCard.Text.Trim());
            if (cbxMemberCardAdd.Checked)
                Sb.Append("|" + cbxMemberCardAdd.Text.Trim());
            if (cbxMemberCardModify.Checked)
                Sb.Append("|" + cbxMemberCardModify.Text.Trim());
            if (cbxMemberCardDelete.Checked)
                Sb.Append("|" + cbxMemberCardDelete.Text.Trim());
            #endregion
            // Currency, payment and shipping entries follow the same pattern of an optional '|'
            // plus the trimmed Text.
            if (cbxCurrency.Checked)
                Sb.Append("|" + cbxCurrency.Text.Trim());
            if (cbxPayment.Checked)
                Sb.Append("|" + cbxPayment.Text.Trim());
            if (cbxShipping.Checked)
                Sb.Append("|" + cbxShipping.Text.Trim());
            if (cbxShippingArea.Checked)
                Sb.Append("|" + cbxShippingArea.Text.Trim());
            if (cbxShippingPrice.Checked)
                Sb.Append("|" + cbxShippingPrice.Text.Trim());
            if (cbxShippingFree.Checked)
                Sb.Append("|" + cbxShippingFree.Text.Trim());
            if (cbxBulletin.Checked)
                Sb.Append("|" + cbxBulletin.Text.Trim());
            if (cbxHelpCategory.Checked)
                Sb.Append("|" + cbxHelpCategory.Text.Trim());
            if (cbxHelp.Checked)
                Sb.Append("|" + cbxHelp.Text.Trim());
            if (cbxArticleCategory.Checked)
                Sb.Append("|" + cbxArticleCategory.Text.Trim());
            if (cbxArticle.Checked)
                Sb.Append("|" + cbxArticle.Text.Trim());
            if (cbxArticleAudit.Checked)
                Sb.Append("|" + cbxArticleAudit.Text.Trim());
            if (cbxArticleKeyword.Checked)
                Sb.Append("|" + cbxArticleKeyword.Text.Trim());
            if (cbxPromotion.Checked)
                Sb.Append("|" + cbxPromotion.Text.Trim());
            if (cbxCoupons.Checked)
                Sb.Append("|" + cbxCoupons.Text.Trim());
            if (cbxBinding.Checked)
                Sb.Append("|" + cbxBinding.Text.Trim());
            if (cbxLink.Checked)
                Sb.Append("|" + cbxLink.Text.Trim());
            if (cbxAD.Checked)
                Sb.Append("|" + cbxAD.Text.Trim());
            if (cbxGift.Checked)
                Sb.Append("|" + cbxGift.Text.Trim());
            if (cbxAgent.Checked)
                Sb.Append("|" + cbxAgent.Text.Trim());
            #region 电子商务
            // A #region groups lines for the editor only and does not change which boxes are
            // saved.
            if (cbxCatalogue.Checked)
                Sb.Append("|" + cbxCatalogue.Text.Trim());
            if (cbxActivity.Checked)
                Sb.Append("|" + cbxActivity.Text.Trim());
            if (cbxSubscription.Checked)
                Sb.Append("|" + cbxSubscription.Text.Trim());
            if (cbxVideo.Checked)
                Sb.Append("|" + cbxVideo.Text.Trim());
            #endregion
            if (cbxEmail.Checked)
                Sb.Append("|" + cbxEmail.Text.Trim());
            if (cbxPMProduct.Checked)
                Sb.Append("|" + cbxPMProduct.Text.Trim());
            if (cbxPublication.Checked)
                Sb.Append("|" + cbxPublication.Text.Trim());
            // The coupon actions are appended after the plain Coupons entry, but a role can be
            // saved with any of them ticked without Coupons itself.
            if (cbxCouponsAdd.Checked)
                Sb.Append("|" + cbxCouponsAdd.Text.Trim());
            if (cbxCouponsModify.Checked)
                Sb.Append("|" + cbxCouponsModify.Text.Trim());
            if (cbxCouponsDelete.Checked)
                Sb.Append("|" + cbxCouponsDelete.Text.Trim());
            if (cbxCouponsIssue.Checked)
                Sb.Append("|" + cbxCouponsIssue.Text.Trim());
            if (cbxCouponsExchange.Checked)
                Sb.Append("|" + cbxCouponsExchange.Text.Trim());
            #region 网上调查
            // The survey entries come last, so when they are ticked their names end the saved
            // string.
            if (cbxPoll.Checked)
                Sb.Append("|" + cbxPoll.Text.Trim());
            if (cbxVisitState.Checked)
                Sb.Append("|" + cbxVisitState.Text.Trim());
            if (cbxSaleState.Checked)
                Sb.Append("|" + cbxSaleState.Text.Trim());
            if (cbxExportSaleState.Checked)
                Sb.Append("|" + cbxExportSaleState.Text.Trim());
            if (cbxSurvey.Checked)
                Sb.Append("|" + cbxSurvey.Text.Trim());
            #endregion
            #endregion

            // result and msg receive values back from AddRolePermission. They are initialised
            // because C# requires ref arguments to be assigned before the call.
            int result = 0;
            string msg = string.Empty;
            // TrimStart removes every leading '|', not just one. "|SystemConfig|Cache" becomes
            // "SystemConfig|Cache", and with nothing ticked the empty builder gives an empty
            // string. The role id from this request and the current admin's RealName are sent
            // along with it.
            RoleDB.AddRolePermission(roleID, CurrentAdmin.RealName, Sb.ToString().TrimStart('|'), ref result, ref msg);
            // A result of 0 is treated as success. Any other code shows whatever msg came back
            // through the ref parameter.
            if (result.Equals(0))
            {
                Utils.ShowMsg2(this.Page, "操作成功");
            }
            else
            {
                Utils.ShowMsg2(this.Page, msg);
            }
        }
    }


}
