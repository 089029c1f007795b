/*
 * Data access for the FinanceDetail table, one settlement line per order carrying amount, refund
 * (TuiKuan), commission (YongJin), supplier and status. Each method builds its parameters with
 * MeltaRoDB.AddInParam or SqlParameter, passes SQL text or a stored procedure name to a MeltaRoDB
 * helper, and maps or returns the result directly. Single rows become FinanceDetail entities,
 * per-status totals and paged listings come back as DataTable or DataSet, and the paging methods
 * also report a total row count through a ref argument. No state is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	/// <summary>
	/// 数据访问类:FinanceDetailDB
	/// </summary>
	public class FinanceDetailDB
	{
		#region  构方法
        /// <summary>
        /// 得到一个完整的对象
        /// </summary>
        /// <param name="financeDetailID">FinanceDetailID</param>
        /// <returns></returns>
        public static FinanceDetail GetFinanceDetail(int financeDetailID)
        {
            SqlParameter[] prams ={
			MeltaRoDB.AddInParam("@financeDetailID", SqlDbType.Int, 4,financeDetailID)};
            string cmdText = @"SELECT FinanceDetailID,OrderTime,Issue,OrderID,OrderNo,Amount,TuiKuan,YongJin,SupplierID,Status FROM FinanceDetail WHERE FinanceDetailID = @financeDetailID";
            // The Get* calls below use fixed ordinals, so they depend on the SELECT column order;
            // a NULL in any of these columns makes the typed getter throw.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text, cmdText, prams);
            if (reader.Read())
            {
                FinanceDetail model = new FinanceDetail();
                // The ID is taken from the argument rather than read from column 0, which holds
                // the same value.
                model.FinanceDetailID = financeDetailID;
                model.OrderTime = reader.GetDateTime(1);
                model.Issue = reader.GetString(2);
                model.OrderID = reader.GetInt32(3);
                model.OrderNo = reader.GetString(4);
                model.Amount = reader.GetDecimal(5);
                model.TuiKuan = reader.GetDecimal(6);
                model.YongJin = reader.GetDecimal(7);
                model.SupplierID = reader.GetInt32(8);
                model.Status = reader.GetInt32(9);
                reader.Close();
                return model;
            }
            else
            {
                // The reader is closed on both branches, so a missing row yields null without
                // leaving the reader open.
                reader.Close();
                return null;
            }
        }

        /// <summary>
        /// 得到一个DataReader
        /// </summary>
        public static SqlDataReader GetFinanceDetails()
        {
            // The open reader is handed to the caller, who must close it.
            string cmdText = "SELECT * FROM FinanceDetail ORDER BY ID ";
            return MeltaRoDB.ExecuteReader(CommandType.Text, cmdText);
        }

        /// <summary>
        /// 得到结余统计
        /// </summary>
        public static DataTable GetFinanceDetailsGroupByStatus(int supplierID)
        {
            SqlParameter[] prams ={
			MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4,supplierID)};

            // Produces one row per Status for the supplier, with ShiFu as the net amount: Amount
            // 100, TuiKuan 10 and YongJin 5 give ShiFu 85.
            string cmdText = @"SELECT sum(Amount)as Amount,sum(TuiKuan)as TuiKuan,sum(YongJin) as YongJin,sum(Amount)-sum(TuiKuan)-sum(YongJin) as ShiFu,Status FROM FinanceDetail where SupplierID=@supplierid Group by Status";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, cmdText, prams);
        }

        #region 实体类 MeltaRo.Entity.FinanceDetail

        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="financeDetail">MeltaRo.Entity.FinanceDetail实体</param>
        public static int AddFinanceDetail(FinanceDetail financeDetail)
        {
            SqlParameter[] prams ={
			MeltaRoDB.AddInParam("@orderID", SqlDbType.Int, 4,financeDetail.OrderID),
			MeltaRoDB.AddInParam("@orderTime", SqlDbType.DateTime, 8,financeDetail.OrderTime),
			MeltaRoDB.AddInParam("@orderNo", SqlDbType.NVarChar, 100,financeDetail.OrderNo),
			MeltaRoDB.AddInParam("@amount", SqlDbType.Money, 8,financeDetail.Amount),
			MeltaRoDB.AddInParam("@tuiKuan", SqlDbType.Money, 8,financeDetail.TuiKuan),
			MeltaRoDB.AddInParam("@yongJin", SqlDbType.Money, 8,financeDetail.YongJin),
			MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4,financeDetail.SupplierID),
			MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4,financeDetail.Status)};
            string cmdText = @"insert into FinanceDetail(OrderID,OrderTime,OrderNo,Amount,TuiKuan,YongJin,SupplierID,Status) values (@OrderID,@OrderTime,@OrderNo,@Amount,@TuiKuan,@YongJin,@SupplierID,@Status)";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, cmdText, prams);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="financeDetail">MeltaRo.Entity.FinanceDetail实体</param>
        /// <returns></returns>
        public static int UpdateFinanceDetail(int financeDetailID, FinanceDetail financeDetail)
        {
            SqlParameter[] prams ={
			MeltaRoDB.AddInParam("@financeDetailID", SqlDbType.Int, 4,financeDetailID),
            MeltaRoDB.AddInParam("@orderTime", SqlDbType.NVarChar, 30,financeDetail.OrderTime),
			MeltaRoDB.AddInParam("@issue", SqlDbType.NVarChar, 30,financeDetail.Issue),
			MeltaRoDB.AddInParam("@orderID", SqlDbType.Int, 4,financeDetail.OrderID),
			MeltaRoDB.AddInParam("@orderNo", SqlDbType.NVarChar, 50,financeDetail.OrderNo),
			MeltaRoDB.AddInParam("@amount", SqlDbType.Money, 8,financeDetail.Amount),
			MeltaRoDB.AddInParam("@tuiKuan", SqlDbType.Money, 8,financeDetail.TuiKuan),
			MeltaRoDB.AddInParam("@yongJin", SqlDbType.Money, 8,financeDetail.YongJin),
			MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4,financeDetail.SupplierID),
			MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4,financeDetail.Status)};
            string cmdText = @"update FinanceDetail set orderTime=@orderTime,Issue = @Issue,OrderID = @OrderID,OrderNo = @OrderNo,Amount = @Amount,TuiKuan = @TuiKuan,YongJin = @YongJin,SupplierID = @SupplierID,Status = @Status where FinanceDetailID = @financeDetailID";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, cmdText, prams);
        }


        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="financeDetailID">FinanceDetailID</param>
        /// <returns></returns>
        public static int DeleteFinanceDetail(int financeDetailID)
        {
            SqlParameter[] prams ={
			MeltaRoDB.AddInParam("@financeDetailID", SqlDbType.Int, 4,financeDetailID)};

            string cmdText = @"delete from FinanceDetail where FinanceDetailID = @financeDetailID";
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, cmdText, prams);
        }



        #endregion

        #endregion


        /// <summary>
        /// Calls the paging procedure XpProc_FinanceDetail_Select, passing the filter, column list
        /// and paging values positionally, and copies the procedure's total row count into orders
        /// after it runs.
        /// </summary>
        public static DataSet GetFinanceDetailTables(int curPage, int pageSize, string orderSort, string paras, int supplierID, ref int orders, string table, string keyID)
        {
            string pStr = "";
            pStr += "  FinanceDetail.SupplierID = " + supplierID.ToString();
            // paras is joined after "and", so it must be a complete condition that the procedure
            // can append to the supplier filter; with supplierID 7 and paras "Status=1" the filter
            // reads "  FinanceDetail.SupplierID = 7and Status=1".
            pStr += "" + "and " + paras;
            SqlParameter[] parameters = new SqlParameter[] { 
			new SqlParameter("@pagerows",SqlDbType.Int),
			new SqlParameter("@pageindex",SqlDbType.Int),
			new SqlParameter("@tab",SqlDbType.NVarChar,50),
			new SqlParameter("@keyid",SqlDbType.NVarChar,50),		
			new SqlParameter("@total",SqlDbType.NVarChar,4000),
			new SqlParameter("@sort",SqlDbType.NVarChar,50),
			new SqlParameter("@kid",SqlDbType.NVarChar,200),
			new SqlParameter("@tt",SqlDbType.NVarChar,50),		
			new SqlParameter("@rows", SqlDbType.Int) };
            parameters[0].Value = pageSize;
            parameters[1].Value = curPage;
            parameters[2].Value = table;
            parameters[3].Value = keyID;
            parameters[4].Value = pStr; //查询条件

            parameters[5].Value = "";//排序
            // The column list computes ShiFu per row the same way the per-status totals do.
            parameters[6].Value = "FinanceDetail.OrderTime,FinanceDetail.OrderNo,FinanceDetail.Amount,FinanceDetail.Tuikuan,FinanceDetail.YongJin,(Amount-TuiKuan-YongJin)as ShiFu,FinanceDetail.Status,FinanceDetail.OrderID";

            parameters[7].Value = "*";
            // @rows is the only output parameter; its value is available only after ExecuteDataset
            // returns, which is why orders is set afterwards.
            parameters[8].Direction = ParameterDirection.Output;

            DataSet ds;
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_FinanceDetail_Select", parameters);
            orders = Convert.ToInt32(parameters[8].Value);
            return ds;
        }

        /// <summary>
        /// Calls the same procedure with the same filter and column list as GetFinanceDetailTables;
        /// table and keyID decide which source and key the procedure pages over.
        /// </summary>
        public static DataSet GetBalanceOrderTables(int curPage, int pageSize, string orderSort, string paras, int supplierID, ref int orders, string table, string keyID)
        {
            string pStr = "";
            pStr += "  FinanceDetail.SupplierID = " + supplierID.ToString();
            pStr += "" + "and " + paras;
            SqlParameter[] parameters = new SqlParameter[] { 
			new SqlParameter("@pagerows",SqlDbType.Int),
			new SqlParameter("@pageindex",SqlDbType.Int),
			new SqlParameter("@tab",SqlDbType.NVarChar,50),
			new SqlParameter("@keyid",SqlDbType.NVarChar,50),		
			new SqlParameter("@total",SqlDbType.NVarChar,4000),
			new SqlParameter("@sort",SqlDbType.NVarChar,50),
			new SqlParameter("@kid",SqlDbType.NVarChar,200),
			new SqlParameter("@tt",SqlDbType.NVarChar,50),		
			new SqlParameter("@rows", SqlDbType.Int) };
            parameters[0].Value = pageSize;
            parameters[1].Value = curPage;
            parameters[2].Value = table;
            parameters[3].Value = keyID;
            parameters[4].Value = pStr; //查询条件

            parameters[5].Value = "";//排序
            parameters[6].Value = "FinanceDetail.OrderTime,FinanceDetail.OrderNo,FinanceDetail.Amount,FinanceDetail.Tuikuan,FinanceDetail.YongJin,(Amount-TuiKuan-YongJin)as ShiFu,FinanceDetail.Status,FinanceDetail.OrderID";

            parameters[7].Value = "*";
            parameters[8].Direction = ParameterDirection.Output;

            DataSet ds;
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_FinanceDetail_Select", parameters);
            orders = Convert.ToInt32(parameters[8].Value);
            return ds;
        }


        //获取结算单号
        public static string GetIssue(string orderNo)
        {
            SqlParameter[] parameters = new SqlParameter[] { 
			MeltaRoDB.AddInParam("@orderNo", SqlDbType.NVarChar, 50,orderNo)};
            string cmdText = @"select Issue from FinanceDetail where orderNo=@orderNo ";
            // The scalar query runs once to test for a result and again to read it, so the two
            // runs must see the same data to agree.
            if (MeltaRoDB.ExecuteScalar(CommandType.Text, cmdText, parameters) != null)
            {
                return MeltaRoDB.ExecuteScalar(CommandType.Text, cmdText, parameters).ToString();
            }
            return null;
        }
    }
}
