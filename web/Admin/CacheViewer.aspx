<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.CacheViewer" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>CacheViewer</title></head>
<body>
<form id="Form1" runat="server">
<asp:Literal ID="litCount" runat="server" />
<asp:LinkButton ID="lbRemoveAll" runat="server" />
<asp:DataGrid ID="dgCachedItems" runat="server" AutoGenerateColumns="false">
<Columns><asp:TemplateColumn><ItemTemplate><asp:Literal ID="CacheItemName" runat="server" /> <asp:Literal ID="Counter" runat="server" /></ItemTemplate></asp:TemplateColumn></Columns>
</asp:DataGrid>
<asp:LinkButton ID="lbtUpdate" runat="server" />
<asp:LinkButton ID="lbtUpdateList" runat="server" />
<asp:LinkButton ID="lbtUpdateNews" runat="server" />
<asp:LinkButton ID="lbtUpdatePrice" runat="server" />
<asp:LinkButton ID="lbtUpdateSearch" runat="server" />
<asp:HyperLink ID="hlRefresh" runat="server" />
</form>
</body>
</html>
