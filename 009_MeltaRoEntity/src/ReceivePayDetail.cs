/*
 * Carries one payment or receipt record as settable properties over private fields, with no checks
 * or computed values; callers fill it and read it back unchanged.
 */
using System;

namespace MeltaRo.Entity
{
	/// <summary>
	/// Unlike the order log entity, the two timestamps here are nullable, so an unset time reads as
	/// null instead of DateTime.MinValue. The int, decimal and bool members still default to 0, 0
	/// and false.
	/// </summary>
	public class ReceivePayDetail
	{
		#region Model
		private int _receivepayid;
		private string _orderno;
		private string _membername;
		private string _bank;
		private string _bankaccount;
		private string _payername;
		/// <summary>
		/// Money is a decimal, so amounts such as 0.10 plus 0.20 add to exactly 0.30 without binary
		/// floating-point rounding. The class does not restrict its sign or scale.
		/// </summary>
		private decimal _money;
		/// <summary>
		/// PayMethod and PaymentName are separate fields with no link enforced here, so an id and
		/// its name can disagree if only one is set.
		/// </summary>
		private int _paymethod;
		private string _paymentname;
		private string _workpeople;
		/// <summary>
		/// PayTime and AddTime are DateTime?, so readers should check HasValue before reading
		/// .Value, which throws InvalidOperationException when the value is null.
		/// </summary>
		private DateTime? _paytime;
		private DateTime? _addtime;
		private int _status;
		private string _remark;
		/// <summary>
		/// IsReceive is a bool stored apart from the int Status, and nothing here ties the two
		/// together.
		/// </summary>
		private bool _isreceive;
		private string _outtradeno;
		private string _paybank;
		private string _paybankaccount;
		/// <summary>
		/// Id
		/// </summary>
		public int ReceivePayID
		{
			set { _receivepayid = value; }
			get { return _receivepayid; }
		}
		/// <summary>
		/// 订单编号
		/// </summary>
		public string OrderNo
		{
			set { _orderno = value; }
			get { return _orderno; }
		}
		/// <summary>
		/// 用户名
		/// </summary>
		public string MemberName
		{
			set { _membername = value; }
			get { return _membername; }
		}
		/// <summary>
		/// 银行名称
		/// </summary>
		public string Bank
		{
			set { _bank = value; }
			get { return _bank; }
		}
		/// <summary>
		/// 银行账户
		/// </summary>
		public string BankAccount
		{
			set { _bankaccount = value; }
			get { return _bankaccount; }
		}
		/// <summary>
		/// 付款账户名称
		/// </summary>
		public string PayerName
		{
			set { _payername = value; }
			get { return _payername; }
		}
		/// <summary>
		/// 总金额
		/// </summary>
		public decimal Money
		{
			set { _money = value; }
			get { return _money; }
		}
		/// <summary>
		/// 付款方式ID
		/// </summary>
		public int PayMethod
		{
			set { _paymethod = value; }
			get { return _paymethod; }
		}
		/// <summary>
		/// 付款方式名称
		/// </summary>
		public string PaymentName
		{
			set { _paymentname = value; }
			get { return _paymentname; }
		}
		/// <summary>
		/// 经手人
		/// </summary>
		public string WorkPeople
		{
			set { _workpeople = value; }
			get { return _workpeople; }
		}
		/// <summary>
		/// 收款时间
		/// </summary>
		public DateTime? PayTime
		{
			set { _paytime = value; }
			get { return _paytime; }
		}
		/// <summary>
		/// 申请时间
		/// </summary>
		public DateTime? AddTime
		{
			set { _addtime = value; }
			get { return _addtime; }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			set { _status = value; }
			get { return _status; }
		}
		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			set { _remark = value; }
			get { return _remark; }
		}
		/// <summary>
		/// 是否已收款
		/// </summary>
		public bool IsReceive
		{
			set { _isreceive = value; }
			get { return _isreceive; }
		}
		/// <summary>
		/// 外部订单编号
		/// </summary>
		public string OutTradeNo
		{
			set { _outtradeno = value; }
			get { return _outtradeno; }
		}
		/// <summary>
		/// 付款方银行名称
		/// </summary>
		public string PayBank
		{
			set { _paybank = value; }
			get { return _paybank; }
		}
		/// <summary>
		/// 付款方银行账户
		/// </summary>
		public string PayBankAccount
		{
			set { _paybankaccount = value; }
			get { return _paybankaccount; }
		}
		#endregion Model

	}
}
