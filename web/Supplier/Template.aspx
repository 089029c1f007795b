<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Template" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Repeater ID="rptTemplate" runat="server">
  <HeaderTemplate>当前模板: <%# currTemplate %><br /></HeaderTemplate>
  <ItemTemplate><div class="template"><%# Eval("Logo") %><br /><%# Eval("Name") %> (<%# Eval("Folder") %>) 版本 <%# Eval("Version") %> <%# Eval("Author") %> <%# Eval("CreateDate") %>
    <%# Convert.ToString(Eval("Folder")) == currTemplate ? "使用中" : "<a href=\"Template.aspx?type=ajax&amp;action=SaveTemplate&amp;tname=" + Eval("Folder") + "\" onclick=\"var x = new XMLHttpRequest(); x.open('GET', this.href, false); x.send(); alert(x.responseText); location.reload(); return false;\">使用此模板</a>" %></div></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
