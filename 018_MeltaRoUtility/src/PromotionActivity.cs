/*
 * Keeps promotion activities in the PromotionActivity table: a paged listing through the stored
 * procedure listpagetext, single-row lookup, insert, update, and deletion by one ID or by a
 * comma-separated ID list. Each call builds its own command on MeltaRoDB.ConnectionString, and
 * PromotionActivityDB keeps no fields. Text fields have single quotes doubled and dates use the
 * sortable "s" pattern before going into SQL text. AddPromotionActivity picks the next ID itself
 * from the current maximum; writes return -1 on any exception, while reads let exceptions
 * propagate.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	/// <summary>
	/// 促销活动详细信息
	/// </summary>
	public class PromotionActivityDetails
	{
		public PromotionActivityDetails(){}
		public int PromotionActivityID;															/* 促销活动ID */
		public string PromotionActivityName;													/* 促销活动名称 */
		public DateTime TimeBegin;																/* 起始时间 */
		public DateTime TimeEnd;																/* 结束时间 */
		public string Description;																/* 其它描述 */
		public int Status;																		/* 促销活动状态 */
		public int Disabled;																	/* 是否屏蔽 */
	}

	/// <summary>
	/// 促销活动数据库处理
	/// </summary>
	public class PromotionActivityDB
	{
		public DataTable GetPromotionActivitysTable(int CurPage,int PageSize,ref int TotalCount)
		{
			// ' 1 = 1 ' is true for every row, so the filter text passed in @total excludes no
			// activity.
			string strWhere = " 1 = 1 ";
			string strOrder = " ORDER BY PromotionActivityID Desc";

			SqlParameter[] parm = new SqlParameter[9];
			parm[0] = new SqlParameter("@pagerows", SqlDbType.Int);
			parm[0].Value = PageSize;
			parm[1] = new SqlParameter("@pageindex", SqlDbType.Int);
			parm[1].Value = CurPage;
			parm[2] = new SqlParameter("@tab", SqlDbType.NVarChar,50);
			parm[2].Value = "PromotionActivity";
			parm[3] = new SqlParameter("@keyid", SqlDbType.NVarChar,50);
			parm[3].Value = "PromotionActivityID";
			parm[4] = new SqlParameter("@total",SqlDbType.NVarChar,4000);
			parm[4].Value = strWhere;
			parm[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
			parm[5].Value = strOrder;
			parm[6] = new SqlParameter("@kid", SqlDbType.NVarChar,200);
			parm[6].Value = "*";
			parm[7] = new SqlParameter("@tt",SqlDbType.NVarChar, 50);
			parm[7].Value = "*";
			parm[8] = new SqlParameter("@rows",SqlDbType.Int);
			// Output direction lets the procedure hand back @rows, the value later copied into
			// TotalCount.
			parm[8].Direction = ParameterDirection.Output;	

			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.StoredProcedure, "listpagetext", parm);
			TotalCount = Convert.ToInt32(parm[8].Value);
			return ds.Tables[0];
		}

		/// <summary>
		/// 删除一批促销活动
		/// </summary>
		/// <param name="promotionActivityIDs">促销活动IDs</param>
		public int DeletePromotionActivity(string promotionActivityIDs)
		{
			int ReturnValue = 0;
			string safeIDs = "";
			// A null list skips the loop and leaves the list empty, giving 'In ()', which SQL
			// Server rejects as a syntax error; the catch then returns -1.
			if(promotionActivityIDs != null)
			{
				// Each piece is trimmed and parsed, and the list is rebuilt from the parsed
				// integers: ' 3, 7 ,12' becomes '3,7,12'. A piece that is empty or not an integer,
				// as in '3,,7' or 'a', or an empty input string, returns -1 before any SQL runs.
				foreach(string idPart in promotionActivityIDs.Split(','))
				{
					int id;
					if(!int.TryParse(idPart.Trim(), out id))
					{
						return -1;
					}
					// The comma goes in only between items, so the first ID has no leading comma.
					safeIDs += (safeIDs == "" ? "" : ",") + id;
				}
			}
			string SQLStringCB = "DELETE FROM PromotionActivity Where PromotionActivityID In (" + safeIDs + ")";
			try
			{
				ReturnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, SQLStringCB);				
			}
			catch
			{
				ReturnValue = -1;
			}
			return ReturnValue;
		}

		/// <summary>
		/// 得到促销活动列表
		/// </summary>
		/// <returns>促销活动列表</returns>
		public SqlDataReader GetPromotionActivitys()
		{
			// The reader is returned open; the caller must close it.
			string strSql = "SELECT * FROM PromotionActivity ORDER BY PromotionActivityID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取促销活动详细信息
		/// </summary>
		/// <param name="promotionActivityID">促销活动ID</param>
		/// <returns>促销活动详细信息</returns>
		public PromotionActivityDetails GetPromotionActivityDetails(int promotionActivityID)
		{
			string strSql = "SELECT PromotionActivityID,PromotionActivityName,TimeBegin,TimeEnd,Description,Status,Disabled FROM PromotionActivity WHERE PromotionActivityID = " + promotionActivityID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			PromotionActivityDetails promotionActivityDetails = new PromotionActivityDetails();
			// With no matching row the object keeps its defaults: ID, Status and Disabled are 0,
			// name and description are null, and both times are DateTime.MinValue.
			if(dr.HasRows)
			{
				dr.Read();
				// The ID is copied from the argument; column 0 is not read.
				promotionActivityDetails.PromotionActivityID = promotionActivityID;
				promotionActivityDetails.PromotionActivityName = dr.GetString(1);
				promotionActivityDetails.TimeBegin = dr.GetDateTime (2);
				promotionActivityDetails.TimeEnd = dr.GetDateTime (3);
				promotionActivityDetails.Description = dr.GetString (4);
				promotionActivityDetails.Status = dr.GetInt32 (5);
				promotionActivityDetails.Disabled = dr.GetInt32 (6);
			}
			dr.Close();
			return promotionActivityDetails;
		}		
		
		/// <summary>
		/// 添加促销活动
		/// </summary>
		/// <param name="promotionActivityName">促销活动名称</param>
		/// <param name="timeBegin">起始时间</param>
		/// <param name="timeEnd">结束时间</param>
		/// <param name="description">其它描述</param>
		/// <param name="status">促销活动状态</param>
		/// <param name="disabled">是否屏蔽</param>
		/// <returns>新促销活动ID，失败返回-1</returns>
		public int AddPromotionActivity(string promotionActivityName, DateTime timeBegin, DateTime timeEnd, string description, int status, int disabled)
		{
			// The next ID is the current maximum plus one, e.g. 41 gives 42. This lookup runs
			// outside the try, so a failure here throws instead of returning -1.
			string strTemp = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(PromotionActivityID) + 1 FROM PromotionActivity")).ToString();
			// On an empty table MAX is NULL; if the scalar's text is empty, as DBNull.Value gives,
			// the first ID becomes 1.
			int promotionActivityID = int.Parse((strTemp =="")?"1":strTemp.ToString());
			string sql = "INSERT INTO PromotionActivity (PromotionActivityID,PromotionActivityName,TimeBegin,TimeEnd,Description,Status,Disabled) VALUES (" + promotionActivityID + ",'" + promotionActivityName.Replace("'","''") + "','" + timeBegin.ToString("s") + "','" + timeEnd.ToString("s") + "','" + description.Replace("'","''") + "'," + status + "," + disabled + ")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				promotionActivityID = -1;
			}
			// Success returns the new ID, not a row count; -1 means the insert threw.
			return promotionActivityID;
		}
 
		/// <summary>
		/// 修改促销活动
		/// </summary>
		/// <param name="promotionActivityID">促销活动ID</param>
		/// <param name="promotionActivityName">促销活动名称</param>
		/// <param name="timeBegin">起始时间</param>
		/// <param name="timeEnd">结束时间</param>
		/// <param name="description">其它描述</param>
		/// <param name="status">促销活动状态</param>
		/// <param name="disabled">是否屏蔽</param>
		/// <returns>修改操作影响的行数</returns>
		public int UpdatePromotionActivity(int promotionActivityID, string promotionActivityName, DateTime timeBegin, DateTime timeEnd, string description, int status, int disabled)
		{
			int intReturnVal =0;
			// Every column but the ID is overwritten, so callers must pass current values for
			// fields they do not mean to change.
			string sql = "UPDATE PromotionActivity Set PromotionActivityName = '" + promotionActivityName.Replace("'","''") + "',TimeBegin = '" + timeBegin.ToString("s") + "',TimeEnd = '" + timeEnd.ToString("s") + "',Description = '" + description.Replace("'","''") + "',Status = " + status + ",Disabled = " + disabled + " Where PromotionActivityID = " + promotionActivityID;
			try
			{
				// The count from ExecuteNonQuery is 0 when no activity has this ID; the catch
				// turns any exception into -1.
				intReturnVal = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				intReturnVal = -1;
			}
			return intReturnVal;
		}
		/// <summary>
		/// 删除促销活动
		/// </summary>
		/// <param name="promotionActivityID">促销活动ID</param>
		/// <returns>删除操作返回的整数</returns>
		public int DeletePromotionActivity(int promotionActivityID)
		{
			int ReturnValue = 0;
			// Single-ID overload of the list delete; the int argument needs no parsing or checks.
			string SQLStringCB = "DELETE FROM PromotionActivity Where PromotionActivityID = " + promotionActivityID;
			try
			{
				ReturnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, SQLStringCB);
			}
			catch
			{
				ReturnValue = -1;
			}
			return ReturnValue;
		}
	}
}
