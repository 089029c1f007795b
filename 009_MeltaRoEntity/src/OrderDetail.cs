/*
 * Holds one order's values as get/set properties over private fields. These cover buyer and
 * receiver contact details, timestamps, prices and charges, payment and shipping choices, status
 * flags, and the score rule, promotion and coupon applied. No property computes, validates or
 * updates another, so totals and discounts are only as consistent as the code that fills them.
 * Unset values read as the type defaults: null for strings, 0 for numbers, false for flags, and
 * DateTime.MinValue for the four non-nullable timestamps.
 */
using System;
namespace MeltaRo.Entity
{
	public class OrderDetail
	{

		#region model
  		/// <summary>
  		/// An int ID that reads 0 on a new instance; OrderNo below is a separate string, and
  		/// nothing ties the two together.
  		/// </summary>
  		private int _orderid;

	    ///<summary >
		///ID
	    ///</summary>
		public int OrderID
		{ 
             get{ return _orderid;}
             set{ _orderid = value;}		
		}
  		private int _memberid;

	    ///<summary >
		///会员ID
	    ///</summary>
		public int MemberID
		{ 
             get{ return _memberid;}
             set{ _memberid = value;}		
		}
  		/// <summary>
  		/// OrderTime, SendTime, ReceiveTime and CancelTime are non-nullable, so an order not yet
  		/// sent, received or cancelled still shows DateTime.MinValue there instead of null, unlike
  		/// the nullable dates in MemberDetail.
  		/// </summary>
  		private DateTime _ordertime;

	    ///<summary >
		///下单时间
	    ///</summary>
		public DateTime OrderTime
		{ 
             get{ return _ordertime;}
             set{ _ordertime = value;}		
		}
  		private DateTime _sendtime;

	    ///<summary >
		///发货时间
	    ///</summary>
		public DateTime SendTime
		{ 
             get{ return _sendtime;}
             set{ _sendtime = value;}		
		}
  		private DateTime _receivetime;

	    ///<summary >
		///收货时间
	    ///</summary>
		public DateTime ReceiveTime
		{ 
             get{ return _receivetime;}
             set{ _receivetime = value;}		
		}
  		private DateTime _canceltime;

	    ///<summary >
		///取消时间
	    ///</summary>
		public DateTime CancelTime
		{ 
             get{ return _canceltime;}
             set{ _canceltime = value;}		
		}
  		/// <summary>
  		/// Unlike the four DateTime fields above, this one is a string, so it can hold any text and
  		/// is never parsed here.
  		/// </summary>
  		private string _shiptime;

	    ///<summary >
		///送货时间
	    ///</summary>
		public string ShipTime
		{ 
             get{ return _shiptime;}
             set{ _shiptime = value;}		
		}
  		/// <summary>
  		/// Buyer and receiver fields are separate copies; setting one side never fills the other,
  		/// so an order where both are the same person needs both sets assigned.
  		/// </summary>
  		private string _buyername;

	    ///<summary >
		///订货人姓名
	    ///</summary>
		public string BuyerName
		{ 
             get{ return _buyername;}
             set{ _buyername = value;}		
		}
  		private string _buyerphone;

	    ///<summary >
		///订货人电话
	    ///</summary>
		public string BuyerPhone
		{ 
             get{ return _buyerphone;}
             set{ _buyerphone = value;}		
		}
  		private string _buyeremail;

	    ///<summary >
		///订货人邮箱
	    ///</summary>
		public string BuyerEmail
		{ 
             get{ return _buyeremail;}
             set{ _buyeremail = value;}		
		}
  		private string _buyeraddress;

	    ///<summary >
		///订货人地址
	    ///</summary>
		public string BuyerAddress
		{ 
             get{ return _buyeraddress;}
             set{ _buyeraddress = value;}		
		}
  		private string _buyerpostalcode;

	    ///<summary >
		///订货人邮编
	    ///</summary>
		public string BuyerPostalCode
		{ 
             get{ return _buyerpostalcode;}
             set{ _buyerpostalcode = value;}		
		}
  		private string _receivername;

	    ///<summary >
		///接收人姓名
	    ///</summary>
		public string ReceiverName
		{ 
             get{ return _receivername;}
             set{ _receivername = value;}		
		}
  		private string _receiverphone;

