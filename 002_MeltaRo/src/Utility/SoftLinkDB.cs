/*
 * Reads and writes rows of the SoftDown_SoftLink table through the MeltaRoDB helper, building each
 * SQL statement as text and running it against MeltaRoDB.ConnectionString. List methods hand the
 * caller an open reader, and single-row reads copy one row into a SoftLinkDetails. Write methods
 * turn a caught database exception into a -1 result instead of throwing. New link IDs are the
 * current maximum plus one, computed and inserted under a shared lock so concurrent AddSoftLink
 * calls in one process take IDs one at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Web;
using System.Web.Caching;

namespace MeltaRo.Utility
{
	/// <summary>
	/// SoftLinkDB 的摘要说明
	/// </summary>
	public class SoftLinkDB
	{
		/// <summary>
		/// Static, so every SoftLinkDB instance shares it; it makes AddSoftLink's
		/// read-maximum-then-insert sequence run one call at a time, so two calls cannot read the
		/// same maximum.
		/// </summary>
		private static readonly object addLinkLock = new object();
		/// <summary>
		/// 获取指定软件目录的下载镜像的数量
		/// </summary>
		/// <param name="softID">指定的软件目录ID值</param>                
		/// <returns>下载镜像数量</returns>
		public int GetSoftLinkCount(int softID)
		{
			// softID is an int, so the concatenated text is only digits and an optional sign.
			// COUNT returns one row even when nothing matches, so a softID with no links gives 0,
			// not -1.
			string strSql = "SELECT COUNT(LinkID) FROM SoftDown_SoftLink WHERE SoftID = " + softID;
			int result = 0;

			try
			{
				// Any failure here is caught and reported as -1, including a null scalar whose
				// ToString throws, so callers must treat a negative count as an error.
				result = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 获取所有下载镜像
		/// </summary>
		/// <returns>返回包含下载镜像数据的SqlDataReader</returns>
		public SqlDataReader GetSoftLinks()
		{
			string strSql = "SELECT * FROM SoftDown_SoftLink ORDER BY LinkID";
			// The reader is returned open; the caller owns it and must close it after iterating.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return dr;
		}

		/// <summary>
		/// 获取指定软件目录下的所有下载镜像
		/// </summary>
		/// <param name="softID">软件目录ID</param>
		/// <returns>返回包含指定软件目录下的所有下载镜像数据的SqlDataReader</returns>
		public SqlDataReader GetSoftLinks(int softID)
		{
			// Same as the parameterless overload, but limited to one softID, still in ascending
			// LinkID order.
			string strSql = "SELECT * FROM SoftDown_SoftLink WHERE SoftID = " + softID + " ORDER BY LinkID";
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return dr;
		}

		/// <summary>
		/// 获取某一下载镜像详细信息
		/// </summary>
		/// <param name="softLinkID">指定的下载镜像ID值</param>
		/// <returns>返回该下载镜像的信息对象</returns>
		public SoftLinkDetails GetSoftLinkDetails(int softLinkID)
		{
			// Columns are read by position below, so the order in this SELECT must match the
			// GetXxx indexes.
			string strSql = "SELECT LinkID,LinkName,Address,Hits,AddTime,SoftID,Special,UserLevel FROM SoftDown_SoftLink WHERE	LinkID = " + softLinkID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			// Returned even when no row matches, so a missing link comes back with LinkID 0 and
			// null LinkName and Address rather than null.
			SoftLinkDetails details = new SoftLinkDetails();

			if (dr.HasRows)
			{
				dr.Read();

				// LinkID is taken from the argument, not column 0; the WHERE clause makes the two
				// equal.
				details.LinkID = softLinkID;
				details.LinkName = dr.GetString(1);
				details.Address = dr.GetString(2);
				details.Hits = dr.GetInt32(3);
				details.AddTime = dr.GetDateTime(4);
				details.SoftID = dr.GetInt32(5);
				details.Special = dr.GetInt32(6);
				details.UserLevel = dr.GetInt32(7);
			}

			dr.Close();

			return details;
		}

		/// <summary>
		/// 新增一个下载镜像
		/// </summary>
		/// <param name="linkName">下载镜像名称</param>
		/// <param name="address">下载镜像地址</param>
		/// <param name="hits">点击率</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="softID">所属软件目录</param>
		/// <param name="special">是否特价</param>
		/// <returns>系统最新分配的下载镜像ID</returns>
		public int AddSoftLink(string linkName, string address, int hits, DateTime addTime, int softID, int special, int userLevel)
		{
			int newLinkID;

			lock (addLinkLock)
			{
				// MAX over an empty table is NULL, which comes back as DBNull whose string form is
				// empty, so the next line falls back to 1; otherwise a highest LinkID of 41 yields
				// 42.
				string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(LinkID) + 1 FROM SoftDown_SoftLink").ToString();
				newLinkID = Int32.Parse(strSql == "" ? "1" : strSql.ToString());

				// Single quotes in linkName and address are doubled so each value stays inside its
				// SQL string literal; addTime is written in DateTime's default string form.
				strSql = "INSERT INTO SoftDown_SoftLink (LinkID,LinkName,Address,Hits,AddTime,SoftID,Special,UserLevel) VALUES (" +
					newLinkID + ",'" + linkName.Replace("'", "''") + "','" + address.Replace("'", "''") + "'," + hits + ",'" + addTime + "'," + softID + "," + special + "," + userLevel + ")";

				// Only the INSERT is guarded: if it fails, the computed ID is discarded and -1 is
				// returned, while an error from the MAX query above propagates to the caller.
				try
				{
					MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
				}
				catch
				{
					newLinkID = -1;
				}
			}

			return newLinkID;
		}

		/// <summary>
		/// 更新下载镜像所属软件目录
		/// </summary>
		/// <param name="softID">软件目录ID</param>
		/// <param name="tempID">未定义的软件目录</param>
		/// <returns>返回所影响的行数</returns>
		public int UpdateSoftLinks(int softID, int tempID)
		{
			int result = 0;

			try
			{
				// Reassigns every link whose SoftID is tempID to softID and returns how many rows
				// moved: 0 when none had tempID, -1 on error.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE SoftDown_SoftLink SET	SoftID = " + softID + " WHERE SoftID = " + tempID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 更新下载镜像信息
		/// </summary>
		/// <param name="linkID">下载镜像ID</param>
		/// <param name="linkName">下载镜像名称</param>
		/// <param name="address">下载镜像地址</param>
		/// <param name="addTime">添加时间</param>
		/// <param name="softID">下载镜像所属软件目录ID</param>
		/// <param name="special">是否为特价下载镜像</param>
		/// <returns>返回所影响的条数值</returns>
		public int UpdateSoftLink(int linkID, string linkName, string address, DateTime addTime, int softID, int special, int userLevel)
		{
			// Overwrites every column except LinkID and Hits, so the hit counter is kept across
			// edits.
			string strSql = "UPDATE SoftDown_SoftLink SET	LinkName = '" + linkName.Replace("'", "''") + "'," +
				"Address = '" + address.Replace("'", "''") + "',AddTime = '" + addTime + "',SoftID = " + softID + ",Special = " + special + ",UserLevel = " + userLevel + " WHERE LinkID = " + linkID;
			int result = 0;

			try
			{
				// Returns the number of rows changed: 0 when linkID matches nothing, -1 on a
				// database error.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}


		/// <summary>
		/// 删除下载镜像
		/// </summary>
		/// <param name="softLinkID">要删除的下载镜像ID</param>
		/// <returns>返回所影响的行数</returns>
		public int DeleteSoftLink(int softLinkID)
		{
			int result = 0;

			try
			{
				// Returns the rows removed: 0 for an unknown ID, -1 when the DELETE throws.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM SoftDown_SoftLink WHERE LinkID = " + softLinkID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}
	}
}
