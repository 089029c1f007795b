<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Checkout" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>Checkout</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:TextBox id="txtRName" runat="server" />
<asp:TextBox id="txtRMobile" runat="server" />
<asp:TextBox id="txtRPhone" runat="server" />
<asp:TextBox id="txtRAddress" runat="server" />
<asp:TextBox id="txtREmail" runat="server" />
<asp:TextBox id="txtRPostalcode" runat="server" />
<asp:TextBox id="txt_Date" runat="server" />
<asp:TextBox id="txtRemark" runat="server" />
<asp:CheckBox id="chkInvoice" runat="server" />
<asp:RadioButton id="rbtnInvoiceTypeGeneral" runat="server" />
<asp:RadioButton id="rbtnInvoiceTypeVAT" runat="server" />
<asp:RadioButton id="rbtnInvoiceHeadPerson" runat="server" />
<asp:RadioButton id="rbtnInvoiceHeadCompany" runat="server" />
<asp:TextBox id="txtCompanyName" runat="server" />
<asp:RadioButton id="rbtnInvoiceContentDetails" runat="server" />
<asp:RadioButton id="rbtnInvoiceContentOther" runat="server" />
<asp:TextBox id="txtInvoiceContent" runat="server" />
<asp:RadioButtonList id="rblCoupons" runat="server" />
<select name="ddlTopAreas"><option value="0">请选择地区</option></select>
<select name="ddlSubAreas"><option value="0">请选择地区</option></select>
<select name="ddlThirdAreas"><option value="0">请选择地区</option></select>
<input type="hidden" name="regionnames" />
<div id="areaShipps"></div>
<div id="areaZtds"></div>
<input type="text" name="shipAddr" />
<% if (dtShipping != null) { foreach (System.Data.DataRow r in dtShipping.Rows) { %><label><input type="radio" name="Shipping" value="<%= r["ShippingID"] %>" /><%= Server.HtmlEncode(r["Name"].ToString()) %> <%= r["Price"] %></label><% } } %>
<% if (dtPayment != null) { foreach (System.Data.DataRow r in dtPayment.Rows) { %><label><input type="radio" name="rbPayType" value="<%= r["PaymentID"] %>" /><%= Server.HtmlEncode(r["Name"].ToString()) %></label><% } } %>
<input type="text" name="ddlDate" />
<input type="text" name="ddlShippTime" />
<input type="text" name="cbAdvPay" />
<input type="checkbox" name="isSaveAddr" value="1" />
<asp:Button id="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click"/>
<%= CartID %>
<%= couponsCode %>
<%= scoreRate %>
<%= usedScore %>
<%= sid %>
<%= goodsnumber %>
<%= totalnumber %>
<%= totalmoney %>
<%= totalscore %>
<%= promotionprice %>
<%= totalweight %>
<% if (dtSuit != null) { %><table><% foreach (System.Data.DataRow r in dtSuit.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtPdt != null) { %><table><% foreach (System.Data.DataRow r in dtPdt.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtGift != null) { %><table><% foreach (System.Data.DataRow r in dtGift.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtAddress != null) { %><table><% foreach (System.Data.DataRow r in dtAddress.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtShipping != null) { %><table><% foreach (System.Data.DataRow r in dtShipping.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtCoupon != null) { %><table><% foreach (System.Data.DataRow r in dtCoupon.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtSendCoupon != null) { %><table><% foreach (System.Data.DataRow r in dtSendCoupon.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<script type="text/javascript">
// The area lists from get_all_regions.aspx: for each top area its row, its sub areas, its sub areas by parent, its third areas by parent.
var areaData = [];
function areaSel(n) { return document.getElementsByName(n)[0]; }
function areaFill(sel, rows, keep) {
  var v = keep || sel.value; sel.length = 0; sel.options[0] = new Option("请选择地区", "0");
  for (var i = 0; i < rows.length; i++) sel.options[sel.length] = new Option(rows[i][0], rows[i][1]);
  sel.value = v; if (sel.selectedIndex < 0) sel.value = "0";
}
function areaTop(id) { for (var i = 0; i < areaData.length; i += 4) if (areaData[i][1] == id) return i; return -1; }
function areaSubs() { var i = areaTop(areaSel("ddlTopAreas").value); areaFill(areaSel("ddlSubAreas"), i < 0 ? [] : areaData[i + 1].slice(1)); areaThirds(); }
function areaThirds() {
  var i = areaTop(areaSel("ddlTopAreas").value), sub = areaSel("ddlSubAreas").value, rows = [];
  if (i >= 0) for (var k = 0; k + 1 < areaData[i + 3].length; k += 2) if (areaData[i + 3][k] == sub) rows.push(areaData[i + 3][k + 1]);
  areaFill(areaSel("ddlThirdAreas"), rows); areaChanged();
}
function areaLoad(ids) {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () {
    if (x.readyState != 4) return;
    areaData = JSON.parse(x.responseText.replace(/^var data =/, ""));
    var top = areaSel("ddlTopAreas"), tops = [];
    for (var i = 0; i < areaData.length; i += 4) tops.push(areaData[i]);
    if (top.length <= 1) areaFill(top, tops, ids[0]);
    areaSubs();
    if (ids[1]) { areaSel("ddlSubAreas").value = ids[1]; areaThirds(); }
    if (ids[2]) { areaSel("ddlThirdAreas").value = ids[2]; areaChanged(); }
  };
  x.open("GET", "get_all_regions.aspx?r=" + Math.random(), true); x.send(null);
  areaSel("ddlTopAreas").onchange = areaSubs; areaSel("ddlSubAreas").onchange = areaThirds; areaSel("ddlThirdAreas").onchange = areaChanged;
}
// The shippings and fees for the chosen area (Action=GetShipps) and its pick-up points (Action=GetZtds).
function areaChanged() {
  var ids = [areaSel("ddlTopAreas"), areaSel("ddlSubAreas"), areaSel("ddlThirdAreas")], id = "0", names = "";
  // regionnames: "top,sub,third," as the saved addresses hold it (MyAddresses, ModifyPay split the address at commas)
  for (var i = 0; i < ids.length; i++) { if (ids[i].value != "0") { id = ids[i].value; names += ids[i].options[ids[i].selectedIndex].text; } names += ","; }
  areaSel("regionnames").value = names;
  if (id == "0") { document.getElementById("areaShipps").innerHTML = document.getElementById("areaZtds").innerHTML = ""; return; }
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () {
    if (x.readyState != 4) return;
    var rows = JSON.parse(x.responseText).Shippings || [], h = "";
    for (var i = 0; i < rows.length; i++) h += rows[i].Name + " " + rows[i].Price + "<br />";
    document.getElementById("areaShipps").innerHTML = h;
  };
  x.open("GET", "Checkout.aspx?type=ajax&Action=GetShipps&sid=<%= sid %>&aid=" + id + "&AreaIDForPrice=" + id + "&p=<%= totalmoney %>&w=<%= totalweight %>&r=" + Math.random(), true); x.send(null);
  var z = new XMLHttpRequest();
  z.onreadystatechange = function () {
    if (z.readyState != 4) return;
    var rows = JSON.parse(z.responseText).Ztd || [], h = "";
    for (var i = 0; i < rows.length; i++) h += "<label><input type='radio' name='rbZtd' value='" + rows[i].ZtdNo + "' />" + rows[i].ZtdName + " " + rows[i].Address + "</label><br />";
    document.getElementById("areaZtds").innerHTML = h;
  };
  z.open("GET", "Checkout.aspx?type=ajax&Action=GetZtds&AreaID=" + id + "&r=" + Math.random(), true); z.send(null);
}
areaLoad([]);
</script>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
