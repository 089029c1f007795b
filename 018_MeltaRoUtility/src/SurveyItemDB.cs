/*
 * Stores survey questions as SurveyItem rows, each with an ID, a title, the owning survey ID and a
 * single- or multiple-choice flag, and reads them back. Writes go through MeltaRoDB as text SQL.
 * The title is bound as a parameter, while IDs and the flag, written as 1 or 0, are placed in the
 * statement text. Inserts compute the new ID as the current maximum plus one, and each insert,
 * update or delete returns -1 instead of throwing when its command fails. Reads return an open
 * reader, one SurveyItemDetails object, a DataTable of one survey's items with optional vote
 * totals from SurveyResult, or the flag alone.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// SurveyItem数据访问类
    /// </summary>
    public class SurveyItemDB
    {
        /// <summary>
        /// 获得投票题目数据集SqlDataReader对象
        /// </summary>
        public SqlDataReader GetSurveyItems()
        {
            // The reader is returned open, so the caller must close it.
            const string sqlSelect = "SELECT * FROM SurveyItem ORDER BY SurveyItemID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
        }

        /// <summary>
        /// 获得投票题目信息
        /// </summary>
        /// <param name="surveyItemID">投票题目ID</param>
        /// <returns><see cref="MeltaRo.Utility.SurveyItemDetails"/> 实例</returns>
        public SurveyItemDetails GetSurveyItemDetails(int surveyItemID)
        {
            // The select list order matches the ordinals read below. When no row matches, the
            // returned object keeps its defaults: ID 0, null Title, SurveyID 0 and a false flag.
            string sqlSelect = "SELECT SurveyItemID,Title,SurveyID,IsMultiChoice FROM SurveyItem " +
                              "WHERE SurveyItemID = " + surveyItemID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
            var surveyItemDetails = new SurveyItemDetails();
            if (reader.HasRows)
            {
                reader.Read();
                surveyItemDetails.SurveyItemID = surveyItemID;
                // GetString and GetInt32 throw if Title or SurveyID is NULL.
                surveyItemDetails.Title = reader.GetString(1);
                surveyItemDetails.SurveyID = reader.GetInt32(2);
                // IsMultiChoice is a bit column, read as GetIsMultiChoice reads it.
                surveyItemDetails.IsMultiChoice = reader.GetBoolean(3);
            }
            reader.Close();
            return surveyItemDetails;
        }

        /// <summary>
        /// 新增投票题目
        /// </summary>
        /// <returns>返回新增的投票题目ID，失败返回-1</returns>
        public int AddSurveyItem(string title, int surveyID, bool isMultiChoice)
        {
            // An empty table gives a NULL MAX, and an empty text result is treated as that case,
            // starting at 1. Otherwise a maximum of 12 gives 13. This query is outside the try, so
            // its errors propagate.
            string surveyItemID = (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(SurveyItemID) + 1 FROM SurveyItem")).ToString();
            int sid = int.Parse((surveyItemID == "") ? "1" : surveyItemID.ToString());
            // The flag is written as 1 or 0 for the bit column, and only the title is a bound
            // parameter.
            string sqlInsert = "INSERT INTO SurveyItem (SurveyItemID,Title,SurveyID,IsMultiChoice) VALUES (" + sid + ",@Title," + surveyID + "," + (isMultiChoice ? 1 : 0) + ")";
            SqlParameter[] parms = { new SqlParameter("@Title", title) };

            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlInsert, parms);
            }
            catch
            {
                sid = -1;
            }
            return sid;
        }

        /// <summary>
        /// 更新投票题目信息
        /// </summary>
        /// <returns>返回影响行数</returns>
        public int UpdateSurveyItem(int surveyItemID, string title, int surveyID, bool isMultiChoice)
        {
            int count = 0;
            // Rewrites title, survey and flag together, while UpdateTitle and UpdateChoiceType
            // each change one of them alone. Like them, it returns rows affected: 0 for an unknown
            // ID, -1 on failure.
            string sqlUpdate = "UPDATE SurveyItem Set Title = @Title,SurveyID = " + surveyID + ",IsMultiChoice = " + (isMultiChoice ? 1 : 0) +
                                " Where SurveyItemID = " + surveyItemID;
            SqlParameter[] parms = { new SqlParameter("@Title", title) };
            try
            {
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlUpdate, parms);
            }
            catch
            {
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// 更新投票题目信息
        /// </summary>
        /// <returns>返回影响行数</returns>
        public int UpdateTitle(int surveyItemID, string title)
        {
            int count = 0;
            // Changes only the title and leaves the survey ID and the choice flag as they are.
            string sqlUpdate = "UPDATE SurveyItem Set Title = @Title Where SurveyItemID = " + surveyItemID;
            SqlParameter[] parms = { new SqlParameter("@Title", title) };
            try
            {
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlUpdate, parms);
            }
            catch
            {
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// 更新单选多选类型
        /// </summary>
        /// <returns>返回影响行数</returns>
        public int UpdateChoiceType(int surveyItemID, bool isMultiChoice)
        {
            int count = 0;
            // No parameters are needed here, because both values are numbers written into the
            // text.
            string sqlUpdate = "UPDATE SurveyItem Set IsMultiChoice = " + (isMultiChoice ? 1 : 0) + " Where SurveyItemID = " + surveyItemID;
            try
            {
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlUpdate);
            }
            catch
            {
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// 删除投票题目
        /// </summary>
        /// <returns>返回影响行数，失败返回-1</returns>
        public int DeleteSurveyItem(int surveyItemID)
        {
            int count = 0;
            string sqlDelete = "DELETE FROM SurveyItem Where SurveyItemID = " + surveyItemID;
            try
            {
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlDelete);
            }
            catch
            {
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// 根据调查表ID删除投票题目
        /// </summary>
        /// <returns>返回影响行数，失败返回-1</returns>
        public int DeleteSurveyItemBySurveyID(int surveyID)
        {
            int count = 0;
            // Removes every item of one survey at once, so the count can be any number of rows.
            // Only SurveyItem is touched, not SurveyResult.
            string sqlDelete = "DELETE FROM SurveyItem Where SurveyID = " + surveyID;
            try
            {
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlDelete);
            }
            catch
            {
                count = -1;
            }
            return count;
        }

        /// <summary>
        /// 获得投票题目信息集.
        /// </summary>
        /// <param name="surveyID">调查表ID</param>
        /// <param name="isCount">是否统计每题票数</param>
        /// <returns>返回DataTable</returns>
        public DataTable GetSurveyItems(int surveyID, bool isCount)
        {
            // When isCount is true, a TotalVot column is appended after the item's own columns. It
            // counts the SurveyResult rows for that item whose SurveyOptionID is not NULL, and the
            // leading comma joins it to the * list. When isCount is false, only SurveyItem columns
            // are returned.
            string countSQL = (isCount == true) ? ",(select count(SurveyOptionID) from SurveyResult where SurveyResult.SurveyItemID = SurveyItem.SurveyItemID) as TotalVot" : "";
            string sqlSelect = "SELECT * " + countSQL + " FROM SurveyItem WHERE SurveyID = " + surveyID + " ORDER BY SurveyItemID";
            DataTable dataTable = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlSelect);
            return dataTable;
        }

        /// <summary>
        /// 是否多选题
        /// </summary>
        public bool GetIsMultiChoice(int surveyitemID)
        {
            var sql = "SELECT IsMultiChoice FROM SurveyItem WHERE SurveyItemID = " + surveyitemID;
            object value = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            // The cast succeeds only when the scalar is a boxed bool, which is how a bit column
            // value is returned.
            return (bool)value;
        }
    }
}
