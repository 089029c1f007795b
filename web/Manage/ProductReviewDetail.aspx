<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductReviewDetail" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>评论详情</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>评论详情</h2>
<p><a href="ProductReview.aspx">评论列表</a></p>
<table>
  <tr><td>会员：</td><td><%= detail.MemberName %></td></tr>
  <tr><td>时间：</td><td><%= detail.AddTime %></td></tr>
  <tr><td>标题：</td><td><%= detail.Title %></td></tr>
  <tr><td>内容：</td><td><%= detail.Body %></td></tr>
  <tr><td>评分：</td><td><%= detail.Score %></td></tr>
  <tr><td>审核：</td><td><asp:RadioButtonList ID="rblPass" runat="server" RepeatDirection="Horizontal">
      <asp:ListItem Value="1">通过</asp:ListItem>
      <asp:ListItem Value="2">不通过</asp:ListItem>
    </asp:RadioButtonList></td></tr>
  <tr><td>审核备注：</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td></td><td><input type="button" value="保存审核" onclick="saveStatus()" /></td></tr>
</table>
<h3>回复</h3>
<asp:Repeater ID="rptReply" runat="server">
  <HeaderTemplate><table border="1" cellspacing="0"><tr><th>会员</th><th>内容</th><th>时间</th><th>状态</th><th>操作</th></tr></HeaderTemplate>
  <ItemTemplate><tr><td><%# Eval("MemberName") %></td><td><%# Eval("Body") %></td><td><%# Eval("ReplyTime") %></td><td><%# Eval("Status") %></td>
    <td><a href="javascript:void(0)" onclick="replyStatus(<%# Eval("ReviewReplyID") %>,1)">显示</a> <a href="javascript:void(0)" onclick="replyStatus(<%# Eval("ReviewReplyID") %>,0)">隐藏</a>
      <a href="javascript:void(0)" onclick="delReply(<%# Eval("ReviewReplyID") %>)">删除</a></td></tr></ItemTemplate>
  <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<script type="text/javascript">
var prid = "<%= detail.ProductReviewID %>";
function saveStatus() {
  var s = document.querySelector("input[name='<%= rblPass.UniqueID %>']:checked");
  plainGet("ProductReviewDetail.aspx?type=ajax&Action=UpdateReviewStatus&prid=" + prid + "&Status=" + (s ? s.value : "1")
    + "&Remark=" + encodeURIComponent(document.getElementById("<%= txtRemark.ClientID %>").value), function (t) { alert(t); });
}
function replyStatus(id, s) { plainGet("ProductReviewDetail.aspx?type=ajax&Action=UpdateReplyStatus&RRID=" + id + "&Status=" + s, function () { location.reload(); }); }
function delReply(id) { if (confirm("删除此回复？")) plainGet("ProductReviewDetail.aspx?type=ajax&Action=DeleteReply&RRID=" + id, function () { location.reload(); }); }
</script>
</form>
</body>
</html>
