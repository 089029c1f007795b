<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductStatus" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>商品状态</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>商品状态（标签商品）</h2>
<p>分类：<%= BindTopCategory() %>
  标签：<select id="ddlTags" name="ddlTags"><option value="1">特价商品</option><option value="2">热卖商品</option><option value="3">推荐商品</option><option value="4">清仓商品</option><option value="5">限时抢购</option><option value="6">拍卖商品</option><option value="7">团购商品</option></select>
  首页显示：<select id="ddlIsHome" name="ddlIsHome"><option value="0">否</option><option value="1">是</option></select>
  <input type="button" value="查询" onclick="load(1)" /></p>
<div id="tagList"></div>
<h3>保存标签商品</h3>
<p>新增商品ID（逗号分隔）：<input type="text" name="NewPIDs" id="NewPIDs" />
  对应分类ID：<input type="text" name="CatIDs" id="CatIDs" />
  排序：<input type="text" name="Sorts" id="Sorts" />
  删除商品ID：<input type="text" name="DeletedPIDs" id="DeletedPIDs" />
  <input type="button" value="保存" onclick="save()" /></p>
<script type="text/javascript">
function val(id) { return document.getElementById(id).value; }
function load(p) {
  plainList("ProductStatus.aspx?type=ajax&Action=GetList&CatID=" + val("ddlCategory") + "&TagID=" + val("ddlTags") + "&IsHomeShow=" + val("ddlIsHome"), "Product", "tagList", null, p);
}
function save() {
  var x = new XMLHttpRequest(), f = ["ddlTags", "ddlIsHome", "NewPIDs", "CatIDs", "Sorts", "DeletedPIDs"], b = [];
  for (var i = 0; i < f.length; i++) b.push(f[i] + "=" + encodeURIComponent(val(f[i])));
  x.onreadystatechange = function () { if (x.readyState == 4) { alert(x.responseText); load(1); } };
  x.open("POST", "ProductStatus.aspx?type=ajax&Action=Save", true);
  x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
  x.send(b.join("&"));
}
load(1);
</script>
</form>
</body>
</html>
