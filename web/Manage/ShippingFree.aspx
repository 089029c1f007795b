<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ShippingFree" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>免运费设置</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" Text="免运费设置" /></h2>
<p><asp:RadioButton ID="rbtnNotFree" runat="server" GroupName="FreeType" Text="不免运费" AutoPostBack="True" OnCheckedChanged="rbtnNotFree_CheckedChanged" /></p>
<p><asp:RadioButton ID="rbtnUnity" runat="server" GroupName="FreeType" Text="订单满" AutoPostBack="True" OnCheckedChanged="rbtnUnity_CheckedChanged" />
<asp:TextBox ID="txtUnity" runat="server" /> 元免运费</p>
<p><asp:RadioButton ID="rbtnDivision" runat="server" GroupName="FreeType" Text="按地区设置" AutoPostBack="True" OnCheckedChanged="rbtnDivision_CheckedChanged" />
<asp:DropDownList ID="ddlArea" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddlArea_SelectedIndexChanged" /></p>
<asp:DataGrid ID="dgShippingFree" runat="server" AutoGenerateColumns="False" DataKeyField="ShippingAreaID">
  <Columns>
    <asp:BoundColumn DataField="Name" HeaderText="地区" />
    <asp:TemplateColumn HeaderText="免运费的最低消费额">
      <ItemTemplate><asp:TextBox ID="txtDivision" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Least") %>' /></ItemTemplate>
    </asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<p><asp:Label ID="lblInfo" runat="server" /></p>
<p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
</form>
</body>
</html>
