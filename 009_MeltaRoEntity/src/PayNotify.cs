/*
 * Carries the details of one payment notification. It holds the order it settles, a numeric
 * payment-method code and its display name, and the amount actually paid. It also holds payer and
 * payee bank details, an external trade number, operator and remark text, and a processing status.
 * Every member is a plain field-backed property with no checks; ints and the amount start at 0 and
 * every string at null.
 */
namespace MeltaRo.Entity
{
    public class PayNotify
    {
        private string _orderno;
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            set { _orderno = value; }
            get { return _orderno; }
        }

        /// <summary>
        /// A new instance reads 0 here, and 0 is not among the codes listed in the comment above.
        /// The setter accepts any int without checking it against that list.
        /// </summary>
        private int _paymethod;
        /// <summary>
        /// 支付方式-1财付通pc 2支付宝pc 3银联pc 4工商银行 5招商银行 6建设银行 7中国银行pc 8农业银行 10交通银行pc 11上海银行 12浦发银行 13光大银行 16中信银行 17中国邮政 18平安银行农行 19财付通wap 20网银在线pc 21支付宝wap 22中信卡中心
        /// </summary>
        public int PayMethod
        {
            set { _paymethod = value; }
            get { return _paymethod; }
        }

        /// <summary>
        /// decimal holds the paid amount exactly. It is kept apart from any order total, so a
        /// partial or mismatched payment is stored just as given.
        /// </summary>
        private decimal _paymoney;
        /// <summary>
        /// 实际支付金额
        /// </summary>
        public decimal PayMoney
        {
            set { _paymoney = value; }
            get { return _paymoney; }
        }

        private string _paymentname;
        /// <summary>
        /// 支付方式名称 
        /// </summary>
        public string PaymentName
        {
            set { _paymentname = value; }
            get { return _paymentname; }
        }

        private string _payername;
        /// <summary>
        /// 付款人名称
        /// </summary>
        public string PayerName
        {
            set { _payername = value; }
            get { return _payername; }
        }

        private string _payerbank;
        /// <summary>
        /// 付款人开户行
        /// </summary>
        public string PayerBank
        {
            set { _payerbank = value; }
            get { return _payerbank; }
        }

        /// <summary>
        /// Bank account numbers are strings, so leading zeros and long digit runs are kept that an
        /// integer type would drop or overflow; SellerAccount works the same way.
        /// </summary>
        private string _payeraccount;
        /// <summary>
        /// 付款人银行帐号
        /// </summary>
        public string PayerAccount
        {
            set { _payeraccount = value; }
            get { return _payeraccount; }
        }

        private string _sellerbank;
        /// <summary>
        /// 收款人银行
        /// </summary>
        public string SellerBank
        {
            set { _sellerbank = value; }
            get { return _sellerbank; }
        }

        private string _selleraccount;
        /// <summary>
        /// 收款银行帐号
        /// </summary>
        public string SellerAccount
        {
            set { _selleraccount = value; }
            get { return _selleraccount; }
        }

        private string _workpeople;
        public string WorkPeople
        {
            set { _workpeople = value; }
            get { return _workpeople; }
        }

        private string _oprule;
        /// <summary>
        /// 操作类型
        /// </summary>
        public string OpRule
        {
            set { _oprule = value; }
            get { return _oprule; }
        }

        /// <summary>
        /// Stored as a string rather than a DateTime, so the value keeps whatever format its
        /// producer wrote. It must be parsed before any date comparison.
        /// </summary>
        private string _paytime;
        public string PayTime
        {
            set { _paytime = value; }
            get { return _paytime; }
        }

        private string _outtradeno;
        /// <summary>
        /// 交易号
        /// </summary>
        public string OutTradeNo
        {
            set { _outtradeno = value; }
            get { return _outtradeno; }
        }

        private string _remark;
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }

        /// <summary>
        /// A new instance starts at 0, the first of the two states in the comment above. The value
        /// changes only when a caller sets it through this property.
        /// </summary>
        private int _status;
        /// <summary>
        /// 0服务器接到信息只决，1回应the服务器处理完成
        /// </summary>
        public int Status
        {
            set { _status = value; }
            get { return _status; }
        }
    }
}
