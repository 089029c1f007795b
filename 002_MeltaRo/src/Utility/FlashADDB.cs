/*
 * Reads and writes rows of the FlashAD table through the MeltaRoDB static helpers, with each call
 * passing MeltaRoDB.ConnectionString and a SQL string built by concatenation. Lists come back as a
 * SqlDataReader or a DataSet, and one record comes back as a FlashADDetails. Writes return a new
 * ID or a row count, with -1 when the statement throws. A new row takes the current maximum ID
 * plus one, its Sort starts equal to that ID, and UpdateSort moves it afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.DBUtility;


namespace MeltaRo.Utility
{
	/// <summary>
	/// FlashADDB 的摘要说明。
	/// </summary>
	public class FlashADDB
	{
        /// <summary>
        /// Ordered by FlashID, not Sort; the reader is returned unclosed, so the caller reads and
        /// closes it.
        /// </summary>
        public SqlDataReader GetFlashADs()
		{
			string strSql = "SELECT * FROM FlashAD ORDER BY FlashID";
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return r;
		}

        public DataSet SearchFlashADs()
        {
            string strSql = "SELECT * FROM FlashAD ORDER BY Sort ASC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return ds;
        }

        /// <summary>
        /// Runs the same Sort-ordered query as SearchFlashADs.
        /// </summary>
        public DataSet GetFlashADss()
        {
            string strSql = "SELECT * FROM FlashAD ORDER BY Sort ASC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return ds;
        }

        public FlashADDetails GetFlashADDetails(int flashID)
		{
			// Values are read by ordinal 1 to 4, so this column order must match the Get calls
			// below; FlashID at ordinal 0 is not read back, and the argument is used instead.
			string strSql = "SELECT FlashID,FlashName,FlashImg,FlashLink,Sort FROM FlashAD WHERE\tFlashID = " + flashID;
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

			// With no matching row this object is still returned unfilled rather than null.
			FlashADDetails fd = new FlashADDetails();

			if (r.HasRows)
			{
				r.Read();

				fd.FlashID = flashID;
				fd.FlashName = r.GetString(1);
				fd.FlashImg = r.GetString(2);
				fd.FlashLink = r.GetString(3);
                fd.Sort = r.GetInt32(4);
			}
            r.Close();
			return fd;
		}

		public int AddFlashAD(string flashName,string flashImg,string flashLink)
		{
            // Max over an empty table is NULL, which ExecuteScalar returns as DBNull with an empty
            // ToString, so the first ID is 1; with a current maximum of 7 the scalar is 8.
            string sid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(FlashID) + 1 FROM FlashAD", null).ToString();
			int flashID=int.Parse(sid == "" ? "1" : sid.ToString());

            //最大排序号
            int sort = flashID;

			//构建Insert语句
			string strSql;
			strSql = "INSERT INTO FlashAD (FlashID,FlashName,FlashImg,FlashLink,Sort) VALUES ("
						+ flashID + ",'" 
						+ flashName.Replace("'", "''") + "','" 
						+ flashImg.Replace("'", "''") + "','" 
						+ flashLink.Replace("'", "''") + "'," 
                        + sort + ")";

			try 
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch 
			{
				flashID = -1;
			}
			
			return flashID;
		}

		/// <summary>
		/// Changes name, image and link but leaves Sort; returns rows affected, which is 0 when no
		/// row has flashID and -1 when the statement throws.
		/// </summary>
		public int UpdateFlashAD(int flashID,string flashName,string flashImg,string flashLink)
		{
			//构建Update语句
			string strSql;
            strSql = "UPDATE FlashAD SET FlashName = '" + flashName.Replace("'", "''")
				+"',FlashImg = '"+flashImg.Replace("'", "''") 
				+"',FlashLink = '" + flashLink.Replace("'", "''") +"' WHERE FlashID = "+flashID;

			//被影响的行数
			int affectRows = 0;
			try 
			{
				affectRows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch 
			{
				affectRows = -1;
			}
			return affectRows;
		}

		public int DeleteFlashAD(int flashID)
		{
			//构建Delete语句
			string strSql = "DELETE FROM FlashAD WHERE FlashID = " + flashID;

			//被影响的行数
			int affectRows = 0;
            try
            {
                affectRows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                affectRows = -1;
            }
			return affectRows;
		}

        /// <summary>
        /// Has no try/catch, so a database error reaches the caller, and no row count is returned.
        /// </summary>
        public void UpdateSort(int flashID, int sort)
        {
            string strSql;
            strSql = "UPDATE FlashAD SET Sort = " + sort + " WHERE FlashID=" + flashID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
    }
}
