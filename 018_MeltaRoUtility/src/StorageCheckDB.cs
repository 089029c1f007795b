/*
 * Reads and writes StorageCheck rows. Single-row add, update and delete build SQL text with
 * integers inlined, strings quote-doubled and dates in the culture-independent "s" format. Paged
 * search and the batch add instead pass their values as parameters and read results back from
 * output parameters. Readers from the Get methods stay open for the caller to close, and no method
 * keeps state between calls.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using MeltaRo.DBUtility;
using MeltaRo.Common;


namespace MeltaRo.Utility
{
	/// <summary>
	/// Data access for StorageCheck rows, mixing SQL text and stored procedures through MeltaRoDB.
	/// </summary>
	public class StorageCheckDB
	{
		public DataSet SearchStorageChecks(string keyword, string searchType, int CurPage, int PageSize,ref int Products)
		{

			string strTemp="";
			string strSort =" ";
			string safeKeyword = keyword == null ? "" : keyword.Replace("'", "''");

			switch(searchType)
			{
				case "1":
					strTemp = " 1 = 1 ";
					break;
				case "2":
					strTemp  = " Issue = '"+safeKeyword+"' ";
                    break;
				case "3":
					strTemp  = " ProductNo Like '%"+safeKeyword+"%' ";
					break;
			}

			
			strSort =" ORDER BY StorageCheckID DESC";	
			// The output @rows is the ninth entry and is read back by index, converted to int and
			// written into Products.
			SqlParameter[] param= new SqlParameter[]{new SqlParameter("@pagerows",SqlDbType.Int),
														  new SqlParameter("@pageindex",SqlDbType.Int),
														  new SqlParameter("@tab",SqlDbType.NVarChar,50),
														  new SqlParameter("@keyid",SqlDbType.NVarChar,50),
														  new SqlParameter("@total",SqlDbType.NVarChar,4000),
														  new SqlParameter("@sort",SqlDbType.NVarChar,50),
														  new SqlParameter("@kid",SqlDbType.NVarChar,200),
														  new SqlParameter("@tt",SqlDbType.NVarChar,50),
														  new SqlParameter("@rows",SqlDbType.Int)};
			param[0].Value=PageSize;
			param[1].Value=CurPage;
			// The procedure receives the table name, its key column and the sort clause as text.
			// @kid and @tt are both given "*".
			param[2].Value="StorageCheck";
			param[3].Value="StorageCheckID";
			param[4].Value=strTemp;
			param[5].Value=strSort;
			param[6].Value="*";
			param[7].Value="*";
			param[8].Direction=ParameterDirection.Output;
			DataSet da = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", param);
			Products =Convert.ToInt32(param[8].Value);
			return da;
		}

		public SqlDataReader GetIssue()
		{
			// Issue is read as a string elsewhere, so the descending order follows text
			// comparison.
			string strSql = "Select Distinct Issue From StorageCheck Order By Issue Desc";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}


		/// <summary>
		/// 获得入库列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetStorageChecks()
		{
			string strSql = "SELECT * FROM StorageCheck ORDER BY StorageCheckID";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}


		/// <summary>
		/// 获得入库单详细信息
		/// </summary>
		/// <param name="storageCheckID"></param>
		/// <returns></returns>
		public StorageCheckDetails GetStorageCheckDetails(int storageCheckID)
		{
			string strSql = "SELECT StorageCheckID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark,Issue,GoodsID,Specs FROM StorageCheck WHERE StorageCheckID = " + storageCheckID;
			
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			
			StorageCheckDetails info =  new StorageCheckDetails();
			// With no row the result keeps its defaults and StorageCheckID stays 0. Otherwise the
			// ID is taken from the argument.
			if(dr.HasRows)
			{
				dr.Read();
				    info.StorageCheckID = storageCheckID;
					info.ProductNo = dr.GetString(1);
					info.Amount = dr.GetInt32(2);
					info.Warehousing = dr.GetInt32(3);
					info.Leave = dr.GetInt32(4);
					info.MemberID = dr.GetInt32(5);
					info.Times = dr.GetDateTime(6);
					info.Remark = dr.GetString(7);
					info.Issue = dr.GetString(8);
                    info.GoodsID = dr.GetInt32(9);
                    info.Specs = dr.GetString(10);
			}
			dr.Close();
			return info;
		}


		/// <summary>
		/// 增个入库单
		/// </summary>
		/// <param name="productNo">货号</param>
		/// <param name="amount">入库数</param>
		/// <param name="warehousing">仓库号</param>
		/// <param name="leave">实有数</param>
		/// <param name="memberID">会员编号</param>
		/// <param name="times">时间</param>
		/// <param name="remark">备注</param>
		/// <param name="issue">期号</param>
        /// <param name="goodsID">商品ID</param>
        /// <param name="specs">商品属性</param>
		/// <returns></returns>
        public int AddStorageCheck(string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark, string issue, int goodsID, string specs)
		{
			// The next ID is MAX plus one, falling back to 1 on an empty table, where the scalar's
			// text is empty.
			string strSql = "SELECT Max(StorageCheckID) + 1 FROM StorageCheck";
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
			int storageCheckID = int.Parse(temp=="" ? "1" : temp.ToString());

			// productNo, remark, issue and specs must be non-null because Replace is called on
			// each. times is written as yyyy-MM-ddTHH:mm:ss whatever the current culture.
			strSql =   "INSERT INTO StorageCheck (StorageCheckID,ProductNo,Amount,Warehousing,Leave,MemberID,Times,Remark,Issue,GoodsID,Specs) "
						+ "VALUES (" 
						+ storageCheckID + ",'"
						+ productNo.Replace("'", "''") + "'," 
						+ amount + "," 
						+ warehousing + "," 
						+ leave + "," 
						+ memberID + ",'" 
						+ times.ToString("s") + "','"
						+ remark.Replace("'", "''") + "','"
                        + issue.Replace("'", "''") + "',"
                        + goodsID + ",'"
                        + specs.Replace("'", "''") + "')";
			
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			return storageCheckID;
		}

		/// <summary>
		/// 更新入库单
		/// </summary>
		/// <param name="storageCheckID"></param>
		/// <param name="productNo"></param>
		/// <param name="amount"></param>
		/// <param name="warehousing"></param>
		/// <param name="leave"></param>
		/// <param name="memberID"></param>
		/// <param name="times"></param>
		/// <param name="remark"></param>
		/// <param name="issue"></param>
		/// <returns></returns>
		public int UpdateStorageCheck(int storageCheckID,string productNo, int amount, int warehousing, int leave, int memberID, DateTime times, string remark, string issue)
		{
			// GoodsID and Specs are left unchanged by this update.
			string strSql =   "UPDATE StorageCheck SET"
						+ "\tProductNo = '" + productNo.Replace("'", "''") 
						+ "',Amount = " + amount
                        + ",Warehousing = " + warehousing
						+ ",Leave = " + leave 
						+ ",MemberID = " + memberID 
						+ ",Times = '" + times.ToString("s") + "'"
						+ ",Remark = '" + remark.Replace("'", "''") + "'"
						+ ",Issue = '" + issue.Replace("'", "''") + "'"
                        + " WHERE StorageCheckID = " + storageCheckID;

			int returnFlag = 0;
			try
			{
				returnFlag = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// Any exception is reported as -1. Otherwise the result is whatever
				// ExecuteNonQuery returns.
				returnFlag = -1;
			}
			return returnFlag;
		}

		/// <summary>
		/// 删除入库单
		/// </summary>
		/// <param name="storageCheckID"></param>
		/// <returns></returns>
		public int DeleteStorageCheck(int storageCheckID)
		{
			string strSql =   "DELETE FROM StorageCheck WHERE StorageCheckID = " + storageCheckID;
			int returnFlag = 0;
			try
			{
				returnFlag = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			}
			catch
			{
				// Delete errors come back as -1 instead of being thrown.
				returnFlag = -1;
			}
			return returnFlag;
		}


        /// <summary>
        /// 添加一个入库单
        /// </summary>
        /// <param name="warehousings">仓库号列表</param>
        /// <param name="goodsids">商品ID列表</param>
        /// <param name="amounts">入库数量列表</param>
        /// <param name="remarks">备注列表</param>
        /// <param name="issue">期号</param>
        /// <param name="adminID"></param>
        /// <param name="adminName"></param>
        /// <param name="realName"></param>
        /// <param name="ip"></param>
        /// <param name="errorFlag">返回的错误标识</param>
        /// <param name="errorMsg">返回的错误消息</param>
		public static void AddStorageCheck(string warehousings, string goodsids, string amounts, string remarks, string issue, int adminID, string adminName, string realName, string ip, ref int errorFlag, ref string errorMsg)
		{
			// errorFlag and errorMsg must stay the first two entries, because their output values
			// are read back by index after the call. Each list argument travels as one string of
			// up to 8000 characters.
			SqlParameter[] param= {MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddInParam("@goodsIDs", SqlDbType.VarChar, 8000, goodsids),
                                       MeltaRoDB.AddInParam("@warehousings", SqlDbType.VarChar, 8000, warehousings),
                                       MeltaRoDB.AddInParam("@amounts", SqlDbType.VarChar, 8000, amounts),									  
                                       MeltaRoDB.AddInParam("@remarks", SqlDbType.VarChar, 8000, remarks),
									   MeltaRoDB.AddInParam("@issue", SqlDbType.VarChar, 20, issue),
									   MeltaRoDB.AddInParam("@adminid", SqlDbType.Int, 4, adminID),
									   MeltaRoDB.AddInParam("@adminname", SqlDbType.VarChar, 20, adminName),
									   MeltaRoDB.AddInParam("@realname", SqlDbType.VarChar, 20, realName),
                                       MeltaRoDB.AddInParam("@ip", SqlDbType.VarChar, 40, ip)
									   };
			// This call passes no connection string. Failures the procedure reports arrive through
			// the two output values, which Utils.Parse converts into errorFlag and errorMsg.
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_StorageCheck_Add", param);
			errorFlag = Utils.Parse<int>(param[0].Value);
			errorMsg = Utils.Parse<string>(param[1].Value);
		}


		#region 以下构造函数不需要实现

		/// <summary>
		/// The batch AddStorageCheck is static and needs no instance, while every other method is
		/// called on one.
		/// </summary>
		public StorageCheckDB()
		{
		}

		#endregion
	}
}
