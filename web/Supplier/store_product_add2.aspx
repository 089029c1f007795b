<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.store_product_add2" %>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>发布商品</title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="form1" runat="server" enctype="multipart/form-data">
<h2>发布商品</h2>
<table>
<tr><td>状态</td><td><asp:DropDownList ID="ddlStatus" runat="server"><asp:ListItem Value="1">上架</asp:ListItem><asp:ListItem Value="0">下架</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>商品名称</td><td><asp:TextBox ID="tbName" runat="server" /></td></tr>
<tr><td>简短描述</td><td><asp:TextBox ID="tbSubName" runat="server" /></td></tr>
<tr><td>商品编号</td><td><asp:TextBox ID="tbStoreNo" runat="server" /></td></tr>
<tr><td>品牌</td><td><asp:DropDownList ID="ddlBrand" runat="server" /></td></tr>
<tr><td>重量</td><td><asp:TextBox ID="tbWeight" runat="server" Text="0" /></td></tr>
<tr><td>店内分类</td><td><asp:DropDownList ID="ddlSubCategory" runat="server" /></td></tr>
<tr><td>市场价</td><td><asp:TextBox ID="tbMarketPrice" runat="server" Text="0" /></td></tr>
<tr><td>会员价</td><td><asp:TextBox ID="tbMemberPrice" runat="server" Text="0" /></td></tr>
<tr><td>库存</td><td><asp:TextBox ID="tbStorage" runat="server" Text="0" /></td></tr>
<tr><td>属性</td><td><asp:Label ID="lbProps" runat="server" /></td></tr>
<tr><td>参数</td><td><asp:Label ID="lbParas" runat="server" /><input type="hidden" name="paras" value="&quot;paras&quot;:[]" /></td></tr>
<tr><td>货品</td><td>
    <%-- goods rows (one per spec combination): id = goods id (empty for new), props = value ids 'a;b', propsname, price, stock, code.
         No rows: the product itself is its one goods. --%>
    <table id="goods" border="1" cellspacing="0">
      <tr><th>规格值ID(a;b)</th><th>规格名称</th><th>价格</th><th>库存</th><th>货号</th><th></th></tr>
<% if (pid > 0) { DataTable gdt = new MeltaRo.Utility.GoodsDB().GetGoods(pid); if (gdt.Rows.Count > 1 || (gdt.Rows.Count == 1 && Convert.ToString(gdt.Rows[0]["GoodsName"]) != "")) foreach (DataRow g in gdt.Rows) { %>
      <tr><td><input type="hidden" name="id" value="<%= g["GoodsID"] %>" /><input type="text" name="props" value="<%= HttpUtility.HtmlAttributeEncode(gdt.Columns.Contains("Props") ? Convert.ToString(g["Props"]) : "") %>" /><input type="hidden" name="propsdesc" value="<%= HttpUtility.HtmlAttributeEncode(Convert.ToString(g["GoodsName"])) %>" /></td>
        <td><input type="text" name="propsname" value="<%= HttpUtility.HtmlAttributeEncode(Convert.ToString(g["GoodsName"])) %>" /></td><td><input type="text" name="price" size="8" value="<%= g["MemberPrice"] %>" /></td>
        <td><input type="text" name="stock" size="6" value="<%= g["Storage"] %>" /></td><td><input type="text" name="code" value="<%= HttpUtility.HtmlAttributeEncode(Convert.ToString(g["GoodsNo"])) %>" /></td><td><input type="button" value="删除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td></tr>
<% } } %>
    </table>
    <input type="button" value="添加货品" onclick="addGoods()" /></td></tr>
<tr><td>图片</td><td>
<input type="file" name="pic1" /><br /><input type="file" name="pic2" /><br /><input type="file" name="pic3" /><br /><input type="file" name="pic4" /><br /><input type="file" name="pic5" />
<input type="hidden" name="picUrl" value=",,,," /><input type="hidden" name="imgPos" value="1,2,3,4,5" /><input type="hidden" name="isDel" value="0,0,0,0,0" />
</td></tr>
<tr><td>商品描述</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
<tr><td>包装清单</td><td><FTB:FreeTextBox ID="ftbPackingList" runat="server" /></td></tr>
<tr><td>售后服务</td><td><FTB:FreeTextBox ID="ftbAfterService" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
<script type="text/javascript">
function addGoods() {
  var t = document.getElementById("goods"), r = t.insertRow(-1);
  r.innerHTML = "<td><input type='hidden' name='id' value='' /><input type='text' name='props' /><input type='hidden' name='propsdesc' value='' /></td>"
    + "<td><input type='text' name='propsname' /></td><td><input type='text' name='price' size='8' /></td><td><input type='text' name='stock' size='6' value='0' /></td>"
    + "<td><input type='text' name='code' /></td><td><input type='button' value='删除' onclick='this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)' /></td>";
}
</script>
</body>
</html>
