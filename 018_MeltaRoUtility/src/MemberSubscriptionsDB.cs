/*
 * Reads and writes rows of the MemberSubscriptions table through MeltaRoDB, building each SQL
 * statement as text: integers are concatenated directly, and strings are wrapped in quotes with
 * their single quotes doubled. The per-member lookups return 0 or an empty string when anything
 * fails. The write methods return -1 on a database error. New IDs are not generated by the
 * database; AddMemberSubscriptions reads the current maximum and uses the next number.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	public class MemberSubscriptionsDetails
	{
		public int MemberSubscriptionsID;
		public int MemberID;
		/// <summary>
		/// Held as a single text value that this code only stores and returns, never splits.
		/// </summary>
		public string SubscriptionsOptionsIDs;
	}

	public class MemberSubscriptionsDB
	{
		/// <summary>
		/// 取得用户对应的邮件订阅的ID
		/// </summary>
		/// <param name="memberID">会员ID</param>
		/// <returns>邮件订阅的ID</returns>
		public int GetMemberSubscriptionsID(int memberID)
		{
			// IsNull only covers a matching row whose column is NULL. If no row matches, or the
			// result cannot be parsed, the empty catch leaves this 0, so 0 also means "not found".
			int memberSubscriptionsID = 0;
			string sql = "Select IsNull(MemberSubscriptionsID,0) From MemberSubscriptions Where MemberID = " + memberID;
			try
			{
				memberSubscriptionsID = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString());
			}
			catch
			{
			}
			return memberSubscriptionsID;
		}

		/// <summary>
		/// 取得用户对应的订阅类别的IDs
		/// </summary>
		/// <param name="memberID">会员ID</param>
		/// <returns>订阅类别的IDs</returns>
		public string GetSubscriptionsOptionsIDs(int memberID)
		{
			// Same pattern as the ID lookup: a missing row or any failure leaves the empty string
			// in place.
			string subscriptionsOptionsIDs = "";
			string sql = "Select IsNull(SubscriptionsOptionsIDs,'') From MemberSubscriptions Where MemberID = " + memberID;
			try
			{
				subscriptionsOptionsIDs = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
			}
			catch
			{
			}
			return subscriptionsOptionsIDs;
		}

		/// <summary>
		/// 取得MemberSubscriptions列表
		/// </summary>
		/// <returns>结果集</returns>
		public SqlDataReader GetMemberSubscriptionss()
		{
			// The reader goes back to the caller still open, so the caller is responsible for
			// closing it.
			string sql = "SELECT * FROM MemberSubscriptions ORDER BY MemberSubscriptionsID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}

		/// <summary>
		/// 得到MemberSubscriptions实体
		/// </summary>
		/// <param name="memberSubscriptionsID">MemberSubscriptionsID</param>
		/// <returns>MemberSubscriptions实体</returns>
		public MemberSubscriptionsDetails GetMemberSubscriptionsDetails(int memberSubscriptionsID)
		{
			string sql = "SELECT MemberSubscriptionsID,MemberID,SubscriptionsOptionsIDs FROM MemberSubscriptions WHERE MemberSubscriptionsID = " + memberSubscriptionsID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			MemberSubscriptionsDetails memberSubscriptionsInfo = new MemberSubscriptionsDetails();
			// When no row matches, the entity keeps its defaults (both IDs 0,
			// SubscriptionsOptionsIDs null), so callers must check the fields rather than expect
			// null.
			if (dr.HasRows)
			{
				dr.Read();
				// The ID is copied from the argument rather than from column 0, since the WHERE
				// clause already guarantees they are equal.
				memberSubscriptionsInfo.MemberSubscriptionsID = memberSubscriptionsID;
				memberSubscriptionsInfo.MemberID = dr.GetInt32(1);
				// GetString throws on a database NULL, so this column must hold text for a
				// matching row.
				memberSubscriptionsInfo.SubscriptionsOptionsIDs = dr.GetString(2);
			}
			dr.Close();
			return memberSubscriptionsInfo;
		}

		/// <summary>
		/// 增加一个MemberSubscriptions
		/// </summary>
		/// <returns>成功返回新增ID</returns>
		public int AddMemberSubscriptions(int memberID, string subscriptionsOptionsIDs)
		{
			// On an empty table, Max returns NULL and its ToString is "", which the next line maps
			// to 1. With IDs 1 to 7 present, the result is "8".
			string minID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(MemberSubscriptionsID) + 1 FROM MemberSubscriptions").ToString();
			int memberSubscriptionsID = int.Parse(minID == "" ? "1" : minID.ToString());
			// Doubling quotes turns O'Neil into O''Neil inside the literal. A null
			// subscriptionsOptionsIDs throws here, before the try, instead of yielding -1.
			string sql = "INSERT INTO MemberSubscriptions (MemberSubscriptionsID,MemberID,SubscriptionsOptionsIDs) VALUES (" + memberSubscriptionsID + "," + memberID + ",'" + subscriptionsOptionsIDs.Replace("'", "''") + "')";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				// The computed ID is discarded and -1 signals that the insert failed.
				memberSubscriptionsID = -1;
			}
			return memberSubscriptionsID;
		}

		/// <summary>
		/// 更新一个MemberSubscriptions
		/// </summary>
		/// <returns>成功则返回更新个数</returns>
		public int UpdateMemberSubscriptions(int memberSubscriptionsID, int memberID, string subscriptionsOptionsIDs)
		{
			int result = 0;
			// Returns the number of rows affected, so 0 means no row had that ID and -1 means the
			// statement failed.
			string sql = "UPDATE MemberSubscriptions Set MemberID = " + memberID + ",SubscriptionsOptionsIDs = '" + subscriptionsOptionsIDs.Replace("'", "''") + "' Where MemberSubscriptionsID = " + memberSubscriptionsID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除一个MemberSubscriptions
		/// </summary>
		/// <param name="memberSubscriptionsID">要删除的行MemberSubscriptionsID</param>
		/// <returns>成功则返回影响行数</returns>
		public int DeleteMemberSubscriptions(int memberSubscriptionsID)
		{
			int result = 0;
			// Result follows the update's rule: rows deleted, 0 when the ID is absent, -1 on
			// error.
			string sql = "DELETE FROM MemberSubscriptions Where MemberSubscriptionsID = " + memberSubscriptionsID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

	}
}
