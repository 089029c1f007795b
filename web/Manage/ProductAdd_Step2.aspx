<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductAdd_Step2" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Import Namespace="System.Data" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加/修改商品</title>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data" onsubmit="return beforeSave();">
<h2><asp:Label ID="lblTitleInfo" runat="server" Text="添加商品" /></h2>
<p><a href="Product.aspx">商品列表</a> | <a href="ProductAdd_Step1.aspx">重新选择分类</a></p>
<%-- the category number: AddProduct reads catid (Request.Params): the query's on add, the product's own on edit --%>
<% if (Request.QueryString["catid"] == null) { %><input type="hidden" name="catid" value="<%= HttpUtility.HtmlAttributeEncode(cno) %>" /><% } %>
<table>
  <tr><td>商品名称</td><td><asp:TextBox ID="txtName" runat="server" Columns="50" /></td></tr>
  <tr><td>简短描述</td><td><asp:TextBox ID="txtSubName" runat="server" Columns="50" /></td></tr>
  <tr><td>商品编号</td><td><asp:TextBox ID="txtProductNo" runat="server" /> <asp:CheckBox ID="cbxAutoCreate" runat="server" Text="自动生成" /></td></tr>
  <tr><td>品牌</td><td><asp:DropDownList ID="ddlBrand" runat="server" /></td></tr>
  <tr><td>单位</td><td><asp:TextBox ID="txtUnit" runat="server" Text="件" /></td></tr>
  <tr><td>重量</td><td><asp:TextBox ID="txtWeight" runat="server" Text="0" /></td></tr>
  <tr><td>属性</td><td><asp:Label ID="lbProps" runat="server" /></td></tr>
  <tr><td>参数</td><td><asp:Label ID="lbParas" runat="server" /><input type="hidden" name="paras" id="paras" value='"paras":[]' /></td></tr>
  <tr><td>市场价</td><td><asp:TextBox ID="txtMarketPrice" runat="server" Text="0" /></td></tr>
  <tr><td>会员价</td><td><asp:TextBox ID="txtMemberPrice" runat="server" Text="0" /></td></tr>
  <tr><td>库存</td><td><asp:Label ID="lblStorage" runat="server" /> <asp:TextBox ID="txtStorage" runat="server" Text="0" /></td></tr>
  <tr><td>积分比例</td><td><asp:TextBox ID="txtScoreRate" runat="server" /></td></tr>
  <tr><td>赠送积分</td><td><asp:TextBox ID="txtScore" runat="server" Text="0" /></td></tr>
  <tr><td>可用积分</td><td><asp:TextBox ID="txtUseScore" runat="server" Text="0" /></td></tr>
  <tr><td>最少购买</td><td><asp:TextBox ID="txtMin" runat="server" Text="1" /></td></tr>
  <tr><td>库存报警</td><td><asp:CheckBox ID="cbxNeedAlert" runat="server" Text="报警" /> 低于 <asp:TextBox ID="txtMininum" runat="server" Text="0" /></td></tr>
  <tr><td>选项</td><td><asp:CheckBox ID="cbxForSale" runat="server" Text="上架" Checked="true" /> <asp:CheckBox ID="cbxIsCard" runat="server" Text="虚拟商品" />
    <asp:CheckBox ID="cbxCanReview" runat="server" Text="允许评论" Checked="true" /> <asp:CheckBox ID="cbxDiscount" runat="server" Text="参与折扣" /></td></tr>
  <asp:HiddenField ID="hiddenSubCategoryID" runat="server" />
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
    <%-- picture slots: a file per slot; picUrl/imgPos/isDel hold one entry per slot (the stored picture of the slot, its position, 1 = delete) --%>
<% string[] purl = new string[5]; if (dtPdtImg != null) for (int i = 0; i < dtPdtImg.Rows.Count && i < 5; i++) purl[i] = Convert.ToString(dtPdtImg.Rows[i]["img1"]); %>
<% for (int i = 0; i < 5; i++) { %>
    <input type="file" name="pic<%= i + 1 %>" /> <% if (!string.IsNullOrEmpty(purl[i])) { %><%= HttpUtility.HtmlEncode(purl[i]) %> <label><input type="checkbox" id="del<%= i %>" />删除</label><% } %><br />
<% } %>
    <input type="hidden" name="picUrl" value="<%= HttpUtility.HtmlAttributeEncode(string.Join(",", System.Array.ConvertAll(purl, s => s ?? ""))) %>" />
    <input type="hidden" name="imgPos" value="1,2,3,4,5" /><input type="hidden" name="isDel" id="isDel" value="0,0,0,0,0" />
  </td></tr>
  <tr><td>配件</td><td><asp:Repeater ID="rptFittings" runat="server"><ItemTemplate><%# Eval("ProductID") %> <%# Eval("ProductName") %><br /></ItemTemplate></asp:Repeater>
    添加(商品ID,逗号分隔) <input type="text" name="FitPID_new" /> 去掉 <input type="text" name="FitPID_deleted" /></td></tr>
  <tr><td>相关商品</td><td><asp:Repeater ID="rptRltPdts" runat="server"><ItemTemplate><%# Eval("ProductID") %> <%# Eval("ProductName") %><br /></ItemTemplate></asp:Repeater>
    添加(商品ID,逗号分隔) <input type="text" name="RltPID_new" /> 去掉 <input type="text" name="RltPID_deleted" /></td></tr>
  <tr><td>商品描述</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>包装清单</td><td><FTB:FreeTextBox ID="ftbPackingList" runat="server" /></td></tr>
  <tr><td>售后服务</td><td><FTB:FreeTextBox ID="ftbAfterService" runat="server" /></td></tr>
  <tr><td>关键字</td><td><asp:TextBox ID="txtKeyword" runat="server" /></td></tr>
  <tr><td>页面标题</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>Meta Keywords</td><td><asp:TextBox ID="txtMetaKeyword" runat="server" /></td></tr>
  <tr><td>Meta Description</td><td><asp:TextBox ID="txtMetaDescription" runat="server" /></td></tr>
  <tr><td>促销商品</td><td><asp:Repeater ID="rptPrePdts" runat="server"><ItemTemplate><%# Eval("ProductID") %><br /></ItemTemplate></asp:Repeater></td></tr>
  <tr><td>赠品</td><td><asp:Repeater ID="rptPreGifts" runat="server"><ItemTemplate><%# Eval("ProductID") %><br /></ItemTemplate></asp:Repeater></td></tr>
  <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnSaveAndAdd" runat="server" Text="保存并继续添加" OnClick="btnSaveAndAdd_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" /></td></tr>
</table>
<script type="text/javascript">
function addGoods() {
  var t = document.getElementById("goods"), r = t.insertRow(-1);
  r.innerHTML = "<td><input type='hidden' name='id' value='' /><input type='text' name='props' /><input type='hidden' name='propsdesc' value='' /></td>"
    + "<td><input type='text' name='propsname' /></td><td><input type='text' name='price' size='8' /></td><td><input type='text' name='stock' size='6' value='0' /></td>"
    + "<td><input type='text' name='code' /></td><td><input type='button' value='删除' onclick='this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)' /></td>";
}
function beforeSave() {
  var d = [];
  for (var i = 0; i < 5; i++) { var c = document.getElementById("del" + i); d.push(c && c.checked ? "1" : "0"); }
  document.getElementById("isDel").value = d.join(",");
  var names = document.getElementsByName("propsname"), descs = document.getElementsByName("propsdesc");
  for (var j = 0; j < names.length; j++) descs[j].value = names[j].value;
  return true;
}
</script>
</form>
</body>
</html>
