<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.VisitStatManage" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>统计工具设置</title></head>
<body>
<form id="Form1" runat="server">
<p>
<asp:RadioButton id="rb1" runat="server" GroupName="tool" Text="我要啦-流量统计" AutoPostBack="true" OnCheckedChanged="rb1_CheckedChanged" />
<asp:RadioButton id="rb2" runat="server" GroupName="tool" Text="武林榜-流量统计" AutoPostBack="true" OnCheckedChanged="rb2_CheckedChanged" />
<asp:RadioButton id="rb3" runat="server" GroupName="tool" Text="一统统计" AutoPostBack="true" OnCheckedChanged="rb3_CheckedChanged" />
<asp:RadioButton id="rb4" runat="server" GroupName="tool" Text="其它" AutoPostBack="true" OnCheckedChanged="rb4_CheckedChanged" />
</p>
<p>统计工具：<asp:Label id="lbName" runat="server" /></p>
<p>统计代码：<asp:TextBox id="txtCode" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /></p>
<p>登录地址：<asp:TextBox id="txtLoginLine" runat="server" Columns="60" /></p>
<p><asp:Button id="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /> <asp:Button id="btnCancel" runat="server" Text="清除" OnClick="btnCancel_Click" /></p>
</form>
</body>
</html>
