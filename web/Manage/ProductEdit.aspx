<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductEdit" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改商品</title>
</head>
<body>
<form id="Form1" runat="server">
<p><a href="Product.aspx">商品列表</a> | <a href="ProductCustomField.aspx?productID=<%= MeltaRo.Common.Utils.ReqIntParams("PID", 0) %>">自定义字段</a></p>
</form>
<%-- the product form of ProductAdd_Step2 in a frame; after saving, that page calls window.parent.BindProducts and hides #frmModify --%>
<iframe id="frmModify" src="ProductAdd_Step2.aspx?ProductID=<%= MeltaRo.Common.Utils.ReqIntParams("PID", 0) %>" style="width:100%;height:1600px;border:0"></iframe>
<div id="loadingContainer"></div>
<script type="text/javascript">
var keyword = "", catID = 0, PageSize = 15, CurrentPage = 1;
function BindProducts() { location.href = "Product.aspx"; }
</script>
</body>
</html>
