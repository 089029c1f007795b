<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductReviewDetail" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>ProductReviewDetail</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>rptReply</td><td><asp:Repeater ID="rptReply" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>rblPass</td><td><asp:RadioButtonList ID="rblPass" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
