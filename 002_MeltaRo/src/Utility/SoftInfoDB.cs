/*
 * Reads and writes software records in SoftDown_SoftInfo through MeltaRoDB, building SQL text with
 * numbers inlined and strings quoted with doubled single quotes. Caller-supplied sort clauses pass
 * through CheckOrderBy, and category ID lists pass through JoinIDs, before entering the text.
 * Searches narrowed by category use that category's ChildIDs, so they include descendants. Add and
 * update call SoftCategoryDB.ResetAllSoftCategories afterwards so category counts follow.
 * Reader-returning methods hand the open reader to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 软件信息结构
    /// </summary>
    public class SoftInfoDetails
    {
        /// <summary>
        /// Plain holder mirroring the SoftDown_SoftInfo columns read by GetSoftInfoDetails;
        /// IsCreate is kept as an int, not a flag.
        /// </summary>
        public int SoftID;
        public string SoftName;
        public string SoftVer;
        public string Content;
        public string Images;
        public string SoftViewImg;
        public string SoftFrom;
        public string LicenceType;
        public string Lang;
        public string SoftType;
        public int SoftSize;
        public string System;
        public int Rank;
        public DateTime SoftTime;
        public int DayHits;
        public DateTime DayDate;
        public int WeekHits;
        public DateTime WeekDate;
        public int MonthHits;
        public DateTime MonthDate;
        public int AllHits;
        public string UserName;
        public bool IsActive;
        public bool IsCommend;
        public int avgGrade;
        public int EssayNum;
        public bool IsTop;
        public int RootID;
        public int CategoryID;
        public string CategoryName;
        public string RegURL;
        public string AuthorEmail;
        public int IsCreate;

        public SoftInfoDetails()
        { }
    }

    /// <summary>
    /// 软件信息
    /// </summary>
    public class SoftInfoDB
    {
        /// <summary>
        /// Being static, this lock makes AddSoftInfo calls in one process run one at a time, so two
        /// of them cannot read the same maximum SoftID.
        /// </summary>
        private static readonly object addSoftInfoLock = new object();
        /// <summary>
        /// Accepts an empty or blank clause, or ORDER BY followed by one or more comma-separated
        /// columns. Each column is a bracketed word or an identifier starting with a letter or
        /// underscore, with optional ASC or DESC. "ORDER BY AllHits DESC, SoftID" matches; "ORDER
        /// BY 2" does not.
        /// </summary>
        private static readonly Regex OrderByPattern = new Regex(
            @"^\s*(ORDER\s+BY\s+(\[\w+\]|[A-Za-z_]\w*)(\s+(ASC|DESC))?(\s*,\s*(\[\w+\]|[A-Za-z_]\w*)(\s+(ASC|DESC))?)*)?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Null becomes an empty clause, a clause that does not match throws ArgumentException
        /// before reaching any SQL text, and a match is returned unchanged.
        /// </summary>
        private static string CheckOrderBy(string clause)
        {
            if (clause == null)
                return "";
            if (!OrderByPattern.IsMatch(clause))
                throw new ArgumentException("Invalid sort clause.");
            return clause;
        }

        /// <summary>
        /// Reparses a comma-separated ID list as ints and rejoins it, so " 3, 5" becomes "3,5". An
        /// empty or non-numeric piece, as in "3,,5", throws FormatException.
        /// </summary>
        private static string JoinIDs(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = int.Parse(parts[i].Trim()).ToString();
            return string.Join(",", parts);
        }

        #region 搜索软件下载
        /// <summary>
        /// 搜索软件
        /// </summary>
        public DataSet SearchSoftwares(string keyword, int catID, int topNum, string sortby)
        {
            // topNum 0 means no TOP limit; any other value is inlined, so 10 gives " Top 10 ".
            string topSql = (topNum == 0 ? "" : " Top " + topNum + " ");
            string categoryIDs = "";
            // Single quotes are doubled to keep the keyword inside the LIKE literal. A null
            // keyword adds nothing, giving '%%', which matches any non-null name.
            string safeKeyword = (keyword == null ? null : keyword.Replace("'", "''"));
            sortby = CheckOrderBy(sortby);
            // With a category, its stored ChildIDs list, such as "2,5,9", forms the IN list, so
            // software in descendants is found too. The variable holds first the lookup SQL, then
            // the list, then the final query.
            if (catID != 0)
            {
                categoryIDs = "SELECT ChildIDs FROM SoftDown_Category WHERE CategoryID = " + catID + "";
                categoryIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, categoryIDs).ToString();
                // IsActive >= 0 is applied in both branches, and the checked sort clause is
                // appended last.
                categoryIDs = "SELECT " + topSql + " * FROM SoftDown_SoftInfo WHERE IsActive >= 0 AND CategoryID in (" + categoryIDs + ") AND SoftName Like '%" + safeKeyword + "%' " + sortby;
            }
            else
            {
                categoryIDs = "SELECT " + topSql + " * FROM SoftDown_SoftInfo WHERE IsActive >= 0 AND SoftName Like '%" + safeKeyword + "%' " + sortby;
            }

            DataSet dsproducts = new DataSet();
            dsproducts = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, categoryIDs);

            return dsproducts;
        }
        #endregion

        #region 获取所有软件信息

        /// <summary>
        /// 获取所有软件信息
        /// </summary>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetSoftInfos()
        {
            // Returns all software ordered by SoftID; the reader is handed back open.
            string strSql = "SELECT * FROM SoftDown_SoftInfo ORDER BY SoftID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        #endregion

        #region 获取热点软件信息

        /// <summary>
        /// 软件热点信息
        /// </summary>
        /// <param name="topNum">获取软件的个数</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetHotSoftInfos(int topNum)
        {
            // Ranks by AllHits, highest first; topNum is inlined as given, with no 0 special case
            // here.
            string strSql = "SELECT TOP " + topNum + " * FROM SoftDown_SoftInfo ORDER BY ALLHits DESC";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        #endregion

        #region 获取软件详细信息
        /// <summary>
        /// 获取软件详细信息
        /// </summary>
        /// <param name="softInfoID">软件ID</param>
        /// <returns>SoftInfoDetails</returns>
        public SoftInfoDetails GetSoftInfoDetails(int softInfoID)
        {
            string strSql;
            // The column order fixes the ordinals read below, from 1 SoftName through 32 IsCreate.
            strSql = "SELECT SoftID,SoftName,SoftVer,Content,Images,SoftViewImg,SoftFrom,LicenceType,Lang,SoftType,SoftSize,System,Rank," +
                "SoftTime,DayHits,DayDate,WeekHits,WeekDate,MonthHits,MonthDate,AllHits,UserName,IsActive,IsCommend,avgGrade,EssayNum,IsTop,RootID,CategoryID,CategoryName,RegURL,AuthorEmail,IsCreate FROM SoftDown_SoftInfo WHERE" +
                "\tSoftID = " + softInfoID;
            SqlDataReader sdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            SoftInfoDetails softInfoDetails = new SoftInfoDetails();
            // When no row matches, an object with default values is returned, not null.
            if (sdr.HasRows)
            {
                sdr.Read();
                softInfoDetails.SoftID = softInfoID;
                softInfoDetails.SoftName = sdr.GetString(1);
                softInfoDetails.SoftVer = sdr.GetString(2);
                softInfoDetails.Content = sdr.GetString(3);
                softInfoDetails.Images = sdr.GetString(4);
                softInfoDetails.SoftViewImg = sdr.GetString(5);
                softInfoDetails.SoftFrom = sdr.GetString(6);
                softInfoDetails.LicenceType = sdr.GetString(7);
                softInfoDetails.Lang = sdr.GetString(8);
                softInfoDetails.SoftType = sdr.GetString(9);
                softInfoDetails.SoftSize = sdr.GetInt32(10);
                softInfoDetails.System = sdr.GetString(11);
                softInfoDetails.Rank = sdr.GetInt32(12);
                softInfoDetails.SoftTime = sdr.GetDateTime(13);
                softInfoDetails.DayHits = sdr.GetInt32(14);
                softInfoDetails.DayDate = sdr.GetDateTime(15);
                softInfoDetails.WeekHits = sdr.GetInt32(16);
                softInfoDetails.WeekDate = sdr.GetDateTime(17);
                softInfoDetails.MonthHits = sdr.GetInt32(18);
                softInfoDetails.MonthDate = sdr.GetDateTime(19);
                softInfoDetails.AllHits = sdr.GetInt32(20);
                softInfoDetails.UserName = sdr.GetString(21);
                // Each flag is true only when the column's text is exactly "1".
                softInfoDetails.IsActive = sdr.GetValue(22).ToString() == "1" ? true : false;
                softInfoDetails.IsCommend = sdr.GetValue(23).ToString() == "1" ? true : false;
                softInfoDetails.avgGrade = sdr.GetInt32(24);
                softInfoDetails.EssayNum = sdr.GetInt32(25);
                softInfoDetails.IsTop = sdr.GetValue(26).ToString() == "1" ? true : false;
                softInfoDetails.RootID = sdr.GetInt32(27);
                softInfoDetails.CategoryID = sdr.GetInt32(28);
                softInfoDetails.CategoryName = sdr.GetString(29);
                softInfoDetails.RegURL = sdr.GetString(30);
                softInfoDetails.AuthorEmail = sdr.GetString(31);
                softInfoDetails.IsCreate = sdr.GetInt32(32);
            }

            sdr.Close();
            return softInfoDetails;
        }
        #endregion

        #region 添加软件信息

        /// <summary>
        /// 添加软件信息
        /// </summary>
        /// <param name="softName">软件名称</param>
        /// <param name="softVer">软件版本</param>
        /// <param name="content">软件介绍</param>
        /// <param name="images">软件图片</param>
        /// <param name="softViewImg">软件缩略图</param>
        /// <param name="softFrom">软件来源</param>
        /// <param name="licenceType">软件授权类型</param>
        /// <param name="lang">软件语言</param>
        /// <param name="softType">软件类型</param>
        /// <param name="softSize">软件大小</param>
        /// <param name="system">操作系统</param>
        /// <param name="rank">软件等级</param>
        /// <param name="softTime">更新时间</param>
        /// <param name="dayHits">日点击量</param>
        /// <param name="dayDate">update day</param>
        /// <param name="weekHits">周点击量</param>
        /// <param name="weekDate">update day</param>
        /// <param name="monthHits">月点击量</param>
        /// <param name="monthDate">update day</param>
        /// <param name="allHits">总点击量</param>
        /// <param name="userName">上传软件用户</param>
        /// <param name="isActive">软件状态</param>
        /// <param name="isCommend">是否是推荐软件</param>
        /// <param name="avgGrade">平均等级</param>
        /// <param name="essayNum">评论数目</param>
        /// <param name="isTop">是否置顶</param>
        /// <param name="rootID">相对跟</param>
        /// <param name="categoryID">目录ID</param>
        /// <param name="categoryName">目录名</param>
        /// <param name="regURL">注册链接</param>
        /// <param name="authorEmail">作者邮箱</param>
        /// <param name="isCreate">是否为自建软件 1、自建2、引用</param>
        public int AddSoftInfo(string softName, string softVer, string content, string images, string softViewImg, string softFrom,
            string licenceType, string lang, string softType, int softSize, string system, int rank, DateTime softTime, int dayHits, DateTime dayDate, int weekHits, DateTime weekDate,
            int monthHits, DateTime monthDate, int allHits, string userName, bool isActive, bool isCommend, int avgGrade, int essayNum, bool isTop, int rootID, int categoryID, string categoryName, string regURL, string authorEmail, int isCreate)
        {
            // The maximum is read and the row inserted under the lock, so a concurrent add in this
            // process cannot take the same ID. As in AddSoftCategory, empty scalar text gives ID
            // 1.
            lock (addSoftInfoLock)
            {
                string strSql = "SELECT Max(SoftID) + 1 FROM SoftDown_SoftInfo";
                string sqlString = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
                int currentID = int.Parse((sqlString == "" ? "1" : sqlString.ToString()));
                // Every string except licenceType must be non-null, because Replace is called on
                // it; a null licenceType is written as an empty string. Date values are inlined as
                // their default string form inside quotes.
                strSql = "INSERT INTO SoftDown_SoftInfo (SoftID,SoftName,SoftVer,Content,Images,SoftViewImg,SoftFrom,LicenceType,Lang,SoftType,SoftSize,System,Rank," +
                    "SoftTime,DayHits,DayDate,WeekHits,WeekDate,MonthHits,MonthDate,AllHits,UserName,IsActive,IsCommend,avgGrade,EssayNum,IsTop,RootID,CategoryID,CategoryName,RegURL,AuthorEmail,IsCreate) VALUES (" + currentID + ",'" +
                    softName.Replace("'", "''") + "','" + softVer.Replace("'", "''") + "','" + content.Replace("'", "''") + "','" + images.Replace("'", "''") + "','" + softViewImg.Replace("'", "''") + "','" + softFrom.Replace("'", "''") + "','" + (licenceType == null ? null : licenceType.Replace("'", "''")) + "','" + lang.Replace("'", "''") + "','" + softType.Replace("'", "''") + "'," + softSize + ",'" + system.Replace("'", "''") + "'," + rank + ",'" + softTime + "'," + dayHits + ",'" + dayDate +
                    "'," + weekHits + ",'" + weekDate + "'," + monthHits + ",'" + monthDate + "'," + allHits + ",'" + userName.Replace("'", "''") + "'," + (isActive ? "1" : "0") + "," +
                    (isCommend ? "1" : "0") + "," + avgGrade + "," + essayNum + "," + (isTop ? "1" : "0") + "," + rootID + "," + categoryID + ",'" + categoryName.Replace("'", "''") + "','" + regURL.Replace("'", "''") + "','" +
                    authorEmail.Replace("'", "''") + "'," + isCreate + ")";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

                SoftCategoryDB softCategory = new SoftCategoryDB();
                // Rebuilds every category's SoftwareNum, among the other derived columns, so
                // counts include the new record.
                softCategory.ResetAllSoftCategories();

                return currentID;
            }
        }
        #endregion

        #region 更新软件信息
        /// <summary>
        /// 更新软件信息
        /// </summary>
        /// <param name="softID">软件ID</param>
        /// <param name="softName">软件名称</param>
        /// <param name="softVer">软件版本</param>
        /// <param name="content">软件简介</param>
        /// <param name="images">软件图片</param>
        /// <param name="softViewImg">软件缩略图</param>
        /// <param name="softFrom">软件来源</param>
        /// <param name="licenceType">软件授权</param>
        /// <param name="lang">软件语言</param>
        /// <param name="softType">软件类型</param>
        /// <param name="softSize">软件大小</param>
        /// <param name="system">操作系统</param>
        /// <param name="rank">软件等级</param>
        /// <param name="userName">上传用户</param>
        /// <param name="isCommend">是否推荐</param>
        /// <param name="isTop">是否置顶</param>
        /// <param name="categoryID">软件目录ID</param>
        /// <param name="categoryName">目录名</param>
        /// <param name="regURL">注册链接</param>
        /// <param name="authorEmail">作者邮箱</param>
        public int UpdateSoftInfo(int softID, string softName, string softVer, string content, string images, string softViewImg, string softFrom,
            string licenceType, string lang, string softType, int softSize, string system, int rank, string userName, bool isCommend, bool isTop, int categoryID, string categoryName, string regURL, string authorEmail)
        {
            // Updates descriptive fields, rank, two flags and the category. IsActive, hit
            // counters, dates, grade and comment count are left as they are. All strings except
            // licenceType must be non-null.
            string strSql = "UPDATE SoftDown_SoftInfo SET" +
                "\tSoftName = '" + softName.Replace("'", "''") + "',SoftVer = '" + softVer.Replace("'", "''") +
                "',Content = '" + content.Replace("'", "''") + "',Images = '" + images.Replace("'", "''") + "',SoftViewImg = '" + softViewImg.Replace("'", "''") +
                "',SoftFrom = '" + softFrom.Replace("'", "''") + "',LicenceType = '" + (licenceType == null ? null : licenceType.Replace("'", "''")) + "',Lang = '" + lang.Replace("'", "''") +
                "',SoftType = '" + softType.Replace("'", "''") + "',SoftSize = " + softSize +
                ",System = '" + system.Replace("'", "''") + "',Rank = " + rank + ",UserName = '" + userName.Replace("'", "''") +
                "',IsCommend = " + (isCommend ? "1" : "0") + ",IsTop = " + (isTop ? "1" : "0") + ",CategoryID = " + categoryID +
                ",CategoryName = '" + categoryName.Replace("'", "''") + "',RegURL = '" + regURL.Replace("'", "''") +
                "',AuthorEmail = '" + authorEmail.Replace("'", "''") +
                "' WHERE SoftID = " + softID;

            int result = 0;
            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            SoftCategoryDB softCategory = new SoftCategoryDB();
            // The category may have changed, so every category's counts are rebuilt; the value
            // returned is the update's row count.
            softCategory.ResetAllSoftCategories();

            return result;
        }
        #endregion

        #region 删除软件信息
        /// <summary>
        /// 删除软件信息
        /// </summary>
        /// <param name="softInfoID">软件ID</param>
        public int DeleteSoftInfo(int softInfoID)
        {
            // Link rows for the software are removed before the software row itself, in two
            // separate calls.
            string strSql = "DELETE FROM SoftDown_SoftLink WHERE SoftID = " + softInfoID;
            string strSql2 = "DELETE FROM SoftDown_SoftInfo WHERE SoftID = " + softInfoID;

            int result = 0;
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
                // Returns the number of software rows deleted, 0 when the ID does not exist, or -1
                // on any exception. No category reset runs here, so SoftwareNum keeps the old
                // count until another reset.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql2);
            }
            catch
            {
                result = -1;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// IndexTopList排行榜显示
        /// </summary>
        public SqlDataReader GetTopList(string cIDs, int topNum, string sort, string orderBy)
        {
            // A cIDs of "0" after trimming means no category filter. Otherwise the list is
            // reparsed by JoinIDs, so "3, 5" gives "where CategoryID in (3,5)".
            string strSql = "SELECT TOP " + topNum + " * FROM SoftDown_SoftInfo ";
            if (cIDs.Trim() == "0")
                strSql += "";
            else
                strSql += " where CategoryID in (" + JoinIDs(cIDs) + ") ";

            SqlDataReader sdr;
            // sort and orderBy are joined into one clause before the check, so "AllHits" and
            // "DESC" give " order by AllHits DESC". An empty sort fails the pattern and throws.
            strSql += CheckOrderBy(" order by " + sort + " " + orderBy + "");

            sdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return sdr;
        }

    }
}
