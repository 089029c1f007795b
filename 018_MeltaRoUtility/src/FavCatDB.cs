/*
 * Reads and writes rows of the FavCat table, where each row is a named favourites category owned
 * by a member, through the MeltaRoDB helper with SQL text built by string concatenation.
 * FavCatDetails carries one row's three columns; both detail lookups fill it and leave it at its
 * defaults when no row matches. The insert, update and delete methods turn an exception from their
 * main statement into -1. AddFavCat picks its own new ID, one above the current maximum. Deleting
 * a category first detaches the member's Favorite rows from it by resetting their FavCatID to 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	public class FavCatDetails
	{
		public int FavCatID;
		public string CatName;
		public int MemberID;
	}

	/// <summary>
	/// FavCatDB差异访问数据库类
	/// </summary>
	public class FavCatDB
	{
		#region FavCat

		/// <summary>
		/// 得到会员收藏夹
		/// </summary>
		/// <param name="memberID">会员号</param>
		/// <returns>会员的所有收藏分类</returns>
		public SqlDataReader GetMemberFavCats(int memberID)
		{
			// Returns every column of each category the member owns, in ascending FavCatID order;
			// the reader is handed back open, so the caller must close it.
			string queryString = "SELECT * FROM FavCat WHERE MemberID = "+memberID+" ORDER BY FavCatID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);
		}

		/// <summary>
		/// 读取收藏分类明细
		/// </summary>
		/// <param name="favCatID">收藏分类ID</param>
		/// <returns>收藏分类信息</returns>
		public FavCatDetails GetFavCatDetails(int favCatID)
		{
			string queryString = "SELECT FavCatID,CatName,MemberID FROM FavCat WHERE FavCatID = "+favCatID;
			SqlDataReader dr= MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);

			// When no row matches, the object is returned as constructed, with FavCatID 0 and
			// CatName null, so callers can check for those defaults.
			FavCatDetails favCatDetails = new FavCatDetails();
			if(dr.HasRows)
			{
				dr.Read();
				// FavCatID is taken from the argument, not from column 0; ordinals 1 and 2 follow
				// the SELECT list, so reordering that list shifts them.
				favCatDetails.FavCatID = favCatID;
				favCatDetails.CatName = dr.GetString(1);
				favCatDetails.MemberID = dr.GetInt32(2);
			}
			dr.Close();

			return favCatDetails;
		}

		/// <summary>
		/// 读取收藏分类明细
		/// </summary>
		/// <param name="favCatID">收藏分类ID</param>
		/// <param name="memberID">memberID</param>
		/// <returns>收藏分类信息</returns>
		public FavCatDetails GetFavCatDetails(int favCatID,int memberID)
		{
			// The MemberID condition limits the lookup to the caller's own category: another
			// member's FavCatID gives the same empty object as a missing one.
			string queryString = "SELECT FavCatID,CatName,MemberID FROM FavCat WHERE FavCatID = "+favCatID+" AND MemberID = "+memberID;
			SqlDataReader dr= MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);

			FavCatDetails favCatDetails = new FavCatDetails();
			if(dr.HasRows)
			{
				dr.Read();
				favCatDetails.FavCatID = favCatID;
				favCatDetails.CatName = dr.GetString(1);
				favCatDetails.MemberID = dr.GetInt32(2);
			}
			dr.Close();
			return favCatDetails;
		}

		/// <summary>
		/// 增加会员收藏分类
		/// </summary>
		/// <param name="catName">分类名称</param> 
		/// <param name="memberID">会员号</param> 
		/// <returns>-1(添加出错),>0(收藏分类编号)</returns>
		public int AddFavCat(string catName,int memberID)		
		{
			// The new ID is one above the highest existing one, so a highest value of 7 gives 8.
			// An empty-string result is mapped to ID 1.
			object idObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, "SELECT Max(FavCatID) + 1 FROM FavCat"); 
			string Id = idObj.ToString();				
			int Id1 = int.Parse(Id == "" ? "1" : Id.ToString());

			// Doubling single quotes keeps a name such as Kids' toys from ending the SQL string
			// literal early.
			string sqlString = "INSERT INTO FavCat (FavCatID,CatName,MemberID) VALUES ("+Id1+",'"+catName.Replace("'","''")+"',"+memberID+")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
			}
			catch
			{
				// A failed insert reports -1 instead of the ID chosen above.
				Id1 = -1;
			}
			return Id1;
		}
		
		/// <summary>
		/// 更新会员收藏分类
		/// </summary>
		/// <param name="favCatID">会员收藏ID</param>
		/// <param name="catName">收藏名称</param>
		/// <param name="memberID">会员号</param>
		/// <returns>返回是否更新成功</returns>
		public int UpdateFavCat(int favCatID,string catName,int memberID)
		{
			int result = 0;
			// Returns the number of rows changed: 0 when the ID does not belong to this member, -1
			// if the statement throws. MemberID is set to the value the WHERE clause already
			// requires.
			string sqlString = "UPDATE FavCat Set CatName = '"+catName.Replace("'","''")+"',MemberID = "+memberID+" Where FavCatID = "+favCatID+" AND MemberID = "+memberID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 删除收藏分类
		/// </summary>
		/// <param name="favCatID">会员收藏分类ID</param>
		/// <param name="memberID">会员号</param>
		/// <returns>是否删除</returns>
		public int DeleteFavCat(int favCatID,int memberID)
		{	
			int result = 0;
			// This member's favourites filed under the category are moved to FavCatID 0 before the
			// category row is removed. An exception from this statement is not caught and reaches
			// the caller.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE Favorite SET FavCatID = 0 WHERE FavCatID = "+favCatID+" AND MemberID = "+memberID,null);

			string sqlString = "DELETE FROM FavCat Where FavCatID = "+favCatID+" AND MemberID = "+memberID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString,null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		#endregion
	}
}
