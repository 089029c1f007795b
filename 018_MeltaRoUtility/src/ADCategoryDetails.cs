using System.Data.SqlClient;
namespace MeltaRo.Utility
{
	/// <summary>
	///ADCategoryDetails 表示广告类型实体类
	/// </summary>
	public class ADCategoryDetails
	{

		/// <summary>
		/// 初始化ADCategoryDetails类的新实例
		/// </summary>
		public ADCategoryDetails()
		{
		}

		/// <summary>
		/// 广告类型编号
		/// </summary>
		public int ADCategoryID;

		/// <summary>
		/// 广告类型名称
		/// </summary>
		public string ADCategoryName;

		/// <summary>
		/// 广告类型描述
		/// </summary>
		public string ADCategoryDesc;

        /// <summary>
        /// 类型
        /// </summary>
        public int ADType;
	}
}
