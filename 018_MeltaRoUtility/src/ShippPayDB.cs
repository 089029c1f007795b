/*
 * Stores shipping fees per shipping area and shipping method in the ShippPay table. Fees are read
 * by area and method, as a full list, or as one ShippPayDetails. AddShippPay asks ShippingAreaDB
 * for areas and writes one fee row for each area it returns. DeleteShippPay removes fees by a
 * prefix match on the area numbers returned by f_GetShippingAreaNo.
 */
using System.Data;
using System.Data.SqlClient;

using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	#region 数据对象模型
	/// <summary>
	/// 配送价格
	/// </summary>
	public class ShippPayDetails
	{	
		///		
		/// ShippingAreaID int not null ,
		///		
		/// ShippID int not null ,
		///		
		/// Fees money not null ,
		///		
		/// FeesType tinyint not null 
		/// 
		public int ShippPayID;
		/// <summary>
		/// Together with ShippID, this selects the fee that GetShippPays(int, int) returns.
		/// </summary>
		public int ShippAreaID;
		public int ShippID;
		/// <summary>
		/// Fees and FeesType are read and written as a pair; AddShippPay copies both onto every
		/// area row it inserts.
		/// </summary>
		public decimal Fees;
		public int FeesType;
		
	}
	#endregion
	
	#region 逻辑类
	
	/// <summary>
	/// 业务逻辑类 ShippPayDB 的摘要说明
	/// </summary>
	public class ShippPayDB
	{
		/// <summary>
		/// 获取指定配送方式与配送区域的费用
		/// </summary>
		/// <param name="shippAreaID"></param>
		/// <param name="shippID"></param>
		/// <returns></returns>
		public SqlDataReader GetShippPays(int shippAreaID, int shippID)
		{
			// Returns only Fees and FeesType on an open reader that the caller closes; no row
			// means no fee is stored for that area and method.
			string sqlQuery = "SELECT Fees,FeesType FROM ShippPay Where ShippAreaID = " + shippAreaID + " And ShippID = " + shippID;
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
		}
		
		/// <summary>
		/// 删除配送费用
		/// </summary>
		/// <param name="shippingAreaID"></param>
		/// <returns></returns>
		public int DeleteShippPay(int shippingAreaID)
		{
			int iResult = 0;
			// Casting the number to nvarchar(30) lets + '%' build a LIKE prefix. Every area whose
			// number starts with the given area's number, that area included, loses its fee rows.
			// For example, if the given number were 01, rows for areas 01 and 0103 would both go.
			string sqlQuery = "DELETE FROM ShippPay Where " + Utils.dbo + "f_GetShippingAreaNo(ShippAreaID) Like (Cast(" +
                                Utils.dbo + "f_GetShippingAreaNo(" + shippingAreaID + ") As nvarchar(30)) + '%')";
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
			return iResult;
		}
        /// <summary>
        /// 获得价格区间列表
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetShippPays()
        {
            string sqlQuery = "SELECT * FROM ShippPay ORDER BY ShippPayID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }
        /// <summary>
        /// 获取指定价格明细
        /// </summary>
        /// <param name="shippPayID"></param>
        /// <returns></returns>
        public ShippPayDetails GetShippPayDetails(int shippPayID)
        {
            // The ordinals below follow this column list; an unknown ID returns a ShippPayDetails
            // with all fields zero.
            string sqlQuery = "SELECT ShippPayID,ShippAreaID,ShippID,Fees,FeesType FROM ShippPay WHERE ShippPayID = " + shippPayID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            ShippPayDetails sp = new ShippPayDetails();
            if (dr.HasRows)
            {
                dr.Read();
                sp.ShippPayID = shippPayID;
                sp.ShippAreaID = dr.GetInt32(1);
                sp.ShippID = dr.GetInt32(2);
                sp.Fees = dr.GetDecimal(3);
                sp.FeesType = dr.GetInt32(4);
            }
            dr.Close();
            return sp;
        }
        /// <summary>
        /// 添加配送价格
        /// </summary>
        /// <param name="shippAreaID"></param>
        /// <param name="shippID"></param>
        /// <param name="fees"></param>
        /// <param name="feesType"></param>
        /// <returns></returns>
        public int AddShippPay(int shippAreaID, int shippID, decimal fees, int feesType)
        {
            int iResult = 0;
            ShippingAreaDB sad = new ShippingAreaDB();
            // Inserts one fee row for each area the reader yields, using that row's ShippingAreaID
            // rather than shippAreaID itself.
            SqlDataReader dr = sad.GetShippingAreas(shippAreaID);
            while (dr.Read())
            {
                // The maximum is fetched again on each pass, so consecutive inserts get successive
                // IDs, e.g. 20 then 21.
                string mid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(ShippPayID) + 1 FROM ShippPay", null).ToString();
                iResult = int.Parse(mid == "" ? "1" : mid.ToString());
                string sqlQuery = "INSERT INTO ShippPay (ShippPayID,ShippAreaID,ShippID,Fees,FeesType) VALUES (" +
                                   iResult + "," +
                                   dr["ShippingAreaID"].ToString() + "," +
                                   shippID + "," +
                                   fees + "," +
                                   feesType +
                                   ")";
                // Each pass overwrites iResult. The result is the last row's ID, or -1 only when
                // the last insert fails: with three areas and the second failing, the third ID
                // comes back. With no areas the result stays 0.
                try
                {
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
                }
                catch { iResult = -1; }
            }
            dr.Close();
            return iResult;
        }

        /// <summary>
        /// 更新配送价格
        /// </summary>
        /// <param name="shippPayID"></param>
        /// <param name="shippAreaID"></param>
        /// <param name="shippID"></param>
        /// <param name="fees"></param>
        /// <param name="feesType"></param>
        /// <returns></returns>
        public int UpdateShippPay(int shippPayID, int shippAreaID, int shippID, decimal fees, int feesType)
        {
            int iResult = 0;
            // The result is the affected row count: 0 if no row has this ShippPayID, or -1 on
            // error.
            string sqlQuery = "UPDATE ShippPay Set " +
                              "ShippAreaID = " + shippAreaID + "," +
                              "ShippID = " + shippID + "," +
                              "Fees = " + fees + "," +
                              "FeesType = " + feesType +
                              " Where ShippPayID = " + shippPayID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch { iResult = -1; }
            return iResult;
        }
	}
	#endregion
}
