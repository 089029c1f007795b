<%@ Control Language="C#" %>
<div class="helper"></div>
