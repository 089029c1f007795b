/*
 * Reads and writes members' application-form records, partly with inline SQL and partly with
 * stored procedures, all through the MeltaRoDB helpers. GetAppForms lists one member's forms and
 * picks one of two column sets by Type. GetAppFormDetail copies the first row of a table into an
 * AppFormDetail entity. The stored-procedure methods share one pattern: errorFlag and errorMsg
 * output parameters sit at the front of the parameter array, the procedure runs, and their values
 * are then copied into the caller's ref arguments by array position.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class AppFormDB
    {
        /// <summary>
        /// The member ID goes in as a parameter, while the Type filter is fixed text in each SQL
        /// string, so isRefund only chooses which statement runs. True returns type=4 rows with
        /// refund columns; false returns type&lt;4 rows with return, send and completion columns.
        /// The two column sets differ, so callers must not read a column that only the other branch
        /// selects.
        /// </summary>
        public static DataTable GetAppForms(bool isRefund, int memberID)
        {
            SqlParameter[] parameters={
									MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID)
									  };
            string sql;
            sql = "";
            if (isRefund)
            {
                sql = "select ano,aid,refundtype,refundmoney,deductmoney,orderno,addtime,isconfirm,canrefund,isrefunded,refundtime from appform where type=4 and memberid=@memberid";
            }
            else
            {
                sql = "select OrderNo,Ano,Type,RefundType,IsConfirm,IsReturn,ReturnConfirm,IsSend,SendConfirm,AddTime,IsRefunded,CanRefund,IsCompleted from AppForm where type<4 and memberid=@memberid";
            }
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, parameters);
        }

        /// <summary>
        /// Only row 0 of dt is copied and any further rows are ignored. With zero rows the method
        /// returns a freshly constructed AppFormDetail left at its initial values, so the return
        /// value alone does not show that nothing was found.
        /// </summary>
        public static AppFormDetail GetAppFormDetail(DataTable dt)
        {
            AppFormDetail appFormDetail = new AppFormDetail();
            if (dt.Rows.Count > 0)
            {
                // Every column named below must exist in dt, because the DataRow string indexer
                // throws ArgumentException for an unknown column name. The second argument is the
                // default handed to Utils.Parse for that field: -1 for ids, an empty string for
                // text, 0 or false for flags and null for times.
                appFormDetail.AID = Utils.Parse<int>(dt.Rows[0]["AID"], -1);
                appFormDetail.ANo = Utils.Parse<string>(dt.Rows[0]["ANo"], "");
                appFormDetail.OrderID = Utils.Parse<int>(dt.Rows[0]["OrderID"], -1);
                appFormDetail.OrderNo = Utils.Parse<string>(dt.Rows[0]["OrderNo"], "");
                appFormDetail.MemberID = Utils.Parse<int>(dt.Rows[0]["MemberID"], -1);
                appFormDetail.Applicant = Utils.Parse<string>(dt.Rows[0]["Applicant"], "");
                appFormDetail.Mobile = Utils.Parse<string>(dt.Rows[0]["Mobile"], "");
                // RefundType is parsed as a byte here, while AddAppForm sends it to the procedure
                // as an Int parameter.
                appFormDetail.RefundType = Utils.Parse<byte>(dt.Rows[0]["RefundType"], 0);
                appFormDetail.Type = Utils.Parse<int>(dt.Rows[0]["Type"], 0);
                appFormDetail.Reason = Utils.Parse<string>(dt.Rows[0]["Reason"], "");
                appFormDetail.DeductMoney = Utils.Parse<decimal>(dt.Rows[0]["DeductMoney"], 0);
                appFormDetail.RefundMoney = Utils.Parse<decimal>(dt.Rows[0]["RefundMoney"], 0);
                appFormDetail.BankName = Utils.Parse<string>(dt.Rows[0]["BankName"], "");
                appFormDetail.BankAccount = Utils.Parse<string>(dt.Rows[0]["BankAccount"], "");
                appFormDetail.AccountName = Utils.Parse<string>(dt.Rows[0]["AccountName"], "");
                appFormDetail.ReceiverName = Utils.Parse<string>(dt.Rows[0]["ReceiverName"], "");
                appFormDetail.ReceiverPhone = Utils.Parse<string>(dt.Rows[0]["ReceiverPhone"], "");
                appFormDetail.ReceiverPostalcode = Utils.Parse<string>(dt.Rows[0]["ReceiverPostalcode"], "");
                appFormDetail.ReceiverAddress = Utils.Parse<string>(dt.Rows[0]["ReceiverAddress"], "");
                appFormDetail.IsConfirm = Utils.Parse<int>(dt.Rows[0]["IsConfirm"], 0);
                appFormDetail.ConfirmTime = Utils.Parse<DateTime?>(dt.Rows[0]["ConfirmTime"], null);
                appFormDetail.IsReturn = Utils.Parse<bool>(dt.Rows[0]["IsReturn"], false);
                appFormDetail.ReturnTime = Utils.Parse<DateTime?>(dt.Rows[0]["ReturnTime"], null);
                appFormDetail.CheckConfirm = Utils.Parse<int>(dt.Rows[0]["CheckConfirm"], 0);
                appFormDetail.CheckTime = Utils.Parse<DateTime?>(dt.Rows[0]["CheckTime"], null);
                appFormDetail.ReturnConfirm = Utils.Parse<bool>(dt.Rows[0]["ReturnConfirm"], false);
                appFormDetail.IsSend = Utils.Parse<bool>(dt.Rows[0]["IsSend"], false);
                appFormDetail.SendTime = Utils.Parse<DateTime?>(dt.Rows[0]["SendTime"], null);
                appFormDetail.SendConfirm = Utils.Parse<bool>(dt.Rows[0]["SendConfirm"], false);
                appFormDetail.CanRefund = Utils.Parse<bool>(dt.Rows[0]["CanRefund"], false);
                appFormDetail.IsRefunded = Utils.Parse<bool>(dt.Rows[0]["IsRefunded"], false);
                appFormDetail.RefundTime = Utils.Parse<DateTime?>(dt.Rows[0]["RefundTime"], null);
                appFormDetail.IsCompleted = Utils.Parse<int>(dt.Rows[0]["IsCompleted"], 0);
                appFormDetail.AddUser = Utils.Parse<int>(dt.Rows[0]["AddUser"], -1);
                appFormDetail.AddUserName = Utils.Parse<string>(dt.Rows[0]["AddUserName"], "");
                appFormDetail.AddTime = Utils.Parse<DateTime?>(dt.Rows[0]["AddTime"], null);
            }
            return appFormDetail;
        }

        /// <summary>
        /// Sends one new form to XpProc_AppForm_Add. gids, pids, pnos, pnames and pnums are passed
        /// through as single strings and are not split or checked here, so whatever list format the
        /// procedure expects must be built by the caller.
        /// </summary>
        public static void AddAppForm(MeltaRo.Entity.AppFormDetail appFormDetail, string gids, string pids, string pnos, string pnames, string pnums, ref int errorFlag, ref string errorMsg)
        {
            // The two output parameters must stay at indexes 0 and 1, because the lines after the
            // call read parameters[0] and parameters[1] by position. Inserting a parameter ahead
            // of them would change what lands in errorFlag and errorMsg.
            SqlParameter[] parameters={
									   MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									   MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
									   MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,appFormDetail.OrderID),
									   MeltaRoDB.AddInParam("@orderNo",SqlDbType.VarChar,50,appFormDetail.OrderNo),
									   MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,appFormDetail.MemberID),
									   MeltaRoDB.AddInParam("@applicant",SqlDbType.VarChar,50,appFormDetail.Applicant),
									   MeltaRoDB.AddInParam("@mobile",SqlDbType.VarChar,20,appFormDetail.Mobile),
									   MeltaRoDB.AddInParam("@refundType",SqlDbType.Int,4,appFormDetail.RefundType),
									   MeltaRoDB.AddInParam("@type",SqlDbType.Int,4,appFormDetail.Type),
									   MeltaRoDB.AddInParam("@reason",SqlDbType.VarChar,200,appFormDetail.Reason),
									   MeltaRoDB.AddInParam("@bankName",SqlDbType.VarChar,50,appFormDetail.BankName),
									   MeltaRoDB.AddInParam("@bankAccount",SqlDbType.VarChar,50,appFormDetail.BankAccount),
									   MeltaRoDB.AddInParam("@accountName",SqlDbType.VarChar,50,appFormDetail.AccountName),
							           MeltaRoDB.AddInParam("@ReceiverName",SqlDbType.VarChar,50,appFormDetail.ReceiverName),
									   MeltaRoDB.AddInParam("@receiveraddress",SqlDbType.VarChar,255,appFormDetail.ReceiverAddress),
									   MeltaRoDB.AddInParam("@adduser",SqlDbType.Int,4,appFormDetail.AddUser),
									   MeltaRoDB.AddInParam("@addusername",SqlDbType.VarChar,50,appFormDetail.AddUserName),
									   MeltaRoDB.AddInParam("@gids",SqlDbType.VarChar,1000,gids),
									   MeltaRoDB.AddInParam("@pids",SqlDbType.VarChar,1000,pids),
									   MeltaRoDB.AddInParam("@pnos",SqlDbType.VarChar,8000,pnos),
									   MeltaRoDB.AddInParam("@pnames",SqlDbType.VarChar,8000,pnames),
									   MeltaRoDB.AddInParam("@pnums",SqlDbType.VarChar,1000,pnums)
										  };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_AppForm_Add", parameters);
            // Parse gets 1 as the default for errorFlag and an empty string for errorMsg. Neither
            // ref argument is assigned if ExecuteNonQuery throws.
            errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "");
        }

        /// <summary>
        /// Fetches one page of forms from XpProc_AppForm_Get, which does all paging and filtering.
        /// Each filter travels as short VarChar text, size 2 for the flags and 20 for the keyword
        /// and time bounds. totalCount returns the full match count, so 45 matches at pageSize 20
        /// means 3 pages.
        /// </summary>
        public static DataTable GetAppForm(int pageNo, int pageSize, string isConfirm, string keytype, string keyword, string isCompleted, string type, string isReturn, string returnConfirm, string isSend, string sendConfirm, string canRefund, string isRefunded,string starttime,string endtime, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            // errorFlag, errorMsg and totalCount occupy indexes 0, 1 and 2 and are read back by
            // those positions, so this prefix order must be kept.
            SqlParameter[] parameters={
									MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
									MeltaRoDB.AddOutParam("@totalCount",SqlDbType.Int,4),
									MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo),
									MeltaRoDB.AddInParam("@pageSize",SqlDbType.Int,4,pageSize),
									MeltaRoDB.AddInParam("@isconfirm",SqlDbType.VarChar,2,isConfirm),
									MeltaRoDB.AddInParam("@keytype",SqlDbType.VarChar,2,keytype),
									MeltaRoDB.AddInParam("@keyword",SqlDbType.VarChar,20,keyword),
									MeltaRoDB.AddInParam("@iscompleted",SqlDbType.VarChar,2,isCompleted),
									MeltaRoDB.AddInParam("@type",SqlDbType.VarChar,2,type),                                    
									MeltaRoDB.AddInParam("@isReturn",SqlDbType.VarChar,2,isReturn),
									MeltaRoDB.AddInParam("@returnConfirm",SqlDbType.VarChar,2,returnConfirm),
									MeltaRoDB.AddInParam("@isSend",SqlDbType.VarChar,2,isSend),
									MeltaRoDB.AddInParam("@sendConfirm",SqlDbType.VarChar,2,sendConfirm),
									MeltaRoDB.AddInParam("@canRefund",SqlDbType.VarChar,2,canRefund),
									MeltaRoDB.AddInParam("@isRefunded",SqlDbType.VarChar,2,isRefunded),
                                    MeltaRoDB.AddInParam("@starttime",SqlDbType.VarChar,20,starttime),
	                                MeltaRoDB.AddInParam("@endtime",SqlDbType.VarChar,20,endtime)
										  };
            DataTable dt = new DataTable();
            dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_AppForm_Get", parameters);
            errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "");
            // totalCount gets 0 as its Parse default, while errorFlag gets 1 as in the other
            // calls.
            totalCount = Utils.Parse<int>(parameters[2].Value, 0);
            return dt;
        }

        /// <summary>
        /// Returns the whole DataSet from XpProc_AppFormRelateInfo_Get for one form number, so the
        /// procedure decides how many tables it holds and in what order. The error outputs are read
        /// back the same way as in the other procedure calls.
        /// </summary>
        public static DataSet GetAppFormRelateInfo(string ano, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] parameters={
									MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
									MeltaRoDB.AddInParam("@ano",SqlDbType.VarChar,20,ano)
									  };
            DataSet ds = new DataSet();
            ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_AppFormRelateInfo_Get", parameters);
            errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "");
            return ds;
        }

        public static void UpdateAppForm(int aid, string ano, int memberID, string memberName, string operation, int status, int type, string remark,ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] parameters={
									   MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									   MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
									   MeltaRoDB.AddInParam("@aid",SqlDbType.Int,4,aid),
									   MeltaRoDB.AddInParam("@ano",SqlDbType.VarChar,20,ano),
									   MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
									   MeltaRoDB.AddInParam("@applicant",SqlDbType.VarChar,50,memberName),
									   MeltaRoDB.AddInParam("@operation",SqlDbType.VarChar,20,operation),
									   MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
									   MeltaRoDB.AddInParam("@type",SqlDbType.Int,4,type),
									   MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,200,remark)
										  };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_AppForm_Update", parameters);
            errorFlag = Utils.Parse<int>(parameters[0].Value, 1);
            errorMsg = Utils.Parse<string>(parameters[1].Value, "");
        }
    }
}
