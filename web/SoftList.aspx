<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.SoftList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="DownCatNav" Src="Modules/DownCatNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="DownHotList" Src="Modules/DownHotList.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>下载中心</title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="position"><a href="SoftIndex.aspx"><%= GetCurrentPosition() %></a></div>
<uc:DownCatNav ID="DownCatNav1" runat="server" />
<div style="display:<%= HasSubCategory() %>">
<% BindSubCatList(); %>
<asp:DataList ID="dlSubCatList" runat="server" RepeatColumns="4"><ItemTemplate><a href='SoftList.aspx?CatID=<%# Eval("CategoryID") %>'><%# Eval("CategoryName") %></a></ItemTemplate></asp:DataList>
</div>
<% BindSoftList(); %>
<asp:DataList ID="dlSofts" runat="server"><ItemTemplate>
<h4><%# Eval("SoftName") %> <%# Eval("SoftVer") %></h4>
<div><%# Eval("SoftSize") %>KB | <%# Eval("System") %> | <%# Eval("LicenceType") %> | <%# Eval("Lang") %></div>
<div><%# Eval("Content") %></div>
<asp:Repeater ID="rptLinks" runat="server" DataSource='<%# new MeltaRo.Utility.SoftLinkDB().GetSoftLinks(Convert.ToInt32(Eval("SoftID"))) %>'><ItemTemplate><a href='SoftLink.aspx?ID=<%# Eval("LinkID") %>'><%# Eval("LinkName") %></a> </ItemTemplate></asp:Repeater>
</ItemTemplate></asp:DataList>
<div class="pager"><asp:HyperLink ID="hplPrev" runat="server" Text="上一页" /> <asp:Label ID="lbPage" runat="server" /> <asp:HyperLink ID="hplNext" runat="server" Text="下一页" />
<asp:Label ID="lblTotalPage" runat="server" /> <asp:Label ID="lblCurrentPage" runat="server" />
<asp:TextBox ID="txtGOPage" runat="server" Width="30" /> <asp:Button ID="btnGo" runat="server" Text="Go" /></div>
<uc:DownHotList ID="DownHotList1" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
