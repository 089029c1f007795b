<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.DownloadList" %>
<%@ Register TagPrefix="uc" TagName="SoftList" Src="Modules/SoftList.ascx" %>
<%@ Register TagPrefix="uc" TagName="DownCatNav" Src="Modules/DownCatNav.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>下载</title></head>
<body>
<form id="Form1" runat="server">
<uc:DownCatNav ID="DownCatNav1" runat="server" />
<uc:SoftList ID="SoftList1" runat="server" />
</form>
</body>
</html>
