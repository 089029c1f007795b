/*
 * Plain field holder for one NewProduct row. NewProductDB.GetNewProductDetails fills it from its
 * explicit column list, and every field keeps its default when the row is missing.
 */
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 新奇抢购产品明细
	/// </summary>
	public class NewProductDetails
	{
		/// <summary>
		/// 新奇抢购产品ID
		/// </summary>
		public int NewProductID;
		/// <summary>
		/// 产品名
		/// </summary>
		public string ProductName;
		/// <summary>
		/// 产品编号
		/// </summary>
		public string ProductNo;
		/// <summary>
		/// 图片
		/// </summary>
		public string Picture;
		/// <summary>
		/// 起始价格
		/// </summary>
		public decimal LowPrice;
		/// <summary>
		/// 最高价格
		/// </summary>
		public decimal TopPrice;
		/// <summary>
		/// 加价幅度
		/// </summary>
		public decimal Range;
		/// <summary>
		/// 抢购下限人数
		/// </summary>
		public int PeopleSum;
		/// <summary>
		/// 起始时间
		/// </summary>
		public System.DateTime DateFrom;
		/// <summary>
		/// 终止时间
		/// </summary>
		public System.DateTime DateTo;
		/// <summary>
		/// 新奇号码
		/// </summary>
		public string Number;
		/// <summary>
		/// 描述
		/// </summary>
		public string Discription;
		/// <summary>
		/// 新奇采购类型
		/// </summary>
		public int Type;
		/// <summary>
		/// 已抢购量
		/// </summary>
		public int AlreadyJoin;
		/// <summary>
		/// Read as an int from the IsVote column; the isVote argument of AddNewProduct and
		/// UpdateNewProduct writes that same column.
		/// </summary>
		public int IsVote;
		/// <summary>
		/// 产品状态0正常1完成
		/// </summary>
		public int Status;
	} // end of NewProductDetails
} // end of namespace MeltaRo.Utility
