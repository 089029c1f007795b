<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.AboutStore" %>
<%@ Register TagPrefix="uc" TagName="StoreNavBar" Src="Modules/StoreNavBar.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:StoreNavBar ID="StoreNavBar1" runat="server" />
</body>
</html>
