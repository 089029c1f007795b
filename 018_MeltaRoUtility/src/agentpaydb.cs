/*
 * Static wrappers that run agent-commission stored procedures through MeltaRoDB and return a
 * DataSet or DataTable plus ref values. Each method builds one SqlParameter array with the output
 * slots first and executes the procedure. Only after that does it copy each output's Value into
 * the matching ref argument by array index, so the position of every entry in the array is part of
 * the contract.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class AgentPayDB
    {
        #region 佣金记录历史

        /// <summary>
        /// Records commission for the agents listed in agentIDs, which is a single string of up to
        /// 8000 characters. The procedure's result set is discarded, and the outcome is reported
        /// only through errorFlag and errorMsg.
        /// </summary>
        public static void AddAgentPay(string agentIDs, int AddUser, string AddUserName, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
									      MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
									      MeltaRoDB.AddInParam("@agentIDs", SqlDbType.VarChar, 8000, agentIDs),
									      MeltaRoDB.AddInParam("@AddUser", SqlDbType.Int, 4, AddUser),
									      MeltaRoDB.AddInParam("@AddUserName", SqlDbType.VarChar, 20, AddUserName)};
            MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_AgentPay_Add", arrParas);
            // Outputs are read only after execution because ADO.NET fills them once the command
            // has finished. Index 0 is @errorFlag and index 1 is @errorMsg, so inserting a
            // parameter ahead of them would shift these reads. The literal's type (1, "", 0M)
            // picks the Parse overload, so each result matches its ref parameter's type.
            errorFlag = Common.Utils.Parse(arrParas[0].Value, 1);
            errorMsg = Common.Utils.Parse(arrParas[1].Value, "");
        }


        /// <summary>
        /// This method has no output parameters, so no error flag or message comes back from the
        /// procedure. The caller gets whatever tables XpProc_AgentPay_Get returns.
        /// </summary>
        public static DataSet GetAgentPay(string issue, string agentName)
        {
            SqlParameter[] arrParas = {
									      MeltaRoDB.AddInParam("@issue", SqlDbType.VarChar, 50, issue),
									      MeltaRoDB.AddInParam("@agentName", SqlDbType.VarChar, 20, agentName)};
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_AgentPay_Get", arrParas);
            return ds;
        }


        /// <summary>
        /// Returns one page of a member's commission rows for an issue, filtered by status. The
        /// finance, can-draw and frozen amounts and the page count come back through the first four
        /// outputs, at indexes 0 to 3, ahead of the flag and message.
        /// </summary>
        public static DataTable GetAgentPayRelateInfo(int memberID, string issue, int pageSize, int pageNo, int status, ref decimal finance, ref decimal canDrawing, ref decimal frozen, ref int totalpage, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] arrParas = {MeltaRoDB.AddOutParam("@finance", SqlDbType.Decimal, 18, 2),
										MeltaRoDB.AddOutParam("@candrawing", SqlDbType.Decimal, 18, 2),
										MeltaRoDB.AddOutParam("@frozen", SqlDbType.Decimal, 18, 2),
										MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
										MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
										MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
										MeltaRoDB.AddInParam("@issue", SqlDbType.VarChar, 50, issue),
										MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
										MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
										MeltaRoDB.AddInParam("@pageNo", SqlDbType.Int, 4, pageNo),
										MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status)};
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_AgentPayRelateInfo_Get", arrParas);
            finance = Common.Utils.Parse(arrParas[0].Value, 0M);
            canDrawing = Common.Utils.Parse(arrParas[1].Value, 0M);
            frozen = Common.Utils.Parse(arrParas[2].Value, 0M);
            totalpage = Common.Utils.Parse(arrParas[3].Value, 0);
            errorFlag = Common.Utils.Parse(arrParas[4].Value, 1);
            errorMsg = Common.Utils.Parse(arrParas[5].Value, "");
            return dt;
        }

        /// <summary>
        /// Pages the detail lines of one commission record. Unlike GetAgentPayRelateInfo, issue is
        /// an output here: it is filled from index 1 after the call rather than supplied by the
        /// caller.
        /// </summary>
        public static DataTable GetAgentPayDetail(int agentPayID, int memberID, int pageSize, int pageNo, ref decimal finance, ref string issue, ref int totalpage, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] arrParas = {MeltaRoDB.AddOutParam("@finance", SqlDbType.Decimal, 18,2),
										MeltaRoDB.AddOutParam("@issue", SqlDbType.VarChar, 50),
										MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
										MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
										MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
										MeltaRoDB.AddInParam("@agentPayID", SqlDbType.Int, 4, agentPayID),
										MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
										MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
										MeltaRoDB.AddInParam("@pageNo", SqlDbType.Int, 4, pageNo)};
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_AgentPayDetail_Get", arrParas);
            finance = Common.Utils.Parse(arrParas[0].Value, 0M);
            issue = Common.Utils.Parse(arrParas[1].Value, "");
            totalpage = Common.Utils.Parse(arrParas[2].Value, 0);
            errorFlag = Common.Utils.Parse(arrParas[3].Value, 1);
            errorMsg = Common.Utils.Parse(arrParas[4].Value, "");
            return dt;
        }
        #endregion
    }






}
