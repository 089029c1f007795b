<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SoftwareReview" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>软件评论</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>软件评论</h2>
</form>
</body>
</html>
