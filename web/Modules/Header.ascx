<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Header" %>
<%@ Register TagPrefix="uc" TagName="LoginForm" Src="LoginForm.ascx" %>
<div class="header">
<a href="/<%= ShopFolder %>Default.aspx"><%= config.SiteName %></a>
<uc:LoginForm ID="LoginForm1" runat="server" />
<a href="/<%= ShopFolder %>mycart.aspx">mycart</a>
<div class="search"><%= SelectCategory().Replace("name=\"select1\"", "name=\"select1\" id=\"hdCid\"") %><input type="text" id="hdKeyword" /><input type="button" value="Search" onclick="location.href='/<%= ShopFolder %>Search.aspx?cid='+document.getElementById('hdCid').value+'&keyword='+encodeURIComponent(document.getElementById('hdKeyword').value)" /></div>
<div class="categories"><%= GetCategorys() %></div>
</div>
