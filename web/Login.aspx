<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Login" %>
<html>
<head><title>Login</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:LinkButton id="lbtLogin" runat="server" Text="lbtLogin" />
<asp:DataList id="dlTopNav" runat="server" >
<ItemTemplate>
</ItemTemplate>
</asp:DataList>
<asp:CheckBox id="cbxRemName" runat="server" />
<asp:CheckBox id="cbxAutoLogin" runat="server" />
<asp:TextBox id="txtUserName" runat="server" />
<asp:TextBox id="txtPass" runat="server" />
<asp:TextBox id="logincode" runat="server" /><img src="image.aspx?type=1" alt="" />
<asp:DropDownList id="ddlKeepLogin" runat="server">
<asp:ListItem Value="0">1 hour</asp:ListItem>
<asp:ListItem Value="1">1 day</asp:ListItem>
<asp:ListItem Value="7">1 week</asp:ListItem>
<asp:ListItem Value="30">1 month</asp:ListItem>
<asp:ListItem Value="365">1 year</asp:ListItem>
</asp:DropDownList>
<asp:Button id="btnLogin" runat="server" Text="btnLogin" OnClick="btnLogin_Click"/>
<asp:Button id="btnBuyNow" runat="server" Text="btnBuyNow" OnClick="btnBuyNow_Click"/>
<asp:TextBox id="txtName" runat="server" />
<asp:TextBox id="txtPassword" runat="server" />
<asp:TextBox id="txtPassword2" runat="server" />
<asp:CompareValidator id="cvPassword2" runat="server" ControlToValidate="txtPassword" ControlToCompare="txtPassword2" ErrorMessage="两次输入的密码不一致" ValidationGroup="register" />
<asp:TextBox id="txtEmail" runat="server" />
<asp:CheckBox id="cbxHideEmail" runat="server" />
<asp:TextBox id="txtAgentMemberName" runat="server" />
<asp:DropDownList id="ddlBankGroup" runat="server" />
<asp:TextBox id="registercode" runat="server" />
<asp:CheckBox id="cbRegCard" runat="server" />
<asp:TextBox id="txtCardNo" runat="server" />
<asp:TextBox id="txtCardPwd" runat="server" />
<asp:TextBox id="txtQuestion" runat="server" />
<asp:TextBox id="txtAnswer" runat="server" />
<asp:Button id="btnRegister" runat="server" Text="btnRegister" OnClick="btnRegister_Click" ValidationGroup="register"/>
<%= NeedCode %>
</form>
</body>
</html>
