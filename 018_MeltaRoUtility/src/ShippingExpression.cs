/*
 * Stores shipping expressions, each an integer ID, a name and an expression string, in the
 * ShippingExpression table. ShippingExpressionDetails carries one row. ShippingExpressionDB reads
 * rows through MeltaRoDB readers and writes them with text SQL commands. New IDs are computed in
 * code as the current maximum plus one. Exceptions from the insert, update or delete commands are
 * turned into -1 instead of being thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{

    /// <summary>
    /// ShippingExpression实体类
    /// </summary>
    [Serializable]
    public class ShippingExpressionDetails
    {
        /// <summary>
        /// 自动化表达式ID
        /// </summary>
        public int ShippingExpressionID ;
        /// <summary>
        /// 自动化表达式名称
        /// </summary>
        public string Name ;
        /// <summary>
        /// 自动化表达式
        /// </summary>
        public string Expression ;
    }


    /// <summary>
    /// ShippingExpression数据访问类
    /// </summary>
    public class ShippingExpressionDB
    {
    
        /// <summary>
        /// 获得数据集
        /// </summary>
        public SqlDataReader GetShippingExpressions()
        {
            // The reader is returned still open, so the caller must close it when done.
            string sqlSelect = "SELECT * FROM ShippingExpression ORDER BY ShippingExpressionID";                
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
        }
        
        /// <summary>
        /// 获得一个实体对象
        /// </summary>
        public ShippingExpressionDetails GetShippingExpressionDetails(int shippingExpressionID)
        {
            string sqlSelect = "SELECT ShippingExpressionID,[Name],Expression FROM ShippingExpression WHERE\tShippingExpressionID = " + shippingExpressionID + "";    
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
            ShippingExpressionDetails ShippingExpressionDetails = new ShippingExpressionDetails();
            // If no row matches, a fresh object is still returned, with ID 0 and null Name and
            // Expression. For a found row the ID is copied from the argument, not read from column
            // 0.
            if (reader.HasRows)
            {
                reader.Read(); 
                ShippingExpressionDetails.ShippingExpressionID = shippingExpressionID;
                // GetString throws if Name or Expression is NULL, so both columns must hold text
                // for this read to succeed.
                ShippingExpressionDetails.Name =reader.GetString(1);
                ShippingExpressionDetails.Expression=reader.GetString(2);
            }
            reader.Close();
            return ShippingExpressionDetails;
        }

         
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int AddShippingExpression(
            string name,
            string expression
            ) 
        {
            // MAX over an empty table is NULL, and an empty text result is treated as that case,
            // giving ID 1. Otherwise a maximum of 7 gives 8. This query runs before the try, so
            // its errors propagate to the caller.
            string sqlID="SELECT Max(ShippingExpressionID) + 1 FROM ShippingExpression";
            string expressionid = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,sqlID)).ToString();
            int eid = int.Parse((expressionid == "") ? "1" : expressionid.ToString());    
            try
            {
                string sqlInsert = "INSERT INTO ShippingExpression (ShippingExpressionID,[Name],Expression) VALUES ("+eid+",@Name,@Expression)";
                SqlParameter[] parms = {
                                           new SqlParameter("@Name", name),
                                           new SqlParameter("@Expression", expression)
                                       };
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlInsert, parms);
            }
            catch
            {
                // Any failure of the insert is reported as -1 in place of the computed ID.
                eid = -1;
            }
            return eid;
        }
        
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public int UpdateShippingExpression(
            int shippingExpressionID,
            string name,
            string expression)
        {
        string sqlUpdate="UPDATE ShippingExpression SET\t[Name] = @Name,Expression = @Expression WHERE ShippingExpressionID = "+shippingExpressionID;
          SqlParameter[] parms = {
                                     new SqlParameter("@Name", name),
                                     new SqlParameter("@Expression", expression)
                                 };
          int count=0;
          try
          {
              // Returns the affected row count, which is 0 when no row has that ID and -1 on any
              // exception.
              count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlUpdate, parms);
          }
          catch
          {
              count = -1;
          }
          return count;
        }
        
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public int DeleteShippingExpression(int shippingExpressionID)
        {
           string sqlDelete="DELETE FROM ShippingExpression WHERE ShippingExpressionID = " + shippingExpressionID;
            int count=0;
            try
            {
                // Same result convention as the update: the number of rows deleted, 0 for an
                // unknown ID, or -1 if the command fails.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlDelete);
            }
            catch
            {
                count = -1;
            }
            return count;
        }
    }
}
