/*
 * Reads and writes rows of the ShippingFree table through MeltaRoDB; each row pairs a FreeType
 * with a LeastMoney amount. Every statement is built by joining values into the SQL text without
 * parameters. Inserts take the current maximum ID plus one as the new ID, and the writers return
 * -1 instead of throwing when the command fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 数据访问类:ShippingFreeDB
	/// </summary>
	public class ShippingFreeDB
	{
        #region  ExtensionMethod

        /// <summary>
		/// 获取配送免费方式列表
		/// </summary>
        public SqlDataReader GetShippingFrees()
        {

            // Returns all rows ordered by ID as an open reader, which the caller must read and
            // close.
            string strSql = "SELECT * FROM ShippingFree ORDER BY ShippingFreeID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

		/// <summary>
		/// 获取配送免费方式的详细信息
		/// </summary>
        public ShippingFreeDetails GetShippingFreeDetails(int shippingFreeID)
        {

            string strSql = "SELECT ShippingFreeID,FreeType,LeastMoney FROM ShippingFree WHERE	ShippingFreeID = " + shippingFreeID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            ShippingFreeDetails model = new ShippingFreeDetails();
            // A missing ID leaves the model at its defaults: ShippingFreeID 0, FreeType 0 and
            // LeastMoney 0.
            if (reader.HasRows)
            {
                reader.Read();
                // The ID comes from the argument; FreeType and LeastMoney are read at ordinals 1
                // and 2, which match the SELECT list.
                model.ShippingFreeID = shippingFreeID;
                model.FreeType = reader.GetInt32(1);
                model.LeastMoney = reader.GetDecimal(2);
            }
            reader.Close();

            return model;
        }
		/// <summary>
		/// 增加一条数据
		/// </summary>
        public int AddShippingFree(int freeType, Decimal leastMoney)
        {
            // If the largest ID is 9, the new row gets 10; on an empty table MAX returns NULL, its
            // string is empty, and the ID becomes 1.
            string strSql = "SELECT Max(ShippingFreeID) + 1 FROM ShippingFree";
            string cmdResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            int shippingFreeID = int.Parse(cmdResult == "" ? "1" : cmdResult.ToString());

            strSql = "INSERT INTO ShippingFree (ShippingFreeID,FreeType,LeastMoney) VALUES (" + shippingFreeID + "," + freeType + "," + leastMoney + ")";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                // A failed insert is reported as -1 instead of the ID.
                shippingFreeID = -1;
            }
            return shippingFreeID;
        }
		/// <summary>
		/// 更新一条数据
		/// </summary>
        public int UpdateShippingFree(int shippingFreeID, int freeType, Decimal leastMoney)
        {
            // Returns MeltaRoDB.ExecuteNonQuery's result, or -1 when the update throws.
            string strSql = "UPDATE ShippingFree SET FreeType = " + freeType + ",LeastMoney = " + leastMoney + " WHERE ShippingFreeID = " + shippingFreeID;
            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public int DeleteShippingFree(int shippingFreeID)
        {

            // Deletes the row itself, with the same result rule as the update.
            string strSql = "DELETE FROM ShippingFree WHERE ShippingFreeID = " + shippingFreeID;
            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

		#endregion  ExtensionMethod
	}
}
