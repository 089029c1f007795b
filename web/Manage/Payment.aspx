<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Payment" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Payment</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>dgPayment</td><td><asp:DataGrid ID="dgPayment" runat="server" AutoGenerateColumns="False">
  <Columns>
  </Columns>
</asp:DataGrid></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>ltrPaymentInfo</td><td><asp:Literal ID="ltrPaymentInfo" runat="server" /></td></tr>
  <tr><td>ddlInterface</td><td><asp:DropDownList ID="ddlInterface" runat="server" /></td></tr>
  <tr><td>HyperLink1</td><td><asp:HyperLink ID="HyperLink1" runat="server" Text="HyperLink1" /></td></tr>
  <tr><td>pnlKeys</td><td><asp:Panel ID="pnlKeys" runat="server">
</asp:Panel></td></tr>
  <tr><td>txtUserID</td><td><asp:TextBox ID="txtUserID" runat="server" /></td></tr>
  <tr><td>txtPrivateKey</td><td><asp:TextBox ID="txtPrivateKey" runat="server" /></td></tr>
  <tr><td>pnlParent</td><td><asp:Panel ID="pnlParent" runat="server">
</asp:Panel></td></tr>
  <tr><td>txtParentID</td><td><asp:TextBox ID="txtParentID" runat="server" /></td></tr>
  <tr><td>pnlPaypal</td><td><asp:Panel ID="pnlPaypal" runat="server">
</asp:Panel></td></tr>
  <tr><td>txtEmail</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
  <tr><td>pnlAliPaySettings</td><td><asp:Panel ID="pnlAliPaySettings" runat="server">
</asp:Panel></td></tr>
  <tr><td>ddlAliPaySetting</td><td><asp:DropDownList ID="ddlAliPaySetting" runat="server" /></td></tr>
  <tr><td>cblSupportCoins</td><td><asp:CheckBoxList ID="cblSupportCoins" runat="server" /></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
  <tr><td>ddlPayType</td><td><asp:DropDownList ID="ddlPayType" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
