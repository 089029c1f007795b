<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.UserNewlyViewProducts" %>
<% BindNewylyViewProducts(5, "dlProducts"); %>
<asp:DataList ID="dlProducts" runat="server" RepeatColumns="5" Visible="false"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><b><%# Eval("MemberPrice", "{0:f2}") %></b></div></ItemTemplate></asp:DataList>
