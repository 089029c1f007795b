<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ZhuanMai" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>专卖</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>专卖</h2>
<table>
  <tr><td>ddlBrand</td><td><asp:DropDownList ID="ddlBrand" runat="server"></asp:DropDownList> 关键字：<input type="text" id="keyword" /> <input type="button" value="查询" onclick="load(1)" /></td></tr>
</table>
<div id="list"></div>
<script type="text/javascript">
function zmActions(r) { return "<a href='javascript:void(0)' onclick='act(\"ZhuanMai.aspx?type=ajax&Action=ChangeStatus&ID=" + r.ActivityID + "&Status=" + r.Status + "\")'>" + (r.Status == "0" ? "发布" : "取消发布") + "</a> <a href='javascript:void(0)' onclick='if (confirm(\"删除？\")) act(\"ZhuanMai.aspx?type=ajax&Action=Delete&IDs=" + r.ActivityID + "\")'>删除</a>"; }
function act(u) { plainGet(u, function () { load(1); }); }
function load(p) { plainList("ZhuanMai.aspx?type=ajax&Action=GetList&bid=" + document.getElementById("<%= ddlBrand.ClientID %>").value + "&keyword=" + encodeURIComponent(document.getElementById("keyword").value), "Activity", "list", zmActions, p); }
load(1);
</script>
</form>
</body>
</html>
