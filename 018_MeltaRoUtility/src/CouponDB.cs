/*
 * Static data-access helpers for coupons, with no shared state. Each method builds a SqlParameter
 * array, runs one stored procedure or SQL text through the MeltaRoDB helper, and hands back a row
 * count, DataTable, reader or entity. Procedures that report results declare their output
 * parameters first in the array, and the method reads them back by index into its ref arguments
 * only after the call returns. The two admin lists go through the generic paging procedure
 * listpagetext, which gets its table, key, filter, sort and column list as strings.
 * Comma-separated ID lists become numbered parameters through BuildIDParams, and cart-bound calls
 * take the cart ID from ShoppingCartDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;


namespace MeltaRo.Utility
{
    public class CouponDB
    {
        /// <summary>
        /// 添加优惠券
        /// </summary>
        public static int AddCoupon(CouponDetail coupon)
        {
            // Every field of the entity goes in as a typed input parameter except CouponID and
            // Score. Score is set separately through UpdateCouponScore.
            SqlParameter[] sqlParams = new SqlParameter[] 
           { 
                MeltaRoDB.AddInParam("@CouponName", SqlDbType.NVarChar, 100, coupon.CouponName),
                MeltaRoDB.AddInParam("@CouponValue", SqlDbType.Decimal,18,2, coupon.CouponValue),
                MeltaRoDB.AddInParam("@BeginTime", SqlDbType.DateTime, 8, coupon.BeginTime),
                MeltaRoDB.AddInParam("@EndTime", SqlDbType.DateTime, 8, coupon.EndTime),
                MeltaRoDB.AddInParam("@Status", SqlDbType.Int, 4, coupon.Status),
                MeltaRoDB.AddInParam("@Type", SqlDbType.Int, 4, coupon.Type),
                MeltaRoDB.AddInParam("@SupplierID", SqlDbType.Int, 4, coupon.SupplierID),
                MeltaRoDB.AddInParam("@TotalNumber", SqlDbType.Int, 4, coupon.TotalNumber),
                MeltaRoDB.AddInParam("@MinMoney", SqlDbType.Decimal, 18,2, coupon.MinMoney),
                MeltaRoDB.AddInParam("@SuitType", SqlDbType.VarChar, 20, coupon.SuitType),
                MeltaRoDB.AddInParam("@SuitValue", SqlDbType.VarChar, 20, coupon.SuitValue),
                MeltaRoDB.AddInParam("@Remark", SqlDbType.VarChar, 100, coupon.Remark),
                MeltaRoDB.AddInParam("@AddUser", SqlDbType.Int, 4, coupon.AddUser),
                MeltaRoDB.AddInParam("@AddUserName", SqlDbType.VarChar, 20, coupon.AddUserName),
                MeltaRoDB.AddInParam("@AddIP", SqlDbType.VarChar, 50, coupon.AddIP),
                MeltaRoDB.AddInParam("@AddTime", SqlDbType.DateTime, 8, coupon.AddTime)
            };
            // Returns whatever count ExecuteNonQuery reports for the procedure. No new CouponID
            // comes back, so a caller that needs it must look it up again.
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Coupon_Add", sqlParams);
        }

        /// <summary>
        /// 修改优惠券
        /// </summary>
        public static int UpdateCoupon(CouponDetail coupon)
        {
            // Has the same parameters as AddCoupon, but @CouponID picks the row to change and the
            // update-user fields stand in for the add-user fields.
            SqlParameter[] sqlParams = new SqlParameter[] 
           { 
                MeltaRoDB.AddInParam("@CouponID", SqlDbType.Int, 4, coupon.CouponID),
                MeltaRoDB.AddInParam("@CouponName", SqlDbType.NVarChar, 100, coupon.CouponName),
                MeltaRoDB.AddInParam("@CouponValue", SqlDbType.Decimal,18,2, coupon.CouponValue),
                MeltaRoDB.AddInParam("@BeginTime", SqlDbType.DateTime, 8, coupon.BeginTime),
                MeltaRoDB.AddInParam("@EndTime", SqlDbType.DateTime, 8, coupon.EndTime),
                MeltaRoDB.AddInParam("@Status", SqlDbType.Int, 4, coupon.Status),
                MeltaRoDB.AddInParam("@Type", SqlDbType.Int, 4, coupon.Type),
                MeltaRoDB.AddInParam("@SupplierID", SqlDbType.Int, 4, coupon.SupplierID),
                MeltaRoDB.AddInParam("@TotalNumber", SqlDbType.Int, 4, coupon.TotalNumber),
                MeltaRoDB.AddInParam("@MinMoney", SqlDbType.Decimal, 18,2, coupon.MinMoney),
                MeltaRoDB.AddInParam("@SuitType", SqlDbType.VarChar, 20, coupon.SuitType),
                MeltaRoDB.AddInParam("@SuitValue", SqlDbType.VarChar, 20, coupon.SuitValue),
                MeltaRoDB.AddInParam("@Remark", SqlDbType.VarChar, 100, coupon.Remark),
                MeltaRoDB.AddInParam("@UpdateUser", SqlDbType.Int, 4, coupon.UpdateUser),
                MeltaRoDB.AddInParam("@UpdateUserName", SqlDbType.VarChar, 20, coupon.UpdateUserName),
                MeltaRoDB.AddInParam("@UpdateTime", SqlDbType.DateTime, 8, coupon.UpdateTime)
            };
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Coupon_Update", sqlParams);
        }

        /// <summary>
        /// 得到优惠券详细信息实体
        /// </summary>
        public static CouponDetail GetCouponDetail(int couponID)
        {
            // The ID is sent as a parameter, not put into the SQL text. The SELECT reads Score,
            // but Score is not written by AddCoupon or UpdateCoupon.
            SqlParameter[] sqlParams = new SqlParameter[] { MeltaRoDB.AddInParam("@CouponID", SqlDbType.Int, 4,couponID)};
            string sql = "select CouponID,CouponName,CouponValue,BeginTime,EndTime,Status,Score,Type,SupplierID,TotalNumber,MinMoney,SuitType,SuitValue,Remark from coupon where couponid=@CouponID";
            using (SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, sqlParams))
            {
                // The entity is created before the row check, so an unknown ID returns a
                // default-constructed CouponDetail, never null. Callers must check a field such as
                // CouponID to tell a miss from a hit.
                CouponDetail model = new CouponDetail();

                // Only the first row is read; CouponID is copied from the argument rather than
                // from the reader.
                if (dr.HasRows)
                {
                    dr.Read();
                    model.CouponID = couponID;
                    model.CouponName = Utils.Parse<string>(dr["CouponName"]);
                    model.CouponValue = Utils.Parse<decimal>(dr["CouponValue"]);
                    model.BeginTime = Utils.Parse<DateTime>(dr["BeginTime"]);
                    model.EndTime = Utils.Parse<DateTime>(dr["EndTime"]);
                    model.Score = Utils.Parse<int>(dr["Score"]);
                    model.Status = Utils.Parse<int>(dr["Status"]);
                    model.Type = Utils.Parse<int>(dr["Type"]);
                    model.SupplierID = Utils.Parse<int>(dr["SupplierID"]);
                    model.TotalNumber = Utils.Parse<int>(dr["TotalNumber"]);
                    model.MinMoney = Utils.Parse<decimal>(dr["MinMoney"]);
                    model.SuitType = Utils.Parse<string>(dr["SuitType"]);
                    model.SuitValue = Utils.Parse<string>(dr["SuitValue"]);
                    model.Remark = Utils.Parse<string>(dr["Remark"]);
                    dr.Close();
                }
                dr.Close();
                // The using block disposes the reader even though it has already been closed here.
                return model;
            }
        }

        /// <summary>
        /// 获取优惠券集合
        /// </summary>
        public static DataTable GetCouponsTable(int CurPage, int PageSize, ref int TotalCount)
        {

            // This is the WHERE fragment that listpagetext receives through @total; " 1=1" applies
            // no filter, so every coupon is paged.
            string strTmp = " 1=1";
            string strSort = " ORDER BY CouponID Desc";

            // Values are assigned by array position below, so the order of this array must stay
            // matched to the index assignments that follow.
            SqlParameter[] parms = new SqlParameter[] {
            new SqlParameter("@pagerows",SqlDbType.Int),
            new SqlParameter("@pageindex",SqlDbType.Int),
            new SqlParameter("@tab",SqlDbType.NVarChar,50),
            new SqlParameter("@keyid",SqlDbType.NVarChar,50),
            new SqlParameter("@total",SqlDbType.NVarChar,4000),
			new SqlParameter("@sort",SqlDbType.NVarChar,50),
			new SqlParameter("@kid",SqlDbType.NVarChar,400),
			new SqlParameter("@tt",SqlDbType.NVarChar,50),
            new SqlParameter("@rows",SqlDbType.Int)};

            // PageSize goes to @pagerows and CurPage to @pageindex; whether the page index starts
            // at 0 or 1 is up to the procedure.
            parms[0].Value = PageSize;
            parms[1].Value = CurPage;
            parms[2].Value = "Coupon";
            parms[3].Value = "CouponID";
            parms[4].Value = strTmp;
            parms[5].Value = strSort;
            // The column list sent as @kid rewrites Status into a display label: 1 becomes the
            // enabled text and any other value the disabled text. It also keeps the raw
            // Coupon.Type as CouponType, because the Type column itself is replaced by its label,
            // where 1 means many coupons each used once and anything else means one coupon with
            // unlimited use.
            parms[6].Value = "CouponID,CouponName,CouponValue,MinMoney,(Case When Status = 1 Then '启用' Else '禁用' End) as Status,Coupon.Type as CouponType,(Case When Coupon.Type = 1 Then '多张只适用一次' Else '一张可无限使用' End) as Type,BeginTime,EndTime,TotalNumber,GenQuantity,UsedNumber,Remark";
            parms[7].Value = "*";
            // Only @rows is marked as output; it carries the total match count across all pages.
            parms[8].Direction = ParameterDirection.Output;

            DataSet dataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);
            // The value is read only after the procedure has run. Convert.ToInt32 turns a null
            // reference into 0 but throws on DBNull, so the procedure must set @rows.
            TotalCount = Convert.ToInt32(parms[8].Value);
            return dataSet.Tables[0];
        }

        /// <summary>
        /// 会员优惠券列表
        /// </summary>
        public static DataTable GetCouponsMemberList(string searchType, string keywords, string type, string minUseTimes, string maxUseTimes, string memberName, string stime, string etime, string sUseTime, string eUseTime, string isUsed, string sort, int pageNo, int pageSize, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            // The four output parameters sit at indices 0 to 3, and the reads after execution
            // depend on those positions. @supplierid is fixed at 0, and all filters travel as
            // strings for the procedure to interpret.
            SqlParameter[] sqlParams = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@keyword",SqlDbType.VarChar,50,keywords),
                MeltaRoDB.AddInParam("@searchtype",SqlDbType.VarChar,10,searchType),
                MeltaRoDB.AddInParam("@type",SqlDbType.VarChar,10,type),
                MeltaRoDB.AddInParam("@minusetimes",SqlDbType.VarChar,10,minUseTimes),
                MeltaRoDB.AddInParam("@maxusetimes",SqlDbType.VarChar,10,maxUseTimes),
                MeltaRoDB.AddInParam("@membername",SqlDbType.VarChar,10,memberName),
                MeltaRoDB.AddInParam("@stime",SqlDbType.VarChar,20,stime),
                MeltaRoDB.AddInParam("@etime",SqlDbType.VarChar,20,etime),
                MeltaRoDB.AddInParam("@susetime",SqlDbType.VarChar,20,sUseTime),
                MeltaRoDB.AddInParam("@eusetime",SqlDbType.VarChar,20,eUseTime),
                MeltaRoDB.AddInParam("@isused",SqlDbType.VarChar,10,isUsed),
                MeltaRoDB.AddInParam("@supplierid",SqlDbType.Int,4,0),
                MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
                MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo)
            };

            // The procedure fills the output parameters while it runs; their values are available
            // only after ExecuteDataTable returns.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_CouponsMember_PageList_Get", sqlParams);
            // Each output is converted with Utils.Parse by position: totalpage, totalcount,
            // errorflag, then errormsg.
            totalPage = Utils.Parse<int>(sqlParams[0].Value);
            totalCount = Utils.Parse<int>(sqlParams[1].Value);
            errorFlag = Utils.Parse<int>(sqlParams[2].Value);
            errorMsg = Utils.Parse<string>(sqlParams[3].Value);

            return dt;
        }

        /// <summary>
        /// 获取会员优惠券
        /// </summary>
        public static DataTable GetMemberCoupons(string flag, int memberID, int pageNo, int pageSize, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            // This uses the same output-first layout as GetCouponsMemberList, and flag is passed
            // straight through to the procedure as a selector.
            SqlParameter[] sqlParams = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@flag",SqlDbType.VarChar,20,flag),
                MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
                MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
                MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo)
            };

            // The returned table holds one page of the member's coupons; errorFlag and errorMsg
            // report how the procedure ended.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_CouponsMember_Get", sqlParams);
            totalPage = Utils.Parse<int>(sqlParams[0].Value);
            totalCount = Utils.Parse<int>(sqlParams[1].Value);
            errorFlag = Utils.Parse<int>(sqlParams[2].Value);
            errorMsg = Utils.Parse<string>(sqlParams[3].Value);

            return dt;
        }

        /// <summary>
        /// 把逗号分隔的ID列表转换为参数列表
        /// </summary>
        private static string BuildIDParams(string ids, List<SqlParameter> sqlParams)
        {
            // Builds the placeholder list for an IN clause and appends one parameter per ID to the
            // caller's list, so the values themselves never enter the SQL text.
            List<string> names = new List<string>();
            // Splitting on commas with RemoveEmptyEntries, and treating null as empty, drops blank
            // items. For example, "3, 7,,9" yields three IDs, and each is trimmed before binding.
            foreach (string id in (ids ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Names come from the running count, so they are @cid0, @cid1 and so on, unique
                // within one call. They cannot clash with a parameter the caller added first, such
                // as @score.
                string name = "@cid" + names.Count;
                names.Add(name);
                sqlParams.Add(MeltaRoDB.AddInParam(name, SqlDbType.VarChar, 50, id.Trim()));
            }
            // For "3, 7,,9" this returns "@cid0,@cid1,@cid2". An empty or null list returns an
            // empty string, which would leave the caller with "IN ()", which SQL Server rejects.
            return string.Join(",", names.ToArray());
        }

        /// <summary>
        /// 删除优惠券
        /// </summary>
        public static int DeleteCoupons(string couponsIDs)
        {
            // The list starts empty and is filled by BuildIDParams while the SQL string is built,
            // so it must be built before it is turned into an array.
            List<SqlParameter> sqlParams = new List<SqlParameter>();

            // Every coupon whose ID is in the list is deleted in one statement; the return value
            // is the affected-row count from ExecuteNonQuery.
            string sql = "DELETE FROM Coupon Where CouponID In (" + BuildIDParams(couponsIDs, sqlParams) + ")";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, sqlParams.ToArray());
        }

        /// <summary>
        /// 使用优惠券
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="sid">供应商ID，为0表示所有供应商之前的订单，为-1表示游客订单</param>
        /// <param name="couponID">优惠券ID</param>
        /// <param name="couponCode">优惠卷号码，为空表示通过优惠券Id使用。</param>
        /// <param name="isValidate">是否验证成功，0-失败，1-成功，为1返回优惠券价值表</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>优惠券价值表，按优惠类型排序，item1=Type,item2=Value,Item3=ProductPrice</returns>
        public static DataTable UseCoupon(int memberID, int sid, int couponID, string couponCode, ref int isValidate, ref string errorMsg)
        {
            // The coupon is applied to the current shopping cart, whose ID comes from
            // ShoppingCartDB rather than from the caller.
            string cartID = ShoppingCartDB.GetCartId();

            // couponID is sent as @UID, and couponCode is passed as given; the documented rule
            // that an empty code means the ID is used is handled by the procedure. The outputs sit
            // at index 0 (IsValidate) and 1 (ErrorMsg).
            SqlParameter[] sqlParams = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@IsValidate",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@ErrorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@CartID",SqlDbType.VarChar,50,cartID),
                MeltaRoDB.AddInParam("@UID",SqlDbType.Int,4,couponID),
                MeltaRoDB.AddInParam("@CouponCode",SqlDbType.VarChar,50,couponCode),
                MeltaRoDB.AddInParam("@MemberID",SqlDbType.Int,4,memberID),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,sid)
            };

            // Per the documented return value, the table lists the discount values ordered by
            // type. Whether rows come back when validation fails depends on the procedure, so
            // callers should check isValidate first.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_Coupon_Use", sqlParams);
            isValidate = Utils.Parse<int>(sqlParams[0].Value);
            errorMsg = Utils.Parse<string>(sqlParams[1].Value);

            return dt;
        }

        /// <summary>
        /// 取消使用优惠券
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="sid">供应商ID，为0表示所有供应商之前的订单，为-1表示游客订单</param>
        /// <param name="uid">使用优惠券ID</param>
        /// <param name="errorFlag">0-失败，1-成功</param>
        /// <param name="errorMsg">错误信息</param>
        public static void CancleUseCoupon(int memberID, int sid, int uid, ref int errorFlag, ref string errorMsg)
        {
            // Like UseCoupon, this works on the cart found by ShoppingCartDB.GetCartId, not on a
            // cart passed in.
            string cartID = ShoppingCartDB.GetCartId();

            SqlParameter[] sqlParams = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@CartID",SqlDbType.VarChar,50,cartID),
                MeltaRoDB.AddInParam("@UID",SqlDbType.Int,4,uid),
                MeltaRoDB.AddInParam("@MemberID",SqlDbType.Int,4,memberID),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,sid)
            };

            // The row count from ExecuteNonQuery is discarded; success or failure is known only
            // from errorFlag and errorMsg.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Coupon_Cancle", sqlParams);
            errorFlag = Utils.Parse<int>(sqlParams[0].Value);
            errorMsg = Utils.Parse<string>(sqlParams[1].Value);
        }

        /// <summary>
        /// 获取优惠券产品的范围
        /// </summary>
        /// <param name="couponID"></param>
        /// <returns></returns>
        public static DataTable GetCouponPmt(int couponID)
        {
            // Returns whatever rows XpProc_CouponPmt_Get gives for this coupon, which the summary
            // describes as the coupon's product scope.
            SqlParameter[] sqlParams = new SqlParameter[]{
                MeltaRoDB.AddInParam("@couponid", SqlDbType.Int,4,couponID)
            };

            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_CouponPmt_Get", sqlParams);
        }

        /// <summary>
        /// 获取等待发送的优惠券
        /// </summary>
        /// <returns></returns>
        public static DataTable GetWaitIssueCoupon()
        {
            // The cast to SqlParameter[] picks the overload that takes a parameter array when no
            // parameters are passed.
            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_CouponWaitIssue_Get", (SqlParameter[])null);
        }
         #region 积分兑换优惠券
        /// <summary>
        /// 前台获取未设置兑换分数的优惠券。
        /// </summary>
        /// <returns>优惠券Id，优惠券名称集合</returns>
        public static SqlDataReader GetCouponssNoSet()
        {
            // Lists active coupons of Type 1 whose score is null or 0, meaning no exchange score
            // has been set. These are the candidates that UpdateCouponScore can give a score.
            string sql = "SELECT CouponID,CouponName FROM Coupon Where isnull(score,0)=0 And Type = 1 and status=1 ORDER BY CouponID";

            // The reader is returned still open, so the caller owns it and must close or dispose
            // it to release the connection.
            return MeltaRoDB.ExecuteReader(CommandType.Text, sql, (SqlParameter[])null);
        }

        /// <summary>
        /// 积分兑换优惠券。
        /// </summary>
        /// <param name="couponID">优惠券ID</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="errorFlag">错误标识</param>
        /// <param name="errorMsg">错误信息</param>
        public static void ExchangeCoupon(int couponID, int memberID, ref int errorFlag, ref string errorMsg)
        {
            // The client IP from Utils.GetIP is recorded with the exchange.
            string ip = Utils.GetIP();

            // @Num is fixed at 1, so each call asks for exactly one coupon in exchange for points.
            SqlParameter[] sqlParams = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@CouponID",SqlDbType.Int,4,couponID),
                MeltaRoDB.AddInParam("@MemberID",SqlDbType.Int,4,memberID),
				MeltaRoDB.AddInParam("@Num",SqlDbType.Int,4,1),
                MeltaRoDB.AddInParam("@IP",SqlDbType.VarChar,50,ip)
            };

            // Any checks, such as whether the member has enough points, happen in the procedure;
            // the outcome comes back only through the two output parameters.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Coupon_Exchange", sqlParams);
            errorFlag = Utils.Parse<int>(sqlParams[0].Value);
            errorMsg = Utils.Parse<string>(sqlParams[1].Value);
        }

        /// <summary>
        /// 设置分数
        /// </summary>
        /// <param name="couponIDs">优惠券Ids</param>
        /// <param name="score">要设置的分数</param>
        /// <returns></returns>
        public static int UpdateCouponScore(string couponIDs, int score)
        {
            // @score is added before the ID parameters; BuildIDParams appends after it, and names
            // starting with @cid cannot collide with it.
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,score));
            // Sets the same score on every listed coupon in one UPDATE and returns the
            // affected-row count. The same empty-list rule as DeleteCoupons applies.
            string sql = "update coupon set score=@score where couponid in (" + BuildIDParams(couponIDs, sqlParams) + ")";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, sqlParams.ToArray());
        }

        /// <summary>
        /// 获取优惠券集合
        /// </summary>
        public static DataTable GetExchangeCoupons(int CurPage, int PageSize, ref int TotalCount)
        {

            // Only coupons with a score above 0, treating null as 0, are listed. This is the
            // reverse of the filter in GetCouponssNoSet.
            string strTmp = " isnull(score,0) > 0 ";
            string strSort = " ORDER BY CouponID Desc";

            SqlParameter[] parms = new SqlParameter[] {
            new SqlParameter("@pagerows",SqlDbType.Int),
            new SqlParameter("@pageindex",SqlDbType.Int),
            new SqlParameter("@tab",SqlDbType.NVarChar,50),
            new SqlParameter("@keyid",SqlDbType.NVarChar,50),
            new SqlParameter("@total",SqlDbType.NVarChar,4000),
			new SqlParameter("@sort",SqlDbType.NVarChar,50),
			new SqlParameter("@kid",SqlDbType.NVarChar,400),
			new SqlParameter("@tt",SqlDbType.NVarChar,50),
            new SqlParameter("@rows",SqlDbType.Int)};

            parms[0].Value = PageSize;
            parms[1].Value = CurPage;
            parms[2].Value = "Coupon";
            parms[3].Value = "CouponID";
            parms[4].Value = strTmp;
            parms[5].Value = strSort;
            // The column list adds Score and uses the same Status label mapping as
            // GetCouponsTable, but leaves out the type columns.
            parms[6].Value = "CouponID,CouponName,GenQuantity,(Case When Status = 1 Then '启用' Else '禁用' End) as Status,CouponValue,MinMoney,BeginTime,EndTime,Score";
            parms[7].Value = "*";
            parms[8].Direction = ParameterDirection.Output;

            DataSet dataSet = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);
            // As in GetCouponsTable, the total count is read from @rows after the procedure has
            // run.
            TotalCount = Convert.ToInt32(parms[8].Value);
            return dataSet.Tables[0];
        }
        #endregion

        #region 优惠券发送
        /// <summary>
        /// 优惠券发送。
        /// </summary>
        /// <param name="couponID">优惠券ID</param>
        /// <param name="memberName">发送对象</param>
        /// <param name="validity">短信到期时间有效天数</param>
        /// <param name="number">发送数量</param>
        /// <param name="getMethod">发送方式。1-系统生成优惠券给指定会员;2-系统生成优惠券发行给指定数量的会员,也是当IsPublic为0时值为2;3-会员通过积分自行换取优惠券;4-会员发送优惠卷消息给朋友领取 <param>
        /// <param name="supplierID">供应商ID</param>
        /// <param name="sendReason">发送原因</param>
        /// <param name="isPublic">是否公开。公开形式有message,email,sms。0-表示不是公开，系统生成优惠券发行给指定数量的会员;1-系统生成优惠券给指定会员</param>
        /// <param name="remark">发送备注</param>
        /// <param name="addUser">发送的操作员ID</param>
        /// <param name="addUserName">发送的操作员的用户名称</param>
        /// <param name="errorFlag">错误标识</param>
        /// <param name="errorMsg">错误信息</param>
        public static void CouponIssue(int couponID, string memberName, int validity, int number, byte getMethod, int supplierID, string sendReason, bool isPublic, string remark, int addUser, string addUserName, ref int errorFlag, ref string errorMsg)
        {
            // The caller's IP is taken from the current request through Utils.GetIP and stored
            // with the issue record.
            string ip = Utils.GetIP();

            // The validity window starts at the moment of the call and ends validity days later.
            // For example, a validity of 7 at noon ends at noon seven days on, while 0 makes the
            // two times equal. The addUser argument is not among these parameters.
            SqlParameter[] sqlParams = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@CouponID",SqlDbType.Int,4,couponID),
                MeltaRoDB.AddInParam("@memberName",SqlDbType.VarChar,50,memberName),
                MeltaRoDB.AddInParam("@number",SqlDbType.Int,4,number),
                MeltaRoDB.AddInParam("@supplierID",SqlDbType.Int,4,supplierID),
                MeltaRoDB.AddInParam("@sendReason",SqlDbType.VarChar,100,sendReason),
                MeltaRoDB.AddInParam("@isPublic",SqlDbType.Bit,1,isPublic),
                MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,100,remark),
                MeltaRoDB.AddInParam("@addUserName",SqlDbType.VarChar,50,addUserName),
                MeltaRoDB.AddInParam("@IP",SqlDbType.VarChar,50,ip),
                MeltaRoDB.AddInParam("@GetMethod",SqlDbType.TinyInt,1,getMethod),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,DateTime.Now),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,DateTime.Now.AddDays(validity))
            };

            // Whether the coupon goes to one named member or to a number of members depends on
            // getMethod and isPublic, as interpreted by the procedure; errorFlag and errorMsg
            // carry the result.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Coupon_Issue", sqlParams);
            errorFlag = Utils.Parse<int>(sqlParams[0].Value);
            errorMsg = Utils.Parse<string>(sqlParams[1].Value);
        }
        #endregion
    }
}
