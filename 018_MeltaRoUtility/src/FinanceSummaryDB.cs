/*
 * Static data-access helpers for the FinanceSummary table, grouped for the admin back end.
 * Single-row reads and writes build parameterised text SQL and hand it to MeltaRoDB. Paged
 * listing, statistics, export and the status steps call stored procedures and copy output
 * parameters back to the caller through ref arguments or return values. No state is shared between
 * calls. The two status methods are labelled in their summaries as step three and step four of one
 * process, and both are keyed by issue and supplier.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using System.Web;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    public class FinanceSummaryDB
    {
        #region 用于管理后台
        /// <summary>
        /// 得到FinanceSummary实例
        /// </summary>
        /// <param name="financeSummaryID"></param>
        /// <returns></returns>
        public static MeltaRo.Entity.FinanceSummaryDetail GetFinanceSummaryDetail(int financeSummaryID)
        {
            // The id goes in as a typed parameter, so only the single row with that key can match.
            SqlParameter[] param = new SqlParameter[1];
            param[0] = MeltaRoDB.AddInParam("@financeSummaryID", System.Data.SqlDbType.Int, 4, financeSummaryID);
            string sql = "SELECT FinanceSummaryID,Issue,Amount,TuiKuan,YongJin,Status,SupplierID"
                + " FROM  FinanceSummary "
                + "WHERE FinanceSummaryID = @financeSummaryID";
            // Ordinals below follow the SELECT list: 0 is FinanceSummaryID, 1 Issue, 2 Amount, 3
            // TuiKuan, 4 YongJin, 5 Status, 6 SupplierID; reordering the column list means
            // renumbering every getter.
            SqlDataReader dr = MeltaRoDB.ExecuteReader(CommandType.Text, sql, param);
            if (dr.Read())
            {
                FinanceSummaryDetail financeSummaryDetail = new FinanceSummaryDetail();

                // Column 0 is not read because the WHERE clause makes it equal to the argument.
                financeSummaryDetail.FinanceSummaryID = financeSummaryID;
                // The typed getters throw on a database NULL, so every selected column must hold a
                // value for this mapping to complete.
                financeSummaryDetail.Issue = dr.GetString(1);
                financeSummaryDetail.Amount = dr.GetDecimal(2);
                financeSummaryDetail.TuiKuan = dr.GetDecimal(3);
                financeSummaryDetail.YongJin = dr.GetDecimal(4);
                financeSummaryDetail.Status = dr.GetInt32(5);
                financeSummaryDetail.SupplierID = dr.GetInt32(6);

                // The reader is closed on both branches before returning, so the caller gets a
                // plain object and holds no open reader.
                dr.Close();

                return financeSummaryDetail;
            }
            else
            {
                dr.Close();
                // A missing id gives null rather than an empty object, so callers must test the
                // result.
                return null;
            }
        }


        /// <summary>
        /// 得到一个对象实体的集合
        /// </summary>
        /// <returns></returns>
        public static SqlDataReader GetFinanceSummarys()
        {
            string sql = "SELECT * FROM FinanceSummary ORDER BY ID " ;

            // The open reader is handed to the caller, who must read and close it.
            return MeltaRoDB.ExecuteReader(CommandType.Text, sql);
        }

        /// <summary>
        /// 增加FinanceSummary
        /// </summary>
        /// <param name="financeSummaryDetail"></param>
        public static int AddFinanceSummary(MeltaRo.Entity.FinanceSummaryDetail financeSummaryDetail)
        {
            // FinanceSummaryID is not among the parameters, so the table itself supplies the key
            // of the new row.
            SqlParameter[] param = new SqlParameter[6];
            param[0] = MeltaRoDB.AddInParam("@issue", System.Data.SqlDbType.VarChar, 50, financeSummaryDetail.Issue);
            param[1] = MeltaRoDB.AddInParam("@amount", System.Data.SqlDbType.Money, 0, financeSummaryDetail.Amount);
            param[2] = MeltaRoDB.AddInParam("@tuiKuan", System.Data.SqlDbType.Money, 8, financeSummaryDetail.TuiKuan);
            param[3] = MeltaRoDB.AddInParam("@yongJin", System.Data.SqlDbType.Money, 8, financeSummaryDetail.YongJin);
            param[4] = MeltaRoDB.AddInParam("@status", System.Data.SqlDbType.Int, 4, financeSummaryDetail.Status);
            param[5] = MeltaRoDB.AddInParam("@supplierID", System.Data.SqlDbType.Int, 4, financeSummaryDetail.SupplierID);

            string sql = "insert into FinanceSummary (Issue,Amount,TuiKuan,YongJin,Status,SupplierID) values (@Issue,@Amount,@TuiKuan,@YongJin,@Status,@SupplierID)";
            // The result of MeltaRoDB.ExecuteNonQuery is returned as is; it is not the new
            // FinanceSummaryID.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, param);
        }

        /// <summary>
        /// 更新financesummary
        /// </summary>
        /// <param name="financeSummaryID"></param>
        /// <param name="financeSummaryDetail"></param>
        /// <returns></returns>
        public static int UpdateFinanceSummary(int financeSummaryID, MeltaRo.Entity.FinanceSummaryDetail financeSummaryDetail)
        {
            // The key comes from the separate argument; any FinanceSummaryID inside the detail
            // object is ignored.
            SqlParameter[] param = new SqlParameter[7];
            param[0] = MeltaRoDB.AddInParam("@financeSummaryID", System.Data.SqlDbType.Int, 4, financeSummaryID);
            param[1] = MeltaRoDB.AddInParam("@issue", System.Data.SqlDbType.VarChar, 50, financeSummaryDetail.Issue);
            param[2] = MeltaRoDB.AddInParam("@amount", System.Data.SqlDbType.Money, 0, financeSummaryDetail.Amount);
            param[3] = MeltaRoDB.AddInParam("@tuiKuan", System.Data.SqlDbType.Money, 8, financeSummaryDetail.TuiKuan);
            param[4] = MeltaRoDB.AddInParam("@yongJin", System.Data.SqlDbType.Money, 8, financeSummaryDetail.YongJin);
            param[5] = MeltaRoDB.AddInParam("@status", System.Data.SqlDbType.Int, 4, financeSummaryDetail.Status);
            param[6] = MeltaRoDB.AddInParam("@supplierID", System.Data.SqlDbType.Int, 4, financeSummaryDetail.SupplierID);

            // Every data column is overwritten from the detail object, so callers must fill all
            // fields, not only the changed ones.
            string sql = "update FinanceSummary set Issue = @Issue,Amount = @Amount,TuiKuan = @TuiKuan,YongJin = @YongJin,Status = @Status,SupplierID = @SupplierID where FinanceSummaryID = @financeSummaryID";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, param);
        }
        /// <summary>
        /// 删除financeSummary
        /// </summary>
        /// <param name="financeSummaryID"></param>
        /// <returns></returns>
        public static int DeleteFinanceSummary(int financeSummaryID)
        {
            SqlParameter[] param = new SqlParameter[1];
            param[0] = MeltaRoDB.AddInParam("@financeSummaryID", System.Data.SqlDbType.Int, 4, financeSummaryID);
            // Removes only the row with this key; the result of ExecuteNonQuery is passed back
            // unchanged.
            string sql = "delete from FinanceSummary where FinanceSummaryID = @financeSummaryID";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, param);
        }

        /// <summary>
        /// 分页取出供应商的财务概要
        /// </summary>
        /// <param name="curPage">当前页</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="orders">记录总数</param>
        /// <param name="sort">排序字段</param>
        /// <param name="paras">查询条件</param>
        /// <returns>DataSet对象</returns>
        public static System.Data.DataSet GetFinanceSummaryTables(int curPage, int pageSize, string sort, string paras, int supplierID, ref int orders)
        {
            // sort is pasted into the ORDER BY text, so it may hold only word characters, dots and
            // commas; anything else, such as "Amount desc" with its space, falls back to
            // FinanceSummaryID.
            if (string.IsNullOrEmpty(sort) || !Regex.IsMatch(sort, @"^[\w.,]+$"))
            {
                sort = "FinanceSummaryID";
            }
            // desc binds only to the last listed column: sort "Issue,Amount" gives "order by
            // Issue,Amount desc ", so Issue sorts ascending and Amount descending.
            string s = "order by " + sort + " desc ";          

            // The filter text sent as @total combines the supplier restriction, the caller's paras
            // condition and the join of FinanceSummary to FinanceIssue on Issue; paras follows an
            // "and" with no guard, so it must be a non-empty condition.
            string ss = "";
            ss += @"  SupplierID = " + supplierID;
            ss += @"and " + paras;
            ss += @" and FinanceSummary.Issue=FinanceIssue.Issue";
            // Parameters are addressed by position below, so indexes 0 to 8 must keep this order.
            SqlParameter[] parameters = {new SqlParameter("@pagerows" ,SqlDbType.Int),
                                        new SqlParameter("@pageindex" ,SqlDbType.Int),
                                        new SqlParameter("@tab" ,SqlDbType.NVarChar,50),
                                        new SqlParameter("@keyid" ,SqlDbType.NVarChar,50),
                                        new SqlParameter("@total" ,SqlDbType.NVarChar,4000),
                                        new SqlParameter("@sort" ,SqlDbType.NVarChar,50),
                                        new SqlParameter("@kid" ,SqlDbType.NVarChar,200),
                                        new SqlParameter("@tt" ,SqlDbType.NVarChar,50),
                                        new SqlParameter("@rows",SqlDbType.Int)};

            parameters[0].Value = pageSize;
            parameters[1].Value = curPage;
            // Both tables are listed for the procedure; the condition that links them is carried
            // in the filter text.
            parameters[2].Value = "FinanceSummary,FinanceIssue";
            parameters[3].Value = "FinanceSummaryID";
            parameters[4].Value = ss;
            parameters[5].Value = s;
            // ShiFu is derived as Amount minus TuiKuan minus YongJin, e.g. 1000 - 50 - 100 = 850,
            // and convert style 112 turns StartTime and EndTime into yyyymmdd text.
            parameters[6].Value = "FinanceSummary.Issue,Amount,TuiKuan,YongJin,Status,SupplierID,(Amount-TuiKuan-YongJin)as ShiFu,convert(varchar(10),StartTime,112)as StartTime,convert(varchar(10),EndTime,112)as EndTime";
            parameters[7].Value = "*";
            // The procedure reports the total matching row count here for the pager.
            parameters[8].Direction = ParameterDirection.Output; 

            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_FinanceSummary_Select", parameters);
            // The count is read only after execution; Convert.ToInt32 throws if the procedure
            // leaves DBNull in it.
            orders = Convert.ToInt32(parameters[8].Value);

            return ds;
        }

        /// <summary>
        /// 分页取出财务概要统计
        /// </summary>
        /// <param name="curPage">当前页</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="orders">记录总数</param>
        /// <param name="paras">查询条件</param>
        /// <returns>DataSet对象</returns>
        public static System.Data.DataSet GetFinanceSummaryStatistics(int curPage, int pageSize, string paras, ref int orders)
        {
            // paras is sent whole as the filter; unlike the supplier listing, no supplier clause,
            // table list or sort is added here.
            string ss = "";
            ss += paras;
            SqlParameter[] parameters = {new SqlParameter("@pagerows" ,SqlDbType.Int),
                                        new SqlParameter("@pageindex" ,SqlDbType.Int),
                                        new SqlParameter("@total" ,SqlDbType.NVarChar,4000),
                                        new SqlParameter("@rows",SqlDbType.Int)};

            parameters[0].Value = pageSize;
            parameters[1].Value = curPage;
            parameters[2].Value = ss;
            // The total row count comes back through this output parameter and is copied into
            // orders below.
            parameters[3].Direction = ParameterDirection.Output;

            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_FinanceSummaryStatistics_Select", parameters);
            orders = Convert.ToInt32(parameters[3].Value);

            return ds;
        }
        /// <summary>
        /// 取出供应商在FinanceSummary表中的期号
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetFinanceSummaryIssues(int supplierID)
        {
            SqlParameter[] param = new SqlParameter[1];
            param[0] = MeltaRoDB.AddInParam("@supplierid", System.Data.SqlDbType.Int, 4, supplierID);
            // Issues come back in descending text order, one row per FinanceSummary row of the
            // supplier, so an issue appears as often as it has rows.
            string sql = "select Issue from FinanceSummary where supplierid=@supplierid order by Issue desc";
            // Returned as a DataTable, so no reader stays open for the caller.
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, param);
        }

        /// <summary>
        /// 取出导出用的财务概要
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetExcelFinanceSummary(string keys, string sort)
        {
            SqlParameter[] param = new SqlParameter[2];
            param[0] = MeltaRoDB.AddInParam("@keys", System.Data.SqlDbType.VarChar, 1000, keys);
            param[1] = MeltaRoDB.AddInParam("@sort", System.Data.SqlDbType.VarChar, 50, sort);
            // keys and sort are passed as plain parameters; how they filter and order the export
            // is decided inside XpProc_ExportFinanceSummary.
            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_ExportFinanceSummary", param);
        }

        /// <summary>
        /// (第三步)根据期号通过XpProc_UpdateFinanceStatus_Step3存储过程处理财务状态
        /// </summary>
        /// <param name="issue">期号</param>
        /// <param name="supplierID">供应商ID</param>
        public static int UpdateFinancesStatus(string issue, int supplierID)
        {
            SqlParameter[] param = new SqlParameter[3];
            param[0] = MeltaRoDB.AddInParam("@issue", System.Data.SqlDbType.VarChar, 50, issue);
            param[1] = MeltaRoDB.AddInParam("@supplierID", System.Data.SqlDbType.Int, 4, supplierID);
            // @error is the only result channel for this step.
            param[2] = MeltaRoDB.AddOutParam("@error", System.Data.SqlDbType.Int, 4);
            // The row count from ExecuteNonQuery is discarded; success or failure is judged from
            // @error alone.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_UpdateFinanceStatus_Step3", param);
            // Convert.ToInt32 gives 0 for a null value and throws for DBNull.
            return Convert.ToInt32(param[2].Value);
        }

        /// <summary>
        /// (第四步)根据期号处理财务结账状态
        /// </summary>
        /// <param name="issue">期号</param>
        /// <param name="supplierID">供应商ID</param>
        /// <param name="serialNumber">财务序列号</param>
        /// <param name="remark">备注</param>
        /// <param name="adminID">管理员ID</param>
        /// <param name="realName">真实名称</param>
        public static void UpdateFinancesStatus_Step4(string issue, int supplierID, string serialNumber, string remark, int adminID, string realName, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] param = new SqlParameter[8];
            // Stored procedure parameters are bound by name, so placing the outputs at the front
            // of the array does not affect the call.
            param[0] = MeltaRoDB.AddOutParam("@errorflag", System.Data.SqlDbType.Int, 4);
            param[1] = MeltaRoDB.AddOutParam("@errormsg", System.Data.SqlDbType.VarChar, 200);
            param[2] = MeltaRoDB.AddInParam("@issue", System.Data.SqlDbType.VarChar, 50, issue);
            param[3] = MeltaRoDB.AddInParam("@supplierID", System.Data.SqlDbType.Int, 4, supplierID);
            param[4] = MeltaRoDB.AddInParam("@serialNumber", System.Data.SqlDbType.VarChar, 200, serialNumber);
            param[5] = MeltaRoDB.AddInParam("@remark", System.Data.SqlDbType.VarChar, 1000, remark);
            param[6] = MeltaRoDB.AddInParam("@adminID", System.Data.SqlDbType.Int, 4, adminID);
            param[7] = MeltaRoDB.AddInParam("@realName", System.Data.SqlDbType.VarChar, 20, realName);

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_UpdateFinanceStatus_Step4", param);
            // Both outputs are read only after the call, through Utils.Parse, with 1 and ""
            // supplied as the second arguments for the flag and the message.
            errorFlag = Utils.Parse<int>(param[0].Value, 1);
            errorMsg = Utils.Parse<string>(param[1].Value, "");
        }
        #endregion 
    }
}
