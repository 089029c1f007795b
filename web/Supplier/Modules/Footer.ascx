<%@ Control Language="C#" %>
<div class="footer"></div>
