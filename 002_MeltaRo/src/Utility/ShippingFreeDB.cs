/*
 * Manages the ShippingFree table, whose rows pair a FreeType with a LeastMoney amount, through
 * list, load, insert, update and delete methods that each send one SQL statement to MeltaRoDB.
 * GetShippingFreeDetails is also called by ShippingAreaDB.AddShippingArea, which copies record 1's
 * LeastMoney into each new area's Least. New IDs are the maximum plus one, and writes return -1
 * instead of throwing on a database error.
 */
using MeltaRo.DBUtility;
using System.Data;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// ShippingFree 的摘要说明
    /// </summary>
    public class ShippingFreeDB
    {

        /// <summary>
        /// 获取所有运费处理方式
        /// </summary>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetShippingFrees()
        {
            string strSql;
            // Ordered by ID; the caller reads and closes the reader.
            strSql = "SELECT * FROM ShippingFree ORDER BY ShippingFreeID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取一个运费处理方式的详细情况
        /// </summary>
        /// <param name="shippingFreeID">运费处理方式ID</param>
        /// <returns></returns>
        public ShippingFreeDetails GetShippingFreeDetails(int shippingFreeID)
        {
            string strSql;
            // Column 1 is read as Int32 and column 2 as Decimal below, matching the order of this
            // list.
            strSql = "SELECT ShippingFreeID,FreeType,LeastMoney FROM ShippingFree WHERE" +
                "\tShippingFreeID = " + shippingFreeID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // With no matching row the default object is returned, with FreeType 0 and LeastMoney
            // 0, which is the value AddShippingArea then copies when record 1 is missing.
            ShippingFreeDetails shippingFreeDetails = new ShippingFreeDetails();
            if (dr.HasRows)
            {
                dr.Read();
                shippingFreeDetails.ShippingFreeID = shippingFreeID;
                shippingFreeDetails.FreeType = dr.GetInt32(1);
                shippingFreeDetails.LeastMoney = dr.GetDecimal(2);
            }
            dr.Close();
            return shippingFreeDetails;

        }

        /// <summary>
        /// 增加一个运费处理方式
        /// </summary>
        /// <param name="freeType">包邮类型:1系统设置,2地区设置,3子订单设置</param>
        /// <param name="leastMoney">超过该金额包邮</param>
        /// <returns>运费处理方式ID,若小于0为插入失败</returns>
        public int AddShippingFree(int freeType, decimal leastMoney)
        {
            // 计算运费处理方式ID
            string strSql;
            // The next ID is the maximum plus one, computed before and outside the try, so a
            // failure here throws.
            strSql = "SELECT Max(ShippingFreeID) + 1 FROM ShippingFree";
            string tableCnts = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            // An empty result text means an empty table, so the first row gets ID 1.
            int shippingFreeID = int.Parse(tableCnts == "" ? "1" : tableCnts.ToString());

            try
            {
                // Both numbers are written into the SQL as their string forms; freeType is stored
                // as given, with no check against the three documented kinds.
                strSql = "INSERT INTO ShippingFree (ShippingFreeID,FreeType,LeastMoney) VALUES (" +
                    shippingFreeID + "," + freeType + "," + leastMoney + ")";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                shippingFreeID = -1;
            }

            return shippingFreeID;
        }

        /// <summary>
        /// 修改一个运费处理方式
        /// </summary>
        /// <param name="shippingFreeID">运费处理方式ID</param>
        /// <param name="freeType">包邮类型:1系统设置,2地区设置,3子订单设置</param>
        /// <param name="leastMoney">超过该金额包邮</param>
        /// <returns>返回小于0表明操作发生错误</returns>
        public int UpdateShippingFree(int shippingFreeID, int freeType, decimal leastMoney)
        {
            string strSql;
            strSql = "UPDATE ShippingFree SET FreeType = " + freeType + ",LeastMoney = " + leastMoney +
                " WHERE ShippingFreeID = " + shippingFreeID;

            int result = 0;

            try
            {
                // Returns the number of rows changed, 0 if the ID is missing, or -1 on error.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 删除一个运费处理方式
        /// </summary>
        /// <param name="shippingFreeID">运费处理方式ID</param>
        /// <returns>如果返回值小于0则操作发生错误</returns>
        public int DeleteShippingFree(int shippingFreeID)
        {
            string strSql;
            // Removing record 1 makes AddShippingArea give new areas a Least of 0.
            strSql = "DELETE FROM ShippingFree WHERE ShippingFreeID = " + shippingFreeID;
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
    }
}
