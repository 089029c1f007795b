using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 文章分类详细类
	/// </summary>
	public class ArticleCategoryDetails
	{
		/// <summary>
		/// 分类标识
		/// </summary>
		public int ArticleCategoryID;

		/// <summary>
		/// 分类名称
		/// </summary>
		public string CategoryName;

		/// <summary>
		/// 分类类型
		/// </summary>
		public int CategoryType;

		/// <summary>
		/// 分类链接
		/// </summary>
		public string Url;

		/// <summary>
		/// 是否新窗口打开
		/// </summary>
		public bool NewWindow;

		/// <summary>
		/// Meta关键字
		/// </summary>
		public string Meta;

		/// <summary>
		/// 分类广告
		/// </summary>
		public string CategoryAD;

		/// <summary>
		/// 文章数量
		/// </summary>
		public int Number;

		/// <summary>
		/// 分类排序 数字越小越靠前
		/// </summary>
		public int Sort;

		/// <summary>
		/// 分类状态
		/// </summary>
		public int Status;
	}
}
