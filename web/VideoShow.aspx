<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.VideoShow" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= detail.VideoName %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="position"><%= GetCurrentPosition() %></div>
<h1><%= detail.VideoName %></h1>
<div class="player"><%= sBuilder.ToString() %></div>
<div class="remark"><%= detail.Remark %></div>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
