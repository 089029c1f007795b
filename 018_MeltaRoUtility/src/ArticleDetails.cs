// ArticleDetails: one Article row as ArticleDB.GetArticleDetails fills it (written from its callers; the class was not in the files).
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 文章详细类
	/// </summary>
	public class ArticleDetails
	{
		/// <summary>
		/// 文章ID
		/// </summary>
		public int ArticleID;

		/// <summary>
		/// 文章标题
		/// </summary>
		public string Title;

		/// <summary>
		/// 文章内容
		/// </summary>
		public string Content;

		/// <summary>
		/// 所属类别ID
		/// </summary>
		public int ArticleCategoryID;

		/// <summary>
		/// 发布时间
		/// </summary>
		public DateTime AddTime;

		/// <summary>
		/// 排序
		/// </summary>
		public int Sort;
	}
}
