<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Product" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>商品</title></head>
<body>
<%-- the page answers product.aspx?type=SearchProductsAjax (JSON), DeleteProduct (action toRecycle/deleteRecycle/reuse, PIDs),
     UpatePriceAjax (PriceInfo = id,marketprice,memberprice|...) and UpdateSortAjax (SortInfo = id,sort|...); btnOutput exports the checked chkItem --%>
<form id="Form1" runat="server">
分类 <asp:DropDownList ID="ddlCategory" runat="server" /> 关键词 <input type="text" id="keyword" /> <input type="button" value="搜索" onclick="search(1)" />
<table id="list" border="1" cellspacing="0"></table>
<input type="button" value="修改价格" onclick="save('UpatePriceAjax', 'PriceInfo', function (id) { return id + ',' + v('mp' + id) + ',' + v('pp' + id); })" />
<input type="button" value="修改排序" onclick="save('UpdateSortAjax', 'SortInfo', function (id) { return id + ',' + v('so' + id); })" />
<input type="button" value="放入回收站" onclick="recycle()" />
<asp:Button ID="btnOutput" runat="server" Text="导出选中" OnClick="btnOutput_Click" />
<asp:Button ID="btnOutputAll" runat="server" Text="全部导出" OnClick="btnOutputAll_Click" />
</form>
<script type="text/javascript">
var ids = [];
function get(url) { var x = new XMLHttpRequest(); x.open("GET", url, false); x.send(); return x.responseText; }
function v(id) { return document.getElementById(id).value; }
function esc(s) { var d = document.createElement("div"); d.appendChild(document.createTextNode(s)); return d.innerHTML; }
function search(page) {
  var d = JSON.parse(get("product.aspx?type=SearchProductsAjax&CatID=" + encodeURIComponent(v("ddlCategory")) + "&keyword=" + encodeURIComponent(v("keyword")) + "&Page=" + page));
  var h = "<tr><th></th><th>商品</th><th>市场价</th><th>会员价</th><th>排序</th></tr>"; ids = [];
  for (var i = 0; d.Product && i < d.Product.length; i++) {
    var p = d.Product[i]; ids.push(p.ProductID);
    h += "<tr><td><input type='checkbox' name='chkItem' value='" + p.ProductID + "' /></td><td>" + esc(p.ProductName) + "</td><td><input id='mp" + p.ProductID + "' value='" + p.MarketPrice + "' size='6' /></td>"
      + "<td><input id='pp" + p.ProductID + "' value='" + p.MemberPrice + "' size='6' /></td><td><input id='so" + p.ProductID + "' value='" + p.Sort + "' size='3' /></td></tr>";
  }
  document.getElementById("list").innerHTML = h;
}
function save(type, name, item) { alert(get("product.aspx?type=" + type + "&" + name + "=" + encodeURIComponent(ids.map(item).join("|")))); search(1); }
function recycle() {
  var c = [], b = document.getElementsByName("chkItem");
  for (var i = 0; i < b.length; i++) if (b[i].checked) c.push(b[i].value);
  alert(get("product.aspx?type=DeleteProduct&action=toRecycle&PIDs=" + c.join(","))); search(1);
}
</script>
</body>
</html>
