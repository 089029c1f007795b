/*
 * Carries the values of one payment reply as plain properties, each storing its value unchanged
 * with no parsing, checking or signing. Every member but Flag is a string, so amounts and times
 * such as PayMoney and OrderTime stay in whatever text form they were set in. Any numeric or date
 * conversion is left to the caller.
 */
namespace MeltaRo.Entity
{
    /// <summary>
    /// 支付返回值
    /// </summary>
    public class NetPayResult
    {
        private string _merid;
        /// <summary>
        /// _oderid is the field behind OrderID, and _oderno is the field behind OrderNo.
        /// </summary>
        private string _oderid;
        private string _oderno;
        private string _ordertime;
        private string _notifytime;
        /// <summary>
        /// Because PayMoney is text, it keeps exactly the characters supplied; for example, "12.50"
        /// stays "12.50" and does not become 12.5.
        /// </summary>
        private string _paymoney;
        private string _curyid;
        private string _transtype;
        private string _gateid;
        private string _outtradeno;
        private string _privatedata;
        /// <summary>
        /// Sign is stored as given, and nothing here compares it with the other fields.
        /// </summary>
        private string _sign;
        private string _status;
        /// <summary>
        /// Flag is the only int and starts at 0, while Tooltip and the other strings stay null
        /// until assigned.
        /// </summary>
        private int _flag = 0;
        private string _tooltip;

        public string MerID
        {
            set { _merid = value; }
            get { return _merid; }
        }
        public string OrderID
        {
            set { _oderid = value; }
            get { return _oderid; }
        }
        public string OrderNo
        {
            set { _oderno = value; }
            get { return _oderno; }
        }
        public string OrderTime
        {
            set { _ordertime = value; }
            get { return _ordertime; }
        }
        public string NotifyTime
        {
            set { _notifytime = value; }
            get { return _notifytime; }
        }
        public string PayMoney
        {
            set { _paymoney = value; }
            get { return _paymoney; }
        }
        public string CuryID
        {
            set { _curyid = value; }
            get { return _curyid; }
        }
        public string TransType
        {
            set { _transtype = value; }
            get { return _transtype; }
        }
        public string GateID
        {
            set { _gateid = value; }
            get { return _gateid; }
        }
        public string OutTradeNo
        {
            set { _outtradeno = value; }
            get { return _outtradeno; }
        }
        public string PrivateData
        {
            set { _privatedata = value; }
            get { return _privatedata; }
        }
        public string Sign
        {
            set { _sign = value; }
            get { return _sign; }
        }
        public string Status
        {
            set { _status = value; }
            get { return _status; }
        }
        public int Flag
        {
            set { _flag = value; }
            get { return _flag; }
        }
        public string Tooltip
        {
            set { _tooltip = value; }
            get { return _tooltip; }
        }
    }
}
