/*
 * Reads and writes rows of the ADCategory table through MeltaRoDB, using its connection string for
 * every call. The four list methods each return an open SqlDataReader over a differently filtered
 * set of rows. GetADCategoryDetails reads a single row into an ADCategoryDetails and closes its
 * own reader. AddADCategory works out the next ID itself from the current maximum before it
 * inserts. The add, update and delete methods turn any exception into a result of -1 instead of
 * letting it reach the caller.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	/// <summary>
	/// 广告类型操作类。
	/// </summary>
	public class ADCategoryDB
	{
        /// <summary>
        /// 取得普通广告
        /// </summary>
        public SqlDataReader GetNormalCategorys()
        {
            string strSql;
            // Category 8 is left out of every list in this class; this one also keeps only ADType
            // 0, ordered by ID. The caller reads and closes the returned reader.
            strSql = "SELECT * FROM ADCategory where ADCategoryID <> 8 AND ADType = 0 ORDER BY ADCategoryID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        ///获取文字广告
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetFlashCategorys()
        {
            string strSql;
            // Same filter as GetNormalCategorys, but for ADType 1.
            strSql = "SELECT * FROM ADCategory where ADCategoryID <> 8 AND ADType = 1 ORDER BY ADCategoryID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

		/// <summary>
		/// 取得广告类型列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetADCategorys()
		{
			string strSql;
			// Returns both ad types, sorted by ADType first, so all type 0 rows come before the
			// type 1 rows.
			strSql = "SELECT * FROM ADCategory where ADCategoryID <> 8 ORDER BY ADType,ADCategoryID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

        /// <summary>
        /// 取得广告类型列表(通用)
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetADCategoryss()
        {
            string strSql;
            // Leaves out category 1 as well as 8, and does not filter on ADType.
            strSql = "SELECT * FROM ADCategory where ADCategoryID <> 8 and ADCategoryID <> 1 ORDER BY ADCategoryID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 取得广告类型明细
        /// </summary>
        public ADCategoryDetails GetADCategoryDetails(int aDCategoryID)
        {
            string strSql;
            SqlDataReader dataReader;
            ADCategoryDetails aDCategoryDetails;

            // The column order of this SELECT fixes the ordinals read below: 1 is the name, 2 the
            // description and 3 the type.
            strSql = "SELECT ADCategoryID,ADCategoryName,ADCategoryDesc,ADType FROM ADCategory WHERE ADCategoryID = " + aDCategoryID;
            dataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            aDCategoryDetails = new ADCategoryDetails();
            // With no matching row the method still returns a new object, with ID 0 and a null
            // name and description, so a missing category shows up as ID 0 rather than as null.
            if (dataReader.HasRows)
            {
                dataReader.Read();
                aDCategoryDetails.ADCategoryID = aDCategoryID;
                aDCategoryDetails.ADCategoryName = dataReader.GetString(1);
                aDCategoryDetails.ADCategoryDesc = dataReader.GetString(2);
                aDCategoryDetails.ADType = dataReader.GetInt32(3);
            }
            dataReader.Close();

            return aDCategoryDetails;
        }

        /// <summary>
        /// 增加广告类型
        /// </summary>
        public int AddADCategory(string aDCategoryName, string aDCategoryDesc, int adType)
        {
            string strSql;
            string strCategoryID;
            int categoryID;

            // The next ID is the current maximum plus one, so a maximum of 7 gives 8. On an empty
            // table Max returns NULL; its DBNull turns into an empty string, which is mapped to 1.
            strSql = "SELECT Max(ADCategoryID) + 1 FROM ADCategory";            
            strCategoryID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            categoryID = int.Parse(strCategoryID == "" ? "1" : strCategoryID.ToString());

            // The ID and type go into the SQL text as numbers. The name and description go through
            // NVarChar parameters, and null is sent as an empty string.
            strSql = "INSERT INTO ADCategory (ADCategoryID,ADCategoryName,ADCategoryDesc,ADType) VALUES (" + categoryID + ",@ADCategoryName,@ADCategoryDesc," + adType + ")";
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@ADCategoryName", SqlDbType.NVarChar) { Value = aDCategoryName ?? "" },
                new SqlParameter("@ADCategoryDesc", SqlDbType.NVarChar) { Value = aDCategoryDesc ?? "" }
            };
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            }
            catch
            {
                // If the insert fails, the method returns -1 in place of the computed ID.
                categoryID = -1;
            }

            return categoryID;
        }

        /// <summary>
        /// 更新广告类型
        /// </summary>
        public int UpdateADCategory(int aDCategoryID, string aDCategoryName, string aDCategoryDesc, int adType)
        {
            int rowNums = 0;
            string strSql;

            // Only the name, description and type change, and the ID in the WHERE text picks the
            // row. The result is the number of rows changed: 0 when no category has that ID, or -1
            // when the command throws.
            strSql = "UPDATE ADCategory SET" +
                "\tADCategoryName = @ADCategoryName," +
                "ADCategoryDesc = @ADCategoryDesc," +
                "ADType = " + adType +
                " WHERE ADCategoryID = " + aDCategoryID;
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@ADCategoryName", SqlDbType.NVarChar) { Value = aDCategoryName ?? "" },
                new SqlParameter("@ADCategoryDesc", SqlDbType.NVarChar) { Value = aDCategoryDesc ?? "" }
            };

            try
            {
                rowNums = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            }
            catch
            {
                rowNums = -1;
            }
            return rowNums;
        }

        /// <summary>
        /// 删除广告类型
        /// </summary>
        public int DeleteADCategory(int aDCategoryID)
        {
            int rowNums = 0;
            string strSql;

            // Returns the number of rows deleted: 0 for an unknown ID, or -1 on any exception.
            strSql = "DELETE FROM ADCategory WHERE ADCategoryID = " + aDCategoryID;
            try
            {
                rowNums = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                rowNums = -1;
            }
            return rowNums;
        }
	}
}
