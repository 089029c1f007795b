<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductAdd_Step2" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>ProductAdd_Step2</title>
</head>
<body>
<form id="form1" runat="server">
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtSubName</td><td><asp:TextBox ID="txtSubName" runat="server" /></td></tr>
  <tr><td>txtProductNo</td><td><asp:TextBox ID="txtProductNo" runat="server" /></td></tr>
  <tr><td>cbxAutoCreate</td><td><asp:CheckBox ID="cbxAutoCreate" runat="server" Text="cbxAutoCreate" /></td></tr>
  <tr><td>ddlBrand</td><td><asp:DropDownList ID="ddlBrand" runat="server" /></td></tr>
  <tr><td>ftbAfterService</td><td><FTB:FreeTextBox ID="ftbAfterService" runat="server" /></td></tr>
  <tr><td>txtUnit</td><td><asp:TextBox ID="txtUnit" runat="server" /></td></tr>
  <tr><td>txtWeight</td><td><asp:TextBox ID="txtWeight" runat="server" /></td></tr>
  <tr><td>lbProps</td><td><asp:Label ID="lbProps" runat="server" /></td></tr>
  <tr><td>lbParas</td><td><asp:Label ID="lbParas" runat="server" /></td></tr>
  <tr><td>txtMarketPrice</td><td><asp:TextBox ID="txtMarketPrice" runat="server" /></td></tr>
  <tr><td>txtMemberPrice</td><td><asp:TextBox ID="txtMemberPrice" runat="server" /></td></tr>
  <tr><td>lblStorage</td><td><asp:Label ID="lblStorage" runat="server" /></td></tr>
  <tr><td>txtStorage</td><td><asp:TextBox ID="txtStorage" runat="server" /></td></tr>
  <tr><td>txtScoreRate</td><td><asp:TextBox ID="txtScoreRate" runat="server" /></td></tr>
  <tr><td>txtScore</td><td><asp:TextBox ID="txtScore" runat="server" /></td></tr>
  <tr><td>txtUseScore</td><td><asp:TextBox ID="txtUseScore" runat="server" /></td></tr>
  <tr><td>txtMin</td><td><asp:TextBox ID="txtMin" runat="server" /></td></tr>
  <tr><td>cbxNeedAlert</td><td><asp:CheckBox ID="cbxNeedAlert" runat="server" Text="cbxNeedAlert" /></td></tr>
  <tr><td>txtMininum</td><td><asp:TextBox ID="txtMininum" runat="server" /></td></tr>
  <tr><td>cbxForSale</td><td><asp:CheckBox ID="cbxForSale" runat="server" Text="cbxForSale" /></td></tr>
  <tr><td>cbxIsCard</td><td><asp:CheckBox ID="cbxIsCard" runat="server" Text="cbxIsCard" /></td></tr>
  <tr><td>cbxCanReview</td><td><asp:CheckBox ID="cbxCanReview" runat="server" Text="cbxCanReview" /></td></tr>
  <tr><td>cbxDiscount</td><td><asp:CheckBox ID="cbxDiscount" runat="server" Text="cbxDiscount" /></td></tr>
  <tr><td>hiddenSubCategoryID</td><td><asp:HiddenField ID="hiddenSubCategoryID" runat="server" /></td></tr>
  <tr><td>rptFittings</td><td><asp:Repeater ID="rptFittings" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>ftbPackingList</td><td><FTB:FreeTextBox ID="ftbPackingList" runat="server" /></td></tr>
  <tr><td>txtKeyword</td><td><asp:TextBox ID="txtKeyword" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>txtMetaKeyword</td><td><asp:TextBox ID="txtMetaKeyword" runat="server" /></td></tr>
  <tr><td>txtMetaDescription</td><td><asp:TextBox ID="txtMetaDescription" runat="server" /></td></tr>
  <tr><td>rptRltPdts</td><td><asp:Repeater ID="rptRltPdts" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptPrePdts</td><td><asp:Repeater ID="rptPrePdts" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptPreGifts</td><td><asp:Repeater ID="rptPreGifts" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnSaveAndAdd</td><td><asp:Button ID="btnSaveAndAdd" runat="server" Text="btnSaveAndAdd" OnClick="btnSaveAndAdd_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
