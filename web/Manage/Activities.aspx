<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Activities" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>活动</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>活动</h2>
<table>
  <tr><td>ddlCategory</td><td><asp:DropDownList ID="ddlCategory" runat="server"></asp:DropDownList> 关键字：<input type="text" id="keyword" /> <input type="button" value="查询" onclick="load(1)" /> <a href="ActivityAdd.aspx">添加活动</a></td></tr>
</table>
<div id="list"></div>
<script type="text/javascript">
function actActions(r) { return "<a href='ActivityAdd.aspx?ID=" + r.ActivityID + "'>修改</a> <a href='javascript:void(0)' onclick='act(\"Activities.aspx?type=ajax&Action=ChangeStatus&ID=" + r.ActivityID + "&Status=" + r.Status + "\")'>" + (r.Status == "0" ? "发布" : "取消发布") + "</a> <a href='javascript:void(0)' onclick='if (confirm(\"确定？\")) act(\"Activities.aspx?type=ajax&Action=Delete&IDs=" + r.ActivityID + "\")'>删除</a>"; }
function act(u) { plainGet(u, function () { load(1); }); }
function load(p) { plainList("Activities.aspx?type=ajax&Action=GetList&CatID=" + document.getElementById("<%= ddlCategory.ClientID %>").value + "&keyword=" + encodeURIComponent(document.getElementById("keyword").value), "Activity", "list", actActions, p); }
load(1);
</script>
</form>
</body>
</html>
