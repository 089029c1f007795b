<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SoftwareAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加软件</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" Text="添加软件" /></h2>
<p><a href="SoftwareCategory.aspx?Action=Manage">软件分类</a> | <a href="SoftwareCategory.aspx?Action=Add">添加分类</a> | <a href="SoftwareConfig.aspx">下载设置</a></p>
<table>
  <tr><td>软件名称：</td><td><asp:TextBox ID="txtSoftwareName" runat="server" /></td></tr>
  <tr><td>版本：</td><td><asp:TextBox ID="txtSoftwareVersion" runat="server" /></td></tr>
  <tr><td>分类：</td><td><asp:DropDownList ID="ddlSoftCategories" runat="server" /></td></tr>
  <tr><td>大小：</td><td><asp:TextBox ID="txtSoftSize" runat="server" Width="60" /> <asp:RadioButton ID="rbtKB" runat="server" GroupName="SizeUnit" Text="KB" Checked="True" /> <asp:RadioButton ID="rbtMB" runat="server" GroupName="SizeUnit" Text="MB" /></td></tr>
  <tr><td>运行环境：</td><td><asp:CheckBoxList ID="cblSystems" runat="server" RepeatDirection="Horizontal" /></td></tr>
  <tr><td>软件等级：</td><td><asp:RadioButtonList ID="rblSoftwareLevel" runat="server" RepeatDirection="Horizontal" /></td></tr>
  <tr><td>授权方式：</td><td><asp:RadioButtonList ID="rblLicenceType" runat="server" RepeatDirection="Horizontal" /></td></tr>
  <tr><td>软件类型：</td><td><asp:RadioButtonList ID="rblSoftwareType" runat="server" RepeatDirection="Horizontal" /></td></tr>
  <tr><td>软件语言：</td><td><asp:CheckBoxList ID="cbxSoftwareLanguages" runat="server" RepeatDirection="Horizontal" /></td></tr>
  <tr><td>推荐：</td><td><asp:CheckBox ID="cbxCommend" runat="server" /> 置顶：<asp:CheckBox ID="cbxTop" runat="server" /></td></tr>
  <tr><td>作者网站：</td><td><asp:TextBox ID="txtAuthorWebsite" runat="server" /></td></tr>
  <tr><td>作者邮箱：</td><td><asp:TextBox ID="txtAuthorEmail" runat="server" /></td></tr>
  <tr><td>注册地址：</td><td><asp:TextBox ID="txtRegisterUrl" runat="server" /></td></tr>
  <tr><td>软件图片：</td><td><asp:TextBox ID="txtImages" runat="server" /></td></tr>
  <tr><td>软件Logo：</td><td><asp:TextBox ID="txtLogo" runat="server" /></td></tr>
  <tr><td>下载地址数：</td><td><asp:TextBox ID="txtLinkNum" runat="server" Width="40" />
    <a href="#" onclick="window.open('SoftwareLinks.aspx?sid=<%= Server.UrlEncode(Request.QueryString["SoftID"] ?? "0") %>&amp;num='+document.getElementById('txtLinkNum').value,'links','width=600,height=400');return false;">设置下载地址</a></td></tr>
  <tr><td>软件简介：</td><td><asp:TextBox ID="txtSoftwareDesc" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" CausesValidation="False" />
  </td></tr>
</table>
<asp:TextBox ID="Textbox4" runat="server" Visible="False" />
</form>
</body>
</html>
