/*
 * Plain field holder for one article record, with its category, author, hit count and display
 * flags; it has no behavior of its own.
 */
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 文章明细
	/// </summary>
	public class NewsDetails
	{
		/// <summary>
		/// 文章ID
		/// </summary>
		public int ArticleID;
		/// <summary>
		/// 标题
		/// </summary>
		public string Title;
		/// <summary>
		/// 内容
		/// </summary>
		public string Content;
		public int RootID;
		/// <summary>
		/// 栏目ID
		/// </summary>
		public int CategoryID;
		/// <summary>
		/// 栏目名称
		/// </summary>
		public string CategoryName;
		public string images;
		/// <summary>
		/// 添加时间
		/// </summary>
		public System.DateTime AddTime;
		public string Writer;
		public string ArticleFrom;
		/// <summary>
		/// 点击数
		/// </summary>
		public int Hits;
		public string Keys;
		public bool IsHtml;
		public bool IsHot;
		public bool IsTop;
		public bool IsShow;
		public string UserName;
		public bool IsBest;
		public bool IsCreate;
		public int EssayNum;
		/// <summary>
		/// isFormatRed is an int, unlike the bool flags above it, so it can hold more than two
		/// values.
		/// </summary>
		public int isFormatRed;
	} // end of NewsDetails
} // end of namespace MeltaRo.Utility
