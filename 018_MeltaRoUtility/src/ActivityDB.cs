/*
 * Maps rows of the Activity table to and from ActivityDetails and builds the filtered, paged
 * listing for the list page, running all SQL through the static MeltaRoDB helper. Single reads
 * return either an open SqlDataReader for the caller to close or a filled object. AddActivity
 * first takes Max(ActivityID)+1 as the new key and then inserts with it. Insert and full update
 * turn any exception into a -1 result, while UpdateStatus and DeleteActivity let errors reach the
 * caller. DeleteActivity normalizes its comma list through ToIDList and clears ActCat rows before
 * the Activity rows.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 优先购信息
	/// </summary>
	public class ActivityDetails
	{
		public int ActivityID;
		public int CategoryID;
        /// <summary>
        /// Not a stored column: it is read from the database function f_GetCategoryNo applied to
        /// CategoryID, prefixed by Utils.dbo.
        /// </summary>
        public decimal CategoryNo;
        public int BrandID;
		public string Title;
		public string Description;
		public string AD;
		public int Status;
        public int Type;
		public DateTime AddTime;
	}

	public class ActivityDB
	{
        /// <summary>
        /// Static, unlike the other members; it passes the ID as a 4-byte Int input parameter
        /// through the ExecuteDataset overload that takes no connection string.
        /// </summary>
        public static DataSet GetActDetail(int actID)
        {
            SqlParameter[] parameters = new SqlParameter[]{
                                                      MeltaRoDB.AddInParam("@actid", SqlDbType.Int,4,actID)
                                                  };
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure,
                                     "XpProc_ActivityDetail_Get",
                                     parameters);
        }

        /// <summary>
        /// 获得指定数量的活动
        /// </summary>
        /// <returns>返回活动列表</returns>
        public SqlDataReader GetTopActivitys(int topNum,string catID)
        {
            // A topNum of 0 drops the TOP clause and returns every match, while topNum 5 gives
            // "SELECT TOP 5 * ..."; only Status 1 rows come back, highest ActivityID first, and
            // the reader is left open for the caller to close.
            string sqlText = "SELECT "+((topNum!=0) ? "TOP " + topNum : "") +" * FROM Activity WHERE CategoryID = @catID and Status = 1 ORDER BY ActivityID DESC";
            SqlParameter[] parameters = { new SqlParameter("@catID", catID) };
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, parameters);
        }

		/// <summary>
		/// 根据ID活动信息详细
		/// </summary>
		/// <returns>活动信息详细</returns>
		public ActivityDetails GetActivityDetails(int activityID)
		{
            // The reads below go by ordinal, so this column order must stay in step with them:
            // CategoryNo is 2, and AddTime (8) comes before Type (9).
            string sqlText = "SELECT ActivityID,CategoryID,"+MeltaRo.Common.Utils.dbo+"f_GetCategoryNo(CategoryID) As CategoryNo,BrandID,Title,Description,AD,Status,AddTime,Type " +
				"FROM Activity WHERE ActivityID = " + activityID ;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlText); 
			ActivityDetails actModel = new ActivityDetails();
			// With no matching row the fresh object is returned unchanged, so ActivityID is 0 and
			// the strings are null; ActivityID itself comes from the argument, and column 0 is
			// never read.
			if(reader.HasRows)
			{
				reader.Read();
				actModel.ActivityID = activityID;
                actModel.CategoryID = reader.GetInt32(1);
                actModel.CategoryNo = reader.GetDecimal(2);
				actModel.BrandID = reader.GetInt32(3);
				// The typed getters throw on a NULL column, so Title, Description and AD must hold
				// values for this to succeed.
				actModel.Title = reader.GetString(4);
				actModel.Description = reader.GetString(5);
				actModel.AD = reader.GetString(6);
				actModel.Status = reader.GetInt32(7);
				actModel.AddTime = reader.GetDateTime(8);
				actModel.Type = reader.GetInt32(9);
			}
			reader.Close();
			return actModel;
		}


		/// <summary>
		/// 添加优先购
		/// </summary>
		/// <returns>优先购</returns>
        public int AddActivity(int categoryID, int brandID, string title, string description, string aD, int status,int type, System.DateTime addTime)
		{
			// The new key is one past the current maximum, e.g. max 41 gives 42; on an empty table
			// MAX yields NULL, ExecuteScalar returns DBNull whose ToString is empty, and the next
			// line turns that into 1.
			string sqlId = "SELECT Max(ActivityID) + 1 FROM Activity";
			string temp =  MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,sqlId).ToString();
			int id = int.Parse( (temp=="")?"1":temp.ToString());
            // Single quotes are doubled so text stays inside its literal, e.g. O'Neil is written
            // as O''Neil, and addTime uses the "s" pattern yyyy-MM-ddTHH:mm:ss; a null title,
            // description or aD throws here, before the try below.
            string sqlText = "INSERT INTO Activity (ActivityID,CategoryID,BrandID,Title,Description,AD,Status,Type,AddTime) VALUES (" +
				id + "," +
                categoryID + "," +
				brandID + ",'" +
				title.Replace("'", "''") + "','" +
				description.Replace("'", "''")  + "','" +
				aD.Replace("'", "''") + "'," +
				status  + "," +
                type + ",'" +
				addTime.ToString("s") + "')";
			// Any insert failure is caught and reported as -1; on success the caller gets the new
			// ID.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);				
			}
			catch
			{
				id = -1;
			}             
			return id;
		}


		/// <summary>
		/// 修改优先购
		/// </summary>
		/// <returns>优先购</returns>
		public int UpdateActivity(int activityID, int categoryID, int brandID, string title, string description, string aD, int status,int type, System.DateTime addTime)
		{
			// Holds ExecuteNonQuery's rows-affected count, which is 0 when no row has the ID, or
			// -1 if the update throws.
			int retVal=0;
            string sqlText = "UPDATE Activity Set CategoryID = " + categoryID + ",BrandID = " + brandID + ",Title = '" + title.Replace("'", "''") + "',Description = '" +
				description.Replace("'", "''") + "',AD = '" + aD.Replace("'", "''") + "',Status = " + status + ",Type = " + type + ",AddTime = '" + addTime.ToString("s") + 
				"' Where ActivityID = " + activityID;
			try
			{
				retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);				
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}


		/// <summary>
		/// 设置优先购状态
		/// </summary>
		public int UpdateStatus(int activityID,int status)
		{
			// There is no try block here, so a database error reaches the caller rather than
			// becoming -1.
			string sqlText="update Activity set Status = "+status+" where ActivityID = " + activityID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText);
		}


		#region 列表页调用
		/// <summary>
		/// 获取查询结果列表
		/// </summary>
        /// <param name="status">0 表示审核不通过，1 表示审核通过</param>
        /// <param name="type">0 表示普通优惠活动，1 表示我的会员优惠特权</param>
		/// <param name="totalCount">记录总数</param>
		/// <returns>查询结果集</returns>
        public DataSet GetList(string keyword, string catID, string bid, int CurPage, int PageSize, int status, int type, ref int totalCount)
		{
			// Builds the filter text passed to listpagetext as @total; a null keyword becomes
			// empty, giving Title like '%%', which matches every non-null title.
			string sqlExist=" Title like '%"+(keyword ?? "").Replace("'", "''")+"%'";
			// "0" disables the category filter; any other value must parse as an int or int.Parse
			// throws FormatException, and the same holds for bid below.
			if (catID!="0")
			{
				sqlExist +=" and CategoryID = "+int.Parse(catID);
			}
			if (bid!="0")
			{
				sqlExist +=" and BrandID = "+int.Parse(bid);
			}
			// Status values other than 0 and 1, e.g. -1, add no condition, so both approved and
			// unapproved rows are listed; Type below is filtered in every case.
			switch(status)
			{
				case 0: sqlExist +=" and Status = 0";break;
				case 1: sqlExist +=" and Status = 1";break;
			}
            sqlExist += " and Type = " + type;
			SqlParameter[] paramstext={
								new SqlParameter("@pagerows",SqlDbType.Int),
								new SqlParameter("@pageindex",SqlDbType.Int),
								new SqlParameter("@tab",SqlDbType.NVarChar,50),
								new SqlParameter("@keyid",SqlDbType.NVarChar,50),
								new SqlParameter("@total",SqlDbType.NVarChar,4000),
								new SqlParameter("@sort",SqlDbType.NVarChar,50),
								new SqlParameter("@kid",SqlDbType.NVarChar,200),
								new SqlParameter("@tt",SqlDbType.NVarChar,50),
								new SqlParameter("@rows",SqlDbType.Int,0)
								};
			paramstext[0].Value=PageSize;
			paramstext[1].Value=CurPage;
			paramstext[2].Value="Activity";
			paramstext[3].Value="ActivityID";
			paramstext[4].Value=sqlExist;
			paramstext[5].Value=" order by ActivityID desc";
            paramstext[6].Value="ActivityID,CategoryID,"+MeltaRo.Common.Utils.dbo+"f_GetCategoryNo(CategoryID) As CategoryNo,BrandID,Title,Status,AddTime";
			paramstext[7].Value="*";
			// @rows is the only output parameter, and its value after the call becomes totalCount.
			paramstext[8].Direction=ParameterDirection.Output;
			DataSet ds=MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.StoredProcedure,"listpagetext",paramstext);
			totalCount = Convert.ToInt32(paramstext[8].Value);
			return ds;
		}
		#endregion

		/// <summary>
		/// 删除优先购
		/// </summary>
		/// <param name="activityIDs">以逗号分隔的优先购ID</param>
		public int DeleteActivity(string activityIDs)
		{
            // Every element is parsed before either delete runs, so a non-numeric ID throws
            // without deleting anything.
            string idList = ToIDList(activityIDs);
            // ActCat rows for these IDs go first; this count is discarded and only the Activity
            // delete count is returned.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"delete from ActCat where ActivityID IN (" + idList +")");
            string sqlText1 = "DELETE FROM Activity Where ActivityID IN (" + idList +")";
			int retVal=0;
			retVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlText1);				
			return retVal;
		}

		/// <summary>
		/// 将逗号分隔的ID转换为整数列表
		/// </summary>
		static string ToIDList(string ids)
		{
			if (string.IsNullOrEmpty(ids))
			{
				return "";
			}
			string[] parts = ids.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				// Each element is trimmed and reparsed, so " 3, 07" becomes "3,7"; an empty
				// element, as in "1,,2", throws FormatException. Null or empty input returns an
				// empty string.
				parts[i] = int.Parse(parts[i].Trim()).ToString();
			}
			return string.Join(",", parts);
		}
	}
    /// <summary>
    /// 订阅/取消邮件信息
    /// </summary>
    public class SubscriptionsDetails
    {
        public int SubscriptionsID;
        public string SubscriptionsName;
        public string Description;
    }
}
