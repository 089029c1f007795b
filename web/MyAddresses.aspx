<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyAddresses" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<html>
<head><title>MyAddresses</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click"/>
<asp:DataList id="dlAddress" runat="server" >
<ItemTemplate>
<%# Eval("ReceiverName") %> <%# Eval("ReceiverAddress") %> <%# Eval("ReceiverZip") %> <%# Eval("ReceiverPhone") %> <%# Eval("ReceiverMobile") %> <%# Eval("ReceiverEmail") %>
<a href='MyAddresses.aspx?action=update&amp;receiverID=<%# Eval("ReceiverAddressID") %>'>Edit</a>
<a href='MyAddresses.aspx?action=delete&amp;receiverID=<%# Eval("ReceiverAddressID") %>'>Delete</a>
</ItemTemplate>
</asp:DataList>
<asp:DropDownList id="ddlSubAreas" runat="server" />
<asp:DropDownList id="ddlThirdAreas" runat="server" />
<asp:DropDownList id="ddlTopAreas" runat="server" />
<input type="hidden" id="hideAddressIDs" runat="server" />
<asp:TextBox id="txtRAddress" runat="server" />
<asp:TextBox id="txtREmail" runat="server" />
<asp:TextBox id="txtRMobile" runat="server" />
<asp:TextBox id="txtRName" runat="server" />
<asp:TextBox id="txtRPhone" runat="server" />
<asp:TextBox id="txtRPostalcode" runat="server" />
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
