/*
 * Reads and writes rows of the ComplaintCat table through the MeltaRoDB helper, and each method
 * runs its own command against the shared connection string. Reads hand back one of three things:
 * an open reader, a filled ComplaintCatDetails, or a single name. Writes hand back the new ID or
 * the helper's result, or -1 when the command throws.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Data;
using System.Text;
using System.Web.Security;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	public class ComplaintCatDetails
	{
		public int ComplaintCatID;
		public string CatName;

	}
	/// <summary>
	/// 投诉类型信息管理类
	/// </summary>
	public class ComplaintCatDB
	{
		/// <summary>
		/// The reader comes back unread and still open, so the caller must read it and close it.
		/// </summary>
		public SqlDataReader GetComplaintCats()
		{
			string strSql="SELECT * FROM ComplaintCat ORDER BY ComplaintCatID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text, strSql,null);
		}
		public ComplaintCatDetails GetComplaintCatDetails(int complaintCatID)
		{
			string strSql="SELECT ComplaintCatID,CatName" +
				" FROM ComplaintCat WHERE ComplaintCatID = " + complaintCatID.ToString();

			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			
			ComplaintCatDetails complaintCat = new ComplaintCatDetails();

			// If no row matches, the returned object keeps its defaults, ComplaintCatID 0 and
			// CatName null.
			if(reader.HasRows)
			{
				reader.Read();
				complaintCat.ComplaintCatID = complaintCatID;
				// Index 1 is CatName because of the column order in the SELECT above.
				complaintCat.CatName = reader.GetString(1);
			}
			reader.Close();
			return complaintCat;
		}

		public int AddComplaintCat(string catName)
		{
			// The next ID is the current maximum plus one. For example, existing IDs 1 to 5 give
			// 6.
			string sequence = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(ComplaintCatID) + 1 FROM ComplaintCat", null).ToString();
			
			// On an empty table MAX yields NULL, which stringifies to an empty string, so the
			// first ID becomes 1.
			int complaintCatID = Int32.Parse(sequence==""?"1":sequence.ToString());
				
			string strSql="INSERT INTO ComplaintCat (ComplaintCatID,CatName) VALUES (" 
				+ complaintCatID + ",@CatName)";
			SqlParameter[] parms = { new SqlParameter("@CatName", catName.Replace("'","''").Replace("''","'")) };
			
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
			}
			catch
			{
				// The computed ID is discarded and -1 tells the caller the insert failed.
				complaintCatID = -1;
			}
			return complaintCatID;
		}

		public int UpdateComplaintCat(int complaintCatID, string catName)
		{
			int result = 0;
			string strSql="UPDATE ComplaintCat Set CatName = @CatName Where ComplaintCatID = " + complaintCatID;
			SqlParameter[] parms = { new SqlParameter("@CatName", catName.Replace("'","''").Replace("''","'")) };
			try
			{
				// result takes whatever the helper returns. -1 is kept for the case where the
				// command threw.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		public int DeleteComplaintCat(int complaintCatID)
		{
			int result = 0;
			string strSql="DELETE FROM ComplaintCat Where ComplaintCatID = " + complaintCatID.ToString();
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

		public string GetCatName(int complaintCatID)
		{
			string strSql="select CatName from ComplaintCat where ComplaintCatID = " + complaintCatID ;
            object name = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			// When no row matches, the scalar is null and the caller gets an empty string instead.
			return name==null?"":name.ToString();

		}
	}
}
