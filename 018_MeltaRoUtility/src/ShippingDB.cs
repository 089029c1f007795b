/*
 * Reads and writes the Shipping table of delivery methods and answers which methods an area
 * supports. The insert, update and delete statements build SQL text with doubled single quotes and
 * report failure as -1 instead of throwing. Area lookups read either the comma-separated Shipps
 * list stored on a ShippingArea row or the ShippPay table, and both treat area ID 0 as a request
 * for every method. GetAreaShippings hands its filters to a stored procedure instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class ShippingDB
    {
        public ShippingDB() { }

        public SqlDataReader GetShippings()
        {
            String strSql = "SELECT * FROM Shipping ORDER BY ShippingID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        public ShippingDetails GetShippingDetails(int shippingID)
        {
            string strSql = "SELECT ShippingID,[Name],Price,Description,QueryUrl FROM Shipping WHERE ShippingID = " + shippingID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            ShippingDetails details = new ShippingDetails();
            // A missing ID returns a ShippingDetails with default fields: ShippingID 0 and null
            // strings.
            if (reader.HasRows)
            {
                reader.Read();

                details.ShippingID = shippingID;
                details.Name = reader.GetString(1);
                // Price is stored and returned as text, not as a number.
                details.Price = reader.GetString(2);
                details.Description = reader.GetString(3);
                details.QueryUrl = reader.GetString(4);
            }
            reader.Close();
            return details;
        }


        public int AddShipping(string name, string price, string description, string url)
        {
            // Max(ShippingID) is NULL on an empty table, and its ToString gives an empty string,
            // which becomes ID 1. This read sits outside the try, so its failures propagate.
            string strSql = "SELECT Max(ShippingID) + 1 FROM Shipping";
            string tmpStr = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            int shippingID = int.Parse((tmpStr == "") ? "1" : tmpStr.ToString());
            try
            {
                strSql = "INSERT INTO Shipping (ShippingID,[Name],Price,Description,QueryUrl) VALUES (" +
                        shippingID + ",'" +
                        name.Replace("'", "''") + "','" +
                        price.Replace("'", "''") + "','" +
                        description.Replace("'", "''") + "','" +
                        url.Replace("'", "''") + "')";


                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                return shippingID;
            }
            catch
            {
                // -1 signals a failed insert instead of a new ID.
                return -1;
            }

        }

        public int UpdateShipping(int shippingID, string name, string price, string description, string url)
        {
            string strSql = "UPDATE Shipping SET [Name] = '"
                    + name.Replace("'", "''")
                    + "',Price = '"
                    + price.Replace("'", "''")
                    + "',Description = '" +
                    description.Replace("'", "''")
                    + "',QueryUrl = '" +
                    url.Replace("'", "''") +
                    "' WHERE ShippingID = " + shippingID;


            int rValue = 0;
            // Returns the affected-row count, 0 when no row has that ID, or -1 if the statement
            // throws.
            try
            {
                rValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                rValue = -1;
            }
            return rValue;
        }

        public int DeleteShipping(int shippingID)
        {
            string strSql = "DELETE FROM Shipping WHERE ShippingID = " + shippingID;
            int rValue = 0;
            // Same result convention as UpdateShipping: rows deleted, 0 for an unknown ID, -1 on
            // an exception.
            try
            {
                rValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                rValue = -1;
            }
            return rValue;
        }

        //根据配送方式名取配送方式ID
        public int GetShippingIDByName(string name)
        {
            string strSql = "SELECT ShippingID FROM Shipping WHERE [Name] = @Name";
            int shippingID=0;
            try
            {
                // With no match, ExecuteScalar returns null and unboxing it throws; the empty
                // catch turns that, and any other error, into 0.
                shippingID = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@Name", (object)name ?? "") });
            }
            catch
            { 
            }
            return shippingID;
        }
        /// <summary>
        /// 获取支持某个区域的配送方式(如果为0，则取全部，为后台使用)
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public DataTable GetShippsByAreaID(decimal areaID)
        {
            DataTable dt = new DataTable();
            // ID 0 returns every method; any other ID returns only the methods listed in that
            // area's Shipps field.
            if (areaID != 0)
            {
                // The as-cast leaves null when the row is missing or Shipps is NULL, and the
                // DataTable then stays empty with no columns.
                string shippIDStr = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select Shipps from ShippingArea where ShippingAreaID = " + areaID) as string;
                if (shippIDStr != null && shippIDStr != "")
                {
                    string idList = BuildShippingIDList(shippIDStr);
                    if (idList != "")
                    {
                        string sql = "select * from Shipping where ShippingID in (" + idList + ")";
                        dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql);
                    }
                }
            }
            else
            {
                dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, "select * from Shipping");
            }
            return dt;
        }
        /// <summary>
        /// Keeps only the comma-separated parts that parse as integers and writes them back in
        /// invariant form, so " 3, x,5" becomes "3,5". Empty input, or input with no numeric part,
        /// yields an empty string and skips the query.
        /// </summary>
        private static string BuildShippingIDList(string shippIDStr)
        {
            System.Text.StringBuilder ids = new System.Text.StringBuilder();
            foreach (string part in shippIDStr.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                {
                    if (ids.Length > 0) ids.Append(",");
                    ids.Append(id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return ids.ToString();
        }
        /// <summary>
        /// 获取支持某个区域的，并且提供货到付款的配送方式
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public DataTable GetShipsHdfk(decimal areaID)
        {
            string sql = "";
            // ID 0 again means every method; otherwise only the methods that ShippPay lists for
            // the area.
            if (areaID == 0)
            {
                sql = "select * from Shipping";
                            
            }
            else
            {
                sql = "select * from Shipping where ShippingID in (select ShippID from ShippPay where ShippAreaID = " + areaID + ")";
            }
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql); ;
        }

        /// <summary>
        /// 获得相应区域子项。包含常用区域，不常用区域，支持的配送，免费额
        /// </summary>
        /// <returns></returns>
        public static DataSet GetAreaShippings(int shipType, int areaID, int areaIDForPrice,int sid, decimal pdtPrice,decimal pdtWeight)
        {
            SqlParameter[] prams = {
				MeltaRoDB.AddInParam("@shipType",SqlDbType.Int,4,shipType),
                MeltaRoDB.AddInParam("@areaid",SqlDbType.Int,4,areaID),
                MeltaRoDB.AddInParam("@areaIDForPrice",SqlDbType.Int,4,areaIDForPrice),
                MeltaRoDB.AddInParam("@pdtPrice",SqlDbType.Decimal,18,2,pdtPrice),
                MeltaRoDB.AddInParam("@weight",SqlDbType.Decimal,18,2,pdtWeight),
                MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid)
			};
            // All filtering happens in XpProc_AreaShipping_Get, and whatever it returns comes back
            // as a DataSet.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_AreaShipping_Get", prams);
            return ds;
        }
    }//end of class

}
