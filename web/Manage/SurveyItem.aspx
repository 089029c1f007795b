<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SurveyItem" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>调查题目</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>调查题目：<asp:Label ID="lbTitle" runat="server" /></h2>
<p><a href="Survey.aspx?Action=Manage">调查表管理</a> | <a href="SurveyItem.aspx?Action=Add&amp;SurveyID=<%= Server.UrlEncode(Request.QueryString["SurveyID"]) %>">添加题目</a></p>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="SurveyItemID">
  <Columns>
    <asp:BoundColumn DataField="Title" HeaderText="题目" />
    <asp:TemplateColumn HeaderText="类型"><ItemTemplate><%# Convert.ToBoolean(Eval("IsMultiChoice")) ? "多选" : "单选" %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="选项"><ItemTemplate><asp:Repeater ID="rptOptions" runat="server" DataSource='<%# BindOptions(Convert.ToInt32(Eval("SurveyItemID"))) %>'><ItemTemplate><%# Eval("OptionName") %>；</ItemTemplate></asp:Repeater></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><a href='SurveyItem.aspx?Action=Modify&amp;SurveyID=<%# Eval("SurveyID") %>&amp;ID=<%# Eval("SurveyItemID") %>'>修改</a></ItemTemplate></asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
<table>
  <tr><td>题目：</td><td><asp:TextBox ID="txtTitle" runat="server" Columns="50" /></td></tr>
  <tr><td>类型：</td><td><asp:RadioButtonList ID="rblChoiceType" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="0" Selected="True">单选</asp:ListItem><asp:ListItem Value="1">多选</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>选项：</td><td><asp:DataGrid ID="dgOptions" runat="server" AutoGenerateColumns="False" DataKeyField="SurveyOptionID" ShowHeader="False">
    <Columns>
      <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtOptionName" runat="server" Text='<%# Eval("OptionName") %>' /></ItemTemplate></asp:TemplateColumn>
      <asp:ButtonColumn CommandName="Delete" Text="删除" />
    </Columns>
  </asp:DataGrid></td></tr>
  <tr><td>添加选项：<br />（每行一个）</td><td><asp:TextBox ID="txtOptions" runat="server" TextMode="MultiLine" Rows="5" Columns="40" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
