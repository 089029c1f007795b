/*
 * Models a StorageCheck stock-count row, which has the same quantity columns as a Storage row plus
 * an Issue period label. StorageCheckDB provides the matching page, list, read, add, update and
 * delete operations over MeltaRoDB. Searches pick a WHERE clause by search type and pass it to the
 * listpagetext stored procedure, which fills one page and returns the total count through its
 * output parameter. GetIssue lists the distinct periods, and any of those values can be sent back
 * as the keyword of a type "2" search. New IDs are the table maximum plus one, and caught write
 * errors become -1.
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
	/// StorageCheckDetails 的摘要说明
	/// </summary>
	public class StorageCheckDetails
	{
		/// <summary>
		/// Primary key; AddStorageCheck assigns it as the table maximum plus one.
		/// </summary>
		public int StorageCheckID;

		/// <summary>
		/// 商品编号
		/// </summary>
		public String ProductNo;

		/// <summary>
		/// 期初数量
		/// </summary>
		public int Amount;

		/// <summary>
		/// 入库数量
		/// </summary>
		public int Warehousing;

		/// <summary>
		/// 销售数量
		/// </summary>
		public int Leave;

		/// <summary>
		/// 操作人
		/// </summary>
		public int MemberID;

		/// <summary>
		/// 操作时间
		/// </summary>
		public DateTime Times;

		/// <summary>
		/// 备注
		/// </summary>
		public String Remark;

		/// <summary>
		/// 期数
		/// </summary>
		public String Issue;
	}

	/// <summary>
	/// StorageCheckDB 的摘要说明
	/// </summary>
	public class StorageCheckDB
	{
		/// <summary>
		/// 根据关键字和查询方式进行搜索
		/// </summary>
		/// <param name="keyword">关键字</param>
		/// <param name="CurPage">当前页码</param>
		/// <param name="PageSize">每页数量</param>
		/// <param name="Products">产品总数</param>
		/// <returns>一个装有符合搜索条件的产品详细的DataSet</returns>
		public DataSet SearchStorageChecks(string keyword, string searchType, int CurPage, int PageSize, ref int Products)
		{
			string strWhere = "";
			string strOrder = " ";
			// Only types "1" to "3" set a filter; any other value sends an empty WHERE text to the
			// procedure.
			switch (searchType)
			{
				case "1":
					strWhere = " 1 = 1 ";
					break;

				case "2":
					// Exact match on Issue; a null keyword matches rows whose Issue is the empty
					// string, and single quotes are doubled.
					strWhere = " Issue = '" + (keyword ?? "").Replace("'", "''") + "' ";
					break;

				case "3":
					// Substring match on ProductNo; for example, keyword A1 builds ProductNo Like
					// '%A1%'.
					strWhere = " ProductNo Like '%" + (keyword ?? "").Replace("'", "''") + "%' ";
					break;
			}
			// Highest StorageCheckID first.
			strOrder = " ORDER BY StorageCheckID DESC";

			// Same parameter layout as the Storage search; index 8 (@rows) is the output read
			// after the call.
			SqlParameter[] paras = new SqlParameter[]{
				new SqlParameter("@pagerows",SqlDbType.Int),
				new SqlParameter("@pageindex",SqlDbType.Int),
				new SqlParameter("@tab",SqlDbType.NVarChar,500),
				new SqlParameter("@keyid",SqlDbType.NVarChar,50),
				new SqlParameter("@total",SqlDbType.NVarChar,3000),
				new SqlParameter("@sort",SqlDbType.NVarChar,50),
				new SqlParameter("@kid",SqlDbType.NVarChar,200),
				new SqlParameter("@tt",SqlDbType.NVarChar,50),
				new SqlParameter("@rows",SqlDbType.Int)
				};
			paras[0].Value = PageSize;
			paras[1].Value = CurPage;
			// Only the table name and key column differ from the Storage search.
			paras[2].Value = "StorageCheck";
			paras[3].Value = "StorageCheckID";
			paras[4].Value = strWhere;
			paras[5].Value = strOrder;
			paras[6].Value = "*";
			paras[7].Value = "*";
			paras[8].Direction = ParameterDirection.Output;
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", paras);
			// Total number of matching rows across all pages, written back into the caller's ref
			// argument.
			Products = Convert.ToInt32(paras[8].Value);
			return ds;
		}

		/// <summary>
		/// 获取所有库存期数
		/// </summary>
		/// <returns>返回包含期数数据的SqlDataReader</returns>
		public SqlDataReader GetIssue()
		{
			// Returns each distinct Issue once, sorted descending as text, so the labels 9 and 10
			// come back with 9 first.
			string strSql = "Select Distinct Issue From StorageCheck Order By Issue Desc";
			// The reader is returned open; the caller must close it.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return dr;
		}

		/// <summary>
		/// 获取所有盘点记录
		/// </summary>
		/// <returns>返回包含盘点数据的SqlDataReader</returns>
		public SqlDataReader GetStorageChecks()
		{
			string strSql = "SELECT * FROM StorageCheck ORDER BY StorageCheckID";
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return dr;
		}

		/// <summary>
		/// 获取某一次盘点记录详细信息
		/// </summary>
		/// <param name="storageCheckID">指定的盘点记录编号值</param>
		/// <returns>返回该盘点记录的信息对象</returns>
		public StorageCheckDetails GetStorageCheckDetails(int storageCheckID)
		{
			// The positional reads below depend on this column order; Issue is column 8.
			string strSql = "SELECT StorageCheckID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark,Issue FROM StorageCheck WHERE	StorageCheckID = " + storageCheckID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			// An unknown ID yields this default object, with StorageCheckID 0 and null strings.
			StorageCheckDetails details = new StorageCheckDetails();

			if (dr.HasRows)
			{
				dr.Read();

				details.StorageCheckID = storageCheckID;
				details.ProductNo = dr.GetString(1);
				details.Amount = dr.GetInt32(2);
				details.Warehousing = dr.GetInt32(3);
				details.Leave = dr.GetInt32(4);
				details.MemberID = dr.GetInt32(5);
				details.Times = dr.GetDateTime(6);
				details.Remark = dr.GetString(7);
				details.Issue = dr.GetString(8);
			}

			dr.Close();

			return details;
		}

		/// <summary>
		/// 新增一软件盘点记录
		/// </summary>
		/// <param name="productNo">产品序列号</param>
		/// <param name="amount">期初数量</param>
		/// <param name="warehousing">入库数量</param>
		/// <param name="leave">出库数量</param>
		/// <param name="memberID">操作人</param>
		/// <param name="times">操作时间</param>
		/// <param name="remark">备注</param>
		/// <param name="issue">期数</param>
		/// <returns>系统最新分配的盘点记录ID</returns>
		public int AddStorageCheck(string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark, string issue)
		{
			// NULL from MAX on an empty table becomes an empty string and then 1; a highest ID of
			// 12 gives 13. Failures in this query are not caught.
			string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(StorageCheckID) + 1 FROM StorageCheck").ToString();
			int newStorageCheckID = Int32.Parse(strSql == "" ? "1" : strSql.ToString());

			try
			{
				// All three text fields have single quotes doubled, and times uses the "s"
				// pattern.
				strSql = "INSERT INTO StorageCheck (StorageCheckID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark,Issue) VALUES (" +
				newStorageCheckID + ",'" + productNo.Replace("'", "''") + "'," + amount + "," + warehousing + "," + leave + "," + memberID + ",'" + times.ToString("s") + "','" + remark.Replace("'", "''") + "','" + issue.Replace("'", "''") + "')";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// A failed INSERT discards the computed ID and returns -1.
				newStorageCheckID = -1;
			}

			return newStorageCheckID;
		}


		/// <summary>
		/// 更新盘点记录
		/// </summary>
		/// <param name="storageCheckID">盘点记录ID</param>
		/// <param name="productNo">产品序列号</param>
		/// <param name="amount">期初数量</param>
		/// <param name="warehousing">入库数量</param>
		/// <param name="leave">出库数量</param>
		/// <param name="memberID">操作人</param>
		/// <param name="times">操作时间</param>
		/// <param name="remark">备注</param>
		/// <param name="issue">期数</param>
		/// <returns>返回所影响的条数值</returns>
		public int UpdateStorageCheck(int storageCheckID, string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark, string issue)
		{
			// Rewrites every column except the key, including Issue, for the given storageCheckID.
			string strSql = "UPDATE StorageCheck SET	ProductNo = '" + productNo.Replace("'", "''") + "'," + 
				"Amount = " + amount + ",Warehousing = " + warehousing + ",Leave = " + leave + ",MemberID = " + memberID + ",Times = '" + times.ToString("s") + "'," + 
				"Remark = '" + remark.Replace("'", "''") + "',Issue = '" + issue.Replace("'", "''") + "' WHERE StorageCheckID = " + storageCheckID;
			int result = 0;

			try
			{
				// Rows changed: 0 when the ID is unknown, -1 on a database error.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}


		/// <summary>
		/// 删除盘点记录
		/// </summary>
		/// <param name="storageCheckID">要删除的盘点记录</param>
		/// <returns>返回所影响的行数</returns>
		public int DeleteStorageCheck(int storageCheckID)
		{
			string strSql = "DELETE FROM StorageCheck WHERE StorageCheckID = " + storageCheckID;
			int result = 0;

			try
			{
				// Rows removed: 0 for an unknown ID, -1 when the DELETE fails.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}
	}
}
