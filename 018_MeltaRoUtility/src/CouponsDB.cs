/*
 * Reads and writes rows of the Coupons table, joining Promotion and PromotionMemberGroup where
 * needed, through the static MeltaRoDB helpers and their shared connection string. Queries return
 * DataTables, open SqlDataReaders or a filled CouponsDetails. Update and delete methods return the
 * affected row count, or -1 when input validation fails or the helper throws, so callers test for
 * -1 instead of catching exceptions. AddCoupons returns the new ID or -1. The two paged listings
 * go through the listpagetext stored procedure, which reports the total row count back through an
 * output parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
    public class CouponsDB
    {
        public CouponsDB()
        {
        }
        #region 获取优惠券
        /// <summary>
        /// Lists only coupons whose Status is above 0. Status 1 shows as enabled and any other
        /// positive Status as disabled, so Status 2 reads as disabled. Type 1 gets the first type
        /// label and every other Type gets the second.
        /// </summary>
        public DataTable GetCouponsTable()
        {
            string strSql = "Select CouponsID,CouponsName,PromotionID,CouponsPrefix,CouponsGenQuantity,(Case When Status = 1 Then '启用' Else '禁用' End) as Status,(Case When Coupons.Type = 1 Then '多张只适用一次' Else '一张可无限使用' End) as Type,CouponsPoint From Coupons Where Status > 0";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// The keyword is trimmed and wrapped in wildcards, so " ab " becomes "%ab%" and matches
        /// any name containing ab. A null keyword throws from Trim before any query runs, and % or
        /// _ typed inside the keyword still act as LIKE wildcards.
        /// </summary>
        public DataTable GetCouponsTable(string keyword)
        {
            string strSql = "Select CouponsID,CouponsName,PromotionID,CouponsPrefix,CouponsGenQuantity,(Case When Status = 1 Then '启用' Else '禁用' End) as Status,(Case When Coupons.Type = 1 Then '多张只适用一次' Else '一张可无限使用' End) as Type,CouponsPoint From Coupons Where Status > 0 And CouponsName Like @keyword";
            SqlParameter[] parm = new SqlParameter[]{
                new SqlParameter("@keyword", SqlDbType.NVarChar, 4000)};
            parm[0].Value = "%" + keyword.Trim() + "%";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parm);
        }

        public int DeleteCoupons(string couponsIDs)
        {
            int code = 0;
            // Accepts only comma-separated digit lists with optional spaces, so the In list built
            // below holds nothing but numbers and commas. For example, "3, 7,12" passes, while "",
            // "3,,7" and "3;x" all return -1.
            if (couponsIDs == null || !Regex.IsMatch(couponsIDs, @"^\s*\d+(\s*,\s*\d+)*\s*$"))
            {
                return -1;
            }
            string strSql = "DELETE FROM Coupons Where CouponsID In (" + couponsIDs + ")";
            try
            {
                 // Gives the number of rows deleted, which is 0 when no ID matches.
                 code = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                code = -1;
            }
            return code;
        }

        public DataTable GetCouponsTable(int CurPage,int PageSize,ref int TotalCount)
        {
            // The filter handed over as @total is the join condition, so a coupon with no matching
            // Promotion row is not listed.
            string strTotal = " Coupons.PromotionID = Promotion.PromotionID ";
            string order = " ORDER BY CouponsID Desc";
            SqlParameter[] parm = new SqlParameter[]{
                new SqlParameter("@pagerows", SqlDbType.Int),
                new SqlParameter("@pageindex", SqlDbType.Int),
                new SqlParameter("@tab", SqlDbType.NVarChar, 50),
                new SqlParameter("@keyid", SqlDbType.NVarChar, 50),
                new SqlParameter("@total", SqlDbType.NVarChar, 4000),
                new SqlParameter("@sort", SqlDbType.NVarChar, 50),
                new SqlParameter("@kid", SqlDbType.NVarChar, 400),
                new SqlParameter("@tt", SqlDbType.NVarChar, 50),
                new SqlParameter("@rows",SqlDbType.Int)};
            parm[0].Value = PageSize;
            parm[1].Value = CurPage;
            parm[2].Value = "Coupons,Promotion";
            parm[3].Value = "CouponsID";
            parm[4].Value = strTotal;
            parm[5].Value = order;
            // A negative CouponsPoint is shown as a dash. Type comes back twice: raw as
            // CouponsType and as a display label.
            parm[6].Value = "CouponsID,CouponsName,Coupons.PromotionID,CouponsPrefix,CouponsGenQuantity,(Case When Coupons.Status = 1 Then '启用' Else '禁用' End) as Status,Coupons.Type as CouponsType,(Case When Coupons.Type = 1 Then '多张只适用一次' Else '一张可无限使用' End) as Type,(Case When CouponsPoint < 0 Then '－' Else cast(CouponsPoint as nvarchar(10)) End) as CouponsPoint,Coupons.Disabled,TimeBegin,TimeEnd";
            parm[7].Value = "*";
            parm[8].Direction = ParameterDirection.Output;
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);
            // The output value is only filled once the command has run, so it is read after
            // ExecuteDataset and not before.
            TotalCount = Convert.ToInt32(parm[8].Value);
            return ds.Tables[0];
        }

        /// <summary>
        /// Pages only through coupons with CouponsPoint of 0 or more, from Coupons alone with no
        /// Promotion join.
        /// </summary>
        public DataTable GetCouponsTableExchange(int CurPage, int PageSize, ref int TotalCount)
        {
            string strTotal = " CouponsPoint >= 0 ";
            string order = " ORDER BY CouponsID Desc";
            SqlParameter[] parm = new SqlParameter[]{
                new SqlParameter("@pagerows", SqlDbType.Int),
                new SqlParameter("@pageindex", SqlDbType.Int),
                new SqlParameter("@tab", SqlDbType.NVarChar, 50),
                new SqlParameter("@keyid", SqlDbType.NVarChar, 50),
                new SqlParameter("@total", SqlDbType.NVarChar, 4000),
                new SqlParameter("@sort", SqlDbType.NVarChar, 50),
                new SqlParameter("@kid", SqlDbType.NVarChar, 400),
                new SqlParameter("@tt", SqlDbType.NVarChar, 50),
                new SqlParameter("@rows",SqlDbType.Int)};
            parm[0].Value = PageSize;
            parm[1].Value = CurPage;
            parm[2].Value = "Coupons";
            parm[3].Value = "CouponsID";
            parm[4].Value = strTotal;
            parm[5].Value = order;
            parm[6].Value = "CouponsID,CouponsName,CouponsPrefix,CouponsGenQuantity,(Case When Status = 1 Then '启用' Else '禁用' End) as Status,Type as CouponsType,(Case When Type = 1 Then '多张只适用一次' Else '一张可无限使用' End) as Type,CouponsPoint";
            parm[7].Value = "*";
            parm[8].Direction = ParameterDirection.Output;
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);
            TotalCount = Convert.ToInt32(parm[8].Value);
            return ds.Tables[0];
        }

        public int UpdateCouponsGenQuantity(int couponsID,int couponsGenQuantity)
        {
            int code = 0;
            // Both values are ints, so the concatenated SQL holds only numbers. The result is the
            // count of rows changed: 0 when the ID is missing, and -1 when the helper throws.
            string strSql = "UPDATE Coupons Set CouponsGenQuantity = " + couponsGenQuantity + " Where CouponsID = " + couponsID;
            try
            {
                code = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                code = -1;
            }
            return code;
        }

        public int UpdateCouponsPoint(int couponsID, int couponsPoint)
        {
            int code = 0;
            string strSql = "UPDATE Coupons Set CouponsPoint = " + couponsPoint + " Where CouponsID = " + couponsID;
            try
            {
                code = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                code = -1;
            }
            return code;
        }

        /// <summary>
        /// Uses the same digit-list check as DeleteCoupons. For example, "4,9" sets the point on
        /// both rows and returns 2 if both exist.
        /// </summary>
        public int UpdateCouponsPoint(string couponsIDs, int couponsPoint)
        {
            int code = 0;
            if (couponsIDs == null || !Regex.IsMatch(couponsIDs, @"^\s*\d+(\s*,\s*\d+)*\s*$"))
            {
                return -1;
            }
            string strSql = "UPDATE Coupons Set CouponsPoint = " + couponsPoint + " Where CouponsID In (" + couponsIDs + ")";
            try
            {
                code = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                code = -1;
            }
            return code;
        }

        /// <summary>
        /// Returns coupons with a negative point and Type 1. The reader is still open when
        /// returned, so the caller must close it.
        /// </summary>
        public SqlDataReader GetCouponssNoSet()
        {
            string strSql = "SELECT * FROM Coupons Where CouponsPoint < 0 And Type = 1 ORDER BY CouponsID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        public DataTable GetCouponssExchange(int groupid)
        {
            // A coupon qualifies only when GenQuantity is below 10000, the point is 0 or more,
            // Type is 1, Status is above 0, and its promotion has at least one
            // PromotionMemberGroup row for this group. For example, with groupid 5, a promotion
            // linked only to group 3 is skipped.
            string strSql = "SELECT * FROM Coupons,Promotion Where CouponsGenQuantity < 10000 And CouponsPoint > -1 And Type = 1 And Coupons.Status > 0 " + " And Coupons.PromotionID = Promotion.PromotionID And (Select Count(PromotionMemberGroupID) From PromotionMemberGroup where MemberGroupID = " + groupid + " And PromotionID = Coupons.PromotionID) > 0 " + "ORDER BY CouponsID ";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        public SqlDataReader GetCouponss()
        {
            // Returns every coupon with no filter, as an open reader that the caller must close.
            string strSql = "SELECT * FROM Coupons ORDER BY CouponsID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }
        
        public CouponsDetails GetCouponsDetails(int couponsID)
        {
            // The GetXxx calls below read by column position, so they depend on this SELECT order.
            // A NULL in any of these columns makes the typed getter throw.
            string strSql = "SELECT CouponsID,CouponsName,PromotionID,CouponsPrefix,CouponsGenQuantity,CouponsKey,Status,Type,CouponsPoint,Disabled FROM Coupons WHERE CouponsID = " + couponsID;
            SqlDataReader objReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            CouponsDetails details = new CouponsDetails();
            // When no row matches, the details object comes back with default values: CouponsID 0
            // and null strings.
            if ( objReader.HasRows )
            {
                objReader.Read();
                // The ID is copied from the argument, not read from column 0.
                details.CouponsID = couponsID;
                details.CouponsName = objReader.GetString(1);
                details.PromotionID = objReader.GetInt32(2);
                details.CouponsPrefix = objReader.GetString(3);
                details.CouponsGenQuantity = objReader.GetInt32(4);
                details.CouponsKey = objReader.GetString(5);
                details.Status = objReader.GetInt32(6);
                details.Type = objReader.GetInt32(7);
                details.CouponsPoint = objReader.GetInt32(8);
                details.Disabled = objReader.GetInt32(9);
                objReader.Close();
            }
            return details;
        }

        public int AddCoupons ( string couponsName,int promotionID,string couponsPrefix, int couponsGenQuantity, string couponsKey, int status ,int type,int couponsPoint,int disabled)
        {
            // The next ID is Max + 1, so if Max is 41 the new ID is 42. On an empty table Max is
            // NULL, so the scalar stringifies to "" and the ID becomes 1.
            string couponsID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(CouponsID) + 1 FROM Coupons").ToString();
            int newCouponsID = int.Parse(couponsID == ""?"1":couponsID.ToString());
            // Single quotes are doubled, so Bob's is written as 'Bob''s'. All three strings must
            // be non-null, because Replace runs outside the try.
            string strSql = "INSERT INTO Coupons (CouponsID,CouponsName,PromotionID,CouponsPrefix,CouponsGenQuantity,CouponsKey,Status,Type,CouponsPoint,Disabled) VALUES ("+newCouponsID+",'"+couponsName.Replace("'","''")+"',"+ promotionID+",'"+ couponsPrefix.Replace("'", "''") +"',"+ couponsGenQuantity +",'"+ couponsKey.Replace("'", "''") +"',"+ status +","+ type +","+ couponsPoint +","+disabled+")";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                // On failure the ID is discarded and -1 is returned instead.
                newCouponsID = -1;
            }
            return newCouponsID;
        }

        public int UpdateCoupons( int couponsID, string couponsName, int promotionID, string couponsPrefix, int couponsGenQuantity, string couponsKey, int status, int type, int couponsPoint, int disabled)
        {
            int code = 0;
            // Overwrites every column of the row from the arguments. It returns 0 when the ID does
            // not exist.
            string strSql = "UPDATE Coupons Set CouponsName = '" + couponsName.Replace("'", "''") + "',PromotionID = " + promotionID + ",CouponsPrefix = '" + couponsPrefix.Replace("'", "''") + "',CouponsGenQuantity = " + couponsGenQuantity + ",CouponsKey = '" + couponsKey.Replace("'", "''") + "',Status = " + status + ",Type = " + type + ",CouponsPoint = " + couponsPoint + ",Disabled = " + disabled + " Where CouponsID = " + couponsID; 
            try
            {
                code = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                code = -1;
            }
            return code;
        }

        public int DeleteCoupons(int couponsID)
        {
            int code = 0;
            // Deletes a single row by integer ID, and returns the rows affected or -1.
            string strSql = "DELETE FROM Coupons Where CouponsID = " + couponsID; 
            try
            {
                code = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                code = -1;
            }
            return code;
        }

        public bool IsCouponsPrefixExists(string prefix)
        {
            // count(*) yields an int, so the cast holds. The method returns true when any coupon
            // already has exactly this prefix, with quotes doubled the same way as in AddCoupons.
            return ((int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(*) from Coupons where CouponsPrefix = '" + prefix.Replace("'", "''") + "'") > 0);
        }
        #endregion
    }
}
