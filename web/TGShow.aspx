<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.TGShow" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<script runat="server">
// The group-buy product's field (first row of dtTGPdt), or "" where the row or column is missing.
string TG(string col) { return dtTGPdt != null && dtTGPdt.Rows.Count > 0 && dtTGPdt.Columns.Contains(col) ? dtTGPdt.Rows[0][col].ToString() : ""; }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= TG("ProductName") %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<h1><%= TG("ProductName") %></h1>
<div class="info" data-rid="<%= TG("RuleID") %>" data-pid="<%= TG("ProductID") %>" data-gid="<%= TG("GoodsID") %>"><%= TG("MarketPrice") %> <%= TG("PmtPrice") %> <%= TG("BeginTime") %> - <%= TG("EndTime") %></div>
<div class="desc"><%= TG("Description") %></div>
<asp:TextBox ID="txtQuantity" runat="server" Text="1" />
<asp:TextBox ID="txtRName" runat="server" />
<asp:TextBox ID="txtRAddress" runat="server" />
<asp:TextBox ID="txtRPostalcode" runat="server" />
<asp:TextBox ID="txtRPhone" runat="server" />
<asp:TextBox ID="txtRMobile" runat="server" />
<input type="button" value="TuanGou" onclick="doTuanGou()" /> <span id="tgResult"></span>
<script type="text/javascript">
// Joins the group buy through the page's own ajax action (TGShow.aspx.cs DoTuanGou: rid, pid, gid, receiver, qty).
function doTuanGou() {
  var i = document.querySelector(".info"), v = function (id) { return encodeURIComponent(document.getElementById(id).value); };
  var x = new XMLHttpRequest();
  x.open("GET", "TGShow.aspx?type=ajax&action=doTuanGou&rid=" + i.getAttribute("data-rid") + "&pid=" + i.getAttribute("data-pid") + "&gid=" + i.getAttribute("data-gid")
    + "&rname=" + v("txtRName") + "&raddr=" + v("txtRAddress") + "&rcode=" + v("txtRPostalcode") + "&rphone=" + v("txtRPhone") + "&rmobile=" + v("txtRMobile") + "&qty=" + v("txtQuantity"), true);
  x.onreadystatechange = function () { if (x.readyState == 4) document.getElementById("tgResult").innerHTML = JSON.parse(x.responseText).errormsg; };
  x.send(null);
}
</script>
<%= BindRecord() %>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="true" />
<asp:Repeater ID="rptPdts1" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPdts2" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPdts3" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
