/*
 * Handles Poll rows with inline SQL through MeltaRoDB, using PollDetails as the row shape. Reads
 * return an open SqlDataReader, a DataSet or a filled PollDetails. Writes return the new id or a
 * row count, and turn any exception from the write into -1 instead of throwing.
 */
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// One Poll row; the write methods below store Multiple and inIndex in the table as the
	/// literals 1 or 0.
	/// </summary>
	public class PollDetails
	{
		public int PollID;
		public string Title;
		public string Items;
		public string Vote;
		public bool Multiple;
		public bool inIndex;
	}

	public class PollDB
	{		
		/// <summary>
		/// The returned reader is still open, so the caller owns it and must close it.
		/// </summary>
		public SqlDataReader GetPolls()

		{
			string strSql = "SELECT * FROM Poll ORDER BY PollID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,   strSql, null);
	   }

		public System.Data.DataSet GetPollsByDataSet()

		{
			string strSql = "SELECT * FROM Poll ORDER BY PollID";
			return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text,   strSql, null);
		}

		/// <summary>
		/// Columns are read by ordinal, so the SELECT list order must match indexes 1 to 5 used
		/// below; PollID comes from the argument, not column 0. When no row matches, an empty
		/// PollDetails is returned rather than null.
		/// </summary>
		public PollDetails GetPollDetails(int pollID) 
		{
			string cmdText = "SELECT PollID,Title,Items,Vote,Multiple,inIndex FROM Poll WHERE\tPollID = " + pollID;
			SqlDataReader sqlDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,   cmdText, null);
			PollDetails pollDetails = new PollDetails();
			if (sqlDataReader.HasRows) 
			{
				sqlDataReader.Read();
				pollDetails.PollID = pollID;
				pollDetails.Title = sqlDataReader.GetString(1); 
				pollDetails.Items = sqlDataReader.GetString(2); 
				pollDetails.Vote = sqlDataReader.GetString(3); 
				// A flag is set true only when the column's string form is exactly "1".
				pollDetails.Multiple = (sqlDataReader.GetValue(4).ToString()=="1")?true:false;
				pollDetails.inIndex = (sqlDataReader.GetValue(5).ToString()=="1")?true:false;
			}
			sqlDataReader.Close();
			return pollDetails;
		}

		/// <summary>
		/// The new id is Max(PollID)+1, so a highest id of 7 gives 8. On an empty table Max returns
		/// NULL, the scalar's string form is empty, and the id starts at 1. Only the insert sits
		/// inside try: a failed insert returns -1, but a failure of the max query is not caught.
		/// </summary>
		public int AddPoll(
			string title, 
			string items, 
			string vote,
			bool multiple,
			bool inIndex
			)
		{
			object pollIDObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,   "SELECT Max(PollID) + 1 FROM Poll", null);
			string pollID = pollIDObj.ToString();
			
			int intPollID;
			if(pollID == "")
				intPollID = 1;
			else
				intPollID = int.Parse(pollID.ToString());
			
			try
			{
				string cmdText = "INSERT INTO Poll (PollID,Title,Items,Vote,Multiple,inIndex) VALUES (" 
                    + intPollID + ",@title,@items,@vote," + (multiple ? "1" : "0") + "," + (inIndex ? "1" : "0") + ")";
				SqlParameter[] parameters = {
					new SqlParameter("@title", title),
					new SqlParameter("@items", items),
					new SqlParameter("@vote", vote)
				};

				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,   cmdText, parameters);
			}
			catch
			{
				intPollID = -1;
			}
			return intPollID;
		}

		/// <summary>
		/// Returns rows affected, so 0 means no poll has that id and -1 means the statement threw.
		/// </summary>
		public int UpdatePoll( 
			int pollID,
			string title, 
			string items, 
			string vote,
			bool multiple,
			bool inIndex
			)
		{
			string cmdText = 	"UPDATE Poll SET" 
				+ "\tTitle = @title,Items = @items" 
				+ ",Vote = @vote" 
				+ ",Multiple = " + (multiple?"1":"0") 
				+ ",inIndex = " + (inIndex?"1":"0") 
				+ " WHERE PollID = " + pollID;
			SqlParameter[] parameters = {
				new SqlParameter("@title", title),
				new SqlParameter("@items", items),
				new SqlParameter("@vote", vote)
			};

			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,   cmdText, parameters);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		public int DeletePoll(int pollID)
		{
			int rowsAffected = 0;
			string cmdText = "DELETE FROM Poll WHERE PollID = " + pollID;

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
		/// Filters on inIndex and orders by PollID descending, so the highest ids come first; the
		/// reader is left open for the caller to close.
		/// </summary>
		public SqlDataReader GetPolls(int inIndex)

		{
			string strSql = "SELECT * FROM Poll where inIndex="+inIndex+" ORDER BY PollID desc";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,   strSql, null);
	   }

       /// <summary>
       /// Writes the multiple value exactly as given, without mapping it to 1 or 0, and returns
       /// rows affected or -1.
       /// </summary>
       public int UpdatePollMultiple(int pollID, int multiple)
       {
           string cmdText = "UPDATE Poll SET Multiple = " + multiple + " WHERE PollID = " + pollID;

           int rowsAffected = 0;
           try
           {
               rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText, null);
           }
           catch
           {
               rowsAffected = -1;
           }
           return rowsAffected;
       }

       public int UpdatePollinIndex(int pollID, int inIndex)
       {
           string cmdText = "UPDATE Poll SET inIndex = " + inIndex + " WHERE PollID = " + pollID;

           int rowsAffected = 0;
           try
           {
               rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, cmdText, null);
           }
           catch
           {
               rowsAffected = -1;
           }
           return rowsAffected;
       }
	}
}
