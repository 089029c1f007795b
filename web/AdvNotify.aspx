<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.AdvNotify" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>AdvNotify</title></head>
<body>
<form id="form1" method="post" enctype="multipart/form-data" runat="server">
<uc1:Header id="Header1" runat="server" />
<table>
  <tr><td>付款金额</td><td><asp:TextBox ID="txtAmount" runat="server" /></td></tr>
  <tr><td>付款时间</td><td><asp:TextBox ID="txtPayTime" runat="server" /></td></tr>
  <tr><td>付款银行</td><td><asp:TextBox ID="txtPayerBank" runat="server" /></td></tr>
  <tr><td>付款账号</td><td><asp:TextBox ID="txtPayerAccount" runat="server" /></td></tr>
  <tr><td>付款人</td><td><asp:TextBox ID="txtPayerName" runat="server" /></td></tr>
  <tr><td>收款银行</td><td><asp:TextBox ID="txtRBank" runat="server" /></td></tr>
  <tr><td>收款账号</td><td><asp:TextBox ID="txtRAccount" runat="server" /></td></tr>
  <tr><td>收款人</td><td><asp:TextBox ID="txtRName" runat="server" /></td></tr>
  <tr><td>备注</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>附件</td><td><asp:FileUpload ID="uploadAttach" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