	    ///<summary >
		///接收人电话
	    ///</summary>
		public string ReceiverPhone
		{ 
             get{ return _receiverphone;}
             set{ _receiverphone = value;}		
		}
  		private string _receiveremail;

	    ///<summary >
		///接收人邮箱
	    ///</summary>
		public string ReceiverEmail
		{ 
             get{ return _receiveremail;}
             set{ _receiveremail = value;}		
		}
  		private string _receiveraddress;

	    ///<summary >
		///接收人地址
	    ///</summary>
		public string ReceiverAddress
		{ 
             get{ return _receiveraddress;}
             set{ _receiveraddress = value;}		
		}
  		private string _receiverpostalcode;

	    ///<summary >
		///接收人邮编
	    ///</summary>
		public string ReceiverPostalCode
		{ 
             get{ return _receiverpostalcode;}
             set{ _receiverpostalcode = value;}		
		}
  		private string _remark;

	    ///<summary >
		///备注
	    ///</summary>
		public string Remark
		{ 
             get{ return _remark;}
             set{ _remark = value;}		
		}
  		/// <summary>
  		/// TotalPrice, NeedPayMoney, LessMoney, ProductPrice, CustomItemPrice, ShipPrice, TaxPrice
  		/// and CltCharge are each set independently. For example, setting ProductPrice to 100 and
  		/// LessMoney to 10 leaves NeedPayMoney at 0 until a caller assigns it.
  		/// </summary>
  		private decimal _totalprice;

	    ///<summary >
		///订单总价
	    ///</summary>
		public decimal TotalPrice
		{ 
             get{ return _totalprice;}
             set{ _totalprice = value;}		
		}
  		private decimal _needpaymoney;

	    ///<summary >
		///订单应收款
	    ///</summary>
		public decimal NeedPayMoney
		{ 
             get{ return _needpaymoney;}
             set{ _needpaymoney = value;}		
		}
  		private decimal _lessmoney;

	    ///<summary >
		///订单优惠
	    ///</summary>
		public decimal LessMoney
		{ 
             get{ return _lessmoney;}
             set{ _lessmoney = value;}		
		}
  		private decimal _productprice;

	    ///<summary >
		///商品原始总价
	    ///</summary>
		public decimal ProductPrice
		{ 
             get{ return _productprice;}
             set{ _productprice = value;}		
		}
  		private decimal _customitemprice;

	    ///<summary >
		///自定义项总金额
	    ///</summary>
		public decimal CustomItemPrice
		{ 
             get{ return _customitemprice;}
             set{ _customitemprice = value;}		
		}
  		/// <summary>
  		/// A string, not a decimal, so the discount is kept as text and never applied to any price
  		/// field here.
  		/// </summary>
  		private string _discount;

	    ///<summary >
		///会员折扣
	    ///</summary>
		public string Discount
		{ 
             get{ return _discount;}
             set{ _discount = value;}		
		}
  		private decimal _shipprice;

	    ///<summary >
		///配送费
	    ///</summary>
		public decimal ShipPrice
		{ 
             get{ return _shipprice;}
             set{ _shipprice = value;}		
		}
  		/// <summary>
  		/// Same name and type as MemberDetail.AdvancePayment but a separate field; changing one
  		/// never changes the other.
  		/// </summary>
  		private decimal _advancepayment;

	    ///<summary >
		///预存款
	    ///</summary>
		public decimal AdvancePayment
		{ 
             get{ return _advancepayment;}
             set{ _advancepayment = value;}		
		}
  		/// <summary>
  		/// PaymentType, ShippingType and PayType are bare ints with no enum or range check, so any
  		/// int value is accepted.
  		/// </summary>
  		private int _paymenttype;

	    ///<summary >
		///支付方式
	    ///</summary>
		public int PaymentType
		{ 
             get{ return _paymenttype;}
             set{ _paymenttype = value;}		
		}
  		private int _shippingtype;

	    ///<summary >
		///配送方式
	    ///</summary>
		public int ShippingType
		{ 
             get{ return _shippingtype;}
             set{ _shippingtype = value;}		
		}
  		private int _score;

	    ///<summary >
		///获得积分
	    ///</summary>
		public int Score
		{ 
             get{ return _score;}
             set{ _score = value;}		
		}
  		private decimal _weight;

