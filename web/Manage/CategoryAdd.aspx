<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CategoryAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>CategoryAdd</title>
</head>
<body>
<form id="Form1" runat="server">
<p><a href="Category.aspx">分类列表</a></p>
<table>
  <tr><td>txtImgMouseout</td><td><asp:TextBox ID="txtImgMouseout" runat="server" /></td></tr>
  <tr><td>txtImgMouseover</td><td><asp:TextBox ID="txtImgMouseover" runat="server" /></td></tr>
  <tr><td>lbxBrands</td><td><asp:ListBox ID="lbxBrands" runat="server" SelectionMode="Multiple" Rows="8" /></td></tr>
  <tr><td></td><td><input type="button" value="加入 ↓" onclick="moveBrands('lbxBrands','lbxCatBrands')" /> <input type="button" value="移出 ↑" onclick="moveBrands('lbxCatBrands','lbxBrands')" /></td></tr>
  <tr><td>lbxCatBrands</td><td><asp:ListBox ID="lbxCatBrands" runat="server" SelectionMode="Multiple" Rows="8"><asp:ListItem Value="" Text="" Enabled="false" /></asp:ListBox></td></tr>
  <tr><td>ddlPdtType</td><td><asp:DropDownList ID="ddlPdtType" runat="server" /></td></tr>
  <tr><td>ddlNewsCat</td><td><asp:DropDownList ID="ddlNewsCat" runat="server" /></td></tr>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>ddlCategory</td><td><asp:DropDownList ID="ddlCategory" runat="server" /></td></tr>
  <tr><td>txtProductPageSize</td><td><asp:TextBox ID="txtProductPageSize" runat="server" /></td></tr>
  <tr><td>ynInBar</td><td><asp:DropDownList ID="ynInBar" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>ynInNav</td><td><asp:DropDownList ID="ynInNav" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>txtScoreRate</td><td><asp:TextBox ID="txtScoreRate" runat="server" /></td></tr>
  <tr><td>ddlCategories</td><td><asp:DropDownList ID="ddlCategories" runat="server" /></td></tr>
  <tr><td>cblProductFields</td><td><asp:CheckBoxList ID="cblProductFields" runat="server" /></td></tr>
  <tr><td>ftbLogo</td><td><FTB:FreeTextBox ID="ftbLogo" runat="server" /></td></tr>
  <tr><td>ftbAD</td><td><FTB:FreeTextBox ID="ftbAD" runat="server" /></td></tr>
  <tr><td>ftbTopAD</td><td><FTB:FreeTextBox ID="ftbTopAD" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" OnClientClick="selectAllCatBrands();" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
<script type="text/javascript">
function moveBrands(from, to) {
  var f = document.getElementById(from), t = document.getElementById(to);
  for (var i = f.options.length - 1; i >= 0; i--) if (f.options[i].selected) { var o = f.options[i]; f.remove(i); o.selected = false; t.add(o); }
}
function selectAllCatBrands() { var l = document.getElementById("lbxCatBrands"); for (var i = 0; i < l.options.length; i++) l.options[i].selected = !l.options[i].disabled; }
</script>
</form>
</body>
</html>
