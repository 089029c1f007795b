<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.SurveyShow" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= detail != null ? detail.Title : "" %></title></head>
<body>
<form id="Form1" runat="server"></form>
<% if (detail != null) { %>
<h1><%= detail.Title %></h1>
<div class="desc"><%= detail.Description %></div>
<% } %>
<form action="/<%= ShopFolder %>SurveyStat.aspx" method="post">
<input type="hidden" name="surveyID" value="<%= Server.HtmlEncode(Request.QueryString["SID"] ?? "") %>" />
<input type="hidden" name="items" value="<%= items %>" />
<asp:Repeater ID="rptSurveyItem" runat="server"><ItemTemplate>
<dl><dt><%# Eval("Title") %></dt>
<asp:Repeater ID="rptOptions" runat="server" DataSource='<%# BindOptions(Convert.ToInt32(Eval("SurveyItemID"))) %>'><ItemTemplate>
<dd><label><input type='<%# GetChoiceType(Convert.ToInt32(Eval("SurveyItemID"))) %>' name='item_<%# Eval("SurveyItemID") %>' value='<%# Eval("SurveyOptionID") %>' /> <%# Eval("OptionName") %></label></dd>
</ItemTemplate></asp:Repeater>
</dl>
</ItemTemplate></asp:Repeater>
<input type="submit" value="OK" />
</form>
</body>
</html>