	    ///<summary >
		///重量
	    ///</summary>
		public decimal Weight
		{ 
             get{ return _weight;}
             set{ _weight = value;}		
		}
  		private int _quantity;

	    ///<summary >
		///商品总数量
	    ///</summary>
		public int Quantity
		{ 
             get{ return _quantity;}
             set{ _quantity = value;}		
		}
  		/// <summary>
  		/// Setting this flag does not change TaxPrice; the two are assigned separately.
  		/// </summary>
  		private bool _needinvoice;

	    ///<summary >
		///是否需要发票
	    ///</summary>
		public bool NeedInvoice
		{ 
             get{ return _needinvoice;}
             set{ _needinvoice = value;}		
		}
  		private decimal _taxprice;

	    ///<summary >
		///发票金额
	    ///</summary>
		public decimal TaxPrice
		{ 
             get{ return _taxprice;}
             set{ _taxprice = value;}		
		}
  		private decimal _cltcharge;

	    ///<summary >
		///手续费
	    ///</summary>
		public decimal CltCharge
		{ 
             get{ return _cltcharge;}
             set{ _cltcharge = value;}		
		}
  		private int _paytype;

	    ///<summary >
		///支付状态
	    ///</summary>
		public int PayType
		{ 
             get{ return _paytype;}
             set{ _paytype = value;}		
		}
  		/// <summary>
  		/// Order status is a bare int with no transition rule, so any value can replace any other.
  		/// </summary>
  		private int _status;

	    ///<summary >
		///订单状态
	    ///</summary>
		public int Status
		{ 
             get{ return _status;}
             set{ _status = value;}		
		}
  		/// <summary>
  		/// One string for the whole history; nothing appends here, so each setter call replaces the
  		/// earlier text.
  		/// </summary>
  		private string _managehistory;

	    ///<summary >
		///操作记录
	    ///</summary>
		public string ManageHistory
		{ 
             get{ return _managehistory;}
             set{ _managehistory = value;}		
		}
  		/// <summary>
  		/// Holds an int, not a DateTime, and reads 0 until set.
  		/// </summary>
  		private int _lastmodify;

	    ///<summary >
		///上次订单修改时间
	    ///</summary>
		public int LastModify
		{ 
             get{ return _lastmodify;}
             set{ _lastmodify = value;}		
		}
  		private string _orderno;

	    ///<summary >
		///订单号码
	    ///</summary>
		public string OrderNo
		{ 
             get{ return _orderno;}
             set{ _orderno = value;}		
		}
  		private string _code;

	    ///<summary >
		///对接合作伙伴ID
	    ///</summary>
		public string Code
		{ 
             get{ return _code;}
             set{ _code = value;}		
		}
  		/// <summary>
  		/// Unlike the bool flags NeedInvoice, IsToErp and IsToMessage, this field and
  		/// IsShippingFree are ints, so values other than 0 and 1 are accepted.
  		/// </summary>
  		private int _isagentf;

	    ///<summary >
		///是否代客下单
	    ///</summary>
		public int IsAgentF
		{ 
             get{ return _isagentf;}
             set{ _isagentf = value;}		
		}
  		private string _isagentfcontent;

	    ///<summary >
		///代客下单备注
	    ///</summary>
		public string IsAgentFContent
		{ 
             get{ return _isagentfcontent;}
             set{ _isagentfcontent = value;}		
		}
  		private int _isshippingfree;

	    ///<summary >
		///是否免配送费
	    ///</summary>
		public int IsShippingFree
		{ 
             get{ return _isshippingfree;}
             set{ _isshippingfree = value;}		
		}
  		/// <summary>
  		/// A new instance reads 0 here, which falls on the ordinary-order case of the doc comment;
  		/// OrderType below is a separate int and is not kept in step with this one.
  		/// </summary>
  		private int _type;

	    ///<summary >
		///订单类型 1为批发订单，0为普通订单
	    ///</summary>
		public int Type
		{ 
             get{ return _type;}
             set{ _type = value;}		
		}
  		/// <summary>
  		/// Stored as given, with no lookup or check against PmtID or CouponsMemberID.
  		/// </summary>
  		private string _favourable;

	    ///<summary >
		///优惠号码
	    ///</summary>
		public string Favourable
		{ 
             get{ return _favourable;}
             set{ _favourable = value;}		
		}
  		private string _ztdno;

