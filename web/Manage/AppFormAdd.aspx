<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AppFormAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AppFormAdd</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>txtMemberName</td><td><asp:TextBox ID="txtMemberName" runat="server" /></td></tr>
  <tr><td>txtOrderNo</td><td><asp:TextBox ID="txtOrderNo" runat="server" /></td></tr>
  <tr><td>rblRepaireType</td><td><asp:RadioButtonList ID="rblRepaireType" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">退货</asp:ListItem><asp:ListItem Value="2">换货</asp:ListItem><asp:ListItem Value="3">维修</asp:ListItem><asp:ListItem Value="4">退款</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtReason</td><td><asp:TextBox ID="txtReason" runat="server" /></td></tr>
  <tr><td>rblRefundType</td><td><asp:RadioButtonList ID="rblRefundType" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">退到预存款</asp:ListItem><asp:ListItem Value="2">退到银行账户</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtBankName</td><td><asp:TextBox ID="txtBankName" runat="server" /></td></tr>
  <tr><td>txtBankAccount</td><td><asp:TextBox ID="txtBankAccount" runat="server" /></td></tr>
  <tr><td>txtAccountName</td><td><asp:TextBox ID="txtAccountName" runat="server" /></td></tr>
  <tr><td>txtReceiverAddress</td><td><asp:TextBox ID="txtReceiverAddress" runat="server" /></td></tr>
  <tr><td>txtReceiverName</td><td><asp:TextBox ID="txtReceiverName" runat="server" /></td></tr>
  <tr><td>txtMobile</td><td><asp:TextBox ID="txtMobile" runat="server" /></td></tr>
  <tr><td>btnSubmit</td><td><asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" /></td></tr>
</table>
<input type="hidden" name="orderNo" id="orderNo" /><input type="hidden" name="membername" id="membername" /><input type="hidden" name="memberid" id="memberid" value="-1" />
<p><input type="button" value="查询订单商品" onclick="loadProducts()" /></p>
<table border="1" cellspacing="0" id="pdts"><tr><th>选择</th><th>商品</th><th>数量</th></tr></table>
<script type="text/javascript">
function loadProducts() {
  var no = document.getElementById("txtOrderNo").value, mn = document.getElementById("txtMemberName").value;
  document.getElementById("orderNo").value = no; document.getElementById("membername").value = mn;
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () {
    if (x.readyState != 4) return;
    var t = document.getElementById("pdts"), d;
    try { d = eval("(" + x.responseText + ")"); } catch (e) { alert(x.responseText); return; }
    if (d.OrderExist != "true") { alert(d.ErrorMsg); return; }
    while (t.rows.length > 1) t.deleteRow(1);
    for (var i = 0; i < d.Products.length; i++) {
      var p = d.Products[i], tr = t.insertRow(-1);
      if (p.MemberID) document.getElementById("memberid").value = p.MemberID;
      tr.innerHTML = "<td><input type='checkbox' onclick='pick(this)' /></td><td>" + p.ProductName + "</td><td><input type='text' size='4' value='" + p.Quantity + "' /></td>";
      tr.data = p;
    }
  };
  x.open("GET", "AppFormAdd.aspx?type=ajax&Action=GetProducts&OrderNo=" + encodeURIComponent(no) + "&membername=" + encodeURIComponent(mn) + "&r=" + Math.random(), true);
  x.send(null);
}
// A checked product posts its gid, pid, pno, pname and pnum.
function pick(cb) {
  var tr = cb.parentNode.parentNode, p = tr.data, h = tr.cells[0];
  var old = h.getElementsByTagName("span"); if (old.length) h.removeChild(old[0]);
  if (!cb.checked) return;
  var s = document.createElement("span");
  s.innerHTML = "<input type='hidden' name='gid' value='" + p.GoodsID + "' /><input type='hidden' name='pid' value='" + p.ProductID + "' />"
    + "<input type='hidden' name='pno' value='" + p.ProductNo + "' /><input type='hidden' name='pname' value='" + p.ProductName + "' />"
    + "<input type='hidden' name='pnum' value='" + tr.cells[2].getElementsByTagName("input")[0].value + "' />";
  h.appendChild(s);
}
</script>
</form>
</body>
</html>
