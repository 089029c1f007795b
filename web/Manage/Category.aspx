<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Category" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>商品分类</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>商品分类</h2>
<p><a href="CategoryAdd.aspx">添加分类</a></p>
<div id="catList"></div>
<p>每页：<asp:DropDownList ID="showSum" runat="server">
    <asp:ListItem Value="10">10</asp:ListItem>
    <asp:ListItem Value="20">20</asp:ListItem>
    <asp:ListItem Value="50">50</asp:ListItem>
  </asp:DropDownList>
  转到第 <asp:TextBox ID="txtGOPage" runat="server" Columns="3" /> 页
  <asp:Button ID="btnGo" runat="server" Text="Go" OnClientClick="return goPage();" /></p>
<asp:DataGrid ID="Datagrid1" runat="server" AutoGenerateColumns="True" />
<script type="text/javascript">
function catActions(r) {
  return "<a href='CategoryAdd.aspx?CategoryID=" + r.CategoryID + "'>修改</a> "
    + "<a href='javascript:void(0)' onclick='delCat(" + r.CategoryID + ")'>删除</a> "
    + catToggle(r, "ChangeCatActive", "IsActive", "启用") + catToggle(r, "ChangeIsShow", "IsShow", "显示")
    + catToggle(r, "ChangeInNav", "InNav", "导航") + catToggle(r, "ChangeInBar", "InBar", "菜单栏")
    + (r.Child > 0 ? "<a href='javascript:void(0)' onclick='subCats(" + r.CategoryID + ")'>子分类</a>" : "");
}
function subCats(id) { plainList("Category.aspx?type=GetCategoryList&CatID=" + id, "Category", "catList", catActions, 1); }
function catToggle(r, action, col, label) {
  var on = String(r[col]).toLowerCase() == "true";
  return "<a href='javascript:void(0)' onclick='plainGet(\"Actions.aspx?Action=" + action + "&CatID=" + r.CategoryID + "&Status=" + on + "\", function () { load(1); })'>" + (on ? "取消" : "") + label + "</a> ";
}
function delCat(id) {
  if (!confirm("删除此分类？")) return;
  plainGet("Category.aspx?type=DeleteCategory&CatID=" + id, function (t) { alert(t); load(1); });
}
function load(p) {
  plainList("Category.aspx?type=GetCategoryList&PageSize=" + document.getElementById("<%= showSum.ClientID %>").value, "Category", "catList", catActions, p);
}
function goPage() { load(parseInt(document.getElementById("<%= txtGOPage.ClientID %>").value) || 1); return false; }
load(1);
</script>
</form>
</body>
</html>
