<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CouponPmtAdd_Step2" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>优惠券促销第二步</title>
</head>
<body>
<form id="form1" runat="server">
<h2>优惠券促销第二步</h2>
<table>
  <tr><td>txtRuleName</td><td><asp:TextBox ID="txtRuleName" runat="server" /></td></tr>
  <tr><td>chkListMemberGroup</td><td><asp:CheckBoxList ID="chkListMemberGroup" runat="server"></asp:CheckBoxList></td></tr>
  <tr><td>txtOrderMoneyFrom</td><td><asp:TextBox ID="txtOrderMoneyFrom" runat="server" /></td></tr>
  <tr><td>txtOrderMoneyTo</td><td><asp:TextBox ID="txtOrderMoneyTo" runat="server" /></td></tr>
  <tr><td>txtTimeBegin</td><td><asp:TextBox ID="txtTimeBegin" runat="server" /></td></tr>
  <tr><td>startHour</td><td><select id="startHour" runat="server"><option value="0">00</option><option value="1">01</option><option value="2">02</option><option value="3">03</option><option value="4">04</option><option value="5">05</option><option value="6">06</option><option value="7">07</option><option value="8">08</option><option value="9">09</option><option value="10">10</option><option value="11">11</option><option value="12">12</option><option value="13">13</option><option value="14">14</option><option value="15">15</option><option value="16">16</option><option value="17">17</option><option value="18">18</option><option value="19">19</option><option value="20">20</option><option value="21">21</option><option value="22">22</option><option value="23">23</option></select></td></tr>
  <tr><td>txtTimeEnd</td><td><asp:TextBox ID="txtTimeEnd" runat="server" /></td></tr>
  <tr><td>endHour</td><td><select id="endHour" runat="server"><option value="0">00</option><option value="1">01</option><option value="2">02</option><option value="3">03</option><option value="4">04</option><option value="5">05</option><option value="6">06</option><option value="7">07</option><option value="8">08</option><option value="9">09</option><option value="10">10</option><option value="11">11</option><option value="12">12</option><option value="13">13</option><option value="14">14</option><option value="15">15</option><option value="16">16</option><option value="17">17</option><option value="18">18</option><option value="19">19</option><option value="20">20</option><option value="21">21</option><option value="22">22</option><option value="23">23</option></select></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>优惠券</td><td><% if (dtPmtCoupon != null) foreach (System.Data.DataRow c in dtPmtCoupon.Rows) { bool on = ("," + selectedCids + ",").Contains("," + c["CouponID"] + ","); %><div><input type="checkbox" name="check_coupon_ids" value="<%= c["CouponID"] %>"<%= on ? " checked=\"checked\"" : "" %> onclick="var d=this.parentNode.getElementsByTagName('input');for(var i=1;i<d.length;i++)d[i].disabled=!this.checked" /><%= c["CouponName"] %> pmtnum <input type="text" name="pmtnum" value="<%= c.Table.Columns.Contains("Num") ? c["Num"] : 1 %>"<%= on ? "" : " disabled=\"disabled\"" %> /> validity <input type="text" name="validity" value="<%= c.Table.Columns.Contains("Validity") ? c["Validity"] : 30 %>"<%= on ? "" : " disabled=\"disabled\"" %> /></div><% } %></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
