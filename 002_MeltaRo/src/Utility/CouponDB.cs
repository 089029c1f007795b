/*
 * Reads and writes coupons in the Coupon table and the coupons held by members in the CouponMember
 * table, all through the MeltaRoDB helpers on the shared connection string. The GetCoupons and
 * GetCouponsByMeberID methods return open SqlDataReaders, so the caller must close them. New
 * CouponID and CouponMemberID values are taken as the current maximum plus one just before the
 * insert, and start at 1 when the table is empty. The write methods catch every exception and
 * return -1, while the lookups fall back to 0, "" or " ". The member overload of AddCoupon checks
 * names against the Member table and reports matches and misses through ref parameters before it
 * inserts rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Web;
using Discuz.Forum;
namespace MeltaRo.Utility
{
	/// <summary>
	/// CouponDB 的摘要说明。
	/// </summary>
	public class CouponDB
	{
		/// <summary>
		/// 获取全部优惠券
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetCoupons()
		{
			// The reader is handed back still open and is sorted by CouponID ascending; the caller
			// owns it and must close it.
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Coupon ORDER BY CouponID", null);
			return reader;
		}
 
		
		/// <summary>
		/// 获取当前会员的优惠券
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetCoupons(int memberID)
		{
            // Only unused coupons (Usetime NULL) that have not expired are listed, newest
            // assignment first. CONVERT style 120 gives a 'yyyy-mm-dd' string, which compares as
            // midnight today, so a coupon whose ExpireDate is today's date is still listed.
            string strSql = "SELECT CouponMemberID,Name,Account,Type,Price,LowestConsumption,CouponMember.Exchangetime,ExpireDate,CouponMember.Usetime " +
                                "FROM CouponMember,Coupon " +
                                "WHERE CouponMember.MemberID = " + memberID + " and CouponMember.CouponID = Coupon.CouponID and Coupon.[ExpireDate] >= CONVERT(char(10),GetDate(),120) and CouponMember.Usetime is null ORDER BY CouponMemberID DESC";
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return reader;
		}
        /// <summary>
        /// 获取当前会员的优惠券
        /// </summary>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetCouponsByMeberID(int memberID)
        {
            // Same columns as GetCoupons(int), but without the expiry and Usetime filters, so used
            // and expired coupons are also returned.
            string strSql = "SELECT CouponMemberID,Name,Account,Type,Price,LowestConsumption,CouponMember.Exchangetime,ExpireDate,CouponMember.Usetime " +
                                "FROM CouponMember,Coupon " +
                                "WHERE CouponMember.MemberID = " + memberID + " and CouponMember.CouponID = Coupon.CouponID ORDER BY CouponMemberID DESC";
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return reader;
        }
		/// <summary>
		/// 检查是否存在该优惠券
		/// </summary>
		/// <param name="account">优惠券卡号</param>
		/// <returns>存在返回True，不存在返回False</returns>
		public bool IsExist(string account)
		{
		  
			bool result = true;
			// The account is trimmed before matching, so " A1 " finds a stored "A1". ExecuteScalar
			// gives null only when no row matches, so any matching row makes the result true.
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT CouponID FROM Coupon WHERE Account = @Account", new SqlParameter[] { new SqlParameter("@Account", account.Trim()) });			
			if(obj == null)
				result = false;
			else
				result = true;
			return result;
		}
		
		/// <summary>
		/// 返回指定ID的优惠券信息
		/// </summary>
		/// <param name="couponID">优惠券ID</param>
		/// <returns>CouponDetails</returns>
		public CouponDetails GetCouponDetails(int couponID)
		{
            // The reader below reads by ordinal from 1 to 20, so the order of this column list
            // must stay in step with those GetX indices.
            string strSql = "SELECT " +
                                "CouponID," +
                                "Name," +
                                "Account," +
                                "Price," +
                                "LowestConsumption," +
                                "ExpireDate," +
                                "Status," +
                                "MemberID," +
                                "ThumbnailImg," +
                                "GiftPic,score,Memberdiscount,Type,Reviews,Remake,CouponType,Exchangetime,ExchangeExpireDate,Usetime,CouponCount,ReadyExchangeCount " +
                                "FROM Coupon WHERE	CouponID = " + couponID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			// If no row matches, this default-constructed object is returned as it is, not null.
			CouponDetails couponDetails = new CouponDetails();
			
			if(reader.HasRows)
			{
				reader.Read();
				
				// The ID is copied from the argument rather than read from column 0.
				couponDetails.CouponID = couponID;				
				couponDetails.Name = reader.GetString(1);				
				couponDetails.Account = reader.GetString(2);				
				// Price is read as a string, so the column must hold text; LowestConsumption at
				// ordinal 4 must be decimal.
				couponDetails.Price = reader.GetString(3);				
				couponDetails.LowestConsumption = reader.GetDecimal(4);				
				couponDetails.ExpireDate = reader.GetDateTime(5);				
				couponDetails.Status = reader.GetInt32(6);				
				couponDetails.MemberID = reader.GetInt32(7);
                couponDetails.ThumbnailImg = reader.GetString(8);
                couponDetails.GiftPic = reader.GetString(9);
                couponDetails.Score = reader.GetInt32(10);
                couponDetails.Memberdiscount = reader.GetString(11);
                couponDetails.Type = reader.GetInt32(12);
                // GetString throws on a NULL column, so a NULL Reviews or Remake is caught here
                // and stored as "".
                try
                {
                    couponDetails.Reviews = reader.GetString(13);
                }
                catch
                {
                    couponDetails.Reviews = "";
                }
                try
                {
                    couponDetails.Remake = reader.GetString(14);
                }
                catch
                {
                    couponDetails.Remake = "";
                }
                couponDetails.CouponType = reader.GetInt32(15);
                // For NULL Exchangetime, ExchangeExpireDate or Usetime the exception is swallowed
                // and the property keeps the default that CouponDetails gives it.
                try
                {
                    couponDetails.Exchangetime = reader.GetDateTime(16);
                }
                catch
                {
                }
                try
                {
                    couponDetails.ExchangeExpireDate = reader.GetDateTime(17);
                }
                catch
                {
                }
                try
                {
                    couponDetails.Usetime = reader.GetDateTime(18);
                }
                catch
                {
                }
                // These two counts are read without a guard, so NULL in either column throws out
                // of the method.
                couponDetails.CouponCount = reader.GetInt32(19);
                couponDetails.ReadyExchangeCount = reader.GetInt32(20);
			}
			
			reader.Close();
			
			return couponDetails;
		}
		
		/// <summary>
		/// 增加新的优惠券
		/// </summary>
		/// <param name="account">优惠券卡号</param>
		/// <param name="name">优惠券名</param>
		/// <param name="expireDate">有效日期</param>
		/// <param name="status">状态</param>
		/// <returns>成功返回：大于0，失败返回：小于0</returns>
		public int AddCoupon(string name,string account,string price,decimal lowestConsumption,DateTime expireDate,
            int status,int memberID,string thumbnailImg,string giftPic,int score,string memberdiscount,int type,string remake,int couponType,DateTime exchangeExpireDate,int couponCount,int readyExchangeCount) 
		{
			// Concatenating with "" turns the scalar into text; on an empty table MAX is NULL,
			// which becomes "" and then ID 1. Example: a highest CouponID of 41 gives "42" and nID
			// 42.
			string strSqlID = "" + MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CouponID) + 1 FROM Coupon", null) + "";
			int nID = int.Parse((strSqlID =="")?"1":strSqlID.ToString());
			// Name, Account, Price and Remake go in as parameters; the other strings have single
			// quotes doubled. expireDate uses the sortable "s" format, but exchangeExpireDate and
			// lowestConsumption use their default ToString. Reviews, Exchangetime and Usetime are
			// left unset.
			string strSql = "INSERT INTO Coupon " +
                                "(" +
                                "CouponID," +
                                "Name," +
                                "Account," +
                                "Price," +
                                "LowestConsumption," +
                                "ExpireDate," +
                                "Status," +
                                "MemberID,ThumbnailImg,GiftPic,score,Memberdiscount,Type,Remake,CouponType,ExchangeExpireDate,CouponCount,ReadyExchangeCount) " +
                                "VALUES (" + nID + ",@Name,@Account,@Price,"+lowestConsumption+",'" + expireDate.ToString("s") + "'," +
                                status + "," + memberID + ",'" + thumbnailImg.Replace("'", "''") + "','" + giftPic.Replace("'", "''") + "'," + score + ",'" + memberdiscount.Replace("'", "''") + "'," + type +
                                ",@Remake," + couponType + ",'" + exchangeExpireDate + "'," + couponCount + "," + readyExchangeCount + ")";
			// A null string argument is stored as "".
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@Name", name ?? ""),
				new SqlParameter("@Account", account ?? ""),
				new SqlParameter("@Price", price ?? ""),
				new SqlParameter("@Remake", remake ?? "")
			};

			// On success the new CouponID is returned; any failure of the insert gives -1.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
			}
			catch 
			{
				nID = -1;
			}
			return nID;
		}
		/// <summary>
		/// 增加会员优惠卷
		/// </summary>
		/// <param name="account">优惠券卡号</param>
		/// <param name="name">优惠券名</param>
		/// <param name="expireDate">有效日期</param>
		/// <param name="status">状态</param>
		/// <returns>成功返回：大于0，失败返回：小于0</returns>
		public int AddCoupon(string name, string account, string price, decimal lowestConsumption, DateTime expireDate,
			int status, int memberID, string thumbnailImg, string giftPic, string memberdiscount,int type, string remake,int couponType,string memberNames, ref int addSum, ref string wrong)
		{
			// Builds one comma-joined string of every member name, for example "x,a," for members
			// x and a.
			string membernames = "";
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "select Name from Member", null);
			while (reader.Read())
			{
				membernames =membernames+ reader.GetString(0).ToString()+",";
			}
			reader.Close();

			// Each requested name counts as found if its LeeAddSign form occurs anywhere in the
			// LeeAddSign form of the joined list. Matches raise addSum and misses are appended to
			// wrong with a trailing comma, both added to whatever the caller passed in. Example:
			// "a,b" against "x,a," adds 1 to addSum and "b," to wrong.
			string[] strarray = memberNames.Split(',');
			for (int i = 0; i < strarray.Length; i++)
			{
				if (WebUI.WebUtils.LeeAddSign(membernames).IndexOf(WebUI.WebUtils.LeeAddSign(strarray[i])) >= 0)
				{
					addSum = addSum + 1;
				}
				else
				{
					wrong = wrong + strarray[i]+",";
				}
			}
			
			// Same maximum-plus-one ID rule as the other AddCoupon overload.
			string strSqlID = "" + MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CouponID) + 1 FROM Coupon", null) + "";
			int nID = int.Parse((strSqlID == "") ? "1" : strSqlID.ToString());
			// CouponCount and ReadyExchangeCount are both set to addSum, the number of names
			// found. score and ExchangeExpireDate are not written by this overload.
			string strSql = "INSERT INTO Coupon " +
								"(" +
								"CouponID," +
								"Name," +
								"Account," +
								"Price," +
								"LowestConsumption," +
								"ExpireDate," +
								"Status," +
								"MemberID,ThumbnailImg,GiftPic,Memberdiscount,Type,Remake,CouponType,CouponCount,ReadyExchangeCount) " +
								"VALUES (" + nID + ",@Name,@Account,@Price," + lowestConsumption + ",'" + expireDate.ToString("s") + "'," +
								status + "," + memberID + ",'" + thumbnailImg.Replace("'", "''") + "','" + giftPic.Replace("'", "''") + "','" + memberdiscount.Replace("'", "''") + "'," + type +
								",@Remake," + couponType + "," + addSum + "," + addSum + ")";
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@Name", name ?? ""),
				new SqlParameter("@Account", account ?? ""),
				new SqlParameter("@Price", price ?? ""),
				new SqlParameter("@Remake", remake ?? "")
			};

			try
			{
				// The Coupon row is inserted before the member rows, because each CouponMember row
				// refers to nID.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);

				// The comma list becomes an IN list after quotes are doubled, for example "a,b"
				// becomes ('a','b'). Every member whose name matches exactly gets one CouponMember
				// row.
				strSql = "select MemberID from Member where Name in ('" + memberNames.Replace("'", "''").Replace(",", "','") + "')";
				using (SqlDataReader readerq = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null))
				while (readerq.Read())
				{
					// The ID is recomputed on each pass, so every insert sees the row added just
					// before it.
					string strSqlIDq = "" + MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CouponMemberID) + 1 FROM CouponMember", null) + "";
					int nIDq = int.Parse((strSqlIDq == "") ? "1" : strSqlIDq.ToString());
					// Exchangetime is the current local time written with DateTime's default
					// ToString.
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "INSERT INTO CouponMember " +
                                "(" +
                                "CouponMemberID," +
                                "CouponID," +
                                "MemberID," +
                                "Exchangetime) " +
                                "VALUES (" + nIDq + "," + nID + "," + readerq.GetInt32(0) + ",'" + System.DateTime.Now + "')", null);

				}
			}
			catch
			{
				nID = -1;
			}
			return nID;
		}
		
		/// <summary>
		/// 修改优惠券
		/// </summary>
		/// <param name="couponID">优惠券ID</param>
		/// <param name="account">优惠券帐号</param>
		/// <param name="password">密码</param>
		/// <param name="name">优惠券名称</param>
		/// <param name="expireDate">有效日期</param>
		/// <param name="price">金额</param>
		/// <param name="status">状态</param>
		/// <returns>成功返回：大于0，失败返回：小于0</returns>
		public int UpdateCoupon(int couponID, string account, string password, string name, DateTime expireDate, string price, int status,int memberID) 
		{
			// Account, Password and Name are written as N'' Unicode literals with their quotes
			// doubled, and only Price is parameterized. The fields this method does not name keep
			// their values.
			string strSql = "UPDATE Coupon SET Account = N'" + account.Replace("'", "''") + "',Password = N'" + password.Replace("'", "''") + "',Name = N'" + name.Replace("'", "''") +
                "',ExpireDate = '" + expireDate.ToString("s") + "',Price = @Price,Status = " + status + ",MemberID = " + memberID + " WHERE CouponID = " + couponID;
			int result = 0;
			
			try
			{
				// Returns the number of rows changed, so an unknown couponID gives 0 rather than
				// -1.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@Price", price ?? "") });
			}
			catch 
			{
				result = -1;
			}
			return result;
		}
        /// <summary>
        /// 修改优惠券状态
        /// </summary>
        /// <param name="couponID">优惠券ID</param>
        /// <returns>成功返回：大于0，失败返回：小于0</returns>
        public int UpdateCouponStatus(int couponID)
        {
            // Status -1 puts the coupon outside GetCouponCount, which counts only Status 0.
            string strSql = "UPDATE Coupon SET Status = -1 WHERE CouponID = " + couponID + "";
            int result = 0;

            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }
		/// <summary>
		/// 用户删除优惠券
		/// </summary>
		/// <param name="couponMemberID">会员优惠券ID</param>
		/// <returns>成功返回：大于0，失败返回：小于0</returns>
		public int DeleteCoupon(int couponMemberID)
		{
			// Removes a single member's copy only; the Coupon row and its counters are left
			// unchanged.
			string strSql = "DELETE FROM CouponMember WHERE CouponMemberID = " + couponMemberID + "";
			int result = 0;
			
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch 
			{
				result = -1;
			}
			return result;
        }
        /// <summary>
        /// 管理员删除优惠卷
        /// </summary>
        public int AdminDeleteCoupon(int couponID)
        {
            // Deletes only the Coupon row; this method does not touch any CouponMember rows that
            // point to it.
            string strSql = "DELETE FROM Coupon WHERE CouponID = " + couponID + "";
            int result = 0;

            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }
		/// <summary>
		/// 激活优惠券
		/// </summary>
		/// <param name="memberID">Member ID</param>
		/// <param name="couponID">Coupon ID</param>
		/// <param name="exchangetime">Exchange time</param>
		/// <returns>成功返回新的CouponMemberID，失败返回-1</returns>
		public int ActiveCoupon(int memberID,int couponID,DateTime exchangetime)
		{
			int iResult = 0;
			try
			{
				// The counter is raised first and the assignment row is inserted after it, both
				// inside the same try.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Coupon SET ReadyExchangeCount = ReadyExchangeCount + 1 WHERE CouponID = " + couponID + "", null);
				// Next CouponMemberID by the maximum-plus-one rule, or 1 when CouponMember is
				// empty.
				string strSQLID = ""+MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(CouponMemberID) + 1 FROM CouponMember",null)+"";
				int nID = int.Parse((strSQLID=="")?"1":strSQLID.ToString());
				// exchangetime is written with DateTime's default ToString.
				string strSql = "INSERT INTO CouponMember " +
								"(" +
								"CouponMemberID," +
								"CouponID," +
								"MemberID," +
								"Exchangetime) " +
								"VALUES ("+nID+","+couponID+","+memberID+",'"+exchangetime+"')";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

				// On success the caller gets the new CouponMemberID, which DeleteCoupon and
				// GetCouponMemberValues take.
				iResult = nID;
			}
			catch
			{
				iResult = -1;
			}
			return iResult;
		}

        /// <summary>
        /// 获取某一优惠券的积分
        /// </summary>
        /// <param name="couponID">优惠券ID</param>
        /// <returns>积分</returns>
        public int SelectCouponscore(int couponID)
        {
            int strvips = 0;
            try
            {
                // A missing row or a NULL score becomes "", which int.Parse rejects, so the catch
                // gives 0.
                strvips = int.Parse("" + MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT score from Coupon WHERE CouponID = " + couponID, null));
            }
            catch
            {
                strvips = 0;
            }
            return strvips;
        }

		/// <summary>
		/// 获取某一优惠券的折扣率
		/// </summary>
		/// <param name="couponID">优惠券ID</param>
		/// <returns>折扣率</returns>
		public string SelectCouponPrice(int couponID)
        {
			string strvips ="";
			// A missing row gives a single space, " ", while a NULL Price gives "" through
			// DBNull's ToString.
			object objvips = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Price from Coupon WHERE CouponID = " + couponID + "", null);
			
			if(objvips == null)
				strvips = " ";
            else
				strvips = objvips.ToString();
            
			return strvips;
		}
		/// <summary>
		/// 获取某一优惠券的使用条件
		/// </summary>
		/// <param name="couponID">优惠券ID</param>
		/// <returns>使用条件</returns>
		public string SelectCouponConditions(int couponID)
		{
			string strvips ="";
			// Same fallback as SelectCouponPrice: " " when no row matches and "" when Conditions
			// is NULL.
			object objvips = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Conditions from Coupon WHERE CouponID = " + couponID + "", null);
			
			if(objvips == null)
				strvips = " ";
			else
				strvips = objvips.ToString();
            
			return strvips;
		}	
		/// <summary>
		/// 获取某一优惠券的号码
		/// </summary>
		/// <param name="couponID">优惠券ID</param>
		/// <returns>优惠券的号码</returns>
		public string SelectCouponAccount(int couponID)
        {
			string strvips ="";
			// Same fallback: " " when no row matches and "" when Account is NULL.
			object objvips = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Account from Coupon WHERE CouponID = " + couponID + "", null);
			
			if(objvips == null)
				strvips = " ";
            else
				strvips = objvips.ToString();
			 
			return strvips;
		} 

        /// <summary>
        /// 获取兑换时优惠券
        /// </summary>
        /// <param name="type">优惠券类型</param>
        public DataSet GetDHCoupon(int type)
        {
            // Coupons offered for exchange are those not owned (MemberID 0), of the given Type,
            // with CouponType 1 and not yet expired. ExecuteDataset returns a filled, disconnected
            // DataSet.
            string strSql = "SELECT * FROM Coupon where MemberID=0 and Type=" + type + " and CouponType=1 and [ExpireDate] >= CONVERT(char(10),GetDate(),120) ORDER BY CouponID";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return ds;
        }
		/// <summary>
		/// 获取查询的优惠券
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetCouponss(string keys)
		{
			// keys is placed as it is between "FROM Coupon" and ORDER BY, so it must be empty or a
			// whole clause such as " WHERE Status=0".
			DataSet reader = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Coupon "+keys+" ORDER BY CouponID DESC", null);
			return reader;
		}
        /// <summary>
        /// 获取待审核优惠券的数目
        /// </summary>
        public int GetCouponCount()
        {
            int k = 0;
            try
            {
                // Counts coupons with Status 0; -1 means the query or the parse failed.
                k = int.Parse("" + MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Count(*) FROM Coupon WHERE Status=0", null));
            }
            catch
            {
                k = -1;
            }
            return k;
        }
        /// <summary>
        /// 商家回复
        /// </summary>
        public int UpCouponReviews(int CouponID, string reviews)
        {
            int i = 0;
            try
            {

                // Reviews is passed as a parameter, with null stored as ""; the result is the
                // number of rows changed.
                i = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Coupon SET Reviews = @Reviews WHERE CouponID = " + CouponID + "", new SqlParameter[] { new SqlParameter("@Reviews", reviews ?? "") });
            }
            catch
            {
                i = -1;
            }
            return i;
        }

      /// <summary>
      /// 更新使用时间
      /// </summary>
        public int UpdateUsetime(int CouponID, DateTime usetime,int memberID)
        {
            int i = 0;
            try
            {
                // Sets Usetime on every CouponMember row for this coupon and member, using
                // DateTime's default ToString. After this, GetCoupons(int) no longer lists those
                // rows.
                string strSQL = "UPDATE CouponMember SET Usetime = '" + usetime + "' WHERE CouponID = " + CouponID + " And MemberID = " + memberID + "";
                i = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSQL);
            }
            catch
            {
                i = -1;
            }
            return i;
        }
        /// <summary>
        /// 更新使用时间
        /// </summary>
        public int UpdateUsetime(int CouponID)
        {
            int i = 0;
            try
            {
                // Clears Usetime in the Coupon table, not in CouponMember.
                i = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Coupon SET Usetime=null WHERE CouponID = " + CouponID + "");
            }
            catch
            {
                i = -1;
            }
            return i;
        }
		/// <summary>
		/// 查询优惠卷的字段值
		/// </summary>
		/// <param name="couponMemberID">优惠卷ID</param>
		/// <param name="args">优惠卷表的字段名</param>
		/// <returns>字符串</returns>
		public string GetCouponMemberValues(int couponMemberID, string args)
		{
			string strVal = "";
			try
			{
				// args is placed as the column list exactly as given. A missing row, a NULL value
				// or any error all come back as "".
				strVal = "" + MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT "+args+" FROM CouponMember where CouponMemberID = "+couponMemberID,null);	
			}	
			catch{}
			return strVal;
		}	
		/// <summary>
		/// 判断是否存在此优惠券
		/// </summary>
		public bool ExistCoupon(int memberID,int couponID)
		{
			bool iResult = false;
			string strSql = "SELECT count(*) FROM CouponMember where MemberID = "+memberID+" And CouponID = "+couponID;
			try
			{             
				// True when the member holds at least one copy of the coupon; any error leaves it
				// false.
				if(Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, strSql,null))>0)
				{
					iResult = true;
				}			
			}	
			catch{}
			return iResult;
		}

		/// <summary>
		/// 根据优惠券ID；查找优惠券名称
		/// </summary>
		public string GetCouponNameByID(string couponID)
		{
			string name = "";
			// The ID travels as a string parameter and SQL Server converts it for the comparison;
			// a missing row gives "".
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, "SELECT [Name] FROM Coupon WHERE CouponID = @CouponID", new SqlParameter[] { new SqlParameter("@CouponID", couponID) });
			if ( obj != null ) name = obj.ToString();
			return name;
		}

	}

}
