/*
 * Wraps the order stored procedures for confirming, shipping, refunding, recording payment
 * notifications and deleting, along with paged order queries and two pure lookups that turn
 * payment-type and status codes into Chinese display text. Each database method builds a
 * SqlParameter array through the MeltaRoDB helpers, runs one command, and then copies output
 * parameters into ref arguments by their position in that array. No state is kept between calls.
 * Results are reported through errorFlag and errorMsg outputs rather than return values.
 */
using MeltaRo.DBUtility;
using MeltaRo.Common;
using System;
using System.Data;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 订单DB类
    /// </summary>
    public partial class OrderDB
    {

        /// <summary>
        /// 订单确认
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="opName"></param>
        /// <param name="operatorid"></param>
        /// <param name="supplierID"></param>
        /// <param name="opRule"></param>
        /// <param name="remark"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void OrderConfirm(int orderID,string opname,int operatorid,int supplierID,string opRule,string remark, ref int errorFlag, ref string errorMsg)

        {
            // The two output parameters come first in the array so they can be read back by index
            // 0 and 1 after execution. Inserting a parameter ahead of them would shift those
            // indexes and the method would then read the wrong values.
            SqlParameter[] paras = {
									  MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
									  MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),	
									  MeltaRoDB.AddInParam("@orderID", SqlDbType.Int, 4, orderID),
									  MeltaRoDB.AddInParam("@opName", SqlDbType.VarChar, 20, opname),
									  MeltaRoDB.AddInParam("@operator", SqlDbType.VarChar, 20, operatorid),
                                      MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, supplierID),
                                      MeltaRoDB.AddInParam("@opRule", SqlDbType.VarChar, 50, opRule),
                                      MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 200, remark)
								  };
            // Output values are only populated once the procedure has run, so errorFlag and
            // errorMsg must be read after this call and not before it.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_Confirm", paras);
            // If the procedure leaves @errorFlag unset, its value is DBNull and Convert.ToInt32
            // throws InvalidCastException. Convert.ToString on the next line turns DBNull into an
            // empty string instead.
            errorFlag = System.Convert.ToInt32(paras[0].Value);
            errorMsg = System.Convert.ToString(paras[1].Value);
        }


        /// <summary>
        /// 订单退款
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="opName"></param>
        /// <param name="operatorID"></param>
        /// <param name="opRule"></param>
        /// <param name="ip"></param>
        /// <param name="payerName"></param>
        /// <param name="payBank"></param>
        /// <param name="payBankAccount"></param>
        /// <param name="bank"></param>
        /// <param name="bankAccount"></param>
        /// <param name="payTime"></param>
        /// <param name="payMethod"></param>
        /// <param name="paymentName"></param>
        /// <param name="money"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="status"></param>
        /// <param name="remark"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void OrderRefund(int orderID, string opName,int operatorID, string opRule,
            string ip, string payerName, string payBank, string payBankAccount,
            string bank, string bankAccount, DateTime payTime, 
            int payMethod, string paymentName, decimal money, string outTradeNo, 
            int status, string remark, ref int errorFlag, ref string errorMsg)
        {
            // Uses the same layout as OrderConfirm, with outputs at index 0 and 1. Here the
            // operator ID is sent as Int, and money goes through the Decimal overload with the
            // extra arguments 18 and 2. All refund and payment-detail fields travel in this single
            // call.
            SqlParameter[] paras = {
									  MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
									  MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),	
                                      MeltaRoDB.AddInParam("@orderID", SqlDbType.Int, 4, orderID),
									  MeltaRoDB.AddInParam("@opName", SqlDbType.VarChar, 20, opName),
                                      MeltaRoDB.AddInParam("@operator", SqlDbType.Int, 4, operatorID),
                                      MeltaRoDB.AddInParam("@opRule", SqlDbType.VarChar, 50, opRule),
                                      MeltaRoDB.AddInParam("@ip", SqlDbType.VarChar, 40, ip),
                                      MeltaRoDB.AddInParam("@payerName", SqlDbType.VarChar, 50, payerName),
                                      MeltaRoDB.AddInParam("@payBank", SqlDbType.VarChar, 50, payBank),
                                      MeltaRoDB.AddInParam("@payBankAccount", SqlDbType.VarChar, 50, payBankAccount),
                                      MeltaRoDB.AddInParam("@bank", SqlDbType.VarChar, 50, bank),
                                      MeltaRoDB.AddInParam("@bankAccount", SqlDbType.VarChar, 50, bankAccount),
                                      MeltaRoDB.AddInParam("@payTime", SqlDbType.DateTime, 8, payTime),
                                      MeltaRoDB.AddInParam("@payMethod", SqlDbType.Int, 4, payMethod),
                                      MeltaRoDB.AddInParam("@paymentName", SqlDbType.VarChar, 50, paymentName),
                                      MeltaRoDB.AddInParam("@money", SqlDbType.Decimal, 18, 2, money),
                                      MeltaRoDB.AddInParam("@outTradeNo", SqlDbType.VarChar, 50, outTradeNo),
                                      MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status),
                                      MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 255, remark)
								  };
            // A single XpProc_Order_Refund call receives every field. The outputs are then read by
            // array position, just as in OrderConfirm.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_Refund", paras);
            errorFlag = Convert.ToInt32(paras[0].Value);
            errorMsg = Convert.ToString(paras[1].Value);
        }


        /// <summary>
        /// 发货
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="shippingID"></param>
        /// <param name="expressName"></param>
        /// <param name="transNum"></param>
        /// <param name="queryUrl"></param>
        /// <param name="shippingPrice"></param>
        /// <param name="receiverName"></param>
        /// <param name="receiverEmail"></param>
        /// <param name="receiverPhone"></param>
        /// <param name="receiverPostalcode"></param>
        /// <param name="receiverAddress"></param>
        /// <param name="shippingRemark"></param>
        /// <param name="opName"></param>
        /// <param name="operatorID"></param>
        /// <param name="remark"></param>
        /// <param name="opRule"></param>
        /// <param name="pdtQuantity"></param>
        /// <param name="pdtIDs"></param>
        /// <param name="goodsIDs"></param>
        /// <param name="pdtNames"></param>
        /// <param name="flag"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void OrderSendGoods(int orderID, int shippingID, string expressName,
            string transNum, string queryUrl, decimal shippingPrice,
            string receiverName, string receiverEmail, string receiverPhone,
            string receiverPostalcode, string receiverAddress, string shippingRemark,
            string opName, int operatorID, string remark,
            string opRule, string pdtQuantity, string pdtIDs,
            string goodsIDs, string pdtNames, int flag, ref int errorFlag, ref string errorMsg)
        {
            // Receiver, express and tracking fields are sent as NVarChar, which keeps Unicode text
            // such as Chinese names and addresses intact, while operator fields use VarChar. The
            // product lists (pdtQuantity, pdtIDs, goodsIDs, pdtNames) each arrive as one string of
            // up to 8000 characters, and splitting them is left to the procedure. shippingPrice
            // passes 18 and 0 where the money fields elsewhere in this class pass 18 and 2.
            SqlParameter[] paras = {
									  MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
									  MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),	
									  MeltaRoDB.AddInParam("@orderID", SqlDbType.NVarChar, 50, orderID),
									  MeltaRoDB.AddInParam("@shippingID", SqlDbType.Int, 4, shippingID),
									  MeltaRoDB.AddInParam("@expressName", SqlDbType.NVarChar, 50 , expressName),
									  MeltaRoDB.AddInParam("@transNum", SqlDbType.NVarChar, 50 , transNum),
									  MeltaRoDB.AddInParam("@queryUrl", SqlDbType.VarChar, 400, queryUrl),
									  MeltaRoDB.AddInParam("@shippingPrice", SqlDbType.Decimal, 18, 0, shippingPrice ),
									  MeltaRoDB.AddInParam("@receiverName", SqlDbType.NVarChar, 50 , receiverName),
									  MeltaRoDB.AddInParam("@receiverEmail", SqlDbType.NVarChar, 50 , receiverEmail),
									  MeltaRoDB.AddInParam("@receiverPhone", SqlDbType.NVarChar, 50 , receiverPhone),
									  MeltaRoDB.AddInParam("@receiverPostalcode", SqlDbType.NVarChar, 10 , receiverPostalcode),
									  MeltaRoDB.AddInParam("@receiverAddress", SqlDbType.NVarChar, 255, receiverAddress),
									  MeltaRoDB.AddInParam("@shippingRemark", SqlDbType.NVarChar, 255, shippingRemark),
									  MeltaRoDB.AddInParam("@opName", SqlDbType.VarChar, 20, opName),
									  MeltaRoDB.AddInParam("@operator", SqlDbType.Int, 4, operatorID),
									  MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 255, remark),
									  MeltaRoDB.AddInParam("@opRule", SqlDbType.VarChar, 50, opRule),
									  MeltaRoDB.AddInParam("@pdtQuantity", SqlDbType.VarChar, 8000, pdtQuantity),
									  MeltaRoDB.AddInParam("@pdtIDs", SqlDbType.VarChar, 8000, pdtIDs),
									  MeltaRoDB.AddInParam("@goodsIDs", SqlDbType.VarChar, 8000, goodsIDs),
									  MeltaRoDB.AddInParam("@pdtNames", SqlDbType.VarChar, 8000, pdtNames),
                                      MeltaRoDB.AddInParam("@flag", SqlDbType.VarChar, 255, flag)
								  };
            // One procedure call performs the shipment with every field above. The status of the
            // outcome is only available through the outputs read below.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_SendGoods", paras);
            errorFlag = System.Convert.ToInt32(paras[0].Value);
            errorMsg = System.Convert.ToString(paras[1].Value);
        }


        /// <summary>
        /// 订单确认收货
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="payerName"></param>
        /// <param name="payBank"></param>
        /// <param name="payBankAccount"></param>
        /// <param name="bank"></param>
        /// <param name="bankAccount"></param>
        /// <param name="workPeople"></param>
        /// <param name="payTime"></param>
        /// <param name="payMethod"></param>
        /// <param name="paymentName"></param>
        /// <param name="money"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="status"></param>
        /// <param name="remark"></param>
        /// <param name="opRule"></param>
        /// <param name="errorFlag"></param>
        public static void OrderReceive(string orderNo,string payerName, string payBank, string payBankAccount,
            string bank, string bankAccount,string workPeople, DateTime payTime, int payMethod, string paymentName,
            decimal money, string outTradeNo, int status, string remark,string opRule, ref int errorFlag)

        {
            // Caller argument names differ from the procedure's: payerName goes to @buyName,
            // payBankAccount to @payAccount, bank to @sellerBank and bankAccount to
            // @sellerAccount. The order is identified by its orderNo string, not by the integer
            // order ID used by the other methods. Only one output parameter exists, at index 0.
            SqlParameter[] paras = {
									  MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
                                      MeltaRoDB.AddInParam("@orderNo", SqlDbType.VarChar, 50, orderNo),
                                      MeltaRoDB.AddInParam("@buyName", SqlDbType.VarChar, 50, payerName),
                                      MeltaRoDB.AddInParam("@payBank", SqlDbType.VarChar, 50, payBank),
                                      MeltaRoDB.AddInParam("@payAccount", SqlDbType.VarChar, 50, payBankAccount),
                                      MeltaRoDB.AddInParam("@sellerBank", SqlDbType.VarChar, 50, bank),
                                      MeltaRoDB.AddInParam("@sellerAccount", SqlDbType.VarChar, 50, bankAccount),
                                      MeltaRoDB.AddInParam("@workPeople", SqlDbType.VarChar, 20, workPeople),
                                      MeltaRoDB.AddInParam("@payTime", SqlDbType.DateTime, 8, payTime),
                                      MeltaRoDB.AddInParam("@payMethod", SqlDbType.Int, 4, payMethod),
                                      MeltaRoDB.AddInParam("@paymentName", SqlDbType.VarChar, 50, paymentName),
                                      MeltaRoDB.AddInParam("@money", SqlDbType.Decimal, 18, 2, money),
                                      MeltaRoDB.AddInParam("@outTradeNo", SqlDbType.VarChar, 50, outTradeNo),
                                      MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status),
                                      MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 255, remark),
                                      MeltaRoDB.AddInParam("@opRule", SqlDbType.VarChar, 50, opRule)
								  };
            // Runs XpProc_OrderPayNotify_Add, so the receipt is recorded as a payment notification
            // entry for the order number.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderPayNotify_Add", paras);
            // No message output is declared here, so callers only get the flag.
            errorFlag = Convert.ToInt32(paras[0].Value);
        }

        /// <summary>
        /// 获取订单的状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetOrderStatus(string payType, string status)
        {
            // Starts empty, so any payType and status pair with no matching case returns "" rather
            // than null.
            string statusText = "";

            // payType chooses which status vocabulary applies, and status is then looked up within
            // it. Both are compared as exact strings, so "01" or " 1" match nothing. For example,
            // payType "1" with status "1" gives 部分付款, payType "5" with status "1" gives 未确认, and
            // payType "9" with status "8" gives 已退单.
            switch (payType)
            {
                // payType codes 1 to 4 share this identical table. A change to one branch must be
                // repeated in the other three to keep them consistent.
                case "1":  //0:未付款;1:部分付款;2:已付款;3:已确认;4:正在配货;5:部分发货;6:已发货;7:已签收;8:等待退款;9:已退款;10:交易取消;11:交易失败;12:交易完成

                    switch (status)
                    {
                        case "0":
                            statusText = "未付款";
                            break;
                        case "1":
                            statusText = "部分付款";
                            break;
                        case "2":
                            statusText = "已付款";
                            break;
                        case "3":
                            statusText = "已确认";
                            break;
                        case "4":
                            statusText = "正在配货";
                            break;
                        case "5":
                            statusText = "部分发货";
                            break;
                        case "6":
                            statusText = "已发货";
                            break;
                        case "7":
                            statusText = "已签收";
                            break;
                        case "8":
                            statusText = "等待退款";
                            break;
                        case "9":
                            statusText = "已退款";
                            break;
                        case "10":
                            statusText = "交易取消";
                            break;
                        case "11":
                            statusText = "交易失败";
                            break;
                        case "12":
                            statusText = "交易完成";
                            break;
                    }
                    break;
                // Same table as the payType "1" branch.
                case "2":  // 0:未付款;1:部分付款;2:已付款;3:已确认;4:正在配货;5:部分发货;6:已发货;7:已签收;8:等待退款;9:已退款;10:交易取消;11:交易失败;12:交易完成

                    switch (status)
                    {
                        case "0":
                            statusText = "未付款";
                            break;
                        case "1":
                            statusText = "部分付款";
                            break;
                        case "2":
                            statusText = "已付款";
                            break;
                        case "3":
                            statusText = "已确认";
                            break;
                        case "4":
                            statusText = "正在配货";
                            break;
                        case "5":
                            statusText = "部分发货";
                            break;
                        case "6":
                            statusText = "已发货";
                            break;
                        case "7":
                            statusText = "已签收";
                            break;
                        case "8":
                            statusText = "等待退款";
                            break;
                        case "9":
                            statusText = "已退款";
                            break;
                        case "10":
                            statusText = "交易取消";
                            break;
                        case "11":
                            statusText = "交易失败";
                            break;
                        case "12":
                            statusText = "交易完成";
                            break;
                    }
                    break;
                // Same table as the payType "1" branch.
                case "3": // 0:未付款;1:部分付款;2:已付款;3:已确认;4:正在配货;5:部分发货;6:已发货;7:已签收;8:等待退款;9:已退款;10:交易取消;11:交易失败;12:交易完成

                    switch (status)
                    {
                        case "0":
                            statusText = "未付款";
                            break;
                        case "1":
                            statusText = "部分付款";
                            break;
                        case "2":
                            statusText = "已付款";
                            break;
                        case "3":
                            statusText = "已确认";
                            break;
                        case "4":
                            statusText = "正在配货";
                            break;
                        case "5":
                            statusText = "部分发货";
                            break;
                        case "6":
                            statusText = "已发货";
                            break;
                        case "7":
                            statusText = "已签收";
                            break;
                        case "8":
                            statusText = "等待退款";
                            break;
                        case "9":
                            statusText = "已退款";
                            break;
                        case "10":
                            statusText = "交易取消";
                            break;
                        case "11":
                            statusText = "交易失败";
                            break;
                        case "12":
                            statusText = "交易完成";
                            break;
                    }
                    break;
                // Same table as the payType "1" branch.
                case "4": // 0:未付款;1:部分付款;2:已付款;3:已确认;4:正在配货;5:部分发货;6:已发货;7:已签收;8:等待退款;9:已退款;10:交易取消;11:交易失败;12:交易完成

                    switch (status)
                    {
                        case "0":
                            statusText = "未付款";
                            break;
                        case "1":
                            statusText = "部分付款";
                            break;
                        case "2":
                            statusText = "已付款";
                            break;
                        case "3":
                            statusText = "已确认";
                            break;
                        case "4":
                            statusText = "正在配货";
                            break;
                        case "5":
                            statusText = "部分发货";
                            break;
                        case "6":
                            statusText = "已发货";
                            break;
                        case "7":
                            statusText = "已签收";
                            break;
                        case "8":
                            statusText = "等待退款";
                            break;
                        case "9":
                            statusText = "已退款";
                            break;
                        case "10":
                            statusText = "交易取消";
                            break;
                        case "11":
                            statusText = "交易失败";
                            break;
                        case "12":
                            statusText = "交易完成";
                            break;
                    }
                    break;
                // payType "5", which GetPayType labels 货到付款, folds statuses 0, 1 and 2 into 未确认
                // instead of separate payment stages. Statuses 3 to 12 match the table used for
                // payTypes 1 to 4.
                case "5":

                    switch (status)
                    {
                        case "0":
                        case "1":
                        case "2":
                            statusText = "未确认";
                            break;
                        case "3":
                            statusText = "已确认";
                            break;
                        case "4":
                            statusText = "正在配货";
                            break;
                        case "5":
                            statusText = "部分发货";
                            break;
                        case "6":
                            statusText = "已发货";
                            break;
                        case "7":
                            statusText = "已签收";
                            break;
                        case "8":
                            statusText = "等待退款";
                            break;
                        case "9":
                            statusText = "已退款";
                            break;
                        case "10":
                            statusText = "交易取消";
                            break;
                        case "11":
                            statusText = "交易失败";
                            break;
                        case "12":
                            statusText = "交易完成";
                            break;
                    }
                    break;
                // Identical to the payType "5" branch, so payType "6" (门店自提 in GetPayType) also
                // folds 0 to 2 into 未确认.
                case "6": // 0:待确认 1., 2, 3:已确认 4:正在配货;5:部分发货;6:已发货;7:已签收;8:等待退款;9:已退款;10:交易取消;11:交易失败;12:交易完成

                    switch (status)
                    {
                        case "0":
                        case "1":
                        case "2":
                            statusText = "未确认";
                            break;
                        case "3":
                            statusText = "已确认";
                            break;
                        case "4":
                            statusText = "正在配货";
                            break;
                        case "5":
                            statusText = "部分发货";
                            break;
                        case "6":
                            statusText = "已发货";
                            break;
                        case "7":
                            statusText = "已签收";
                            break;
                        case "8":
                            statusText = "等待退款";
                            break;
                        case "9":
                            statusText = "已退款";
                            break;
                        case "10":
                            statusText = "交易取消";
                            break;
                        case "11":
                            statusText = "交易失败";
                            break;
                        case "12":
                            statusText = "交易完成";
                            break;
                    }
                    break;
                // Reached for any payType outside "1" to "6", including null and the empty string.
                // This table uses different wording: 2 is 未确认, 8 is 已退单, 10 is 已作废 and 12 is 已归档.
                // Status "11" has no case here, so it returns "".
                default:

                    switch (status)
                    {
                        case "0":
                            statusText = "未付款";
                            break;
                        case "1":
                            statusText = "部分付款";
                            break;
                        case "2":
                            statusText = "未确认";
                            break;
                        case "3":
                            statusText = "已确认";
                            break;
                        case "4":
                            statusText = "正在配货";
                            break;
                        case "5":
                            statusText = "部分发货";
                            break;
                        case "6":
                            statusText = "已发货";
                            break;
                        case "7":
                            statusText = "已签收";
                            break;
                        case "8":
                            statusText = "已退单";
                            break;
                        case "9":
                            statusText = "已退款";
                            break;
                        case "10":
                            statusText = "已作废";
                            break;
                        case "12":
                            statusText = "已归档";
                            break;
                        // Unmatched statuses leave statusText as the initial empty string.
                        default:
                            break;
                    }
                    break;
            }



            // This method only formats text and never touches the database, so it can be called
            // per row while rendering lists.
            return statusText;
        }

        /// <summary>
        /// 获取订单类型
        /// </summary>
        /// <param name="paytype"></param>
        /// <returns></returns>
        public static string GetPayType(string paytype)
        {
            // Unknown or null codes fall through the switch and return "".
            string payTypeText = "";

            // These six codes are the same payType values that GetOrderStatus branches on. They
            // are compared as exact strings.
            switch (paytype)
            {
                case "1":
                    payTypeText = "在线支付";
                    break;
                case "2":
                    payTypeText = "银行卡转账";
                    break;
                case "3":
                    payTypeText = "邮局汇款";
                    break;
                case "4":
                    payTypeText = "公司转账";
                    break;
                case "5":
                    payTypeText = "货到付款";
                    break;
                case "6":
                    payTypeText = "门店自提";
                    break;
            }

            return payTypeText;
        }

        /// <summary>
        /// 分页获取订单列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageRows"></param>
        /// <param name="paras"></param>
        /// <param name="supplierID"></param>
        /// <param name="orders"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageQuantity"></param>
        /// <param name="pageTotalPrice"></param>
        /// <returns></returns>
        public static DataTable GetOrderList(int pageIndex, int pageRows, string paras,int supplierID,ref int orders, ref int pageSize, ref int pageQuantity, ref decimal pageTotalPrice)
        {
            // Builds the WHERE text that the procedure receives in @total. The supplier filter is
            // always present, so results are limited to one supplier. For example, supplierID 5
            // with paras "orders.Status=2" yields "  orders.SupplierID = 5 and orders.Status=2".
            string _total = "";
            _total = _total + "  orders.SupplierID = " + supplierID;
            // Only an empty string skips the conjunction. Any other paras is appended as is, so it
            // must already be a valid condition that can follow "and" against the orders table.
            if (paras != "")
                _total = _total + " and " + paras;


            // The four outputs occupy indexes 0 to 3 and are read back below in that order. @total
            // is limited to 4000 NVarChar characters, which caps how long the combined filter can
            // be.
            SqlParameter[] paras2 = {
									  MeltaRoDB.AddOutParam("@rows", SqlDbType.Int, 4),	
									  MeltaRoDB.AddOutParam("@pageSize", SqlDbType.Int, 4),
									  MeltaRoDB.AddOutParam("@pageQuantity", SqlDbType.Int, 4),
									  MeltaRoDB.AddOutParam("@pageTotalPrice", SqlDbType.Decimal, 18, 2),
									  MeltaRoDB.AddInParam("@pagerows", SqlDbType.Int, 4, pageRows),
									  MeltaRoDB.AddInParam("@pageindex", SqlDbType.Int, 4, pageIndex),
									  MeltaRoDB.AddInParam("@total", SqlDbType.NVarChar, 4000, _total)
								  };
            // The procedure returns the requested page as the table, while counts and the page
            // total come back through outputs.
            DataTable list = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_OrderList_Get", paras2);
            // The @rows output is copied into the orders ref argument.
            orders = Convert.ToInt32(paras2[0].Value);
            pageSize = Convert.ToInt32(paras2[1].Value);
            // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so the procedure is expected
            // to set all four outputs.
            pageQuantity = Convert.ToInt32(paras2[2].Value);
            // Read as a decimal so the price total keeps its fractional part.
            pageTotalPrice = Convert.ToDecimal(paras2[3].Value);
            return list;
        }



        /// <summary>
        /// 获取付款成功页面初始化数据
        /// </summary>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public static DataSet GetOrderPaymentInfo(int orderid)
        {
            // The only input is the order ID, and no output parameters are read.
            SqlParameter[] paras = {
									  MeltaRoDB.AddInParam("@orderid", SqlDbType.Int, 4, orderid)
								  };
            // Returns the whole DataSet so that every result set the procedure produces reaches
            // the caller.
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_CheckoutSucc_Init", paras);
        }

        /// <summary>
        /// 获取会员订单列表
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="status">状态</param>
        /// <param name="key">关键字</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageNo">页码</param>
        /// <param name="errorFlag">0:成功;1失败</param>
        /// <param name="errorMsg">失败原因</param>
        /// <returns></returns>
        public static DataTable GetMyOrders(int memberID, int status,string key ,int pageSize, int pageNo, ref int totalpage, ref int errorFlag, ref string errorMsg)
        {
            // Outputs sit at indexes 0 to 2, ahead of the inputs, and are read by position after
            // execution. key is limited to 100 VarChar characters.
            SqlParameter[] paras = {
									 MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
									 MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
									 MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),	
									 MeltaRoDB.AddInParam("@memberID", SqlDbType.Int, 4, memberID),
									 MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status),
                                     MeltaRoDB.AddInParam("@key", SqlDbType.VarChar, 100, key),
									 MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
									 MeltaRoDB.AddInParam("@pageNo", SqlDbType.Int, 4, pageNo)
									 };

            // The rows for the requested page are returned as the table. Paging and error details
            // come back through the outputs.
            DataTable dt= MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_MyOrders_Get", paras);

            // Unlike the other methods, which use Convert, these reads go through Utils.Parse with
            // a second argument of 0, 1 or "".
            totalpage = Utils.Parse<int>(paras[0].Value,0);
            // The second argument here is 1, which the parameter docs describe as the failure
            // value.
            errorFlag = Utils.Parse<int>(paras[1].Value,1);
            errorMsg = Utils.Parse<string>(paras[2].Value,"");

            return dt;
        }

        /// <summary>
        /// 获取近几天的销量
        /// </summary>
        /// <param name="productID">产品ID</param>
        /// <param name="dateDiff">天数</param>
        /// <returns></returns>
        public static int GetDaySellCount(int productID,int dateDiff)
        {
            // Values reach the SQL text only as parameters, so productID and dateDiff never alter
            // the statement itself.
            SqlParameter[] parms = {
                                    MeltaRoDB.AddInParam("@productID",SqlDbType.Int,4,productID),
                                    MeltaRoDB.AddInParam("@dateDiff",SqlDbType.Int,4,dateDiff)
                                };
            // The match is an equality, not a range. dateDiff 0 counts today's rows and 1 counts
            // only yesterday's. count(quantity) counts rows whose quantity is not null; it does
            // not add the quantities together.
            string sql = "select count(quantity)as quantity from orderproduct where productid=@productID and datediff(day,OrderTime,getdate())=@dateDiff";

            int sellCount = 0;
            // Any exception, whether from the query, ToString or int.Parse, is swallowed and
            // leaves sellCount at 0.
            try
            {
                // ExecuteScalar is given the connection string explicitly, and its result is
                // converted through its string form before parsing.
                sellCount = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, parms).ToString());
            }
            catch { };

            // A result of 0 can mean either no matching rows or a failed query.
            return sellCount;
        }


        /// <summary>
        /// 删除订单
        /// </summary>
        /// <param name="orderIDs">订单ID,多个用逗号分隔</param>
        /// <param name="adminID">管理员ID</param>
        /// <param name="adminName">管理员账号</param>
        /// <param name="realName">真实姓名</param>
        /// <param name="opRule">操作规则编号</param>
        /// <param name="opDesc">操作描述</param>
        /// <param name="remark">操作备</param>
        /// <param name="ip">IP地址</param>
        /// <param name="errorFlag">错误标志 0:成功,1:失败</param>
        /// <param name="errorMsg">错误描述</param>
        public static void OrderDelete(string orderIDs, int adminID, string adminName, string realName, string opRule, string opDesc, string remark, string ip, ref int errorFlag, ref string errorMsg)
        {
            // orderIDs carries several IDs in one comma-separated VarChar of up to 8000
            // characters, so a batch is deleted in one call. Admin name, real name, operation
            // rule, description, remark and IP are passed alongside it. The outputs are again at
            // index 0 and 1.
            SqlParameter[] paras = {
									   MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
									   MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),	
									   MeltaRoDB.AddInParam("@orderIDs", SqlDbType.VarChar, 8000,orderIDs),
									   MeltaRoDB.AddInParam("@adminID", SqlDbType.Int, 4, adminID),
									   MeltaRoDB.AddInParam("@adminName", SqlDbType.VarChar, 50, adminName),
									   MeltaRoDB.AddInParam("@realName", SqlDbType.VarChar, 20, realName),
                                       MeltaRoDB.AddInParam("@opRule", SqlDbType.VarChar, 50, opRule),
									   MeltaRoDB.AddInParam("@opDesc", SqlDbType.VarChar, 200, opDesc),
									   MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar, 200, remark),
									   MeltaRoDB.AddInParam("@ip", SqlDbType.VarChar, 40, ip)
								   };

            // A single XpProc_Order_Delete call handles every ID in the list.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_Delete", paras);
            // Per the parameter docs, 0 means success and 1 means failure. The message explains a
            // failure.
            errorFlag = Convert.ToInt32(paras[0].Value);
            errorMsg = Convert.ToString(paras[1].Value);

        }
    }
}
