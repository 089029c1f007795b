<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.BulletinScroll" %>
<marquee class="bulletinscroll"><asp:Repeater ID="rptBulletin" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>bulletin-<%# Eval("ArticleID") %>.html'><%# Eval("Title") %></a> </ItemTemplate></asp:Repeater></marquee>
