using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Category数据访问：GetSubCategories(int) 与 GetSortCategories(int, bool, bool, bool, bool, bool)，
	/// 来自旧版数据层（002_MeltaRo/src/Utility/CategoryDB.cs），分类导航模块与 LeftNavTop2Level 调用
	/// </summary>
	public partial class CategoryDB
	{
		// 查询所有的子类
		public SqlDataReader GetSubCategories(int categoryID)
		{
			SqlDataReader result = null;
			string commandText = "SELECT * FROM Category WHERE ParentID = " + categoryID + " AND IsDeleted = 0 AND IsActive = 1 AND IsShow = 1 ORDER BY Sort";

			try
			{
				result = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);
			}
			catch
			{
			}
			return result;
		}

		public DataTable GetSortCategories(int catID, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow)
		{
			// 定义一个表格存储数据
			DataTable dtCategories = new DataTable();
			dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Name", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("Logo", typeof(string)));
			dtCategories.Columns.Add(new DataColumn("ProductNum", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("InNav", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("InBar", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
			dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsDeleted", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("IsShow", typeof(bool)));
			dtCategories.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));

			BindSubCategoriesToDataTable(catID, dtCategories, showAll, inBar, inNav, isActive, isShow, (new decimal(1, 0, 0, false, 0)));
			return dtCategories;
		}

		/// <summary>
		/// Appends parentID's children depth-first, each row directly followed by its own subtree.
		/// zz is the parent's CategoryNo, and each child gets zz * 100 + its position. Starting
		/// from 1, the first two top-level children get 100 and 101, and the first child of 101
		/// gets 10100. Each level adds two decimal digits, so sorting by CategoryNo keeps tree
		/// order only while a parent has at most 100 listed children.
		/// </summary>
		private void BindSubCategoriesToDataTable(int parentID, DataTable dtCategories, bool showAll, bool inBar, bool inNav, bool isActive, bool isShow, decimal zz)
		{
			// Filter precedence: showAll drops the flag filter, otherwise inBar wins over inNav,
			// and only one of the two is ever applied.
			string showAllCategory=showAll ? "" : inBar ? "InBar = 1 AND " : inNav ? "InNav = 1 AND " : "";
			string commandText = "SELECT CategoryID,[Name],Logo,ProductNum,InNav,InBar,Depth,Sort,ParentID,IsActive,IsDeleted,IsShow FROM Category WHERE " + showAllCategory + "IsDeleted = 0  AND ParentID = " + parentID + (isActive ?" AND IsActive = 1" : "") + (isShow ? " AND IsShow = 1" : "") + " ORDER BY Sort";
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText,null);

			int catNO = 0;

			// A DataRow can be added to a table only once, so a fresh row is created after each
			// Add.
			DataRow row = dtCategories.NewRow();
			while (reader.Read())
			{
				row["CategoryID"] = reader["CategoryID"];
				row["Name"] = reader["Name"];
				row["Logo"] = reader["Logo"];
				row["ProductNum"] = reader["ProductNum"];
				// A flag becomes true only when its value's text is exactly "1".
				row["InNav"] = (reader["InNav"].ToString() == "1")?true :false ;
				row["InBar"] = (reader["InBar"].ToString() == "1") ? true : false;
				row["Depth"] = reader["Depth"];
				row["Sort"] = reader["Sort"];
				row["ParentID"] = reader["ParentID"];
				row["IsActive"] = (reader["IsActive"].ToString() == "1") ? true : false;
				row["IsDeleted"] = (reader["IsDeleted"].ToString() == "1") ? true : false;
				row["IsShow"] = (reader["IsShow"].ToString() == "1") ? true : false;
				row["CategoryNo"] = zz * 100 + catNO;
				dtCategories.Rows.Add(row);
				// Recurses before catNO is incremented so the child's prefix matches the
				// CategoryNo just stored for this row.
				BindSubCategoriesToDataTable(reader.GetInt32(0), dtCategories, showAll, inBar,inNav,isActive,isShow, zz * 100 + catNO);
				row = dtCategories.NewRow();
				catNO++;
			}
			reader.Close();
		}
	}
}
