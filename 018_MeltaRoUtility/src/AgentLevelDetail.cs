/*
 * Holds one agent level as plain get/set properties over private fields, with no checks or logic.
 * AgentLevelDB reads LevelName, LevelMoney and the add or update user fields from it when it calls
 * its stored procedures. It reads LevelID only when updating.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 代理商级别的详细信息实体
	/// </summary>
	public class AgentLevelDetail
	{
		public AgentLevelDetail()
		{
		}

		/// <summary>
		/// 级别编号
		/// </summary>
		private int _levelid;
		public int LevelID
		{
			get{ return _levelid; }
			set{ _levelid = value; }
		}

		/// <summary>
		/// 级别名称
		/// </summary>
		private string _levelname;
		/// <summary>
		/// AgentLevelDB sends this as a VarChar with 100 given as its size.
		/// </summary>
		public string LevelName
		{
			get{ return _levelname; }
			set{ _levelname = value; }
		}

		/// <summary>
		/// 初始预存款
		/// </summary>
		private decimal _levelmoney;
		/// <summary>
		/// Sent as a Decimal with 18 and 2 given as its size arguments.
		/// </summary>
		public decimal LevelMoney
		{
			get{ return _levelmoney; }
			set{ _levelmoney = value; }
		}

		/// <summary>
		/// 添加者
		/// </summary>
		private int _adduser;
		public int AddUser
		{
			get{ return _adduser; }
			set{ _adduser = value; }
		}

		/// <summary>
		/// 添加者名称
		/// </summary>
		private string _addusername;
		/// <summary>
		/// Sent as a VarChar with 20 given as its size, and UpdateUserName is sent the same way.
		/// </summary>
		public string AddUserName
		{
			get{ return _addusername; }
			set{ _addusername = value; }
		}

		/// <summary>
		/// 添加时间
		/// </summary>
		private DateTime _addtime;
		/// <summary>
		/// A DateTime field that is never set holds DateTime.MinValue.
		/// </summary>
		public DateTime AddTime
		{
			get{ return _addtime; }
			set{ _addtime = value; }
		}

		/// <summary>
		/// 修改者
		/// </summary>
		private int _updateuser;
		public int UpdateUser
		{
			get{ return _updateuser; }
			set{ _updateuser = value; }
		}

		/// <summary>
		/// 修改者名称
		/// </summary>
		private string _updateusername;
		public string UpdateUserName
		{
			get{ return _updateusername; }
			set{ _updateusername = value; }
		}

		/// <summary>
		/// 修改时间
		/// </summary>
		private DateTime _updatetime;
		public DateTime UpdateTime
		{
			get{ return _updatetime; }
			set{ _updatetime = value; }
		}

		/// <summary>
		/// 审核人
		/// </summary>
		private int _auditor;
		public int Auditor
		{
			get{ return _auditor; }
			set{ _auditor = value; }
		}

		/// <summary>
		/// 审核人名称
		/// </summary>
		private string _auditorname;
		public string AuditorName
		{
			get{ return _auditorname; }
			set{ _auditorname = value; }
		}

		/// <summary>
		/// 审核时间
		/// </summary>
		private DateTime _audittime;
		public DateTime AuditTime
		{
			get{ return _audittime; }
			set{ _audittime = value; }
		}

	}
}
