/*
 * Holds one news article's data as public mutable fields with no behavior or validation of its
 * own. Other code fills these fields and reads them back directly, so the field names and types
 * are what callers depend on.
 */
using System;

namespace MeltaRo.Utility
{
	public class NewsDetails
	{
		public int ArticleID;
		public string Title;
		public string Content;
		public int RootID;
		public int CategoryID;
		public string CategoryName;
		public string images;
		public DateTime AddTime;
		public string Writer;
		public string ArticleFrom;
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
        public int isFormatRed;
        public int Status;
        public string NewContent;
	}
}
