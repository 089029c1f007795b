<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Product" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>商品列表</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>商品列表</h2>
<p><a href="ProductAdd_Step1.aspx">添加商品</a> | <a href="Product.aspx?ProductType=-1">待发布商品</a></p>
<table>
  <tr><td>关键字：</td><td><input type="text" name="txtKeyword" id="txtKeyword" />
    <select name="sel_searchType" id="sel_searchType"><option value="1">商品名称</option><option value="2">商品编号</option></select></td></tr>
  <tr><td>分类：</td><td><select name="sel_category" id="sel_category"><%= BindCategories() %></select>
    品牌：<select name="sel_brand" id="sel_brand"><%= BindBrand("0") %></select>
    标签：<select name="sel_tag" id="sel_tag"><option value="0">全部</option></select></td></tr>
  <tr><td>状态：</td><td><select name="rdStatus" id="rdStatus"><option value="-2">全部</option><option value="1">已审核</option><option value="0">未审核</option></select>
    上架：<select name="rdIsForSale" id="rdIsForSale"><option value="-1">全部</option><option value="1">上架</option><option value="0">下架</option></select></td></tr>
  <tr><td>价格：</td><td><input type="text" name="txtLowPrice" id="txtLowPrice" size="6" /> - <input type="text" name="txtHighPrice" id="txtHighPrice" size="6" />
    库存：<input type="text" name="txtLowStorage" id="txtLowStorage" size="6" /> - <input type="text" name="txtHighStorage" id="txtHighStorage" size="6" />
    日期：<input type="text" name="txtLowDate" id="txtLowDate" size="10" /> - <input type="text" name="txtHighDate" id="txtHighDate" size="10" /></td></tr>
  <tr><td></td><td><input type="button" value="搜索" onclick="loadList(1)" />
    <asp:Button ID="btnOutput" runat="server" Text="导出选中" OnClick="btnOutput_Click" />
    <asp:Button ID="btnOutputAll" runat="server" Text="导出全部" OnClick="btnOutputAll_Click" /></td></tr>
</table>
<div id="productList"></div>
<script type="text/javascript">
function v(id){ return encodeURIComponent(document.getElementById(id).value); }
function loadList(page){
  var q = "Product.aspx?type=SearchProductsAjax&Page=" + page + "&keyword=" + v("txtKeyword") + "&KeyType=" + v("sel_searchType")
    + "&CatID=" + v("sel_category") + "&Brands=" + v("sel_brand") + "&tag=" + v("sel_tag") + "&status=" + v("rdStatus")
    + "&isForSale=" + v("rdIsForSale") + "&lp=" + v("txtLowPrice") + "&hp=" + v("txtHighPrice") + "&ls=" + v("txtLowStorage")
    + "&hs=" + v("txtHighStorage") + "&st=" + v("txtLowDate") + "&et=" + v("txtHighDate")
    + (location.search.indexOf("ProductType=-1") >= 0 ? "&ProductType=-1" : "") + "&r=" + Math.random();
  var x = new XMLHttpRequest();
  x.onreadystatechange = function(){
    if (x.readyState != 4) return;
    var html = "";
    try {
      var d = eval("(" + x.responseText + ")"), rows = d.Product || [];
      html = "<p>共 " + d.totalCount + " 件</p><table border='1'><tr><th></th><th>ID</th><th>编号</th><th>名称</th><th>市场价</th><th>会员价</th><th>库存</th><th>操作</th></tr>";
      for (var i = 0; i < rows.length; i++) {
        var r = rows[i];
        html += "<tr><td><input type='checkbox' name='chkItem' value='" + r.ProductID + "' /></td><td>" + r.ProductID + "</td><td>" + r.ProductNo + "</td><td>" + r.ProductName
          + "</td><td>" + r.MarketPrice + "</td><td>" + r.MemberPrice + "</td><td>" + r.GoodsStorage + "</td><td><a href='ProductEdit.aspx?PID=" + r.ProductID + "'>修改</a> " + pdtActions(r) + "</td></tr>";
      }
      html += "</table><a href='javascript:loadList(" + Math.max(1, page - 1) + ")'>上一页</a> <a href='javascript:loadList(" + (page + 1) + ")'>下一页</a>";
    } catch (e) { html = "<pre>" + x.responseText.replace(/</g, "&lt;") + "</pre>"; }
    document.getElementById("productList").innerHTML = html;
  };
  x.open("GET", q, true); x.send(null);
}
// audit (Status), on/off sale (IsForSale: Actions.aspx toggles the value it is given), to the recycle bin / delete for good
function pdtActions(r) {
  var st = String(r.Status) == "1", fs = String(r.isForSale != null ? r.isForSale : r.IsForSale) == "1";
  return "<a href='javascript:act(\"Actions.aspx?Action=ChangeProductStatus&pid=" + r.ProductID + "&Status=" + (st ? 0 : 1) + "\")'>" + (st ? "取消审核" : "审核") + "</a> "
    + "<a href='javascript:act(\"Actions.aspx?Action=ChangeProductIsForSale&pid=" + r.ProductID + "&IsForSale=" + (fs ? 1 : 0) + "\")'>" + (fs ? "下架" : "上架") + "</a> "
    + (location.search.indexOf("ProductType=-1") >= 0
      ? "<a href='javascript:act(\"Product.aspx?type=DeleteProduct&action=deleteRecycle&PIDs=" + r.ProductID + "\")'>彻底删除</a>"
      : "<a href='javascript:act(\"Product.aspx?type=DeleteProduct&action=toRecycle&PIDs=" + r.ProductID + "\")'>删除</a>");
}
function act(url) {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) loadList(1); };
  x.open("GET", url + "&r=" + Math.random(), true); x.send(null);
}
loadList(1);
</script>
</form>
</body>
</html>
