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
<asp:TextBox id="logincode" runat="server" />
<asp:DropDownList id="ddlKeepLogin" runat="server" />
<asp:Button id="btnLogin" runat="server" Text="btnLogin" OnClick="btnLogin_Click"/>
<asp:Button id="btnBuyNow" runat="server" Text="btnBuyNow" OnClick="btnBuyNow_Click"/>
<asp:TextBox id="txtName" runat="server" />
<asp:TextBox id="txtPassword" runat="server" />
<asp:TextBox id="txtPassword2" runat="server" />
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
<asp:Button id="btnRegister" runat="server" Text="btnRegister" OnClick="btnRegister_Click"/>
<input type="text" name="keepLogin" />
<input type="text" name="memberName" />
<input type="text" name="memberPass" />
<%= NeedCode %>
</form>
</body>
</html>
