<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PmtList" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>促销规则</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>促销规则</h2>
<p><a href="PmtList.aspx?Action=Manage">促销活动列表</a> | <a href="PmtList.aspx?Action=Add">添加促销活动</a></p>
<table>
  <tr><td>txtPromotionActivityName</td><td><asp:TextBox ID="txtPromotionActivityName" runat="server" /></td></tr>
  <tr><td>rbtnStatusNo</td><td><asp:RadioButton ID="rbtnStatusNo" runat="server" /></td></tr>
  <tr><td>rbtnStatusOff</td><td><asp:RadioButton ID="rbtnStatusOff" runat="server" /></td></tr>
  <tr><td>txtTimeBegin</td><td><asp:TextBox ID="txtTimeBegin" runat="server" /></td></tr>
  <tr><td>txtTimeEnd</td><td><asp:TextBox ID="txtTimeEnd" runat="server" /></td></tr>
  <tr><td>txtDescription</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
<% if (Request.QueryString["Action"] == "Manage") { %>
<div id="list"></div>
<div id="rules"></div>
<script type="text/javascript">
function pmtActions(r) { return "<a href='PmtList.aspx?Action=Modify&ActivityID=" + r.PmtID + "'>修改</a> <a href='javascript:void(0)' onclick='rules(" + r.PmtID + ")'>促销规则</a> <a href='pmtrule_limit_time.aspx?pmtid=" + r.PmtID + "'>添加限时抢购</a> <a href='pmtrule_sec_kill.aspx?pmtid=" + r.PmtID + "'>添加秒杀</a> <a href='pmtrule_tg.aspx?pmtid=" + r.PmtID + "'>添加团购</a> <a href='javascript:void(0)' onclick='delPmt(" + r.PmtID + ")'>删除</a>"; }
function rules(id) { plainList("PmtList.aspx?type=ajax&Action=SearchPromotionAjax&PromotionActivityID=" + id, "Promotion", "rules", null, 1); }
function delPmt(id) { if (confirm("确定？")) plainGet("PmtList.aspx?type=ajax&Action=DeletePromotionActivity&ActivityIDs=" + id, function () { load(1); }); }
function load(p) { plainList("PmtList.aspx?type=ajax&Action=SearchActivityAjax", "PromotionActivity", "list", pmtActions, p); }
load(1);
</script>
<% } %>
</form>
</body>
</html>
