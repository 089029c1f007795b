/*
 * Reads and writes rows of the CouponsMember table, which records a coupon code held by a member
 * together with the order it was used on, a use count, a status and a get method.
 * CouponsMemberDetails is the flat record that the single-row lookup fills in. CouponsMemberDB
 * builds each SQL statement as text and runs it through MeltaRoDB against one shared connection
 * string. Text values are embedded with single quotes doubled, and dates are embedded in sortable
 * form. Write methods return -1 when the call throws. Inserts take their new key from the current
 * maximum under a process-wide lock.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;//Please add references

namespace MeltaRo.Utility
{
    /// <summary>
    /// CouponsMember 的摘要说明
    /// </summary>
    public class CouponsMemberDetails
    {
        public int CouponsMemberID;
        public string CouponsCode;
        public int CouponsID;
        public int MemberID;
        public int OrderID;
        public string OrderNo;
        public int UsedTimes;
        public DateTime AddTime;
        public int Status;
        public int GetMethod;
    }

    /// <summary>
    /// CouponsMember 的摘要说明
    /// </summary>
    public class CouponsMemberDB
    {
        /// <summary>
        /// Static, so every CouponsMemberDB instance in the process shares it, and
        /// AddCouponsMember's read of MAX and its INSERT run as one step with respect to other
        /// callers in this process.
        /// </summary>
        private static readonly object addCouponsMemberLock = new object();
        /// <summary>
        /// 更新优惠券
        /// </summary>
        public int UpdateCouponsMember(string couponsCode, int orderID, string orderNo, int usedTimes, int status)
        {
            int iResult = 0;
            // UsedTimes is increased by usedTimes rather than overwritten, so passing 1 on a row
            // holding 2 leaves 3. Doubling quotes keeps orderNo inside its literal, turning a'b
            // into a''b.
            string sql = "UPDATE CouponsMember Set OrderID = " + orderID + ",OrderNo = '" + orderNo.Replace("'", "''") + "',UsedTimes = UsedTimes + " + usedTimes + ",Status = " + status +" Where CouponsCode = @CouponsCode";
            try
            {
                // The code goes in as a parameter, and a null code is sent as an empty string, so
                // the update only reaches rows whose code is empty.
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter("@CouponsCode", couponsCode ?? ""));
            }
            catch
            {
                // Any exception is collapsed to -1, so callers cannot tell a failed update from
                // its cause.
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// 获得所有CouponsMember列表
        /// </summary>
        public SqlDataReader GetCouponsMembers()
        {
            string sql = "SELECT * FROM CouponsMember ORDER BY CouponsMemberID";
            // The reader is returned still open, and closing it is left to the caller.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// 获得一个CouponsMember明细
        /// </summary>
        public CouponsMemberDetails GetCouponsMemberDetails(int couponsMemberID)
        {
            string sql = "SELECT CouponsMemberID,CouponsCode,CouponsID,MemberID,OrderID,OrderNo,UsedTimes,AddTime,Status,GetMethod FROM CouponsMember WHERE CouponsMemberID = " + couponsMemberID;
            SqlDataReader rdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            CouponsMemberDetails couponsMemberDetails = new CouponsMemberDetails();
            try
            {
            // When nothing matches, the new CouponsMemberDetails comes back unfilled, with zero
            // IDs, null strings and DateTime.MinValue, rather than null.
            if (rdr.HasRows)
            {
                rdr.Read();
                // The ID is copied from the argument, not read from column 0. The other ordinals
                // follow the column order of the SELECT above.
                couponsMemberDetails.CouponsMemberID = couponsMemberID;
                couponsMemberDetails.CouponsCode = rdr.GetString(1);
                couponsMemberDetails.CouponsID = rdr.GetInt32(2);
                couponsMemberDetails.MemberID = rdr.GetInt32(3);
                couponsMemberDetails.OrderID = rdr.GetInt32(4);
                couponsMemberDetails.OrderNo = rdr.GetString(5);
                couponsMemberDetails.UsedTimes = rdr.GetInt32(6);
                couponsMemberDetails.AddTime = rdr.GetDateTime(7);
                couponsMemberDetails.Status = rdr.GetInt32(8);
                couponsMemberDetails.GetMethod = rdr.GetInt32(9);
            }
            }
            finally
            {
                // Runs even when a Get call throws on a NULL or mistyped column, so the reader is
                // released before the exception propagates.
                rdr.Close();
            }
            return couponsMemberDetails;
        }

        /// <summary>
        /// 添加一个CouponsMember
        /// </summary>
        public int AddCouponsMember(string couponsCode, int couponsID, int memberID, int orderID, string orderNo, int usedTimes, DateTime addTime, int status, int getMethod)
        {
            lock (addCouponsMemberLock)
            {
                // The next key is the current maximum plus one; a highest ID of 41 gives 42.
                Object objResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CouponsMemberID) + 1 FROM CouponsMember");
                string newID = objResult.ToString();
                // An empty table makes MAX return NULL, which reaches here as empty text, so the
                // first row gets ID 1.
                if (newID == "") newID = "1";
                int intNewID = int.Parse(newID);

                // The "s" format writes the date as yyyy-MM-ddTHH:mm:ss regardless of the current
                // culture, so SQL Server reads it the same way on any server language.
                string sql = "INSERT INTO CouponsMember (CouponsMemberID,CouponsCode,CouponsID,MemberID,OrderID,OrderNo,UsedTimes,AddTime,Status,GetMethod) VALUES (" + intNewID + ",'" + couponsCode.Replace("'", "''") + "'," + couponsID + "," + memberID + "," + orderID + ",'" + orderNo.Replace("'", "''") + "'," + usedTimes + ",'" + addTime.ToString("s") + "'," + status + "," + getMethod + ")";
                try
                {
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
                }
                catch{
                    // On a failed insert the computed ID is discarded and -1 is returned in its
                    // place.
                    intNewID = -1;
                }
                return intNewID;
            }
        }

        /// <summary>
        /// 修改一个CouponsMember
        /// </summary>
        public int UpdateCouponsMember(int couponsMemberID, string couponsCode, int couponsID, int memberID, int orderID, string orderNo, int usedTimes, DateTime addTime, int status)
        {
            int iResult = 0;
            // Unlike the code-based overload, this one sets UsedTimes to an absolute value and
            // matches on CouponsMemberID. GetMethod is left unchanged.
            string sql = "UPDATE CouponsMember Set CouponsCode = '" + couponsCode.Replace("'", "''") + "',CouponsID = " + couponsID + ",MemberID = " + memberID + ",OrderID = " + orderID + ",OrderNo = '" + orderNo.Replace("'", "''") + "',UsedTimes = " + usedTimes + ",AddTime = '" + addTime.ToString("s") + "',Status = " + status +" Where CouponsMemberID = " + couponsMemberID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// 删除一个CouponsMember
        /// </summary>
        public int DeleteCouponsMember(int couponsMemberID)
        {
            int iResult = 0;
            string sql = "DELETE FROM CouponsMember Where CouponsMemberID = " + couponsMemberID;
            try
            {
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }
    }
}
