/*
 * Reads and writes rows of the [Union] table through the MeltaRoDB helper, with UnionDetails as
 * the in-memory shape of one row. Inserts pick the next ID by reading the current maximum first.
 * Each write method turns an exception into -1 instead of throwing.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// When GetUnionDetails finds no row, the instance comes back with UnionID 0 and a null name
	/// and image.
	/// </summary>
	public class UnionDetails
	{
		public int UnionID;
		public string UnionName;
		public string Image;
	}

	/// <summary>
	/// Data access for the [Union] table. Every query runs against MeltaRoDB.ConnectionString, and
	/// IDs are numbered by this class rather than by the database.
	/// </summary>
	public class UnionDB
	{
		public DataTable GetUnions(int status)
		{
			string commandText= "SELECT * FROM [Union] ORDER BY UnionID";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
		}

		/// <summary>
		/// The reader is still open on return, so the caller must close it after reading.
		/// </summary>
		public SqlDataReader GetUnions()
		{
			string commandText= "SELECT * FROM [Union] ORDER BY UnionID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
		}
		
		public UnionDetails GetUnionDetails(int unionID)
		{
			string commandText= "SELECT UnionID,UnionName,Image FROM [Union] WHERE UnionID = " + unionID;
			SqlDataReader drUnion= MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text, commandText);
			UnionDetails unionInfo= new UnionDetails();
			if(drUnion.HasRows)
			{
				drUnion.Read();
				unionInfo.UnionID= unionID;
                // Ordinals 1 and 2 follow the SELECT list, so reordering those columns moves
                // values into the wrong fields; GetString throws on a database NULL.
                unionInfo.UnionName = drUnion.GetString(1);
				unionInfo.Image= drUnion.GetString(2);
			}
			drUnion.Close();
			return unionInfo;
		}

		public int AddUnion(string unionName, string image)
		{
			string strUnionID;
			int iUnionID;

			// Existing IDs 1, 2 and 5 give 6. On an empty table the SELECT yields NULL, which the
			// code expects to render as an empty string, so the next line starts numbering at 1.
			strUnionID= MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(UnionID) + 1 FROM [Union]").ToString();
			iUnionID= int.Parse(strUnionID== ""? "1":strUnionID.ToString());
			
			string commandText = "INSERT INTO [Union] (UnionID,UnionName,Image) VALUES (" + iUnionID + ",@UnionName,@Image)";
			SqlParameter[] parms = { new SqlParameter("@UnionName", unionName), new SqlParameter("@Image", image) };
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,commandText,parms);
			}
			catch
			{
				iUnionID= -1;
			}
			return iUnionID;
		} 

		/// <summary>
		/// Returns whatever ExecuteNonQuery reports for the update, or -1 when it throws.
		/// </summary>
		public int UpdateUnion(int unionID, string unionName, string image)
		{
			int iResult= 0;
			string commandText = "UPDATE [Union] Set UnionName = @UnionName,Image = @Image Where UnionID = " + unionID;
			SqlParameter[] parms = { new SqlParameter("@UnionName", unionName), new SqlParameter("@Image", image) };
			try
			{
				iResult= MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,commandText,parms);
			}
			catch
			{
				iResult= -1;
			}
			return iResult;
		}

		public int DeleteUnion(int unionID)
		{
			int iResult= 0;
			string commandText = "DELETE FROM [Union] Where UnionID = " + unionID;
			try
			{
				iResult= MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,commandText);
			}
			catch
			{
				iResult= -1;
			}
			return iResult;
		}

	}//end of class
}//end of namespace
