/*
 * Reads and writes rows of the AgencyFinance table through the MeltaRoDB helper, and every call
 * uses the shared MeltaRoDB.ConnectionString. Queries return one of four things: a DataTable, a
 * SqlDataReader that the caller must read and close, a scalar turned into a string, or an
 * AgencyFinanceDetails filled by column position. The insert picks its own key as the current
 * largest AgencyFinanceID plus one. Insert and delete turn any exception from the command into a
 * return value of -1. No state is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class AgencyFinanceDB
    {
        public DataTable GetAgencyFinances(int memberID,string periodNum)
        {
            string strSelect = "";
            // Stays null when there is no period filter, so the query runs with no parameters.
            SqlParameter[] cmdParms = null;
            if (memberID == 0)
            {
                strSelect = "Select * from AgencyFinance";
            }
            else
            {
                strSelect = "Select * from AgencyFinance Where MemberID = "+memberID.ToString();
            }
            // A null periodNum also passes this check, so the filter is added and the parameter is
            // sent as an empty string.
            if (periodNum != "")
            {
                cmdParms = new SqlParameter[] { new SqlParameter("@PeriodNum", periodNum ?? "") };
                // The keyword depends on whether the member branch has already opened a WHERE
                // clause.
                if(memberID == 0)
                {
                    strSelect = strSelect + " Where PeriodNum = @PeriodNum";
                }
                else
                {
                    strSelect = strSelect + " And PeriodNum = @PeriodNum";
                }
            }
            // Groups rows by member, with the newest AddTime first inside each member.
            strSelect = strSelect + " Order by MemberID,AddTime Desc";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSelect, cmdParms);
            // Only the first table of the returned DataSet is used.
            return ds.Tables[0];
        }

        public string GetLastPeriodNum()
        {
            // Takes the largest PeriodNum, compared as stored, among rows with this Remark value,
            // then casts it to smalldatetime on the server, so that value must convert to a date.
            // When no row matches, MAX yields NULL, the scalar is DBNull and the method returns an
            // empty string.
            string strSelect = "SELECT CAST(Max(PeriodNum) as smalldatetime) FROM AgencyFinance Where Remark = '结算提成'";
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSelect, null);
            string maxPeriodNum = obj.ToString();
            return maxPeriodNum;
        }

        public SqlDataReader GetAgencyPeriodNum()
        {
            // Each period appears once, ordered from the largest PeriodNum down. The open reader
            // is handed to the caller, who must close it.
            string strSelect = "SELECT Distinct(PeriodNum) FROM AgencyFinance ORDER BY PeriodNum Desc";
            SqlDataReader sr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSelect, null);

            return sr;
        }

        /// <summary>
        /// 得到所有代理结算记录
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetAgencyFinances()
        {
            // Overload with no filters: every row, ordered by key, as an open reader the caller
            // must close.
            string strSelect = "SELECT * FROM AgencyFinance ORDER BY AgencyFinanceID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSelect, null);
        }

        /// <summary>
        /// 获取代理结算记录详细信息
        /// </summary>
        public AgencyFinanceDetails GetAgencyFinanceDetails(int agencyFinanceID)
        {
            AgencyFinanceDetails agencyFinanceDetails = new AgencyFinanceDetails();
            // The column list is fixed because the reads below go by position, from 1 = PeriodNum
            // to 9 = Remark. The tab after WHERE separates the keyword from the column name.
            string strSelect = "SELECT AgencyFinanceID,PeriodNum,StartTime,EndTime,MemberID,Finance,Rate,Balance,AddTime,Remark " +
                                    "FROM AgencyFinance " +
                                    "WHERE" +
                                    "\tAgencyFinanceID = " + agencyFinanceID.ToString();
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSelect, null);
            // When no row matches, the method returns an AgencyFinanceDetails with default field
            // values instead of null.
            if (dr.HasRows)
            {
                dr.Read();
                agencyFinanceDetails.AgencyFinanceID = agencyFinanceID;
                // The typed getters expect non-null values, so a NULL in any of these columns
                // throws here.
                agencyFinanceDetails.PeriodNum = dr.GetString(1);
                agencyFinanceDetails.StartTime = dr.GetDateTime(2);
                agencyFinanceDetails.EndTime = dr.GetDateTime(3);
                agencyFinanceDetails.MemberID = dr.GetInt32(4);
                agencyFinanceDetails.Finance = dr.GetDecimal(5);
                agencyFinanceDetails.Rate = dr.GetDecimal(6);
                agencyFinanceDetails.Balance = dr.GetDecimal(7);
                agencyFinanceDetails.AddTime = dr.GetDateTime(8);
                agencyFinanceDetails.Remark = dr.GetString(9);
            }
            dr.Close();

            return agencyFinanceDetails;
        }

        /// <summary>
        /// 新建代理结算记录
        /// </summary>
        public int AddAgencyFinance(
            string periodNum,DateTime startTime,DateTime endTime,int memberID,decimal finance,decimal rate,decimal balance,DateTime addTime,string remark)
        {
            // The new key is the largest existing AgencyFinanceID plus one; for example, IDs 1 to
            // 7 give 8. On an empty table MAX is NULL, the scalar's text is empty, and the key
            // starts at 1.
            string strSelect = "SELECT Max(AgencyFinanceID) + 1 FROM AgencyFinance";
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, strSelect, null);
            string nmaxAgencyFinanceID = obj.ToString();
            int maxAgencyFinanceID = int.Parse(nmaxAgencyFinanceID == "" ? "1" : nmaxAgencyFinanceID);
            try
            {
                // Single quotes in the strings are doubled. Dates are written in the sortable "s"
                // pattern (yyyy-MM-ddTHH:mm:ss). Numbers go in through their default ToString.
                strSelect = "INSERT INTO AgencyFinance " +
                                        "(AgencyFinanceID,PeriodNum,StartTime,EndTime,MemberID,Finance,Rate,Balance,AddTime,Remark) " +
                                            "VALUES (" +
                                            maxAgencyFinanceID + ",'" +
                                            periodNum.Replace("'","''") +"','"+ 
                                            startTime.ToString("s")+"','"+
                                            endTime.ToString("s")+"',"+
                                            memberID + "," + 
                                            finance + ","+
                                            rate + ","+
                                            balance +",'"+
                                            addTime.ToString("s") + "','" +
                                            remark.Replace("'","''") + "')";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSelect, null);
            }
            catch
            {
                // Only a failure of the insert itself comes here. The key lookup above sits
                // outside the try and still throws.
                maxAgencyFinanceID = -1;
            }

            // On success the caller gets the key that was just inserted.
            return maxAgencyFinanceID;
        }

        /// <summary>
        /// 删除代理结算记录
        /// </summary>
        public int DeleteAgencyFinance(int agencyFinanceID)
        {
            string strDelete = "DELETE FROM AgencyFinance WHERE AgencyFinanceID = " + agencyFinanceID.ToString();
            int iResult = 0;
            try
            {
                // Returns the number of rows removed, so 0 means no row had that ID; -1 means the
                // command threw.
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strDelete, null);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }
    }
}
