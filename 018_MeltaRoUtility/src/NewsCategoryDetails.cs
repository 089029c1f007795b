/*
 * Holds one news category as public fields plus an empty constructor, with no behaviour; callers
 * fill and read the fields directly.
 */
using System;
using System.Data.SqlClient;


namespace MeltaRo.Utility
{
	public class NewsCategoryDetails
	{
		public int CategoryID;
		public string CategoryName;
		public int ParentID;
		public string ParentPath;
		public string ChildIDs;
		public int Depth;
		public int RootID;
		public int Sort;
		public int Child;
		public string Readme;
		public Boolean IsActive;
		public int ArticleNum;
		public NewsCategoryDetails() {}
	}
	
}
