<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Header" %>
<%@ Register TagPrefix="uc" TagName="LoginForm" Src="LoginForm.ascx" %>
<uc:LoginForm ID="LoginForm1" runat="server" />
