/*
 * Holds one Storage stock-movement row in StorageDetails, and StorageDB pages, lists, reads, adds,
 * updates and deletes those rows with SQL text run through MeltaRoDB. Searching builds a WHERE
 * clause from a search type and keyword. It passes that clause, with the table name, key column
 * and sort clause, to the listpagetext stored procedure, which returns one page and reports the
 * total row count through an output parameter. Single-row reads fill a StorageDetails by column
 * position. Writes return an ID or a row count, with -1 when a database error is caught. Times are
 * written in the sortable "s" pattern.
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
	/// StorageDetails 的摘要说明
	/// </summary>
	public class StorageDetails
	{
		/// <summary>
		/// Primary key; AddStorage assigns it as the current table maximum plus one.
		/// </summary>
		public int StorageID;

		/// <summary>
		/// 商品编号
		/// </summary>
		public String ProductNo;

		/// <summary>
		/// 上期结余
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
	}

	/// <summary>
	/// StorageDB 的摘要说明
	/// </summary>
	public class StorageDB
	{
		/// <summary>
		/// 根据关键字和查询方式进行搜索
		/// </summary>
		/// <param name="keyword">关键字</param>
		/// <param name="searchType">1, 全部 2, 库存量不足 3, 商品编号 4, 库存区间</param>
		/// <param name="CurPage">当前页码</param>
		/// <param name="PageSize">每页数量</param>
		/// <param name="Products">产品总数</param>
		/// <returns>一个装有符合搜索条件的产品详细的DataSet</returns>
		public DataSet SearchStorages(string keyword, string searchType, int CurPage, int PageSize, ref int Products)
		{
			string strWhere = "";
			string strOrder = " ";
			// A searchType other than "1" to "4" leaves strWhere empty, and that empty string is
			// still sent to the stored procedure as the filter.
			switch (searchType)
			{
				case "1":
					strWhere = " 1 = 1 ";
					break;

				case "2":
					// Keeps Storage rows whose product has Status >= 0 and a Storage value at or
					// below its MiniNum in the Product table.
					strWhere = " ProductNo In (Select ProductNo From Product Where Status >= 0 And Storage <= MiniNum) ";
					break;

				case "3":
					// Substring match on ProductNo; a null keyword becomes an empty pattern that
					// matches every non-null ProductNo, and single quotes are doubled to stay
					// inside the literal.
					strWhere = " ProductNo Like '%" + (keyword ?? "").Replace("'", "''") + "%' ";
					break;

				case "4":
					// keyword must be non-null and contain '^' in the form low^high, because rs[1]
					// is read unconditionally.
					String[] rs = keyword.Split('^');
					int low, high;
					// Each bound is kept only if it parses as an integer and is then re-emitted
					// from that integer, so only digits and a sign reach the SQL; a non-numeric
					// bound becomes empty and is treated as absent.
					rs[0] = Int32.TryParse(rs[0], out low) ? low.ToString() : "";
					rs[1] = Int32.TryParse(rs[1], out high) ? high.ToString() : "";
					string rq = "";
					// Examples: "10^50" gives Storage Between 10 And 50, "10^" gives >= 10, "^50"
					// gives <= 50, and "^" or two non-numbers give 1 <> 1, which matches nothing.
					if (rs[0] != "" && rs[1] != "")
						rq = " And Storage Between " + rs[0] + " And " + rs[1];
					else if (rs[0] != "")
						rq = " And Storage >=" + rs[0];
					else if (rs[1] != "")
						rq = " And Storage <=" + rs[1];
					else
						rq = " And 1 <> 1";
					// The range tests Product.Storage, not a column of the Storage table; the
					// outer filter then picks Storage rows by ProductNo.
					strWhere = " ProductNo In (Select ProductNo From Product Where Status >= 0" + rq + ") ";
					break;
			}
			// Highest StorageID first; this replaces the placeholder set above.
			strOrder = " ORDER BY StorageID DESC";

			// Later code uses these positions: index 8 is the output total, read back after
			// execution.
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
			// These name the table and the key column the procedure pages over; @total receives
			// the WHERE text and @sort the full ORDER BY text.
			paras[2].Value = "Storage";
			paras[3].Value = "StorageID";
			paras[4].Value = strWhere;
			paras[5].Value = strOrder;
			paras[6].Value = "*";
			paras[7].Value = "*";
			// @rows is the only output parameter, and its value is available only after
			// ExecuteDataset has run the procedure.
			paras[8].Direction = ParameterDirection.Output;
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", paras);
			// Writes the total number of matching rows into the caller's ref argument, for example
			// to work out the page count; Convert.ToInt32 throws if the procedure leaves the value
			// as DBNull.
			Products = Convert.ToInt32(paras[8].Value);
			return ds;
		}

		/// <summary>
		/// 获取所有入库出库记录
		/// </summary>
		/// <returns>返回包含入库出库数据的SqlDataReader</returns>
		public SqlDataReader GetStorages()
		{
			string strSql = "SELECT * FROM Storage ORDER BY StorageID";
			// Returns an open reader over every Storage row; the caller must close it.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return dr;
		}

		/// <summary>
		/// 获取某一入库出库报道详细信息
		/// </summary>
		/// <param name="storageID">指定的入库出库报道编号值</param>
		/// <returns>返回该入库出库报道的信息对象</returns>
		public StorageDetails GetStorageDetails(int storageID)
		{
			// Column order must match the positional GetXxx calls below.
			string strSql = "SELECT StorageID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark FROM Storage WHERE	StorageID = " + storageID;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			// An unknown storageID returns this default object, with StorageID 0 and null strings,
			// not null.
			StorageDetails details = new StorageDetails();

			if (dr.HasRows)
			{
				dr.Read();

				details.StorageID = storageID;
				details.ProductNo = dr.GetString(1);
				details.Amount = dr.GetInt32(2);
				details.Warehousing = dr.GetInt32(3);
				details.Leave = dr.GetInt32(4);
				details.MemberID = dr.GetInt32(5);
				details.Times = dr.GetDateTime(6);
				details.Remark = dr.GetString(7);
			}

			dr.Close();

			return details;
		}

		/// <summary>
		/// 新增一软件入库出库报道
		/// </summary>
		/// <param name="productNo">产品序列号</param>
		/// <param name="amount">上期结余</param>
		/// <param name="warehousing">入库数量</param>
		/// <param name="leave">出库数量</param>
		/// <param name="memberID">操作人</param>
		/// <param name="times">操作时间</param>
		/// <param name="remark">备注</param>
		/// <returns>系统最新分配的入库出库ID</returns>
		public int AddStorage(string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark)
		{
			// An empty table makes MAX return NULL, read as an empty string and replaced by 1; a
			// highest ID of 7 gives 8. This query runs outside the try, so its failures propagate
			// to the caller.
			string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(StorageID) + 1 FROM Storage").ToString();
			int newStorageID = Int32.Parse(strSql == "" ? "1" : strSql.ToString());

			

			try
			{
				// times uses the "s" pattern yyyy-MM-ddTHH:mm:ss, which SQL Server reads the same
				// under any language setting; productNo and remark have single quotes doubled.
				strSql = "INSERT INTO Storage (StorageID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark) VALUES (" +
				newStorageID + ",'" + productNo.Replace("'", "''") + "'," + amount + "," + warehousing + "," + leave + "," + memberID + ",'" + times.ToString("s") + "','" + remark.Replace("'", "''") + "')";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// A failed INSERT discards the computed ID and reports -1.
				newStorageID = -1;
			}

			return newStorageID;
		}


		/// <summary>
		/// 更新入库出库
		/// </summary>
		/// <param name="storageID">入库出库</param>
		/// <param name="productNo">产品序列号</param>
		/// <param name="amount">上期结余</param>
		/// <param name="warehousing">入库数量</param>
		/// <param name="leave">出库数量</param>
		/// <param name="memberID">操作人</param>
		/// <param name="times">操作时间</param>
		/// <param name="remark">备注</param>
		/// <returns>返回所影响的条数值</returns>
		public int UpdateStorage(int storageID, string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark)
		{
			// Overwrites every non-key column of the row identified by storageID with the given
			// values.
			string strSql = "UPDATE Storage SET	ProductNo = '" + productNo.Replace("'", "''") + "'," + 
				"Amount = " + amount + ",Warehousing = " + warehousing + ",Leave = " + leave + ",MemberID = " + memberID + ",Times = '" + times.ToString("s") + "'," + 
				"Remark = '" + remark.Replace("'", "''") + "' WHERE StorageID = " + storageID;
			int result = 0;

			try
			{
				// Rows changed: 0 if storageID is unknown, -1 on a database error.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}


		/// <summary>
		/// 删除入库出库
		/// </summary>
		/// <param name="storageID">要删除的入库出库</param>
		/// <returns>返回所影响的行数</returns>
		public int DeleteStorage(int storageID)
		{
			string strSql = "DELETE FROM Storage WHERE StorageID = " + storageID;
			int result = 0;

			try
			{
				// Rows removed: 0 for an unknown ID, -1 when the DELETE throws.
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
