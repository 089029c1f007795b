/*
 * Plain data holder for one News_Category row: its place in the category tree, sort order,
 * description, active flag and article count.
 */
namespace MeltaRo.Utility
{
	using MeltaRo.DBUtility;	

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
		public bool IsActive;
		public int ArticleNum;
	}
}
