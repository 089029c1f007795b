<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.AdvCharge" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>AdvCharge</title></head>
<body>
<form id="form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<select name="ddlCurrency" onchange="var x=new XMLHttpRequest();x.open('GET','AdvCharge.aspx?type=ajax&Action=BindPaymentByCurrencyID&CurrencyID='+this.value,false);x.send();document.getElementById('payments').innerHTML=x.responseText;"><%= BindCurrency() %></select><table id="payments"></table>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
