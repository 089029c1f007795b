/*
 * Stores survey answers: each SurveyResultDetails row links a member to a survey, an item and a
 * chosen option. SurveyResultDB reads, inserts, updates and deletes those rows with inline SQL,
 * and numbers new rows itself from the current maximum id. Its write methods return -1 when the
 * statement throws. GetOptionCountByItemID counts the answers recorded for one item.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class SurveyResultDetails
	{
		public int SurveyResultID;
		public int SurveyID;
		public int SurveyItemID;
		public int SurveyOptionID;
		public int MemberID;
    }

    public class SurveyResultDB
    {

		/// <summary>
		/// The reader is returned open, and the caller must close it.
		/// </summary>
		public SqlDataReader GetSurveyResults() 
		{
			string strSql = "SELECT * FROM SurveyResult ORDER BY SurveyResultID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,   strSql, null);
	   }

		/// <summary>
		/// Ordinals 1 to 4 follow the SELECT list, and GetInt32 throws if any of those columns is
		/// NULL. With no match, the returned object keeps its default zero fields.
		/// </summary>
		public SurveyResultDetails GetSurveyResultDetails(int surveyResultID) 
		{
			string cmdText = "SELECT SurveyResultID,SurveyID,SurveyItemID,SurveyOptionID,MemberID FROM SurveyResult WHERE SurveyResultID = " + surveyResultID;
			SqlDataReader sqlDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,   cmdText, null);
			SurveyResultDetails surveyResultDetails = new SurveyResultDetails();
			if (sqlDataReader.HasRows) 
			{
				sqlDataReader.Read();
				surveyResultDetails.SurveyResultID = surveyResultID;
				surveyResultDetails.SurveyID = sqlDataReader.GetInt32(1); 
				surveyResultDetails.SurveyItemID = sqlDataReader.GetInt32(2); 
				surveyResultDetails.SurveyOptionID = sqlDataReader.GetInt32(3); 
				surveyResultDetails.MemberID = sqlDataReader.GetInt32(4); 
			}
			sqlDataReader.Close();
			return surveyResultDetails;				
		}

		public int AddSurveyResult( 
			int surveyID, 
			int surveyItemID, 
			int surveyOptionID, 
			int memberID
			)
		{

			// This uses the same Max+1 numbering as AddPoll: an empty table yields DBNull, whose
			// string form is empty, so the id is 1. Otherwise a highest id of 12 gives 13.
			string surveyResultID = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,   "SELECT Max(SurveyResultID) + 1 FROM SurveyResult", null)).ToString();
			
			int intSurveyResultID;
			if(surveyResultID == "")
				intSurveyResultID = 1;
			else
				intSurveyResultID = int.Parse(surveyResultID.ToString());

			string cmdText =  "INSERT INTO SurveyResult (SurveyResultID,SurveyID,SurveyItemID,SurveyOptionID,MemberID) VALUES ("
				+ intSurveyResultID + ","
				+ surveyID + ","
				+ surveyItemID + ","
				+ surveyOptionID + ","
				+ memberID + ")";

			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,   cmdText, null);
			}
			catch
			{
				intSurveyResultID = -1;
			}
			return intSurveyResultID;
		}

		/// <summary>
		/// Returns rows affected, so 0 means no row has that id and -1 means the statement threw.
		/// </summary>
		public int UpdateSurveyResult( 
			int surveyResultID, 
			int surveyID, 
			int surveyItemID, 
			int surveyOptionID, 
			int memberID
			)
		{
			int rowsAffected = 0;
			string cmdText =  "UPDATE SurveyResult Set SurveyID = " + surveyID 
				+ ",SurveyItemID = " + surveyItemID 
				+ ",SurveyOptionID = " + surveyOptionID 
				+ ",MemberID = " + memberID 
				+ " Where SurveyResultID = " + surveyResultID;

			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,   cmdText, null);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// Returns 1 when the row existed, 0 when none matched, and -1 on exception.
		/// </summary>
		public int DeleteSurveyResult(int surveyResultID) 
		{
			int rowsAffected = 0;
			string cmdText = "DELETE FROM SurveyResult Where SurveyResultID = " + surveyResultID;

			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,   cmdText, null);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}
		
		/// <summary>
		/// count(SurveyOptionID) counts the item's rows whose option id is not NULL, giving 0 when
		/// there are none. The scalar's text is then parsed into a decimal, and any exception
		/// propagates to the caller.
		/// </summary>
		public decimal GetOptionCountByItemID(int surveyitemID)
		{
			return decimal.Parse((MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(SurveyOptionID) from SurveyResult where SurveyItemID = " + surveyitemID, null)).ToString());
		}

	}
}
