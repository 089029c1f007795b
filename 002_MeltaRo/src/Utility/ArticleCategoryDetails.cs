/*
 * Plain field holder for one ArticleCategory row, filled by
 * ArticleCategoryDB.GetArticleCategoryDetails; fields keep their defaults when no row matches.
 */
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
	public class ArticleCategoryDetails
	{
        public int ArticleCategoryID;
		public string CategoryName;
		public int CategoryType;
        public string Url;
        public bool NewWindow;
        public string Meta;
        public string CategoryAD;
		public int Number;
		public int Sort;
		public int Status;

		public ArticleCategoryDetails()
		{
		}
	}
}
