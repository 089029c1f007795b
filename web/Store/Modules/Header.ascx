<%@ Control Language="C#" %>
<div class="header"><a href="../">网站首页</a></div>
