/*
 * Holds one supplier record as plain get/set properties over private fields, all declared before
 * the empty constructor. No property validates, converts or computes anything: a setter stores
 * exactly what it gets, including null strings, and a getter returns it. Pj1 to Pj5, PingFen and
 * Reviews sit side by side, but nothing here derives one from the others, so keeping them in step
 * is up to the code that fills the object. Alongside the scalar values, NavBar carries a whole
 * DataTable with the record.
 */
using System;
using System.Data;


namespace MeltaRo.Entity
{
	/// <summary>
	/// 实体类SupplierDetail 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class SupplierDetail
	{
		private int _supplierid;
		private string _suppliername;
		private string _logo;
		private string _description;
		private string _address;
		private string _phone;
		private string _contacter;
		private string _remark;
		private DateTime _addtime;
		private string _banner;
		private string _contactinfo;
		private string _template;
		private int _pdtnum;
		private int _status;
		private DateTime _updatetime;
		private DateTime _audittime;
		private int _auditor;
		private string _auditorname;
		private int _shut;
		private string _password;
		private DateTime _expiretime;
		private int _reviews;
		private decimal _pj1;
		private decimal _pj2;
		private decimal _pj3;
		private decimal _pj4;
		private decimal _pj5;
		private string _title;
		private string _keyword;
		private string _destn;
		private string _bankname;
		private string _bankaccount;
		private string _bankno;
		private string _bankaddress;
		private string _categoryno;
		private double _bprate;
		private decimal _pingfen;
		private string _topad;
		private System.Data.DataTable _dt ;

		/// <summary>
		/// Leaves strings and NavBar null, numbers at 0, and the four DateTime values AddTime,
		/// UpdateTime, AuditTime and ExpireTime at default(DateTime) until they are assigned.
		/// </summary>
		public SupplierDetail()
		{

		} 

		public int SupplierID
		{
			set{ _supplierid=value;}
			get{return _supplierid;}
		}
		public string SupplierName
		{
			set{ _suppliername=value;}
			get{return _suppliername;}
		}
		public string Logo
		{
			set{ _logo=value;}
			get{return _logo;}
		}
		public string Description
		{
			set{ _description=value;}
			get{return _description;}
		}
		public string Address
		{
			set{ _address=value;}
			get{return _address;}
		}
		public string Phone
		{
			set{ _phone=value;}
			get{return _phone;}
		}
		public string Contacter
		{
			set{ _contacter=value;}
			get{return _contacter;}
		}
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		public string Banner
		{
			set{ _banner=value;}
			get{return _banner;}
		}
		public string ContactInfo
		{
			set{ _contactinfo=value;}
			get{return _contactinfo;}
		}
		public string Template
		{
			set{ _template=value;}
			get{return _template;}
		}
		public int PdtNum
		{
			set{ _pdtnum=value;}
			get{return _pdtnum;}
		}
		public int Status
		{
			set{ _status=value;}
			get{return _status;}
		}
		public DateTime UpdateTime
		{
			set{ _updatetime=value;}
			get{return _updatetime;}
		}
		public DateTime AuditTime
		{
			set{ _audittime=value;}
			get{return _audittime;}
		}
		/// <summary>
		/// Auditor is a number and AuditorName a separate string; setting one never updates the
		/// other, so both must be assigned together to stay matching.
		/// </summary>
		public int Auditor
		{
			set{ _auditor=value;}
			get{return _auditor;}
		}
		public string AuditorName
		{
			set{ _auditorname=value;}
			get{return _auditorname;}
		}
		public int Shut
		{
			set{ _shut=value;}
			get{return _shut;}
		}
		/// <summary>
		/// The value is stored and returned exactly as given; this class applies no hashing or
		/// other transformation to it.
		/// </summary>
		public string Password
		{
			set{ _password=value;}
			get{return _password;}
		}
		public DateTime ExpireTime
		{
			set{ _expiretime=value;}
			get{return _expiretime;}
		}
		public int Reviews
		{
			set{ _reviews=value;}
			get{return _reviews;}
		}
		public decimal Pj1
		{
			set{ _pj1=value;}
			get{return _pj1;}
		}
		public decimal Pj2
		{
			set{ _pj2=value;}
			get{return _pj2;}
		}
		public decimal Pj3
		{
			set{ _pj3=value;}
			get{return _pj3;}
		}
		public decimal Pj4
		{
			set{ _pj4=value;}
			get{return _pj4;}
		}
		public decimal Pj5
		{
			set{ _pj5=value;}
			get{return _pj5;}
		}
		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}
		public string Keyword
		{
			set{ _keyword=value;}
			get{return _keyword;}
		}
		public string Destn
		{
			set{ _destn=value;}
			get{return _destn;}
		}
		public string BankName
		{
			set{ _bankname=value;}
			get{return _bankname;}
		}
		public string BankAccount
		{
			set{ _bankaccount=value;}
			get{return _bankaccount;}
		}
		public string BankNo
		{
			set{ _bankno=value;}
			get{return _bankno;}
		}
		public string BankAddress
		{
			set{ _bankaddress=value;}
			get{return _bankaddress;}
		}
		public string CategoryNo
		{
			set{ _categoryno=value;}
			get{return _categoryno;}
		}
		/// <summary>
		/// BPRate is a double here, while CategoryDetail keeps its BPRate as a string, so copying
		/// between them needs parsing or formatting.
		/// </summary>
		public double BPRate
		{
			set{ _bprate=value;}
			get{return _bprate;}
		}
		public decimal PingFen
		{
			set{ _pingfen=value;}
			get{return _pingfen;}
		}

		public string TopAD
		{
			set{ _topad=value;}
			get{return _topad;}
		}



		/// <summary>
		/// NavBar reads and writes the _dt field; the setter keeps the given DataTable reference
		/// rather than copying it, so later changes to that table show through this property, and
		/// it is null until assigned.
		/// </summary>
		public System.Data.DataTable NavBar
		{
			set{ _dt=value;}
			get{return _dt;}
		}
	}
}
