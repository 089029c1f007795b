<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.RolePermission" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色权限</title>
<script type="text/javascript">
function selectAll(box) {
    if (box.tagName != "INPUT") box = box.getElementsByTagName("input")[0];
    var inputs = document.getElementById("permissions").getElementsByTagName("input");
    for (var i = 0; i < inputs.length; i++) {
        if (inputs[i].type == "checkbox") inputs[i].checked = box.checked;
    }
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" /></h2>
<p><a href="Role.aspx?Action=Manage">角色列表</a></p>
<p><asp:CheckBox ID="cbxSelectAll" runat="server" Text="全选" onclick="selectAll(this);" /></p>
<div id="permissions">
    <asp:CheckBox ID="cbxOrderView" runat="server" Text="OrderView" />
    <asp:CheckBox ID="cbxOrderConfirm" runat="server" Text="OrderConfirm" />
    <asp:CheckBox ID="cbxOrderCollection" runat="server" Text="OrderCollection" />
    <asp:CheckBox ID="cbxOrderDelivery" runat="server" Text="OrderDelivery" />
    <asp:CheckBox ID="cbxOrderComplete" runat="server" Text="OrderComplete" />
    <asp:CheckBox ID="cbxOrderCancel" runat="server" Text="OrderCancel" />
    <asp:CheckBox ID="cbxOrderPriceModify" runat="server" Text="OrderPriceModify" />
    <asp:CheckBox ID="cbxOrderModify" runat="server" Text="OrderModify" />
    <asp:CheckBox ID="cbxOrderDelete" runat="server" Text="OrderDelete" />
    <asp:CheckBox ID="cbxExportOrder" runat="server" Text="ExportOrder" />
    <asp:CheckBox ID="cbxOrderNumberRule" runat="server" Text="OrderNumberRule" />
    <asp:CheckBox ID="cbxTaxRate" runat="server" Text="TaxRate" />
    <asp:CheckBox ID="cbxOrderReview" runat="server" Text="OrderReview" />
    <asp:CheckBox ID="cbxGiftApply" runat="server" Text="GiftApply" />
    <asp:CheckBox ID="cbxInvoice" runat="server" Text="Invoice" />
    <asp:CheckBox ID="cbxOrderAdd" runat="server" Text="OrderAdd" />
    <asp:CheckBox ID="cbxBuyRecord" runat="server" Text="BuyRecord" />
    <asp:CheckBox ID="cbxFinanceManage" runat="server" Text="FinanceManage" />
    <asp:CheckBox ID="cbxProductCategory" runat="server" Text="ProductCategory" />
    <asp:CheckBox ID="cbxBrand" runat="server" Text="Brand" />
    <asp:CheckBox ID="cbxPdtType" runat="server" Text="PdtType" />
    <asp:CheckBox ID="cbxProductManage" runat="server" Text="ProductManage" />
    <asp:CheckBox ID="cbxProductAdd" runat="server" Text="ProductAdd" />
    <asp:CheckBox ID="cbxProductPriceModify" runat="server" Text="ProductPriceModify" />
    <asp:CheckBox ID="cbxProductAudit" runat="server" Text="ProductAudit" />
    <asp:CheckBox ID="cbxProductSale" runat="server" Text="ProductSale" />
    <asp:CheckBox ID="cbxProductSort" runat="server" Text="ProductSort" />
    <asp:CheckBox ID="cbxProductModify" runat="server" Text="ProductModify" />
    <asp:CheckBox ID="cbxProductDelete" runat="server" Text="ProductDelete" />
    <asp:CheckBox ID="cbxProductStatus" runat="server" Text="ProductStatus" />
    <asp:CheckBox ID="cbxProductBatchModify" runat="server" Text="ProductBatchModify" />
    <asp:CheckBox ID="cbxProductNoRule" runat="server" Text="ProductNoRule" />
    <asp:CheckBox ID="cbxSpec" runat="server" Text="Spec" />
    <asp:CheckBox ID="cbxPmtIcon" runat="server" Text="PmtIcon" />
    <asp:CheckBox ID="cbxTopSale" runat="server" Text="TopSale" />
    <asp:CheckBox ID="cbxExportProduct" runat="server" Text="ExportProduct" />
    <asp:CheckBox ID="cbxStorageAdd" runat="server" Text="StorageAdd" />
    <asp:CheckBox ID="cbxStorage" runat="server" Text="Storage" />
    <asp:CheckBox ID="cbxStorageCheckAdd" runat="server" Text="StorageCheckAdd" />
    <asp:CheckBox ID="cbxStorageCheck" runat="server" Text="StorageCheck" />
    <asp:CheckBox ID="cbxRole" runat="server" Text="Role" />
    <asp:CheckBox ID="cbxSupplier" runat="server" Text="Supplier" />
    <asp:CheckBox ID="cbxManager" runat="server" Text="Manager" />
    <asp:CheckBox ID="cbxMemberManage" runat="server" Text="MemberManage" />
    <asp:CheckBox ID="cbxMemberAdd" runat="server" Text="MemberAdd" />
    <asp:CheckBox ID="cbxMemberModify" runat="server" Text="MemberModify" />
    <asp:CheckBox ID="cbxMemberDelete" runat="server" Text="MemberDelete" />
    <asp:CheckBox ID="cbxMemberScore" runat="server" Text="MemberScore" />
    <asp:CheckBox ID="cbxExportMember" runat="server" Text="ExportMember" />
    <asp:CheckBox ID="cbxMemberGroup" runat="server" Text="MemberGroup" />
    <asp:CheckBox ID="cbxAdvancePayment" runat="server" Text="AdvancePayment" />
    <asp:CheckBox ID="cbxComplaint" runat="server" Text="Complaint" />
    <asp:CheckBox ID="cbxMessage" runat="server" Text="Message" />
    <asp:CheckBox ID="cbxOutStockReg" runat="server" Text="OutStockReg" />
    <asp:CheckBox ID="cbxPdtAsk" runat="server" Text="PdtAsk" />
    <asp:CheckBox ID="cbxPdtReview" runat="server" Text="PdtReview" />
    <asp:CheckBox ID="cbxGuestReview" runat="server" Text="GuestReview" />
    <asp:CheckBox ID="cbxService" runat="server" Text="Service" />
    <asp:CheckBox ID="cbxTelAsk" runat="server" Text="TelAsk" />
    <asp:CheckBox ID="cbxExportTelAsk" runat="server" Text="ExportTelAsk" />
    <asp:CheckBox ID="cbxScoreCard" runat="server" Text="ScoreCard" />
    <asp:CheckBox ID="cbxExportScoreCard" runat="server" Text="ExportScoreCard" />
    <asp:CheckBox ID="cbxScoreCardAdd" runat="server" Text="ScoreCardAdd" />
    <asp:CheckBox ID="cbxScoreCardModify" runat="server" Text="ScoreCardModify" />
    <asp:CheckBox ID="cbxScoreCardDelete" runat="server" Text="ScoreCardDelete" />
    <asp:CheckBox ID="cbxMemberCard" runat="server" Text="MemberCard" />
    <asp:CheckBox ID="cbxExportMemberCard" runat="server" Text="ExportMemberCard" />
    <asp:CheckBox ID="cbxMemberCardAdd" runat="server" Text="MemberCardAdd" />
    <asp:CheckBox ID="cbxMemberCardModify" runat="server" Text="MemberCardModify" />
    <asp:CheckBox ID="cbxMemberCardDelete" runat="server" Text="MemberCardDelete" />
    <asp:CheckBox ID="cbxCurrency" runat="server" Text="Currency" />
    <asp:CheckBox ID="cbxPayment" runat="server" Text="Payment" />
    <asp:CheckBox ID="cbxShipping" runat="server" Text="Shipping" />
    <asp:CheckBox ID="cbxShippingArea" runat="server" Text="ShippingArea" />
    <asp:CheckBox ID="cbxShippingPrice" runat="server" Text="ShippingPrice" />
    <asp:CheckBox ID="cbxShippingFree" runat="server" Text="ShippingFree" />
    <asp:CheckBox ID="cbxBulletin" runat="server" Text="Bulletin" />
    <asp:CheckBox ID="cbxHelpCategory" runat="server" Text="HelpCategory" />
    <asp:CheckBox ID="cbxHelp" runat="server" Text="Help" />
    <asp:CheckBox ID="cbxArticleCategory" runat="server" Text="ArticleCategory" />
    <asp:CheckBox ID="cbxArticle" runat="server" Text="Article" />
    <asp:CheckBox ID="cbxArticleAudit" runat="server" Text="ArticleAudit" />
    <asp:CheckBox ID="cbxArticleKeyword" runat="server" Text="ArticleKeyword" />
    <asp:CheckBox ID="cbxSystemConfig" runat="server" Text="SystemConfig" />
    <asp:CheckBox ID="cbxNavManage" runat="server" Text="NavManage" />
    <asp:CheckBox ID="cbxDataBackUp" runat="server" Text="SystemBackup" />
    <asp:CheckBox ID="cbxTemplate" runat="server" Text="Template" />
    <asp:CheckBox ID="cbxCache" runat="server" Text="Cache" />
    <asp:CheckBox ID="cbxEventLog" runat="server" Text="EventLog" />
    <asp:CheckBox ID="cbxPromotion" runat="server" Text="Promotion" />
    <asp:CheckBox ID="cbxCoupons" runat="server" Text="Coupons" />
    <asp:CheckBox ID="cbxCouponsAdd" runat="server" Text="CouponsAdd" />
    <asp:CheckBox ID="cbxCouponsModify" runat="server" Text="CouponsModify" />
    <asp:CheckBox ID="cbxCouponsDelete" runat="server" Text="CouponsDelete" />
    <asp:CheckBox ID="cbxCouponsIssue" runat="server" Text="CouponsIssue" />
    <asp:CheckBox ID="cbxCouponsExchange" runat="server" Text="CouponsExchange" />
    <asp:CheckBox ID="cbxBinding" runat="server" Text="Binding" />
    <asp:CheckBox ID="cbxLink" runat="server" Text="Link" />
    <asp:CheckBox ID="cbxAD" runat="server" Text="AD" />
    <asp:CheckBox ID="cbxGift" runat="server" Text="Gift" />
    <asp:CheckBox ID="cbxAgent" runat="server" Text="Agent" />
    <asp:CheckBox ID="cbxCatalogue" runat="server" Text="Catalogue" />
    <asp:CheckBox ID="cbxActivity" runat="server" Text="Activity" />
    <asp:CheckBox ID="cbxSubscription" runat="server" Text="Subscription" />
    <asp:CheckBox ID="cbxVideo" runat="server" Text="Video" />
    <asp:CheckBox ID="cbxPMProduct" runat="server" Text="PMProduct" />
    <asp:CheckBox ID="cbxPublication" runat="server" Text="Publication" />
    <asp:CheckBox ID="cbxEmail" runat="server" Text="Email" />
    <asp:CheckBox ID="cbxPoll" runat="server" Text="Poll" />
    <asp:CheckBox ID="cbxVisitState" runat="server" Text="VisitState" />
    <asp:CheckBox ID="cbxSaleState" runat="server" Text="SaleState" />
    <asp:CheckBox ID="cbxExportSaleState" runat="server" Text="ExportSaleState" />
    <asp:CheckBox ID="cbxSurvey" runat="server" Text="Survey" />
</div>
<p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
</form>
</body>
</html>
