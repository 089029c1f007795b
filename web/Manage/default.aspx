<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage._Default" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Frameset//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-frameset.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title><%= config.SiteName %> - 后台管理</title>
</head>
<frameset rows="70,*" frameborder="0" border="0" framespacing="0">
  <frame src="Top.aspx" name="top" id="top" scrolling="no" noresize="noresize" />
  <frameset cols="200,*" frameborder="0" border="0" framespacing="0">
    <frame src="Left.aspx?id=system" name="left" id="left" scrolling="auto" />
    <frame src="Main.aspx" name="right" id="right" scrolling="auto" />
  </frameset>
</frameset>
</html>
