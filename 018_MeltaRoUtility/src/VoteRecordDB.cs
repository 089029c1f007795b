/*
 * Reads and writes the VoteRecord table through MeltaRoDB, each operation as one SQL statement
 * with its integer values formatted into the text. A new record receives the next VoteRecordID,
 * computed as the current maximum plus one. The write methods turn any exception into -1, and
 * GetVoteCount counts the records matching a member, an object and a vote type.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 投票记录数据访问类。
	/// </summary>	
	public class VoteRecordDB
	{
		/// <summary>
		/// 获取所有的投票记录
		/// </summary>
		public SqlDataReader GetVoteRecords()
		{
			// The caller owns the returned open reader and must close it.
			string strSQL = "SELECT * FROM VoteRecord ORDER BY VoteRecordID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text , strSQL);
		}
		/// <summary>
		/// 获取指定的投票记录详细信息
		/// </summary>
		/// <param name="voteRecordID">投票记录ID</param>
		/// <returns>投票记录详细信息</returns>
		public VoteRecordDetails GetVoteRecordDetails(int voteRecordID)
		{
			// An ID with no row yields a VoteRecordDetails whose fields are all 0, since they are
			// set only when a row is read.
			string strSQL = "SELECT VoteRecordID,MemberID,ObjID,VoteType FROM VoteRecord WHERE VoteRecordID = " + voteRecordID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text ,strSQL);
			VoteRecordDetails voteRecordDetails = new VoteRecordDetails();

			if (dr.HasRows)
			{
				dr.Read();
				voteRecordDetails.VoteRecordID = voteRecordID;
				voteRecordDetails.MemberID = dr.GetInt32(1);
				voteRecordDetails.ObjID = dr.GetInt32(2);
				voteRecordDetails.VoteType = dr.GetInt32(3);
			}
			dr.Close();
			return voteRecordDetails;
		}
		/// <summary>
		/// 添加投票记录
		/// </summary>
		/// <param name="memberID">会员ID</param>
		/// <param name="objID">被投票的对象</param>
		/// <param name="voteType">投票类型</param>
		/// <returns>成功返回投票记录ID，错误返回-1</returns>
		public int AddVoteRecord(int memberID, int objID, int voteType)
		{
			string strSQL = "SELECT Max(VoteRecordID) + 1 FROM VoteRecord";
            
			// This lookup and the parse below run outside the try block, so failures here
			// propagate instead of giving -1.
			string voteRecordID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text , strSQL).ToString();
			// An empty table makes MAX return NULL, whose string form is empty, so numbering
			// starts at 1; otherwise a maximum of 7 gives 8.
			int aDID = int.Parse(voteRecordID==""?"1":voteRecordID.ToString());//生成一个新的ID

			strSQL = "INSERT INTO VoteRecord (VoteRecordID,MemberID,ObjID,VoteType) VALUES (" +
				aDID + "," + memberID + "," + objID + "," + voteType + ")";

			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text , strSQL);
			}
			catch
			{
				// Any exception from the insert is reported as -1 instead of the generated ID.
				aDID = -1;
			}

			return aDID;
		}
		/// <summary>
		/// 更新投票记录
		/// </summary>
		/// <param name="voteRecordID">投票记录ID</param>
		/// <param name="memberID">会员ID</param>
		/// <param name="objID">被投票的对象</param>
		/// <param name="voteType">投票类型</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int UpdateVoteRecord(int voteRecordID, int memberID, int objID, int voteType)
		{
			int returnValue = 0;

			// All three fields are rewritten together; a voteRecordID that matches no row affects
			// nothing and returns 0.
			string strSQL = "UPDATE VoteRecord Set MemberID = " + memberID + ",ObjID = " + objID + ",VoteType = " + voteType + " Where VoteRecordID = " + voteRecordID;
      
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,  CommandType.Text , strSQL);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 删除投票记录
		/// </summary>
		/// <param name="voteRecordID">投票记录ID</param>
		/// <returns>成功返回影响的行数，错误返回-1</returns>
		public int DeleteVoteRecord(int voteRecordID)
		{
			int returnValue = 0;

			string strSQL = "DELETE FROM VoteRecord Where VoteRecordID = " + voteRecordID;
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,  CommandType.Text , strSQL);
			}
			catch
			{
				returnValue = -1;
			}
			return returnValue;
		}
		/// <summary>
		/// 获取指定的会员对指定对象的指定投票的记录数
		/// </summary>
		/// <param name="memberID">会员ID</param>
		/// <param name="objID">对象</param>
		/// <param name="voteType">投票类型</param>
		public int GetVoteCount(int memberID,int objID,int voteType)
		{
			// The scalar is unboxed straight to int with no try block, so a database error throws
			// in the caller; COUNT returns 0 rather than NULL when nothing matches.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"select count(VoteRecordID) from VoteRecord where MemberID = " + memberID + " and ObjID = " + objID + " and VoteType = " + voteType);
		}
	}
}
