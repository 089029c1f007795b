<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyAddresses" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<html>
<head><title>MyAddresses</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click"/>
<asp:DataList id="dlAddress" runat="server" >
<ItemTemplate>
<%# Eval("ReceiverName") %> <%# Eval("ReceiverAddress") %> <%# Eval("ReceiverZip") %> <%# Eval("ReceiverPhone") %> <%# Eval("ReceiverMobile") %> <%# Eval("ReceiverEmail") %>
<a href='MyAddresses.aspx?action=update&amp;receiverID=<%# Eval("ReceiverAddressID") %>'>Edit</a>
<a href='MyAddresses.aspx?action=delete&amp;receiverID=<%# Eval("ReceiverAddressID") %>'>Delete</a>
</ItemTemplate>
</asp:DataList>
<asp:DropDownList id="ddlSubAreas" runat="server" />
<asp:DropDownList id="ddlThirdAreas" runat="server" />
<asp:DropDownList id="ddlTopAreas" runat="server" />
<input type="hidden" id="hideAddressIDs" runat="server" />
<asp:TextBox id="txtRAddress" runat="server" />
<asp:TextBox id="txtREmail" runat="server" />
<asp:TextBox id="txtRMobile" runat="server" />
<asp:TextBox id="txtRName" runat="server" />
<asp:TextBox id="txtRPhone" runat="server" />
<asp:TextBox id="txtRPostalcode" runat="server" />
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
function areaChanged() { }
areaLoad(document.getElementById("hideAddressIDs").value.split(","));
</script>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
