<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Suit" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>组合销售</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>组合销售</h2>
<p><a href="SuitAdd.aspx">添加组合销售</a></p>
<div id="suitList"></div>
<script type="text/javascript">
function suitActions(r) {
  return "<a href='SuitAdd.aspx?suitID=" + r.SuitID + "'>修改</a> <a href='javascript:void(0)' onclick='delSuit(" + r.SuitID + ")'>删除</a>";
}
function delSuit(id) {
  if (confirm("删除此组合？")) plainGet("Suit.aspx?type=ajax&action=DeleteSuit&sids=" + id, function (t) { alert(t); load(1); });
}
function load(p) { plainList("Suit.aspx?type=ajax&action=SearchSuit", "Suit", "suitList", suitActions, p); }
load(1);
</script>
</form>
</body>
</html>
