<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.SearchProduct" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>搜索商品</title></head>
<body>
<%-- the page answers SearchProduct.aspx?type=ajax&Action=SearchProductsAjax (JSON) and Action=GetBrandByCatID (options) --%>
分类 <select id="CatID" onchange="brands()"><%= BindCategories() %></select>
品牌 <select id="Brands"><option value="0">所有品牌</option></select>
关键词 <input type="text" id="keyword" /> <input type="button" value="搜索" onclick="search(1)" />
<div id="result"></div>
<script type="text/javascript">
function get(url) { var x = new XMLHttpRequest(); x.open("GET", url, false); x.send(); return x.responseText; }
function val(id) { return encodeURIComponent(document.getElementById(id).value); }
function brands() { document.getElementById("Brands").innerHTML = get("SearchProduct.aspx?type=ajax&Action=GetBrandByCatID&product_category_id=" + val("CatID")); }
function search(page) {
  var d = JSON.parse(get("SearchProduct.aspx?type=ajax&Action=SearchProductsAjax&CatID=" + val("CatID") + "&Brands=" + val("Brands") + "&keyword=" + val("keyword") + "&Page=" + page));
  var h = "共 " + d.totalCount + " 件<br />";
  for (var i = 0; d.Product && i < d.Product.length; i++) h += d.Product[i].ProductID + " | " + d.Product[i].ProductName + " | " + d.Product[i].MemberPrice + "<br />";
  document.getElementById("result").innerHTML = h;
}
</script>
</body>
</html>
