/*
 * Holds one member's account, contact, profile and balance values as get/set properties over
 * private fields, with no validation, conversion or links between properties. A caller can set and
 * read the properties in any order and leave any of them unset. Unset strings then read null,
 * numbers read 0, flags read false, and the three nullable dates read null. Nothing here keeps
 * related values, such as GroupId and GroupName or the spending totals, consistent with each
 * other.
 */
using System;
namespace MeltaRo.Entity
{
	public class MemberDetail
	{
		#region model
  		/// <summary>
  		/// The only property here without a doc comment; it is a plain int that reads 0 on a new
  		/// instance, so 0 cannot be told apart from an unset ID.
  		/// </summary>
  		private int _memberid;

		public int MemberID
		{ 
             get{ return _memberid;}
             set{ _memberid = value;}		
		}
  		private string _name;

	    ///<summary >
		///登录名
	    ///</summary>
		public string Name
		{ 
             get{ return _name;}
             set{ _name = value;}		
		}
  		/// <summary>
  		/// Stored and returned exactly as given; the setter does no hashing, trimming or length
  		/// check.
  		/// </summary>
  		private string _password;

	    ///<summary >
		///登录密码
	    ///</summary>
		public string Password
		{ 
             get{ return _password;}
             set{ _password = value;}		
		}
  		private string _email;

	    ///<summary >
		///邮箱
	    ///</summary>
		public string Email
		{ 
             get{ return _email;}
             set{ _email = value;}		
		}
  		/// <summary>
  		/// Only a flag carried alongside the email; the Email getter returns the address whether
  		/// this is true or false.
  		/// </summary>
  		private bool _hideemail;

	    ///<summary >
		///是否隐藏邮箱
	    ///</summary>
		public bool HideEmail
		{ 
             get{ return _hideemail;}
             set{ _hideemail = value;}		
		}
  		/// <summary>
  		/// GroupId and GroupName carry the same doc comment but are independent fields; changing
  		/// one leaves the other as it was.
  		/// </summary>
  		private int _groupid;

	    ///<summary >
		///会员等级
	    ///</summary>
		public int GroupId
		{ 
             get{ return _groupid;}
             set{ _groupid = value;}		
		}
  		private string _groupname;

	    ///<summary >
		///会员等级
	    ///</summary>
		public string GroupName
		{ 
             get{ return _groupname;}
             set{ _groupname = value;}		
		}
  		private string _remarks;

	    ///<summary >
		///备注
	    ///</summary>
		public string Remarks
		{ 
             get{ return _remarks;}
             set{ _remarks = value;}		
		}
  		/// <summary>
  		/// Nullable, so an unknown registration date reads null rather than DateTime.MinValue;
  		/// Birthday and LastLog below follow the same pattern.
  		/// </summary>
  		private DateTime? _adddate;

	    ///<summary >
		///注册日期
	    ///</summary>
		public DateTime? AddDate
		{ 
             get{ return _adddate;}
             set{ _adddate = value;}		
		}
  		private string _qq;

	    ///<summary >
		///QQ号码
	    ///</summary>
		public string QQ
		{ 
             get{ return _qq;}
             set{ _qq = value;}		
		}
  		private string _phone;

	    ///<summary >
		///电话
	    ///</summary>
		public string Phone
		{ 
             get{ return _phone;}
             set{ _phone = value;}		
		}
  		private string _msn;

	    ///<summary >
		///MSN
	    ///</summary>
		public string MSN
		{ 
             get{ return _msn;}
             set{ _msn = value;}		
		}
  		private string _question;

	    ///<summary >
		///提示问题
	    ///</summary>
		public string Question
		{ 
             get{ return _question;}
             set{ _question = value;}		
		}
  		private string _answer;

	    ///<summary >
		///提示答案
	    ///</summary>
		public string Answer
		{ 
             get{ return _answer;}
             set{ _answer = value;}		
		}
  		/// <summary>
  		/// As a bool, the 1 and 0 of the doc comment become true and false, and a new instance
  		/// reads false, which falls on the 0 case.
  		/// </summary>
  		private bool _sex;

	    ///<summary >
		///性别1男0女
	    ///</summary>
		public bool Sex
		{ 
             get{ return _sex;}
             set{ _sex = value;}		
		}
  		private DateTime? _birthday;

	    ///<summary >
		///出生日期
	    ///</summary>
		public DateTime? Birthday
		{ 
             get{ return _birthday;}
             set{ _birthday = value;}		
		}
  		private string _realname;

