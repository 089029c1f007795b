/*
 * Reads and writes rows of the ArticleCategory table through MeltaRoDB. Each SQL statement is
 * built as text: integer values are concatenated directly and string values go inside single
 * quotes. Reads return an open SqlDataReader, a DataSet or DataTable, or a filled
 * ArticleCategoryDetails. Writes return an affected-row count, a new ID, or -1 when the database
 * call throws. A new category gets the current maximum ArticleCategoryID plus one as both its ID
 * and its Sort, and Sort then orders every listing. ChangeSort reorders by reading a category's
 * Sort, finding the adjacent row and swapping the two values through UpdateCatSort.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 文章类别的数据访问类
    /// </summary>
    public class ArticleCategoryDB
    {
        #region 获取所有文章类别数据，返回SqlDataReader对象
        /// <summary>
        /// 获取所有文章类别数据，返回SqlDataReader对象
        /// </summary>
        public SqlDataReader GetArticleCategorys()
        {
            // 写查询语句
            string cmdText = "SELECT * FROM ArticleCategory ORDER BY ArticleCategoryID";

            // The reader is returned still open and nothing here closes it, so the caller must
            // read it to the end and close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
        }
        #endregion

        #region 获取文章类别详情，返回ArticleCategoryDetails

        /// <summary>
        /// Reads at most one row for the given ID. When no row matches, the result is still a new
        /// ArticleCategoryDetails with default values, never null, so a null check cannot detect a
        /// missing category.
        /// </summary>
        public ArticleCategoryDetails GetArticleCategoryDetails(int articleCategoryID)
        {
            // 写查询语句
            string cmdText = "SELECT ArticleCategoryID,CategoryName,CategoryType,Url,NewWindow,Meta,CategoryAD,Number,Sort,Status FROM ArticleCategory WHERE	ArticleCategoryID = " + articleCategoryID;

            // 获取数据源
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);

            // 最终结果
            ArticleCategoryDetails articleCategoryDetails = new ArticleCategoryDetails();

            // Columns are read by position, so the order of the SELECT list above must match
            // indexes 1 to 9 below.
            if (reader.HasRows)
            {
                reader.Read();
                // The ID comes from the argument rather than column 0; both are equal because of
                // the WHERE clause.
                articleCategoryDetails.ArticleCategoryID = articleCategoryID;
                // GetString and GetInt32 throw on a NULL column, so these columns must hold values
                // for the read to succeed.
                articleCategoryDetails.CategoryName = reader.GetString(1);
                articleCategoryDetails.CategoryType = reader.GetInt32(2);
                articleCategoryDetails.Url = reader.GetString(3);
                // NewWindow is true only when the column's text form is exactly "1"; any other
                // text gives false.
                articleCategoryDetails.NewWindow = (reader.GetValue(4).ToString() == "1") ? true : false;
                articleCategoryDetails.Meta = reader.GetString(5);
                articleCategoryDetails.CategoryAD = reader.GetString(6);
                articleCategoryDetails.Number = reader.GetInt32(7);
                articleCategoryDetails.Sort = reader.GetInt32(8);
                articleCategoryDetails.Status = reader.GetInt32(9);
            }

            reader.Close();

            return articleCategoryDetails;
        }

        #endregion

        #region 添加文章类型
        /// <summary>
        /// 添加文章类型
        /// </summary>
        /// <returns></returns>
        public int AddArticleCategory(string categoryName, int categoryType, string url, bool newWindow, string meta, string categoryAD, int number, int status)
        {
            // 添加语句
            string cmdText = "SELECT Max(ArticleCategoryID) + 1 FROM ArticleCategory";
            // 获取Max(ArticleCategoryID) + 1
            string groupIDString = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, cmdText).ToString();

            // Sort的值默认和ArticleCategoryID相同，允许修改
            int groupID = int.Parse((groupIDString == "") ? "1" : groupIDString.ToString());

            // groupID is the current maximum ID plus one, and an empty result text is treated as
            // no rows, which starts the IDs at 1. Example: with IDs up to 7, the new category gets
            // ID 8 and Sort 8, so it lists last by Sort until ChangeSort or an update moves it.
            int sort = groupID;
            // Numbers and the 1/0 for newWindow are concatenated directly. In each string value
            // every single quote is doubled, so the value stays inside its quoted SQL literal. A
            // null string argument throws here, before the try, so that exception reaches the
            // caller instead of producing -1.
            cmdText = "INSERT INTO ArticleCategory (ArticleCategoryID,CategoryName,CategoryType,Url,NewWindow,Meta,CategoryAD,[Number],Sort,Status) VALUES (" + groupID + ",'" + categoryName.Replace("'", "''") + "'," + categoryType + ",'" + url.Replace("'", "''") + "'," + (newWindow ? "1" : "0") + ",'" + meta.Replace("'", "''") + "','" + categoryAD.Replace("'", "''") + "'," + number + "," + sort + "," + status + ")";

            // Any exception from the insert is swallowed, and the method then returns -1 instead
            // of the ID.
            try
            {
                // 执行添加语句
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
            }
            catch
            {
                // 添加失败
                groupID = -1;
            }
            // On success this is the new ArticleCategoryID, chosen before the insert ran.
            return groupID;
        }
        #endregion

        #region 修改文章类别
        /// <summary>
        /// 修改文章类别
        /// </summary>
        /// <returns></returns>
        public int UpdateArticleCategory(int articleCategoryID, string categoryName, int categoryType, string url, bool newWindow, string meta, string categoryAD, int number, int sort, int status)
        {
            // Every column except ArticleCategoryID is overwritten, including Sort and Number.
            // Callers must therefore pass the current values of fields they do not mean to change.
            string cmdText = "UPDATE ArticleCategory SET CategoryName = '" + categoryName.Replace("'", "''") + "',CategoryType = " + categoryType + ",Url = '" + url.Replace("'", "''") + "',NewWindow = " + (newWindow ? "1" : "0") + ",Meta = '" + meta.Replace("'", "''") + "',CategoryAD = '" + categoryAD.Replace("'", "''") + "',[Number] = " + number + ",Sort = " + sort + ",Status = " + status + " WHERE ArticleCategoryID = " + articleCategoryID;

            int result = 0;

            // Returns the number of rows the UPDATE affected: 0 when no row has that ID, and -1
            // when the call throws.
            try
            {
                // 修改ArticleCategory
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
            }
            catch
            {
                // 修改失败
                result = -1;
            }
            return result;
        }
        #endregion

        #region 删除文章类别
        /// <summary>
        /// 删除文章类别
        /// </summary>
        public int DeleteArticleCategory(int articleCategoryID)
        {
            // Only the ArticleCategory row with this ID is removed by this statement.
            string cmdText = "DELETE FROM ArticleCategory WHERE ArticleCategoryID = " + articleCategoryID;

            int result = 0;

            // Returns the affected-row count: 0 for an unknown ID, -1 on any exception.
            try
            {
                // 删除ArticleCategory
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
            }
            catch
            {
                // 删除失败
                result = -1;
            }
            return result;
        }
        #endregion

        #region 根据文章类别获取文章类别列表
        /// <summary>
        /// 根据文章类别获取文章类别列表
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetArticleCategorysByType(int type, bool isNeedInNav)
        {
            // With isNeedInNav true, only rows with Status = 1 are returned, which is the value
            // ChangeInNavStatus can set. Otherwise every status of the type is listed. Rows always
            // come in ascending Sort order.
            string cmdText = "SELECT * FROM ArticleCategory WHERE CategoryType = " + type + ((isNeedInNav == true) ? " AND Status=1" : "") + " ORDER BY Sort asc";

            // Like GetArticleCategorys, this hands back an open reader that the caller must close.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
        }

        #endregion

        /// <summary>
        /// 获取布置在页脚的文章类别
        /// </summary>
        public DataTable GetHelpCategoryIDs()
        {
            // Returns only the IDs of type 4 categories with Status 1, in ascending Sort order;
            // type 4 is the same type that ChangeSort reorders.
            string cmdText = "SELECT ArticleCategoryID FROM ArticleCategory WHERE CategoryType = 4 AND Status = 1 ORDER BY Sort asc";

            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);

            // The query yields a single table, so Tables[0] is the whole result; it has no rows
            // when nothing matches.
            return ds.Tables[0];
        }

        #region 根据文章类别获取文章类别列表_管理后台
        /// <summary>
        /// 根据文章类别获取文章类别列表_管理后台
        /// </summary>
        /// <returns></returns>
        public DataSet GetArticleCategorysDS(int type, int status)
        {
            DataSet ds = new DataSet();

            // Unlike GetArticleCategorysByType, status is matched exactly, so categories of any
            // status value can be listed.
            string cmdText = "SELECT * FROM ArticleCategory WHERE CategoryType = " + type + " AND Status = " + status + " ORDER BY Sort asc";

            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);

            return ds;
        }
        #endregion

        #region 修改文章类别下文章数量
        /// <summary>
        /// 修改文章类别下文章数量
        /// </summary>
        public int UpdateArticleCategoryNumber(int articleCategoryID, int number)
        {
            // number is a delta added to the stored count, not a new value. Example: a count of 10
            // with number -1 becomes 9. The addition runs inside SQL, so no separate read of the
            // old count is needed.
            string cmdText = "UPDATE ArticleCategory SET Number = Number + " + number + " WHERE ArticleCategoryID =" + articleCategoryID;

            int result = 0;

            // Returns the affected-row count, or -1 when the statement throws.
            try
            {
                // 修改ArticleCategory
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
            }
            catch 
            {
                // 修改失败
                result = -1;
            }

            return result;
        }
        #endregion

        #region 获取文章类别交换的sort值
        /// <summary>
        /// 获取文章类别交换的sort值
        /// </summary>
        /// <param name="type">文章类别类型</param>
        /// <param name="sort">排序方向 asc/desc</param>
        /// <returns></returns>
        public int GetSort(int type, string sort)
        {
            // Only a trimmed, case-insensitive "desc" selects DESC; null, empty or any other text
            // gives ASC. The text inserted into the SQL is therefore always one of these two fixed
            // words.
            string direction = string.Equals((sort ?? "").Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            // With ASC the single row holds the smallest Sort of the type; with DESC it holds the
            // largest.
            string cmdText = "SELECT TOP 1 Sort FROM ArticleCategory where CategoryType="+type+" ORDER BY Sort " + direction;
            int res = 0;
            try
            {
                // 获取Sort值
                object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);

                // A missing row or a non-numeric value makes this line throw, and the catch turns
                // that into 0. A result of 0 can therefore also mean that no category of that type
                // exists.
                res= int.Parse(result.ToString());
            }
            catch
            {
                res = 0;
            }
            return res;
        }
        #endregion

        #region 文章类别排序
        /// <summary>
        /// 文章类别排序
        /// </summary>
        public void ChangeSort(int categoryID, string type)
        {
            // catID stays 0 unless a neighbouring row is found, and the final check uses this to
            // skip the swap.
            int catID = 0;
            int newSort = 0;
            int currSort = 0;
            string cmdText = "SELECT Sort FROM ArticleCategory WHERE ArticleCategoryID=" + categoryID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
            // currSort stays 0 if the ID does not exist; if several rows were read, the last one
            // wins.
            while (reader.Read())
            {
                currSort = reader.GetInt32(0);
            }
            reader.Close();
            switch (type)
            {
                // U lists Sort values at or below the current one, highest first; D lists values
                // at or above it, lowest first. Both queries are limited to CategoryType 4, and in
                // both the first row is normally the category itself and the second its neighbour.
                case "U"://上升
                    cmdText = "SELECT TOP 2 ArticleCategoryID,Sort FROM ArticleCategory WHERE CategoryType = 4 AND Sort <= " + currSort + " ORDER BY Sort DESC";
                    break;
                case "D"://下降
                    cmdText = "SELECT TOP 2 ArticleCategoryID,Sort FROM ArticleCategory WHERE CategoryType = 4 AND Sort >= " + currSort + " ORDER BY Sort";
                    break;
            }
            reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
            // The first row is skipped as the category's own, and only a second row supplies the
            // neighbour. Example for U: current Sort 5 with rows of Sort 5 and 3 gives neighbour
            // Sort 3; after the swap the category has 3 and the neighbour 5.
            reader.Read();
            if (reader.Read())
            {
                catID = reader.GetInt32(0);
                newSort = reader.GetInt32(1);
            }
            reader.Close();
            // At the top or bottom of the list there is no second row, so nothing is changed.
            if (catID != 0)
            {
                // Both updates use values read before either write, so the two rows exchange their
                // Sort values exactly.
                UpdateCatSort(categoryID, newSort);
                UpdateCatSort(catID, currSort);
            }
        }

        /// <summary>
        /// Writes one Sort value with no error handling, so a database failure propagates out of
        /// ChangeSort.
        /// </summary>
        private void UpdateCatSort(int catID, int sort)
        {
            string cmdText = "UPDATE ArticleCategory SET Sort = " + sort + " WHERE ArticleCategoryID=" + catID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
        }
        #endregion
        /// <summary>
        /// 修改ArticleCategory的Status字段
        /// </summary>
        /// <param name="catID">ArticleCategoryID</param>
        /// <param name="newStatus">新状态</param>
        public void ChangeInNavStatus(int catID, int newStatus)
        {
            // Status 1 is the value that the filters in GetArticleCategorysByType and
            // GetHelpCategoryIDs select; any other value keeps the category out of those lists.
            string cmdText = "UPDATE ArticleCategory SET Status = " + newStatus + " WHERE ArticleCategoryID = " + catID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText);
        }
    }
}
