/*
 * Reads and writes the Card table of member cards with SQL text built by string concatenation and
 * run through MeltaRoDB. The paged listing is the exception: it hands a WHERE clause to the
 * listpagetext stored procedure. String values are embedded with single quotes doubled, and
 * comma-separated ID lists go through SafeIdList before being placed inside IN (...). RegCard
 * links card activation to member data: it binds the card to a member, credits the card's score
 * through MemberDB and ScoreLogDB, and stores the card agent's MemberName on the member. Most
 * write methods report a row count and return 0 or -1 when the statement throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class CardDB
    {
        /// <summary>
        /// 卡列表
        /// </summary>
        public SqlDataReader GetCards()
        {
            // The reader is returned open and this method does not close it, so the caller must
            // close it.
            string strSql = "SELECT * FROM Card ORDER BY CardID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 取得会员卡资料
        /// </summary>
        public CardDetails GetCardDetails(int cardID)
        {
            // The GetXxx ordinals below follow the order of this SELECT list, so the list and the
            // ordinals must change together.
            string strSql = "SELECT CardID,CardNo,PassWord,AgentMemberID,CreateDate,ExpireDate,ActiveDate,Score,MemberID,Spending,Period,Status FROM Card WHERE CardID = " + cardID;

            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

            CardDetails carddetails = new CardDetails();
            // When no card has this ID, the method returns a new CardDetails with none of its
            // fields assigned here, not null.
            if (reader.HasRows)
            {
                reader.Read();

                carddetails.CardID = cardID;
                // SqlDataReader's typed getters throw on a NULL column, so every column read here
                // must hold a value in the row.
                carddetails.CardNo = reader.GetDecimal(1);
                carddetails.PassWord = reader.GetString(2);
                carddetails.AgentMemberID = reader.GetInt32(3);
                carddetails.CreateDate = reader.GetDateTime(4);
                carddetails.ExpireDate = reader.GetDateTime(5);
                carddetails.ActiveDate = reader.GetDateTime(6);
                carddetails.Score = reader.GetInt32(7);
                carddetails.MemberID = reader.GetInt32(8);
                carddetails.Spending = reader.GetDecimal(9);
                carddetails.Period = reader.GetString(10);
                carddetails.Status = reader.GetInt32(11);
            }
            reader.Close();
            return carddetails;
        }

		/// <summary>
		/// 创建会员卡
		/// </summary>
		public int AddCard(decimal cardNo,string passWord,int agentMemberID, DateTime createDate ,DateTime expireDate ,DateTime activeDate ,int score,int memberID,decimal spending,string period,int status,int groupID)
		{
            // The next CardID is the current maximum plus one, e.g. a highest CardID of 41 gives
            // 42. An empty table gives no maximum, which the next line turns into 1.
            string cardid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CardID) + 1 FROM Card").ToString();
            int c = int.Parse(cardid == "" ? "1" : cardid.ToString());
            // Dates use the "s" sortable format (yyyy-MM-ddTHH:mm:ss), which SQL Server reads the
            // same way under any locale. Text fields have quotes doubled, and a null period is
            // written as empty.
            string strSql = "INSERT INTO Card (CardID,CardNo,PassWord,AgentMemberID,CreateDate,ExpireDate,ActiveDate,Score,MemberID,Spending,Period,Status,GroupID) " +
                            "VALUES (" + c + "," + cardNo + ",'" + passWord.Replace("'","''") + "'," + agentMemberID + ",'" + createDate.ToString("s") + "','" + expireDate.ToString("s")
                            + "','" + activeDate.ToString("s") + "'," + score + "," + memberID + "," + spending + ",'" + (period ?? "").Replace("'", "''") + "'," + status + "," + groupID + ")";

            int strResult = 0;
            // Any exception is caught and reported as 0, the same value as no row inserted.
            try
            {
                strResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                strResult = 0;
            }

			return strResult;
		}

		/// <summary>
		/// 更新会员卡资料
		/// </summary>
		public int UpdateCard(int cardID,string cardNo,string passWord, int agentMemberID,
			DateTime createDate ,DateTime expireDate ,DateTime activeDate ,int score,int memberID, decimal spending)
		{
            int strResult = 0;

            // Unlike AddCard, cardNo is taken as a string and quoted here, and Period, Status and
            // GroupID are left as they are.
            string strSql = "UPDATE Card Set CardNo = '" + cardNo.Replace("'", "''") + "',PassWord = '" + passWord.Replace("'", "''") + 
                "',AgentMemberID = " + agentMemberID + ",CreateDate = '" + createDate.ToString("s") + "',ExpireDate = '" + expireDate.ToString("s") +
                "',ActiveDate = '" + activeDate.ToString("s") + "',Score = " + score + ",MemberID = " + memberID + ",Spending = " + spending + " Where CardID = " + cardID;

            // -1 marks an exception, which keeps it apart from 0, meaning no card had this CardID.
            try
            {
                strResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                strResult = -1;
            }

			return strResult;
		}

		/// <summary>
		/// 删除会员卡
		/// </summary>
		public int DeleteCard(int cardID)
		{
            int strResult = 0;

            string strSql = "DELETE FROM Card Where CardID = " + cardID;

            // As in UpdateCard, -1 means the delete threw and 0 means no row matched cardID.
            try
            {
                strResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                strResult = -1;
            }

			return strResult;
		}

		/// <summary>
		/// 修改卡状态
		/// </summary>		
		public int ChangeStatus(string cardIDs,int status)
		{
			// cardIDs is a comma-separated list such as "3,7,12". SafeIdList strips every other
			// character before the list goes into IN (...), and the return value is the number of
			// cards updated.
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Card set Status = " + status + " where CardID in (" + SafeIdList(cardIDs) + ")");
		}

		/// <summary>
		/// 检查指定范围的卡是否可用(可用数量)
		/// </summary>
		public int CheckAvailable(ulong startNum,ulong endNum)
		{
			// Counts cards already in the table whose CardNo lies in the inclusive range, e.g.
			// 1000 to 1009 gives 3 when three of those ten numbers exist.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(*) from Card where CardNo between " + startNum + " and " + endNum);
		}

		/// <summary>
		/// 批次列表
		/// </summary>
		public SqlDataReader GetPeriod(int agentMemberID)
		{
			// An agentMemberID of 0 drops the filter, so distinct periods come from every agent's
			// cards.
			string where = (agentMemberID != 0 ? " where AgentMemberID = " + agentMemberID : "");
			string strSql = "select distinct(Period) from Card " + where + " order by Period desc";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 取得当天创建的批次数(得到新批次)
		/// </summary>
		public SqlDataReader GetPeriodNum(int agentMemberID)
		{
			// Today's periods for the agent have the form yyyy-MM-dd-N, an 11-character prefix
			// including the hyphen. SUBSTRING from position 12 with length LEN-11 leaves N, e.g. a
			// suffix of "-7" yields 7. Rows come back highest first, so the first row read is
			// today's largest batch number.
			string strSql = "select cast(substring(Period,12,(select len(Period)-11)) as int) as Num from Card where AgentMemberID = "
								+ agentMemberID + " and Period like '" + DateTime.Now.ToString("yyyy-MM-dd") + "-%' order by Num desc";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 卡是否已经存在
		/// </summary>
		public bool isExistCardNo(string cardNo)
		{
            // A null result from ExecuteScalar is read as no card with this number.
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select CardNo from Card where CardNo = '" + (cardNo ?? "").Replace("'", "''") + "'");

			if (obj == null)
				return false;
			else
				return true;
		}

		/// <summary>
		/// 取得卡数据
		/// </summary>
		public DataTable GetList(int agentMemberID,string period,int active,int status,string sort, int CurPage, int PageSize,ref int totalCount)
		{
			//条件:
			//active: -1为全部,0为未激活,1为已经激活
			string strWhere = "";
			// An empty sort leaves no ORDER BY clause, only a single space.
			string strSort = sort != "" ? " order by " + sort : " ";

			// The clause always starts with the Card–Agent join condition, because @tab below
			// names both tables; each later filter is appended with a leading "and".
			strWhere = " Card.AgentMemberID = Agent.MemberID ";
			if(agentMemberID != 0)
			{
				strWhere += " and AgentMemberID = "+agentMemberID;
			}
			if(period.Trim() != "")
			{
				strWhere += " and Period = '"+period.Replace("'", "''")+"'";
			}
			// An active value of 1 keeps cards bound to a member (MemberID <> 0) and 0 keeps
			// unbound cards (MemberID = 0).
			if(active != -1)
			{
				strWhere += " and Card.MemberID "+(active == 1 ? "<>" : "=")+"0";
			}
			// Status is always filtered; no value of status returns cards of every status.
			strWhere += " and Card.Status = "+status;
			
			// Names and sizes must match listpagetext. @total carries the WHERE text (up to 4000
			// characters), @kid the column list and @sort the ORDER BY text, and @rows is the
			// output read into totalCount.
			SqlParameter[] mapList = new SqlParameter[9];		
			mapList[0] = new SqlParameter("@pagerows", SqlDbType.Int);		
			mapList[0].Value = PageSize;	
			mapList[1] = new SqlParameter("@pageindex", SqlDbType.Int);		
			mapList[1].Value = CurPage;
			mapList[2] = new SqlParameter("@tab", SqlDbType.NVarChar,50);		
			mapList[2].Value = "Card,Agent";	
			mapList[3] = new SqlParameter("@keyid", SqlDbType.NVarChar,50);		
			mapList[3].Value = "CardID";	
			mapList[4] = new SqlParameter("@total", SqlDbType.NVarChar,4000);		
			mapList[4].Value = strWhere;	
			mapList[5] = new SqlParameter("@sort", SqlDbType.NVarChar,50);		
			mapList[5].Value = strSort;	
			mapList[6] = new SqlParameter("@kid", SqlDbType.NVarChar,400);		
			// The member name comes from a correlated subquery, so a card with MemberID 0 or no
			// matching Member row gets a null MemberName.
			mapList[6].Value = "CardID,CardNo,Card.[PassWord],AgentMemberID,CreateDate,ActiveDate,Score,Card.MemberID,Spending,Period,Agent.MemberName as AgentName,(select [Name] from Member where Member.MemberID=Card.MemberID) as MemberName";
			mapList[7] = new SqlParameter("@tt", SqlDbType.NVarChar,50);		
			mapList[7].Value = "*";      
			mapList[8] = new SqlParameter("@rows", SqlDbType.Int ); 
			mapList[8].Direction = ParameterDirection.Output; 	
			
			DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.StoredProcedure,"listpagetext", mapList);
			// @rows is available only after the procedure has returned, so it is read after
			// ExecuteDataTable.
			totalCount = Convert.ToInt32( mapList[8].Value );

			return dt;
		}

		/// <summary>
		/// 取得会员的卡号
		/// </summary>
		/// <param name="memberID"></param>
		public string GetMemberCardNo(int memberID)
		{
            // Only active cards (Status 1) count. When several match, ExecuteScalar gives the
            // CardNo of the first row returned, and no match gives an empty string.
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select CardNo from Card where MemberID = " + memberID + " and Status = 1");
			return obj != null ? obj.ToString() : "";
		}

		/// <summary>
		/// 查询会员卡积分
		/// </summary>
		public int GetCardScore(decimal cardNo,string password)
		{
			string strSql = "select Score from Card where CardNo = " + cardNo + " and [PassWord] = '" + password.Replace("'","''") + "'";
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// The (int) unboxing expects Score to come back as an int; no card with this number
			// and password gives 0.
			return obj != null ? (int)obj : 0;
		}
		 
		/// <summary>
		/// 返回成功或失败
		/// </summary>
		/// <param name="memberID">会员ID</param>
		/// <param name="cardNo">会员卡号</param>
		/// <param name="password">会员卡密码</param>
		/// <param name="agentCode">代理编号</param>
		public int RegCard(int memberID,decimal cardNo,string password,string agentCode)
		{
			int strResult = 0;

			// The first step finds an active card with a matching password. An empty agentMemberID
			// means no such card, and the method returns 0 without updating anything.
			string strSql = "select AgentMemberID from Card where Status = 1 and CardNo = " + cardNo + " and [PassWord] = '" + password.Replace("'","''") + "'";
			string agentMemberID = Convert.ToString(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql));
			if (agentMemberID == "")
			{
                strResult = 0;
			}
			else
			{
				// The UPDATE also requires MemberID = 0, so a card already bound to a member
				// updates no rows. RegCard then returns 0 without touching score or member data.
				strResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Card set MemberID = " + memberID + ",ActiveDate = '" + DateTime.Now.ToString("s") + "' where Status = 1 and MemberID = 0 and CardNo = " + cardNo);
				if (strResult > 0)
				{
					//获取积分并更新
					int score = GetCardScore(cardNo,password);
					if (score > 0)
					{
                        MemberDB mdb = new MemberDB();
                        mdb.UpdateMemberScore(memberID, score);

                        ScoreLogDB scoreDB = new ScoreLogDB();
                        scoreDB.AddScoreLog(memberID, score, "激活会员卡获得积分", MemberDB.GetMemberNameByMemberID(memberID), true, DateTime.Now);
					}

                    //更新成功,取得对应的MemberName
                    agentCode = new AgentDB().GetAgentValues(int.Parse(agentMemberID), "MemberName");
					//更新会员表推荐代理编号
                    new MemberDB().UpdateMemberCode(memberID, agentCode);
				}
			}
			// A positive result means the card was bound. 0 means it was missing, inactive, had a
			// different password or was already bound.
			return strResult;
		}

        /// <summary>
        /// 检查卡是否可用
        /// </summary>
        public bool IsCardAvailable(decimal cardNo, string password)
        {

            string strSql = "select count(*) from Card where Status = 1 and CardNo = " + cardNo + " and [PassWord] = '" + password.Replace("'", "''") + "'";
            // Counts active cards with this number and password; any count above zero means the
            // card is usable.
            int availble = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            if (availble == 0)
                return false;
            else
                return true;
        }

		/// <summary>
		/// 导出EXCEL格式
		/// </summary>
		public DataSet GetExportCards(int agentMemberID,string period,int active,int status,string sort)
		{
			//条件:
			//active: -1为全部,0为未激活,1为已经激活
			string strWhere = "";
			string strSort = sort != "" ? " order by " + sort : " ";

			// Builds the same WHERE clause as GetList, so the two must be kept in step when a
			// filter is added or changed.
			strWhere = " Card.AgentMemberID = Agent.MemberID ";
			if(agentMemberID != 0)
			{
				strWhere += " and AgentMemberID = "+agentMemberID;
			}
			if(period.Trim() != "")
			{
				strWhere += " and Period = '"+period.Replace("'", "''")+"'";
			}
			if(active != -1)
			{
				strWhere += " and Card.MemberID "+(active == 1 ? "<>" : "=")+"0";
			}
			strWhere += " and Card.Status = "+status;

			// The column aliases become the headers of the exported sheet, and every matching row
			// comes back in one DataSet with no paging.
			string strSql = "select CardNo as 卡号,Card.[PassWord] as 密码,Score as 积分,Period as 期号,Agent.MemberName as 代理员,(select [Name] from Member where Member.MemberID=Card.MemberID) as 所属会员 from Card,Agent where " + strWhere;
			
			return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}		
		/// <summary>
		/// 根据卡ID取出卡列表
		/// </summary>
		public DataSet GetExportCards(string pids)
		{
			// pids goes through SafeIdList as in ChangeStatus, and the join with Agent leaves out
			// cards whose AgentMemberID has no Agent row.
			string strSql = "select CardNo as 卡号,Card.[PassWord] as 密码,Score as 积分,Period as 期号,Agent.MemberName as 代理员,(select [Name] from Member where Member.MemberID=Card.MemberID) as 所属会员 from Card,Agent where Card.AgentMemberID = Agent.MemberID and CardID in (" + SafeIdList(pids) + ")";
			return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

        /// <summary>
        /// 获取会员卡对应所属会员的等级
        /// </summary>
        public int GetCardGroupID(string cardNo, string password)
        {
            // A GroupID comes back only when that group exists in MemberGroup. cardNo is compared
            // here as quoted text, while other methods compare it as a number.
            string strSql = "select GroupID from MemberGroup,Card where Card.GroupID = MemberGroup.MemberGroupID and CardNo = '" + cardNo.Replace("'", "''") + "' and [PassWord] = '" + password.Replace("'", "''") + "'";
            object _obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

            return _obj != null ? Convert.ToInt32(_obj.ToString()) : 1; //若为空,返回默认的GroupID=1
        }

        /// <summary>
        /// 只保留ID列表中的数字、逗号和空格
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // Dropped characters are removed, not turned into separators, e.g. "3, 7;12" becomes
            // "3, 712"; a null list gives an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (char ch in ids ?? "")
            {
                if (char.IsDigit(ch) || ch == ',' || ch == ' ')
                    sb.Append(ch);
            }
            return sb.ToString();
        }
    }
}
