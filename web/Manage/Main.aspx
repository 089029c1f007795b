<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AdminBase" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>后台首页</title>
</head>
<body>
<div id="main">
  <h1><%= config.SiteName %> 后台管理</h1>
  <p>欢迎<%= CurrentAdmin == null ? "" : HttpUtility.HtmlEncode(CurrentAdmin.RealName) %>使用后台管理系统。请从上方和左侧菜单选择操作。</p>
</div>
</body>
</html>