	    ///<summary >
		///真实姓名
	    ///</summary>
		public string Realname
		{ 
             get{ return _realname;}
             set{ _realname = value;}		
		}
  		private DateTime? _lastlog;

	    ///<summary >
		///上次登录时间
	    ///</summary>
		public DateTime? LastLog
		{ 
             get{ return _lastlog;}
             set{ _lastlog = value;}		
		}
  		/// <summary>
  		/// A plain int count that nothing here increments when LastLog is set; the two are assigned
  		/// independently.
  		/// </summary>
  		private int _logtimes;

	    ///<summary >
		///登陆次数
	    ///</summary>
		public int LogTimes
		{ 
             get{ return _logtimes;}
             set{ _logtimes = value;}		
		}
  		private string _photo;

	    ///<summary >
		///个人头像
	    ///</summary>
		public string Photo
		{ 
             get{ return _photo;}
             set{ _photo = value;}		
		}
  		private string _introduction;

	    ///<summary >
		///个性说明
	    ///</summary>
		public string Introduction
		{ 
             get{ return _introduction;}
             set{ _introduction = value;}		
		}
  		/// <summary>
  		/// This, Finance, Expenditure and Spending are independent decimal fields; none is computed
  		/// from the others, so any sum relation between them is kept only by the code that sets
  		/// them.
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
  		private int _score;

	    ///<summary >
		///积分
	    ///</summary>
		public int Score
		{ 
             get{ return _score;}
             set{ _score = value;}		
		}
  		private int _status;

	    ///<summary >
		///状态
	    ///</summary>
		public int Status
		{ 
             get{ return _status;}
             set{ _status = value;}		
		}
  		private string _code;

	    ///<summary >
		///合作伙伴编码
	    ///</summary>
		public string Code
		{ 
             get{ return _code;}
             set{ _code = value;}		
		}
  		private decimal _finance;

	    ///<summary >
		///会员累计消费
	    ///</summary>
		public decimal Finance
		{ 
             get{ return _finance;}
             set{ _finance = value;}		
		}
  		private int _from;

	    ///<summary >
		///会员来源
	    ///</summary>
		public int From
		{ 
             get{ return _from;}
             set{ _from = value;}		
		}
  		private int _supplierid;

	    ///<summary >
		///供应商ID
	    ///</summary>
		public int SupplierID
		{ 
             get{ return _supplierid;}
             set{ _supplierid = value;}		
		}
  		private decimal _expenditure;

	    ///<summary >
		///会员消费
	    ///</summary>
		public decimal Expenditure
		{ 
             get{ return _expenditure;}
             set{ _expenditure = value;}		
		}
  		private string _cardno;

	    ///<summary >
		///会员身份证
	    ///</summary>
		public string CardNo
		{ 
             get{ return _cardno;}
             set{ _cardno = value;}		
		}
  		private string _mobile;

	    ///<summary >
		///手机号
	    ///</summary>
		public string Mobile
		{ 
             get{ return _mobile;}
             set{ _mobile = value;}		
		}
  		/// <summary>
  		/// A single string, not a collection; any list of IDs it holds stays in whatever text form
  		/// the caller stored.
  		/// </summary>
  		private string _addressids;

	    ///<summary >
		///地区ID
	    ///</summary>
		public string AddressIDs
		{ 
             get{ return _addressids;}
             set{ _addressids = value;}		
		}
  		private string _address;

	    ///<summary >
		///会员地址
	    ///</summary>
		public string Address
		{ 
             get{ return _address;}
             set{ _address = value;}		
		}
  		private string _postcode;

	    ///<summary >
		///会员邮编
	    ///</summary>
		public string PostCode
		{ 
             get{ return _postcode;}
             set{ _postcode = value;}		
		}
  		private decimal _spending;

	    ///<summary >
		///会员消费额
	    ///</summary>
		public decimal Spending
		{ 
             get{ return _spending;}
             set{ _spending = value;}		
		}
  		/// <summary>
  		/// Defaults to false on a new instance, so a member built without setting it reads as not
  		/// synced.
  		/// </summary>
  		private bool _istoerp;

	    ///<summary >
		///是否同步ERP
	    ///</summary>
		public bool IsToErp
		{ 
             get{ return _istoerp;}
             set{ _istoerp = value;}		
		}
  		/// <summary>
  		/// Stored as plain text with no IP format check.
  		/// </summary>
  		private string _regip;

        ///<summary >
        ///会员注册IP
        ///</summary>
        public string RegIP
        {
            get { return _regip; }
            set { _regip = value; }		
        }

		#endregion		
	}
}
