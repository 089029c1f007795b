<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SiteMap" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>网站地图</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>网站地图</h2>
<table>
  <tr><td>生成网站地图 (sitemap.xml)</td><td><asp:Button ID="btSiteMap" runat="server" Text="生成" OnClick="btSiteMap_Click" /></td></tr>
</table>
</form>
</body>
</html>
