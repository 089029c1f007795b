/*
 * Wraps the order stored procedures and queries behind static methods. These cover placing an
 * order, logging payment and refund notifications, reading the payment gateway row for an order,
 * the operation log and related details, and moving an order through confirm-received, cancel and
 * complete. Each procedure call follows the same sequence: build a SqlParameter array with the
 * output parameters first, run it through MeltaRoDB, then copy each output back into a ref
 * argument by its array index. The caller reads errorFlag and errorMsg to learn whether the
 * procedure succeeded. Tips is pure string work: it turns a pay type and an order status into an
 * HTML progress line for the order page.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{

    /// <summary>
    /// 订单
    /// </summary>
    public partial class OrderDB
    {
        /// <summary>
        /// 添加订单
        /// </summary>
        /// <param name="cartID"></param>
        /// <param name="memberID"></param>
        /// <param name="shipTime"></param>
        /// <param name="receiverName"></param>
        /// <param name="receiverMobile"></param>
        /// <param name="receiverPhone"></param>
        /// <param name="receiverEmail"></param>
        /// <param name="receiverAddress"></param>
        /// <param name="receiverPostalcode"></param>
        /// <param name="topAreaID"></param>
        /// <param name="subAreaID"></param>
        /// <param name="thirdAreaID"></param>
        /// <param name="isSaveAddr"></param>
        /// <param name="shipAddrID">配送地址ID,当使用已保存的地址下单时，shipaddressid >0</param>
        /// <param name="remark"></param>
        /// <param name="payType">支付方式</param>
        /// <param name="shippingType">配送方式</param>
        /// <param name="useAdvPay">是否使用预存款</param>
        /// <param name="needInvoice"></param>
        /// <param name="invoiceType"></param>
        /// <param name="invoiceHead"></param>
        /// <param name="isDetails"></param>
        /// <param name="invoiceContent"></param>
        /// <param name="taxRate"></param>
        /// <param name="orderType"></param>
        /// <param name="addMethod">下单方式，0-网站下单，1-为部分Api</param>
        /// <param name="ztdID"></param>
        /// <param name="ztdNo"></param>
        /// <param name="opAdminID"></param>
        /// <param name="code"></param>
        /// <param name="addIP"></param>
        /// <param name="sid"></param>
        /// <param name="memberName"></param>
        /// <param name="password"></param>
        /// <param name="ztdAdminName"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        /// <param name="orderID"></param>
        /// <param name="orderNo"></param>
        /// <param name="usedScore"></param>
        /// <param name="scoreMoney"></param>
        /// <param name="advancePayment"></param>
        /// <param name="pdtPrice">商品总价</param>
        /// <param name="totalPrice">订单总价，＝商品总价＋运费＋保价－商品活动优惠－订单活动优惠</param>
        public static void AddOrder(string cartID, int memberID, string shipTime, string receiverName, string receiverMobile, string receiverPhone,
            string receiverEmail, string receiverAddress, string receiverPostalcode, int topAreaID, int subAreaID, int thirdAreaID, int isSaveAddr,
            int shipAddrID, string remark, int payType, int shippingType, int useAdvPay, int needInvoice, int invoiceType, string invoiceHead,
            byte isDetails, string invoiceContent, decimal taxRate, int orderType, int addMethod, int ztdID, string ztdNo, int opAdminID,
            string code, string addIP, int sid, string memberName, string password, string ztdAdminName,
            ref int errorFlag, ref string errorMsg, ref int orderID, ref string orderNo, ref decimal usedScore, ref decimal scoreMoney,
            ref decimal advancePayment, ref decimal pdtPrice, ref decimal totalPrice)
        {
            // The nine output parameters occupy indexes 0 to 8, and the reads after the call
            // depend on those exact positions. The input parameters follow and are bound by name,
            // so their order does not matter. Several names differ from the ref arguments they
            // fill: @scoreSubMoney feeds scoreMoney, @usedAdvPayment feeds advancePayment and
            // @pmtPdtPrice feeds pdtPrice. Among the inputs, @shippingID takes shippingType,
            // @ztdAdminID takes opAdminID and @supplierid takes sid.
            SqlParameter[] parms = {
                                      MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int,4),
                                      MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
                                      MeltaRoDB.AddOutParam("@orderID",SqlDbType.Int,4),
                                      MeltaRoDB.AddOutParam("@orderNo",SqlDbType.VarChar,30),
                                      MeltaRoDB.AddOutParam("@usedScore",SqlDbType.Decimal,18),
                                      MeltaRoDB.AddOutParam("@scoreSubMoney",SqlDbType.Decimal,18,2),
                                      MeltaRoDB.AddOutParam("@usedAdvPayment",SqlDbType.Decimal,18,2),
                                      MeltaRoDB.AddOutParam("@pmtPdtPrice",SqlDbType.Decimal,18,2),
                                      MeltaRoDB.AddOutParam("@totalPrice",SqlDbType.Decimal,18,2),

                                      MeltaRoDB.AddInParam("@cartID",SqlDbType.NVarChar,36,cartID),
                                      MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
                                      MeltaRoDB.AddInParam("@rName",SqlDbType.NVarChar,20,receiverName),
                                      MeltaRoDB.AddInParam("@rEmail",SqlDbType.NVarChar,20,receiverEmail),
                                      MeltaRoDB.AddInParam("@rMobile",SqlDbType.NVarChar,20,receiverMobile),
                                      MeltaRoDB.AddInParam("@rPhone",SqlDbType.NVarChar,20,receiverPhone),
                                      MeltaRoDB.AddInParam("@rPostalcode",SqlDbType.NVarChar,20,receiverPostalcode),
                                      MeltaRoDB.AddInParam("@rAddress",SqlDbType.NVarChar,100,receiverAddress),
                                      MeltaRoDB.AddInParam("@topAreaID",SqlDbType.Int,4,topAreaID),
                                      MeltaRoDB.AddInParam("@subAreaID",SqlDbType.Int,4,subAreaID),
                                      MeltaRoDB.AddInParam("@thirdAreaID",SqlDbType.Int,4,thirdAreaID),
                                      MeltaRoDB.AddInParam("@isSaveAddress",SqlDbType.Int,4,isSaveAddr),
                                      MeltaRoDB.AddInParam("@shipAddressID",SqlDbType.Int,4,shipAddrID),
                                      MeltaRoDB.AddInParam("@payType",SqlDbType.Int,4,payType),
                                      MeltaRoDB.AddInParam("@shippingID",SqlDbType.Int,4,shippingType),
                                      MeltaRoDB.AddInParam("@shippingTime",SqlDbType.VarChar,50,shipTime),
                                      MeltaRoDB.AddInParam("@code",SqlDbType.NVarChar,20,code),
                                      MeltaRoDB.AddInParam("@useadvpay",SqlDbType.Int,4,useAdvPay),
                                      MeltaRoDB.AddInParam("@needInvoice",SqlDbType.Int,4,needInvoice),
                                      MeltaRoDB.AddInParam("@invoiceType",SqlDbType.Int,4,invoiceType),
                                      MeltaRoDB.AddInParam("@invoiceHead",SqlDbType.NVarChar,50,invoiceHead),
                                      MeltaRoDB.AddInParam("@isDetails",SqlDbType.TinyInt,4,isDetails),
                                      MeltaRoDB.AddInParam("@invoiceContent",SqlDbType.NVarChar,300,invoiceContent),
                                      MeltaRoDB.AddInParam("@taxRate",SqlDbType.Decimal,18,2,taxRate),
                                      MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,300,remark),
                                      MeltaRoDB.AddInParam("@orderType",SqlDbType.Int,4,orderType),
                                      MeltaRoDB.AddInParam("@addMethod",SqlDbType.Int,4,addMethod),
                                      MeltaRoDB.AddInParam("@ztdID",SqlDbType.Int,4,ztdID),
                                      MeltaRoDB.AddInParam("@ztdNo",SqlDbType.VarChar,20,ztdNo),
                                      MeltaRoDB.AddInParam("@ztdAdminID",SqlDbType.Int,4,opAdminID),
                                      MeltaRoDB.AddInParam("@addIP",SqlDbType.VarChar,50,addIP),
                                      MeltaRoDB.AddInParam("@supplierid",SqlDbType.Int,4,sid),
                                      MeltaRoDB.AddInParam("@memberName",SqlDbType.NVarChar,100,memberName),//邮箱用户名或者手机号
                                      MeltaRoDB.AddInParam("@password",SqlDbType.VarChar,50,password),
                                      MeltaRoDB.AddInParam("@ztdAdminName",SqlDbType.VarChar,100,ztdAdminName)
                                  };
            // XpProc_Order_Make creates the order from the cart and fills the output parameters.
            // Only after this call returns do parms[0..8].Value hold the procedure's results.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_Make", parms);
            // Each read passes a fallback (0 or "") as the second argument to Utils.Parse.
            // Inserting or reordering an output entry in the array above shifts every one of these
            // indexes, so both places must change together.
            errorFlag = Utils.Parse<int>(parms[0].Value, 0);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
            orderID = Utils.Parse<int>(parms[2].Value, 0);
            orderNo = Utils.Parse<string>(parms[3].Value, "");
            // The score, score discount, advance payment and both prices are all computed by the
            // procedure. This method only copies them out; it does no arithmetic of its own.
            usedScore = Utils.Parse<decimal>(parms[4].Value, 0);
            scoreMoney = Utils.Parse<decimal>(parms[5].Value, 0);
            advancePayment = Utils.Parse<decimal>(parms[6].Value, 0);
            pdtPrice = Utils.Parse<decimal>(parms[7].Value, 0);
            // totalPrice is the amount the procedure settled on for the whole order. The caller
            // receives it alongside pdtPrice so the two can be shown or compared without a second
            // query.
            totalPrice = Utils.Parse<decimal>(parms[8].Value, 0);

        }

        /// <summary>
        /// 获取订单支付详情
        /// </summary>
        /// <param name="orderno"></param>
        public static DataTable GetOrderPaymentType(string orderno)
        {
            // The order number is sent as NVarChar with a size of 20. This is the only input, and
            // the query text below refers to it as @orderno.
            SqlParameter[] parms = { 
                                MeltaRoDB.AddInParam("@orderno", SqlDbType.NVarChar, 20, orderno)
                            };
            // Joins Payment to Orders on o.PaymentType = p.PaymentID. The result pairs the order's
            // amounts and receiver contact with the UserID and PrivateKey columns of the payment
            // method the order uses. An order number that matches nothing gives an empty table,
            // not an error. The (nolock) hints read without taking shared locks, so rows still
            // being written by another transaction can be returned.
            string sqlStr = "select UserID,PrivateKey,OrderID,OrderNo,TotalPrice,NeedPayMoney,ReceiverName,ReceiverMobile,ReceiverPhone from Payment p(nolock),Orders o(nolock) where o.PaymentType = p.PaymentID and o.OrderNo=@orderno";
            // Returns the DataTable as the query produced it. Callers must check the row count
            // themselves, because no row-count check is made here.
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sqlStr, parms);

        }


        /// <summary>
        /// 订单付款通知,加入通知日志
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="money"></param>
        /// <param name="payMethod"></param>
        /// <param name="paymentName"></param>
        /// <param name="buyName"></param>
        /// <param name="payBank"></param>
        /// <param name="payAccount"></param>
        /// <param name="sellerBank"></param>
        /// <param name="sellerAccount"></param>
        /// <param name="workPeople"></param>
        /// <param name="payTime"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="remark"></param>
        /// <param name="status"></param>
        /// <param name="opRule"></param>
        /// <param name="errorFlag"></param>
        public static void OrderPayNotify(string orderNo, decimal money, int payMethod, string paymentName, string buyName, string payBank, string payAccount,
        string sellerBank, string sellerAccount, string workPeople, DateTime payTime, string outTradeNo, string remark, int status, string opRule, ref int errorFlag)
        {
            // @errorFlag is the only output and sits at index 0, which the read after the call
            // depends on. The remaining fifteen inputs describe the payment: amount with two
            // decimal places, method, payer and seller bank details, time, external trade number,
            // status and operation rule.
            SqlParameter[] parms = { 
                                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int ,4),
                                   MeltaRoDB.AddInParam("@orderNo",SqlDbType.VarChar,50,orderNo),
                                   MeltaRoDB.AddInParam("@money",SqlDbType.Decimal,18,2,money),
                                   MeltaRoDB.AddInParam("@payMethod",SqlDbType.Int,4,payMethod),
                                   MeltaRoDB.AddInParam("@paymentName",SqlDbType.VarChar,50,paymentName),
                                   MeltaRoDB.AddInParam("@buyName",SqlDbType.VarChar,50,buyName),
                                   MeltaRoDB.AddInParam("@payBank",SqlDbType.VarChar,50,payBank),
                                   MeltaRoDB.AddInParam("@payAccount",SqlDbType.VarChar,50,payAccount),
                                   MeltaRoDB.AddInParam("@sellerBank",SqlDbType.VarChar,50,sellerBank),
                                   MeltaRoDB.AddInParam("@sellerAccount",SqlDbType.VarChar,50,sellerAccount),
                                   MeltaRoDB.AddInParam("@workPeople",SqlDbType.VarChar,50,workPeople),
                                   MeltaRoDB.AddInParam("@payTime",SqlDbType.DateTime,8,payTime),
                                   MeltaRoDB.AddInParam("@outTradeNo",SqlDbType.VarChar,50,outTradeNo),
                                   MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,255,remark),
                                   MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
                                   MeltaRoDB.AddInParam("@OPRule",SqlDbType.VarChar,50,opRule),
                               };
            // Writes through XpProc_OrderPayNotify_Add, the same procedure the PayNotify overload
            // below calls. Both parameter lists must stay in step whenever the procedure's
            // signature changes.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderPayNotify_Add", parms);
            // No fallback is passed here, unlike the reads in AddOrder. What errorFlag becomes
            // when the procedure leaves it NULL therefore depends on Utils.Parse's own default.
            errorFlag = Utils.Parse<int>(parms[0].Value);
        }

        /// <summary>
        /// 订单付款通知,加入通知日志
        /// </summary>
        /// <param name="notify"></param>
        /// <param name="errorFlag"></param>
        public static void OrderPayNotify(PayNotify notify, ref int errorFlag)
        {
            // Same parameter layout as the overload above, filled from a PayNotify object instead
            // of separate arguments. The property names differ from the parameter names: PayMoney
            // goes to @money, PayerName to @buyName, PayerBank to @payBank and PayerAccount to
            // @payAccount.
            SqlParameter[] parms = { 
                                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int ,4),
                                   MeltaRoDB.AddInParam("@orderNo",SqlDbType.VarChar,50,notify.OrderNo),
                                   MeltaRoDB.AddInParam("@money",SqlDbType.Decimal,18,2,notify.PayMoney),
                                   MeltaRoDB.AddInParam("@payMethod",SqlDbType.Int,4,notify.PayMethod),
                                   MeltaRoDB.AddInParam("@paymentName",SqlDbType.VarChar,50,notify.PaymentName),
                                   MeltaRoDB.AddInParam("@buyName",SqlDbType.VarChar,50,notify.PayerName),
                                   MeltaRoDB.AddInParam("@payBank",SqlDbType.VarChar,50,notify.PayerBank),
                                   MeltaRoDB.AddInParam("@payAccount",SqlDbType.VarChar,50,notify.PayerAccount),
                                   MeltaRoDB.AddInParam("@sellerBank",SqlDbType.VarChar,50,notify.SellerBank),
                                   MeltaRoDB.AddInParam("@sellerAccount",SqlDbType.VarChar,50,notify.SellerAccount),
                                   MeltaRoDB.AddInParam("@workPeople",SqlDbType.VarChar,50,notify.WorkPeople),
                                   MeltaRoDB.AddInParam("@payTime",SqlDbType.DateTime,8,notify.PayTime),
                                   MeltaRoDB.AddInParam("@outTradeNo",SqlDbType.VarChar,50,notify.OutTradeNo),
                                   MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,255,notify.Remark),
                                   MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,notify.Status),
                                   MeltaRoDB.AddInParam("@OPRule",SqlDbType.VarChar,50,notify.OpRule),
                               };
            // Same procedure as the field-by-field overload. Either entry point therefore writes
            // an identical notification row for the same data.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderPayNotify_Add", parms);
            // Reads the single output at index 0, exactly as the other overload does.
            errorFlag = Utils.Parse<int>(parms[0].Value);
        }

        /// <summary>
        /// 订单退款通知,加入通知日志
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="money"></param>
        /// <param name="payMethod"></param>
        /// <param name="paymentName"></param>
        /// <param name="buyName"></param>
        /// <param name="payBank"></param>
        /// <param name="payAccount"></param>
        /// <param name="sellerBank"></param>
        /// <param name="sellerAccount"></param>
        /// <param name="workPeople"></param>
        /// <param name="payTime"></param>
        /// <param name="outTradeNo"></param>
        /// <param name="remark"></param>
        /// <param name="status"></param>
        /// <param name="opRule"></param>
        /// <param name="errorFlag"></param>
        public static void OrderRefundNotify(string orderNo, decimal money, int payMethod, string paymentName, string buyName, string payBank, string payAccount,
        string sellerBank, string sellerAccount, string workPeople, DateTime payTime, string outTradeNo, string remark, int status, string opRule, ref int errorFlag)
        {
            // The parameter list is identical in names, types and sizes to the payment
            // notification. Only the procedure it is sent to differs.
            SqlParameter[] parms = { 
                                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int ,4),
                                   MeltaRoDB.AddInParam("@orderNo",SqlDbType.VarChar,50,orderNo),
                                   MeltaRoDB.AddInParam("@money",SqlDbType.Decimal,18,2,money),
                                   MeltaRoDB.AddInParam("@payMethod",SqlDbType.Int,4,payMethod),
                                   MeltaRoDB.AddInParam("@paymentName",SqlDbType.VarChar,50,paymentName),
                                   MeltaRoDB.AddInParam("@buyName",SqlDbType.VarChar,50,buyName),
                                   MeltaRoDB.AddInParam("@payBank",SqlDbType.VarChar,50,payBank),
                                   MeltaRoDB.AddInParam("@payAccount",SqlDbType.VarChar,50,payAccount),
                                   MeltaRoDB.AddInParam("@sellerBank",SqlDbType.VarChar,50,sellerBank),
                                   MeltaRoDB.AddInParam("@sellerAccount",SqlDbType.VarChar,50,sellerAccount),
                                   MeltaRoDB.AddInParam("@workPeople",SqlDbType.VarChar,50,workPeople),
                                   MeltaRoDB.AddInParam("@payTime",SqlDbType.DateTime,8,payTime),
                                   MeltaRoDB.AddInParam("@outTradeNo",SqlDbType.VarChar,50,outTradeNo),
                                   MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,255,remark),
                                   MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
                                   MeltaRoDB.AddInParam("@OPRule",SqlDbType.VarChar,50,opRule),
                               };
            // XpProc_OrderRefundNotify_Add records the refund notification. @errorFlag at index 0
            // carries its outcome back to the caller.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderRefundNotify_Add", parms);
            // The caller receives the procedure's flag through the ref argument. Interpreting the
            // flag's value is left to the caller.
            errorFlag = Utils.Parse<int>(parms[0].Value);
        }


        /// <summary>
        /// 获取订单的处理日志
        /// </summary>
        /// <param name="orderID"></param>
        /// <returns></returns>
        public static DataTable GetOrderOpLog(int orderID)
        {
            // The one input is the order ID, which the query below uses to filter log rows.
            SqlParameter[] parms = { 
                                MeltaRoDB.AddInParam("@orderID",SqlDbType.Int ,4,orderID)
                               
                               };
            // Log rows are sorted oldest first by OPTime. Rows that share the same OPTime come out
            // with the higher id first. For example, entries (id 5, 10:00), (id 7, 10:00) and (id
            // 3, 09:00) are returned in the order 3, 7, 5. The (nolock) hint can also return
            // uncommitted rows.
            string sqlStr = "select * from OrderOpLog(nolock) where orderid=@orderID ORDER BY  OPTime asc,id desc";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sqlStr, parms);
        }


        /// <summary>
        /// 订单页面提示
        /// </summary>
        /// <param name="payType"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string Tips(int payType, int status)
        {
            // Stays empty, and is returned as such, when payType is greater than 6 or the status
            // is not one of 0 to 12 for the chosen branch.
            string tipinfo = "";

            // Every payType up to 4 shares this flow, which starts at "awaiting payment" (等待到款).
            // Statuses 0 and 1 highlight step 1, and statuses 2 to 5 highlight step 2 ("awaiting
            // shipment"). For example, payType 2 with status 3 returns the line with step 2
            // wrapped in the red span. The returned text contains HTML, so the page must insert it
            // without escaping, or the span tags would show as literal text.
            if (payType <= 4)
            {
                switch (status)
                {
                    case 0:
                    case 1:
                        tipinfo = "订单处理流程：<span style=\"color:Red\">1．等待到款</span>  -->  2．等待发货  -->  3．已发货  -->  4．已送达  -->  5．交易成功";
                        break;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        tipinfo = "订单处理流程：1．等待到款  -->  <span style=\"color:Red\">2．等待发货</span>  -->  3．已发货  -->  4．已送达  -->  5．交易成功";
                        break;
                    // Status 6 marks step 3 ("shipped") and status 7 marks step 4 ("delivered").
                    // Status 12 further down marks step 5, "transaction successful".
                    case 6:
                        tipinfo = "订单处理流程：1．等待到款  -->  2．等待发货  -->  <span style=\"color:Red\">3．已发货</span>  -->  4．已送达  -->  5．交易成功";
                        break;
                    case 7:
                        tipinfo = "订单处理流程：1．等待到款  -->  2．等待发货  -->  3．已发货  -->  <span style=\"color:Red\">4．已送达</span>  -->  5．交易成功";
                        break;
                    // Statuses 8, 9 and 11 switch to a separate three-step refund flow: awaiting
                    // refund, refunded, transaction failed. Each status highlights one step.
                    // Status 10 gives a plain cancelled message with no highlighted step at all.
                    case 8:
                        tipinfo = "订单处理流程：1．<span style=\"color:Red\">等待退款</span>  -->  2．已退款 -->  3．交易失败";
                        break;
                    case 9:
                        tipinfo = "订单处理流程：1．等待退款  -->  <span style=\"color:Red\">2．已退款</span> -->  3．交易失败";
                        break;
                    case 10:
                        tipinfo = "该张订单状态为：取消";
                        break;
                    case 11:
                        tipinfo = "订单处理流程：1．等待退款  -->  2．已退款--> <span style=\"color:Red\"> 3．交易失败</span> ";
                        break;
                    case 12:
                        tipinfo = "订单处理流程：1．等待到款  -->  2．等待发货  -->  3．已发货  -->  4．已送达  -->  <span style=\"color:Red\">5．交易成功</span>";
                        break;
                }
            }
            else if (payType == 5)
            {
                // For payType 5, step 1 reads "awaiting confirmation" (等待确认) instead of awaiting
                // payment. Status 2 also counts as step 1 here, whereas in the payType 4-and-below
                // branch it already counts as step 2. For example, status 2 highlights step 1 in
                // this branch, and statuses 3 to 5 highlight step 2.
                switch (status)
                {
                    case 0:
                    case 1:
                    case 2:
                        tipinfo = "订单处理流程：<span style=\"color:Red\">1．等待确认</span>  -->  2．等待发货  -->  3．已发货  -->  4．已送达  -->  5．交易成功";
                        break;
                    case 3:
                    case 4:
                    case 5:
                        tipinfo = "订单处理流程：1．等待确认  -->  <span style=\"color:Red\">2．等待发货</span>  -->  3．已发货  -->  4．已送达  -->  5．交易成功";
                        break;
                    case 6:
                        tipinfo = "订单处理流程：1．等待确认  -->  2．等待发货  -->  <span style=\"color:Red\">3．已发货</span>  -->  4．已送达  -->  5．交易成功";
                        break;
                    case 7:
                        tipinfo = "订单处理流程：1．等待确认  -->  2．等待发货  -->  3．已发货 -->  <span style=\"color:Red\">4．已送达</span>   -->  5．交易成功";
                        break;
                    // The refund and cancel cases from 8 to 11 repeat the first branch's text word
                    // for word. Only statuses 0 to 7 and 12 differ between the two branches.
                    case 8:
                        tipinfo = "订单处理流程：1．<span style=\"color:Red\">等待退款</span>  -->  2．已退款 -->  3．交易失败";
                        break;
                    case 9:
                        tipinfo = "订单处理流程：1．等待退款  -->  <span style=\"color:Red\">2．已退款</span> -->  3．交易失败";
                        break;
                    case 10:
                        tipinfo = "该张订单状态为：取消";
                        break;
                    case 11:
                        tipinfo = "订单处理流程：1．等待退款  -->  2．已退款--> <span style=\"color:Red\"> 3．交易失败</span> ";
                        break;
                    case 12:
                        tipinfo = "订单处理流程：1．等待确认  -->  2．等待发货  -->  3．已发货  -->  4．已送达  -->  <span style=\"color:Red\">5．交易成功</span>";
                        break;
                }
            }
            else if (payType == 6)
            {
                // For payType 6 the flow has four steps ending in customer pickup: confirm,
                // awaiting pickup (等待上门提货), picked up, success. Statuses 0 to 2 mark step 1 and
                // statuses 3 to 5 mark step 2. Statuses 6 and 7 both return the same text with
                // step 3 highlighted, because this flow has no separate delivered step.
                switch (status)
                {
                    case 0:
                    case 1:
                    case 2:
                        tipinfo = "订单处理流程：<span style=\"color:Red\">1．等待确认</span>  -->  2．等待上门提货  -->  3．已提货  -->4．交易成功";
                        break;
                    case 3:
                    case 4:
                    case 5:
                        tipinfo = "订单处理流程：1．等待确认  -->  <span style=\"color:Red\">2．等待上门提货</span>  -->  3．已提货  -->4．交易成功";
                        break;
                    case 6:
                        tipinfo = "订单处理流程：1．等待确认  -->  2．等待上门提货  -->  <span style=\"color:Red\">3．已提货</span>  -->4．交易成功";
                        break;
                    case 7:
                        tipinfo = "订单处理流程：1．等待确认  -->  2．等待上门提货  -->  <span style=\"color:Red\">3．已提货</span>  -->4．交易成功";
                        break;
                    // The refund statuses 8, 9 and 11 reuse the same refund flow as the other pay
                    // types, so a refund reads the same whatever the pay type.
                    case 8:
                        tipinfo = "订单处理流程：1．<span style=\"color:Red\">等待退款</span>  -->  2．已退款 -->  3．交易失败";
                        break;
                    case 9:
                        tipinfo = "订单处理流程：1．等待退款  -->  <span style=\"color:Red\">2．已退款</span> -->  3．交易失败";
                        break;
                    case 10:
                        tipinfo = "该张订单状态为 取消";
                        break;
                    case 11:
                        tipinfo = "订单处理流程：1．等待退款  -->  2．已退款--> <span style=\"color:Red\"> 3．交易失败</span> ";
                        break;
                    // Status 12 highlights step 4, because the pickup flow ends at four steps
                    // rather than five.
                    case 12:
                        tipinfo = "订单处理流程：1．等待确认  --> 2．等待上门提货 -->  3．已提货 -->  <span style=\"color:Red\">4．交易成功</span>";
                        break;
                }
            }
            // The result is either one of the fixed strings above or "" when nothing matched.
            // Callers can test for an empty string to decide whether to show a tip at all.
            return tipinfo;
        }


        /// <summary>
        /// 获取订单相关信息
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="id"></param>
        /// <param name="flag">flag = 0 获取订单详情
        /// flag = 1 获取商品详情
        /// flag = 2 获取发货通知单详情，orderID=0，id = shippingID
        /// flag = 3 获取发货单详情，orderID=0 , id = issueID
        /// flag = 4 获取支付通知单详情，orderID = 0,id= id
        /// flag = 5 获取退款通知详情,orderID=0 , id =id</param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static DataSet GetOrderRelateInfo(int orderID, int id, int flag, ref int errorFlag, ref string errorMsg)
        {
            // The two outputs sit at indexes 0 and 1. The documented flag value chooses what the
            // procedure looks up, and for flags 2 to 5 the id argument carries the lookup key
            // while orderID is passed as 0.
            SqlParameter[] parms ={
                                      MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int,4),
                                      MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
                                      MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID),
                                      MeltaRoDB.AddInParam("@id",SqlDbType.Int,4,id),
                                      MeltaRoDB.AddInParam("@flag",SqlDbType.Int,4,flag)
                                  };
            // Runs the procedure and collects every result set it returns into one DataSet. The
            // tables it contains depend on the flag passed in.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_OrderRelateInfo_Get", parms);
            // The error outputs are read after the DataSet has been filled. The caller should
            // check errorFlag before trusting the tables, since the DataSet is returned either
            // way.
            errorFlag = Utils.Parse<int>(parms[0].Value);
            errorMsg = Utils.Parse<string>(parms[1].Value);
            return ds;
        }
        /// <summary>
        /// 确认收货
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="opName"></param>
        /// <param name="operatorID"></param>
        /// <param name="opRule"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void OrderConfirmReceived(int orderID, string opName, int operatorID, string opRule, ref int errorFlag, ref string errorMsg)
        {
            // The outputs @errorFlag and @errorMsg come first. operatorID goes into @operator, and
            // opName is sent as VarChar with a size of 20.
            SqlParameter[] parms = { 
                                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int ,4),
                                 MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
                                   MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID),
                                   MeltaRoDB.AddInParam("@opName",SqlDbType.VarChar,20,opName),
                                   MeltaRoDB.AddInParam("@operator",SqlDbType.Int,4,operatorID),
                                   MeltaRoDB.AddInParam("@opRule",SqlDbType.VarChar,50,opRule)
                               };
            // XpProc_Order_ConfirmReceived performs the status change. The method reports only
            // what the procedure places in its two outputs.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_ConfirmReceived", parms);
            // Both outputs are read through Utils.Parse without a fallback, the same way as in
            // GetOrderRelateInfo and OrderComplete.
            errorFlag = Utils.Parse<int>(parms[0].Value);
            errorMsg = Utils.Parse<string>(parms[1].Value);
        }
        /// <summary>
        /// 订单作废,取消
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="opname"></param>
        /// <param name="opAdmin"></param>
        /// <param name="opRule"></param>
        /// <param name="flag"></param>
        /// <param name="remark"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void OrderCancel(int orderID, string opname, int opAdmin, string opRule, int flag, string remark, ref int errorFlag, ref string errorMsg)
        {
            // The outputs come first again. The flag and remark arguments are passed straight
            // through to XpProc_Order_Cancel, so their meaning is decided by that procedure.
            SqlParameter[] parms ={
                                      MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int,4),
                                      MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
                                      MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID),
                                      MeltaRoDB.AddInParam("@operator",SqlDbType.Int,4,opAdmin),
                                      MeltaRoDB.AddInParam("@opname",SqlDbType.VarChar,20,opname),
                                      MeltaRoDB.AddInParam("@opRule",SqlDbType.VarChar,50,opRule),
                                      MeltaRoDB.AddInParam("@flag",SqlDbType.Int,4,flag),
                                      MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,200,remark)
                                  };

            // The cancel itself happens entirely inside the procedure. No status check is made on
            // the order before the call.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_Cancel", parms);
            // This method uses Convert instead of Utils.Parse. If the procedure leaves @errorFlag
            // NULL, Convert.ToInt32 on DBNull.Value throws InvalidCastException rather than
            // returning a default value.
            errorFlag = Convert.ToInt32(parms[0].Value);
            // Convert.ToString on DBNull.Value returns an empty string, so a NULL message arrives
            // as "".
            errorMsg = Convert.ToString(parms[1].Value);
        }

        /// <summary>
        /// 订单完成
        /// </summary>
        /// <param name="orderID"></param>
        /// <param name="opAdmin"></param>
        /// <param name="opName"></param>
        /// <param name="opRule"></param>
        /// <param name="opDesc"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorMsg"></param>
        public static void OrderComplete(int orderID, int opAdmin, string opName, string opRule, string opDesc, ref int errorFlag, ref string errorMsg)
        {
            // Output parameters sit at indexes 0 and 1, followed by the order, the operator's ID
            // and name, the operation rule and a free-text description of up to 200 characters.
            SqlParameter[] parms ={
                                      MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int,4),
                                      MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
                                      MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID),
                                      MeltaRoDB.AddInParam("@operator",SqlDbType.Int,4,opAdmin),
                                      MeltaRoDB.AddInParam("@opname",SqlDbType.VarChar,20,opName),
                                      MeltaRoDB.AddInParam("@opRule",SqlDbType.VarChar,50,opRule),
                                      MeltaRoDB.AddInParam("@opDesc",SqlDbType.VarChar,200,opDesc)
                                  };

            // XpProc_Order_Complete moves the order to its finished state. Any rule checks belong
            // to the procedure, since no check is made before the call.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Order_Complete", parms);
            // The flag and message are read back the same way as in OrderConfirmReceived. A caller
            // can therefore handle the results of confirm, cancel and complete with one code path.
            errorFlag = Utils.Parse<int>(parms[0].Value);
            errorMsg = Utils.Parse<string>(parms[1].Value);
        }
    }
}
