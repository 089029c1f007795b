/*
 * Reads and maintains a tree of categories kept in the single VideoCat table, where a child's
 * CategoryNo falls between the parent's number times Utils.MAX_VALUE and one less than the next
 * parent's start. VideoCatDetails carries one row, while VideoCatDB builds SQL text, runs it
 * through MeltaRoDB and keeps the derived columns ParentPath, Depth and Child in step after adds,
 * moves and deletes. The number 1 serves as the top level: lookups that find nothing fall back to
 * it, and parent bookkeeping is skipped for it. The reader from GetVideoCats is left open for the
 * caller to close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 考试类型详细信息
    /// </summary>
    public class VideoCatDetails
    {
        /// <summary>
        /// 考试类型ID
        /// </summary>
        public int VideoCatID;
        /// <summary>
        /// 类型代码
        /// </summary>
        public decimal CategoryNo;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 父类代码
        /// </summary>
        public decimal ParentNo;
        /// <summary>
        /// 包含考试数
        /// </summary>
        public int VideoNum;
        /// <summary>
        /// 父路径
        /// </summary>
        public string ParentPath;
        /// <summary>
        /// 子数
        /// </summary>
        public int Child;
        /// <summary>
        /// 深度数
        /// </summary>
        public int Depth;
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort;
        /// <summary>
        /// 显示状态,2为不显示,0为显示
        /// </summary>
        public int Status;

        public VideoCatDetails()
        { }
    }

    /// <summary>
    /// 考试类型数据库
    /// </summary>
    public class VideoCatDB
    {
        /// <summary>
        /// 读取考试类型集(返回数据库中ID值以小大排序)
        /// </summary>
        public SqlDataReader GetVideoCats()
        {
            // Rows come back in ascending VideoCatID order.
            string strSel = "SELECT * FROM VideoCat ORDER BY VideoCatID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSel);
        }

        /// <summary>
        /// 根据考试类型ID取其详细信息
        /// </summary>
        /// <param name="videoCatID">考试类型ID值</param>
        /// <returns>考试类型详细信息</returns>
        public VideoCatDetails GetVideoCatDetails(int videoCatID)
        {
            // The column ordinals 1 to 9 read below follow this select list, so both must change
            // together.
            string strSelect = "SELECT VideoCatID,CategoryNo,Name,ParentNo,VideoNum,ParentPath,Child,Depth,Sort,Status FROM VideoCat WHERE VideoCatID = " + videoCatID;
            SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSelect);
            VideoCatDetails de = new VideoCatDetails();
            // When no row matches, a VideoCatDetails with default field values is returned rather
            // than null.
            if (r.HasRows)
            {
                r.Read();
                // The ID comes from the argument, not from column 0.
                de.VideoCatID = videoCatID;
                // The typed getters throw if a column is NULL or of another type.
                de.CategoryNo = r.GetDecimal(1);
                de.Name = r.GetString(2);
                de.ParentNo = r.GetDecimal(3);
                de.VideoNum = r.GetInt32(4);
                de.ParentPath = r.GetString(5);
                de.Child = r.GetInt32(6);
                de.Depth = r.GetInt32(7);
                de.Sort = r.GetInt32(8);
                de.Status = r.GetInt32(9);
            }
            r.Close();
            return de;
        }

        /// <summary>
        /// Gives 1 when the lookup yields null, so an unknown or zero ID resolves to the top level.
        /// </summary>
        public decimal GetCategoryNo(int catID)
        {
            string strSelect = "SELECT CategoryNo FROM VideoCat WHERE VideoCatID = " + catID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect);
            return obj != null ? (decimal)obj : 1;
        }

        public string GetCategoryName(decimal categoryNo)
        {
            string sql = "SELECT Name FROM VideoCat WHERE CategoryNo = " + categoryNo;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            // An empty string stands for no matching row.
            return obj != null ? obj.ToString() : "";
        }

        /// <summary>
        /// 增加一类型
        /// </summary>
        /// <returns>大于0：成功,-1:失败</returns>
        public int AddVideoCat(string name, int parentID, int videoNum, int child, int status)
        {
            // An unknown parentID becomes 1, so the new row is placed at top level.
            decimal PreCategoryNo = GetCategoryNo(parentID);

            // The new number is one past the highest number in the parent's range, or the range
            // start plus one if the parent has no children; for example, with parent 5 and
            // MAX_VALUE taken as 1000, existing children 5000 and 5003 give 5004, and no children
            // gives 5001.
            string strSelect = "SELECT ISNULL(Max(CategoryNo)," + PreCategoryNo * Utils.MAX_VALUE +
                ") + 1 FROM VideoCat Where CategoryNo Between " + PreCategoryNo * Utils.MAX_VALUE + " And " + ((PreCategoryNo + 1) * Utils.MAX_VALUE - 1);
            string categoryNo = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect).ToString();
            // Sort is one past the largest Sort in the whole table, so the new row goes after
            // every existing one.
            int newSort = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,
                "SELECT ISNULL(Max(Sort),0) + 1 From VideoCat").ToString());
            // The next ID is one past the current maximum, or 1 for an empty table.
            strSelect = "Select IsNull(Max(VideoCatID),0) + 1 From VideoCat";
            int newVideoCatID = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect) ;
            // These defaults stay for a top-level row.
            string parentPath = "0";
            int depth = 0;
            if (PreCategoryNo != 1)
            {
                strSelect = "SELECT ParentPath FROM VideoCat WHERE CategoryNo = " + PreCategoryNo;
                // The parent's own path with the parent's number appended, so a parent with path
                // "0" and number 5 gives "0,5"; the row exists because GetCategoryNo found it.
                parentPath = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect).ToString() + "," + PreCategoryNo.ToString();
                strSelect = "SELECT Depth + 1 FROM VideoCat WHERE CategoryNo = " + PreCategoryNo;
                // Depth is one more than the parent's.
                depth = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect);
            }
            // Single quotes in the name are doubled so they stay part of the text; the other
            // values are numbers or strings built above.
            string strInsert = "INSERT INTO VideoCat (VideoCatID,CategoryNo,Name,ParentNo,VideoNum,ParentPath,Child,Depth,Sort,Status) " +
            "VALUES (" + newVideoCatID + ",'" + categoryNo.ToString()
            + "','" + name.Replace("'", "''") + "','" + PreCategoryNo.ToString() + "','" + videoNum.ToString() + "','" + parentPath + "'," + child + "," + depth + ","  + newSort + "," + status + ")";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strInsert);
            }
            catch
            {
                // Any insert exception is swallowed and reported as -1.
                newVideoCatID = -1;
            }
            //更新父节点子数  
            if (newVideoCatID > 0 && PreCategoryNo != 1)
            {
                // The parent's Child column is recounted from actual rows rather than incremented.
                UpdateChildNum(PreCategoryNo);
            }
            // Returns the new ID on success, -1 on failure.
            return newVideoCatID;
        }

        /// <summary>
        /// Renames or moves a row: CategoryNo is written back with its current value, so the row
        /// keeps its number, while ParentNo, ParentPath and Depth are recomputed for the new
        /// parent; rows below it are not changed here.
        /// </summary>
        public int UpdateVideoCat(int videoCatID, string name, int parentID, int status)
        {
            int rtnValue = 0;
            string parentPath = "0";
            // This is the new parent's number, not the number of the row being updated.
            decimal categoryNo = GetCategoryNo(parentID);
            decimal oldCategoryNo = GetCategoryNo(videoCatID);
            object oldParentObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ParentNo FROM VideoCat WHERE VideoCatID = " + videoCatID);
            // The old parent is read before the update so its child count can be recounted after
            // the move.
            decimal oldParentNo = oldParentObj != null ? (decimal)oldParentObj : 1;
            int depth = 0;
            string strSelect = "";
            if (categoryNo != 1)
            {
                strSelect = "SELECT ParentPath FROM VideoCat WHERE CategoryNo = " + categoryNo;
                parentPath = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect).ToString() + "," + categoryNo.ToString();
                strSelect = "SELECT Depth FROM VideoCat WHERE CategoryNo = " + categoryNo;
                // The depth goes through string parsing and is one more than the new parent's.
                depth = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect).ToString()) + 1;
            }
            string strUpd = "UPDATE VideoCat Set CategoryNo = " + oldCategoryNo + ",Name = '" + name.Replace("'", "''") + "',ParentNo = " + categoryNo + ",ParentPath = '" + parentPath + "',Depth = " + depth + ",Status = " + status + " Where VideoCatID = " + videoCatID;
            try
            {
                // The affected-row count is 1 when the ID exists and 0 when it does not.
                rtnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strUpd);
            }
            catch
            {
                // Exceptions become -1.
                rtnValue = -1;
            }
            // Child counts of the new and old parents are recounted unless they are top level,
            // and this runs whatever the update returned.
            if (categoryNo != 1)
            {
                UpdateChildNum(categoryNo);
            }
            // The second check avoids recounting the same parent twice when the parent did not
            // change.
            if (oldParentNo != 1 && oldParentNo != categoryNo)
            {
                UpdateChildNum(oldParentNo);
            }
            return rtnValue;
        }

        /// <summary>
        /// 根据父ID取该ID下以及所有子ID下的类型名称(绑定到DataTable)
        /// <remarks>2005-8-14 做修改</remarks>
        /// </summary>
        /// <param name="catID">父ID</param>
        /// <returns>DataTable</returns>
        public DataTable GetSortCategories(int catID, int status, string exceptIDs, bool isOnlyFirst)
        {
            // The schema matches the select list used by BindSubCategoriesToDataTable.
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("VideoCatID", typeof(int)));
            dt.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));
            dt.Columns.Add(new DataColumn("Name", typeof(string)));
            dt.Columns.Add(new DataColumn("ParentNo", typeof(decimal)));
            dt.Columns.Add(new DataColumn("VideoNum", typeof(int)));
            dt.Columns.Add(new DataColumn("ParentPath", typeof(string)));
            dt.Columns.Add(new DataColumn("Child", typeof(int)));
            dt.Columns.Add(new DataColumn("Depth", typeof(int)));
            dt.Columns.Add(new DataColumn("Sort", typeof(int)));
            dt.Columns.Add(new DataColumn("Status", typeof(int)));
            // Fills the table depth first, so each row is directly followed by its subtree, each
            // level ordered by Sort; the row for catID itself is not included, a status of -1
            // means any status, and isOnlyFirst limits the result to direct children.
            BindSubCategoriesToDataTable(catID, dt, status, exceptIDs, isOnlyFirst);
            return dt;
        }

        /// <summary>
        /// Bind sub categories to DataTable object
        /// </summary>
        private void BindSubCategoriesToDataTable(int parentID, DataTable dtCategories, int status, string exceptIDs, bool isOnlyFirst)
        {
            // A status of -1 drops the status filter.
            string whereCondition = status != -1 ? " and Status = " + status : "";
            // Only integer tokens survive, so "3, x,7" becomes "3,7"; an excluded row's subtree is
            // also skipped because it is never visited, and a null exceptIDs throws at Split.
            string safeIDs = ToIdList(exceptIDs);
            whereCondition += safeIDs != ""  ? " and VideoCatID not in (" + safeIDs + ")" : "";
            // The parent's number is looked up inside SQL through f_GetVideoCategoryNo with the
            // Utils.dbo prefix.
            string strSelect = "SELECT VideoCatID,CategoryNo,[Name],ParentNo,VideoNum,ParentPath,Child,Depth,Sort,Status" +
            " FROM VideoCat WHERE ParentNo = " + Utils.dbo + "f_GetVideoCategoryNo(" + parentID + ") " + whereCondition + " ORDER BY Sort";
            SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSelect);
            ProductDB PROD = new ProductDB();

            while (r.Read())
            {
                DataRow row = dtCategories.NewRow();
                // Values are set as strings, and the DataTable converts them to each column's
                // declared type.
                row["VideoCatID"] = r["VideoCatID"].ToString();
                row["CategoryNo"] = r["CategoryNo"].ToString();
                row["Name"] = r["Name"].ToString();
                row["ParentNo"] = r["ParentNo"].ToString();
                row["VideoNum"] = r["VideoNum"].ToString();
                row["ParentPath"] = r["ParentPath"].ToString();
                row["Child"] = r["Child"].ToString();
                row["Depth"] = r["Depth"].ToString();
                row["Sort"] = r["Sort"].ToString();
                row["Status"] = r["Status"].ToString();
                dtCategories.Rows.Add(row);
                if (!isOnlyFirst)
                {
                    // The nested call opens another reader while this one is still reading, so
                    // nesting depth equals tree depth.
                    BindSubCategoriesToDataTable(r.GetInt32(0), dtCategories, status, exceptIDs, isOnlyFirst);
                }
            }
            r.Close();
        }

        /// <summary>
        /// 只保留逗号分隔列表中的整数ID
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                int id;
                // Tokens are trimmed and re-formatted, so " 007" becomes "7", and non-numbers are
                // dropped.
                if (int.TryParse(part.Trim(), out id))
                {
                    list.Add(id.ToString());
                }
            }
            // Input with no integers gives an empty string, which callers treat as no exclusion.
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// 增加该类型的子类型数(参数可负可正)
        /// </summary>
        /// <param name="categoryNo">类型代码</param>
        /// <param name="num">增量</param>
        private void AddChildNum(decimal categoryNo, int num)
        {
            // The change is relative to the stored value, and num may be negative, unlike the full
            // recount in UpdateChildNum.
            string strUpd = "Update VideoCat Set Child = Child + " + num + " Where CategoryNo = " + categoryNo;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strUpd);
        }

        private void UpdateChildNum(decimal categoryNo)
        {
            // A single statement sets Child to the number of rows whose ParentNo equals this
            // number, so earlier drift is corrected.
            string strUpd = "update VideoCat set Child = (select count(*) from VideoCat where ParentNo = " + categoryNo + ") where CategoryNo = " + categoryNo;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strUpd);
        }

        /// <summary>
        /// 删除考试类型
        /// </summary>
        /// <param name="videoCatID">考试类型ID值</param>
        /// <returns>0:失败;1:成功;2:该类型下存在子类型不能删除;3:该类型或该类型的子类型下存在包含考题不能删除</returns>
        public int DeleteVideoCat(int videoCatID)
        {
            // The result is 1, 2 or 3; 0 is never returned, and database exceptions propagate.
            int rtnValue = 0;
            //先检查是否存在子类型 
            bool IsChild = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(*) from VideoCat where ParentNo = " + Utils.dbo + "f_GetVideoCategoryNo(" + videoCatID + ") ") > 0;
            if (IsChild)
            {
                rtnValue = 2;
            }
            else
            {
                //再检查是否存在考题
                if (GetCatVideoNum(videoCatID) > 0)
                {
                    rtnValue = 3;
                }
            }
            //可删除
            if (rtnValue == 0)
            {
                //取父类型代码
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select ParentNo from VideoCat where VideoCatID = " + videoCatID);
                // The parent number is read before the delete, because the row is gone afterwards.
                decimal parentNo = obj != null ? (decimal)obj : 1;
                //删除类型表
                string strDel = "DELETE FROM VideoCat Where VideoCatID = " + videoCatID;
                // The affected-row count is not checked, so an ID with no row still returns 1.
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strDel);
                //更新父节点子数
                if (parentNo != 1)
                {
                    UpdateChildNum(parentNo);
                }
                rtnValue = 1;
            }
            return rtnValue;
        }

        /// <summary>
        /// 根据考试类型ID取该类型下包含的考题数
        /// </summary>
        /// <param name="videoCatID">考试类型ID值</param>
        /// <returns>包含的考试数</returns>
        private int GetCatVideoNum(int videoCatID)
        {
            // An unknown ID falls back to "1".
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select CategoryNo from VideoCat where VideoCatID = " + videoCatID);
            string categoryNo = obj != null ? obj.ToString() : "1";
            // ParentNo is matched as text by prefix with LIKE, plus the category's own row, and
            // Video rows are counted by their CategoryID being among those IDs.
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(*) from Video where CategoryID in (select VideoCatID from VideoCat where ParentNo like '" + categoryNo + "%' or CategoryNo = " + categoryNo + ")");
        }

        public int GetCategoryID(decimal categoryNo)
        {
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select VideoCatID from VideoCat where CategoryNo = " + categoryNo);
            // Zero stands for no matching row.
            return obj != null ? (int)obj : 0;
        }

        /// <summary>
        /// Passes the row's number, the new parent's number and the multiplier to the stored
        /// procedure, which does the renumbering, and returns the affected-row count it reports.
        /// </summary>
        public int UpdateCategoryNo(int catID, int ParentID, decimal multiple)
        {
            int result = 0;
            SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@oldCategoryNo",SqlDbType.Decimal,30),
				new SqlParameter("@newParentNo",SqlDbType.Decimal,30),
				new SqlParameter("@mul",SqlDbType.Decimal,30)
			};
            // Unknown IDs turn into 1 through GetCategoryNo, meaning the top level.
            parms[0].Value = GetCategoryNo(catID);
            parms[1].Value = GetCategoryNo(ParentID);
            parms[2].Value = multiple;
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "P_VideoCat_Update_CategoryNo", parms);
            return result;
        }
    }
}
