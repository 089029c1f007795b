/*
 * Data access for the [Union] table, whose rows hold an ID, a name and an image value. UnionDB
 * reads all rows as a DataTable or an open reader, loads one row into UnionDetails, and inserts,
 * updates and deletes by ID using SQL text with single quotes doubled. The write methods return
 * the new ID or an affected-row count, or -1 when the statement throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// UnionDetails 的摘要说明
	/// </summary>
	public class UnionDetails
	{
		public int UnionID;
		public string UnionName;
		public string Image;
	}
	
	/// <summary>
	/// UnionDB 的摘要说明
	/// </summary>
	public class UnionDB
	{
		public DataTable GetUnions( int status )
		{
			// Union is in brackets because it is a T-SQL reserved word. Both overloads return the
			// whole table ordered by UnionID.
			string strSql = "SELECT * FROM [Union] ORDER BY UnionID";
			
			return MeltaRoDB.ExecuteDataTable( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
		}
		
		public SqlDataReader GetUnions()
		{
			string strSql = "SELECT * FROM [Union] ORDER BY UnionID";
			
			return MeltaRoDB.ExecuteReader( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
		}
		
		public UnionDetails GetUnionDetails( int unionID )
		{
			string strSql = "SELECT UnionID,UnionName,Image FROM [Union] WHERE UnionID = " + unionID;
			
			SqlDataReader dr = MeltaRoDB.ExecuteReader( MeltaRoDB.ConnectionString,CommandType.Text,strSql );
			UnionDetails unionDetails = new UnionDetails();
			
			// With no match, the returned object keeps UnionID 0 and null strings, and callers can
			// test for that.
			if ( dr.HasRows )
			{
				dr.Read();
				
				unionDetails.UnionID = unionID;
    			unionDetails.UnionName = dr.GetString( 1 );
    			unionDetails.Image = dr.GetString( 2 );
			}
			
			dr.Close();
			
			return unionDetails;
		}
		
		public int AddUnion( string unionName, string image )
		{
    	    // The next ID is Max(UnionID)+1, or 1 when the scalar's text is empty for an empty
    	    // table. A failure in this query reaches the caller, because only the insert is turned
    	    // into -1.
    	    string strUnionID = MeltaRoDB.ExecuteScalar( MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(UnionID) + 1 FROM [Union]" ).ToString();
			int unionID = int.Parse( strUnionID == "" ? "1" : strUnionID.ToString() );
			string strSql = "INSERT INTO [Union] (UnionID,UnionName,Image) VALUES (" + unionID + ",'" + unionName.Replace( "'","''" ) + "','" + image.Replace( "'","''" ) + "')";
			
			try
			{
				MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
			}
			catch
			{
				unionID = -1;
			}
			
			return unionID;
		}
		
		public int UpdateUnion( int unionID, string unionName, string image )
		{
			int status = 0;
			
			// Only UnionName and Image change. status is the ExecuteNonQuery result, or -1 if it
			// throws.
			string strSql = "UPDATE [Union] Set UnionName = '" + unionName.Replace( "'","''" ) + "',Image = '" + image.Replace( "'","''" ) + "' Where UnionID = " + unionID;
			
			try
			{
				status = MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
			}
			catch
			{
				status = -1;
			}
			
			return status;
		}
		
		public int DeleteUnion( int unionID )
		{
			int status = 0;
			
			string strSql = "DELETE FROM [Union] Where UnionID = " + unionID;
			
			try
			{
				status = MeltaRoDB.ExecuteNonQuery( MeltaRoDB.ConnectionString, CommandType.Text, strSql );
			}
			catch
			{
				status = -1;
			}
			
			return status;
		}
	}
}
