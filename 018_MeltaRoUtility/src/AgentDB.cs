/*
 * Reads and writes agent records for a membership system on SQL Server through the MeltaRoDB
 * helper, which every method calls either with its shared connection string or through its
 * stored-procedure overloads. The instance methods build ad-hoc SQL against the Agent, AgentLevel
 * and Member tables. In that SQL a member belongs under an agent when the member's Code equals
 * that agent's MemberName. Most of these methods catch exceptions and return sentinel values such
 * as -1, "0", "" or false. The static methods in the backup region call stored procedures instead:
 * output parameters go first in each parameter array and are read back by index after execution.
 * No state is shared between calls, but a reader returned open must be closed by its caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Agent 的摘要说明。
    /// </summary>
    public class AgentDB
    {
        /// <summary>
        /// Returns true when at least one agent row belongs to a member whose Code equals the
        /// MemberName of agent agentID. Sub-agent rows are not filtered by Status here, so inactive
        /// ones count too.
        /// </summary>
        public bool IsExistSubordinate(int agentID)
        {
            // Stays 0 when the query or the parse fails, so any error reads as "no subordinates".
            int opcity = 0;

            string strOpcity = "select count(agentid) from agent where memberid in (select memberid from member where code = (select membername from agent where agentid = " + agentID + "))";
            try
            {
                // The count scalar goes through ToString and int.Parse. For example, a count of 3
                // sets opcity to 3 and the method returns true.
                opcity = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strOpcity).ToString());
            }
            catch
            {
            }

            return opcity > 0 ? true : false;
        }

        /// <summary>
        /// 得到当前会员的代理等级
        /// </summary>
        /// <param name="membername"></param>
        /// <returns></returns>
        public int GetAgentLevelID(string membername)
        {
            // Only agents with Status above 0 are matched, and single quotes in the name are
            // doubled inside the literal.
            string strSQL = "SELECT AgentLevelID FROM Agent WHERE MemberName = '" + membername.Replace("'", "''") + "' And Status > 0";
            try
            {
                // The scalar is unboxed straight to int. Any exception here, such as from a
                // missing row or a non-int value, returns -1 instead.
                return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 给当前的会员会员提升或降低代理等级
        /// </summary>
        /// <param name="membername"></param>
        /// <param name="agentlevelid"></param>
        /// <returns></returns>
        public int UpdateAgentLevelID(string membername, int agentlevelid)
        {
            string strSQL;
            // The level ID is written into the SQL text, while the member name goes in as a
            // parameter. A null name is sent as an empty string.
            strSQL = "Update Agent Set AgentLevelID = " + agentlevelid + " where MemberName = @MemberName";
            try
            {
                // Passes on whatever MeltaRoDB.ExecuteNonQuery returns, or -1 when the statement
                // throws.
                return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, new SqlParameter[] { new SqlParameter("@MemberName", membername ?? "") });
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 修改所处代理商的累积金额
        /// </summary>
        /// <param name="membername"></param>
        /// <param name="totalmoney"></param>
        /// <returns></returns>
        public int UpdateAgentTotalMoney(string membername, decimal totalmoney)
        {
            string strSQL;
            // Overwrites TotalMoney with the given amount rather than adding to it. The decimal
            // enters the SQL text through its default string conversion.
            strSQL = "Update Agent Set TotalMoney = " + totalmoney + " where MemberName = @MemberName";
            try
            {
                // -1 means the statement threw; any other value is the ExecuteNonQuery result
                // passed through.
                return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, new SqlParameter[] { new SqlParameter("@MemberName", membername ?? "") });
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 得到代理商表中的所有代理商数据
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetAgents()
        {
            // Joins each active agent to its level name. Agents whose AgentLevelID has no
            // AgentLevel row are dropped by the inner join, and rows come out grouped by level in
            // ascending order.
            string strSQL = "SELECT Agent.*,AgentLevel.AgentLevelName FROM Agent,AgentLevel WHERE Agent.AgentLevelID = AgentLevel.AgentLevelID And Status = 1 ORDER BY Agent.AgentLevelID";
            // The reader is returned still open, so the caller must read it and close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
        }

        /// <summary>
        /// 根据代理标识获得代理商表的代理商数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetAgents(int agentIdentify)
        {
            // Selects active agents whose level carries the given AgentIdentify value. Through the
            // In subquery, one identify value can span several levels.
            string strSQL = "SELECT * FROM Agent WHERE AgentLevelID In (Select AgentLevelID From AgentLevel Where AgentIdentify = " + agentIdentify + ") And Status = 1 ORDER BY AgentID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
        }

        /// <summary>
        /// 根据代理等级ID获得代理商表的代理商数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetAgentsByAgentLevelID(int agentLevelID)
        {
            // Matches exactly one level, unlike the AgentIdentify overload of GetAgents, which can
            // cover several levels.
            string strSQL = "SELECT * FROM Agent WHERE AgentLevelID =" + agentLevelID + " And Status = 1 ORDER BY AgentID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
        }

        /// <summary>
        /// 根据代理ID得到代理商数据
        /// </summary>
        /// <param name="agentID"></param>
        /// <returns></returns>
        public AgentDetails GetAgentDetails(int agentID)
        {
            // The column order here fixes the ordinals read below: AgentID is 0, AgentLevelID is
            // 1, and so on up to TotalMoney at 7.
            string strSQL = "SELECT AgentID,AgentLevelID,MemberID,MemberName,Remark,Status,Url,TotalMoney FROM Agent WHERE	AgentID = " + agentID;

            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);

            AgentDetails agentD = new AgentDetails();

            // With no matching row, the method still returns a new AgentDetails with default field
            // values and never null. To detect absence, check AgentID, which is set only when a
            // row was read.
            if (dr.HasRows)
            {
                dr.Read();
                // AgentID comes from the argument rather than ordinal 0, which holds the same
                // value because of the WHERE clause.
                agentD.AgentID = agentID;
                agentD.AgentLevelID = dr.GetInt32(1);
                agentD.MemberID = dr.GetInt32(2);
                agentD.MemberName = dr.GetString(3);
                agentD.Remark = dr.GetString(4);
                agentD.Status = dr.GetInt32(5);
                agentD.Url = dr.GetString(6);
                agentD.TotalMoney = dr.GetDecimal(7);
            }
            // Closes the reader on both paths, once the single row has been copied out.
            dr.Close();

            return agentD;
        }

        /// <summary>
        /// 增加代理商数据
        /// </summary>
        /// <param name="agentLevelID"></param>
        /// <param name="memberID"></param>
        /// <param name="memberName"></param>
        /// <param name="remark"></param>
        /// <param name="status"></param>
        /// <returns>代理Id</returns>
        public int AddAgent(int agentLevelID, int memberID, string memberName, string remark, int status, string url, decimal totalMoney)
        {
            //获取SQL的表名记录编码
            string strSQL = "SELECT Max(AgentID) + 1 FROM Agent";
            // Max(AgentID) + 1 already adds one in SQL, so a current maximum of 41 returns 42.
            // This call sits outside the try, so a failure here throws to the caller instead of
            // giving -1.
            string maxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL).ToString();
            // An empty string form of the scalar starts numbering at 1. Any other value is parsed
            // as the new AgentID.
            int iMaxID = int.Parse(maxID == "" ? "1" : maxID.ToString());

            //插入数据的记录编码
            strSQL = "INSERT INTO Agent (AgentID,AgentLevelID,MemberID,MemberName,Remark,Status,Url,TotalMoney) VALUES (" + iMaxID + "," + agentLevelID + "," + memberID + ",'" +
                                         memberName.Replace("'", "''") + "','" + remark.Replace("'", "''") + "'," + status + ",'" + url.Replace("'", "''") + "'," + totalMoney + ")";
            // The INSERT text above inlines every value and doubles single quotes in memberName,
            // remark and url. Replace runs before this try, so a null in any of those three throws
            // to the caller.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            }
            catch
            {
                // A failed insert reports -1 instead of the computed ID. A positive return
                // therefore means the row was written with that AgentID.
                iMaxID = -1;
            }

            return iMaxID;
        }

        /// <summary>
        /// 获得所有的代理商信息，1 按代理商名称模糊查询 2 按代理级别模糊查询 其他 按两者模糊查询
        /// </summary>
        /// <param name="type"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public DataTable GetAllAgent(string type, string keyword)
        {
            // Agents join Member on Agent.MemberName = Member.Name. subagentcount counts active
            // members whose Code equals this agent's MemberName and who also have an Agent row.
            // submembercount counts all active members with that Code, whether or not they are
            // agents.
            string strSQL = "Select Agent.*,AgentLevel.AgentLevelName,AgentLevel.AgentIdentify,Member.AddressIDs,Member.Code,Member.Spending,Member.Address,Member.Mobile,Member.Email,Member.QQ,Member.MSN,Member.AddDate,(select count(member.MemberID) From Member,Agent agt Where code = Agent.MemberName AND Member.MemberID = agt.MemberID And Member.Status = 1) As subagentcount,(select count(member.MemberID) From Member Where code = Agent.MemberName And Member.Status = 1) As submembercount,ToTalMoney From Agent,AgentLevel,Member Where Agent.MemberName = Member.Name And Agent.AgentLevelID = AgentLevel.AgentLevelID";
            // The keyword is always sent as @Keyword, with null mapped to an empty string, even
            // when no filter below uses it.
            SqlParameter[] paras = { new SqlParameter("@Keyword", keyword ?? "") };

            // Only an exactly empty keyword skips filtering. A null keyword passes this test and
            // is sent as an empty string, giving LIKE '%%', which matches every non-null value.
            if (keyword != "")
            {
                // type "1" filters by agent member name, "2" by level name, and any other value by
                // either column. For example, type "3" with keyword "li" keeps rows where either
                // column contains "li".
                if (type == "1")
                    strSQL += " And Agent.MemberName like '%' + @Keyword + '%'";
                else if (type == "2")
                    strSQL += " And AgentLevel.AgentLevelName like '%' + @Keyword + '%'";
                else
                    strSQL += " And (Agent.MemberName like '%' + @Keyword + '%' or AgentLevel.AgentLevelName like '%' + @Keyword + '%')";
            }

            // Appended last so it follows any filter clause: levels in ascending order, and within
            // a level the highest AgentID first.
            strSQL += " Order By AgentLevel.AgentLevelID Asc, AgentID Desc";

            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, paras);
            // Only the first result table is returned, which is the one table this query produces.
            return ds.Tables[0];
        }

        /// <summary>
        /// 获得所有的一级代理
        /// </summary>
        /// <param name="agentID"></param>
        /// <returns></returns>
        public DataTable GetTopAgent(int agentID)
        {
            // Filters on an AgentIdentify column of Agent itself, not on the AgentLevel join used
            // elsewhere, and leaves out the row for agentID. For example, passing 7 lists every
            // other active agent with AgentIdentify 1.
            string strSQL = "Select AgentID,MemberName From Agent Where AgentIdentify = 1 And Status = 1 And AgentID <> " + agentID + " Order By AgentID";
            DataTable t = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            return t;
        }

        /// <summary>
        /// 获得所有的一级代理详细信息
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public DataTable GetAllTopAgent(string keyword)
        {
            // Top-level agents here are those whose AgentLevel row has AgentIdentify 1.
            // Agent.Status is not filtered, so inactive agents are included.
            string strSQL = "Select Agent.*,AgentLevel.AgentLevelName,AgentLevel.AgentIdentify,Member.AddressIDs,Member.Address,Member.Mobile,Member.Email,Member.Email,Member.QQ,Member.MSN From Agent,AgentLevel,Member Where Agent.MemberName = Member.Name And Agent.AgentLevelID = AgentLevel.AgentLevelID And AgentLevel.AgentIdentify = 1";
            SqlParameter[] paras = { new SqlParameter("@Keyword", keyword ?? "") };

            // Follows the same empty-versus-null rule as GetAllAgent: only "" skips the filter.
            // The filter matches Member.Name, not Agent.MemberName.
            if (keyword != "")
            {
                strSQL += " And Member.Name like '%' + @Keyword + '%'";
            }

            strSQL += " Order By AgentID";

            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, paras);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获得代理标识
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public int GetAgentIdentify(string memberName)
        {
            try
            {
                // Reaches the member's AgentIdentify through the agent's level row.
                string strSQL = "Select AgentLevel.AgentIdentify As AgentIdentify From Agent,AgentLevel Where MemberName = @MemberName And AgentLevel.AgentLevelID = Agent.AgentLevelID";
                // A null or empty scalar, an unparsable value or a failed query all end in the
                // catch and return -1.
                return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, new SqlParameter[] { new SqlParameter("@MemberName", memberName ?? "") }).ToString());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 判断代理商是否已添加
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public int GetMemberCountByName(string memberName)
        {
            // Counts every agent row for the name regardless of Status, so a disabled agent still
            // counts as already added. Query errors are not caught here.
            string strSQL = "Select Count(AgentID) From Agent Where MemberName = @MemberName";
            return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, new SqlParameter[] { new SqlParameter("@MemberName", memberName ?? "") }).ToString());
        }

        /// <summary>
        /// 根据代理会员的Id得到父级会员编号
        /// </summary>
        /// <param name="memberID"></param>
        /// <returns></returns>
        public string GetAgentNoByMemberID(int memberID)
        {
            string memberIDStr = "";
            // Returns the MemberName stored on the agent row whose MemberID matches, not a field
            // of the Member table.
            string strSQL = "Select MemberName From Agent Where MemberID = " + memberID;
            // The same query runs twice: once to test for null and once to read the value. When
            // the first call yields null, the method returns an empty string.
            if (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL) != null)
            {
                memberIDStr = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSQL).ToString();
            }
            return memberIDStr;
        }

        /// <summary>
        /// 修改代理商状态
        /// </summary>
        /// <param name="agentID"></param>
        /// <param name="agentStatus"></param>
        public void ChangeAgentStatus(int agentID, int agentStatus)
        {
            string strSQL;
            // Both IDs are integers written into the SQL text. Nothing is returned, exceptions
            // reach the caller, and an unknown agentID simply changes no row.
            strSQL = "UPDATE Agent SET Status = " + agentStatus + " WHERE AgentID = " + agentID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
        }

        /// <summary>
        /// 根据会员名得到下级代理
        /// </summary>
        /// <param name="memberName"></param>
        /// <param name="type">1 按代理商名称模糊查询 2 按代理级别模糊查询 其他 按两者模糊查询</param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public DataTable GetSubAgentTable(string type, string memberName, string keyword)
        {
            // Sub-agents of memberName are active agents whose own active Member row has Code
            // equal to memberName, so this lists one level of the tree below that agent. The two
            // count columns are computed per returned agent, as in GetAllAgent.
            string strSQL = "SELECT Agent.AgentID,Agent.AgentLevelID,Agent.MemberID,Agent.MemberName,Agent.Remark,Member.Code,Member.Spending,Member.Address,Member.Mobile,Member.Email,Member.QQ,Member.MSN,Member.AddDate,AgentLevel.AgentLevelName,AgentLevel.AgentIdentify,(select count(member.MemberID) From Member,Agent agt Where code = Agent.MemberName AND Member.MemberID = agt.MemberID And Member.Status = 1) As subagentcount,(select count(member.MemberID) From Member Where code = Agent.MemberName And Member.Status = 1) As submembercount,ToTalMoney FROM Agent,Member,AgentLevel Where Agent.AgentLevelID = AgentLevel.AgentLevelID And Agent.MemberID = Member.MemberID And Member.Code = @MemberName And Agent.Status = 1 And Member.Status = 1 ";
            // This empty DataSet is replaced by the ExecuteDataset result below.
            DataSet ds = new DataSet();
            SqlParameter[] paras = { new SqlParameter("@MemberName", memberName ?? ""), new SqlParameter("@Keyword", keyword ?? "") };

            // The filter follows the same type and keyword rules as GetAllAgent, including a null
            // keyword becoming a match-all LIKE.
            if (keyword != "")
            {
                if (type == "1")
                    strSQL += " And Agent.MemberName like '%' + @Keyword + '%'";
                else if (type == "2")
                    strSQL += " And AgentLevel.AgentLevelName like '%' + @Keyword + '%'";
                else
                    strSQL += " And (Agent.MemberName like '%' + @Keyword + '%' or AgentLevel.AgentLevelName like '%' + @Keyword + '%')";
            }

            strSQL += " ORDER BY AgentID DESC";
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, paras);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据会员名得到下级代理
        /// </summary>
        /// <param name="memberName"></param>
        /// <returns></returns>
        public DataTable GetSubAgentTable(string memberName, string keyword)
        {
            // Returns a narrower projection than the three-argument overload, without the count
            // columns. Here the keyword only filters by agent member name.
            string strSQL = "SELECT Agent.AgentID,Agent.AgentLevelID,Agent.MemberID,Agent.MemberName,Agent.Remark,Member.Address,Member.Mobile,Member.Email,Member.QQ,Member.MSN,AgentLevel.AgentLevelName,AgentLevel.AgentIdentify FROM Agent,Member,AgentLevel Where Agent.AgentLevelID = AgentLevel.AgentLevelID And Agent.MemberID = Member.MemberID And Member.Code = @MemberName And Agent.Status = 1 And Member.Status = 1 ";
            DataSet ds = new DataSet();
            SqlParameter[] paras = { new SqlParameter("@MemberName", memberName ?? ""), new SqlParameter("@Keyword", keyword ?? "") };

            if (keyword != "")
            {
                strSQL += " And Agent.MemberName like '%' + @Keyword + '%'";
            }

            strSQL += " ORDER BY AgentID DESC";
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSQL, paras);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获得下级代理总数
        /// </summary>
        /// <param name="agentID"></param>
        /// <returns></returns>
        public string GetTotalSubAgent(string agentID)
        {
            // Holds the result despite its name. It stays "0" when the query throws, so failures
            // read as zero sub-agents.
            string strSQL = "0";
            // Counts active agents whose member Code equals the MemberName of the agent with this
            // ID. The ID string is sent as a parameter, so a non-numeric value makes SQL Server
            // fail the comparison and the method returns "0".
            string strOpcity = "select count(agentid) from agent where memberid in (select memberid from member where code = (select membername from agent where agentid = @AgentID)) And Status = 1";
            try
            {
                // The count comes back as its string form, for example "5", and is returned
                // without parsing.
                strSQL = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strOpcity, new SqlParameter[] { new SqlParameter("@AgentID", agentID ?? "") }).ToString();
            }
            catch
            {
            }

            return strSQL;
        }

        /// <summary>
        /// 获取代理商表里的具体值
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public string GetAgentValues(int memberID, string args)
        {
            string s = "";
            // args becomes the select list verbatim, so it must be a valid expression over Agent
            // columns. For example, "Url" returns that member's agent Url as a string.
            string strSql = "Select " + args + " From Agent Where MemberID = " + memberID;

            // Runs the query twice, first to test for null. When that test sees null, the result
            // stays an empty string; a DBNull column value also becomes "" through its ToString.
            if (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql) != null)
            {
                s = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
            }
            return s;
        }

        /// <summary>
        /// 获取代理商业绩
        /// </summary>
        /// <param name="agentid"></param>
        /// <param name="agentidentify"></param>
        /// <param name="type"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public string GetAgentResults(string agentid, string agentidentify, string type, string sort)
        {
            //根据标识取出代理商总业绩
            string strSql = "select isnull(sum(" + (type == "1" ? "score" : "productprice") + "),0) as total from AgencyIDFinance_" + agentidentify + " where agentid = @AgentID " + sort;
            // The finance table is chosen by appending agentidentify to its name, and type "1"
            // sums score while any other value sums productprice. For example, "2" and "1" give
            // select isnull(sum(score),0) as total from AgencyIDFinance_2 where agentid =
            // @AgentID, followed verbatim by sort. sort must therefore continue that WHERE clause
            // as valid SQL. isnull turns an empty sum into 0.
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@AgentID", agentid ?? "") }).ToString();
        }

        #region backup sp

        #region 新增代理商 +static AddAgent(AgentDetail agentDetail, ref int errorFlag, ref string errorMsg)
        /// <summary>
        /// 新增代理商
        /// </summary>
        /// <param name="agentDetail"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void AddAgent(AgentDetail agentDetail, ref int errorFlag, ref string errorMsg)
        {
            // The output parameters must stay at indexes 0 and 1, because errorFlag and errorMsg
            // are read back from paras by position after the call. The remaining entries carry the
            // AgentDetail fields to XpProc_Agent_Add.
            SqlParameter[] paras = { MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddInParam("@LevelID", SqlDbType.Int, 4, agentDetail.LevelID),
                                       MeltaRoDB.AddInParam("@MemberID", SqlDbType.Int, 4, agentDetail.MemberID),
                                       MeltaRoDB.AddInParam("@AgentName", SqlDbType.VarChar, 20,agentDetail.AgentName),
                                       MeltaRoDB.AddInParam("@AgentPhone", SqlDbType.VarChar, 20, agentDetail.AgentPhone),
                                       MeltaRoDB.AddInParam("@AgentMobile", SqlDbType.VarChar, 20, agentDetail.AgentMobile),
                                       MeltaRoDB.AddInParam("@AgentEmail", SqlDbType.VarChar, 20, agentDetail.AgentEmail),
                                       MeltaRoDB.AddInParam("@AgentAddress", SqlDbType.VarChar, 100, agentDetail.AgentAddress),
                                       MeltaRoDB.AddInParam("@AgentQQ", SqlDbType.VarChar, 20, agentDetail.AgentQQ),
                                       MeltaRoDB.AddInParam("@AgentMsn", SqlDbType.VarChar, 20, agentDetail.AgentMsn),
                                       MeltaRoDB.AddInParam("@IDCartNo", SqlDbType.VarChar, 50, agentDetail.IDCartNo),
                                       MeltaRoDB.AddInParam("@CompanyName", SqlDbType.VarChar, 100, agentDetail.CompanyName),
                                       MeltaRoDB.AddInParam("@Postalcode", SqlDbType.VarChar, 50, agentDetail.Postalcode),
                                       MeltaRoDB.AddInParam("@SiteName", SqlDbType.VarChar, 20, agentDetail.SiteName),
                                       MeltaRoDB.AddInParam("@SiteUrl", SqlDbType.VarChar, 50, agentDetail.SiteUrl),
                                       MeltaRoDB.AddInParam("@SiteType", SqlDbType.VarChar, 20, agentDetail.SiteType),
                                       MeltaRoDB.AddInParam("@SiteAbstruct", SqlDbType.VarChar, 100, agentDetail.SiteAbstruct),
                                       MeltaRoDB.AddInParam("@BankName", SqlDbType.VarChar, 100, agentDetail.BankName),
                                       MeltaRoDB.AddInParam("@AccountName", SqlDbType.VarChar, 100, agentDetail.AccountName),
                                       MeltaRoDB.AddInParam("@BankAccount", SqlDbType.VarChar, 50, agentDetail.BankAccount),
                                       MeltaRoDB.AddInParam("@JumpUrl", SqlDbType.VarChar, 200, agentDetail.JumpUrl),
                                       MeltaRoDB.AddInParam("@AddUser", SqlDbType.Int, 4, agentDetail.AddUser),
                                       MeltaRoDB.AddInParam("@AddUserName", SqlDbType.VarChar, 20, agentDetail.AddUserName),
                                       MeltaRoDB.AddInParam("@Remark", SqlDbType.VarChar, 40, agentDetail.Remark),
                                       MeltaRoDB.AddInParam("@Status", SqlDbType.Int, 4, agentDetail.Status),
                                       MeltaRoDB.AddInParam("@MemberName", SqlDbType.VarChar, 200, agentDetail.MemberName)
                                   };

            // Uses the MeltaRoDB overload without a connection string, unlike the instance
            // methods. Exceptions from the procedure are not caught.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Agent_Add", paras);
            // The values passed in by ref are always overwritten. 1 is the fallback handed to
            // Utils.Parse for the flag, and an empty string is the fallback for the message.
            errorFlag = Utils.Parse(paras[0].Value, 1);
            errorMsg = Utils.Parse(paras[1].Value, "");
        }
        #endregion

        #region 更新代理商 +static UpdateAgent(AgentDetail agentDetail, ref int errorFlag, ref string errorMsg)
        /// <summary>
        /// 更新代理商
        /// </summary>
        /// <param name="agentDetail"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void UpdateAgent(AgentDetail agentDetail, ref int errorFlag, ref string errorMsg)
        {
            // Same layout as AddAgent with outputs first, plus @AgentID to choose the row and
            // @UpdateUser/@UpdateUserName in place of the add fields. MemberName is not sent to
            // this procedure.
            SqlParameter[] paras = { MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddInParam("@AgentID", SqlDbType.Int, 4, agentDetail.AgentID),
                                       MeltaRoDB.AddInParam("@LevelID", SqlDbType.Int, 4, agentDetail.LevelID),
                                       MeltaRoDB.AddInParam("@MemberID", SqlDbType.Int, 4, agentDetail.MemberID),
                                       MeltaRoDB.AddInParam("@AgentName", SqlDbType.VarChar, 20,agentDetail.AgentName),
                                       MeltaRoDB.AddInParam("@AgentPhone", SqlDbType.VarChar, 20, agentDetail.AgentPhone),
                                       MeltaRoDB.AddInParam("@AgentMobile", SqlDbType.VarChar, 20, agentDetail.AgentMobile),
                                       MeltaRoDB.AddInParam("@AgentEmail", SqlDbType.VarChar, 20, agentDetail.AgentEmail),
                                       MeltaRoDB.AddInParam("@AgentAddress", SqlDbType.VarChar, 100, agentDetail.AgentAddress),
                                       MeltaRoDB.AddInParam("@AgentQQ", SqlDbType.VarChar, 20, agentDetail.AgentQQ),
                                       MeltaRoDB.AddInParam("@AgentMsn", SqlDbType.VarChar, 20, agentDetail.AgentMsn),
                                       MeltaRoDB.AddInParam("@IDCartNo", SqlDbType.VarChar, 50, agentDetail.IDCartNo),
                                       MeltaRoDB.AddInParam("@CompanyName", SqlDbType.VarChar, 100, agentDetail.CompanyName),
                                       MeltaRoDB.AddInParam("@Postalcode", SqlDbType.VarChar, 50, agentDetail.Postalcode),
                                       MeltaRoDB.AddInParam("@SiteName", SqlDbType.VarChar, 20, agentDetail.SiteName),
                                       MeltaRoDB.AddInParam("@SiteUrl", SqlDbType.VarChar, 50, agentDetail.SiteUrl),
                                       MeltaRoDB.AddInParam("@SiteType", SqlDbType.VarChar, 20, agentDetail.SiteType),
                                       MeltaRoDB.AddInParam("@SiteAbstruct", SqlDbType.VarChar, 100, agentDetail.SiteAbstruct),
                                       MeltaRoDB.AddInParam("@BankName", SqlDbType.VarChar, 100, agentDetail.BankName),
                                       MeltaRoDB.AddInParam("@AccountName", SqlDbType.VarChar, 100, agentDetail.AccountName),
                                       MeltaRoDB.AddInParam("@BankAccount", SqlDbType.VarChar, 50, agentDetail.BankAccount),
                                       MeltaRoDB.AddInParam("@JumpUrl", SqlDbType.VarChar, 200, agentDetail.JumpUrl),
                                       MeltaRoDB.AddInParam("@UpdateUser", SqlDbType.Int, 4, agentDetail.UpdateUser),
                                       MeltaRoDB.AddInParam("@UpdateUserName", SqlDbType.VarChar, 20, agentDetail.UpdateUserName),
                                       MeltaRoDB.AddInParam("@Remark", SqlDbType.VarChar, 40, agentDetail.Remark),
                                       MeltaRoDB.AddInParam("@Status", SqlDbType.Int, 4, agentDetail.Status),
                                   };

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Agent_Update", paras);
            // Read only after the procedure has run. As in AddAgent, ref values passed in are
            // ignored and replaced, with 1 as the flag's fallback.
            errorFlag = Utils.Parse(paras[0].Value, 1);
            errorMsg = Utils.Parse(paras[1].Value, "");
        }
        #endregion

        #region 获取代理商信息（集合） +static GetAgent(int agentID, int levelID, int type, string keyWord)
        /// <summary>
        /// 获取代理商信息（集合）
        /// </summary>
        /// <param name="agentID">代理商ID</param>
        /// <param name="levelID">代理商等级ID</param>
        /// <param name="type">查询类型</param>
        /// <param name="keyWord">查询条件</param>
        /// <returns></returns>
        public static DataSet GetAgent(int agentID, int levelID, int type, string keyWord)
        {
            // The four filters are handed to XpProc_Agent_Get unchanged; how they combine is not
            // decided in this method.
            SqlParameter[] paras = { 
                                       MeltaRoDB.AddInParam("@agentID", SqlDbType.Int, 4, agentID),
                                       MeltaRoDB.AddInParam("@levelID", SqlDbType.Int, 4, levelID),
                                       MeltaRoDB.AddInParam("@type", SqlDbType.Int, 4, type),
                                       MeltaRoDB.AddInParam("@keyWord", SqlDbType.VarChar, 100, keyWord)
                                   };

            // Returns every table the procedure produces. GetAgentDetail takes one such table and
            // maps its first row.
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_Agent_Get", paras);
        }
        #endregion

        #region 获得代理商实体 +static GetAgentDetail(DataTable dt)
        /// <summary>
        /// 获得代理商实体
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static AgentDetail GetAgentDetail(DataTable dt)
        {
            // Maps only the first row and ignores any further rows. Every named column must exist
            // in dt, because DataRow's string indexer throws ArgumentException for a missing
            // column.
            AgentDetail agentDetail = new AgentDetail();

            // Unlike GetAgentDetails, an empty table gives null here rather than an empty object.
            if (dt.Rows.Count > 0)
            {
                // Each cell goes through Utils.Parse with a per-field fallback: 0 for numbers, ""
                // for text and null for the nullable time fields.
                agentDetail.AgentID = Utils.Parse(dt.Rows[0]["AgentID"], 0);
                agentDetail.LevelID = Utils.Parse(dt.Rows[0]["LevelID"], 0);
                agentDetail.MemberID = Utils.Parse(dt.Rows[0]["MemberID"], 0);
                agentDetail.AgentName = Utils.Parse(dt.Rows[0]["AgentName"], "");
                agentDetail.AgentPhone = Utils.Parse(dt.Rows[0]["AgentPhone"], "");
                agentDetail.AgentMobile = Utils.Parse(dt.Rows[0]["AgentMobile"], "");
                agentDetail.AgentEmail = Utils.Parse(dt.Rows[0]["AgentEmail"], "");
                agentDetail.AgentAddress = Utils.Parse(dt.Rows[0]["AgentAddress"], "");
                agentDetail.AgentQQ = Utils.Parse(dt.Rows[0]["AgentQQ"], "");
                agentDetail.AgentMsn = Utils.Parse(dt.Rows[0]["AgentMsn"], "");
                agentDetail.IDCartNo = Utils.Parse(dt.Rows[0]["IDCartNo"], "");
                agentDetail.CompanyName = Utils.Parse(dt.Rows[0]["CompanyName"], "");
                agentDetail.Postalcode = Utils.Parse(dt.Rows[0]["Postalcode"], "");
                agentDetail.SiteName = Utils.Parse(dt.Rows[0]["SiteName"], "");
                agentDetail.SiteUrl = Utils.Parse(dt.Rows[0]["SiteUrl"], "");
                agentDetail.SiteType = Utils.Parse(dt.Rows[0]["SiteType"], "");
                agentDetail.SiteAbstruct = Utils.Parse(dt.Rows[0]["SiteAbstruct"], "");
                agentDetail.BankName = Utils.Parse(dt.Rows[0]["BankName"], "");
                agentDetail.AccountName = Utils.Parse(dt.Rows[0]["AccountName"], "");
                agentDetail.BankAccount = Utils.Parse(dt.Rows[0]["BankAccount"], "");
                agentDetail.JumpUrl = Utils.Parse(dt.Rows[0]["JumpUrl"], "");
                agentDetail.AddUser = Utils.Parse(dt.Rows[0]["AddUser"], 0);
                agentDetail.AddUserName = Utils.Parse(dt.Rows[0]["AddUserName"], "");
                // AddTime, UpdateTime and AuditTime are read as DateTime? so that an absent time
                // can stay null.
                agentDetail.AddTime = Utils.Parse<DateTime?>(dt.Rows[0]["AddTime"], null);
                agentDetail.UpdateUser = Utils.Parse(dt.Rows[0]["UpdateUser"], 0);
                agentDetail.UpdateUserName = Utils.Parse(dt.Rows[0]["UpdateUserName"], "");
                agentDetail.UpdateTime = Utils.Parse<DateTime?>(dt.Rows[0]["UpdateTime"], null);
                // The auditor fields are only read here; neither AddAgent nor UpdateAgent sends
                // them.
                agentDetail.Auditor = Utils.Parse(dt.Rows[0]["Auditor"], 0);
                agentDetail.AuditorName = Utils.Parse(dt.Rows[0]["AuditorName"], "");
                agentDetail.AuditTime = Utils.Parse<DateTime?>(dt.Rows[0]["AuditTime"], null);
                agentDetail.Remark = Utils.Parse(dt.Rows[0]["Remark"], "");
                agentDetail.Status = Utils.Parse(dt.Rows[0]["Status"], 0);
                agentDetail.MemberName = Utils.Parse(dt.Rows[0]["MemberName"], "");
                return agentDetail;
            }

            return null;
        }
        #endregion

        #region 会员是否为代理 +static IsAgent(int memberID)
        /// <summary>
        /// 会员是否为代理
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns></returns>
        public static bool IsAgent(int memberID)
        {
            // Starts as false and stays false when the query throws.
            bool isAgent = false;
            // Only Status 1 counts as being an agent.
            string strSql = "Select agentid From Agent Where status=1 and MemberID = " + memberID;
            try
            {
                // The first agentid found is parsed with 0 as its fallback, and only a value above
                // 0 sets the flag.
                if (Utils.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql), 0) > 0)
                {
                    isAgent = true;
                }
            }
            catch
            {
            }
            return isAgent;
        }
        #endregion

        #region 取得某代理人的关系树 +static GetAgentRelationInfo(int memberID, DateTime? beginTime, DateTime? endTime, string memberName, int pageSize, int pageNo, ref string name, ref int agentID, ref string jumpUrl, ref int totalMembers, ref int totalPage, ref int errorFlag, ref string errorMsg)
        /// <summary>
        /// 取得某代理人的关系树
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结算时间</param>
        /// <param name="memberName">会员名</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageNo">页码</param>
        /// <param name="name">代理人姓名</param>
        /// <param name="agentID">代理人ID</param>
        /// <param name="jumpUrl">跳转地址</param>
        /// <param name="totalMembers">总人数</param>
        /// <param name="totalPage">总页数</param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static DataSet GetAgentRelationInfo(int memberID, DateTime? beginTime, DateTime? endTime, string memberName, int pageSize, int pageNo, ref string name, ref int agentID, ref string jumpUrl, ref int totalMembers, ref int totalPage, ref int errorFlag, ref string errorMsg)
        {
            // Seven output parameters fill indexes 0 to 6, in the same order as the ref arguments
            // they supply after the call, and the six inputs follow. Reordering this array would
            // assign name, agentID, jumpUrl, the totals and the error fields to the wrong outputs.
            SqlParameter[] paras = {   MeltaRoDB.AddOutParam("@name", SqlDbType.VarChar, 20),
                                       MeltaRoDB.AddOutParam("@agentID", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@jumpUrl", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddOutParam("@totalMembers", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@totalPage", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
                                       MeltaRoDB.AddInParam("@beginTime", SqlDbType.DateTime, 8, beginTime),
                                       MeltaRoDB.AddInParam("@endtime", SqlDbType.DateTime, 8, endTime),
                                       MeltaRoDB.AddInParam("@memberName", SqlDbType.VarChar, 200, memberName),
                                       MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
                                       MeltaRoDB.AddInParam("@pageNo", SqlDbType.Int, 4, pageNo)
                                   };

            // Rows come back as a DataSet, while the scalar results arrive through the output
            // parameters, which are read only after execution.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_AgentRelateInfo_Get", paras);
            name = Utils.Parse(paras[0].Value, "");
            agentID = Utils.Parse(paras[1].Value, 0);
            jumpUrl = Utils.Parse(paras[2].Value, "");
            totalMembers = Utils.Parse(paras[3].Value, 0);
            totalPage = Utils.Parse(paras[4].Value, 0);
            // errorFlag is parsed with 1 as its fallback, as in the other procedure wrappers,
            // while the counts fall back to 0.
            errorFlag = Utils.Parse(paras[5].Value, 1);
            errorMsg = Utils.Parse(paras[6].Value, "");

            return ds;
        }
        #endregion

        #region 获取代理商下级会员信息 +static GetAgentMember(int memberID, string key, int pageSize, int pageNo, ref int totalPage, ref int errorFlag, ref string errorMsg)
        /// <summary>
        /// 获取代理商下级会员信息
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="key"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNo"></param>
        /// <param name="totalPage"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static DataTable GetAgentMember(int memberID, string key, int pageSize, int pageNo, ref int totalPage, ref int errorFlag, ref string errorMsg)
        {
            // Outputs come first again: totalpage at 0, errorFlag at 1 and errorMsg at 2, matching
            // the reads after the call. The key and paging inputs follow.
            SqlParameter[] paras = {   MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
                                       MeltaRoDB.AddInParam("@key", SqlDbType.VarChar, 100, key),
                                       MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
                                       MeltaRoDB.AddInParam("@pageNo", SqlDbType.Int, 4, pageNo)
                                   };
            // Uses the stored-procedure overload of ExecuteDataTable, so the caller gets a single
            // table instead of a DataSet.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_AgentMember_Get", paras);
            totalPage = Utils.Parse(paras[0].Value, 0);
            errorFlag = Utils.Parse(paras[1].Value, 1);
            errorMsg = Utils.Parse(paras[2].Value, "");

            return dt;
        }
        #endregion

        #region 判断会员是否已经为代理商 +static AgentExist(string memberName)
        /// <summary>
        /// 判断会员是否已经为代理商
        /// </summary>
        /// <param name="memberName">会员名</param>
        /// <returns></returns>
        public static bool AgentExist(string memberName)
        {
            // Matches the member by Member.Name joined on MemberID and counts only agents with
            // Status 1. Single quotes in the name are doubled, and a null memberName throws on
            // Replace. The nolock hints read without taking shared locks.
            string sql = "SELECT COUNT(member.MemberID) from member(nolock),agent(nolock) where member.memberid=agent.memberid and Name = '" + memberName.Replace("'", "''") + "' And agent.Status =1";

            // COUNT yields an int, so the unboxing cast matches. Exceptions are not caught here.
            int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);

            return count > 0;
        }
        #endregion

        #region 删除代理商 +static DeleteAgent(int agentID, ref int errorFlag, ref string errorMsg)
        /// <summary>
        /// 删除代理商
        /// </summary>
        /// <param name="agentID"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void DeleteAgent(int agentID, ref int errorFlag, ref string errorMsg)
        {
            // Outputs sit at indexes 0 and 1 and the ID at 2. What deletion does to the data is
            // left to XpProc_Agent_Delete.
            SqlParameter[] paras = { MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddInParam("@agentID", SqlDbType.Int, 4, agentID)
                                   };

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Agent_Delete", paras);
            // The ref values passed in are overwritten, with 1 as the flag's fallback.
            errorFlag = Utils.Parse(paras[0].Value, 1);
            errorMsg = Utils.Parse(paras[1].Value, "");
        }
        #endregion

        #region 自动调整代理商级别 +static UpdateAgentLevelID(ref int errorFlag, ref string errorMsg)
        /// <summary>
        /// 自动调整代理商级别
        /// </summary>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void UpdateAgentLevelID(ref int errorFlag, ref string errorMsg)
        {
            // Only output parameters are sent, so this method passes no level data. This static
            // overload is separate from the instance UpdateAgentLevelID, which sets one member's
            // level directly.
            SqlParameter[] paras = { MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200)
                                   };

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Agent_LevelID_Update", paras);
            errorFlag = Utils.Parse(paras[0].Value, 1);
            errorMsg = Utils.Parse(paras[1].Value, "");
        }
        #endregion

        #region 取得代理商状态 +static int GetAgentStatus(int memberID)
        /// <summary>
        /// 取得代理商状态
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns></returns>
        public static int GetAgentStatus(int memberID)
        {
            // Reads the status of the member's agent row whatever its value, so disabled agents
            // report their stored status too.
            string strSql = "Select status From Agent Where MemberID = " + memberID;
            try
            {
                // -2 is the fallback handed to Utils.Parse for the scalar, and -3 comes only from
                // a query that throws. This keeps the two outcomes distinct from each other.
                return Utils.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql), -2);
            }
            catch
            {
                return -3;
            }
        }
        #endregion

        #endregion
    }
}
