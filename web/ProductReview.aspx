<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ProductReview" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<h1><% if (reviewType == 1) { %><a href="/<%= ShopFolder %>product-<%= product.ProductID %>.<%= config.html %>"><%= product.ProductName %></a><% } else if (reviewType == 4) { %><a href="/<%= ShopFolder %>GiftDetails-<%= gift.GiftID %>.<%= config.html %>"><%= gift.GiftName %></a><% } else { %><%= newProduct.ProductName %><% } %></h1>
<div id="reviewList" data-url="/<%= ShopFolder %>ProductReview.aspx?type=GetList&amp;ReviewType=<%= reviewType %>&amp;PID=<%= Server.HtmlEncode(Request.QueryString["PID"]) %>"></div>
<script type="text/javascript">
// The review list is the page's own ajax answer (type=GetList: {"totalCount":"n","ProductReview":[...]}).
(function loadReviews() {
  var box = document.getElementById("reviewList"), x = new XMLHttpRequest();
  x.open("GET", box.getAttribute("data-url"), true);
  x.onreadystatechange = function () {
    if (x.readyState != 4 || x.status != 200) return;
    var d = JSON.parse(x.responseText), h = "";
    for (var i = 0; i < d.ProductReview.length; i++) { var r = d.ProductReview[i]; h += "<div class='review'><b>" + r.Title + "</b> " + r.MemberName + " " + r.Score + " " + r.AddTime + "<p>" + r.Body + "</p></div>"; }
    box.innerHTML = h;
  };
  x.send(null);
})();
</script>
<% if (canReview || reviewType != 1) { %>
<div class="review_form">
<asp:TextBox ID="txtTitle" runat="server" />
<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" />
<asp:RadioButtonList ID="rblScore" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5" Selected="True">5</asp:ListItem>
</asp:RadioButtonList>
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
</div>
<% } %>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
