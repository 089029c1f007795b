<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.StorageCheckAdd" %>
<%@ Register TagPrefix="uc1" TagName="SearchPdts" Src="Modules/SearchPdts.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加盘点</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加盘点</h2>
<p><a href="StorageCheck.aspx">盘点列表</a></p>
<p>期号：<asp:TextBox ID="txtIssue" runat="server" /></p>
<uc1:SearchPdts ID="SearchPdts1" runat="server" />
<p><input type="button" value="搜索货品" onclick="searchGoods(1)" /> <input type="button" value="加入选中货品" onclick="addChecked()" />
  货品ID：<input type="text" id="manualGid" size="6" /> <input type="button" value="加入" onclick="addRow(document.getElementById('manualGid').value, '')" /></p>
<div id="goodsList"></div>
<table border="1" cellspacing="0" id="checkRows">
  <tr><th>货品ID</th><th>名称</th><th>类型</th><th>数量</th><th>备注</th><th></th></tr>
</table>
<p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
<script type="text/javascript">
function searchGoods(p) {
  var q = "get_goods_for_suit.ashx?pageno=" + p + "&cid=" + document.getElementById("CatID").value + "&bid=" + document.getElementById("BrandIDs").value
    + "&keyword=" + encodeURIComponent(document.getElementById("keyword").value) + "&r=" + Math.random();
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) document.getElementById("goodsList").innerHTML = x.responseText; };
  x.open("GET", q, true); x.send(null);
}
function addRow(gid, name) {
  if (!gid) return;
  var tr = document.getElementById("checkRows").insertRow(-1);
  tr.innerHTML = "<td>" + gid + "<input type='hidden' name='gid' value='" + gid + "' /></td><td>" + name + "</td>"
    + "<td><select name='checktypes'><option value='1'>盘盈</option><option value='0'>盘亏</option></select></td>"
    + "<td><input type='text' name='addnum' size='5' value='0' /></td><td><input type='text' name='remark' /></td>"
    + "<td><a href='javascript:void(0)' onclick='this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)'>移除</a></td>";
}
function addChecked() {
  var boxes = document.getElementsByName("check_product");
  for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) {
    var n = boxes[i].parentNode.parentNode.querySelector(".pname");
    addRow(boxes[i].value, n ? n.innerText : "");
  }
}
</script>
</form>
</body>
</html>
