// ShopAdminDetail: one ShopAdmin row (a back-office user or a supplier's login), written from ShopAdminDB and its callers; the class was not in the files.
using System;

namespace MeltaRo.Entity
{
	/// <summary>
	/// 实体类ShopAdminDetail
	/// </summary>
	public class ShopAdminDetail
	{
		private int _id;
		private string _username;
		private string _password;
		private bool _flag;
		private string _power;
		private int _supplierid;
		private string _realname;
		private string _phone;
		private string _email;
		private int _status;
		private DateTime _addtime;
		/// <summary>
		/// 编号
		/// </summary>
		public int ID
		{
			set { _id = value; }
			get { return _id; }
		}
		/// <summary>
		/// 用户名
		/// </summary>
		public string Username
		{
			set { _username = value; }
			get { return _username; }
		}
		/// <summary>
		/// 密码
		/// </summary>
		public string Password
		{
			set { _password = value; }
			get { return _password; }
		}
		/// <summary>
		/// 标志
		/// </summary>
		public bool Flag
		{
			set { _flag = value; }
			get { return _flag; }
		}
		/// <summary>
		/// 权限
		/// </summary>
		public string Power
		{
			set { _power = value; }
			get { return _power; }
		}
		/// <summary>
		/// 供应商ID
		/// </summary>
		public int SupplierID
		{
			set { _supplierid = value; }
			get { return _supplierid; }
		}
		/// <summary>
		/// 真实姓名
		/// </summary>
		public string RealName
		{
			set { _realname = value; }
			get { return _realname; }
		}
		/// <summary>
		/// 电话
		/// </summary>
		public string Phone
		{
			set { _phone = value; }
			get { return _phone; }
		}
		/// <summary>
		/// 邮箱
		/// </summary>
		public string Email
		{
			set { _email = value; }
			get { return _email; }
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
		/// 添加时间
		/// </summary>
		public DateTime AddTime
		{
			set { _addtime = value; }
			get { return _addtime; }
		}
	}
}
