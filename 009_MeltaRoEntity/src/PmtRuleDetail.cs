/*
 * Describes one promotion rule tied to a campaign ID. It holds type codes and names, an active
 * time window, the discount or reduction it grants, and lower and upper bounds. It also holds
 * condition and user-group text, audit and change-tracking fields, and display options. All
 * properties are plain field-backed get/set pairs with no validation or cross-field logic, so any
 * check between fields is left to the code that reads the object. Value types default to 0, false
 * or DateTime.MinValue and strings to null.
 */
using System;

namespace MeltaRo.Entity
{
    public class PmtRuleDetail
    {
        private int _ruleid;

        /// <summary>
        /// 促销规则ID
        /// </summary>
        public int RuleID
        {
            set { _ruleid = value; }
            get { return _ruleid; }
        }


        private string _rulename;

        /// <summary>
        /// 优惠规则名称
        /// </summary>
        public string RuleName
        {
            set { _rulename = value; }
            get { return _rulename; }
        }

        /// <summary>
        /// Holds the same kind of ID as PmtDetail.PmtID. Nothing here checks that the campaign
        /// exists or that this rule's time window lies inside the campaign's window.
        /// </summary>
        private int _pmtid;

        /// <summary>
        /// 促销活动ID
        /// </summary>
        public int PmtID
        {
            set { _pmtid = value; }
            get { return _pmtid; }
        }

        private string _ruleno;

        /// <summary>
        /// 优惠规则编号
        /// </summary>
        public string RuleNo
        {
            set { _ruleno = value; }
            get { return _ruleno; }
        }

        /// <summary>
        /// The type code and its display name are stored side by side but set independently, so
        /// changing PmtType does not update PmtTypeName.
        /// </summary>
        private string _pmttype;

        ///<summary>
        ///优惠方式:满减、满件折扣等
        ///</summary>
        public string PmtType
        {
            set { _pmttype = value; }
            get { return _pmttype; }
        }

        private string _pmttypename;

        ///<summary>
        ///优惠方式名称
        ///</summary>
        public string PmtTypeName
        {
            set { _pmttypename = value; }
            get { return _pmttypename; }
        }

        private string _basictype;

        ///<summary>
        ///优惠基础类:商品级、订单级
        ///</summary>
        public string BasicType
        {
            set { _basictype = value; }
            get { return _basictype; }
        }

        private string _subtype;

        ///<summary>
        ///优惠子类:赠送积分、赠送优惠劵、赠送赠品等
        ///</summary>
        public string SubType
        {
            set { _subtype = value; }
            get { return _subtype; }
        }

        private DateTime _begintime;

        ///<summary>
        ///活动开始时间
        ///</summary>
        public DateTime BeginTime
        {
            set { _begintime = value; }
            get { return _begintime; }
        }

        private DateTime _endtime;

        ///<summary>
        ///活动结束时间
        ///</summary>
        public DateTime EndTime
        {
            set { _endtime = value; }
            get { return _endtime; }
        }

        /// <summary>
        /// Discount and LessMoney are both always present and both default to 0. Nothing here stops
        /// both from being non-zero at once. The scale of a percentage value, such as 90 versus
        /// 0.9, is not fixed by this class.
        /// </summary>
        private decimal _discount;

        ///<summary>
        ///折扣百分比,当为折扣类时使用
        ///</summary>
        public decimal Discount
        {
            set { _discount = value; }
            get { return _discount; }
        }

        private decimal _lessmoney;

        ///<summary>
        ///减免金额,当为减免类时使用
        ///</summary>
        public decimal LessMoney
        {
            set { _lessmoney = value; }
            get { return _lessmoney; }
        }

        /// <summary>
        /// No check keeps MinValue at or below MaxValue. With the defaults both are 0, so a rule
        /// whose bounds are never set carries a 0-to-0 range.
        /// </summary>
        private decimal _minvalue;

        ///<summary>
        ///最小邮费,价格,数量 low_limit
        ///</summary>
        public decimal MinValue
        {
            set { _minvalue = value; }
            get { return _minvalue; }
        }

        private decimal _maxvalue;

        ///<summary>
        ///最大验证数量,价格,数量 high_limit
        ///</summary>
        public decimal MaxValue
        {
            set { _maxvalue = value; }
            get { return _maxvalue; }
        }

