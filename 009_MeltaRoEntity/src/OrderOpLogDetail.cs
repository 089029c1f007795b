/*
 * Holds one order operation log record as plain settable properties. Each property is backed by a
 * private field with no validation or derived logic, so whatever a caller assigns is what it reads
 * back.
 */
using System;

namespace MeltaRo.Entity
{
	/// <summary>
	/// A new instance starts with every int at 0, every string null and OpTime at
	/// DateTime.MinValue. A reader therefore cannot tell an unset value from a real zero without
	/// outside knowledge.
	/// </summary>
	public class OrderOpLogDetail
	{
		#region Model
		private string _id;
		private int _orderid;
		private string _orderno;
		/// <summary>
		/// PreStatus and OpStatus are stored separately from their text fields PreStatusInfo and
		/// OpStatusInfo. Nothing here keeps each number and its text in step, so a caller changing
		/// one must set the other.
		/// </summary>
		private int _prestatus;
		private string _prestatusinfo;
		private int _opstatus;
		private string _opstatusinfo;
		private int _operator;
		private string _opname;
		/// <summary>
		/// OpTime is a non-nullable DateTime, so a missing time reads as DateTime.MinValue rather
		/// than null.
		/// </summary>
		private DateTime _optime;
		private string _oprule;
		private string _opdesc;
		private string _opremark;
		private int _status;
		/// <summary>
		/// Id
		/// </summary>
		public string ID
		{
			set { _id = value; }
			get { return _id; }
		}
		/// <summary>
		/// 订单ID
		/// </summary>
		public int OrderID
		{
			set { _orderid = value; }
			get { return _orderid; }
		}
		/// <summary>
		/// 订单号
		/// </summary>
		public string OrderNo
		{
			set { _orderno = value; }
			get { return _orderno; }
		}
		/// <summary>
		/// 操作前状态
		/// </summary>
		public int PreStatus
		{
			set { _prestatus = value; }
			get { return _prestatus; }
		}
		/// <summary>
		/// 操作前状态文字
		/// </summary>
		public string PreStatusInfo
		{
			set { _prestatusinfo = value; }
			get { return _prestatusinfo; }
		}
		/// <summary>
		/// 操作状态
		/// </summary>
		public int OpStatus
		{
			set { _opstatus = value; }
			get { return _opstatus; }
		}
		/// <summary>
		/// 操作状态文字
		/// </summary>
		public string OpStatusInfo
		{
			set { _opstatusinfo = value; }
			get { return _opstatusinfo; }
		}
		/// <summary>
		/// 操作人
		/// </summary>
		public int Operator
		{
			set { _operator = value; }
			get { return _operator; }
		}
		/// <summary>
		/// 操作人名称
		/// </summary>
		public string OpName
		{
			set { _opname = value; }
			get { return _opname; }
		}
		/// <summary>
		/// 操作时间
		/// </summary>
		public DateTime OpTime
		{
			set { _optime = value; }
			get { return _optime; }
		}
		/// <summary>
		/// 操作类型
		/// </summary>
		public string OpRule
		{
			set { _oprule = value; }
			get { return _oprule; }
		}
		/// <summary>
		/// 操作描述
		/// </summary>
		public string OpDesc
		{
			set { _opdesc = value; }
			get { return _opdesc; }
		}
		/// <summary>
		/// 备注说明
		/// </summary>
		public string OpRemark
		{
			set { _opremark = value; }
			get { return _opremark; }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			set { _status = value; }
			get { return _status; }
		}
		#endregion Model

	}
}
