<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="MeltaRo.Manage.SystemConfig" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>系统设置</title>
<script type="text/javascript">
function ShopStop() {
    var ddl = document.getElementById("ddlShopStop");
    document.getElementById("trShopStopWords").style.display = ddl.value == "0" ? "" : "none";
}
function CacheTime() {
    var ddl = document.getElementById("ddlUseCache");
    document.getElementById("trCacheTime").style.display = ddl.value == "1" ? "" : "none";
}
</script>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h2>系统设置</h2>
<h3>网站信息</h3>
<table>
  <tr><td>* 网站名称：</td><td><asp:TextBox ID="txtSiteName" runat="server" /></td></tr>
  <tr><td>网站地址：</td><td><asp:TextBox ID="txtSiteUrl" runat="server" /></td></tr>
  <tr><td>网站标题：</td><td><asp:TextBox ID="txtSiteTitle" runat="server" /></td></tr>
  <tr><td>Meta描述：</td><td><asp:TextBox ID="txtMetaDesc" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>Meta关键字：</td><td><asp:TextBox ID="txtMetaKeywords" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>公司名称：</td><td><asp:TextBox ID="txtCompanyName" runat="server" /></td></tr>
  <tr><td>联系人：</td><td><asp:TextBox ID="txtLinkman" runat="server" /></td></tr>
  <tr><td>电话：</td><td><asp:TextBox ID="txtPhone" runat="server" /></td></tr>
  <tr><td>手机：</td><td><asp:TextBox ID="txtMobile" runat="server" /></td></tr>
  <tr><td>Email：</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
  <tr><td>邮编：</td><td><asp:TextBox ID="txtPostalcode" runat="server" /></td></tr>
  <tr><td>地址：</td><td><asp:TextBox ID="txtAddress" runat="server" /></td></tr>
  <tr><td>网站Logo：</td><td><FTB:FreeTextBox ID="ftbLogo" runat="server" /><asp:TextBox ID="txtLogo" runat="server" Visible="False" /></td></tr>
  <tr><td>头部广告：</td><td><FTB:FreeTextBox ID="ftbAD" runat="server" /><asp:TextBox ID="txtHeadAd" runat="server" Visible="False" /></td></tr>
  <tr><td>版权信息：</td><td><FTB:FreeTextBox ID="ftbCopyright" runat="server" /></td></tr>
  <tr><td>日期格式：</td><td><asp:TextBox ID="txtDateFormat" runat="server" /></td></tr>
</table>
<h3>商城设置</h3>
<table>
  <tr><td>商城状态：</td><td><asp:DropDownList ID="ddlShopStop" runat="server">
      <asp:ListItem Value="1">开放</asp:ListItem>
      <asp:ListItem Value="0">关闭</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr id="trShopStopWords"><td>关闭说明：</td><td><asp:TextBox ID="txtShopStopWords" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>前台语言：</td><td><asp:DropDownList ID="ddlLanguages" runat="server">
      <asp:ListItem Value="zh-CN">简体中文</asp:ListItem>
      <asp:ListItem Value="zh-TW">繁體中文</asp:ListItem>
      <asp:ListItem Value="en-US">English</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td>前台模板：</td><td><asp:DropDownList ID="ddlTemplates" runat="server" /></td></tr>
  <tr><td>页面形式：</td><td><asp:DropDownList ID="ddlhtml" runat="server">
      <asp:ListItem Value="aspx">动态页面(aspx)</asp:ListItem>
      <asp:ListItem Value="html">静态页面(html)</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td>安全码：</td><td><asp:TextBox ID="txtsafecode" runat="server" /> <asp:LinkButton ID="lkb_code" runat="server" Text="重新生成" OnClick="lkb_code_Click" /></td></tr>
  <tr><td>使用U盾：</td><td><asp:CheckBox ID="cbxUKeyEnabled" runat="server" /></td></tr>
  <tr><td>发送错误报告：</td><td><asp:CheckBox ID="cbxSendBugs" runat="server" /></td></tr>
  <tr><td>积分：</td><td><asp:DropDownList ID="ddlScores" runat="server">
      <asp:ListItem Value="1">启用</asp:ListItem>
      <asp:ListItem Value="0">不启用</asp:ListItem>
    </asp:DropDownList> <asp:TextBox ID="txtMarkUnit" runat="server" Visible="False" /></td></tr>
  <tr><td>使用缓存：</td><td><asp:DropDownList ID="ddlUseCache" runat="server">
      <asp:ListItem Value="1">是</asp:ListItem>
      <asp:ListItem Value="0">否</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr id="trCacheTime"><td>缓存时间：</td><td><asp:TextBox ID="txtCacheTime" runat="server" /></td></tr>
  <tr><td>商品每页数量：</td><td><asp:TextBox ID="txtProductPageSize" runat="server" /></td></tr>
  <tr><td>首页显示商品分类：</td><td><asp:TextBox ID="txtDefaultCategory" runat="server" /></td></tr>
  <tr><td>* 首页公告条数：</td><td><asp:TextBox ID="txtBulletinSizeInIndex" runat="server" /></td></tr>
  <tr><td>* 首页推荐商品数：</td><td><asp:TextBox ID="txtCommendProductSizeInIndex" runat="server" /></td></tr>
  <tr><td>* 首页热销商品数：</td><td><asp:TextBox ID="txtHotProductSizeInIndex" runat="server" /></td></tr>
  <tr><td>* 首页新品数：</td><td><asp:TextBox ID="txtNewProductSizeInIndex" runat="server" /></td></tr>
  <tr><td>* 首页特价商品数：</td><td><asp:TextBox ID="txtDiscountProductSizeInIndex" runat="server" /></td></tr>
  <tr><td>允许申请友情链接：</td><td><asp:DropDownList ID="ddlLinkAllowApply" runat="server">
      <asp:ListItem Value="1">是</asp:ListItem>
      <asp:ListItem Value="0">否</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td>* 链接Logo宽度：</td><td><asp:TextBox ID="txtLinkLogoWidth" runat="server" /></td></tr>
  <tr><td>* 链接Logo高度：</td><td><asp:TextBox ID="txtLinkLogoHeight" runat="server" /></td></tr>
  <tr><td>评论需审核：</td><td><asp:DropDownList ID="ddlReviewPass" runat="server">
      <asp:ListItem Value="0">否</asp:ListItem>
      <asp:ListItem Value="1">是</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td>登录验证码：</td><td><asp:DropDownList ID="ddlCode" runat="server">
      <asp:ListItem Value="0">不使用</asp:ListItem>
      <asp:ListItem Value="1">使用</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td>会员注册需客户经理：</td><td><asp:DropDownList ID="Dropdownlist1" runat="server" AutoPostBack="True" OnSelectedIndexChanged="Dropdownlist1_SelectedIndexChanged">
      <asp:ListItem Value="0">否</asp:ListItem>
      <asp:ListItem Value="1">是</asp:ListItem>
    </asp:DropDownList>
    <asp:RadioButton ID="RadioButton1" runat="server" GroupName="Manager" Text="选填" Visible="False" />
    <asp:RadioButton ID="RadioButton2" runat="server" GroupName="Manager" Text="必填" Visible="False" /></td></tr>
  <tr><td>会员功能：</td><td>
    <asp:RadioButton ID="rb1" runat="server" GroupName="StorageAlert" Text="开放会员注册" />
    <asp:RadioButton ID="rb2" runat="server" GroupName="StorageAlert" Text="关闭购物车" />
    <asp:RadioButton ID="rb3" runat="server" GroupName="StorageAlert" Text="关闭会员注册" /></td></tr>
  <tr><td>会员收货地址上限：</td><td><asp:TextBox ID="txtMemberMaxAdrressCount" runat="server" /></td></tr>
  <tr><td>登录后显示价格：</td><td><asp:DropDownList ID="ddlMemberShowPrice" runat="server">
      <asp:ListItem Value="0">否</asp:ListItem>
      <asp:ListItem Value="1">是</asp:ListItem>
    </asp:DropDownList></td></tr>
