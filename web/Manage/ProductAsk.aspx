<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductAsk" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>商品咨询</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>商品咨询</h2>
<p>状态：<select id="Status"><option value="-1">全部</option><option value="0">未回复</option><option value="1">已回复</option></select>
  商品名：<input type="text" id="pname" /> 会员名：<input type="text" id="mname" /> 关键字：<input type="text" id="Keyword" />
  <input type="button" value="查询" onclick="load(1)" /></p>
<div id="askList"></div>
<script type="text/javascript">
function val(id) { return encodeURIComponent(document.getElementById(id).value); }
function askActions(r) {
  return "<a href='ProductAskDetail.aspx?PAID=" + r.ProductAskID + "'>回复</a> "
    + "<a href='javascript:void(0)' onclick='hideAsk(" + r.ProductAskID + ")'>显示/隐藏</a> "
    + "<a href='javascript:void(0)' onclick='delAsk(" + r.ProductAskID + ")'>删除</a>";
}
function hideAsk(id) { plainGet("ProductAsk.aspx?type=ajax&Action=UpdateIsHide&paid=" + id, function (t) { alert(t); load(1); }); }
function delAsk(id) {
  if (confirm("删除此咨询？")) plainGet("ProductAsk.aspx?type=ajax&Action=Delete&IDs=" + id, function (t) { alert(t); load(1); });
}
function load(p) {
  plainList("ProductAsk.aspx?type=ajax&Action=GetList&Status=" + val("Status") + "&pname=" + val("pname") + "&mname=" + val("mname") + "&Keyword=" + val("Keyword"),
    "ProductAsk", "askList", askActions, p);
}
load(1);
</script>
</form>
</body>
</html>
