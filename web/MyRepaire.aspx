<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyRepaire" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyRepaire</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:DataGrid id="dgList" runat="server"><Columns><asp:HyperLinkColumn DataNavigateUrlField="ANo" DataNavigateUrlFormatString="MyRepairDetail.aspx?ano={0}" DataTextField="ANo" /><asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# GetStatus((bool)Eval("CanRefund"), (int)Eval("IsConfirm"), (bool)Eval("IsReturn"), (bool)Eval("ReturnConfirm"), (bool)Eval("IsSend"), (bool)Eval("SendConfirm"), (int)Eval("IsCompleted")) %></ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid>
<asp:TextBox id="txtOrderNo" runat="server" onchange="getProducts(this.value)" />
<asp:RadioButtonList id="rblRepaireType" runat="server"><asp:ListItem Value="1">退货</asp:ListItem><asp:ListItem Value="2">换货</asp:ListItem><asp:ListItem Value="3">维修</asp:ListItem></asp:RadioButtonList>
<asp:TextBox id="txtReason" runat="server" />
<asp:RadioButtonList id="rblRefundType" runat="server"><asp:ListItem Value="1">退到预存款</asp:ListItem><asp:ListItem Value="2">退到银行账户</asp:ListItem></asp:RadioButtonList>
<asp:TextBox id="txtBankName" runat="server" />
<asp:TextBox id="txtBankAccount" runat="server" />
<asp:TextBox id="txtBankAccount2" runat="server" />
<asp:TextBox id="txtAccountName" runat="server" />
<asp:TextBox id="txtReceiverAddress" runat="server" />
<asp:TextBox id="txtReceiverName" runat="server" />
<asp:TextBox id="txtMobile" runat="server" />
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click"/>
<input type="hidden" name="orderNo" id="orderNo" />
<div id="products"></div>
<script type="text/javascript">
// the order's goods from the page's GetProducts action; each line posts gid, pid, pno, pname and the quantity pnum
function getProducts(no) {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () {
    if (x.readyState != 4) return;
    var d = eval("(" + x.responseText + ")"), h = "";
    if (d.OrderExist != "true") { document.getElementById("products").innerHTML = d.ErrorMsg; return; }
    document.getElementById("orderNo").value = no;
    for (var i = 0; i < d.Products.length; i++) {
      var p = d.Products[i];
      h += "<p>" + p.ProductName + " <input type='hidden' name='gid' value='" + p.GoodsID + "' /><input type='hidden' name='pid' value='" + p.ProductID + "' />"
        + "<input type='hidden' name='pno' value='" + p.ProductNo + "' /><input type='hidden' name='pname' value='" + p.ProductName + "' />"
        + "<input type='text' name='pnum' value='" + p.Quantity + "' /></p>";
    }
    document.getElementById("products").innerHTML = h;
  };
  x.open("GET", "MyRepaire.aspx?type=ajax&Action=GetProducts&stype=3&OrderNo=" + encodeURIComponent(no) + "&r=" + Math.random(), true); x.send(null);
}
</script>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
