/*
 * Manages keyword-link rows in the KeyLink table: a list by status, single lookups, add, update,
 * batch delete, a paged keyword search through the listpagetext procedure, and duplicate-keyword
 * checks. Every statement is text, with int values concatenated directly and string values placed
 * inside single-quoted literals after each embedded quote is doubled. A new id is taken as
 * Max(KeyLinkID)+1, read just before the insert. The write methods turn exceptions into -1, while
 * the read methods let them through.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 关键词链接详细信息
    /// </summary>
    public class KeyLinkDetails
    {
        /// <summary>
        /// 关键词链接编号
        /// </summary>
        public int KeyLinkID;
        /// <summary>
        /// 关键词链接标题
        /// </summary>
        public string Keywords;
        /// <summary>
        /// 链接地址
        /// </summary>
        public string Link;
        /// <summary>
        /// 链接描述
        /// </summary>
        public string Description;
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort;
        /// <summary>
        /// 关键词链接的打开方式（0表示本窗口，1表示新窗口）
        /// </summary>
        public int Target;
        /// <summary>
        /// 关键词链接的状态（是否被选用）
        /// </summary>
        public int Status;
        /// <summary>
        /// 新的关键词链接标题，用于批量替换
        /// </summary>
        public string NewKeywords;
    }
    /// <summary>
    /// 实现关键词链接的相关数据库操作
    /// </summary>
    public class KeyLinkDB
    {
        /// <summary>
        /// 获取某状态下的关键词链接列表
        /// </summary>
        /// <param name="status">关键词链接状态</param>
        public SqlDataReader GetKeyLinks(int status)
        {
            // status is an int, so only digits and a possible minus sign reach the SQL text; rows
            // come back highest Sort first, then newest id.
            string strSql = "SELECT * FROM KeyLink WHERE Status = " + status + " ORDER BY Sort DESC,KeyLinkID DESC";

            // The open reader is handed to the caller, who must close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 获取关键词链接的详细信息
        /// </summary>
        /// <param name="keyLinkID">关键词链接的关键词链接编号</param>
        public KeyLinkDetails GetKeyLinkDetails(int keyLinkID)
        {
            // The column order here must match the ordinal reads below: Keywords 1, Link 2,
            // Description 3.
            string strSql = "SELECT KeyLinkID,Keywords,Link,Description,Sort,Target,Status,NewKeywords FROM KeyLink WHERE KeyLinkID = " + keyLinkID;

            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // The object is created before the read, so an unknown id returns an empty
            // KeyLinkDetails with KeyLinkID 0 rather than null.
            KeyLinkDetails keyLinkItem = new KeyLinkDetails();

            try
            {
            // Without a row nothing is read, and the finally block still closes the reader.
            if (reader.HasRows)
            {
                reader.Read();
                keyLinkItem.KeyLinkID = keyLinkID;
                // GetString needs a non-NULL value, so a NULL Keywords, Link or Description throws
                // here.
                keyLinkItem.Keywords = reader.GetString(1);
                keyLinkItem.Link = reader.GetString(2);
                keyLinkItem.Description = reader.GetString(3);
                // Sort, Target and Status are parsed from their text form, so a NULL (which gives
                // "") makes int.Parse throw.
                keyLinkItem.Sort = int.Parse(reader["Sort"].ToString());
                keyLinkItem.Target = int.Parse(reader["Target"].ToString());
                keyLinkItem.Status = int.Parse(reader["Status"].ToString());
                // NewKeywords uses ToString instead, so a NULL becomes "" rather than an error.
                keyLinkItem.NewKeywords = reader["NewKeywords"].ToString();
            }
            }
            finally
            {
                // Closing happens in finally, so the reader is released even when one of the reads
                // above throws.
                reader.Close();
            }

            return keyLinkItem;
        }

        /// <summary>
        /// 添加关键词链接
        /// </summary>
        /// <param name="keywords">关键词链接标题</param>
        /// <param name="link">链接地址</param>
        /// <param name="description">链接描述</param>
        /// <param name="sort">排序</param>
        /// <param name="target">关键词链接的打开方式（0表示本窗口，1表示新窗口）</param>
        /// <param name="status">关键词链接的状态（是否被选用）</param>
        /// <param name="newKeywords">新的关键词链接标题，用于批量替换</param>
        /// <returns>int</returns>
        public int AddKeyLink(string keywords, string link, string description, int sort, int target, int status, string newKeywords)
        {
            // Example: when the largest id is 41 the query returns 42; on an empty table Max is
            // NULL, so the scalar is DBNull and its ToString gives "".
            string sqlString = "SELECT Max(KeyLinkID) + 1 FROM KeyLink";
            string keyLinkID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlString).ToString();

            // An empty result maps to id 1, and any other result is parsed as the new id.
            int maxId = int.Parse(keyLinkID == "" ? "1" : keyLinkID.ToString());

            // Every string argument must be non-null, because Replace is called on each; doubling
            // ' keeps a value such as it's inside its literal.
            string strSql = "INSERT INTO KeyLink (KeyLinkID,Keywords,Link,Description,Sort,Target,Status,NewKeywords) VALUES (" + maxId + ",'" + keywords.Replace("'", "''") + "','" + link.Replace("'", "''") + "','" + description.Replace("'", "''") + "'," + sort + "," + target + "," + status + ",'" + newKeywords.Replace("'", "''") + "')";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                // On failure the computed id is replaced with -1, so callers tell success from
                // failure by the sign of the return.
                maxId = -1;
            }
            // On success the return is the id just written, not a row count.
            return maxId;
        }

        /// <summary>
        /// 更新关键词链接 
        /// </summary>
        /// <param name="keyLinkID">关键词链接编号</param>
        /// <param name="keywords">关键词链接标题</param>
        /// <param name="link">链接地址</param>
        /// <param name="description">链接描述</param>
        /// <param name="sort">排序</param>
        /// <param name="target">关键词链接的打开方式（0表示本窗口，1表示新窗口）</param>
        /// <param name="status">关键词链接的状态（是否被选用）</param>
        /// <param name="newKeywords">新的关键词链接标题，用于批量替换</param>
        public int UpdateKeyLink(int keyLinkID, string keywords, string link, string description, int sort, int target, int status, string newKeywords)
        {
            int result = 0;
            // Rewrites every column of the row; all string arguments must be non-null for Replace.
            string strSql = "UPDATE KeyLink Set Keywords = '" + keywords.Replace("'", "''") + "',Link = '" + link.Replace("'", "''") + "',Description = '" + description.Replace("'", "''") + "',Sort = " + sort + ",Target = " + target + ",Status = " + status + ",NewKeywords = '" + newKeywords.Replace("'", "''") + "' Where KeyLinkID = " + keyLinkID;
            try
            {
                // Returns what ExecuteNonQuery reports, and an unknown keyLinkID matches no row.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                // Any exception becomes -1.
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 删除关键词链接 
        /// </summary>
        /// <param name="keyLinkIDs">关键词链接编号</param>
        public int DeleteKeyLink(string keyLinkIDs)
        {
            int result = 0;

            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            // A null argument is treated as "", which splits into one empty entry and so fails the
            // parse below.
            foreach (string id in (keyLinkIDs ?? "").Split(','))
            {
                int value;
                // One bad entry rejects the whole request with -1 before any SQL runs; example:
                // "3, 7" passes as 3,7 while "3,x" returns -1.
                if (!int.TryParse(id.Trim(), out value))
                {
                    return -1;
                }
                // The parsed value is re-emitted, so only its canonical int text reaches the
                // statement.
                ids.Add(value.ToString());
            }

            // Deletes all listed ids in one statement.
            string strSql = "DELETE FROM KeyLink Where KeyLinkID IN (" + string.Join(",", ids) + ")";
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                // A database error is reported with the same -1 as a parse failure.
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 获取关键词链接列表
        /// </summary>
        /// <param name="keywords">搜索的关键词</param>
        /// <param name="CurPage">显示第几页</param>
        /// <param name="PageSize">每页显示的数量</param>
        /// <param name="totalCount">输出参数，表示检索到的总的记录数</param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable GetList(string keywords, int CurPage, int PageSize, ref int totalCount)
        {
            string strWhere = " 1=1 ";
            // An empty keywords string means no filter; null is not "" and goes on to Replace,
            // which throws.
            if (keywords != "")
            {
                // Any % or _ typed in keywords still works as a LIKE wildcard.
                strWhere += "and Keywords like '%" + keywords.Replace("'", "''") + "%'";
            }

            // The layout matches GiftDB.GetGiftsTable; @kid is allowed 400 characters here against
            // 200 there.
            SqlParameter[] prams = {
                                       new SqlParameter("@pagerows",SqlDbType.Int),
                                       new SqlParameter("@pageindex",SqlDbType.Int),
                                       new SqlParameter("@tab",SqlDbType.NVarChar,50),
                                       new SqlParameter("@keyid",SqlDbType.NVarChar,50),
                                       new SqlParameter("@total",SqlDbType.NVarChar,4000),
                                       new SqlParameter("@sort",SqlDbType.NVarChar,50),
                                       new SqlParameter("@kid",SqlDbType.NVarChar,400),
                                       new SqlParameter("@tt",SqlDbType.NVarChar,50),
                                       new SqlParameter("@rows",SqlDbType.Int)                                   
                                   };

            prams[0].Value = PageSize;
            prams[1].Value = CurPage;
            prams[2].Value = "KeyLink";
            prams[3].Value = "KeyLinkID";
            prams[4].Value = strWhere;
            // The sort text carries its own order by, because the procedure takes the clause
            // whole.
            prams[5].Value = " order by KeyLinkID desc";
            // * for @kid returns every KeyLink column.
            prams[6].Value = "*";
            prams[7].Value = "*";
            // @rows is the only output and receives the total number of matching rows.
            prams[8].Direction = ParameterDirection.Output;

            System.Data.DataTable source = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", prams);
            // The total is read only after the procedure has run.
            totalCount = System.Convert.ToInt32(prams[8].Value);

            return source;

        }

        /// <summary>
        /// 判断关键词链接是否存在 
        /// </summary>
        /// <param name="keywords">关键词链接</param>
        public bool KeyLinkExist(string keywords)
        {
            // Exact match on the whole keyword, with quotes doubled as elsewhere; used to spot a
            // duplicate before adding.
            string strSql = "select count(*) from KeyLink where Keywords = '" + keywords.Replace("'", "''") + "'";
            // count(*) comes back as an int, so the cast from object holds.
            int result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, strSql);

            return result > 0;
        }

        /// <summary>
        /// 判断关键词链接否存在 
        /// </summary>
        /// <param name="keywords">关键词链接</param>
        /// <param name="keyLinkID">关键词链接编号</param>
        public bool KeyLinkExist(string keywords, int keyLinkID)
        {
            // Leaves out the link being edited, so keeping its own keyword is not reported as a
            // duplicate.
            string strSql = "select count(*) from KeyLink where Keywords = '" + keywords.Replace("'", "''") + "' and KeyLinkID <> " + keyLinkID;
            int result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, strSql);

            // True means another row already uses this keyword.
            return result > 0;
        }
    }
}
