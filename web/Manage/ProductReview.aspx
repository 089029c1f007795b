<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ProductReview" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>商品评论</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>商品评论</h2>
<p><a href="ProductReviewAdd.aspx">导入评论</a></p>
<p>状态：<select id="Status"><option value="1">全部</option><option value="0">未审核</option><option value="2">已审核</option></select>
  搜索：<select id="SearchType"><option value="1">评论内容</option><option value="2">会员名</option><option value="3">商品名称</option></select>
  <input type="text" id="Keyword" /> 时间：<input type="text" id="StartTime" size="10" /> - <input type="text" id="EndTime" size="10" />
  <input type="button" value="查询" onclick="load(1)" /></p>
<div id="reviewList"></div>
<script type="text/javascript">
function val(id) { return encodeURIComponent(document.getElementById(id).value); }
function reviewActions(r) {
  return "<a href='ProductReviewDetail.aspx?prid=" + r.ProductReviewID + "'>查看</a> <a href='javascript:void(0)' onclick='delReview(" + r.ProductReviewID + ")'>删除</a>";
}
function delReview(id) {
  if (confirm("删除此评论？")) plainGet("ProductReview.aspx?type=ajax&Action=Delete&IDs=" + id, function (t) { alert(t); load(1); });
}
function load(p) {
  plainList("ProductReview.aspx?type=ajax&Action=GetList&ReviewType=<%= reviewType %>&Status=" + val("Status") + "&SearchType=" + val("SearchType")
    + "&Keyword=" + val("Keyword") + "&StartTime=" + val("StartTime") + "&EndTime=" + val("EndTime"), "ProductReview", "reviewList", reviewActions, p);
}
load(1);
</script>
</form>
</body>
</html>
