/*
 * Holds one coupon record as private fields behind public properties, each of which stores and
 * returns its value unchanged. Nothing checks ranges, date order or counts, and no property
 * depends on another, so callers may set them in any order. An unassigned number reads as 0, an
 * unassigned string as null, and an unassigned DateTime as DateTime.MinValue.
 */
using System;
namespace MeltaRo.Entity
{
    public class CouponDetail
    {
        #region 成员变量

        private int _couponid = 0;
        private string _couponname;
        /// <summary>
        /// Decimal keeps these amounts exact in base 10, so a value such as 0.1 is stored without
        /// binary rounding; both decimal fields start at 0M.
        /// </summary>
        private decimal _couponvalue = 0M;
        /// <summary>
        /// BeginTime and EndTime are set independently: an EndTime earlier than BeginTime is kept
        /// as given, and a time never set compares equal to DateTime.MinValue.
        /// </summary>
        private DateTime _begintime;
        private DateTime _endtime;
        private int _status = 0;
        private int _type = 0;
        private int _score = 0;
        private int _supplierid = 0;
        /// <summary>
        /// TotalNumber, GenQuantity and UsedNumber are separate ints with no link between them, so
        /// a UsedNumber above TotalNumber, or a negative count, is stored as given.
        /// </summary>
        private int _totalnumber = 0;
        private int _genquantity = 0;
        private int _usednumber = 0;
        private decimal _minmoney = 0M;
        /// <summary>
        /// SuitType and SuitValue are free strings, and this class neither parses them nor matches
        /// one against the other.
        /// </summary>
        private string _suittype;
        private string _suitvalue;
        private string _remark;
        private int _adduser = 0;
        private string _adduserName;
        private string _addip;
        private DateTime _addtime;
        /// <summary>
        /// _upduser is the field behind the UpdateUser property.
        /// </summary>
        private int _upduser = 0;
        private string _updateusername;
        private DateTime _updatetime;
        #endregion

        #region 公共属性
        public int CouponID
        {
            set { _couponid = value; }
            get { return _couponid; }
        }
        public string CouponName
        {
            set { _couponname = value; }
            get { return _couponname; }
        }
        public decimal CouponValue
        {
            set { _couponvalue = value; }
            get { return _couponvalue; }
        }
        public DateTime BeginTime
        {
            set { _begintime = value; }
            get { return _begintime; }
        }
        public DateTime EndTime
        {
            set { _endtime = value; }
            get { return _endtime; }
        }
        public int Status
        {
            set { _status = value; }
            get { return _status; }
        }
        public int Type
        {
            set { _type = value; }
            get { return _type; }
        }
        public int Score
        {
            set { _score = value; }
            get { return _score; }
        }
        public int SupplierID
        {
            set { _supplierid = value; }
            get { return _supplierid; }
        }
        public int TotalNumber
        {
            set { _totalnumber = value; }
            get { return _totalnumber; }
        }
        public int GenQuantity
        {
            set { _genquantity = value; }
            get { return _genquantity; }
        }
        public int UsedNumber
        {
            set { _usednumber = value; }
            get { return _usednumber; }
        }
        public decimal MinMoney
        {
            set { _minmoney = value; }
            get { return _minmoney; }
        }
        public string SuitType
        {
            set { _suittype = value; }
            get { return _suittype; }
        }
        public string SuitValue
        {
            set { _suitvalue = value; }
            get { return _suitvalue; }
        }
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        public int AddUser
        {
            set { _adduser = value; }
            get { return _adduser; }
        }
        public string AddUserName
        {
            set { _adduserName = value; }
            get { return _adduserName; }
        }
        public string AddIP
        {
            set { _addip = value; }
            get { return _addip; }
        }
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        public int UpdateUser
        {
            set { _upduser = value; }
            get { return _upduser; }
        }
        public string UpdateUserName
        {
            set { _updateusername = value; }
            get { return _updateusername; }
        }
        public DateTime UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }

        #endregion
    }
}
