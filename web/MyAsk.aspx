<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyAsk" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyAsk</title></head>
<body>
<form id="form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<div id="askList"></div>
<script type="text/javascript">
// The member's questions are the page's own ajax answer (type=ajax&Action=GetList: {"totalCount":"n","ProductAsk":[...]}).
(function () {
  var box = document.getElementById("askList"), x = new XMLHttpRequest();
  x.open("GET", "MyAsk.aspx?type=ajax&Action=GetList" + location.search.replace(/^\?/, "&"), true);
  x.onreadystatechange = function () {
    if (x.readyState != 4 || x.status != 200) return;
    var d = JSON.parse(x.responseText), h = "";
    for (var i = 0; i < d.ProductAsk.length; i++) { var a = d.ProductAsk[i]; h += "<div class='ask'><a href='product-" + a.ProductID + ".<%= config.html %>'>" + a.ProductName + "</a> " + a.AddTime + "<p>" + a.Body + "</p><p>" + a.Reply + "</p></div>"; }
    box.innerHTML = h;
  };
  x.send(null);
})();
</script>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
