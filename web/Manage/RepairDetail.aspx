<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.RepairDetail" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>RepairDetail</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lbOrderNo</td><td><asp:Label ID="lbOrderNo" runat="server" /></td></tr>
  <tr><td>lbProductNo</td><td><asp:Label ID="lbProductNo" runat="server" /></td></tr>
  <tr><td>lbProductName</td><td><asp:Label ID="lbProductName" runat="server" /></td></tr>
  <tr><td>lbRepairType</td><td><asp:Label ID="lbRepairType" runat="server" /></td></tr>
  <tr><td>lbMemberName</td><td><asp:Label ID="lbMemberName" runat="server" /></td></tr>
  <tr><td>lbAddTime</td><td><asp:Label ID="lbAddTime" runat="server" /></td></tr>
  <tr><td>lbMemberRemark</td><td><asp:Label ID="lbMemberRemark" runat="server" /></td></tr>
  <tr><td>rblConfirm</td><td><asp:RadioButtonList ID="rblConfirm" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="0">未确认</asp:ListItem><asp:ListItem Value="1">确认</asp:ListItem><asp:ListItem Value="2">拒绝</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>lbUserShipName</td><td><asp:Label ID="lbUserShipName" runat="server" /></td></tr>
  <tr><td>lbUserShipPrice</td><td><asp:Label ID="lbUserShipPrice" runat="server" /></td></tr>
  <tr><td>lbUserShipNo</td><td><asp:Label ID="lbUserShipNo" runat="server" /></td></tr>
  <tr><td>lbUserShipPostalCode</td><td><asp:Label ID="lbUserShipPostalCode" runat="server" /></td></tr>
  <tr><td>lbUserShipAddress</td><td><asp:Label ID="lbUserShipAddress" runat="server" /></td></tr>
  <tr><td>lbUserName</td><td><asp:Label ID="lbUserName" runat="server" /></td></tr>
  <tr><td>lbUserPhone</td><td><asp:Label ID="lbUserPhone" runat="server" /></td></tr>
  <tr><td>lbUserAddress</td><td><asp:Label ID="lbUserAddress" runat="server" /></td></tr>
  <tr><td>lbUserPostalCode</td><td><asp:Label ID="lbUserPostalCode" runat="server" /></td></tr>
  <tr><td>cbxReceived</td><td><asp:CheckBox ID="cbxReceived" runat="server" Text="cbxReceived" /></td></tr>
  <tr><td>btnChangeReceiveStatus</td><td><asp:Button ID="btnChangeReceiveStatus" runat="server" Text="btnChangeReceiveStatus" OnClick="btnChangeReceiveStatus_Click" /></td></tr>
  <tr><td>cbFinished</td><td><asp:CheckBox ID="cbFinished" runat="server" Text="cbFinished" /></td></tr>
  <tr><td>txtUserReceiveName</td><td><asp:TextBox ID="txtUserReceiveName" runat="server" /></td></tr>
  <tr><td>txtAdminShipName</td><td><asp:TextBox ID="txtAdminShipName" runat="server" /></td></tr>
  <tr><td>txtUserReceivePhone</td><td><asp:TextBox ID="txtUserReceivePhone" runat="server" /></td></tr>
  <tr><td>txtAdminShipNo</td><td><asp:TextBox ID="txtAdminShipNo" runat="server" /></td></tr>
  <tr><td>txtUserReceiveAddress</td><td><asp:TextBox ID="txtUserReceiveAddress" runat="server" /></td></tr>
  <tr><td>txtAdminShipPrice</td><td><asp:TextBox ID="txtAdminShipPrice" runat="server" /></td></tr>
  <tr><td>txtUserReceivePost</td><td><asp:TextBox ID="txtUserReceivePost" runat="server" /></td></tr>
  <tr><td>txtAdminRemark</td><td><asp:TextBox ID="txtAdminRemark" runat="server" /></td></tr>
  <tr><td>btnSubmitShip</td><td><asp:Button ID="btnSubmitShip" runat="server" Text="btnSubmitShip" OnClick="btnSubmitShip_Click" /></td></tr>
</table>
</form>
<script type="text/javascript">
// a choice in rblConfirm goes to the page's ChangeConfirm action (ID, IsConfirm)
var radios = document.getElementsByName("rblConfirm");
for (var i = 0; i < radios.length; i++) radios[i].onclick = function () {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) location.reload(); };
  x.open("GET", "RepairDetail.aspx?type=ajax&Action=ChangeConfirm&ID=<%= Request.QueryString["ID"] %>&IsConfirm=" + this.value + "&r=" + Math.random(), true); x.send(null);
};
</script>
</body>
</html>
