// Order and payment enums that OrderDB (OrderDB.Combine.cs, OrderDB.Records.cs) and the storefront name; written from their callers, the enums were not in the files.
// Values follow the numbers the same code uses as literals (OrderDB.Process GetOrderStatus/GetPayType, OrderDB.Combine AddComOrder, the Ptype/GiftGetType SQL).
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 订单状态：0:未付款;1:部分付款;2:已付款;3:已确认;4:正在配货;5:部分发货;6:已发货;7:已签收;8:等待退款;9:已退款;10:交易取消;11:交易失败;12:交易完成
	/// </summary>
	public enum ORDER_STATUS
	{
		NOT_PAY = 0,
		NOT_PAYFOR_ALL = 1,
		PAYED = 2,
		CONFIRMED = 3,
		PICK_GOODS = 4,
		NOT_SHIPPING_ALL = 5,
		SHIPPED = 6,
		SIGNED = 7,
		WAITING_REIMBURSING = 8,
		REIMBURSED = 9,
		CANCELED = 10,
		FAILED = 11,
		SUCCESSED = 12
	}

	/// <summary>
	/// 支付类型：1:在线支付;2:银行卡转账;3:邮局汇款;4:公司转账;5:货到付款;6:门店自提(确认后付款)
	/// </summary>
	public enum PAY_TYPE
	{
		ONLINE = 1,
		CUSTOM_PAY = 2,
		BILL_PAY = 3,
		BANK_REMITTANCE = 4,
		ARRIVAL_PAY = 5,
		ARRIVAL_CONFIRM_PAY = 6
	}

	/// <summary>
	/// 订单状态（简称），数值同 ORDER_STATUS
	/// </summary>
	public enum OrderStatus
	{
		Submitted = 0,
		Weifukuan = 0,
		Yifukuan = 2,
		Finished = 12
	}

	/// <summary>
	/// 支付接口（Payment.InterfaceID），数值同 OrderDB.AddComOrder 中的判断
	/// </summary>
	public enum Payment
	{
		Alipay = 10,
		Quickpay = 12,
		Chinapay = 13
	}

	/// <summary>
	/// 订单类型：商品订单（否则为新品预购）
	/// </summary>
	public enum OrderType
	{
		Product = 0
	}

	/// <summary>
	/// 购物车类型
	/// </summary>
	public enum CartType
	{
		Shop = 0,
		Wholesale = 1
	}

	/// <summary>
	/// 下单方式：直接下单或按组（团购）下单
	/// </summary>
	public enum AddMethodType
	{
		Directly = 0,
		Group = 1
	}

	/// <summary>
	/// 订单商品类型（Ptype）：1 商品，2 礼品
	/// </summary>
	public enum ProductSetType
	{
		Product = 1,
		Gift = 2
	}

	/// <summary>
	/// 礼品获得方式（GiftGetType）：0 无，1 积分兑换
	/// </summary>
	public enum GiftGetType
	{
		None = 0,
		From = 1
	}

	/// <summary>
	/// 配送方式类型（ComOrder 的 ShipType 参数）：自提，否则货到付款。数值代码中无从得知，按顺序取 0
	/// </summary>
	public enum ShipType
	{
		ZiTiSite = 0
	}

	/// <summary>
	/// 商品标签（PdtTag.TagID）：1 优惠，2 热销，3 推荐，4 清仓，5 抢购，6 新品（同 CustomPdts 的判断）
	/// </summary>
	public enum TagTypeEnum
	{
		SpecialOffer = 1,
		Hot = 2,
		Commend = 3,
		Clear = 4,
		RushBuy = 5,
		NewProduct = 6
	}
}
