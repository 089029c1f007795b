/*
 * Reads and writes rows of the Survey table, which hold a title, description, time added and
 * status. SurveyDetails carries one row, and SurveyDB builds SQL and runs it through MeltaRoDB,
 * sending title and description as parameters and the other values inline. Inserts use an ID of
 * the current maximum plus one, read just before the insert. Every write method returns -1 when
 * execution throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	
	public class SurveyDetails
	{
		#region 

		public int SurveyID;
		public string Title;
		public string Description;
		public DateTime AddTime;
		public int Status;

		#endregion
	}

		public class SurveyDB{
		 /// <summary>
		 /// Returns an open reader over all surveys in ascending ID order; the caller must close
		 /// it.
		 /// </summary>
		 public SqlDataReader GetSurveys()
				{
					string strSql = "SELECT * FROM Survey ORDER BY SurveyID"; 

					return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql); }
		/// <summary>
		/// Same rows as GetSurveys, loaded into a DataTable with the highest ID first.
		/// </summary>
		public DataTable GetSurveysDT()
				{
					string strSql = "SELECT * FROM Survey ORDER BY SurveyID DESC"; 
					return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text, strSql);		}
		/// <summary>
		/// SurveyID is set only when a row is found, so it stays 0 and the other fields keep their
		/// defaults when none matches.
		/// </summary>
		public SurveyDetails GetSurveyDetails(int surveyID)
				{
					string strSql = "SELECT SurveyID,Title,Description,AddTime,Status FROM Survey WHERE SurveyID = "+surveyID;
					SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
					SurveyDetails ed = new SurveyDetails();

					if(reader.HasRows == true)
					{
						reader.Read();
						ed.SurveyID = surveyID;
						ed.Title = reader.GetString(1);
						ed.Description = reader.GetString(2);
						ed.AddTime = reader.GetDateTime(3);
						ed.Status = reader.GetInt32(4);
					}
					reader.Close();
					return ed;		}
		/// <summary>
		/// Returns the new ID, or -1 if the insert throws; an empty table has a NULL maximum, which
		/// reads as empty text, so the first survey gets ID 1.
		/// </summary>
		public int AddSurvey(string title,string description,DateTime addTime,int status)
				{  string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, "SELECT Max(SurveyID) + 1 FROM Survey").ToString(); 
					int Result = int.Parse(strSql == "" ? "1" : strSql.ToString());
					// addTime is written inline in the sortable "s" pattern.
					strSql = "INSERT INTO Survey (SurveyID,Title,Description,AddTime,Status) VALUES ("+Result+",@title,@description,'"+addTime.ToString("s")+"',"+status+")";
					SqlParameter[] parms = {
						MeltaRoDB.AddInParam("@title",SqlDbType.NVarChar,-1,title),
						MeltaRoDB.AddInParam("@description",SqlDbType.NVarChar,-1,description)	};
					try{
						MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql, parms);
					}catch{
						Result = -1;
					}
					return Result;		}
		/// <summary>
		/// Overwrites every column except the ID and returns what ExecuteNonQuery reports, or -1 if
		/// it throws.
		/// </summary>
		public int UpdateSurvey(int surveyID,string title,string description,DateTime addTime,int status)
				{
					int Result=0;
					string strSql = "UPDATE Survey Set Title = @title,Description = @description,AddTime = '"+addTime.ToString("s")+"',Status = "+status+" Where SurveyID = "+surveyID;
					SqlParameter[] parms = {
						MeltaRoDB.AddInParam("@title",SqlDbType.NVarChar,-1,title),
						MeltaRoDB.AddInParam("@description",SqlDbType.NVarChar,-1,description)	};
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql, parms);
					}catch{
						Result = -1;
					}
				return Result;
				}
		/// <summary>
		/// Changes only Status and leaves the other columns as they are.
		/// </summary>
		public int UpdateStatus(int surveyID,int status)
				{
					int Result=0;
					string strSql = "UPDATE Survey SET Status = "+status+" Where SurveyID = "+surveyID;
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					}catch{
						Result = -1;
					}
					return Result;		}

		public int DeleteSurvey(int surveyID)
				{
					int Result=0;
					string strSql = "DELETE FROM Survey Where SurveyID = "+surveyID;
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					}catch{
						Result = -1;
					}
					return Result;		}
	}

}
