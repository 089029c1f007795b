/*
 * Reads and writes advance payment records. Adding goes through a stored procedure that reports
 * its outcome in output parameters, while deleting and listing run inline SQL against the
 * AdvancePayment and Member tables. The add method is static and returns nothing; results come
 * back only through its ref arguments. A plain field class carries one record's values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 预支款项数据库类
    /// </summary>
    public class AdvancePaymentDB
    {
        /// <summary>
        /// 添加存储支款项记录
        /// </summary>
        /// <param name="memberID">会员编号</param>
        /// <param name="memberName">会员姓名</param>
        /// <param name="money">金额</param>
        /// <param name="flag">付款的时候传1,结款的时候传0</param>
        /// <param name="workpeople">经办人</param>
        /// <param name="remark">备注</param>
        /// <param name="errorFlag">错误标志,其中1表示找不到会员,0表示成功</param>
        /// <param name="errorMsg">错误消息</param>
        public static void AddAdvancePayment(int memberID, string memberName, decimal money, int flag, string workpeople, string remark, ref int errorFlag, ref string errorMsg)
        {            
            // The two output parameters sit at indexes 0 and 1, and the reads after the call
            // depend on that order; reordering the array would make them read the wrong values.
            SqlParameter[] parms = 
           {
               MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
               MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
               MeltaRoDB.AddInParam("@memberid", SqlDbType.Int, 4,memberID),
               MeltaRoDB.AddInParam("@membername", SqlDbType.VarChar, 50,memberName),
               MeltaRoDB.AddInParam("@money", SqlDbType.Decimal, 18, 2,money),
               MeltaRoDB.AddInParam("@flag", SqlDbType.Int, 4,flag),
               MeltaRoDB.AddInParam("@workpeople", SqlDbType.VarChar, 50,workpeople),
               MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 200,remark)
           };

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_AdvancePayment_Add", parms);
            // 0 and an empty string are passed to Utils.Parse as the defaults for these outputs;
            // per the parameter docs, errorFlag 1 means the member was not found and 0 means
            // success.
            errorFlag = Utils.Parse(parms[0].Value, 0);
            errorMsg = Utils.Parse(parms[1].Value, "");
        }
        /// <summary>
        /// 删除预支款项
        /// </summary>
        /// <param name="advancePaymentID">预支款项ID</param>
        /// <returns>返回受影响的行数,出错返回-1</returns>
        public int DeleteAdvancePayment(int advancePaymentID)
        {
            int returnValue = 0;

            // The ID is an int, so concatenating it puts only digits and an optional minus sign
            // into the statement.
            string strSql = "DELETE FROM AdvancePayment WHERE AdvancePaymentID = " + advancePaymentID;

            // Any exception is swallowed and reported as -1, so callers must check the return
            // value instead of catching exceptions. Per the doc comment, a delete that matches no
            // row returns 0.
            try
            {
                returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                returnValue = -1;
            }

            return returnValue;
        }
        /// <summary>
        /// 获取检索表
        /// </summary>
        /// <returns>包含有检索表的DataTable</returns>
        public DataTable GetPaymentsTable()
        {
            DataSet ds = new DataSet();

            //构造SQL语句
            string strSql = "SELECT AdvancePayment.*,Member.Name FROM AdvancePayment ,Member " +
                                "WHERE AdvancePayment.MemberID = Member.MemberID " +
                                "ORDER BY AdvancePayment.AddTime DESC";

            //运行
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            //返回
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取检索表
        /// </summary>
        /// <returns>包含有检索表的DataTable</returns>
        public DataTable GetPaymentsTable(int memberID)
        {
            DataSet ds = new DataSet();

            //构造SQL语句
            string strSql = "SELECT AdvancePayment.*,Member.Name FROM AdvancePayment,Member " +
                                "WHERE AdvancePayment.MemberID = Member.MemberID AND Member.MemberID = " + memberID +
                                " ORDER BY AdvancePayment.AddTime DESC";

            //运行
            ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            //返回
            return ds.Tables[0];
        }

    }

    /// <summary>
    /// 预支款项详细类
    /// </summary>
    public class AdvancePaymentDetails
    {
        /// <summary>
        /// Plain holder with public fields for one advance payment record; the AdvancePayment field
        /// holds the amount.
        /// </summary>
        public int AdvancePaymentID;
        public int MemberID;
        public decimal AdvancePayment;
        public string Remark;
        public string WorkPeople;
        public DateTime AddTime;
    }
}
