<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.DownHotList" %>
<% BindDownHotList(10); %>
<div class="downhotlist"><asp:Repeater ID="rptSoftHotList" runat="server"><ItemTemplate><a href='SoftList.aspx?CatID=<%# Eval("CategoryID") %>'><%# Eval("SoftName") %> <%# Eval("SoftVer") %></a><br /></ItemTemplate></asp:Repeater></div>
