/*
 * Reads and writes the Score table of point cards through the MeltaRoDB helper, returning data
 * tables, data sets, readers, scalars or affected-row counts. Paged listing goes through the
 * listpagetext stored procedure, and the exports build data sets with Chinese column headers.
 * GetScoreNum looks up the value of an active, unexpired, unbound card, and UpdateScore(string,
 * ...) binds a card to a member; XpProc_Score_Recharge does a recharge in one procedure call. Most
 * SQL is built by concatenation: integers go in as digits, text has single quotes doubled, and ID
 * lists and sort text pass through SafeIdList and SafeSort first. Writes turn any exception into
 * -1.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 积分接口
    /// </summary>
    public class ScoreDB
    {
        /// <summary>
        /// 改变状态
        /// </summary>
        public int ChangeStatus(string scoreIDs, int status)
        {
            // status is an int, so it goes in as digits. A list that SafeIdList rejects comes back
            // as "0", so the statement then matches only ScoreID 0.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Score set Status = " + status + " where ScoreID in (" + SafeIdList(scoreIDs) + ")", null);
        }

        /// <summary>
        /// 检查积分卡可用量
        /// </summary>
        public int CheckAvailable(ulong startNum, ulong endNum)
        {
            // Counts existing cards whose ScoreNo lies in the inclusive range. For example, 1000
            // to 1009 spans ten numbers and returns how many of those ten already exist.
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(ScoreID) from Score where ScoreNo between " + startNum + " and " + endNum, null);
        }

        /// <summary>
        /// 得到分值列表
        /// </summary>
        /// <param name="active">状态</param>
        /// <param name="sort">排序</param>
        public DataTable GetList(int active, int status, string sort, int CurPage, int PageSize, ref int totalCount)
        {
            // Sort text that SafeSort rejects becomes empty, which leaves the order clause as a
            // single space below.
            sort = SafeSort(sort);
            string strtmp = "";
            string strorder = sort != "" ? " order by " + sort + "" : " ";
            strtmp = " 1 = 1 ";
            if (active != -1)
            {
                // active -1 skips this filter, 1 keeps cards held by a member (MemberID <> 0), and
                // any other value keeps unbound ones (MemberID = 0). For example, active 1 and
                // status 2 give " 1 = 1  And MemberID <>0 And Status = 2".
                strtmp += " And MemberID " + (active == 1 ? "<>" : "=") + "0";
            }
            strtmp += " And Status = " + status;

            // Values are assigned by index below, and index 8 (@rows) is the output read after the
            // call, so positions must match these declarations.
            SqlParameter[] parms ={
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
            parms[0].Value = PageSize;
            parms[1].Value = CurPage;
            parms[2].Value = "Score";
            parms[3].Value = "ScoreID";
            // The WHERE text is sent in @total and the column list in @kid; the column list
            // includes a subquery that supplies MemberName from Member.
            parms[4].Value = strtmp;
            parms[5].Value = strorder;
            parms[6].Value = "ScoreID,ScoreName,ScoreNo,ScorePass,ScoreNum,CreateDate,UsedTime,ExpireDate,Status,(select [Name] from Member where Member.MemberID=Score.MemberID) as MemberName,MemberID";
            parms[7].Value = "*";
            parms[8].Direction = ParameterDirection.Output;
            DataTable dr = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);
            //获取输出参数的值
            totalCount = Convert.ToInt32(parms[8].Value);
            return dr;
        }

        /// <summary>
        /// 得到导出数据集
        /// </summary>
        /// <param name="sids">积分ID列表</param>
        public DataSet GetExportScores(string sids)
        {
            // A rejected ID list becomes "0". Cards with MemberID 0 show '--' as their member, and
            // an empty usedtime shows '--'.
            string strSql = "select ScoreName as 名称,ScoreNo as 卡号,ScorePass as 密码,ScoreNum as 面值,(case when Score.MemberID = 0 then '--' else (select [Name] from Member where Member.MemberID=Score.MemberID) end) as 使用此卡会员,(case when usedtime = '' then '--' else usedtime end) As 使用时间 from Score where ScoreID in (" + SafeIdList(sids) + ")";
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 到导出数据集
        /// </summary>
        /// <param name="active">状态</param>
        /// <param name="sort">排序</param>
        public DataSet GetExportScores(int active, int status, string sort)
        {
            string strtmp = "";
            string strorder = sort != "" ? " order by " + sort + "" : " ";
            strtmp = " 1 = 1 ";
            // Same mapping as GetList: -1 applies no member filter, 1 keeps bound cards, and any
            // other value keeps unbound cards.
            if (active != -1)
            {
                strtmp += " and MemberID " + (active == 1 ? "<>" : "=") + "0";
            }
            strtmp += " And Status = " + status;
            // Returns every matching card without paging, with the same columns and headers as the
            // ID-list overload.
            string strSql = "Select ScoreName as 名称,ScoreNo as 卡号,ScorePass as 密码,ScoreNum as 面值,(case when Score.MemberID = 0 then '--' else (select [Name] from Member where Member.MemberID=Score.MemberID) end) as 使用此卡会员,(case when usedtime = '' then '--' else usedtime end) As 使用时间 from Score where " + strtmp;
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
        /// <summary>
        /// 检查是否存在卡号
        /// </summary>
        public bool isExistScoreNo(string scoreNo)
        {
            // Parameterized, with a null number sent as an empty string. Returns true whenever the
            // query yields any non-null value.
            SqlParameter[] parms = { new SqlParameter("@scoreNo", scoreNo ?? "") };
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select ScoreNo from Score where ScoreNo = @scoreNo", parms) != null;
        }

        /// <summary>
        /// 匹配积分卡
        /// </summary>
        /// <param name="scoreNo">卡号</param>
        /// <param name="scorePW">密码</param>
        /// <returns>返回-1:不存在，0：已使用，大于0:充值金额</returns>
        public int GetScoreNum(string scoreNo, string scorePW)
        {
            // A row matches only when the number and password agree, Status is 1, ExpireDate is
            // still ahead of the server clock, and MemberID is 0.
            string strSql = "select ScoreNum from score where ScoreNo = @scoreNo and ScorePass = @scorePass and Status = 1 and ExpireDate > getdate() and memberid = 0";
            SqlParameter[] parms = {
                                new SqlParameter("@scoreNo", (object)scoreNo ?? DBNull.Value),
                                new SqlParameter("@scorePass", scorePW ?? "")
                                  };
            object scoreNum = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            // Any null result maps to -1; otherwise the scalar's text is parsed, so a stored
            // ScoreNum of 50 returns 50.
            if (scoreNum != null)
            {
                return int.Parse(scoreNum.ToString());
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 充值完更新积分字段
        /// </summary>
        /// <param name="scoreNo">卡号</param>
        /// <param name="scorePass">积分卡密码</param>
        /// <param name="usedTime">充值时间</param>
        /// <param name="memberId">会员编号</param>
        /// <returns>成功返回 更新行数 ，否则返回 -1</returns>
        public int UpdateScore(string scoreNo, string scorePass, string usedTime, int memberId)
        {
            int result = 0;
            string strSql;

            // The card is matched by number and password only, with memberId inserted as digits
            // and usedTime with its quotes doubled. usedTime is read before the try, so a null
            // throws instead of giving -1.
            strSql = "UPDATE Score Set MemberID = " + memberId + ",UsedTime = '" + usedTime.Replace("'", "''") + "' Where ScoreNo = @scoreNo And ScorePass = @scorePass";
            SqlParameter[] parms = {
                                new SqlParameter("@scoreNo", (object)scoreNo ?? DBNull.Value),
                                new SqlParameter("@scorePass", scorePass ?? "")
                                  };
            // Any database exception becomes -1, while 0 means no card matched that number and
            // password.
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
            }
            catch
            {
                result = -1;
            }
            return result;
        }


        /// <summary>
        /// 得到积分列表
        /// </summary>
        /// <returns>积分列表</returns>
        public SqlDataReader GetScores()
        {
            // The open reader is handed back, so closing it is the caller's job.
            string strSql = "SELECT * FROM Score ORDER BY ScoreID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }


        /// <summary>
        /// 得到积分详细信息
        /// </summary>
        /// <param name="scoreID">分值ID</param>
        /// <returns>积分详细信息</returns>
        public ScoreDetails GetScoreDetails(int scoreID)
        {
            // The fields below are read by position, so this column list and those ordinals must
            // stay in step.
            string strSql = "SELECT ScoreID,ScoreName,ScoreNo,ScorePass,ScoreNum,MemberID,CreateDate,UsedTime,ExpireDate,Status FROM Score WHERE ScoreID = " + scoreID + "";

            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            ScoreDetails detailScore = new ScoreDetails();
            // With no row, a default ScoreDetails is returned: ScoreID 0 and null strings.
            if (reader.HasRows)
            {
                reader.Read();
                // ScoreID comes from the argument, not from column 0. A NULL in any other column
                // makes its typed getter throw.
                detailScore.ScoreID = scoreID;
                detailScore.ScoreName = reader.GetString(1);
                // ScoreNo is read as decimal, matching ScoreDetails.ScoreNo and the decimal card
                // number taken by AddScore.
                detailScore.ScoreNo = reader.GetDecimal(2);
                detailScore.ScorePass = reader.GetString(3);
                detailScore.ScoreNum = reader.GetInt32(4);
                detailScore.MemberID = reader.GetInt32(5);
                detailScore.CreateDate = reader.GetDateTime(6);
                detailScore.UsedTime = reader.GetString(7);
                detailScore.ExpireDate = reader.GetDateTime(8);
                detailScore.Status = reader.GetInt32(9);
            }
            reader.Close();
            return detailScore;
        }


        /// <summary>
        /// 添加积分
        /// </summary>
        /// <param name="scoreName">积分名称</param>
        /// <param name="scoreNo">积分卡号</param>
        /// <param name="scorePass">积分卡密码</param>
        /// <param name="scoreNum">积分值</param>
        /// <param name="memberID">会员编号</param>
        /// <param name="createDate">生成日期</param>
        /// <param name="usedTime">使用日期</param>
        /// <param name="expireDate">失效日期</param>
        /// <param name="status">状态</param>
        /// <returns>成功返回 添加行数 ，否则返回 -1</returns>
        public int AddScore(string scoreName, decimal scoreNo, string scorePass, int scoreNum, int memberID, DateTime createDate, string usedTime, DateTime expireDate, int status)
        {
            // The next ID is the current maximum plus one. On an empty table the maximum is NULL,
            // its text is blank, and numbering starts at 1; a highest ScoreID of 41 gives 42. This
            // query sits outside the try, so its failures propagate.
            string max = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(ScoreID) + 1 FROM Score", null).ToString();
            int scoreID = int.Parse(max == "" ? "1" : max.ToString());

            // Dates use the "s" pattern yyyy-MM-ddTHH:mm:ss, which does not vary with culture.
            // Numeric arguments go in as their ToString text, and text fields have quotes doubled;
            // a null text argument throws here, before the try.
            string strSql = "INSERT INTO Score (ScoreID,ScoreName,ScoreNo,ScorePass,ScoreNum,MemberID,CreateDate,UsedTime,ExpireDate,Status) VALUES (" + scoreID + ",'" + scoreName.Replace("'", "''") + "'," + scoreNo + ",'" + scorePass.Replace("'", "''") + "'," + scoreNum + "," + memberID + ",'" + createDate.ToString("s") + "','" + usedTime.Replace("'", "''") + "','" + expireDate.ToString("s") + "'," + status + ")";
            int result = 0;
            try
            {
                // Any exception from the insert becomes -1; on success the affected-row count is
                // returned.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 更新积分
        /// </summary>
        /// <param name="scoreID">积分ID</param>
        /// <param name="scoreName">积分名称</param>
        /// <param name="scoreNo">积分卡号</param>
        /// <param name="scorePass">积分卡密码</param>
        /// <param name="scoreNum">积分值</param>
        /// <param name="memberID">会员编号</param>
        /// <param name="createDate">生成日期</param>
        /// <param name="usedTime">使用日期</param>
        /// <param name="expireDate">失效日期</param>
        /// <param name="status">状态</param>
        /// <returns>成功返回 更新行数 ，否则返回 -1</returns>
        public int UpdateScore(int scoreID, string scoreName, decimal scoreNo, string scorePass, int scoreNum, int memberID,
                                DateTime createDate, string usedTime, DateTime expireDate, int status)
        {
            int result = 0;
            string strSql;

            // Every column of the row with this ScoreID is overwritten, with values formatted as
            // in AddScore. All string arguments must be non-null because Replace runs before the
            // try.
            strSql = "UPDATE Score Set ScoreName = '" + scoreName.Replace("'", "''") + "',ScoreNo = " + scoreNo + "" +
                    ",ScorePass = '" + scorePass.Replace("'", "''") + "',ScoreNum = " + scoreNum + ",MemberID = " + memberID +
                    ",CreateDate = '" + createDate.ToString("s") + "',UsedTime = '" + usedTime.Replace("'", "''") + "',ExpireDate = '" + expireDate.ToString("s") + "',Status = " + status +
                    " Where ScoreID = " + scoreID;
            try
            {
                // 0 means no row has that ScoreID, and -1 means an exception occurred.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }


        /// <summary>
        /// 删除积分
        /// </summary>
        /// <param name="scoreID">积分ID</param>
        /// <returns>成功返回 删除行数 ，否则返回 -1</returns>
        public int DeleteScore(int scoreID)
        {
            int result = 0;
            string strSql = "DELETE FROM Score Where ScoreID = " + scoreID;
            try
            {
                // 0 means no row had that ScoreID, and -1 means an exception occurred.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 积分充值
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="memberName">会员名称</param>
        /// <param name="scoreNo">卡号</param>
        /// <param name="scorePass">密码</param>
        public static void ScoreRecharge(int memberID, string memberName, decimal scoreNo, string scorePass, string ip, string mobile, ref int errorFlag, ref string errorMsg)
        {
            // Positions 0 and 1 are the output slots read after the call, so reordering this array
            // would break the reads below.
            SqlParameter[] parameters = new[]{
				MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
				MeltaRoDB.AddInParam("@memberName", SqlDbType.VarChar, 200, memberName),
                MeltaRoDB.AddInParam("@scoreNo", SqlDbType.Decimal, 18, 0, scoreNo),
				MeltaRoDB.AddInParam("@scorePass", SqlDbType.VarChar, 80, scorePass),
                MeltaRoDB.AddInParam("@ip", SqlDbType.VarChar, 50, ip),
                MeltaRoDB.AddInParam("@mobile",SqlDbType.VarChar, 20, mobile),
			};
            // The procedure carries out the whole recharge. This method only passes the inputs and
            // copies the flag and message back through the ref arguments.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Score_Recharge", parameters);
            errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "充值失败");
        }

        /// <summary>
        /// 只允许由数字和逗号组成的ID列表
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // Null or empty is returned unchanged. Any character other than a digit, comma or
            // space replaces the whole list with "0": "3, 7,12" passes as is, while "3;7" becomes
            // "0".
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            foreach (char c in ids)
            {
                if ((c < '0' || c > '9') && c != ',' && c != ' ')
                {
                    return "0";
                }
            }
            return ids;
        }

        /// <summary>
        /// 只允许字段名形式的排序表达式
        /// </summary>
        private static string SafeSort(string sort)
        {
            if (string.IsNullOrEmpty(sort))
            {
                return sort;
            }
            foreach (char c in sort)
            {
                // char.IsLetterOrDigit accepts any Unicode letter or digit. Together with
                // underscore, comma, space, dot and brackets, this admits text such as "[ScoreNo]
                // desc, CreateDate", and any other character empties the whole sort.
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == ',' || c == ' ' || c == '.' || c == '[' || c == ']'))
                {
                    return "";
                }
            }
            return sort;
        }
    }
}
