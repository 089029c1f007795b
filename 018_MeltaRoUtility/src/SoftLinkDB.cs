/*
 * Reads and writes the SoftDown_SoftLink table of links attached to software entries, building SQL
 * by concatenation with integers as digits and text with single quotes doubled. Readers from
 * GetSoftLinks belong to the caller, while GetSoftLinkDetails closes its own. New LinkIDs are the
 * table maximum plus one, computed and inserted under a static lock, and most writes turn any
 * exception into -1.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 软件友情链接数据接口
	/// </summary>
	public class SoftLinkDB
	{
		/// <summary>
		/// Shared by all instances so that, within this process, reading Max(LinkID) and inserting
		/// with that value happen as one step.
		/// </summary>
		private static readonly object addLinkLock = new object();
		/// <summary>
		/// 得到某个软件的链接个数
		/// </summary>
		/// <param name="softID">软件ID</param>
		/// <returns>软件的链接个数</returns>
		public int GetSoftLinkCount(int softID)
		{
			string strSql = "SELECT COUNT(LinkID) FROM SoftDown_SoftLink WHERE SoftID = " + softID + "";
			
			int n = 0;
			try
			{
				// Any failure, including a null scalar whose ToString throws, returns -1 instead
				// of a count.
				n = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null).ToString());
			}
			catch
			{
				n =-1;
			}
			return n;
		}


		/// <summary>
		/// 得到友情链接
		/// </summary>
		/// <returns>友情链接列表</returns>
		public SqlDataReader GetSoftLinks()
		{
			string strSql = "SELECT * FROM SoftDown_SoftLink ORDER BY LinkID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
		}
		

		/// <summary>
		/// 得到软件的链接
		/// </summary>
		/// <param name="softID">软件ID</param>
		/// <returns>软件的链接列表</returns>
		public SqlDataReader GetSoftLinks(int softID)
		{
			string strSql = "SELECT * FROM SoftDown_SoftLink WHERE SoftID = " + softID + " ORDER BY LinkID";
			// The open reader goes to the caller, which must close it; only links of that software
			// are included, in ascending LinkID order.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
		}


		/// <summary>
		/// 得到友情链接详细信息
		/// </summary>
		/// <param name="softLinkID">友情链接ID</param>
		/// <returns>友情链接详细信息</returns>
		public SoftLinkDetails GetSoftLinkDetails(int softLinkID)
		{
			// The tab is only whitespace between WHERE and the condition. With no match, a default
			// SoftLinkDetails with LinkID 0 is returned.
			string strSql ="SELECT LinkID,LinkName,Address,Hits,AddTime,SoftID,Special,UserLevel FROM SoftDown_SoftLink WHERE"
					+ "\tLinkID = "+softLinkID;

			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			SoftLinkDetails detailLink = new SoftLinkDetails();
			if (reader.HasRows)
			{
				reader.Read();
				// LinkID comes from the argument, and the other columns are read by position in
				// SELECT order, so both must change together.
				detailLink.LinkID = softLinkID;
				detailLink.LinkName = reader.GetString(1);
				detailLink.Address = reader.GetString(2);
				detailLink.Hits = reader.GetInt32(3);
				detailLink.AddTime = reader.GetDateTime(4);
				detailLink.SoftID = reader.GetInt32(5);
				detailLink.Special = reader.GetInt32(6);
				detailLink.UserLevel = reader.GetInt32(7);
			}
			reader.Close();
			return detailLink;
		}


		/// <summary>
		/// 添加软件友情链接
		/// </summary>
		/// <param name="linkName">链接名称</param>
		/// <param name="address">链接地址</param>
		/// <param name="hits">点击数</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="softID">软件ID</param>
		/// <param name="special">是否是推荐链接</param>
		/// <param name="userLevel">会员限制:0表示不限制,1为金钻会员,2为高级会员,3为中级会员,4为初级会员</param>
		/// <returns> 成功返回 自动生成ID 号，否则返回 -1</returns>
		public int AddSoftLink(string linkName,string address,int hits,DateTime addTime,int softID,int special,int userLevel)
		{
			int linkID;
			lock (addLinkLock)
			{
				// An empty table gives a blank maximum and LinkID 1; a highest LinkID of 9 gives
				// 10. An exception in this query is not caught here.
				string max = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(LinkID) + 1 FROM SoftDown_SoftLink",null).ToString();
				linkID = int.Parse(max == "" ? "1" : max.ToString());
				string strSql;

				// addTime is inserted through its default ToString, so its text follows the
				// current culture, unlike the "s" pattern used for Score dates.
				strSql = "INSERT INTO SoftDown_SoftLink (LinkID,LinkName,Address,Hits,AddTime,SoftID,Special,UserLevel) VALUES (" + linkID 
						+ ",'" + linkName.Replace("'","''") + "','" + address.Replace("'","''") + "'," + hits + ",'" + addTime + "'," + softID + "," + special + "," + userLevel + ")";

				try
				{
					// The affected-row count is ignored, so success returns the computed linkID.
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
				}
				catch
				{
					linkID =-1;
				}
			}
			return linkID;
		}


		/// <summary>
		/// 更改软件的链接
		/// </summary>
		/// <param name="softID">软件ID</param>
		/// <param name="tempID">临时ID</param>
		/// <returns>成功返回 更改行数 ，否则返回 -1</returns>
		public int UpdateSoftLinks(int softID,int tempID)
		{
			int result = 0;
			try
			{
				// Moves every link filed under tempID to softID and returns how many were moved,
				// which is 0 if there were none.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE SoftDown_SoftLink SET\tSoftID = " + softID + " WHERE SoftID = " + tempID,null);
			}
			catch
			{
				result =-1;
			}
			return result;
		}


		/// <summary>
		/// 更新软件友情链接
		/// </summary>
		/// <param name="linkID">链接ID</param>
		/// <param name="linkName">链接名称</param>
		/// <param name="address">链接地址</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="softID">软件ID</param>
		/// <param name="special">是否推荐链接</param>
		/// <param name="userLevel">会员限制:0表示不限制,1为金钻会员,2为高级会员,3为中级会员,4为初级会员</param>
		/// <returns>成功返回 更新行数 ，否则返回 -1</returns>
		public int UpdateSoftLink(int linkID,string linkName,string address,DateTime addTime,int softID,int special,int userLevel)
		{
			string strSql;
			// Hits is left as stored, and every other column is overwritten, with addTime
			// formatted as in AddSoftLink.
			strSql = "UPDATE SoftDown_SoftLink SET\tLinkName = '" + linkName.Replace("'","''") + "'" 
					+ ",Address = '" + address.Replace("'","''") + "'"
					+ ",AddTime = '" + addTime + "'"
					+ ",SoftID = " + softID + ",Special = " + special
					+ ",UserLevel = " + userLevel
					+ " WHERE LinkID = " + linkID;

			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch
			{
				result =-1;
			}
			return result;
		}


		/// <summary>
		/// 删除友情链接
		/// </summary>
		/// <param name="softLinkID">软件友情链接ID</param>
		/// <returns>成功返回 删除行数 ，否则返回 -1</returns>
		public int DeleteSoftLink(int softLinkID)
		{
			int result = 0;
			try
			{
				// Returns 1 when the link existed, 0 when no row had that LinkID, and -1 on an
				// exception.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM SoftDown_SoftLink WHERE LinkID = " + softLinkID,null);
			}
			catch
			{
				result =-1;
			}
			return result;
		}

	}
}
