<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SuitAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>组合销售</title>
</head>
<body>
<form id="form1" runat="server">
<h2>添加/修改组合销售</h2>
<p><a href="Suit.aspx">组合销售列表</a></p>
<input type="hidden" name="suitID" value="<%= suitID %>" />
<table>
  <tr><td>组合名称：</td><td><asp:TextBox ID="txtSuitName" runat="server" /></td></tr>
  <tr><td>库存：</td><td><asp:TextBox ID="txtStock" runat="server" Text="0" /></td></tr>
  <tr><td>开始时间：</td><td><asp:TextBox ID="txtTimeBegin" runat="server" /> (yyyy-MM-dd)
    <select id="startHour" runat="server"><option>0</option><option>1</option><option>2</option><option>3</option><option>4</option><option>5</option><option>6</option><option>7</option><option>8</option><option>9</option><option>10</option><option>11</option><option>12</option><option>13</option><option>14</option><option>15</option><option>16</option><option>17</option><option>18</option><option>19</option><option>20</option><option>21</option><option>22</option><option>23</option></select> 时</td></tr>
  <tr><td>结束时间：</td><td><asp:TextBox ID="txtTimeEnd" runat="server" />
    <select id="endHour" runat="server"><option>0</option><option>1</option><option>2</option><option>3</option><option>4</option><option>5</option><option>6</option><option>7</option><option>8</option><option>9</option><option>10</option><option>11</option><option>12</option><option>13</option><option>14</option><option>15</option><option>16</option><option>17</option><option>18</option><option>19</option><option>20</option><option>21</option><option>22</option><option>23</option></select> 时</td></tr>
  <tr><td>备注：</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
</table>
<h3>组合商品</h3>
<table border="1" cellspacing="0" id="suitGoods">
  <tr><th>主商品</th><th>商品ID</th><th>货品ID</th><th>名称</th><th>组合价</th><th>数量</th><th>积分</th><th>排序</th><th></th></tr>
<% if (dtSuitGoods != null) foreach (System.Data.DataRow r in dtSuitGoods.Rows) {
     System.Func<string, object> c = n => r.Table.Columns.Contains(n) ? r[n] : ""; %>
  <tr><td><% bool m = Convert.ToString(c("IsMaster")) == "1" || Convert.ToString(c("IsMaster")) == "True"; %><select name="master"><option value="0">否</option><option value="1" <%= m ? "selected=\"selected\"" : "" %>>是</option></select></td>
    <td><%= r["ProductID"] %><input type="hidden" name="pids" value="<%= r["ProductID"] %>" /></td>
    <td><%= r["GoodsID"] %><input type="hidden" name="gids" value="<%= r["GoodsID"] %>" /></td>
    <td><%= r["ProductName"] %> <%= c("GoodsName") %></td>
    <td><input type="text" name="suitprice" size="6" value="<%= c("SuitPrice") %>" /></td>
    <td><input type="text" name="suitnum" size="4" value="<%= c("SuitNum") %>" /></td>
    <td><input type="text" name="scores" size="4" value="<%= c("Score") %>" /></td>
    <td><input type="text" name="sort" size="4" value="<%= c("Sort") %>" /></td>
    <td><a href="javascript:void(0)" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)">移除</a></td></tr>
<% } %>
</table>
<h3>选择商品</h3>
<p>分类：<select id="cid"><%= BindCategories() %></select> 品牌：<select id="bid"><%= BindBrand("0") %></select>
  关键字：<input type="text" id="keyword" /> <input type="button" value="搜索" onclick="searchGoods(1)" />
  <input type="button" value="加入选中商品" onclick="addChecked()" /></p>
<div id="goodsList"></div>
<p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
<script type="text/javascript">
function searchGoods(p) {
  var q = "get_goods_for_suit.ashx?pageno=" + p + "&cid=" + document.getElementById("cid").value + "&bid=" + document.getElementById("bid").value
    + "&keyword=" + encodeURIComponent(document.getElementById("keyword").value) + "&r=" + Math.random();
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) document.getElementById("goodsList").innerHTML = x.responseText; };
  x.open("GET", q, true); x.send(null);
}
function addChecked() {
  var boxes = document.getElementsByName("check_product"), t = document.getElementById("suitGoods");
  for (var i = 0; i < boxes.length; i++) {
    if (!boxes[i].checked) continue;
    var row = boxes[i].parentNode.parentNode, pid = row.querySelector("input[name=pid]").value, gid = boxes[i].value;
    var name = row.querySelector(".pname") ? row.querySelector(".pname").innerText : "";
    var tr = t.insertRow(-1);
    tr.innerHTML = "<td><select name='master'><option value='0'>否</option><option value='1'>是</option></select></td><td>" + pid + "<input type='hidden' name='pids' value='" + pid + "' /></td>"
      + "<td>" + gid + "<input type='hidden' name='gids' value='" + gid + "' /></td><td>" + name + "</td>"
      + "<td><input type='text' name='suitprice' size='6' /></td><td><input type='text' name='suitnum' size='4' value='1' /></td>"
      + "<td><input type='text' name='scores' size='4' value='0' /></td><td><input type='text' name='sort' size='4' value='0' /></td>"
      + "<td><a href='javascript:void(0)' onclick='this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)'>移除</a></td>";
  }
}
</script>
</form>
</body>
</html>
