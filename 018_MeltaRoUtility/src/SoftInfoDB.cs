/*
 * Reads and writes rows of the SoftDown_SoftInfo table through the static MeltaRoDB helpers, and
 * SoftInfoDetails holds one row's columns as public fields. Search and list methods build SQL text
 * and return either a DataSet or an open SqlDataReader. The detail lookup copies one row into
 * SoftInfoDetails by column position. Adds and updates write the row and then call
 * SoftCategoryDB.ResetAllSoftCategories so category data is recomputed. Adds run under a static
 * lock because the new ID is the current maximum plus one. Caller-supplied sort text is rebuilt by
 * OrderByClause, QuoteColumn and SortDirection into quoted column names, each with an optional ASC
 * or DESC.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    #region 实体类SoftInfoDetails
    /// <summary>
    /// 下载实体类
    /// </summary>	
    public class SoftInfoDetails
    {
        /// <summary>
        /// 权限ID
        /// </summary>
        public int SoftID;
        /// <summary>
        /// 软件名称
        /// </summary>
        public string SoftName;
        /// <summary>
        /// 软件版本
        /// </summary>
        public string SoftVer;
        /// <summary>
        /// 软件介绍
        /// </summary>
        public string Content;
        /// <summary>
        /// 缩小图
        /// </summary>
        public string Images;
        /// <summary>
        /// 查看图片
        /// </summary>
        public string SoftViewImg;
        /// <summary>
        /// 软件来源
        /// </summary>
        public string SoftFrom;
        /// <summary>
        /// 授权方式
        /// </summary>
        public string LicenceType;
        /// <summary>
        /// 支持语言
        /// </summary>
        public string Lang;
        /// <summary>
        /// 软件分类
        /// </summary>
        public string SoftType;
        /// <summary>
        /// 软件大小
        /// </summary>
        public int SoftSize;
        /// <summary>
        /// 运行平台
        /// </summary>
        public string System;
        /// <summary>
        /// 软件等级
        /// </summary>
        public int Rank;
        /// <summary>
        /// 上传日期
        /// </summary>
        public DateTime SoftTime;
        /// <summary>
        /// 当天点击
        /// </summary>
        public int DayHits;
        /// <summary>
        /// 当天点击日期
        /// </summary>
        public DateTime DayDate;
        /// <summary>
        /// 本周点击
        /// </summary>
        public int WeekHits;
        /// <summary>
        /// 本周点击日期
        /// </summary>
        public DateTime WeekDate;
        /// <summary>
        /// 本月点击
        /// </summary>
        public int MonthHits;
        /// <summary>
        /// 本月点击日期
        /// </summary>
        public DateTime MonthDate;
        /// <summary>
        /// 总点击数
        /// </summary>
        public int AllHits;
        /// <summary>
        /// 发布者名称
        /// </summary>
        public string UserName;
        /// <summary>
        /// 是否激活
        /// </summary>
        public bool IsActive;
        /// <summary>
        /// 是否推荐
        /// </summary>
        public bool IsCommend;
        /// <summary>
        /// 平均评分
        /// </summary>
        public int avgGrade;
        /// <summary>
        /// 评论数量
        /// </summary>
        public int EssayNum;
        /// <summary>
        /// 是否置顶
        /// </summary>
        public bool IsTop;
        /// <summary>
        /// 根目录
        /// </summary>
        public int RootID;
        /// <summary>
        /// 栏目ID
        /// </summary>
        public int CategoryID;
        /// <summary>
        /// 栏目名称
        /// </summary>
        public string CategoryName;
        /// <summary>
        /// 注册网站名
        /// </summary>
        public string RegURL;
        /// <summary>
        /// 邮箱
        /// </summary>
        public string AuthorEmail;
        /// <summary>
        /// 是否生成
        /// </summary>
        public int IsCreate;
    }
    #endregion

    /// <summary>
    /// 软件数据操作类
    /// </summary>
    public class SoftInfoDB
    {
        /// <summary>
        /// Shared by every SoftInfoDB instance in the process, so two AddSoftInfo calls here cannot
        /// both read the same Max(SoftID) before either has inserted its row.
        /// </summary>
        private static readonly object addSoftInfoLock = new object();
        #region 搜索软件
        /// <summary>
        /// 搜索软件
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="catID">栏目ID</param>
        /// <param name="topNum">返回数量</param>
        /// <param name="sortby">排序方式</param>
        public DataSet SearchSoftwares(string keyword, int catID, int topNum, string sortby)
        {
            //添加搜索多少条软件的判断
            string RecordNum = topNum == 0 ? "" : " Top " + topNum + " ";

            // The same variable first holds the category lookup query and is then overwritten with
            // the search query.
            string mySql = "";

            // A catID of 0 skips the category filter and searches every category.
            if (catID != 0)
            {
                // ChildIDs is read as text and placed unchanged inside the IN (...) list below, so
                // it is expected to be a comma-separated list of category IDs.
                mySql = "SELECT ChildIDs FROM SoftDown_Category WHERE CategoryID = " + catID;

                string strChildID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null).ToString();

                // With topNum 10 and a sortby of "order by SoftID", the text starts "SELECT  Top
                // 10  * FROM SoftDown_SoftInfo". With topNum 0 the TOP part is empty and all
                // matches are returned. Rows with a negative IsActive are excluded.
                mySql = "SELECT " + RecordNum
                      + " * FROM SoftDown_SoftInfo"
                      + " WHERE IsActive >= 0 AND CategoryID in (" + strChildID + ") AND SoftName Like @keyword " + OrderByClause(sortby);
            }
            else
            {
                mySql = "SELECT " + RecordNum
                      + " * FROM SoftDown_SoftInfo"
                      + " WHERE IsActive >= 0 AND SoftName Like @keyword " + OrderByClause(sortby);
            }
            // Only the keyword travels as a parameter. It is wrapped in % signs for a contains
            // match, so "zip" becomes "%zip%", and an empty keyword matches every name.
            SqlParameter[] parameters = { new SqlParameter("@keyword", "%" + keyword + "%") };
            // 将搜索到的软件存放到DataSTable中
            DataSet ds = new DataSet();
            // The DataSet created on the line above is replaced by the one MeltaRoDB returns.
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, mySql, parameters);

            return ds;
        }
        #endregion

        #region 软件列表
        /// <summary>
        /// 软件列表
        /// </summary>
        public SqlDataReader GetSoftInfos()
        {
            // Returns every row in the table in SoftID order as an open reader. The caller must
            // read it and then close it.
            string mySql = "SELECT * FROM SoftDown_SoftInfo ORDER BY SoftID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null);
        }
        #endregion

        #region 最热软件列表
        /// <summary>
        /// 最热软件列表
        /// </summary>
        public SqlDataReader GetHotSoftInfos(int topNum)
        {
            // topNum is an int, so only a number can reach the TOP clause. A topNum of 0 gives TOP
            // 0, which returns no rows.
            string mySql = "SELECT TOP " + topNum + " * FROM SoftDown_SoftInfo ORDER BY ALLHits DESC";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null);
        }
        #endregion

        #region SoftInfo最总详细信息
        /// <summary>
        /// 软件的详细信息
        /// </summary>
        public SoftInfoDetails GetSoftInfoDetails(int softInfoID)
        {
            // The column order here fixes the ordinals read below. Adding, removing or reordering
            // a column means renumbering every Get call.
            string mySql = "SELECT SoftID,SoftName,SoftVer,Content,Images,SoftViewImg,SoftFrom,LicenceType,Lang,SoftType,SoftSize,System,Rank,SoftTime,DayHits,DayDate,WeekHits,WeekDate,MonthHits,MonthDate,AllHits,UserName,IsActive,IsCommend,avgGrade,EssayNum,IsTop,RootID,CategoryID,CategoryName,RegURL,AuthorEmail,IsCreate FROM SoftDown_SoftInfo WHERE\tSoftID = "
                         + softInfoID;
            SqlDataReader myReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null);
            SoftInfoDetails myInfo = new SoftInfoDetails();

            // When no row matches, the method still returns a new SoftInfoDetails with default
            // fields: 0 numbers, null strings, DateTime.MinValue dates and false flags. It never
            // returns null.
            if (myReader.HasRows)
            {
                // Only the first row is read. SoftID is the filter, so at most one row is
                // expected.
                myReader.Read();
                // SoftID is taken from the argument instead of ordinal 0. The two are equal
                // because of the WHERE clause.
                myInfo.SoftID = softInfoID;
                // The typed getters such as GetString and GetInt32 throw on a database NULL, so
                // any NULL in these columns makes the whole lookup fail.
                myInfo.SoftName = myReader.GetString(1);
                myInfo.SoftVer = myReader.GetString(2);
                myInfo.Content = myReader.GetString(3);
                myInfo.Images = myReader.GetString(4);
                myInfo.SoftViewImg = myReader.GetString(5);
                myInfo.SoftFrom = myReader.GetString(6);
                myInfo.LicenceType = myReader.GetString(7);
                myInfo.Lang = myReader.GetString(8);
                myInfo.SoftType = myReader.GetString(9);
                myInfo.SoftSize = myReader.GetInt32(10);
                myInfo.System = myReader.GetString(11);
                myInfo.Rank = myReader.GetInt32(12);
                myInfo.SoftTime = myReader.GetDateTime(13);
                myInfo.DayHits = myReader.GetInt32(14);
                myInfo.DayDate = myReader.GetDateTime(15);
                myInfo.WeekHits = myReader.GetInt32(16);
                myInfo.WeekDate = myReader.GetDateTime(17);
                myInfo.MonthHits = myReader.GetInt32(18);
                myInfo.MonthDate = myReader.GetDateTime(19);
                myInfo.AllHits = myReader.GetInt32(20);
                myInfo.UserName = myReader.GetString(21);
                // Each flag becomes true only when the column's text form is exactly "1". Any
                // other value, including NULL, gives false.
                myInfo.IsActive = myReader.GetValue(22).ToString() == "1" ? true : false;
                myInfo.IsCommend = myReader.GetValue(23).ToString() == "1" ? true : false;
                myInfo.avgGrade = myReader.GetInt32(24);
                myInfo.EssayNum = myReader.GetInt32(25);
                myInfo.IsTop = myReader.GetValue(26).ToString() == "1" ? true : false;
                myInfo.RootID = myReader.GetInt32(27);
                myInfo.CategoryID = myReader.GetInt32(28);
                myInfo.CategoryName = myReader.GetString(29);
                myInfo.RegURL = myReader.GetString(30);
                myInfo.AuthorEmail = myReader.GetString(31);
                myInfo.IsCreate = myReader.GetInt32(32);
            }
            // The reader is closed here on both the found and not-found paths. The data has
            // already been copied into myInfo.
            myReader.Close();

            return myInfo;
        }
        #endregion

        #region 添加新的软件
        /// <summary>
        /// 添加新的软件
        /// </summary>
        public int AddSoftInfo(string softName,
                               string softVer,
                               string content,
                               string images,
                               string softViewImg,
                               string softFrom,
                               string licenceType,
                               string lang,
                               string softType,
                               int softSize,
                               string system,
                               int rank,
                               DateTime softTime,
                               int dayHits,
                               DateTime dayDate,
                               int weekHits,
                               DateTime weekDate,
                               int monthHits,
                               DateTime monthDate,
                               int allHits,
                               string userName,
                               bool isActive,
                               bool isCommend,
                               int avgGrade,
                               int essayNum,
                               bool isTop,
                               int rootID,
                               int categoryID,
                               string categoryName,
                               string regURL,
                               string authorEmail,
                               int isCreate)
        {
            // The ID read, the insert and the category reset all run inside this lock. A second
            // caller waits until the first has inserted its row, so it computes a higher ID.
            lock (addSoftInfoLock)
            {
                #region 添加新软件，并重新设置所有栏目和子栏目的属性  同时修改此栏目及其上级栏目的SoftNum字段，加1
                // The next ID is derived from the current maximum. If the largest SoftID is 41,
                // the query returns 42.
                string mySql = "SELECT Max(SoftID) + 1 FROM SoftDown_SoftInfo";
                string strSoftID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null).ToString();
                // On an empty table Max returns NULL, its text form is "", and the ID falls back
                // to 1.
                int intSoftID = int.Parse(strSoftID == "" ? "1" : strSoftID.ToString());

                // Text values are quoted by doubling single quotes, so O'Brien becomes 'O''Brien'.
                // Only licenceType may be null and is turned into "". Every other string argument
                // must be non-null or Replace throws. Dates are written in the current culture's
                // DateTime text form, and bools become 1 or 0.
                mySql =
                    "INSERT INTO SoftDown_SoftInfo (SoftID,SoftName,SoftVer,Content,Images,SoftViewImg,SoftFrom,LicenceType,Lang,SoftType,SoftSize,System,Rank,SoftTime,DayHits,DayDate,WeekHits,WeekDate,MonthHits,MonthDate,AllHits,UserName,IsActive,IsCommend,avgGrade,EssayNum,IsTop,RootID,CategoryID,CategoryName,RegURL,AuthorEmail,IsCreate) VALUES ("
                    + intSoftID + ",'" + softName.Replace("'", "''") + "','" + softVer.Replace("'", "''") + "','" +
                    content.Replace("'", "''") + "','" + images.Replace("'", "''") + "','" + softViewImg.Replace("'", "''") +
                    "','" + softFrom.Replace("'", "''") + "','" + (licenceType ?? "").Replace("'", "''") + "','" + lang.Replace("'", "''") + "','" +
                    softType.Replace("'", "''") + "'," + softSize + ",'" + system.Replace("'", "''") + "'," + rank + ",'" +
                    softTime + "'," + dayHits + ",'" + dayDate + "'," + weekHits + ",'" + weekDate + "'," + monthHits + ",'" +
                    monthDate + "'," + allHits + ",'" + userName.Replace("'", "''") + "'," + (isActive ? "1" : "0") + "," +
                    (isCommend ? "1" : "0") + "," + avgGrade + "," + essayNum + "," + (isTop ? "1" : "0") + "," + rootID +
                    "," + categoryID + ",'" + categoryName.Replace("'", "''") + "','" + regURL.Replace("'", "''") + "','" +
                    authorEmail.Replace("'", "''") + "'," + isCreate + ")";

                // The number of affected rows is not checked. The new ID is returned whether or
                // not the insert changed anything.
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null);
                #endregion

                // After the insert, all category rows are recalculated so their data reflects the
                // new entry.
                SoftCategoryDB categoryDB = new SoftCategoryDB();
                categoryDB.ResetAllSoftCategories();

                return intSoftID;
            }
        }
        #endregion

        #region 更新软件详细信息
        /// <summary>
        /// 更新软件详细信息
        /// </summary>
        public int UpdateSoftInfo(int softID,
                                  string softName,
                                  string softVer,
                                  string content,
                                  string images,
                                  string softViewImg,
                                  string softFrom,
                                  string licenceType,
                                  string lang,
                                  string softType,
                                  int softSize,
                                  string system,
                                  int rank,
                                  string userName,
                                  bool isCommend,
                                  bool isTop,
                                  int categoryID,
                                  string categoryName,
                                  string regURL,
                                  string authorEmail)
        {
            #region 修改软件信息
            // Only the listed columns change. The hit counters, their dates, SoftTime, IsActive,
            // avgGrade, EssayNum, RootID and IsCreate keep their stored values. The same quoting
            // and null rules as AddSoftInfo apply, with licenceType again the only string allowed
            // to be null.
            string mySql = "UPDATE SoftDown_SoftInfo SET"
                    + "\tSoftName = '" + softName.Replace("'", "''") + "'"
                    + ",SoftVer = '" + softVer.Replace("'", "''") + "'"
                    + ",Content = '" + content.Replace("'", "''") + "'"
                    + ",Images = '" + images.Replace("'", "''") + "'"
                    + ",SoftViewImg = '" + softViewImg.Replace("'", "''") + "'"
                    + ",SoftFrom = '" + softFrom.Replace("'", "''") + "'"
                    + ",LicenceType = '" + (licenceType ?? "").Replace("'", "''") + "'"
                    + ",Lang = '" + lang.Replace("'", "''") + "'"
                    + ",SoftType = '" + softType.Replace("'", "''") + "'"
                    + ",SoftSize = " + softSize + ""
                    + ",System = '" + system.Replace("'", "''") + "'"
                    + ",Rank = " + rank + ""
                    + ",UserName = '" + userName.Replace("'", "''") + "'"
                    + ",IsCommend = " + (isCommend ? "1" : "0") + ""
                    + ",IsTop = " + (isTop ? "1" : "0") + ""
                    + ",CategoryID = " + categoryID + ""
                    + ",CategoryName = '" + categoryName.Replace("'", "''") + "'"
                    + ",RegURL = '" + regURL.Replace("'", "''") + "'"
                    + ",AuthorEmail = '" + authorEmail.Replace("'", "''") + "'"
                    + " WHERE SoftID = " + softID;

            int intRecordCount = 0;
            // Holds the number of rows the UPDATE changed, which is 0 when no row has this softID.
            intRecordCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null);
            #endregion

            // Categories are recalculated even when no row was updated.
            SoftCategoryDB categoryDB = new SoftCategoryDB();
            categoryDB.ResetAllSoftCategories();

            return intRecordCount;
        }
        #endregion

        #region 删除软件
        /// <summary>
        /// 删除软件
        /// </summary>
        public int DeleteSoftInfo(int softInfoID)
        {
            // The SoftDown_SoftLink rows for this software are deleted first, before its
            // SoftDown_SoftInfo row.
            string mySql = "DELETE FROM SoftDown_SoftLink WHERE SoftID = " + softInfoID;
            string mySql2 = "DELETE FROM SoftDown_SoftInfo WHERE SoftID = " + softInfoID;
            int intRecordCount = 0;
            // The two deletes are separate calls. If the second one fails, the link rows are
            // already gone.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null);
                intRecordCount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, mySql2, null);
            }
            catch
            {
                // Any exception from either delete is swallowed and reported as -1, so callers
                // must test for -1 and not only for 0.
                intRecordCount = -1;
            }
            // Returns the count from the SoftInfo delete only: 1 when the row existed, 0 when it
            // did not. Unlike add and update, deleting does not reset the categories.
            return intRecordCount;
        }
        #endregion

        #region 获取指定栏目的软件列表
        /// <summary>
        /// 获取指定栏目的软件列表
        /// </summary>
        /// <param name="cIDs">所属栏目子栏目编号列表,用逗号分开的多个栏目编号</param>
        /// <param name="topNum">返回数量</param>
        /// <param name="sort">排序字段名</param>
        /// <param name="orderBy">排序方式：desc,asc</param>
        /// <returns>返回列表</returns>
        public SqlDataReader GetTopList(string cIDs, int topNum, string sort, string orderBy)
        {
            // topNum is numeric, so TOP always gets a number. A value of 0 returns no rows.
            string mySql = "SELECT TOP " + topNum + " * FROM SoftDown_SoftInfo ";

            // Only the exact text "0" (surrounding spaces allowed) turns the filter off. A null
            // cIDs throws on Trim.
            if (cIDs.Trim() != "0")
            {
                // Each ID is re-parsed as an integer before it enters the IN list.
                mySql += " where CategoryID in (" + CategoryIDList(cIDs) + ") ";
            }
            SqlDataReader myReader;

            // For sort "AllHits" and orderBy "desc", this appends " order by [AllHits] DESC". An
            // empty orderBy leaves the server's default ascending order.
            mySql = mySql + " order by " + QuoteColumn(sort) + " " + SortDirection(orderBy);

            myReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, mySql, null);
            return myReader;
        }
        #endregion

        /// <summary>
        /// Rebuilds a comma list by parsing each entry as an int, so " 3, 07" becomes "3,7". A
        /// non-numeric or empty entry, as in "1,,2", throws FormatException, and a value outside
        /// the int range throws OverflowException.
        /// </summary>
        private static string CategoryIDList(string cIDs)
        {
            string[] ids = cIDs.Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = int.Parse(ids[i].Trim()).ToString();
            }
            return string.Join(",", ids);
        }

        /// <summary>
        /// Turns one column name into a bracket-quoted identifier. One surrounding pair of brackets
        /// is removed first, so "[SoftName]" and "SoftName" both end up as "[SoftName]".
        /// QuoteIdentifier doubles any inner closing bracket. A null or blank name throws
        /// ArgumentException.
        /// </summary>
        private static string QuoteColumn(string name)
        {
            string column = (name ?? "").Trim();
            // The Length > 2 test leaves "[]" unstripped, so it is quoted as a name instead of
            // becoming empty.
            if (column.Length > 2 && column.StartsWith("[") && column.EndsWith("]"))
            {
                column = column.Substring(1, column.Length - 2);
            }
            if (column.Length == 0)
            {
                throw new ArgumentException("无效的排序字段");
            }
            return new SqlCommandBuilder().QuoteIdentifier(column);
        }

        /// <summary>
        /// Accepts only a blank value, asc or desc, in any letter case. Blank gives "" and the
        /// others come back upper-cased. Anything else throws ArgumentException.
        /// </summary>
        private static string SortDirection(string orderBy)
        {
            string direction = (orderBy ?? "").Trim();
            if (direction.Length == 0)
            {
                return "";
            }
            if (direction.Equals("asc", StringComparison.OrdinalIgnoreCase) || direction.Equals("desc", StringComparison.OrdinalIgnoreCase))
            {
                return direction.ToUpperInvariant();
            }
            throw new ArgumentException("无效的排序方式");
        }

        /// <summary>
        /// Accepts text of the form "ORDER BY col [dir], col [dir]" and rebuilds it. For example,
        /// "order by SoftTime desc, SoftID" becomes " ORDER BY [SoftTime] DESC,[SoftID]". A null or
        /// blank sortby returns "", which means no ordering.
        /// </summary>
        private static string OrderByClause(string sortby)
        {
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // runs of spaces or tabs count as one break.
            string[] words = (sortby ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            // At least one word must follow ORDER BY. "ORDER BY" on its own, or text starting with
            // any other words, is rejected.
            if (words.Length < 3 || !words[0].Equals("ORDER", StringComparison.OrdinalIgnoreCase) || !words[1].Equals("BY", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("无效的排序方式");
            }
            // Everything after the first two words is rejoined with single spaces and then cut at
            // commas into the individual sort items.
            string[] items = string.Join(" ", words, 2, words.Length - 2).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string[] parts = items[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                // Each item must be a column name with at most one direction word. "a b c" has too
                // many words, and an empty item such as the one in "a,,b" has too few. Both throw.
                if (parts.Length < 1 || parts.Length > 2)
                {
                    throw new ArgumentException("无效的排序方式");
                }
                // Each column goes through QuoteColumn and each direction through SortDirection,
                // so the same validation rules as GetTopList apply to every item.
                items[i] = QuoteColumn(parts[0]) + (parts.Length == 2 ? " " + SortDirection(parts[1]) : "");
            }
            return " ORDER BY " + string.Join(",", items);
        }
    }
    #region 实体类ShippingPriceDetails
    /// <summary>
    /// 配送价格设置实体类
    /// </summary>	
    public class ShippingPriceDetails
    {
        /// <summary>
        /// 配送价格编号
        /// </summary>
        public int ShippingPriceID;
        /// <summary>
        /// 配送区域编号
        /// </summary>
        public int ShippingAreaID;
        /// <summary>
        /// 配送方式编号
        /// </summary>
        public int ShippingID;
        /// <summary>
        /// 计算表达式
        /// </summary>
        public string ShippingExpression;
    }
    #endregion
}
