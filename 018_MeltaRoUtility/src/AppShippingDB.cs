/*
 * Submits a logistics application through one stored procedure and maps a result table back into
 * an AppShippingDetail. AddAppShipping turns the detail object and the applicant's data into an
 * ordered parameter array, runs XpProc_AppShipping_Add, then hands the procedure's output back to
 * the caller through the two ref arguments. GetAppShippingDetail does not depend on it and reads
 * only the first row of whatever DataTable it is given.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility {
    /// <summary>
    /// 申请物流
    /// </summary>
    public class AppShippingDB {

        /// <summary>
        /// 申请物流, 管理员和会员或商户
        /// </summary>
        public static void AddAppShipping(AppShippingDetail appShippingDetail, string remark, int memberID,
                      string memberName, bool isCustomer, int type, ref int errorFlag, ref string errorMsg) {
            // The two output parameters sit at indexes 0 and 1 because their values are read back
            // by position after the call. Inserting a parameter ahead of them would make errorFlag
            // and errorMsg pick up the wrong values. Every other entry copies one field of
            // appShippingDetail or one method argument.
            SqlParameter[] parms = {
                    MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                    MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),          
                    MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 200, remark),
                    MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
                    MeltaRoDB.AddInParam("@applicant", SqlDbType.VarChar, 50, memberName),
                    MeltaRoDB.AddInParam("@aid", SqlDbType.Int, 4, appShippingDetail.AID),
                    MeltaRoDB.AddInParam("@ano", SqlDbType.VarChar, 20, appShippingDetail.ANo),
                    MeltaRoDB.AddInParam("@shippName", SqlDbType.VarChar, 50, appShippingDetail.ShippName),
                    MeltaRoDB.AddInParam("@shippno", SqlDbType.VarChar, 50, appShippingDetail.ShippNo),
                    MeltaRoDB.AddInParam("@shipType", SqlDbType.VarChar, 50, appShippingDetail.ShipType),
                    MeltaRoDB.AddInParam("@shippPrice", SqlDbType.Decimal, 18,2,appShippingDetail.ShippPrice),
                    MeltaRoDB.AddInParam("@senderName", SqlDbType.VarChar, 50, appShippingDetail.SenderName),
                    MeltaRoDB.AddInParam("@senderPhone", SqlDbType.VarChar, 50, appShippingDetail.SenderPhone),
                    MeltaRoDB.AddInParam("@senderPostalcode", SqlDbType.VarChar, 20, appShippingDetail.SenderPostalcode),
                    MeltaRoDB.AddInParam("@senderAddress", SqlDbType.VarChar, 255, appShippingDetail.SenderAddress),
                    MeltaRoDB.AddInParam("@receiverName", SqlDbType.VarChar, 50, appShippingDetail.ReceiverName),
                    MeltaRoDB.AddInParam("@receiverPhone", SqlDbType.VarChar, 50, appShippingDetail.ReceiverPhone),
                    MeltaRoDB.AddInParam("@receiverPostalcode", SqlDbType.VarChar, 20, appShippingDetail.ReceiverPostalcode),
                    MeltaRoDB.AddInParam("@receiverAddress", SqlDbType.VarChar, 255, appShippingDetail.ReceiverAddress),
                    MeltaRoDB.AddInParam("@iscustomer", SqlDbType.Bit, 1, isCustomer),
                    MeltaRoDB.AddInParam("@type", SqlDbType.Int, 4, type)
                 };

            // The procedure fills the output parameters during this call, so they can only be read
            // afterwards. An exception here propagates and leaves errorFlag and errorMsg
            // untouched.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_AppShipping_Add", parms);

            // The fallback is 1 rather than 0, so a flag the procedure left unset is never
            // reported as 0; errorMsg likewise falls back to an empty string.
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }

        //读取出申请物流详情
        public static AppShippingDetail GetAppShippingDetail(DataTable dt) {
            // The object is created before the row check, so an empty table still yields a
            // non-null object whose properties keep the class's own defaults rather than the Parse
            // fallbacks below.
            AppShippingDetail appShippingDetail = new AppShippingDetail();

            // Only row 0 is read; any further rows are ignored.
            if (dt.Rows.Count > 0) {
                // Each column goes through Utils.Parse with its second argument as fallback: -1
                // for AID, an empty string for text, 0 for the price and null for AddTime.
                appShippingDetail.AID =  Utils.Parse<int>(dt.Rows[0]["AID"],-1);
                appShippingDetail.ANo = Utils.Parse<string>(dt.Rows[0]["ANo"],"");
                appShippingDetail.ShippName =  Utils.Parse<string>(dt.Rows[0]["ShippName"],"");
                appShippingDetail.ShippNo = Utils.Parse<string>(dt.Rows[0]["ShippNo"],"");
                appShippingDetail.ShipType =  Utils.Parse<string>(dt.Rows[0]["ShipType"],"");
                appShippingDetail.ShippPrice = Utils.Parse<decimal>(dt.Rows[0]["ShippPrice"], 0);
                appShippingDetail.SenderName =  Utils.Parse<string>(dt.Rows[0]["SenderName"],"");
                appShippingDetail.SenderPhone =Utils.Parse<string>(dt.Rows[0]["SenderPhone"],"");
                appShippingDetail.SenderPostalcode = Utils.Parse<string>(dt.Rows[0]["SenderPostalcode"],"");
                appShippingDetail.SenderAddress = Utils.Parse<string>(dt.Rows[0]["SenderAddress"],"");
                appShippingDetail.ReceiverName = Utils.Parse<string>(dt.Rows[0]["ReceiverName"],"");
                appShippingDetail.ReceiverPhone =  Utils.Parse<string>(dt.Rows[0]["ReceiverPhone"],"");
                appShippingDetail.ReceiverPostalcode =  Utils.Parse<string>(dt.Rows[0]["ReceiverPostalcode"],"");
                appShippingDetail.ReceiverAddress =  Utils.Parse<string>(dt.Rows[0]["ReceiverAddress"],"");
                // The nullable target lets a missing time be represented as null.
                appShippingDetail.AddTime = Utils.Parse<DateTime?>(dt.Rows[0]["AddTime"],null);
            }
            return appShippingDetail;
        }
    }
}
