<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Show" %>
<%@ Register TagPrefix="uc" TagName="LeftNav" Src="Modules/LeftNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:LeftNav ID="LeftNav1" runat="server" />
<asp:Repeater ID="rptPrePdts" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPreGifts" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptFittings" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptRelatedProducts" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:DataGrid ID="dgBuyRecord" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateColumn><ItemTemplate></ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid>
<asp:Literal ID="ltrAD" runat="server" />
</form>
</body>
</html>
