<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.TopSaleSet" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>排行榜设置</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>排行榜设置</h2>
<p>分类：<%= GetCategories() %> 数量：<input type="text" id="num" value="10" size="4" /> <input type="button" value="查询" onclick="load()" /></p>
<div id="topList"></div>
<p>排行商品ID（逗号分隔）：<input type="text" id="PIDs" /> 排序（逗号分隔）：<input type="text" id="sorts" /> <input type="button" value="保存" onclick="save()" /></p>
<script type="text/javascript">
function val(id) { return encodeURIComponent(document.getElementById(id).value); }
function load() { plainList("TopSaleSet.aspx?type=ajax&Action=GetList&CatID=" + val("ddlCategory") + "&num=" + val("num"), "Product", "topList", null, 1); }
function save() {
  plainGet("TopSaleSet.aspx?type=ajax&Action=save&CatID=" + val("ddlCategory") + "&PIDs=" + val("PIDs") + "&sorts=" + val("sorts"), function (t) { alert(t); load(); });
}
load();
</script>
</form>
</body>
</html>
