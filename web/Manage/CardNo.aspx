<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CardNo" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>会员卡</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>会员卡</h2>
<table>
  <tr><td>btnExport</td><td><asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" /></td></tr>
  <tr><td>btnExportAll</td><td><asp:Button ID="btnExportAll" runat="server" Text="btnExportAll" OnClick="btnExportAll_Click" /></td></tr>
  <tr><td>ddlActive</td><td><select name="ddlActive" id="ddlActive" onchange="load(1)"><option value="-1">全部</option><option value="1">已激活</option><option value="0">未激活</option></select></td></tr>
  <tr><td>ddlAgent</td><td><input type="text" name="ddlAgent" id="ddlAgent" value="0" /> (推广员会员ID，0为全部)</td></tr>
  <tr><td>ddlPeriod</td><td><input type="text" name="ddlPeriod" id="ddlPeriod" /> <input type="button" value="查询" onclick="load(1)" /></td></tr>
  <tr><td>ids</td><td><input type="text" name="ids" id="ids" /> (导出所选：卡ID，逗号分隔)</td></tr>
</table>
<div id="list"></div>
<script type="text/javascript">
function v(id) { return encodeURIComponent(document.getElementById(id).value); }
function load(p) { plainList("CardNo.aspx?type=ajax&Action=GetList&Active=" + v("ddlActive") + "&AgentMemberID=" + (parseInt(document.getElementById("ddlAgent").value) || 0) + "&Period=" + v("ddlPeriod"), "Card", "list", null, p); }
load(1);
</script>
</form>
</body>
</html>
