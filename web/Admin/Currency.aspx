<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Currency" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Currency</title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnSave" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
<asp:TextBox ID="txtCode" runat="server" />
<asp:TextBox ID="txtSign" runat="server" />
<asp:CheckBox ID="cbxDefault" runat="server" />
<asp:DataGrid ID="dgCurrency" runat="server" AutoGenerateColumns="false" DataKeyField="CurrencyID">
<Columns><asp:BoundColumn DataField="CurrencyID" HeaderText="CurrencyID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
<asp:Label ID="lblAction" runat="server" />
<asp:TextBox ID="txtRate" runat="server" />
<asp:DropDownList ID="ddlName" runat="server" AutoPostBack="true"><asp:ListItem Value="0">请选择</asp:ListItem><asp:ListItem Value="CNY">人民币</asp:ListItem><asp:ListItem Value="HKD">港币</asp:ListItem><asp:ListItem Value="TWD">新台币</asp:ListItem><asp:ListItem Value="USD">美元</asp:ListItem><asp:ListItem Value="EUR">欧元</asp:ListItem><asp:ListItem Value="GBP">英镑</asp:ListItem><asp:ListItem Value="CAD">加元</asp:ListItem></asp:DropDownList>
</form>
</body>
</html>
