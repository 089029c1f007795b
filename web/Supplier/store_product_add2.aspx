<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.store_product_add2" %>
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
<tr><td>参数</td><td><asp:Label ID="lbParas" runat="server" /><input type="hidden" name="paras" value='"paras":[]' /></td></tr>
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
</body>
</html>
