<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyCouponsFavourites" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyCouponsFavourites</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<a href="MyCouponsFavourites.aspx?flag=active">active</a> <a href="MyCouponsFavourites.aspx?flag=used">used</a> <a href="MyCouponsFavourites.aspx?flag=expired">expired</a>
<% BindCoupons("dgList", 20); %>
<asp:DataGrid id="dgList" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:BoundColumn DataField="CouponsCode" />
<asp:BoundColumn DataField="CouponName" />
<asp:BoundColumn DataField="CouponValue" DataFormatString="{0:f2}" />
<asp:BoundColumn DataField="MinMoney" DataFormatString="{0:f2}" />
<asp:BoundColumn DataField="BeginTime" />
<asp:BoundColumn DataField="EndTime" />
<asp:BoundColumn DataField="OrderNo" />
</Columns>
</asp:DataGrid>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
