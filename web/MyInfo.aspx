<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyInfo" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyInfo</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:TextBox id="txtQuestion" runat="server" />
<asp:TextBox id="txtAnswer" runat="server" />
<asp:TextBox id="txtEmail" runat="server" />
<asp:TextBox id="txtRealName" runat="server" />
<asp:TextBox id="txtPhone" runat="server" />
<asp:TextBox id="txtMobile" runat="server" />
<asp:TextBox id="txtQQ" runat="server" />
<asp:TextBox id="txtMSN" runat="server" />
<asp:RadioButtonList id="rblSex" runat="server"><asp:ListItem Value="1">Male</asp:ListItem><asp:ListItem Value="0">Female</asp:ListItem></asp:RadioButtonList>
<asp:TextBox id="txtBirthday" runat="server" />
<asp:DropDownList id="ddlTopAreas" runat="server" />
<asp:DropDownList id="ddlSubAreas" runat="server" />
<asp:DropDownList id="ddlThirdAreas" runat="server" />
<input type="hidden" id="hideAddressIDs" runat="server" />
<asp:TextBox id="txtAddress" runat="server" />
<asp:TextBox id="txtPostCode" runat="server" />
<asp:Button id="btnRegister" runat="server" Text="btnRegister" OnClick="btnRegister_Click"/>
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" />
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
