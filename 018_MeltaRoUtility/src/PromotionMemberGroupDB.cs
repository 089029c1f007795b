/*
 * Reads and writes the PromotionMemberGroup table, where each row pairs a promotion with a member
 * group, through the static MeltaRoDB helpers and their shared connection string. Most methods
 * build text SQL by joining integer arguments into the statement. The bulk update instead passes
 * the promotion and a group list string to the P_PromotionMemberGroup stored procedure. The write
 * methods catch any exception and return -1 in place of a row count or a new ID.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Promotion: Promotion Member Group Database Handler.
	/// 用处:此处理类可以处理和促销活动会员组相关关系的一些处理.
	/// 此处理类仅用于处理和促销活动会员组相关关系,其它功能需要请使用其它处理类.
	/// </summary>
	public class PromotionMemberGroupDB
	{		
		/// <summary>
		/// Tell if the member group is in promotion member group
		/// 检查会员组是否有此促销
		/// </summary>
		/// <param name="promotionID">promotion id 促销活动ID</param>
		/// <param name="memberGroupID">member group id 会员组ID</param>
		public bool IsCheckMemberGroup(int promotionID, int memberGroupID)
		{
			
			string preparedSQL = "Select Count(PromotionMemberGroupID) From PromotionMemberGroup Where PromotionID = " + promotionID + " And MemberGroupID = " + memberGroupID;
			// The check is true only when the count is exactly 1. A count of 0 gives false, and so
			// does a count of 2 for a pair stored twice.
			if (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, preparedSQL, null).ToString() == "1")
			{
				return true;
			}
			else
			{
				return false;
			}

		}


		/// <summary>
		/// update promotion member group relations
		/// 更新促销活动会员组关系表 
		/// </summary>
		public int UpdatePromotionMemberGroup(int promotionID, string memberGroups)
		{
			
			int affectsRow = 0;

			// The member groups go to the procedure as one NVarChar(200) string, and the procedure
			// decides how that string is read.
			SqlParameter[] parms = new SqlParameter[]{
						new SqlParameter("@promotionID",SqlDbType.Int),
						new SqlParameter("@memberGroupIDs",SqlDbType.NVarChar,200)};
			parms[0].Value = promotionID;
			parms[1].Value = memberGroups;

			try
			{
				affectsRow = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.StoredProcedure ,"P_PromotionMemberGroup", parms);
			}
			catch
			{
				// Any exception, including a failed connection, is turned into -1 and does not
				// reach the caller.
				affectsRow = -1;
			}

			return affectsRow;
		}


		/// <summary>
		/// Get Promotion Member Group DataReader
		/// 促销活动会员组关系表
		/// </summary>
		public SqlDataReader GetPromotionMemberGroups()
		{		
			
			string preparedSQL = "SELECT * FROM PromotionMemberGroup ORDER BY PromotionMemberGroupID";
			
			// The reader is returned while still open, so the caller must read it and then close
			// it.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, preparedSQL, null);

			return dr;
		}


		/// <summary>
		/// Get Promotion Member Group By id
		/// 根据promotion member group id 获取促销活动会员组关系表
		/// </summary>
		public PromotionMemberGroupDetails GetPromotionMemberGroupDetails(int promotionMemberGroupID)
		{
			string preparedSQL = "SELECT PromotionMemberGroupID,PromotionID,MemberGroupID FROM PromotionMemberGroup WHERE PromotionMemberGroupID = " + promotionMemberGroupID;
			
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, preparedSQL, null);
			PromotionMemberGroupDetails details = new PromotionMemberGroupDetails();

			// When no row matches, the method returns a default object whose PromotionID and
			// MemberGroupID are both 0.
			if(reader.HasRows)
			{
				reader.Read();
				
				// The ID comes from the argument and not from column 0; the WHERE filter makes the
				// two equal.
				details.PromotionMemberGroupID = promotionMemberGroupID;
				details.PromotionID = reader.GetInt32(1);
				details.MemberGroupID = reader.GetInt32(2);
			}

			reader.Close();

			return details;
		}


		/// <summary>
		/// Add new record 
		/// 增加促销活动会员组关系表
		/// </summary>
		public int AddPromotionMemberGroup(int promotionID,int memberGroupID)
		{
			// The next ID is one past the current maximum, so IDs 1 to 7 give 8. On an empty
			// table, Max returns NULL, ExecuteScalar yields DBNull, and its ToString gives an
			// empty string.
			string nextID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text ,"SELECT Max(PromotionMemberGroupID) + 1 FROM PromotionMemberGroup", null).ToString();
			// An empty result maps to 1, so the first row in the table gets ID 1.
			int promotionMemberGroupID = int.Parse(nextID == "" ? "1" : nextID);
				
			string preparedSQL = "INSERT INTO PromotionMemberGroup (PromotionMemberGroupID,PromotionID,MemberGroupID) VALUES (" + promotionMemberGroupID + "," + promotionID + "," + memberGroupID + ")"; 
				
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, preparedSQL, null);
			}
			catch
			{
				// When the insert throws, the method returns -1 and not the ID it computed.
				promotionMemberGroupID = -1;
			}

			return promotionMemberGroupID;
		}


		/// <summary>
		/// UPDATE promotion member group record
		/// 更新促销活动会员组关系表
		/// </summary>
		public int UpdatePromotionMemberGroup(int promotionMemberGroupID, int promotionID, int memberGroupID)
		{	
			int affectsRow = 0;
			// All three columns are overwritten. If no row has the given ID, the update affects 0
			// rows and 0 is returned.
			string preparedSQL = "UPDATE PromotionMemberGroup Set PromotionID = " + promotionID + ",MemberGroupID = " + memberGroupID + " Where PromotionMemberGroupID = " + promotionMemberGroupID;
			
			try
			{
				affectsRow = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, preparedSQL, null);			
			}
			catch
			{
				affectsRow = -1;
			}

			return affectsRow;
		}


		/// <summary>
		/// Delete Promotion Member Group
		/// 促销活动会员组关系表
		/// </summary>
		public int DeletePromotionMemberGroup(int promotionMemberGroupID)
		{
			int affectsRow = 0;

			string preparedSQL = "DELETE FROM PromotionMemberGroup Where PromotionMemberGroupID = " + promotionMemberGroupID;

			try
			{
				// The result is 1 when the row existed, 0 when no row had that ID, and -1 on an
				// exception.
				affectsRow = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, preparedSQL, null);
			}
			catch
			{
				affectsRow = -1;
			}

			return affectsRow;
		}


	}
}
