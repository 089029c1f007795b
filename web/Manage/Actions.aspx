<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Actions" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>动作</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>动作</h2>
<table>
</table>
</form>
</body>
</html>
