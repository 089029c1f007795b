/*
 * Reads and writes ScoreLog rows, each recording a score for a member with a remark, a WorkPeople
 * text, an operation-type flag and a time. ScoreLogDetails carries one row, and ScoreLogDB builds
 * SQL and runs it through MeltaRoDB, passing the free-text fields as parameters and the numbers
 * and dates inline. New IDs are computed in code as the current maximum plus one, read just before
 * the insert. Per-member summaries come from an aggregate query, and paged views with totals come
 * from the XpProc_ScoreLog_Init stored procedure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	
	public class ScoreLogDetails
	{
		#region 

		public int ScoreLogID;
		public int MemberID;
		public int Score;
		public string Remark;
		public string WorkPeople;
		public bool OperateType;
		public DateTime AddTime;

		#endregion
	}

		public class ScoreLogDB{
	 /// <summary>
	 /// Returns an open reader over all rows in ID order; it is not closed here, so the caller must
	 /// close it.
	 /// </summary>
	 public SqlDataReader GetScoreLogs()
				{
					string strSql = "SELECT * FROM ScoreLog ORDER BY ScoreLogID"; 

					return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
		}
		/// <summary>
		/// When no row matches, the returned object keeps its defaults: 0 IDs, null strings, false
		/// and DateTime.MinValue.
		/// </summary>
		public ScoreLogDetails GetScoreLogDetails(int scoreLogID)
				{
					string strSql = "SELECT ScoreLogID,MemberID,Score,Remark,WorkPeople,OperateType,AddTime FROM ScoreLog WHERE ScoreLogID = "+scoreLogID;
					SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					ScoreLogDetails ed = new ScoreLogDetails();

					if(reader.HasRows == true)
					{
						reader.Read();
						ed.ScoreLogID = scoreLogID;
						ed.MemberID = reader.GetInt32(1);
						ed.Score = reader.GetInt32(2);
						ed.Remark = reader.GetString(3);
						ed.WorkPeople = reader.GetString(4);
						// True only when the column's text form is "1".
						ed.OperateType = (reader.GetValue(5).ToString() == "1" ? true : false);
						ed.AddTime = reader.GetDateTime(6);
					}
					reader.Close();
					return ed;		}
		/// <summary>
		/// Inserts a row with an ID one above the current maximum and returns that ID, or -1 if the
		/// insert throws. For an empty table MAX is NULL, the scalar's text is empty and the ID
		/// becomes 1; with IDs up to 41 the new row gets 42.
		/// </summary>
		public int AddScoreLog(int memberID,int score,string remark,string workPeople,bool operateType,DateTime addTime)
				{  string strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, "SELECT Max(ScoreLogID) + 1 FROM ScoreLog").ToString(); 
					int Result = int.Parse(strSql == "" ? "1" : strSql.ToString());
					// addTime is written inline in the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss),
					// while remark and workPeople go in as NVarChar parameters of size -1.
					strSql = "INSERT INTO ScoreLog (ScoreLogID,MemberID,Score,Remark,WorkPeople,OperateType,AddTime) VALUES ("+Result+","+memberID+","+score+",@remark,@workPeople,"+(operateType ? 1 : 0)+",'"+addTime.ToString("s")+"')";
					SqlParameter[] parms = {
						MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,-1,remark),
						MeltaRoDB.AddInParam("@workPeople",SqlDbType.NVarChar,-1,workPeople)	};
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
		public int UpdateScoreLog(int scoreLogID,int memberID,int score,string remark,string workPeople,bool operateType,DateTime addTime)
				{
					int Result=0;
					string strSql = "UPDATE ScoreLog Set MemberID = "+memberID+",Score = "+score+",Remark = @remark,WorkPeople = @workPeople,OperateType = "+(operateType ? 1 : 0)+",AddTime = '"+addTime.ToString("s")+"' Where ScoreLogID = "+scoreLogID;
					SqlParameter[] parms = {
						MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,-1,remark),
						MeltaRoDB.AddInParam("@workPeople",SqlDbType.NVarChar,-1,workPeople)	};
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql, parms);
					}catch{
						Result = -1;
					}
				return Result;
				}
		 public int DeleteScoreLog(int scoreLogID)
				{
					int Result=0;
					string strSql = "DELETE FROM ScoreLog Where ScoreLogID = "+scoreLogID;
					try{
						Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
					}catch{
						Result = -1;
					}
					return Result;		}
		/// <summary>
		/// A memberID of 0 drops the filter, returning all rows with the highest ID first.
		/// </summary>
		public DataTable GetScoreLogs(int memberID)
				{
					string strWhere = (memberID != 0 ? " WHERE MemberID = " + memberID : "");
					string strSql = "SELECT * FROM ScoreLog " + strWhere + " ORDER BY ScoreLogID DESC";

					return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text, strSql);
		}


		/// <summary>
		/// Returns "count|sum" for the member's rows of one operation type, so rows with scores 10,
		/// 20 and 5 give "3|35". With no matching rows SUM is NULL, which makes the whole
		/// concatenation NULL, and the result falls back to "0|0".
		/// </summary>
		public string GetScoreInfo(int memberID,int type)
				{
					string strSql = "SELECT CAST(COUNT(Score) AS NVARCHAR(10)) + '|' + CAST(SUM(Score) AS NVARCHAR(10)) FROM ScoreLog WHERE MemberID = "+memberID+" AND OperateType = "+type;
					object temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
					return (temp != null && temp.ToString() != "") ? temp.ToString() : "0|0";		}
		/// <summary>
		/// Fetches one page of a member's log through XpProc_ScoreLog_Init, and its five output
		/// parameters fill the consumed, gained and total scores, the row count and the page count.
		/// </summary>
		public static DataTable GetScoreLog(int memberID,int flag,int pageNo,int pageSize,ref int consumeScores,ref int getScores,ref int totalScores,ref int totalCount, ref int totalPage)
				{
                    SqlParameter[] parameters = { MeltaRoDB.AddOutParam("@consumescores", SqlDbType.Int, 4), MeltaRoDB.AddOutParam("@getscores", SqlDbType.Int, 4), MeltaRoDB.AddOutParam("@totalscores", SqlDbType.Int, 4), MeltaRoDB.AddOutParam("@totalcount", SqlDbType.Int, 4), MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4), MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4, memberID), MeltaRoDB.AddInParam("@flag", SqlDbType.Int, 4, flag), MeltaRoDB.AddInParam("@pageno", SqlDbType.Int, 4, pageNo), MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 4, pageSize) };

                    DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_ScoreLog_Init", parameters);

                    // Each output is parsed with 0 passed as the fallback value.
                    consumeScores = Utils.Parse<int>(parameters[0].Value, 0);
                    getScores = Utils.Parse<int>(parameters[1].Value, 0);
                    totalScores = Utils.Parse<int>(parameters[2].Value, 0);
                    totalCount = Utils.Parse<int>(parameters[3].Value, 0);
                    totalPage = Utils.Parse<int>(parameters[4].Value, 0);

                    return dt;
				}
	}

}
