<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.ProductCustomField" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>ProductCustomField</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgCustomField" runat="server" AutoGenerateColumns="false" DataKeyField="ProductCustomFieldID">
<Columns><asp:BoundColumn DataField="ProductCustomFieldID" HeaderText="ProductCustomFieldID" /><asp:TemplateColumn><ItemTemplate><asp:TextBox ID="CustomField" runat="server" /> <asp:CheckBox ID="isMultiple" runat="server" /> <asp:CheckBox ID="isCountable" runat="server" /></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="delete" Text="delete" /><asp:ButtonColumn CommandName="update" Text="update" /></Columns>
</asp:DataGrid>
<asp:TextBox ID="txtNewFieldName" runat="server" />
<asp:TextBox ID="txtNewFieldValue" runat="server" />
<asp:CheckBox ID="cbxMultiple" runat="server" />
<asp:CheckBox ID="cbxCountable" runat="server" />
<asp:Button ID="btnSubmit" runat="server" />
<asp:CheckBox ID="cbxSelected" runat="server" />
<asp:DropDownList ID="ddlCustomFieldNames" runat="server" />
<asp:TextBox ID="txtPrice" runat="server" />
<asp:TextBox ID="txtShopProductID" runat="server" />
<asp:DropDownList ID="ddlTypes" runat="server" AutoPostBack="true"><asp:ListItem Value="1">文本输入</asp:ListItem><asp:ListItem Value="2">列表选择</asp:ListItem></asp:DropDownList>
<asp:Panel ID="pnlType1" runat="server"></asp:Panel>
<asp:Panel ID="pnlType2" runat="server"></asp:Panel>
<asp:CheckBoxList ID="cblItems" runat="server" />
<asp:Repeater ID="rptCustomField" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
</form>
</body>
</html>
