/*
 * Records and queries ReceivePay rows, where IsReceive marks a row as money received (1) or
 * refunded (0), and works out per-order totals from them. GetReceivedTotal subtracts refunds from
 * receipts, and GetLeftTotal subtracts that figure from the order's TotalPrice in Orders. The
 * instance write methods catch any exception and return -1. The static AddReceivePay hands its
 * work to a stored procedure, lets exceptions through and reports its outcome in errorFlag and
 * errorMsg. GetList pages through rows with the listpagetext procedure and returns the total count
 * by reference.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    public class ReceivePayDB
    {
        public DataTable GetReceivePays(string orderno, int type) 
        {

            // type filters IsReceive, so 1 returns receipts and 0 refunds; a null order number is
            // sent as an empty string, so it matches only rows with an empty OrderNo, not rows
            // where it is NULL.
            string strSql = "SELECT * FROM ReceivePay WHERE OrderNo = @OrderNo AND IsReceive = " + type + " ORDER BY ReceivePayID";
            SqlParameter[] paras = { new SqlParameter("@OrderNo", (object)orderno ?? string.Empty) };
            return  MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
        }

        /// <summary>
        /// 取得ReceivePay的信息
        /// </summary>
        public ReceivePayDetails GetReceivePayDetails(int receivePayID) 
        {

            // The ordinals read below follow this column list, so reordering it means renumbering
            // every Get call.
            string strSql = "SELECT ReceivePayID,OrderNo,MemberName,Bank,BankAccount,PayerName,Money,PayMethod,PaymentName,WorkPeople,PayTime,AddTime,Status,Remark,IsReceive FROM ReceivePay WHERE ReceivePayID = " + receivePayID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            ReceivePayDetails receivePayDetails = new ReceivePayDetails();
            // When no row has this ID, the object comes back with default fields and ReceivePayID
            // stays 0, which the caller can test.
            if (reader.HasRows) 
            {
                reader.Read();

                receivePayDetails.ReceivePayID = receivePayID;
                // GetDateTime and the numeric reads throw on NULL, so those columns must be non-null
                // in the row; NULL text columns are read as null.
                receivePayDetails.OrderNo= reader.IsDBNull(1) ? null : reader.GetString(1);
                receivePayDetails.MemberName = reader.IsDBNull(2) ? null : reader.GetString(2);
                receivePayDetails.Bank = reader.IsDBNull(3) ? null : reader.GetString(3);
                receivePayDetails.BankAccount = reader.IsDBNull(4) ? null : reader.GetString(4);
                receivePayDetails.PayerName = reader.IsDBNull(5) ? null : reader.GetString(5);
                receivePayDetails.Money = reader.GetDecimal(6);
                receivePayDetails.PayMethod = reader.GetInt32(7);
                receivePayDetails.PaymentName = reader.IsDBNull(8) ? null : reader.GetString(8);
                receivePayDetails.WorkPeople = reader.IsDBNull(9) ? null : reader.GetString(9);
                receivePayDetails.PayTime = reader.GetDateTime(10);
                receivePayDetails.AddTime = reader.GetDateTime(11);
                receivePayDetails.Status = reader.GetInt32(12);
                receivePayDetails.Remark = reader.IsDBNull(13) ? null : reader.GetString(13);
                // The bit column is unboxed directly to bool, so a NULL IsReceive throws an
                // InvalidCastException.
                receivePayDetails.IsReceive = (bool)reader.GetValue(14);
            }
            reader.Close();
            return receivePayDetails;
        }

        /// <summary>
        /// 增加一条ReceivePay记录
        /// </summary>
        public int AddReceivePay(string orderNo, string memberName, string bank, string bankAccount, string payerName, decimal money,
            int payMethod, string paymentName, string workPeople, DateTime payTime, DateTime addTime, int status, string remark, bool isReceive) 
        {

            int iResult = 0;

            string strSql = "INSERT INTO ReceivePay (OrderNo,MemberName,Bank,BankAccount,PayerName,[Money],PayMethod,PaymentName,WorkPeople,PayTime,AddTime,Status,Remark,IsReceive) VALUES (" +
                "@OrderNo,@MemberName,@Bank,@BankAccount,@PayerName,@Money,@PayMethod,@PaymentName,@WorkPeople,@PayTime,@AddTime,@Status,@Remark,@IsReceive)";
            // Null strings are sent as DBNull, so those columns store NULL rather than text.
            // IsReceive is sent as 1 or 0 to match the values GetReceivedTotal filters on.
            SqlParameter[] paras = {
                                       new SqlParameter("@OrderNo", (object)orderNo ?? DBNull.Value),
                                       new SqlParameter("@MemberName", (object)memberName ?? DBNull.Value),
                                       new SqlParameter("@Bank", (object)bank ?? DBNull.Value),
                                       new SqlParameter("@BankAccount", (object)bankAccount ?? DBNull.Value),
                                       new SqlParameter("@PayerName", (object)payerName ?? DBNull.Value),
                                       new SqlParameter("@Money", (object)money),
                                       new SqlParameter("@PayMethod", (object)payMethod),
                                       new SqlParameter("@PaymentName", (object)paymentName ?? DBNull.Value),
                                       new SqlParameter("@WorkPeople", (object)workPeople ?? DBNull.Value),
                                       new SqlParameter("@PayTime", (object)payTime),
                                       new SqlParameter("@AddTime", (object)addTime),
                                       new SqlParameter("@Status", (object)status),
                                       new SqlParameter("@Remark", (object)remark ?? DBNull.Value),
                                       new SqlParameter("@IsReceive", (object)(isReceive ? 1 : 0))
                                   };
            try 
            {
                // Returns the affected-row count reported by ExecuteNonQuery, or -1 if the
                // statement throws, for example on a constraint or conversion error.
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            } 
            catch 
            {
                iResult = -1;
            }
            return iResult;

        }
        /// <summary>
        /// 更新一条ReceivePay记录
        /// </summary>
        public int UpdateReceivePay(int receivePayID, string orderNo, string memberName, string bank, string bankAccount, string payerName, decimal money,
            int payMethod, string paymentName, string workPeople, DateTime payTime, DateTime addTime, int status) 
        {

            int iResult = 0;
            // Remark and IsReceive are not in the SET list, so an update leaves those columns as
            // they were; the row ID is appended as an int while every other value goes through a
            // parameter.
            string strSql = "UPDATE ReceivePay Set OrderNo = @OrderNo,MemberName = @MemberName,Bank = @Bank,BankAccount = @BankAccount,PayerName = @PayerName,Money = @Money" +
                ",PayMethod = @PayMethod,PaymentName = @PaymentName,WorkPeople = @WorkPeople,PayTime = @PayTime,AddTime = @AddTime,Status = @Status Where ReceivePayID = " + receivePayID;
            SqlParameter[] paras = {
                                       new SqlParameter("@OrderNo", (object)orderNo ?? DBNull.Value),
                                       new SqlParameter("@MemberName", (object)memberName ?? DBNull.Value),
                                       new SqlParameter("@Bank", (object)bank ?? DBNull.Value),
                                       new SqlParameter("@BankAccount", (object)bankAccount ?? DBNull.Value),
                                       new SqlParameter("@PayerName", (object)payerName ?? DBNull.Value),
                                       new SqlParameter("@Money", (object)money),
                                       new SqlParameter("@PayMethod", (object)payMethod),
                                       new SqlParameter("@PaymentName", (object)paymentName ?? DBNull.Value),
                                       new SqlParameter("@WorkPeople", (object)workPeople ?? DBNull.Value),
                                       new SqlParameter("@PayTime", (object)payTime),
                                       new SqlParameter("@AddTime", (object)addTime),
                                       new SqlParameter("@Status", (object)status)
                                   };
            try 
            {
                // A result of 0 means no row has this ID; -1 means the statement threw.
                iResult =MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            } 
            catch 
            {
                iResult = -1;
            }
            return iResult;

        }

        /// <summary>
        /// 删除记录
        /// </summary>
        public int  DeleteReceivePay(string receivePayIDs)
        {
            int iResult = 0;
            // The list must be one or more digit runs separated by commas, with optional spaces.
            // For example "3, 5,8" passes, while null, "3;4" or "3," return -1 before the database
            // is touched, so only digits, commas and spaces reach the IN list.
            if (receivePayIDs == null || !Regex.IsMatch(receivePayIDs, @"^\s*\d+(\s*,\s*\d+)*\s*$"))
            {
                return -1;
            }
            string strSql = "DELETE FROM ReceivePay Where ReceivePayID IN (" + receivePayIDs + ")";
            try 
            {
                // The result is the number of rows deleted, which is smaller than the number of
                // IDs when some IDs do not exist.
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            } 
            catch 
            {
                iResult = -1;
            }
            return iResult;
        }

        /// <summary>
        /// 获取已有的银行账户（每个账户最新一条）
        /// </summary>
        public SqlDataReader GetExistBankAccount()
        {
            // The subquery keeps the highest ReceivePayID for each non-empty BankAccount, so every
            // account comes back as the row with its highest ID. Rows with a NULL BankAccount drop
            // out too, because != '' is not true for NULL. The caller must close the reader.
            string strSql = "select * from ReceivePay where ReceivePayID in (select max(ReceivePayID) from ReceivePay where BankAccount != '' group by BankAccount)";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 计算还需付款
        /// </summary>
        public decimal GetLeftTotal(string orderNo)
        {
            // Example: a TotalPrice of 500 and a received total of 320 build select((select
            // TotalPrice ...)-320), which returns 180.
            string strSql = "select(";
            strSql += "(select TotalPrice from Orders where OrderNo = @OrderNo)";
            strSql += "-";
            // GetReceivedTotal runs first as its own query, and its decimal result is written into
            // this SQL text, so this statement reads only Orders.
            strSql += GetReceivedTotal(orderNo);
            strSql += ")";
            SqlParameter[] paras = { new SqlParameter("@OrderNo", (object)orderNo ?? string.Empty) };
            // If no Orders row matches, the subtraction yields NULL, no number comes back and the
            // conversion here throws.
            return decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras).ToString());
        }

        /// <summary>
        /// 计算已收款(收款-退款)
        /// </summary>
        public decimal GetReceivedTotal(string orderNo)
        {
            // Example: receipts of 300 and 50 and one refund of 30 give 350 - 30 = 320.
            string strSql = "select(";
            // The CASE turns the SUM over no rows, which is NULL, into 0, so an order with no
            // refunds or no receipts still gives a number.
            strSql += "(select (case  when sum([Money]) is null then 0 else sum([Money]) end) as total from ReceivePay where OrderNo = @OrderNo and IsReceive = 1)";
            strSql += "-";
            strSql += "(select (case  when sum([Money]) is null then 0 else sum([Money]) end) as total from ReceivePay where OrderNo = @OrderNo and IsReceive = 0)";
            strSql += ")";
            SqlParameter[] paras = { new SqlParameter("@OrderNo", (object)orderNo ?? string.Empty) };
            return decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras).ToString());
        }

        public DataSet GetList(int CurPage, int PageSize, int type, ref int totalCount)
        {
            // The filter is passed to the procedure as SQL text in @total, not as a bound value;
            // type selects receipts or refunds as in GetReceivePays.
            string strWhere = "IsReceive = " + type;
            string strOrder = " ORDER BY ReceivePayID DESC";

            // @tab gets the table name and @keyid the column name ReceivePayID, @sort carries the
            // ORDER BY text, and @kid and @tt are both given "*".
            SqlParameter[] paras = new SqlParameter[9];

            paras[0] = new SqlParameter("@pagerows", SqlDbType.Int);
            paras[0].Value = PageSize;
            paras[1] = new SqlParameter("@pageindex", SqlDbType.Int);
            paras[1].Value = CurPage;
            paras[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
            paras[2].Value = "ReceivePay";
            paras[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
            paras[3].Value = "ReceivePayID";
            paras[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
            paras[4].Value = strWhere;
            paras[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
            paras[5].Value = strOrder;
            paras[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 350);
            paras[6].Value = "*";
            paras[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
            paras[7].Value = "*";
            paras[8] = new SqlParameter("@rows", SqlDbType.Int);
            // @rows is output-only and is copied into totalCount once ExecuteDataset has returned.
            paras[8].Direction = ParameterDirection.Output;

            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", paras);
            totalCount = Convert.ToInt32(paras[8].Value);
            return ds;
        }



        /// <summary>
        /// 记录退款日志
        /// </summary>
        /// <param name="refundType">退款类型（0：订单退款，1：上架订单退款）</param>
        /// <param name="receivePayDetail">退款对象</param>
        public static void AddReceivePay(int refundType, ReceivePayDetail receivePayDetail, int aid, string ano, int adminID, string realname, ref int errorFlag, ref string errorMsg)
        {
            // The two outputs are read back by index after the call, so they must stay at
            // positions 0 and 1; @money is declared as a decimal with precision 18 and scale 2.
            SqlParameter[] paras = {
                                       MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                       MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                                       MeltaRoDB.AddInParam("@refundType", SqlDbType.Int, 4, refundType),
                                       MeltaRoDB.AddInParam("@orderNo", SqlDbType.VarChar, 50, receivePayDetail.OrderNo),
                                       MeltaRoDB.AddInParam("@bank", SqlDbType.VarChar, 50, receivePayDetail.Bank),
                                       MeltaRoDB.AddInParam("@bankAccount", SqlDbType.VarChar, 50, receivePayDetail.BankAccount),
                                       MeltaRoDB.AddInParam("@PayerName", SqlDbType.VarChar, 50, receivePayDetail.PayerName),
                                       MeltaRoDB.AddInParam("@money", SqlDbType.Decimal, 18, (byte)2, receivePayDetail.Money),
                                       MeltaRoDB.AddInParam("@payMethod", SqlDbType.Int, 4, receivePayDetail.PayMethod),
                                       MeltaRoDB.AddInParam("@paymentName", SqlDbType.VarChar, 50, receivePayDetail.PaymentName),
                                       MeltaRoDB.AddInParam("@workPeople", SqlDbType.VarChar, 50, receivePayDetail.WorkPeople),
                                       MeltaRoDB.AddInParam("@payTime", SqlDbType.DateTime, 8, receivePayDetail.PayTime),
                                       MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, receivePayDetail.Status),
                                       MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 200, receivePayDetail.Remark),
                                       MeltaRoDB.AddInParam("@isReceive", SqlDbType.Bit, 1, receivePayDetail.IsReceive),
                                       MeltaRoDB.AddInParam("@outTradeNo", SqlDbType.VarChar, 50, receivePayDetail.OutTradeNo),
                                       MeltaRoDB.AddInParam("@PayBank", SqlDbType.VarChar, 50, receivePayDetail.PayBank),
                                       MeltaRoDB.AddInParam("@PayBankAccount", SqlDbType.VarChar, 50, receivePayDetail.PayBankAccount),
                                       MeltaRoDB.AddInParam("@aid", SqlDbType.Int, 4, aid),
                                       MeltaRoDB.AddInParam("@ano", SqlDbType.VarChar, 20, ano),
                                       MeltaRoDB.AddInParam("@adminID", SqlDbType.Int, 4, adminID),
                                       MeltaRoDB.AddInParam("@realname", SqlDbType.VarChar, 50, realname)
                                   };
            // There is no try/catch here, unlike the instance methods, so a failure propagates to
            // the caller and the error outputs are never read.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_ReceivePay_Add", paras);
            errorFlag = Utils.Parse<int>(paras[0].Value, 1);
            errorMsg = Utils.Parse<string>(paras[1].Value, "");
        }
    }
}
