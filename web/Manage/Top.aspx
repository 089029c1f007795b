<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Top" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Top</title>
<script type="text/javascript">
function showMenu(id) {
    parent.frames["left"].location = "Left.aspx?id=" + id;
    parent.frames["right"].location = "right.aspx?id=" + id;
    return false;
}
</script>
</head>
<body>
<div id="top">
  <span class="site"><%= config.SiteName %></span>
  <ul id="top_menu">
    <li><a href="Main.aspx" target="right">后台首页</a></li>
    <li><a href="#" onclick="return showMenu('system');">系统设置</a></li>
    <li><a href="#" onclick="return showMenu('product');">商品管理</a></li>
    <li><a href="#" onclick="return showMenu('order');">订单管理</a></li>
    <li><a href="#" onclick="return showMenu('member');">会员管理</a></li>
    <li><a href="#" onclick="return showMenu('content');">内容管理</a></li>
    <li><a href="#" onclick="return showMenu('promotion');">促销管理</a></li>
    <li><a href="#" onclick="return showMenu('stat');">统计报表</a></li>
  </ul>
  <span class="links"><a href="<%= webSite %>" target="_blank">网站首页</a> | <a href="ChangePW.aspx" target="right">修改密码</a> | <a href="<%= webSite %>Logout.aspx?type=manager" target="_top">退出</a></span>
  <asp:Literal ID="ltScript" runat="server" />
</div>
</body>
</html>
