<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.FloorAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server" enctype="multipart/form-data">
<br />txtFloorName: <asp:TextBox ID="txtFloorName" runat="server" />
<br />ftbTopAD: <FTB:FreeTextBox ID="ftbTopAD" runat="server" />
<br />ftbContentAD: <FTB:FreeTextBox ID="ftbContentAD" runat="server" />
<br />fileBackgroundimage: <input type="file" id="fileBackgroundimage" name="fileBackgroundimage" runat="server" />
<asp:HiddenField ID="hiddenBackgroundimage" runat="server" />
<br />txtSort: <asp:TextBox ID="txtSort" runat="server" />
<br />状态: <asp:RadioButton ID="rbtnStatusOn" runat="server" GroupName="rbtnStatus" Text="显示" Checked="true" /> <asp:RadioButton ID="rbtnStatusOff" runat="server" GroupName="rbtnStatus" Text="隐藏" />
<h3>楼层商品</h3>
<%-- one row per product of the floor: pids (product id), gids (goods id), sort; rows are added from the search below (get_goods_for_floor.ashx) --%>
<table id="floorGoods" border="1" cellspacing="0">
<tr><th>商品</th><th>价格</th><th>排序</th><th></th></tr>
<% if (dtFloorGoods != null) foreach (System.Data.DataRow g in dtFloorGoods.Rows) { %>
<tr><td><input type="hidden" name="pids" value="<%= g["ProductID"] %>" /><input type="hidden" name="gids" value="<%= g["GoodsID"] %>" /><%= HttpUtility.HtmlEncode(Convert.ToString(g["ProductName"])) %></td><td><%= g["MemberPrice"] %></td><td><input type="text" name="sort" size="3" value="<%= g["Sort"] %>" /></td><td><input type="button" value="删除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td></tr>
<% } %>
</table>
关键词 <input type="text" id="searchKey" /> <input type="button" value="搜索商品" onclick="searchGoods(1)" />
<div id="goodsResult"></div>
<br /><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
</form>
<script type="text/javascript">
function searchGoods(page) {
  var x = new XMLHttpRequest();
  x.open("GET", "get_goods_for_floor.ashx?sid=<%= CurrentSupplier != null ? CurrentSupplier.SupplierID : -1 %>&pageno=" + page + "&keyword=" + encodeURIComponent(document.getElementById("searchKey").value), true);
  x.onload = function () {
    var d = document.getElementById("goodsResult"); d.innerHTML = x.responseText;
    var spans = d.getElementsByTagName("span");
    for (var i = 0; i < spans.length; i++) if (/add_product/.test(spans[i].className)) spans[i].onclick = function () {
      var tr = this.parentNode.parentNode, pid = tr.querySelector("input[name=pid]").value, name = tr.querySelector(".pname").innerText, price = tr.querySelector(".pprice").innerText;
      var r = document.getElementById("floorGoods").insertRow(-1);
      r.innerHTML = "<td><input type='hidden' name='pids' value='" + pid + "' /><input type='hidden' name='gids' value='" + this.getAttribute("value") + "' /></td><td></td><td><input type='text' name='sort' size='3' value='0' /></td>"
        + "<td><input type='button' value='删除' onclick='this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)' /></td>";
      r.cells[0].appendChild(document.createTextNode(name)); r.cells[1].appendChild(document.createTextNode(price));
    };
  };
  x.send();
}
</script>
</body>
</html>
