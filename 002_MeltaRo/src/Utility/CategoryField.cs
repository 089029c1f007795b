/*
 * Reads and writes the CategoryField table of ID and name pairs. A new ID is chosen by reading the
 * current maximum plus one before inserting. The name travels as a SQL parameter, while IDs are
 * joined into the statement text.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class CategoryFieldDetails
	{
		public int CategoryFieldID;
		public string CategoryFieldName;
	}

	public class CategoryFieldDB
	{
		public CategoryFieldDB()
		{
		}
		/// <summary>
		/// The reader is returned open; the caller must close it.
		/// </summary>
		public SqlDataReader GetCategoryFields()
		{
			string sql = "SELECT * FROM CategoryField ORDER BY CategoryFieldID";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);

		}
		public CategoryFieldDetails GetCategoryFieldDetails(int categoryFieldID)
		{
			string sql = "SELECT CategoryFieldID,CategoryFieldName FROM CategoryField WHERE CategoryFieldID = " + categoryFieldID;
			
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			CategoryFieldDetails categoryFieldDetails = new CategoryFieldDetails();
			
			// With no matching row the result keeps ID 0 and a null name.
			if(reader.HasRows)
			{
				reader.Read();
				categoryFieldDetails.CategoryFieldID = categoryFieldID;
				categoryFieldDetails.CategoryFieldName = reader.GetString(1);
			}

			reader.Close();
			return categoryFieldDetails;
		}
		public int AddCategoryField(string categoryFieldName)
		{
			// On an empty table MAX gives NULL, which turns into an empty string, so the first ID
			// becomes 1; with a maximum of 4 the new ID is 5.
			string sql = "SELECT Max(CategoryFieldID) + 1 FROM CategoryField";
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
			int categoryFieldID = int.Parse((temp == "")?"1":temp.ToString());

			sql = "INSERT INTO CategoryField (CategoryFieldID,CategoryFieldName) VALUES (" + categoryFieldID
				+ ",@CategoryFieldName)";
			
			try
			{
				// A null name is stored as an empty string.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@CategoryFieldName", categoryFieldName ?? "") });
			}
			catch
			{
				// The return is the new ID, not a row count, or -1 when the insert throws.
				categoryFieldID = -1;
			}
			
			return categoryFieldID;
		}
		public int UpdateCategoryField(int categoryFieldID, string categoryFieldName)
		{
			int status = 0;

			string sql = "UPDATE CategoryField SET	CategoryFieldName = @CategoryFieldName WHERE CategoryFieldID = " + categoryFieldID;
			
			try
			{
				// A null name becomes an empty string; the result is the helper's return value, or
				// -1 if it throws.
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@CategoryFieldName", categoryFieldName ?? "") });
			} 
			catch
			{
				status = -1;
			}
			
			return status;
		}
		public int DeleteCategoryField(int categoryFieldID)
		{
			int status = 0;
			
			string sql = "DELETE FROM CategoryField WHERE CategoryFieldID = " + categoryFieldID;
				
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			} 
			catch
			{
				status = -1;
			}
			
			return status;

		}
	}
}
