/*
 * Reads and writes MemberGroup rows through the MeltaRoDB helper, with MemberGroupDetails holding
 * one row's ID, name and discount. Lookups hand back either an open SqlDataReader, which the
 * caller must close, or a filled holder. Writes return a new ID or an affected-row count, with -1
 * meaning an exception was caught. A new ID is the current maximum plus one, computed by a
 * separate query before the insert runs.
 */
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	#region MemberGroupDetails C# 实体类定义
	public class MemberGroupDetails
	{
		public MemberGroupDetails()
		{}
		public int MemberGroupID;
		public string GroupName;
		/// <summary>
		/// Kept as text because the row is read with GetString, so the column must hold a string
		/// type.
		/// </summary>
		public string Discount;
	}
	#endregion
	public class MemberGroupDB
	{
		/// <summary>
		/// The reader is returned still open, so the caller must read it and close it.
		/// </summary>
		public SqlDataReader GetMemberGroups()
		{
			string strSql = "SELECT * FROM MemberGroup ORDER BY MemberGroupID";
			SqlDataReader sqlReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return sqlReader;
		}

		public MemberGroupDetails GetMemberGroupDetails(int memberGroupID)
		{
			string strSql = "SELECT MemberGroupID,GroupName,Discount FROM MemberGroup WHERE	MemberGroupID = " + memberGroupID.ToString();
			SqlDataReader sqlReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			MemberGroupDetails memberGroupDetails = new MemberGroupDetails();

			// When no row matches, the holder comes back with MemberGroupID 0 and null strings,
			// which is how callers can tell a miss.
			if (sqlReader.HasRows)
			{
				sqlReader.Read();
				
				memberGroupDetails.MemberGroupID = memberGroupID;
				// Ordinals follow the SELECT list: 1 is GroupName and 2 is Discount.
				memberGroupDetails.GroupName = sqlReader.GetString(1);
				memberGroupDetails.Discount = sqlReader.GetString(2);
				
			}
			sqlReader.Close();
			return memberGroupDetails;
		}
		

		public int AddMemberGroup(string groupName, string discount)
		{
			// If the highest ID is 7, this yields 8. On an empty table MAX is NULL, and an empty
			// string form falls back to ID 1.
			string strsql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(MemberGroupID) + 1 FROM MemberGroup").ToString();
			// The parse sits outside the try, so a failure here throws rather than returning -1.
			int memberGroupID = int.Parse(strsql == "" ? "1" : strsql.ToString());

			try
			{
				strsql = "INSERT INTO MemberGroup (MemberGroupID,GroupName,Discount) VALUES (" +memberGroupID+",@GroupName,@Discount)";
				SqlParameter[] parameters = { new SqlParameter("@GroupName", groupName), new SqlParameter("@Discount", discount) };
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strsql, parameters);
				return memberGroupID;
			}
			catch
			{
				return -1;
			}
		}
		
		
		public int UpdateMemberGroup(int memberGroupID, string groupName, string discount)
		{
			string strSql= "UPDATE MemberGroup SET	GroupName = @GroupName,Discount = @Discount WHERE MemberGroupID = "+ memberGroupID.ToString();
			int result = 0;
			try
			{
				SqlParameter[] parameters = { new SqlParameter("@GroupName", groupName), new SqlParameter("@Discount", discount) };
				// The row count is 0 when no group has that ID.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parameters);
			}
			catch
			{
				result = -1;
			}
			return result;
		}


		public int DeleteMemberGroup(int memberGroupID)
		{
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM MemberGroup WHERE MemberGroupID = " + memberGroupID.ToString());
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		public int GetMemberCount(int groupID)
		{
			// Only members whose Status is above zero are counted, and the group ID is compared as
			// a quoted value.
			string strsql = "SELECT count(*) FROM Member where GroupId = '" + groupID + "' and Status >0";
			int result = 0;
			try
			{
				object objCount = 	MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strsql);
				result = int.Parse(objCount.ToString());
			}
			catch
			{
				// Any failure also yields 0, so a zero count can mean the query failed.
				result = 0;
			}
			return result;
		}

	}
}
