/*
 * Stores polls in the Poll table, each with a title, item text, vote text and two bit flags,
 * Multiple and inIndex. Methods build SQL strings, run them through MeltaRoDB, and either map a
 * row to PollDetails or return readers, a DataSet, a new ID or a row count. Flags are written as 1
 * or 0 and read back as bool. Items and Vote travel as opaque strings; this class never splits or
 * counts them. Write methods map any exception to -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Net.Mail;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 用于PollDetails的实体类
	/// </summary>
	public class PollDetails
	{
		public int PollID;  // PollID - int
		public string Title;  // Title - nvarchar(200)
		public string Items;  // Items - nvarchar(2000)
		public string Vote;  // Vote - varchar(2000)
		public bool Multiple;  // Multiple - bit
		public bool inIndex;  // inIndex - bit
		
		
	}
	
	/// <summary>
	/// 数据访问类:PollDB
	/// </summary>
	public class PollDB
	{
		/// <summary>
		/// 取得所有投票
		/// </summary>
		/// <returns>sqlDataReader</returns>
		public SqlDataReader GetPolls()
		{
			string strSql = "SELECT * FROM Poll ORDER BY PollID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}
		/// <summary>
		/// 取得所有投票
		/// </summary>
		/// <returns>DataSet</returns>
		public DataSet GetPollsByDataSet()
		{
			string strSql = "SELECT * FROM Poll ORDER BY PollID";

            // The whole DataSet is returned; its single table holds every poll in ID order.
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 按投票查询取得投票细节
		/// </summary>
		/// <param name ="pollID">PollID - int</param>
		/// <returns>PollDetails</returns>
		public PollDetails GetPollDetails(int pollID)
		{
			// The fields are read by position below, so this column list and the indexes must stay
			// in step.
			string strSql = "SELECT PollID,Title,Items,Vote,Multiple,inIndex FROM Poll WHERE	PollID = " + pollID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// When no row matches, an empty PollDetails with null strings and false flags is
			// returned.
			PollDetails Details = new PollDetails();
			if (reader.HasRows)
			{
				reader.Read();
				Details.PollID = pollID;
				Details.Title = reader.GetString(1);
				Details.Items = reader.GetString(2);
				Details.Vote = reader.GetString(3);
				// GetValue(...).Equals(true) is false for both 0 and DBNull, so a NULL flag reads
				// as false instead of throwing.
				Details.Multiple = reader.GetValue(4).Equals(true);
				Details.inIndex = reader.GetValue(5).Equals(true);
			}
			reader.Close();
			return Details;
		}

		/// <summary>
		/// 新增
		/// </summary>
		/// <param name ="title">Title - nvarchar(200)</param>
		/// <param name ="items">Items - nvarchar(2000)</param>
		/// <param name ="vote">Vote - varchar(2000)</param>
		/// <param name ="multiple">Multiple - bit</param>
		/// <returns>The new PollID</returns>
		public int AddPoll(string title, string items, string vote, bool multiple, bool inIndex)
		{
			// On an empty table Max(PollID) + 1 is NULL, which ToString renders as an empty string
			// and maps to ID 1. For example, with polls 1 to 4 the new ID is 5.
			string strTemp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(PollID) + 1 FROM Poll").ToString(); 
			int pollID = int.Parse(strTemp == "" ? "1" : strTemp);/*获取ID最大值*/
			try
			{
				// The bool arguments are written as the literals 1 and 0 for the bit columns.
				// Quotes in text are doubled.
				string strSql = "INSERT INTO Poll (PollID,Title,Items,Vote,Multiple,inIndex) VALUES (" + pollID + ",'" + title.Replace("'", "''") + "','" + items.Replace("'", "''") + "','" + vote.Replace("'", "''") + "'," + (multiple ? "1" : "0") + "," + (inIndex ? "1" : "0") + ")";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				pollID = -1;
			}
			return pollID;
		}

		/// <summary>
		/// 更新投票
		/// </summary>
		/// <param name ="pollID">PollID - int</param>
		/// <param name ="title">Title - nvarchar(200)</param>
		/// <param name ="items">Items - nvarchar(2000)</param>
		/// <param name ="vote">Vote - varchar(2000)</param>
		/// <param name ="multiple">Multiple - bit</param>
		/// <returns>int</returns>
		public int UpdatePoll(int pollID, string title, string items, string vote, bool multiple, bool inIndex)
		{
			// Every column except PollID is replaced, so unchanged fields must be passed with
			// their current values.
			string strSql = "UPDATE Poll SET	Title = '" + title.Replace("'", "''") + "',Items = '" + items.Replace("'", "''") + "',Vote = '" + vote.Replace("'", "''") + "',Multiple = " + (multiple ? "1" : "0") + ",inIndex = " + (inIndex ? "1" : "0") + " WHERE PollID = " + pollID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name ="pollID">PollID - int</param>
		/// <returns>int</returns>
		public int DeletePoll(int pollID)
		{
			int rowsAffected = 0;
			try
			{
				// A count of 0 means no poll had that ID, and -1 means the DELETE raised an
				// exception.
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
				"DELETE FROM Poll WHERE PollID = " + pollID);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

        public SqlDataReader GetPolls(int inIndex)
        {
            // inIndex is the bit value to match. Rows come newest first, meaning highest PollID
            // first.
            string strSql = "SELECT * FROM Poll where inIndex=" + inIndex + " ORDER BY PollID desc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        //更新投票的多选值
        public int UpdatePollMultiple(int pollID, int multiple)
        {
            // multiple is written unchecked. A bit column stores any non-zero value as 1 and zero
            // as 0.
            string strSql = "UPDATE Poll SET Multiple = " + multiple + " WHERE PollID = " + pollID;
            int rowsAffected = 0;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                rowsAffected = -1;
            }
            return rowsAffected;
        }

        //更新投票是否在首页显示
        public int UpdatePollinIndex(int pollID, int inIndex)
        {
            // Works like UpdatePollMultiple, but for the inIndex flag; any non-zero value is
            // stored as 1.
            string strSql = "UPDATE Poll SET inIndex = " + inIndex + " WHERE PollID = " + pollID;
            int rowsAffected = 0;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                rowsAffected = -1;
            }
            return rowsAffected;
        }
	}
}
