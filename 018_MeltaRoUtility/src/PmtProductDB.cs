/*
 * Stores and queries rows of the PmtProduct table, where each row pairs a promotion ID with a
 * product ID. PmtProductDetails carries one row, and PmtProductDB runs text queries or stored
 * procedures through MeltaRoDB. Readers are returned open, so the caller must close them. All four
 * write methods catch any exception and return -1 instead of throwing. GetLimitTimeRuleAndPdt
 * reports its outcome through error flag and message output parameters.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	public class PmtProductDetails
	{
		public int PmtProductID;
		public int PromotionID;
		public int ProductID;
		public PmtProductDetails() { }
	}
	public class PmtProductDB
	{
		/// <summary>
		/// 取得PmtProduct的多条记录
		/// </summary>
		public SqlDataReader  GetPmtProducts(int promotionID)
		{
			// Selects only ProductID, ordered by PmtProductID; the open reader is handed to the
			// caller to close.
			string strSql = "SELECT ProductID FROM PmtProduct Where PromotionID = " + promotionID + " ORDER BY PmtProductID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
		public DataTable GetPmtProductsTable(int promotionID)
		{
			// The inner join drops PmtProduct rows whose ProductID has no Product row, so this can
			// return fewer rows than GetPmtProducts for the same promotion.
			string strSql = "SELECT PmtProduct.ProductID,ProductName FROM PmtProduct,Product Where PromotionID = " + promotionID + " And PmtProduct.ProductID = Product.ProductID ORDER BY PmtProductID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 批量更改赠品
        /// </summary>
        /// <param name="promotionID">优惠活动ID</param>
        /// <param name="productIDs">赠品ID集合</param>
        /// <returns>受影响的行数，失败返回-1</returns>
        public int UpdatePmtProduct(int promotionID, string productIDs)
        {
            int iResult = 0;
            // The whole ID list goes to P_PmtProduct as a single string of up to 4000 characters,
            // and how it is split is left to the procedure.
            SqlParameter[] paras ={
                                              new SqlParameter("@promotionID",SqlDbType.Int),
                                              new SqlParameter("@productIDs", SqlDbType.NVarChar, 4000)
                                          };
            paras[0].Value = promotionID;
            paras[1].Value = productIDs;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "P_PmtProduct", paras);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// 取得PmtProduct的多条记录
        /// </summary>
        public SqlDataReader GetPmtProducts()
        {
            string strSql = "SELECT * FROM PmtProduct ORDER BY PmtProductID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
		/// <summary>
		/// 取得PmtProduct的信息
		/// </summary>
        public PmtProductDetails GetPmtProductDetails(int pmtProductID)
        {
			string strSql = "SELECT PmtProductID,PromotionID,ProductID FROM PmtProduct WHERE PmtProductID = " + pmtProductID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			PmtProductDetails pmtProductDetails = new PmtProductDetails();
			// If no row matches, the returned object keeps every field at 0, so a PmtProductID of
			// 0 tells the caller nothing was found; the reader is closed on both paths.
			if(reader.HasRows)
			{
				reader.Read();
				pmtProductDetails.PmtProductID = pmtProductID;
				// Only ordinals 1 and 2 are read, since the ID is copied from the argument;
				// GetInt32 throws if either column is NULL.
				pmtProductDetails.PromotionID = reader.GetInt32(1);
				pmtProductDetails.ProductID = reader.GetInt32(2);
			}
            reader.Close();
            return pmtProductDetails;
		}
		
		/// <summary>
		/// 增加一条PmtProduct记录
		/// </summary>
		public int  AddPmtProduct(int promotionID,  int productID)
		{
			// The next ID is the current maximum plus one, so a maximum of 7 gives 8.
			string strTemp = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(PmtProductID) + 1 FROM PmtProduct", null)).ToString();
			// On an empty table MAX returns NULL, which becomes empty text here, so the first row
			// gets ID 1.
			int newID = int.Parse((strTemp == "") ? "1" : strTemp);
			string strSql = "INSERT INTO PmtProduct (PmtProductID,PromotionID,ProductID) VALUES (" + newID + "," + promotionID + "," + productID + ")";
			   try
			   {
                   MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			   }
			   catch
			   {
				   // IDs start at 1, so -1 cannot be mistaken for a real new ID.
				   newID = -1;
			   }
			   return newID;
		   }
		//更新一条PmtProduct记录
		public int UpdatePmtProduct(int pmtProductID, int promotionID, int productID)
		{
			int iResult = 0;
			// Returns the number of rows changed: 0 when no row has this ID, -1 when the statement
			// throws.
			string strSql = "UPDATE PmtProduct Set PromotionID = " + promotionID + ",ProductID = " + productID + " Where PmtProductID = " + pmtProductID;
			try
			{
				iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				iResult = -1;
			}
			return iResult;
		}
		//删除一条PmtProduct记录
		public int DeletePmtProduct(int pmtProductID)
		{
			int iResult = 0;
			string strSql = "DELETE FROM PmtProduct Where PmtProductID = " + pmtProductID ;
						try
			{
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				iResult = -1;
			}
            return iResult;
        }
        /// <summary>
        /// 获取有效的限时抢购规则(包括规则关联的活动商品)
        /// </summary>
        public static DataSet GetLimitTimeRuleAndPdt(ref int errorFlag, ref string errorMsg)
        {
            // Both parameters are output-only; the stored procedure fills them and they are read
            // back by position after ExecuteDataset returns.
            SqlParameter[] paras = {
                                       MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200)
                                   };
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_LimitTime_RuleAndPdt_Get", paras);
            errorFlag = Utils.Parse<int>(paras[0].Value);
            errorMsg = Utils.Parse<string>(paras[1].Value);
            return ds;
        }
    }
}
