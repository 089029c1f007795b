/*
 * Stores and fetches purchase records in the BuyRecored table. Single-record reads, inserts,
 * updates and deletes build inline SQL: strings are quoted by doubling single quotes and ID lists
 * are filtered through CleanIDs. The paged list comes from the shared listpagetext procedure. New
 * IDs are computed as MAX+1 in a separate query before the insert. Insert, update and delete
 * report failures as -1 rather than by throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 抢购记录业务数据库操作类
	/// </summary>
	public class BuyRecoredDB
	{
		
		/// <summary>
		/// 获取抢购记录列表
		/// </summary>
		/// <returns>抢购记录列表</returns>
		public SqlDataReader GetBuyRecoreds()
		{
			string strSql;
			
			SqlDataReader dr;
			
			strSql = "SELECT * FROM BuyRecored ORDER BY BuyRecoredID";
			
			// The reader is returned still open; the caller owns it and must close it, since
			// nothing here does.
			dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text ,strSql ,null);
				
			return dr;
		}
		
		/// <summary>
		/// 获取一个抢购记录详细信息
		/// </summary>
		/// <param name="buyRecoredID">抢购记录编号</param>
		/// <returns>抢购记录详细信息</returns>
		public BuyRecoredDetails GetBuyRecoredDetails(int buyRecoredID)
		{
			string strSql;
			SqlDataReader dr;
			BuyRecoredDetails buyRecoredDetails;
				
			// The column order in this SELECT fixes the ordinals read below; adding or moving a
			// column means renumbering every Get call.
			strSql = "SELECT BuyRecoredID,OrderID,PdtID,PdtName,Quantity,MemberID,MemberName,BuyerName,Address,Phone,BuyTime,Type,Status " +
					 "FROM BuyRecored " +
					 "WHERE BuyRecoredID = ";
				
			strSql += buyRecoredID;
				
			dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text ,strSql ,null );
			buyRecoredDetails = new BuyRecoredDetails();
			// When no row matches, a fresh details object with default values is returned instead
			// of null; its BuyRecoredID stays 0, and that is how a missing record shows.
			if (dr.HasRows)
			{
				dr.Read();
					
				buyRecoredDetails.BuyRecoredID = buyRecoredID;
				// The typed getters throw on NULL column values, so every column read here must
				// hold a value in the row.
				buyRecoredDetails.OrderID = dr.GetInt32(1);
				buyRecoredDetails.PdtID = dr.GetInt32(2);
				buyRecoredDetails.PdtName = dr.GetString(3);
				buyRecoredDetails.Quantity = dr.GetInt32(4);
				buyRecoredDetails.MemberID = dr.GetInt32(5);
				buyRecoredDetails.MemberName = dr.GetString(6);
				buyRecoredDetails.BuyerName = dr.GetString(7);
				buyRecoredDetails.Address = dr.GetString(8);
				buyRecoredDetails.Phone = dr.GetString(9);
				buyRecoredDetails.BuyTime = dr.GetDateTime(10);
				// Type is true only when the column's text form is exactly "1".
				buyRecoredDetails.Type = dr.GetValue(11).ToString() == "1" ? true : false;
				buyRecoredDetails.Status = dr.GetInt32(12);
			}
			dr.Close();
				
			return buyRecoredDetails;
		}
			
		/// <summary>
		/// 添加一个抢购记录
		/// </summary>
		/// <param name="orderID">订单编号</param>
		/// <param name="pdtID">商品编号</param>
		/// <param name="pdtName">商品名称</param>
		/// <param name="quantity">购买数量</param>
		/// <param name="memberID">会员编号</param>
		/// <param name="memberName">会员名称</param>
		/// <param name="buyerName">收货人姓名</param>
		/// <param name="address">地址</param>
		/// <param name="phone">联系电话</param>
		/// <param name="buyTime">购买时间</param>
		/// <param name="type">类型</param>
		/// <param name="status">状态</param>
		/// <returns>插入抢购记录成功返回自动编号，否则返回-1</returns>
		public int AddBuyRecored(int orderID, int pdtID, string pdtName, int quantity, int memberID, string memberName, string buyerName, string address, string phone, DateTime buyTime, bool type, int status)
		{
			string strSql;
			
			///生成编号
			strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString ,CommandType.Text, "SELECT Max(BuyRecoredID) + 1 FROM BuyRecored", null).ToString();
			int buyRecoredID = int.Parse((strSql=="")?"1":strSql.ToString());
			
			strSql = "INSERT INTO BuyRecored (BuyRecoredID,OrderID,PdtID,PdtName,Quantity,MemberID,MemberName,BuyerName,Address,Phone,BuyTime,Type,Status) VALUES (" +
					buyRecoredID + "," +
					orderID + "," +
					pdtID + ",'" +
					pdtName.Replace("'","''") + "'," +
					quantity + "," +
					memberID + ",'" +
					memberName.Replace("'","''") + "','" +
					buyerName.Replace("'","''") + "','" +
					address.Replace("'","''") + "','" +
					phone.Replace("'","''") + "','" +
					buyTime.ToString("s") + "'," +
					(type?1:0) + "," +
					status + ")";
				
			
			// If the insert throws, -1 replaces the computed ID, so a non-negative return means
			// the row was written.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text, strSql, null);
			}
			catch
			{
				buyRecoredID = -1;
			}
			
			return buyRecoredID;

		}
		/// <summary>
		/// 更新一个抢购记录
		/// </summary>
		/// <param name="buyRecoredID">抢购记录ID</param>
		/// <param name="orderID">订单编号</param>
		/// <param name="pdtID">商品编号</param>
		/// <param name="pdtName">商品名称</param>
		/// <param name="quantity">购买数量</param>
		/// <param name="memberID">会员编号</param>
		/// <param name="memberName">会员名称</param>
		/// <param name="buyerName">收货人姓名</param>
		/// <param name="address">地址</param>
		/// <param name="phone">联系电话</param>
		/// <param name="buyTime">购买时间</param>
		/// <param name="type">类型</param>
		/// <param name="status">状态</param>
		/// <returns>返回受影响的行数,出错返回-1</returns>
		public int UpdateBuyRecored(int buyRecoredID, int orderID, int pdtID, string pdtName, int quantity, int memberID, string memberName, string buyerName, string address, string phone, DateTime buyTime, bool type, int status)
		{
			int returnValue = 0;
			
			string strSql;
				
			// Every column except the key is overwritten, so callers must pass the full record,
			// not just the changed fields.
			strSql = "UPDATE BuyRecored Set " +
					 "OrderID = " + orderID + "," +
					 "PdtID = " + pdtID + "," +
					 "PdtName = '" + pdtName.Replace("'","''") + "'," +
					 "Quantity = " + quantity + "," +
					 "MemberID = " + memberID + "," +
					 "MemberName = '" + memberName.Replace("'","''") + "'," +
					 "BuyerName = '" + buyerName.Replace("'","''") + "'," +
					 "Address = '" + address.Replace("'","''") + "'," +
					 "Phone = '" + phone.Replace("'","''") + "'," +
					 "BuyTime = '" + buyTime.ToString("s") + "'," +
					 "Type = " + (type?1:0) + "," +
					 "Status = " + status +
					 " Where BuyRecoredID = " + buyRecoredID;
				
			// Returns 0 when no row has that ID and -1 when the statement throws.
			try
			{
					returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text, strSql, null);
			}
			catch
			{
				returnValue = -1;
			}
			
			return returnValue;
		}
		/// <summary>
		/// 获取抢购记录列表
		/// </summary>
		/// <param name="pid">商品编号,为0时不限</param>
		/// <param name="strWhere">附加条件</param>
		/// <param name="CurPage">当前页码</param>
		/// <param name="PageSize">每页记录数</param>
		/// <param name="TotalCount">总记录数</param>
		/// <returns>返回结果集</returns>
		public DataSet GetList(int pid ,string strWhere ,int CurPage ,int PageSize ,ref int TotalCount)
		{	
			// The base filter PdtID <> 0 is always present, so records with product 0 never
			// appear. strWhere is appended unchanged after it and must begin with a connector such
			// as " and ".
			string where=" PdtID <> 0 ";
			if(pid!=0){
				where+=" and PdtID = "+pid;
			}
						
			where+=strWhere;
			
			///构造参数
			SqlParameter[] parms = 
									{
										new SqlParameter("@pagerows" ,SqlDbType.Int),
										new SqlParameter("@pageindex" ,SqlDbType.Int),
										new SqlParameter("@tab" ,SqlDbType.NVarChar,50),
										new SqlParameter("@keyid" ,SqlDbType.NVarChar,50),
										new SqlParameter("@total" ,SqlDbType.NVarChar,4000),
										new SqlParameter("@sort" ,SqlDbType.NVarChar,50),
										new SqlParameter("@kid" ,SqlDbType.NVarChar,200),
										new SqlParameter("@tt" ,SqlDbType.NVarChar,50),
										new SqlParameter("@rows" ,SqlDbType.Int),
										
									};
			///设置输入参数
			parms[0].Value = PageSize;
			// The parameters are bound by name. The table name, key column, built filter, order
			// clause and two column lists are all handed to listpagetext as text.
			parms[1].Value = CurPage;
			parms[2].Value = "BuyRecored";
			parms[3].Value ="BuyRecoredID";
			parms[4].Value = where;
			parms[5].Value = "order by BuyTime desc" ;
			parms[6].Value = "*";
			parms[7].Value = "*";
			
			///设置输出参数
			parms[8].Direction = ParameterDirection.Output;
			
			///调用存储过程
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext",parms);
			
			///返回值
			TotalCount = Convert.ToInt32(parms[8].Value);
			
			return ds;
		}
		/// <summary>
		/// 删除抢购记录
		/// </summary>
		/// <param name="ids">抢购记录ID，多个间用英文逗号相隔</param>
		/// <returns>返回受影响的行数,出错返回-1</returns>
		public int DeleteBuyRecored(string ids)
		{
			int returnValue = 0;
		
			// CleanIDs keeps only digits and commas, so "1, 2a" becomes "1,2". An empty result
			// leaves IN () as invalid SQL, which the catch turns into -1.
			string strSql = "DELETE FROM BuyRecored Where BuyRecoredID IN (" + CleanIDs(ids) + ")" ;
				
			try
			{
				returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text, strSql, null);
				
				
			}
			catch
			{
				returnValue = -1;
			}
			
			return returnValue;
		}

		/// <summary>
		/// 过滤编号列表，只保留数字和逗号
		/// </summary>
		/// <param name="ids">编号列表</param>
		/// <returns>过滤后的编号列表</returns>
		private static string CleanIDs(string ids)
		{
			// Null yields an empty string. Separators other than commas are dropped rather than
			// treated as delimiters, so "4 5" becomes "45".
			if (ids == null)
				return "";
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (char c in ids)
			{
				if ((c >= '0' && c <= '9') || c == ',')
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
