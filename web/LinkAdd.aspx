<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.LinkAdd" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<asp:DataList ID="dlTopNav" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:TextBox ID="txtName" runat="server" />
<asp:TextBox ID="txtUrl" runat="server" />
<asp:TextBox ID="txtLogo" runat="server" /> <%= GetRemark() %>
<asp:TextBox ID="txtremark" runat="server" TextMode="MultiLine" />
<asp:CheckBox ID="cbTop" runat="server" />
<asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" OnClick="btnCancel_Click" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
