<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Payment.PayResult" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Label1" runat="server" /><asp:Label ID="Label2" runat="server" /><asp:Label ID="labTransid" runat="server" />
<asp:Label ID="Label3" runat="server" /><asp:Label ID="labBillno" runat="server" />
<asp:Label ID="Label4" runat="server" /><asp:Label ID="labTotalFee" runat="server" />
<asp:Label ID="Label7" runat="server" /><asp:Label ID="labAttach" runat="server" />
<asp:Label ID="Label5" runat="server" /><asp:Label ID="labResult" runat="server" /><asp:Label ID="labErrmsg" runat="server" />
</form>
</body>
</html>
