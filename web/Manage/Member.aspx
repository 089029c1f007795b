<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Member" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>会员列表</title>
</head>
<body>
<form id="form1" runat="server">
<h2>会员列表</h2>
<table>
  <tr><td>bt_ExportPart</td><td><asp:Button ID="bt_ExportPart" runat="server" Text="bt_ExportPart" OnClick="bt_ExportPart_Click" /></td></tr>
  <tr><td>bt_Export</td><td><asp:Button ID="bt_Export" runat="server" Text="bt_Export" OnClick="bt_Export_Click" /></td></tr>
  <tr><td>chkItem</td><td><input type="text" name="chkItem" /></td></tr>
  <tr><td>ddlKeyType</td><td><input type="text" name="ddlKeyType" /></td></tr>
  <tr><td>ddlSubAreas</td><td><input type="text" name="ddlSubAreas" /></td></tr>
  <tr><td>ddlThirdAreas</td><td><input type="text" name="ddlThirdAreas" /></td></tr>
  <tr><td>ddlTopAreas</td><td><input type="text" name="ddlTopAreas" /></td></tr>
  <tr><td>selFrom</td><td><input type="text" name="selFrom" /></td></tr>
  <tr><td>selGroup</td><td><input type="text" name="selGroup" /></td></tr>
  <tr><td>selSex</td><td><input type="text" name="selSex" /></td></tr>
  <tr><td>txtEndMoney</td><td><input type="text" name="txtEndMoney" /></td></tr>
  <tr><td>txtEndScore</td><td><input type="text" name="txtEndScore" /></td></tr>
  <tr><td>txtEndTime</td><td><input type="text" name="txtEndTime" /></td></tr>
  <tr><td>txtKeyword</td><td><input type="text" name="txtKeyword" /></td></tr>
  <tr><td>txtStartMoney</td><td><input type="text" name="txtStartMoney" /></td></tr>
  <tr><td>txtStartScore</td><td><input type="text" name="txtStartScore" /></td></tr>
  <tr><td>txtStartTime</td><td><input type="text" name="txtStartTime" /></td></tr>
</table>
<p><a href="MemberAdd.aspx">添加会员</a> | <a href="MemberGroup.aspx">会员组</a> | <a href="AdvancePayment.aspx">预存款</a></p>
<div id="memberList"></div>
</form>
<script type="text/javascript">
// the list comes from Member.aspx?type=ajax&Action=GetList (JSON)
function loadMembers(page) {
  var x = new XMLHttpRequest();
  x.open("GET", "Member.aspx?type=ajax&Action=GetList&Page=" + page, true);
  x.onload = function () {
    var d = JSON.parse(x.responseText), h = "<table border='1'><tr><th>ID</th><th>会员名</th><th>姓名</th><th>Email</th><th>会员组</th><th>积分</th><th>预存款</th><th>状态</th><th></th></tr>";
    for (var i = 0; i < (d.Member || []).length; i++) {
      var m = d.Member[i];
      h += "<tr><td>" + m.MemberID + "</td><td>" + m.Name + "</td><td>" + m.RealName + "</td><td>" + m.Email + "</td><td>" + m.GroupName + "</td><td>" + m.Score + "</td><td>" + m.AdvancePayment + "</td><td>" + m.Status + "</td><td><a href='MemberAdd.aspx?MemberID=" + m.MemberID + "'>修改</a> <a href='AdvancePaymentAdd.aspx?MemberID=" + m.MemberID + "'>预存款</a></td></tr>";
    }
    document.getElementById("memberList").innerHTML = h + "</table>共 " + d.totalCount + " 个会员";
  };
  x.send();
}
loadMembers(1);
</script>
</body>
</html>
