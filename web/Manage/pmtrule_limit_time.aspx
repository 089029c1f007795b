<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.pmtrule_limit_time" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>限时抢购</title>
</head>
<body>
<form id="form1" runat="server">
<h2>限时抢购</h2>
<table>
  <tr><td>txtRuleName</td><td><asp:TextBox ID="txtRuleName" runat="server" /></td></tr>
  <tr><td>chkListMemberGroup</td><td><asp:CheckBoxList ID="chkListMemberGroup" runat="server"></asp:CheckBoxList></td></tr>
  <tr><td>rbtnCanUseCouponOn</td><td><asp:RadioButton ID="rbtnCanUseCouponOn" runat="server" /></td></tr>
  <tr><td>rbtnCanUseCouponOff</td><td><asp:RadioButton ID="rbtnCanUseCouponOff" runat="server" /></td></tr>
  <tr><td>rbtHomeShowOn</td><td><asp:RadioButton ID="rbtHomeShowOn" runat="server" /></td></tr>
  <tr><td>rbtHomeShowOff</td><td><asp:RadioButton ID="rbtHomeShowOff" runat="server" /></td></tr>
  <tr><td>ddlBank</td><td><asp:DropDownList ID="ddlBank" runat="server"><asp:ListItem Value="-1">不限</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>txtTimeBegin</td><td><asp:TextBox ID="txtTimeBegin" runat="server" /></td></tr>
  <tr><td>startHour</td><td><select id="startHour" runat="server"><option value="0">00</option><option value="1">01</option><option value="2">02</option><option value="3">03</option><option value="4">04</option><option value="5">05</option><option value="6">06</option><option value="7">07</option><option value="8">08</option><option value="9">09</option><option value="10">10</option><option value="11">11</option><option value="12">12</option><option value="13">13</option><option value="14">14</option><option value="15">15</option><option value="16">16</option><option value="17">17</option><option value="18">18</option><option value="19">19</option><option value="20">20</option><option value="21">21</option><option value="22">22</option><option value="23">23</option></select></td></tr>
  <tr><td>txtTimeEnd</td><td><asp:TextBox ID="txtTimeEnd" runat="server" /></td></tr>
  <tr><td>endHour</td><td><select id="endHour" runat="server"><option value="0">00</option><option value="1">01</option><option value="2">02</option><option value="3">03</option><option value="4">04</option><option value="5">05</option><option value="6">06</option><option value="7">07</option><option value="8">08</option><option value="9">09</option><option value="10">10</option><option value="11">11</option><option value="12">12</option><option value="13">13</option><option value="14">14</option><option value="15">15</option><option value="16">16</option><option value="17">17</option><option value="18">18</option><option value="19">19</option><option value="20">20</option><option value="21">21</option><option value="22">22</option><option value="23">23</option></select></td></tr>
  <tr><td>ftbRuleAD</td><td><FTB:FreeTextBox ID="ftbRuleAD" runat="server" /></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>商品</td><td><% if (dtPmtGoods != null) foreach (System.Data.DataRow g in dtPmtGoods.Rows) { %><div><%= g["ProductName"] %> <input type="hidden" name="ids" value="<%= g["ProductID"] %>" /><input type="hidden" name="pids" value="<%= g["ProductID"] %>" /><input type="hidden" name="gids" value="<%= g["GoodsID"] %>" /> pmtprice <input type="text" name="pmtprice" value="<%= g["PmtPrice"] %>" /> pmtnum <input type="text" name="pmtnum" value="<%= g["PmtNum"] %>" /> limitnum <input type="text" name="limitnum" value="<%= g["LimitNum"] %>" /> sort <input type="text" name="sort" value="<%= g["Sort"] %>" /></div><% } %></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
