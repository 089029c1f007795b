<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Modules.SupplierMenu" %>
<div class="menu">
<b>商品管理</b>: <a href="ProductList.aspx">商品列表</a> | <a href="store_product_add1.aspx">添加商品</a> | <a href="Store_Category_List.aspx">店内分类</a> | <a href="Store_Category_Add.aspx">添加分类</a> | <a href="product.aspx">生成静态页</a> | <a href="ProductStatistics.aspx">商品统计</a><br />
<b>订单管理</b>: <a href="OrderList.aspx">订单列表</a> | <a href="OrderPayList.aspx">支付记录</a> | <a href="Store_OrderStatistics.aspx">订单统计</a> | <a href="ShippingPrice.aspx">运费设置</a> | <a href="ExpressList.aspx">快递公司</a><br />
<b>财务</b>: <a href="FinanceSummarySearch.aspx">结算汇总</a> | <a href="BalanceOrderList.aspx">结算订单</a> | <a href="EnvelopeList.aspx">财务明细</a> | <a href="FinanceDetailSearch.aspx">余额明细</a> | <a href="BankInfo.aspx">银行信息</a><br />
<b>客服</b>: <a href="PdtAskList.aspx">商品咨询</a> | <a href="ShopEvalList.aspx">店铺评价</a><br />
<b>店铺</b>: <a href="SupplierInfo.aspx">店铺信息</a> | <a href="Template.aspx">店铺模板</a> | <a href="NavBarManager.aspx">导航条</a> | <a href="flash_ad.aspx">幻灯广告</a> | <a href="FloorList.aspx">楼层</a> | <a href="ChangePW.aspx">修改密码</a><br />
</div>
