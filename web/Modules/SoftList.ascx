<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.SoftList" %>
<% BindSoftList("0", 10, "dlSoftList", "SoftID", "desc"); %>
<asp:DataList ID="dlSoftList" runat="server" Visible="false"><ItemTemplate><a href='/<%# ShopFolder %>SoftList.aspx?CatID=<%# Eval("CategoryID") %>'><%# Eval("SoftName") %> <%# Eval("SoftVer") %></a></ItemTemplate></asp:DataList>
