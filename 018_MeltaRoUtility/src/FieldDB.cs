/*
 * Reads and writes the CategoryField table through MeltaRoDB, always passing
 * MeltaRoDB.ConnectionString, and fills a two-field record. Reads return either an open
 * SqlDataReader, which the caller must close, or a filled record. Writes return a number, with -1
 * standing for an exception that the catch block swallowed. A new ID is the current maximum plus
 * one, fetched by a separate query before the insert runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;


namespace MeltaRo.Utility
{
	/// <summary>
	/// 分类属性实体类。
	/// </summary>
	public class CategoryFieldDetails
	{
		/// <summary>
		/// Stays 0 and CategoryFieldName stays null when GetCategoryFieldDetails finds no row.
		/// </summary>
		public int CategoryFieldID;
		public string CategoryFieldName;
	}

    /// <summary>
    /// 分类属性数据库操作类。
    /// </summary>
    public class CategoryFieldDB
    {
        /// <summary>
        /// 获取分类属性列表。
        /// </summary>
        /// <returns>返回包含分类属性列表的读取器。</returns>
        public SqlDataReader GetCategoryFields()
        {
            string sql = "SELECT * FROM CategoryField ORDER BY CategoryFieldID";
            // The reader comes back still open and positioned before the first row; the caller
            // owns closing it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 根据分类属性ID获取该分类属性的详细信息。
        /// </summary>
        /// <param name="categoryFieldID">分类属性ID。</param>
        /// <returns>返回分类属性实体。</returns>
        public CategoryFieldDetails GetCategoryFieldDetails(int categoryFieldID)
        {
            string sql = "SELECT CategoryFieldID,CategoryFieldName FROM CategoryField WHERE CategoryFieldID = " + categoryFieldID;
            SqlDataReader mySqlDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            CategoryFieldDetails categoryFieldDetails = new CategoryFieldDetails();
            // With no matching row the method still returns a record, not null, with ID 0 and a
            // null name.
            if (mySqlDataReader.HasRows)
            {
                mySqlDataReader.Read();
                categoryFieldDetails.CategoryFieldID = categoryFieldID;
                // Ordinal 1 is CategoryFieldName in the select list; GetString throws if that
                // column holds NULL.
                categoryFieldDetails.CategoryFieldName = mySqlDataReader.GetString(1);
            }
            mySqlDataReader.Close();
            return categoryFieldDetails;
        }


		/// <summary>
		/// 添加分类属性。
		/// </summary>
		/// <param name="categoryFieldName">分类属性名称。</param>
		/// <returns>返回操作成功行数。</returns>
        public int AddCategoryField(string categoryFieldName)
        {
			// MAX over an empty table yields NULL, which comes back as DBNull, and DBNull's
			// ToString gives an empty string.
			string strMaxID = "SELECT Max(CategoryFieldID) + 1 FROM CategoryField";
			string strMaxIDData = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strMaxID, null).ToString();
            // The empty string maps to 1, so an empty table starts at ID 1; with IDs 1, 2 and 5
            // present the new ID is 6.
            int categoryFieldID = int.Parse((strMaxIDData==""?"1":strMaxIDData.ToString()));
            // The ID is an int and is concatenated as a numeric literal. The name goes in as a
            // parameter, and a null name is stored as an empty string.
            string sql = "INSERT INTO CategoryField (CategoryFieldID,CategoryFieldName) VALUES (" + categoryFieldID + ",@categoryFieldName)";
            SqlParameter[] sqlPram = {
                                         new SqlParameter("@categoryFieldName", (object)(categoryFieldName ?? ""))
                                     };
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, sqlPram);
            }
            catch
            {
                // On any failure the caller gets -1 instead of the ID that was computed.
                categoryFieldID = -1;
            }
            return categoryFieldID;
        }

        /// <summary>
        /// 更新分类属性。
        /// </summary>
        /// <param name="categoryFieldID">分类属性ID。</param>
        /// <param name="categoryFieldName">分类属性名称。</param>
        /// <returns>返回操作成功行数。</returns>
        public int UpdateCategoryField(int categoryFieldID, string categoryFieldName)
        {
            int result = 0;
            string sql = "UPDATE CategoryField SET\tCategoryFieldName = @categoryFieldName WHERE CategoryFieldID = " + categoryFieldID;
            SqlParameter[] sqlPram = {
                                         new SqlParameter("@categoryFieldName", (object)(categoryFieldName ?? ""))
                                     };

            try{
                // The result is the number of affected rows, so an ID that matches nothing gives
                // 0, not -1.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, sqlPram);

            }catch{
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 删除分类属性。
        /// </summary>
        /// <param name="categoryFieldID">分类属性ID。</param>
        /// <returns>返回操作成功行数。</returns>
        public int DeleteCategoryField(int categoryFieldID)
        {
            int result = 0;
            string sql = "DELETE FROM CategoryField WHERE CategoryFieldID = " + categoryFieldID;
            try
            {
                // 0 means no row had this ID; -1 means the delete threw.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }
    }
}
