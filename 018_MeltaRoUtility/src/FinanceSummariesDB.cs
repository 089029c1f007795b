/*
 * Reads and writes FinanceSummaries rows, each holding an issue, an amount, TuiKuan and YongJin
 * sums, and a status. The single-row and add, update and delete methods use parameterized SQL
 * text. Paging, statistics, export and status changes go to stored procedures, whose output
 * parameters return a row total or an error code. Nothing here catches exceptions, so database
 * errors reach the caller.
 */
using System;
using System.Data;
using System.Text;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    public class FinanceSummariesDB
    {
        #region 根据金融编号 获取利息期表单明细
        /// <summary>
        /// 根据金融编号 获取利息期表单明细
        /// </summary>
        /// <param name="financeSummariesID">金融编号</param>
        /// <returns></returns>
        public static FinanceSummariesDetail GetFinanceSummariesDetail(int financeSummariesID)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@financeSummariesID",SqlDbType.Int,4,financeSummariesID)                
            };

            string sql = "SELECT " +
                "FinanceSummariesID," +
                "Issue," +
                "Amount," +
                "TuiKuan," +
                "YongJin," +
                "Status" +
                " FROM FinanceSummaries" +
                " WHERE " +
                "FinanceSummariesID = @financeSummariesID";

            SqlDataReader  rd= MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, paras);
            // A missing row yields null rather than an empty object. The reader is closed on both
            // branches before returning.
            if (rd.Read())
            {
                FinanceSummariesDetail financeSummariesDetail = new FinanceSummariesDetail();
                financeSummariesDetail.FinanceSummariesID= financeSummariesID;
                // The ordinals follow the SELECT list, and ordinal 0 is skipped because the ID is
                // already known from the argument. A NULL in any of these columns makes its typed
                // getter throw.
                financeSummariesDetail.Issue= rd.GetString(1);
                financeSummariesDetail.Amount= rd.GetDecimal(2);
                financeSummariesDetail.TuiKuan= rd.GetDecimal(3);
                financeSummariesDetail.YongJin= rd.GetDecimal(4);
                financeSummariesDetail.Status = rd.GetInt32(5);
                rd.Close();
                return financeSummariesDetail;
            }
            else
            {
                rd.Close();
                return null;
            }
        }
        #endregion

        #region 获取金融编号列表
        public static SqlDataReader GetFinanceSummariess()
        {
            string strSql = "SELECT * FROM FinanceSummaries ORDER BY ID " ;
            // Returns an open reader over every row, sorted by the ID column; closing it is up to
            // the caller.
            return MeltaRoDB.ExecuteReader(CommandType.Text, strSql);
        }
        #endregion

        #region 利息明细期表单增删改
        public static int AddFinanceSummaries(FinanceSummariesDetail financeSummariesDetail)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@issue",SqlDbType.VarChar,50,financeSummariesDetail.Issue),
                MeltaRoDB.AddInParam("@amount",SqlDbType.Money,8,financeSummariesDetail.Amount),
                MeltaRoDB.AddInParam("@tuiKuan",SqlDbType.Money,8,financeSummariesDetail.TuiKuan),
                MeltaRoDB.AddInParam("@yongJin",SqlDbType.Money,8,financeSummariesDetail.YongJin),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,financeSummariesDetail.Status)
            };
            // FinanceSummariesID is not in the column list, so its value comes from the database.
            // The method returns the affected-row count, not the new ID.
            string sql = "insert into FinanceSummaries(Issue,Amount,TuiKuan,YongJin,Status) values (@Issue,@Amount,@TuiKuan,@YongJin,@Status)";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, paras);
        }
        public static int UpdateFinanceSummaries(int financeSummariesID, FinanceSummariesDetail financeSummariesDetail)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@financeSummariesID",SqlDbType.Int,4,financeSummariesID),
                MeltaRoDB.AddInParam("@issue",SqlDbType.VarChar,50,financeSummariesDetail.Issue),
                MeltaRoDB.AddInParam("@amount",SqlDbType.Money,8,financeSummariesDetail.Amount),
                MeltaRoDB.AddInParam("@tuiKuan",SqlDbType.Money,8,financeSummariesDetail.TuiKuan),
                MeltaRoDB.AddInParam("@yongJin",SqlDbType.Money,8,financeSummariesDetail.YongJin),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,financeSummariesDetail.Status)
            };
            string sql = "update FinanceSummaries set Issue = @Issue,Amount = @Amount,TuiKuan = @TuiKuan,YongJin = @YongJin,Status = @Status where FinanceSummariesID = @financeSummariesID";
            // Returns the number of rows updated, so 0 means no row has that ID.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, paras);
        }
        public static int DeleteFinanceSummaries(int financeSummariesID)
        {
            SqlParameter[] paras = new SqlParameter[]{
                MeltaRoDB.AddInParam("@financeSummariesID",SqlDbType.Int,4,financeSummariesID)
            };
            string sql = "delete from FinanceSummaries where FinanceSummariesID = @financeSummariesID";
            // Returns the number of rows deleted, 0 when the ID is absent.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sql, paras);
        }
        #endregion

        #region 管理资金超市清算分页
        public static DataSet GetFinanceSummariesTables(int curPage, int pageSize, string sort, string paras, ref int rowCount)
        {
            // sort is spliced into the ORDER BY text with a fixed descending direction: for
            // "Amount" the procedure receives "order by Amount desc ".
            string sort2 = "order by " + sort + " desc ";
           
            string total = "";
            // Appending to an empty string turns a null paras into "", so @total never carries
            // null.
            total += paras;
            SqlParameter[] paras2 ={new SqlParameter("@pagerows", SqlDbType.Int),
							new SqlParameter("@pageindex", SqlDbType.Int),
							new SqlParameter("@tab", SqlDbType.NVarChar,50),
							new SqlParameter("@keyid", SqlDbType.NVarChar,50),
							new SqlParameter("@total", SqlDbType.NVarChar,4000),
							new SqlParameter("@sort", SqlDbType.NVarChar,50),
							new SqlParameter("@kid", SqlDbType.NVarChar,200),
							new SqlParameter("@tt", SqlDbType.NVarChar,50),
							new SqlParameter("@rows", SqlDbType.Int)
			    };
            paras2[0].Value = pageSize;
            paras2[1].Value = curPage;
            paras2[2].Value = "FinanceSummaries";
            paras2[3].Value = "FinanceSummariesID";
            paras2[4].Value = total;
            paras2[5].Value = sort2;
            // The column list adds ShiFu, which is Amount minus TuiKuan minus YongJin. An amount
            // of 100 with 10 and 5 deducted shows 85.
            paras2[6].Value = "*,(Amount-TuiKuan-YongJin)as ShiFu" ;
            paras2[7].Value = "*" ;
            // @rows is the only output. Its value, read after execution, becomes rowCount for the
            // caller.
            paras2[8].Direction = ParameterDirection.Output;
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_FinanceSummaries_SelectByFenYe", paras2);
            rowCount = System.Convert.ToInt32(paras2[8].Value);
            return ds;
        }
        #endregion

        #region 管理资金超市清算统计分页
        public static DataSet GetFinanceSummariesStatistics(int curPage, int pageSize, string paras, ref int rowCount)
        {
            string total = "";
            total += paras;
            // Uses the same paging pattern as the list query, with only the page size, page index,
            // filter string and a @rows output.
            SqlParameter[] paras2 ={new SqlParameter("@pagerows", SqlDbType.Int),
							new SqlParameter("@pageindex", SqlDbType.Int),
							new SqlParameter("@total", SqlDbType.NVarChar,4000),
							new SqlParameter("@rows", SqlDbType.Int)
			    };
            paras2[0].Value = pageSize;
            paras2[1].Value = curPage;
            paras2[2].Value = total;
            paras2[3].Direction = ParameterDirection.Output;
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_FinanceSummariesStatistics_Select", paras2);
            // The count is read from the output only after ExecuteDataset returns, so the data set
            // and the total come from the same call.
            rowCount = System.Convert.ToInt32(paras2[3].Value);
            return ds;
        }
        #endregion

        #region 导出资金超市清算列表
        public static DataTable GetExcelFinanceSummaries(string keys, string sort)
        {
            // keys and sort are passed unchanged as VarChar parameters with declared sizes of 1000
            // and 20.
            SqlParameter[] paras = new SqlParameter[]	{
				MeltaRoDB.AddInParam("@keys",SqlDbType.VarChar,1000,keys),
				MeltaRoDB.AddInParam("@sort",SqlDbType.VarChar,20,sort)
			};
            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_ExportFinanceSummaries", paras);
        }
        #endregion

        #region 修改资金超市清算列表状态

        public static int UpdateFinancesStatus(string issue)
        {
            SqlParameter[] paras =new SqlParameter[]
            {
                MeltaRoDB.AddInParam("@issue",SqlDbType.VarChar,50,issue),
                MeltaRoDB.AddOutParam("@error",SqlDbType.Int,4)
            };
            // The row count from ExecuteNonQuery is discarded; the result is the integer the
            // procedure writes to @error.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure,"XpProc_UpdateFinanceStatus_Step3",paras);
            return Convert.ToInt32(paras[1].Value);
        }
        #endregion
    }
}
