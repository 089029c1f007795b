<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.pmtrule_list" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>促销规则列表</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>促销规则列表</h2>
<p><a href="pmtrule_limit_time.aspx">添加限时抢购</a> | <a href="pmtrule_sec_kill.aspx">添加秒杀</a> | <a href="pmtrule_tg.aspx">添加团购</a></p>
<div id="list"></div>
<script type="text/javascript">
var editPages = { "1": "pmtrule_limit_time.aspx", "2": "pmtrule_sec_kill.aspx", "3": "pmtrule_tg.aspx" };
function rowActions(r) { return (editPages[r.PmtType] ? "<a href='" + editPages[r.PmtType] + "?ruleID=" + r.RuleID + "'>修改</a> " : "") + "<a href='javascript:void(0)' onclick='del(" + r.RuleID + ")'>删除</a>"; }
function del(id) { if (confirm("确定？")) plainGet("pmtrule_list.aspx?type=ajax&action=DeletePmtRule&rids=" + id, function (t) { alert(t); load(1); }); }
function load(p) { plainList("pmtrule_list.aspx?type=ajax&action=SearchRule", "Rule", "list", rowActions, p); }
load(1);
</script>
</form>
</body>
</html>
