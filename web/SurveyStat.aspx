<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.SurveyStat" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= detail != null ? detail.Title : "" %></title></head>
<body>
<form id="Form1" runat="server">
<% if (detail != null) { %>
<h1><%= detail.Title %></h1>
<div class="desc"><%= detail.Description %></div>
<% } %>
<asp:Repeater ID="rptSurveyItem" runat="server"><ItemTemplate>
<dl><dt><%# Eval("Title") %> (<%# Eval("TotalVot") %>)</dt>
<asp:Repeater ID="rptOptions" runat="server" DataSource='<%# BindOptions(Convert.ToInt32(Eval("SurveyItemID"))) %>'><ItemTemplate>
<dd><%# Eval("OptionName") %> <%# Eval("VotCount") %> <%# GetPercent(Eval("VotCount").ToString(), Convert.ToInt32(Eval("SurveyItemID"))) %>%</dd>
</ItemTemplate></asp:Repeater>
</dl>
</ItemTemplate></asp:Repeater>
</form>
</body>
</html>
