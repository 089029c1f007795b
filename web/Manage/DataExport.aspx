<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.DataExport" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>DataExport</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
<tr><td><input type="button" id="btn_insert_wd_sheet_master" value="同步订单到ERP" onclick="sync(this.id)" /></td></tr>
<tr><td><input type="button" id="btn_vip_webtopos" value="同步会员到ERP" onclick="sync(this.id)" /></td></tr>
<tr><td><input type="button" id="btn_update_product_storage" value="从ERP同步库存" onclick="sync(this.id)" /></td></tr>
<tr><td><input type="button" id="btn_update_orders_status" value="从ERP同步订单状态" onclick="sync(this.id)" /></td></tr>
</table>
<script type="text/javascript">
function sync(action) {
  var x = new XMLHttpRequest();
  x.open("GET", "DataExport.aspx?type=ajax&Action=" + action, true);
  x.onreadystatechange = function () { if (x.readyState == 4) alert(x.responseText); };
  x.send(null);
}
</script>
</form>
</body>
</html>
