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
    for (var i = 0; i < d.ProductReview.length; i++) { var r = d.ProductReview[i]; h += "<div class='review'><b>" + r.Title + "</b> " + r.MemberName + " " + r.Score + " " + r.AddTime + "<p>" + r.Body + "</p>"
      + "<a href='javascript:void(0)' onclick='vote(" + r.ProductReviewID + ",1)'>有用(" + r.YesNum + ")</a> <a href='javascript:void(0)' onclick='vote(" + r.ProductReviewID + ",0)'>没用(" + r.NotNum + ")</a>"
      + " <input type='text' id='reply" + r.ProductReviewID + "' /> <a href='javascript:void(0)' onclick='reply(" + r.ProductReviewID + ")'>回复</a></div>"; }
    box.innerHTML = h;
  };
  x.send(null);
})();
// Votes and replies are the page's own ajax answers too (type=Vote: PRID, val; type=Reply: hidden_reviewID, txtReply posted; NOLOGIN for guests).
function vote(id, val) {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) alert(x.responseText == "NOLOGIN" ? "请先登录" : x.responseText == "2" ? "您已投过票" : "谢谢"); };
  x.open("GET", "/<%= ShopFolder %>ProductReview.aspx?type=Vote&PRID=" + id + "&val=" + val, true); x.send(null);
}
function reply(id) {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) alert(x.responseText == "NOLOGIN" ? "请先登录" : "回复成功"); };
  x.open("POST", "/<%= ShopFolder %>ProductReview.aspx?type=Reply", true);
  x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
  x.send("hidden_reviewID=" + id + "&txtReply=" + encodeURIComponent(document.getElementById("reply" + id).value));
}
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
