/*
 * Stores named shipping-fee formulas in the ShippingExpression table, each row holding an ID, a
 * Name and the formula text, and offers listing, single-row loading, insert, update and delete.
 * Every method builds one SQL statement and sends it to MeltaRoDB with the shared connection
 * string. New IDs are the current maximum plus one, and the write methods report a database error
 * as -1 rather than throwing. The formula text is stored exactly as given; nothing here checks
 * that it can be evaluated.
 */
using System;
using System.Text;
using MeltaRo.DBUtility;
using System.Data;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// ShippingExpression 的摘要说明
    /// </summary>
    public class ShippingExpressionDB
    {
        /// <summary>
        /// 获取所有运费计算表达式
        /// </summary>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetShippingExpressions()
        {
            string strSql;
            // Rows come back ordered by ID; the caller reads and closes the reader.
            strSql = "SELECT * FROM ShippingExpression ORDER BY ShippingExpressionID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取一个运费计算表达式的详细情况
        /// </summary>
        /// <param name="shippingExpressionID">运费计算表达式ID</param>
        /// <returns></returns>
        public ShippingExpressionDetails GetShippingExpressionDetails(int shippingExpressionID)
        {
            string strSql;
            // Column positions in this list match the GetString indexes used below.
            strSql = "SELECT ShippingExpressionID,[Name],Expression FROM ShippingExpression WHERE" +
                "\tShippingExpressionID = " + shippingExpressionID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // A missing ID yields this default object, with ID 0 and null Name and Expression,
            // instead of an exception.
            ShippingExpressionDetails shippingExpressionDetails = new ShippingExpressionDetails();
            if (dr.HasRows)
            {
                dr.Read();
                shippingExpressionDetails.ShippingExpressionID = shippingExpressionID;
                shippingExpressionDetails.Name = dr.GetString(1);
                shippingExpressionDetails.Expression = dr.GetString(2);
            }
            dr.Close();
            return shippingExpressionDetails;

        }

        /// <summary>
        /// 增加一个运费计算表达式
        /// </summary>
        /// <param name="name">运费计算表达式名称</param>
        /// <param name="expression">运费计算表达式</param>
        /// <returns>运费计算表达式ID,若小于0为插入失败</returns>
        public int AddShippingExpression(string name, string expression)
        {
            // 计算运费计算表达式ID
            string strSql;
            // The next ID is the maximum plus one, so after IDs up to 4 the new row gets 5. This
            // runs outside the try, so its failure throws rather than returning -1.
            strSql = "SELECT Max(ShippingExpressionID) + 1 FROM ShippingExpression";
            string tableCnts = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            // An empty result text counts as an empty table and starts IDs at 1.
            int shippingExpressionID = int.Parse(tableCnts == "" ? "1" : tableCnts.ToString());

            try
            {
                // Quotes in name and formula are doubled so they stay inside the SQL string
                // literals.
                strSql = "INSERT INTO ShippingExpression (ShippingExpressionID,[Name],Expression) VALUES (" +
                    shippingExpressionID + ",'" + name.Replace("'", "''") + "','" + expression.Replace("'", "''") + "')";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                shippingExpressionID = -1;
            }

            return shippingExpressionID;
        }

        /// <summary>
        /// 修改一个运费计算表达式
        /// </summary>
        /// <param name="shippingExpressionID">运费计算表达式ID</param>
        /// <param name="name">运费计算表达式名称</param>
        /// <param name="expression">运费计算表达式</param>
        /// <returns>返回小于0表明操作发生错误</returns>
        public int UpdateShippingExpression(int shippingExpressionID, string name, string expression)
        {
            string strSql;
            strSql = "UPDATE ShippingExpression SET" +
                "\t[Name] = '" + name.Replace("'", "''") + "',Expression = '" + expression.Replace("'", "''") + "'" +
                " WHERE ShippingExpressionID = " + shippingExpressionID;

            int result = 0;

            try
            {
                // Returns the number of rows changed: 0 when no row has the ID, -1 when the
                // statement threw.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 删除一个运费计算表达式
        /// </summary>
        /// <param name="shippingExpressionID">运费计算表达式ID</param>
        /// <returns>如果返回值小于0则操作发生错误</returns>
        public int DeleteShippingExpression(int shippingExpressionID)
        {
            string strSql;
            strSql = "DELETE FROM ShippingExpression WHERE ShippingExpressionID = " + shippingExpressionID;
            int result = 0;

            try
            {
                // Returns the number of rows removed, so 0 means the ID was not found.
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
