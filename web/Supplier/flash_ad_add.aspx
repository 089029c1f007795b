<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.flash_ad_add" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<br />txtName: <asp:TextBox ID="txtName" runat="server" />
<br />File2: <input type="file" id="File2" name="File2" runat="server" />
<br />txtLink: <asp:TextBox ID="txtLink" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" />
</form>
</body>
</html>
