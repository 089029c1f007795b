<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.CatalogueOrder" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="LeftNavTop2Level" Src="Modules/LeftNavTop2Level.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Brand" Src="Modules/Brand.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>CatalogueOrder</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:LeftNavTop2Level id="LeftNavTop2Level1" runat="server" />
<uc1:Brand id="Brand1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:Literal id="ltrAD" runat="server" />
<asp:DropDownList id="ddlVersions" runat="server" />
<asp:DataList id="dlCategory" runat="server" >
<ItemTemplate><label><input type="checkbox" name="cbx_category" value="<%# Eval("CategoryID") %>" /><%# Eval("Name") %></label>
</ItemTemplate>
</asp:DataList>
<asp:DropDownList id="ddlTopAreas" runat="server" />
<asp:DropDownList id="ddlSubAreas" runat="server" />
<asp:DropDownList id="ddlThirdAreas" runat="server" />
<asp:TextBox id="txtAddress" runat="server" />
<asp:TextBox id="txtPostCode" runat="server" />
<asp:TextBox id="txtReceiver" runat="server" />
<asp:TextBox id="txtMobile" runat="server" />
<asp:TextBox id="txtTel" runat="server" />
<asp:TextBox id="txtEmail" runat="server" />
<asp:TextBox id="txtRemark" runat="server" />
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click"/>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
