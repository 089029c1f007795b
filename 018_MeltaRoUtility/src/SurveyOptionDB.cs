/*
 * Holds one survey option row and reads and writes the SurveyOption table through the MeltaRoDB
 * helpers. Integer IDs are written into the SQL text, and option names go in the @OptionName
 * parameter. Reads return a SqlDataReader, a DataTable or a filled SurveyOptionDetails. Write
 * methods return ExecuteNonQuery's affected-row count, or -1 when any exception is caught.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.Utility
{
public class SurveyOptionDetails
{
	public int SurveyOptionID;
	public int SurveyID;
	public int SurveyItemID;
	public string OptionName;
}
public class SurveyOptionDB
{
	/// <summary>
	/// The returned reader is still open; the caller has to close it.
	/// </summary>
	public System.Data.SqlClient.SqlDataReader GetSurveyOptions()
	{
		string sql = "SELECT * FROM SurveyOption ORDER BY SurveyOptionID";

		return MeltaRo.DBUtility.MeltaRoDB.ExecuteReader(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
	}

	public DataTable GetSurveyOptions(int surveyitemID)
	{
		string sql = "SELECT * FROM SurveyOption WHERE SurveyItemID = " + surveyitemID + " ORDER BY SurveyOptionID";

		return MeltaRo.DBUtility.MeltaRoDB.ExecuteDataTable(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
	}
	public DataTable GetSurveyOptionsStat(int surveyitemID)
	{
		// Adds a VotCount column to each option, counting the SurveyResult rows that reference it,
		// so an option with no votes gets 0.
		string sql = "SELECT *,(select count(SurveyOptionID) from SurveyResult where SurveyResult.SurveyOptionID = SurveyOption.SurveyOptionID) as VotCount FROM SurveyOption WHERE SurveyItemID = " + surveyitemID + " ORDER BY SurveyOptionID";

		return MeltaRo.DBUtility.MeltaRoDB.ExecuteDataTable(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
	}

	public SurveyOptionDetails GetSurveyOptionDetails(int surveyOptionID)
	{
		string sql = "SELECT SurveyOptionID,SurveyID,SurveyItemID,OptionName FROM SurveyOption WHERE SurveyOptionID = " + surveyOptionID;

		System.Data.SqlClient.SqlDataReader reader = MeltaRo.DBUtility.MeltaRoDB.ExecuteReader(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null);

		SurveyOptionDetails surveyOptionDetails = new SurveyOptionDetails();
		// Columns are read by position in the SELECT order: 1 is SurveyID, 2 is SurveyItemID and 3
		// is OptionName. With no matching row, the object comes back with zero IDs and a null
		// OptionName rather than null.
		if (reader.HasRows)
		{
			reader.Read();
			surveyOptionDetails.SurveyOptionID = surveyOptionID;
			surveyOptionDetails.SurveyID = reader.GetInt32(1);
			surveyOptionDetails.SurveyItemID = reader.GetInt32(2);
			surveyOptionDetails.OptionName = reader.GetString(3);
		}
		reader.Close();

		return surveyOptionDetails;
	}

	public int AddSurveyOption(int surveyID, int surveyItemID, string optionName)
	{
		// The next ID is the largest SurveyOptionID plus one. On an empty table MAX yields NULL,
		// whose string form is empty, so the first ID becomes 1.
		string s = MeltaRo.DBUtility.MeltaRoDB.ExecuteScalar(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(SurveyOptionID) + 1 FROM SurveyOption", null).ToString();
		int surveyOptionID = int.Parse(s == "" ? "1" : s.ToString());

		string sql = "INSERT INTO SurveyOption (SurveyOptionID,SurveyID,SurveyItemID,OptionName)" + " VALUES (" + surveyOptionID + "," + surveyID + "," + surveyItemID + ",@OptionName)";
		System.Data.SqlClient.SqlParameter[] parms = { new System.Data.SqlClient.SqlParameter("@OptionName", optionName) };
		try
		{
			MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, parms);
		}
		catch
		{
			// On any insert failure the caller gets -1 instead of the computed ID.
			surveyOptionID = -1;
		}

		return surveyOptionID;
	}

	public int UpdateSurveyOption(int surveyOptionID, int surveyID, int surveyItemID, string optionName)
	{
		int rval = 0;

		string sql = "UPDATE SurveyOption Set " + "SurveyID = " + surveyID + ",SurveyItemID = " + surveyItemID + ",OptionName = @OptionName Where SurveyOptionID = " + surveyOptionID;
		System.Data.SqlClient.SqlParameter[] parms = { new System.Data.SqlClient.SqlParameter("@OptionName", optionName) };
		try
		{
			rval = MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, parms);
		}
		catch
		{
			rval = -1;
		}

		return rval;
	}
	/// <summary>
	/// Changes only OptionName and leaves SurveyID and SurveyItemID as stored. It returns 0 when no
	/// row has that ID.
	/// </summary>
	public int UpdateOption(int surveyOptionID,  string optionName)
	{
		int rval = 0;

		string sql = "UPDATE SurveyOption Set OptionName = @OptionName Where SurveyOptionID = " + surveyOptionID;
		System.Data.SqlClient.SqlParameter[] parms = { new System.Data.SqlClient.SqlParameter("@OptionName", optionName) };
		try
		{
			rval = MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, parms);
		}
		catch
		{
			rval = -1;
		}

		return rval;
	}

	public int DeleteSurveyOption(int surveyOptionID)
	{
		int rval = 0;

		string sql = "DELETE FROM SurveyOption Where SurveyOptionID = " + surveyOptionID;
		try
		{
			rval = MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
		}
		catch
		{
			rval = -1;
		}
		return rval;

	}

	/// <summary>
	/// Removes every option under the survey item and returns how many rows went, 0 when there were
	/// none.
	/// </summary>
	public int DeleteOptionBySurveyItemID(int surveyItemID)
	{
		int rval = 0;

		string sql = "DELETE FROM SurveyOption Where SurveyItemID = " + surveyItemID;
		try
		{
			rval = MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
		}
		catch
		{
			rval = -1;
		}
		return rval;

	}
	/// <summary>
	/// Same as DeleteOptionBySurveyItemID, but matching all options of a whole survey.
	/// </summary>
	public int DeleteOptionBySurveyID(int surveyID)
	{
		int rval = 0;

		string sql = "DELETE FROM SurveyOption Where SurveyID = " + surveyID;
		try
		{
			rval = MeltaRo.DBUtility.MeltaRoDB.ExecuteNonQuery(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
		}
		catch
		{
			rval = -1;
		}
		return rval;

	}
}
}
