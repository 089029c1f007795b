<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MemberRegister" %>
<html>
<head><title>MemberRegister</title></head>
<body>
<form id="form1" method="post" runat="server">
<asp:TextBox id="txtName" runat="server" />
<asp:TextBox id="txtPassword" runat="server" />
<asp:TextBox id="txtPassword2" runat="server" />
<asp:CompareValidator id="cvPassword2" runat="server" ControlToValidate="txtPassword" ControlToCompare="txtPassword2" ErrorMessage="两次输入的密码不一致" />
<asp:TextBox id="txtEmail" runat="server" />
<asp:CheckBox id="cbxHideEmail" runat="server" />
<asp:TextBox id="txtAgentMemberName" runat="server" />
<asp:TextBox id="registercode" runat="server" /><img src="image.aspx?type=3" alt="" />
<asp:CheckBox id="cbRegCard" runat="server" />
<asp:TextBox id="txtCardNo" runat="server" />
<asp:TextBox id="txtCardPwd" runat="server" />
<asp:TextBox id="txtQuestion" runat="server" />
<asp:TextBox id="txtAnswer" runat="server" />
<asp:Button id="btnRegister" runat="server" Text="btnRegister" OnClick="btnRegister_Click"/>
<asp:DropDownList id="ddlTopAreas" runat="server" />
<asp:DropDownList id="ddlSubAreas" runat="server" />
<asp:DropDownList id="ddlThirdAreas" runat="server" />
<asp:TextBox id="txtQQ" runat="server" />
<asp:TextBox id="txtMSN" runat="server" />
<asp:TextBox id="txtPhone" runat="server" />
<asp:TextBox id="txtMobile" runat="server" />
</form>
</body>
</html>
