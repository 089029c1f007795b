/*
 * Field-only holder filled by SoftCategoryDB.GetSoftCategoryDetails, which leaves every default in
 * place when no row matches.
 */
namespace MeltaRo.Utility
{
	public class SoftCategoryDetails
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
		public int SoftwareNum;
	}
}