        /// <summary>
        /// Typed as int, unlike the bool properties CanUseCoupon and IsHomeShow below, so any int
        /// is accepted here. Code that reads it must decide how values other than 0 and 1 are
        /// treated.
        /// </summary>
        private int _isautoadded;

        ///<summary>
        ///是否自动添加优惠
        ///</summary>
        public int IsAutoAdded
        {
            set { _isautoadded = value; }
            get { return _isautoadded; }
        }

        private string _condition;
        /// <summary>
        /// 优惠生效条件
        /// </summary>
        public string Condition
        {
            set { _condition = value; }
            get { return _condition; }
        }

        /// <summary>
        /// This is a single string despite the plural name. Any list format inside it is written
        /// and parsed outside this class.
        /// </summary>
        private string _groupids;
        /// <summary>
        /// 用户组
        /// </summary>
        public string GroupIDs
        {
            set { _groupids = value; }
            get { return _groupids; }
        }        

        private DateTime _addtime;
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        private int _adduser;
        /// <summary>
        /// 添加人
        /// </summary>
        public int AddUser
        {
            set { _adduser = value; }
            get { return _adduser; }
        }

        private string _addusername;
        /// <summary>
        /// 添加人姓名
        /// </summary>
        public string AddUserName
        {
            set { _addusername = value; }
            get { return _addusername; }
        }

        /// <summary>
        /// A new instance reads 0, the valid state in the comment above, so a rule built without
        /// setting Status counts as in effect until something sets 1 or 2.
        /// </summary>
        private int _status;
        /// <summary>
        /// 促销规则状态0有效1比价失效2手动失效
        /// </summary>
        public int Status
        {
            set { _status = value; }
            get { return _status; }
        }

        private DateTime _updatetime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }

        private int _updateuser;
        /// <summary>
        /// 更新人
        /// </summary>
        public int UpdateUser
        {
            set { _updateuser = value; }
            get { return _updateuser; }
        }

        private string _updateusername;
        /// <summary>
        /// 更新人姓名
        /// </summary>
        public string UpdateUserName
        {
            set { _updateusername = value; }
            get { return _updateusername; }
        }


        /// <summary>
        /// A single free-text string, and the class does not append to it when other fields change,
        /// so any history kept here is written by the caller.
        /// </summary>
        private string _updatehistory;
        /// <summary>
        /// 修改记录
        /// </summary>
        public string UpdateHistory
        {
            set { _updatehistory = value; }
            get { return _updatehistory; }
        }

        private int _auditor;
        /// <summary>
        /// 审核人
        /// </summary>
        public int Auditor
        {
            set { _auditor = value; }
            get { return _auditor; }
        }

        private string _auditorname;
        /// <summary>
        /// 审核人姓名
        /// </summary>
        public string AuditorName
        {
            set { _auditorname = value; }
            get { return _auditorname; }
        }

        /// <summary>
        /// Non-nullable, so a rule that was never audited reads DateTime.MinValue here, and Auditor
        /// reads 0. Test against MinValue rather than null.
        /// </summary>
        private DateTime _audittime;
        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime AuditTime
        {
            set { _audittime = value; }
            get { return _audittime; }
        }

        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }

        private int _supplierid;
        /// <summary>
        /// 商家
        /// </summary>
        public int SupplierID
        {
            set { _supplierid = value; }
            get { return _supplierid; }
        }

        /// <summary>
        /// bool defaults to false, so a rule built without setting this does not allow coupons to
        /// be combined with it. IsHomeShow below also defaults to false.
        /// </summary>
        private bool _canusecoupon;
        /// <summary>
        /// 是否可以叠加优惠券
        /// </summary>
        public bool CanUseCoupon
        {
            set { _canusecoupon = value; }
            get { return _canusecoupon; }
        }
        private bool _ishomeshow;
        /// <summary>
        /// 是否通过广告栏显示活动
        /// </summary>
        public bool IsHomeShow
        {
            set { _ishomeshow = value; }
            get { return _ishomeshow; }
        }

        /// <summary>
        /// Kept as a string so leading zeros and long card numbers are kept; no format or length
        /// check is made.
        /// </summary>
        private string _bankno;
        /// <summary>
        /// 银行卡号
        /// </summary>
        public string BankNo
        {
            set { _bankno = value; }
            get { return _bankno; }
        }

        private string _ruleAD;
        /// <summary>
        /// 广告图
        /// </summary>
        public string RuleAD
        {
            set { _ruleAD = value; }
            get { return _ruleAD; }
        }
    }
}
