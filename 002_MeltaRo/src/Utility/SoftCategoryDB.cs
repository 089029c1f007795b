/*
 * Reads and maintains the category tree in SoftDown_Category through MeltaRoDB, building SQL text
 * with IDs inlined and strings quoted with doubled single quotes. Each row points to its parent by
 * ParentID, and 0 marks the top level. The derived columns ChildIDs, ParentPath, Depth and
 * SoftwareNum are rebuilt by ResetAllSoftCategories, which the add and the five-argument update
 * call after writing. GetSortCategories flattens the tree depth-first into a DataTable, while the
 * reader-returning methods hand the open SqlDataReader to the caller. Software counts come from
 * SoftDown_SoftInfo rows whose CategoryID lies in a category's ChildIDs list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 软件目录管理数据库访问类
    /// </summary>
    public class SoftCategoryDB
    {
        #region 获取第一级目录

        /// <summary>
        /// 获取顶级目录信息
        /// </summary>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetTopCategories()
        {
            // ParentID 0 marks top-level rows, returned in Sort order; the reader is handed back
            // open, so closing it is left to the caller.
            string strSql = "SELECT * FROM SoftDown_Category WHERE ParentID = 0 ORDER BY Sort";
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return reader;
        }

        #endregion

        #region 获取栏目集合

        /// <summary>
        /// 获取软件目录集合
        /// </summary>
        /// <param name="showAll">是否显示所有的栏目</param>
        /// <returns>DataTable</returns>
        public DataTable GetSortCategories(bool showAll)
        {
            // The schema is built by hand so its columns match the positions the recursive fill
            // writes by index, 0 CategoryID through 6 IsActive; reordering either side breaks the
            // fill.
            DataTable dtCategories = new DataTable();

            dtCategories.Columns.Add(new DataColumn("CategoryID", typeof(int)));
            dtCategories.Columns.Add(new DataColumn("CategoryName", typeof(string)));
            dtCategories.Columns.Add(new DataColumn("SoftwareNum", typeof(int)));
            dtCategories.Columns.Add(new DataColumn("Depth", typeof(int)));
            dtCategories.Columns.Add(new DataColumn("Sort", typeof(int)));
            dtCategories.Columns.Add(new DataColumn("ParentID", typeof(int)));
            dtCategories.Columns.Add(new DataColumn("IsActive", typeof(bool)));

            // Starting at ParentID 0 makes the walk cover every top-level category and, through
            // recursion, all of their descendants.
            BindSubCategoriesToDataTable(0, dtCategories, showAll);

            return dtCategories;
        }

        /// <summary>
        /// 绑定子目录
        /// </summary> 
        /// <param name="parentID">父目录ID</param>
        /// <param name="dtCategories">子目录</param>
        /// <param name="showAll">是否显示所有的栏目</param>
        private void BindSubCategoriesToDataTable(int parentID, DataTable dtCategories, bool showAll)
        {
            // Selects only the direct children of parentID in Sort order. With showAll false,
            // inactive rows are filtered out, and their whole subtree is skipped too, since
            // recursion only descends from rows returned here.
            string strSql = "SELECT CategoryID,CategoryName,SoftwareNum,Depth,Sort,ParentID,IsActive FROM SoftDown_Category WHERE ParentID = " + parentID + (showAll ? "" : " AND IsActive = 1") + " ORDER BY Sort";
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // One row object is filled per record, and a new one is created after each Add,
            // because a DataRow can belong to a table only once.
            DataRow dr = dtCategories.NewRow();

            while (reader.Read())
            {
                dr[0] = reader.GetInt32(0);
                dr[1] = reader.GetString(1);
                dr[2] = reader.GetInt32(2);
                dr[3] = reader.GetInt32(3);
                dr[4] = reader.GetInt32(4);
                dr[5] = reader.GetInt32(5);
                // IsActive becomes true only when the column value's text is exactly "1"; any
                // other value gives false.
                dr[6] = reader.GetValue(6).ToString() == "1" ? true : false;

                dtCategories.Rows.Add(dr);
                // Recursing right after adding the parent yields depth-first pre-order: with
                // top-level A (Sort 1) and B (Sort 2) and C under A, rows come out A, C, B. This
                // reader stays open while the nested queries run.
                BindSubCategoriesToDataTable(reader.GetInt32(0), dtCategories, showAll);
                dr = dtCategories.NewRow();
            }
            reader.Close();
        }
        #endregion

        #region 获取软件目录信息(AdminSoftCategory.aspx中使用)

        /// <summary>
        /// 获取软件目录信息(AdminSoftCategory.aspx中使用)
        /// </summary>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetSoftCategories()
        {
            // Returns every category regardless of level, ordered by Sort only, so rows are not
            // grouped under their parents.
            string strSql = "SELECT * FROM SoftDown_Category ORDER BY Sort";
            SqlDataReader sdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return sdr;
        }

        /// <summary>
        /// 获取某一子目录信息
        /// </summary>
        /// <param name="catID">栏目ID</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetSoftCategories(int catID)
        {
            // Returns direct children of catID only, not deeper descendants; passing 0 gives the
            // top level, as GetTopCategories does.
            string strSql = "SELECT * FROM SoftDown_Category WHERE ParentID = " + catID + " ORDER BY Sort";
            SqlDataReader sdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return sdr;
        }

        #endregion

        #region 获取软件目录详细信息

        /// <summary>
        /// 获取软件目录详细信息
        /// </summary>
        /// <param name="categoryID">软件目录ID</param>
        /// <returns>SoftCategoryDetails</returns>
        public SoftCategoryDetails GetSoftCategoryDetails(int categoryID)
        {
            string strSql;
            // The column order here fixes the ordinals read below, from 1 CategoryName through 11
            // SoftwareNum.
            strSql = "SELECT CategoryID,CategoryName,ParentID,ParentPath,ChildIDs,Depth,RootID,Sort,Child,Readme,IsActive,SoftwareNum FROM SoftDown_Category WHERE" +
                "\tCategoryID = " + categoryID;
            SqlDataReader sdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

            SoftCategoryDetails softCategoryDetails = new SoftCategoryDetails();
            // When no row matches, a details object with default field values is returned rather
            // than null.
            if (sdr.HasRows)
            {
                sdr.Read();
                // CategoryID is taken from the argument instead of column 0; the two are equal
                // because the query filters on it.
                softCategoryDetails.CategoryID = categoryID;
                softCategoryDetails.CategoryName = sdr.GetString(1);
                softCategoryDetails.ParentID = sdr.GetInt32(2);
                softCategoryDetails.ParentPath = sdr.GetString(3);
                softCategoryDetails.ChildIDs = sdr.GetString(4);
                softCategoryDetails.Depth = sdr.GetInt32(5);
                softCategoryDetails.RootID = sdr.GetInt32(6);
                softCategoryDetails.Sort = sdr.GetInt32(7);
                softCategoryDetails.Child = sdr.GetInt32(8);
                softCategoryDetails.Readme = sdr.GetString(9);
                softCategoryDetails.IsActive = sdr.GetValue(10).ToString() == "1" ? true : false;
                softCategoryDetails.SoftwareNum = sdr.GetInt32(11);
            }
            sdr.Close();

            return softCategoryDetails;
        }
        #endregion

        #region 添加软件目录
        /// <summary>
        /// 添加软件目录
        /// </summary>
        /// <param name="categoryName">软件目录名称</param>
        /// <param name="parentID">父ID</param>
        /// <param name="isActive">软件目录状态</param>
        /// <param name="readme">软件目录描述</param>
        public int AddSoftCategory(string categoryName, int parentID, bool isActive, string readme)
        {
            // The new ID is the current maximum plus one, so a highest ID of 7 gives 8. When the
            // scalar's text is empty, as for a NULL maximum on an empty table, the ID becomes 1.
            string sqlString = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CategoryID) + 1 FROM SoftDown_Category").ToString();
            int currentID = int.Parse((sqlString == "" ? "1" : sqlString.ToString()));
            // RootID, Child and SoftwareNum start at 0, and Sort starts equal to the new ID.
            // ParentPath, ChildIDs and Depth are not set here and are filled by the reset that
            // follows. A null readme is written as an empty string, since concatenating null adds
            // nothing.
            string strSql = "INSERT INTO SoftDown_Category (CategoryID,CategoryName,ParentID,RootID,Sort,Child,Readme,IsActive,SoftwareNum) VALUES (" +
                currentID + ",'" + categoryName.Replace("'", "''") + "'," + parentID + ",0," + currentID + ",0,'" + (readme == null ? null : readme.Replace("'", "''")) + "',"
                + (isActive ? "1" : "0") + ",0)";

            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // Rebuilds the derived columns of every category, so adding one row costs a pass over
            // the whole table.
            this.ResetAllSoftCategories();

            return currentID;
        }

        #endregion

        #region 获取某一软件目录下含有软件的数目
        /// <summary>
        /// Counts software rows filed under catID or any of its descendants. For a nonzero ID, the
        /// stored ChildIDs text, such as "2,5,9", becomes the IN list, so ChildIDs must already be
        /// current. For 0, a subquery over all category IDs counts software in every category.
        /// </summary>
        private int GetCategorySoftwareNum(int catID)
        {
            string sqlString = "";
            if (catID != 0)
            {
                sqlString = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ChildIDs FROM SoftDown_Category WHERE CategoryID = " + catID).ToString();
            }
            else
            {
                sqlString = "SELECT CategoryID FROM SoftDown_Category";
            }
            int productsNum = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM SoftDown_SoftInfo WHERE CategoryID in (" + sqlString + ")");

            return productsNum;
        }
        #endregion

        #region 重新更新软件目录的路径等信息
        /// <summary>
        /// 重新更新软件目录路径等信息
        /// </summary>
        public void ResetAllSoftCategories()
        {
            // Rows are read in ParentID order, and each ID gets its child list, path and depth,
            // and count rebuilt. ResetSoftCategoryChildIDs must run before
            // ResetSoftCategoryProductNum, because the count reads the ChildIDs just written. The
            // reader stays open while these per-ID queries run.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT CategoryID FROM SoftDown_Category Order BY ParentID");
            while (reader.Read())
            {
                ResetSoftCategoryChildIDs(reader.GetInt32(0));
                ResetSoftCategoryParentPath(reader.GetInt32(0));
                ResetSoftCategoryProductNum(reader.GetInt32(0));
            }
            reader.Close();
        }

        /// <summary>
        /// 根据目录ID重新更新其目录信息
        /// </summary>
        /// <param name="catID">目录ID</param>
        public void ResetSoftCategoryParentPath(int catID)
        {
            // Walks up the parent chain until ParentID 0, prepending each ancestor. For category 9
            // under 5 under 2 under the top level, the path grows "5," then "2,5,", depth reaches
            // 2, and the stored ParentPath becomes "0,2,5". A top-level category gets "0" and
            // depth 0.
            int parentID = GetParentID(catID);
            string parentPath = "";
            int depth = 0;
            while (parentID != 0)
            {
                depth++;
                parentPath = parentID.ToString() + "," + parentPath;
                parentID = GetParentID(parentID);
            }
            parentPath = "0," + parentPath;
            // Drops the trailing comma left by the prepend pattern; the string is never empty here
            // because "0," was just added.
            parentPath = parentPath.Remove((parentPath.Length - 1), 1);
            string strSql = "UPDATE SoftDown_Category SET ParentPath = '" + parentPath + "',Depth = " + depth + " WHERE CategoryID = " + catID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 获取某一目录的父ID
        /// </summary>
        /// <param name="catID">目录ID</param>
        /// <returns>某一目录ID的父ID</returns>
        public int GetParentID(int catID)
        {
            // ParentID is parsed from the scalar's text, so a result that is not an integer throws
            // instead of yielding 0.
            int parentID = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentID FROM SoftDown_Category WHERE CategoryID = " + catID).ToString());
            return parentID;
        }

        /// <summary>
        /// 更新某一目录的子目录
        /// </summary>
        public void ResetSoftCategoryChildIDs(int catID)
        {
            // The list starts with the category's own ID, so ChildIDs always includes itself, and
            // the count covers software filed directly under it.
            string result = catID.ToString();
            result = ResetChildIDs(catID, result);
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE SoftDown_Category SET ChildIDs = '" + result + "' WHERE CategoryID = " + catID);
        }

        /// <summary>
        /// Appends each direct child and then, before the next sibling, that child's own
        /// descendants, with children ordered by CategoryID. For 2 with children 5 and 7, and 9
        /// under 5, the result is "2,5,9,7". Each level keeps its reader open during the recursion.
        /// </summary>
        private string ResetChildIDs(int catID, string result)
        {
            SqlDataReader reader = GetSubChildIDs(catID);
            while (reader.Read())
            {
                int tempChildID = reader.GetInt32(0);

                result = result + "," + tempChildID.ToString();

                result = ResetChildIDs(tempChildID, result);
            }
            reader.Close();
            return result;
        }

        private SqlDataReader GetSubChildIDs(int catID)
        {
            // Orders by CategoryID rather than Sort, so ChildIDs does not depend on display order.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT CategoryID FROM SoftDown_Category WHERE ParentID = " + catID + " ORDER BY CategoryID");
            return reader;
        }

        private void ResetSoftCategoryProductNum(int catID)
        {
            // The count spans the category and all its descendants, so a parent's SoftwareNum
            // includes every software item below it.
            int productsNum = GetCategorySoftwareNum(catID);
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE SoftDown_Category SET SoftwareNum = " + productsNum + " WHERE CategoryID = " + catID);
        }
        #endregion

        #region 更新软件目录信息
        /// <summary>
        /// 更新软件目录信息
        /// </summary>
        /// <param name="categoryID">软件目录ID</param>
        /// <param name="categoryName">目录名</param>
        /// <param name="parentID">父目录ID</param>
        /// <param name="isActive">软件目录状态</param>
        /// <param name="readme">软件目录描述</param>
        public int UpdateSoftCategory(int categoryID, string categoryName, int parentID, bool isActive, string readme)
        {
            // categoryName and readme must be non-null, because Replace is called on them before
            // the try. ParentID may change here, which is why the full reset follows.
            string strSql = "UPDATE SoftDown_Category SET" +
                "\tCategoryName = '" + categoryName.Replace("'", "''") + "',ParentID = " + parentID +
                ",Readme = '" + readme.Replace("'", "''") + "',IsActive = " + (isActive ? "1" : "0") +
                " WHERE CategoryID = " + categoryID;

            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                // Any exception from the update becomes -1, and the reset below still runs.
                result = -1;
            }
            // Rebuilds paths, depths, child lists and counts for the whole tree after a possible
            // move under a new parent.
            this.ResetAllSoftCategories();

            return result;
        }

        /// <summary>
        /// 更新目录信息(更新名称、显示顺序和状态)
        /// </summary>
        /// <param name="categoryID">软件目录ID</param>
        /// <param name="categoryName">目录名</param>
        /// <param name="sort">显示顺序</param>
        /// <param name="isActive">软件目录状态</param>
        public int UpdateSoftCategory(int categoryID, string categoryName, int sort, bool isActive)
        {
            // Changes only the name, Sort and IsActive, none of which feed ParentPath, Depth,
            // ChildIDs or SoftwareNum, so no reset is run. Returns the affected row count; unlike
            // the other overload, exceptions propagate to the caller.
            string strSql = "UPDATE SoftDown_Category SET" +
                "\tCategoryName = '" + categoryName.Replace("'", "''") + "',Sort = " + sort +
                ",IsActive = " + (isActive ? "1" : "0") +
                " WHERE CategoryID = " + categoryID;

            int result = 0;
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return result;
        }
        #endregion

        #region 删除软件目录
        /// <summary>
        /// 删除软件目录
        /// </summary>
        /// <param name="categoryID">软件目录ID</param>
        public int DeleteSoftCategory(int categoryID)
        {
            int result = 0;
            try
            {
                // Only this row is deleted, and only while no category has it as parent (else 0), so
                // no child is left without its parent. No path, child or count reset runs here. Any
                // exception returns -1.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM SoftDown_Category WHERE CategoryID = @categoryID AND NOT EXISTS (SELECT CategoryID FROM SoftDown_Category WHERE ParentID = @categoryID)", new SqlParameter("@categoryID", categoryID));
            }
            catch
            {
                result = -1;
            }

            return result;
        }
        #endregion
    }
}
