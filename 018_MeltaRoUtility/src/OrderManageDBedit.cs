using System;
using MeltaRo.DBUtility;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 订单实体类
	/// </summary>
	public class OrderDetails
	{
		/// <summary>
		/// 订单ID
		/// </summary>
		public int OrderID;

		/// <summary>
		/// 用户ID
		/// </summary>
		public int MemberID;

		/// <summary>
		///订单时间
		/// </summary>
		public DateTime OrderTime;

		/// <summary>
		/// 发货时间
		/// </summary>
		public string ShipTime;
		
		/// <summary>
		/// 订购人姓名
		/// </summary>
		public string BuyerName;

		/// <summary>
		/// 订购人电话
		/// </summary>
		public string BuyerPhone;

		/// <summary>
		/// 订购人email
		/// </summary>
		public string BuyerEmail;

		/// <summary>
		/// 订购人地址
		/// </summary>
		public string BuyerAddress;
		/// <summary>
		/// 订购人邮编
		/// </summary>
		public string BuyerPostalcode;

		/// <summary>
		/// 收货人姓名
		/// </summary>
		public string ReceiverName;

		/// <summary>
		/// 收货人电话
		/// </summary>
		public string ReceiverPhone;

		/// <summary>
		/// 收货人email
		/// </summary>
		public string ReceiverEmail;

		/// <summary>
		/// 收货人地址
		/// </summary>
		public string ReceiverAddress;

		/// <summary>
		/// 收货人邮编
		/// </summary>
		public string ReceiverPostalcode;

		/// <summary>
		/// 附加信息
		/// </summary>
		public string Remark;

		/// <summary>
		/// 总价
		/// </summary>
		public decimal TotalPrice;

		/// <summary>
		/// 应付金额
		/// </summary>
		public decimal NeedPayMoney;

		/// <summary>
		/// 收支节约金钱(多退少补)
		/// </summary>
		public decimal LessMoney;

		/// <summary>
		/// 产品总价
		/// </summary>
		public decimal ProductPrice;

		/// <summary>
		/// 附加项目总价
		/// </summary>
		public decimal CustomItemPrice;

		/// <summary>
		/// 折扣价
		/// </summary>
		public string Discount;

		/// <summary>
		/// 运费
		/// </summary>
		public decimal ShipPrice;
		
		/// <summary>
		/// 预支付
		/// </summary>
		public decimal AdvancePayment;

		/// <summary>
		/// 付款方式
		/// </summary>
		public int PaymentType;

		/// <summary>
		/// 送货方式
		/// </summary>
		public int ShippingType;

		/// <summary>
		/// 送积分
		/// </summary>
		public int Score;

		/// <summary>
		/// 重量
		/// </summary>
		public decimal Weight;

		/// <summary>
		/// 单数
		/// </summary>
		public int Quantity;

		/// <summary>
		/// 是否需要发票
		/// </summary>
		public bool NeedInvoice;

		/// <summary>
		/// 买方发票
		/// </summary>
		public decimal TaxPrice;

		/// <summary>
		/// 服务费
		/// </summary>
		public decimal CltCharge;

		/// <summary>
		/// 支付方式 1-order 2-Redirect
		/// </summary>
		public int PayType;

		/// <summary>
		/// 订单处理状态 1-unChecked (供应商更新订单状态是对应1) 2-WaitForPayment 3-Hold 4-WaitForShipping 5-RePayment 6-Shipped 10-Closed
		/// </summary>
		public int Status;

		/// <summary>
		/// 管理历史(用,隔开)
		/// </summary>
		public string ManageHistory;

		/// <summary>
		/// 最后更新时间
		/// </summary>
		public int LastModify;

		/// <summary>
		/// 订单编号
		/// </summary>
		public string OrderNo;

		/// <summary>
		/// 识别码
		/// </summary>
		public string Code;

		/// <summary>
		/// 是否代理发货
		/// </summary>
		public int IsAgentF;

		/// <summary>
		/// [0-未处理;1-已处理(代理发货);2-不代理发货]
		/// </summary>
		public string IsAgentFContent;

		/// <summary>
		/// [-1-运费减免;0-不减免;1-减免]
		/// </summary>
		public int IsShippingFree;

		/// <summary>
		/// 订单原类型 1-购物车 2-套装 3-立即购买 4-分享 5-3.8优惠
		/// </summary>
		public int Type;

		/// <summary>
		/// 优惠使用记录
		/// </summary>
		public string Favourable;

		/// <summary>
		/// 自提点收货码
		/// </summary>
		public string ZtdNo;

		/// <summary>
		/// 是否已写入ERP系统(已转采购)
		/// </summary>
		public bool IsToErp;

		/// <summary>
		/// 订单类型 0-网站 1-手机网站 2-分销系统 3-CRM系统 4-手机
		/// </summary>
		public int OrderType;

		/// <summary>
		/// 是否已经发送短信
		/// </summary>
		public bool IsToMessage;

		/// <summary>
		/// 下单方式	0-网页方式 1-手机短信方式 2-线下订购录单
		/// </summary>
		public int AddMethod;

		/// <summary>
		/// 已使用积分
		/// </summary>
		public int UsedScore;

		/// <summary>
		/// 已使用积分抵现金额
		/// </summary>
		public decimal ScoreAmount;

		/// <summary>
		/// 平台供应商ID
		/// </summary>
		public int SupplierID;

		/// <summary>
		/// 客户手机
		/// </summary>
		public string BuyerMobile;

		/// <summary>
		/// 收件人手机
		/// </summary>
		public string ReceiverMobile;

		/// <summary>
		/// 订单支付方式
		/// </summary>
		public string PayMemntName;

		/// <summary>
		/// 订单配送方式
		/// </summary>
		public string ShippingName;

		/// <summary>
		/// 现金券金额
		/// </summary>
		public decimal CouponValue;

		/// <summary>
		/// Order entity with one public field per order column; totals, status codes and flags are
		/// set by callers.
		/// </summary>
		public OrderDetails()
		{
		}
	}

	/// <summary>
	/// 订单信息实体类(与订单数据库表无关)
	/// </summary>
	public class OrderInfoDetails
	{
		/// <summary>
		/// 订单ID
		/// </summary>
		public int OrderID;

		/// <summary>
		/// 用户ID
		/// </summary>
		public int MemberID;

		/// <summary>
		///订单时间
		/// </summary>
		public DateTime OrderTime;

		/// <summary>
		/// 发货时间
		/// </summary>
		public string ShipTime;
		
		/// <summary>
		/// 订购人姓名
		/// </summary>
		public string BuyerName;

		/// <summary>
		/// 订购人电话
		/// </summary>
		public string BuyerPhone;

		/// <summary>
		/// 订购人手机
		/// </summary>
		public string BuyerMobile;

		/// <summary>
		/// 订购人email
		/// </summary>
		public string BuyerEmail;

		/// <summary>
		/// 订购人地址
		/// </summary>
		public string BuyerAddress;
		/// <summary>
		/// 订购人邮编
		/// </summary>
		public string BuyerPostalcode;

		/// <summary>
		/// 收货人姓名
		/// </summary>
		public string ReceiverName;

		/// <summary>
		/// 收货人电话
		/// </summary>
		public string ReceiverPhone;

		/// <summary>
		/// 收货人手机
		/// </summary>
		public string ReceiverMobile;

		/// <summary>
		/// 收货人email
		/// </summary>
		public string ReceiverEmail;

		/// <summary>
		/// 收货人地址
		/// </summary>
		public string ReceiverAddress;

		/// <summary>
		/// 收货人邮编
		/// </summary>
		public string ReceiverPostalcode;

		/// <summary>
		/// 附加信息
		/// </summary>
		public string Remark;

		/// <summary>
		/// 总价
		/// </summary>
		public decimal TotalPrice;

		/// <summary>
		/// 应付金额
		/// </summary>
		public decimal NeedPayMoney;

		/// <summary>
		/// 收支节约金钱(多退少补)
		/// </summary>
		public decimal LessMoney;

		/// <summary>
		/// 产品总价
		/// </summary>
		public decimal ProductPrice;

		/// <summary>
		/// 附加项目总价
		/// </summary>
		public decimal CustomItemPrice;

		/// <summary>
		/// 折扣价
		/// </summary>
		public string Discount;

		/// <summary>
		/// 运费
		/// </summary>
		public decimal ShipPrice;
		
		/// <summary>
		/// 预支付
		/// </summary>
		public decimal AdvancePayment;

		/// <summary>
		/// 付款方式
		/// </summary>
		public int PaymentType;

		/// <summary>
		/// 送货方式
		/// </summary>
		public int ShippingType;

		/// <summary>
		/// 送积分
		/// </summary>
		public int Score;

		/// <summary>
		/// 重量
		/// </summary>
		public decimal Weight;

		/// <summary>
		/// 单数
		/// </summary>
		public int Quantity;

		/// <summary>
		/// 是否需要发票
		/// </summary>
		public bool NeedInvoice;

		/// <summary>
		/// 买方发票
		/// </summary>
		public decimal TaxPrice;

		/// <summary>
		/// 服务费
		/// </summary>
		public decimal CltCharge;

		/// <summary>
		/// 支付方式 1-order 2-Redirect
		/// </summary>
		public int PayType;

		/// <summary>
		/// 订单处理状态 1-unChecked (供应商更新订单状态是对应1) 2-WaitForPayment 3-Hold 4-WaitForShipping 5-RePayment 6-Shipped 10-Closed
		/// </summary>
		public int Status;

		/// <summary>
		/// 管理历史(用,隔开)
		/// </summary>
		public string ManageHistory;

		/// <summary>
		/// 最后更新时间
		/// </summary>
		public int LastModify;

		/// <summary>
		/// 订单编号
		/// </summary>
		public string OrderNo;

		/// <summary>
		/// 识别码
		/// </summary>
		public string Code;

		/// <summary>
		/// 是否代理发货
		/// </summary>
		public int IsAgentF;

		/// <summary>
		/// [0-未处理;1-已处理(代理发货);2-不代理发货]
		/// </summary>
		public string IsAgentFContent;

		/// <summary>
		/// [-1-运费减免;0-不减免;1-减免]
		/// </summary>
		public int IsShippingFree;

		/// <summary>
		/// 订单原类型 1-购物车 2-套装 3-立即购买 4-分享 5-3.8优惠
		/// </summary>
		public int Type;

		/// <summary>
		/// 优惠使用记录
		/// </summary>
		public string Favourable;

		/// <summary>
		/// 自提点收货码
		/// </summary>
		public string ZtdNo;

		/// <summary>
		/// 是否已写入ERP系统(已转采购)
		/// </summary>
		public bool IsToErp;

		/// <summary>
		/// 订单类型
		/// </summary>
		public int OrderType;

		/// <summary>
		/// 是否已经发送短信
		/// </summary>
		public bool IsToMessage;

		/// <summary>
		/// 下单方式	0-网页方式 1-手机短信方式 2-线下订购录单
		/// </summary>
		public int AddMethod;

		/// <summary>
		/// 已使用积分
		/// </summary>
		public int UsedScore;

		/// <summary>
		/// 已使用积分抵现金额
		/// </summary>
		public decimal ScoreAmount;

		/// <summary>
		/// 配送方式
		/// </summary>
		public string ShippingName;

		/// <summary>
		/// 物流查询URL
		/// </summary>
		public string QueryUrl;

		/// <summary>
		/// 收款记录标识
		/// </summary>
		public int PayNotifyID;

		/// <summary>
		/// 发货单标识
		/// </summary>
		public int ShippingInvoiceID;

		/// <summary>
		/// 物流名称
		/// </summary>
		public string ShipCompanyName;

		/// <summary>
		/// 物流单号
		/// </summary>
		public string ShippingNo;

		/// <summary>
		/// 支付名称
		/// </summary>
		public string PayMemntName;

		/// <summary>
		/// 现金券金额
		/// </summary>
		public decimal CouponValue;

		/// <summary>
		/// Same order fields plus shipping, payment and logistics details, kept apart from the
		/// order table.
		/// </summary>
		public OrderInfoDetails()
		{
		}
	}
}
