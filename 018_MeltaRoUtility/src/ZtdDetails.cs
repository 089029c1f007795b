namespace MeltaRo.Utility
{
	/// <summary>
	///ZtdDetails 表示自提点实体类
	/// </summary>
	public class ZtdDetails
	{

		/// <summary>
		/// 初始化ZtdDetails类的新实例
		/// </summary>
		public ZtdDetails()
		{
		}

		/// <summary>
		/// 自提点编号
		/// </summary>
		public int ZtdID;

		/// <summary>
		/// 自提点编码
		/// </summary>
		public string ZtdNo;

		/// <summary>
		/// 自提点名称
		/// </summary>
		public string ZtdName;

		/// <summary>
		/// 自提点地址
		/// </summary>
		public string Address;

		/// <summary>
		/// 描述
		/// </summary>
		public string Remark;

		/// <summary>
		/// 配送地区
		/// </summary>
		public int AreaID;
	}
}
