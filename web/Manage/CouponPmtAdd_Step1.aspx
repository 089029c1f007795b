<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CouponPmtAdd_Step1" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>优惠券促销第一步</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>优惠券促销第一步</h2>
<p><a href="CouponPmtAdd_Step2.aspx?ptype=1">注册赠送优惠券</a> | <a href="CouponPmtAdd_Step2.aspx?ptype=2">单品赠送优惠券</a> | <a href="CouponPmtAdd_Step2.aspx?ptype=3">订单满额赠送优惠券</a></p>
</form>
</body>
</html>