        ///<summary >
        ///自提点/配送点编号
        ///</summary>
        public string ZtdNo
        {
            get { return _ztdno; }
            set { _ztdno = value; }
        }
  		private bool _istoerp;

	    ///<summary >
		///是否导入到ERP系统
	    ///</summary>
		public bool IsToErp
		{ 
             get{ return _istoerp;}
             set{ _istoerp = value;}		
		}
  		private int _ordertype;

	    ///<summary >
		///订单类型
	    ///</summary>
		public int OrderType
		{ 
             get{ return _ordertype;}
             set{ _ordertype = value;}		
		}
  		/// <summary>
  		/// Reads false on a new instance, so an order counts as not yet notified unless set.
  		/// </summary>
  		private bool _istomessage;

	    ///<summary >
		///“秒杀订单”是否已通知买家
	    ///</summary>
		public bool IsToMessage
		{ 
             get{ return _istomessage;}
             set{ _istomessage = value;}		
		}
  		private int _addmethod;

	    ///<summary >
		///下单来源
	    ///</summary>
		public int AddMethod
		{ 
             get{ return _addmethod;}
             set{ _addmethod = value;}		
		}
  		private string _addressid;

	    ///<summary >
		///用户选择的收获地址
	    ///</summary>
		public string AddressID
		{ 
             get{ return _addressid;}
             set{ _addressid = value;}		
		}
  		/// <summary>
  		/// UsedScore and ScoreAmount are set separately with no conversion rate linking them, so
  		/// 500 used points and an amount of 0 can coexist until a caller sets both.
  		/// </summary>
  		private int _usedscore;

	    ///<summary >
		///下单时积分使用
	    ///</summary>
		public int UsedScore
		{ 
             get{ return _usedscore;}
             set{ _usedscore = value;}		
		}
  		private decimal _scoreamount;

	    ///<summary >
		///下单时积分金额
	    ///</summary>
		public decimal ScoreAmount
		{ 
             get{ return _scoreamount;}
             set{ _scoreamount = value;}		
		}
  		/// <summary>
  		/// RuleID/RuleName and PmtID/PmtName are ID-and-name pairs with no link; setting the ID
  		/// leaves the name unchanged.
  		/// </summary>
  		private int _ruleid;

        ///<summary >
        ///积分加价规则ID
        ///</summary>
        public int RuleID
        {
            get { return _ruleid; }
            set { _ruleid = value; }
        }
  		private string _rulename;

        ///<summary >
        ///积分加价规则
        ///</summary>
        public string RuleName
        {
            get { return _rulename; }
            set { _rulename = value; }
        }
  		private int _pmtid;

        ///<summary >
        ///优惠促销ID
        ///</summary>
        public int PmtID
        {
            get { return _pmtid; }
            set {_pmtid = value; }
        }
  		private string _pmtname;

        ///<summary >
        ///优惠促销名称
        ///</summary>
        public string PmtName
        {
            get { return _pmtname; }
            set {_pmtname = value; }
        }

        /// <summary>
        /// Declared without an access modifier, so, like any class member, it defaults to private,
        /// the same access as the other backing fields; the same holds for the three fields below.
        /// </summary>
        int _couponsmemberid;
        ///<summary>
        ///优惠劵ID
        ///</summary>
        public int CouponsMemberID
        {
            get { return _couponsmemberid; }
            set { _couponsmemberid = value; }
        }

        string _couponname;
        ///<summary>
        ///优惠劵名称
        ///</summary>
        public string CouponName
        {
            get { return _couponname; }
            set { _couponname = value; }
        }

        /// <summary>
        /// Not subtracted from any price field here; NeedPayMoney keeps its own value whatever this
        /// is set to.
        /// </summary>
        decimal _couponvalue;
        ///<summary>
        ///优惠劵价格
        ///</summary>
        public decimal CouponValue
        {
            get { return _couponvalue; }
            set { _couponvalue = value; }
        }

        /// <summary>
        /// Independent of the SupplierID fields in FlashADDetail and MemberDetail; each instance
        /// keeps its own value.
        /// </summary>
        int _supplierid;
        ///<summary>
        ///供应商ID
        ///</summary>
        public int SupplierID
        {
            get { return _supplierid; }
            set { _supplierid = value; }
        }
        #endregion
	}
}
