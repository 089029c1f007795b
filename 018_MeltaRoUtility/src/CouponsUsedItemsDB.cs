/*
 * Reads and writes rows of the CouponsUsedItems table through the MeltaRoDB helper, and maps a
 * single row into a CouponsUsedItemsDetails object. AddCouponsUsedItems picks its own ID as the
 * current maximum plus one before inserting. Add, Update and Delete report a failed command as -1
 * instead of throwing. Text values are embedded in the SQL with single quotes doubled, while
 * IsAlreadyUsed passes the coupon code as a parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 数据访问类CouponsUsedItems 的摘要说明。
    /// </summary>
    public class CouponsUsedItemsDB
    {
        /// <summary>
        /// True when at least one row with this coupon code has Type = 1; rows with any other Type
        /// are not counted. A null code is sent as an empty string, so it matches only rows whose
        /// code is empty.
        /// </summary>
        public bool IsAlreadyUsed(string couponsCode)
        {
            string strSql = "SELECT Count(CouponsUsedItemsID) FROM CouponsUsedItems Where CouponsCode = @CouponsCode And Type = 1";
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@CouponsCode", couponsCode ?? string.Empty) }).ToString() != "0" ? true : false;
        }

        /// <summary>
        /// Returns an open reader over every row in ID order, and the caller must read and close
        /// it.
        /// </summary>
        public SqlDataReader GetCouponsUsedItemss()
        {
            string sqlStr = "SELECT * FROM CouponsUsedItems ORDER BY CouponsUsedItemsID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr);
        }

        public CouponsUsedItemsDetails GetCouponsUsedItemsDetails(int couponsUsedItemsID)
        {
            string sqlStr = "SELECT CouponsUsedItemsID,OrderID,OrderNo,CouponsID,CouponsName,CouponsCode,Type,UseTime FROM CouponsUsedItems WHERE CouponsUsedItemsID = " + couponsUsedItemsID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStr);
            CouponsUsedItemsDetails couponsUsedItemsDetails = new CouponsUsedItemsDetails();
            // With no matching row the returned object keeps its defaults (ID 0, null strings), so
            // a caller can spot a miss by CouponsUsedItemsID being 0. Columns are read by ordinal
            // in SELECT-list order, so reordering the SELECT means changing these indexes; column
            // 0 is skipped because the ID comes from the argument.
            if(reader.HasRows)
            {
                reader.Read();
                couponsUsedItemsDetails.CouponsUsedItemsID = couponsUsedItemsID;
                couponsUsedItemsDetails.OrderID = reader.GetInt32(1);
                couponsUsedItemsDetails.OrderNo = reader.GetString(2);
                couponsUsedItemsDetails.CouponsID = reader.GetInt32(3);
                couponsUsedItemsDetails.CouponsName = reader.GetString(4);
                couponsUsedItemsDetails.CouponsCode = reader.GetString(5);
                couponsUsedItemsDetails.Type = reader.GetInt32(6);
                couponsUsedItemsDetails.UseTime = reader.GetDateTime(7);
            }
            reader.Close();

            return couponsUsedItemsDetails;
        }

        public int AddCouponsUsedItems(int orderID, string orderNo, int couponsID, string couponsName, string couponsCode, int type, DateTime useTime)
        {
            // The next ID is MAX + 1, so a highest existing ID of 41 gives 42. On an empty table
            // MAX is NULL and the text comes back empty, which the next line turns into 1.
            string CouponsUsedItemsID1 = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CouponsUsedItemsID) + 1 FROM CouponsUsedItems").ToString();
            int couponsUsedItemsID = int.Parse(CouponsUsedItemsID1 == "" ? "1" : CouponsUsedItemsID1.ToString());
            // Single quotes are doubled so that a value like it's becomes 'it''s' inside the
            // literal. useTime is written with the "s" format, yyyy-MM-ddTHH:mm:ss.
            string insertScript = "INSERT INTO CouponsUsedItems (CouponsUsedItemsID,OrderID,OrderNo,CouponsID,CouponsName,CouponsCode,Type,UseTime) VALUES ("
                                  + couponsUsedItemsID + "," + orderID + ",'"
                                  + orderNo.Replace("'", "''") + "'," 
                                  + couponsID + ",'" 
                                  + couponsName.Replace("'", "''") + "','"
                                  + couponsCode.Replace("'", "''") + "'," + type + ",'"
                                  + useTime.ToString("s") + "')";

             try
             {
                 MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, insertScript);
             }
             catch
             {
                // If the insert throws, the precomputed ID is dropped and -1 is returned;
                // otherwise the caller gets the ID that was inserted.
                couponsUsedItemsID = -1;
             }

            return couponsUsedItemsID;
        }

        /// <summary>
        /// Overwrites every column except UseTime. The result is the number of rows affected, which
        /// is 0 when the ID matches nothing, or -1 when the command throws.
        /// </summary>
        public int UpdateCouponsUsedItems(int couponsUsedItemsID, int orderID, string orderNo, int couponsID, string couponsName, string couponsCode, int type)
        {
            int result = 0;
            string updateScript = "UPDATE CouponsUsedItems Set OrderID = " 
                                  + orderID + ",OrderNo = '" 
                                  + orderNo.Replace("'", "''") + "',CouponsID = " 
                                  + couponsID + ",CouponsName = '" 
                                  + couponsName.Replace("'", "''") + "',CouponsCode = '" 
                                  + couponsCode.Replace("'", "''") + "',Type = " 
                                  + type + " Where CouponsUsedItemsID = " 
                                  + couponsUsedItemsID;

              try
              {
                  result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, updateScript);
              }
              catch
              {
                  result = -1;
              }
           

            return result;
        }

        /// <summary>
        /// Returns the number of rows deleted: 1 for an existing ID, 0 for an unknown one, and -1
        /// if the command throws.
        /// </summary>
        public int DeleteCouponsUsedItems(int couponsUsedItemsID)
        {
            int result = 0;
            string deleteScript = "DELETE FROM CouponsUsedItems Where CouponsUsedItemsID = " + couponsUsedItemsID;

              try
              {
                  result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, deleteScript);
              }
              catch
              {
                  result = -1;
              }

            return result;
        }
    }
}
