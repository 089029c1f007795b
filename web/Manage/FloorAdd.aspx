<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.FloorAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Register TagPrefix="uc1" TagName="commond" Src="Modules/commond.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加楼层</title>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<h2>添加楼层</h2>
<table>
  <tr><td>Commond1</td><td><uc1:commond ID="Commond1" runat="server" /></td></tr>
  <tr><td>txtFloorName</td><td><asp:TextBox ID="txtFloorName" runat="server" /></td></tr>
  <tr><td>ddlTopCat</td><td><asp:DropDownList ID="ddlTopCat" runat="server"></asp:DropDownList></td></tr>
  <tr><td>fileBackgroundimage</td><td><input type="file" id="fileBackgroundimage" runat="server" /></td></tr>
  <tr><td>hiddenBackgroundimage</td><td><asp:HiddenField ID="hiddenBackgroundimage" runat="server" /></td></tr>
  <tr><td>txtSort</td><td><asp:TextBox ID="txtSort" runat="server" /></td></tr>
  <tr><td>rbtnStatusOn</td><td><asp:RadioButton ID="rbtnStatusOn" runat="server" GroupName="Status" Checked="true" Text="显示" /></td></tr>
  <tr><td>rbtnStatusOff</td><td><asp:RadioButton ID="rbtnStatusOff" runat="server" GroupName="Status" Text="隐藏" /></td></tr>
  <tr><td>ftbTopAD</td><td><FTB:FreeTextBox ID="ftbTopAD" runat="server" /></td></tr>
  <tr><td>ftbContentAD</td><td><FTB:FreeTextBox ID="ftbContentAD" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
