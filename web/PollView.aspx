<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.PollView" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><asp:Literal ID="ltTitle" runat="server" /></title></head>
<body>
<asp:Literal ID="ltPoll" runat="server" />
<%= GetPoll() %>
<form id="form1" runat="server">
<uc:Footer ID="Footer1" runat="server" />
<asp:Literal ID="CopyRight" runat="server" />
</form>
</body>
</html>
