<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.TelAsk" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>电话咨询</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="form2" runat="server">
<h2>电话咨询</h2>
<table>
  <tr><td>bt_ExportPart</td><td><asp:Button ID="bt_ExportPart" runat="server" Text="bt_ExportPart" OnClick="bt_ExportPart_Click" /></td></tr>
  <tr><td>bt_Export</td><td><asp:Button ID="bt_Export" runat="server" Text="bt_Export" OnClick="bt_Export_Click" /></td></tr>
  <tr><td>chkItem</td><td><input type="text" name="chkItem" /></td></tr>
  <tr><td>ddlKeyType</td><td><input type="text" name="ddlKeyType" /></td></tr>
  <tr><td>selStatus</td><td><input type="text" name="selStatus" /></td></tr>
  <tr><td>txtEndTime</td><td><input type="text" name="txtEndTime" /></td></tr>
  <tr><td>txtKeyword</td><td><input type="text" name="txtKeyword" /></td></tr>
  <tr><td>txtStartTime</td><td><input type="text" name="txtStartTime" /></td></tr>
</table>
<div id="list"></div>
<script type="text/javascript">
function telActions(r) { var id; for (var k in r) { id = r[k]; break; } return "<a href='javascript:void(0)' onclick='if (confirm(\"确定？\")) plainGet(\"TelAsk.aspx?type=ajax&Action=Delete&ids=" + id + "\", function () { load(1); })'>删除</a>"; }
function load(p) { plainList("TelAsk.aspx?type=ajax&Action=GetList", "TelAsk", "list", telActions, p); }
load(1);
</script>
</form>
</body>
</html>
