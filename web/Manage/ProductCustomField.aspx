<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductCustomField" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>商品扩展属性</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>商品扩展属性</h2>
<asp:DataGrid ID="dgCustomField" runat="server" AutoGenerateColumns="False" DataKeyField="ProductCustomFieldID">
  <Columns>
    <asp:BoundColumn DataField="ProductCustomFieldID" HeaderText="ID" />
    <asp:TemplateColumn HeaderText="属性名">
      <ItemTemplate><asp:TextBox ID="CustomField" runat="server" Text='<%# Eval("FieldName") %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="多选">
      <ItemTemplate><asp:CheckBox ID="isMultiple" runat="server" Checked='<%# "true|1".Contains(Convert.ToString(Eval("Multiple")).ToLower()) && Convert.ToString(Eval("Multiple")) != "" %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="计数">
      <ItemTemplate><asp:CheckBox ID="isCountable" runat="server" Checked='<%# "true|1".Contains(Convert.ToString(Eval("Countable")).ToLower()) && Convert.ToString(Eval("Countable")) != "" %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="属性值">
      <ItemTemplate><asp:Repeater ID="rptItems" runat="server" DataSource='<%# GetFieldItems(Eval("ProductCustomFieldID").ToString()) %>'>
        <ItemTemplate><%# Eval("ItemName") %>(<%# Eval("Price") %>元) </ItemTemplate></asp:Repeater></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="update" Text="更新" />
    <asp:ButtonColumn CommandName="delete" Text="删除" />
  </Columns>
</asp:DataGrid>
<asp:Repeater ID="rptCustomField" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<h3>添加属性值</h3>
<table>
  <tr><td>属性名：</td><td><asp:DropDownList ID="ddlCustomFieldNames" runat="server" /> <asp:TextBox ID="txtNewFieldName" runat="server" />
    <asp:CheckBox ID="cbxMultiple" runat="server" Text="多选" /> <asp:CheckBox ID="cbxCountable" runat="server" Text="计数" /></td></tr>
  <tr><td>类型：</td><td><asp:DropDownList ID="ddlTypes" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddlTypes_SelectedIndexChanged">
      <asp:ListItem Value="1">新属性值</asp:ListItem>
      <asp:ListItem Value="2">已有属性值</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td></td><td>
    <asp:Panel ID="pnlType1" runat="server">
      属性值：<asp:TextBox ID="txtNewFieldValue" runat="server" /> 价格：<asp:TextBox ID="txtPrice" runat="server" Columns="6" />
      <asp:CheckBox ID="cbxSelected" runat="server" Text="默认选中" /> 关联商品ID：<asp:TextBox ID="txtShopProductID" runat="server" Columns="6" />
    </asp:Panel>
    <asp:Panel ID="pnlType2" runat="server" Visible="False">
      <asp:CheckBoxList ID="cblItems" runat="server" RepeatColumns="4" />
    </asp:Panel></td></tr>
  <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" /></td></tr>
</table>
<script type="text/javascript">
function newCustomField() {
  var d = document.getElementById("<%= ddlCustomFieldNames.ClientID %>");
  document.getElementById("<%= txtNewFieldName.ClientID %>").style.display = d.value == "0" ? "" : "none";
}
</script>
</form>
</body>
</html>
