<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Poll" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Poll</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="PollID">
<Columns><asp:BoundColumn DataField="PollID" HeaderText="PollID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
