<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductReviewAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>ProductReviewAdd</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>excel1</td><td><input type="file" id="excel1" runat="server" /></td></tr>
  <tr><td>btnUpload</td><td><asp:Button ID="btnUpload" runat="server" Text="btnUpload" OnClick="btnUpload_Click" /></td></tr>
  <tr><td>Label1</td><td><asp:Label ID="Label1" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