</table>
<h3>图片水印</h3>
<table>
  <tr><td>加水印：</td><td><asp:RadioButtonList ID="rblWatermark" runat="server" RepeatDirection="Horizontal">
      <asp:ListItem Value="1">是</asp:ListItem>
      <asp:ListItem Value="0">否</asp:ListItem>
    </asp:RadioButtonList></td></tr>
  <tr><td>水印图片(.gif)：</td><td><input type="file" id="File1" runat="server" /></td></tr>
  <tr><td>水印位置：</td><td><asp:RadioButtonList ID="rblPosition" runat="server" RepeatDirection="Horizontal" RepeatColumns="3">
      <asp:ListItem Value="1">左上</asp:ListItem>
      <asp:ListItem Value="2">中上</asp:ListItem>
      <asp:ListItem Value="3">右上</asp:ListItem>
      <asp:ListItem Value="4">左中</asp:ListItem>
      <asp:ListItem Value="5">中间</asp:ListItem>
      <asp:ListItem Value="6">右中</asp:ListItem>
      <asp:ListItem Value="7">左下</asp:ListItem>
      <asp:ListItem Value="8">中下</asp:ListItem>
      <asp:ListItem Value="9">右下</asp:ListItem>
    </asp:RadioButtonList></td></tr>
  <tr><td>透明度：</td><td><asp:TextBox ID="txtTransparent" runat="server" /></td></tr>
</table>
<h3>邮件服务器</h3>
<table>
  <tr><td>SMTP服务器：</td><td><asp:TextBox ID="txtSmtpServer" runat="server" /></td></tr>
  <tr><td>发件人名称：</td><td><asp:TextBox ID="txtSmtpAccount" runat="server" /></td></tr>
  <tr><td>发件邮箱：</td><td><asp:TextBox ID="txtSmtpMailbox" runat="server" /></td></tr>
  <tr><td>邮箱密码：</td><td><asp:TextBox ID="txtSmtpPassword" runat="server" TextMode="Password" /> <asp:Label ID="lbEmailPwd" runat="server" /></td></tr>
  <tr><td>端口：</td><td><asp:TextBox ID="txtSmtpPort" runat="server" /></td></tr>
  <tr><td>需要验证：</td><td><asp:DropDownList ID="ddlSmtpValidation" runat="server">
      <asp:ListItem Value="1">是</asp:ListItem>
      <asp:ListItem Value="0">否</asp:ListItem>
    </asp:DropDownList></td></tr>
</table>
<h3>短信设置</h3>
<table>
  <tr><td>企业代码：</td><td><asp:TextBox ID="txtEcode" runat="server" /></td></tr>
  <tr><td>用户名：</td><td><asp:TextBox ID="txtMessageUser" runat="server" /></td></tr>
  <tr><td>密码：</td><td><asp:TextBox ID="txtMessagePW" runat="server" TextMode="Password" /> <asp:Label ID="lbSmsPwd" runat="server" /></td></tr>
  <tr><td>接收手机号：</td><td><asp:TextBox ID="txtMobileNum" runat="server" /></td></tr>
  <tr><td>剩余短信：</td><td><%= messageNum %></td></tr>
</table>
<p>
  <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
  <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" />
</p>
</form>
<script type="text/javascript">ShopStop(); CacheTime();</script>
</body>
</html>
