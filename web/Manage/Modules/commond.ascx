<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Modules.commond" %>
<div id="msgbox" style="display:none"><div class="msgbox_top"><span class="msgbox_close">×</span></div><div id="msgbox_info"></div></div>
