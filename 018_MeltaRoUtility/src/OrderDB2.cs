/*
 * Data-access helper for the Orders table and the order stored procedures, all going through the
 * MeltaRoDB helper with SqlParameter arrays built by MeltaRoDB.AddInParam and AddOutParam.
 * GetOrderDetail maps one row into an OrderDetail by column position. AddOrder and UpdateOrder
 * write back the same set of columns, so an OrderDetail read by GetOrderDetail can be changed and
 * passed straight to UpdateOrder. The stored-procedure wrappers return results through ref
 * arguments filled from output parameters, which are read by array index after the call.
 * GetOrderStatus and GetPayType are pure lookups that turn the numeric codes stored on an order
 * into display labels, with no database access.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Stateless static class with no fields, so every method opens its own command through
    /// MeltaRoDB and calls can be made in any order.
    /// </summary>
    public class OrderDB2
    {
        /// <summary>
        /// Loads one order by primary key and returns null when no row matches, so callers must
        /// check for null before using the result.
        /// </summary>
        public static OrderDetail GetOrderDetail(int orderID)
        {
            // A single input parameter bound to the @orderID placeholder in the WHERE clause
            // below.
            SqlParameter[] parms ={
 
                                MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID)
                                };
            // The column order in this SELECT is the contract for the GetXxx(ordinal) calls below.
            // Inserting, removing or reordering a column shifts every later ordinal and makes the
            // typed getters read the wrong column or throw on a type mismatch.
            string strSql = "SELECT OrderID,MemberID,OrderTime,SendTime,ReceiveTime,CancelTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,NeedInvoice,TaxPrice,CltCharge,PayType,Status,ManageHistory,LastModify,OrderNo,Code,IsAgentF,IsAgentFContent,IsShippingFree,Type,Favourable,ZtdNo,IsToErp,OrderType,IsToMessage,AddMethod,AddressID,UsedScore,ScoreAmount,RuleID,RuleName,PmtID,PmtName,CouponsMemberID,CouponName,CouponValue,SupplierID FROM Orders WHERE OrderID = @orderID";
            // The reader is returned open and is closed by this method on both branches, once the
            // row has been copied or found missing.
            SqlDataReader dr = MeltaRoDB.ExecuteReader(CommandType.Text, strSql, parms);
            // OrderID is the key, so at most one row is expected, and only the first row is read.
            if (dr.Read())
            {
                // Fields are filled from the reader in SELECT order; the comments below cover the
                // conversions that are not a plain typed read.
                OrderDetail orderDetail = new OrderDetail();
                // OrderID comes from the argument rather than from column 0. The WHERE clause
                // makes them equal, so column 0 is never read.
                orderDetail.OrderID = orderID;
                orderDetail.MemberID = dr.GetInt32(1);
                // OrderTime is read directly with GetDateTime. The three timestamps after it go
                // through Utils.GetDbDateTimeValue instead.
                orderDetail.OrderTime = dr.GetDateTime(2);
                // For SendTime, ReceiveTime and CancelTime the column value is passed to
                // Utils.GetDbDateTimeValue together with 1900-01-01 as the second argument, and
                // the result of that helper is what gets stored.
                orderDetail.SendTime = Utils.GetDbDateTimeValue(dr.GetDateTime(3), DateTime.Parse("1900-01-01"));
                orderDetail.ReceiveTime = Utils.GetDbDateTimeValue(dr.GetDateTime(4), DateTime.Parse("1900-01-01"));
                orderDetail.CancelTime = Utils.GetDbDateTimeValue(dr.GetDateTime(5), DateTime.Parse("1900-01-01"));

                // ShipTime is read as a string, not a DateTime, which matches the NVarChar(50)
                // parameter that AddOrder and UpdateOrder use for it.
                orderDetail.ShipTime = dr.GetString(6);
                orderDetail.BuyerName = dr.GetString(7);
                orderDetail.BuyerPhone = dr.GetString(8);
                orderDetail.BuyerEmail = dr.GetString(9);
                orderDetail.BuyerAddress = dr.GetString(10);
                orderDetail.BuyerPostalCode = dr.GetString(11);
                orderDetail.ReceiverName = dr.GetString(12);
                orderDetail.ReceiverPhone = dr.GetString(13);
                orderDetail.ReceiverEmail = dr.GetString(14);
                orderDetail.ReceiverAddress = dr.GetString(15);
                orderDetail.ReceiverPostalCode = dr.GetString(16);
                orderDetail.Remark = dr.GetString(17);
                // The money columns are read as decimal and are written back as Decimal parameters
                // by AddOrder and UpdateOrder.
                orderDetail.TotalPrice = dr.GetDecimal(18);
                orderDetail.ProductPrice = dr.GetDecimal(19);
                orderDetail.CustomItemPrice = dr.GetDecimal(20);
                // Discount is text in this mapping (GetString here, NVarChar(50) on write), so it
                // is not included in the decimal price fields.
                orderDetail.Discount = dr.GetString(21);
                orderDetail.ShipPrice = dr.GetDecimal(22);
                orderDetail.AdvancePayment = dr.GetDecimal(23);
                orderDetail.PaymentType = dr.GetInt32(24);
                orderDetail.ShippingType = dr.GetInt32(25);
                orderDetail.Score = dr.GetInt32(26);
                orderDetail.Weight = dr.GetDecimal(27);
                orderDetail.Quantity = dr.GetInt32(28);
                // Flag columns are turned into bools by comparing the value's text with "1". A
                // stored 1 gives "1" and true; 0, or any value whose text is not exactly "1",
                // gives false. IsToErp and IsToMessage below use the same rule.
                orderDetail.NeedInvoice = dr.GetValue(29).ToString() == "1" ? true : false;
                orderDetail.TaxPrice = dr.GetDecimal(30);
                orderDetail.CltCharge = dr.GetDecimal(31);
                orderDetail.PayType = dr.GetInt32(32);
                orderDetail.Status = dr.GetInt32(33);
                orderDetail.ManageHistory = dr.GetString(34);
                orderDetail.LastModify = dr.GetInt32(35);
                orderDetail.OrderNo = dr.GetString(36);
                orderDetail.Code = dr.GetString(37);
                orderDetail.IsAgentF = dr.GetInt32(38);
                orderDetail.IsAgentFContent = dr.GetString(39);
                orderDetail.IsShippingFree = dr.GetInt32(40);
                orderDetail.Type = dr.GetInt32(41);
                orderDetail.Favourable = dr.GetString(42);
                orderDetail.ZtdNo = dr.GetString(43);
                // Same "1"-means-true conversion as NeedInvoice, applied to column 44.
                orderDetail.IsToErp = dr.GetValue(44).ToString() == "1" ? true : false;
                orderDetail.OrderType = dr.GetInt32(45);
                // Same "1"-means-true conversion, applied to column 46.
                orderDetail.IsToMessage = dr.GetValue(46).ToString() == "1" ? true : false;
                orderDetail.AddMethod = dr.GetInt32(47);
                // AddressID is kept as a string, matching the NVarChar(20) parameter used when
                // saving.
                orderDetail.AddressID = dr.GetString(48);
                orderDetail.UsedScore = dr.GetInt32(49);
                orderDetail.ScoreAmount = dr.GetDecimal(50);
                // RuleID, PmtID and CouponsMemberID pass their value through Utils.GetDbIntValue
                // with 0 as the second argument. RuleName, PmtName and CouponName use
                // Utils.GetDbStringValue with an empty string.
                orderDetail.RuleID = Utils.GetDbIntValue(dr.GetInt32(51), 0);
                orderDetail.RuleName = Utils.GetDbStringValue(dr.GetString(52), "");
                orderDetail.PmtID = Utils.GetDbIntValue(dr.GetInt32(53), 0);
                orderDetail.PmtName = Utils.GetDbStringValue(dr.GetString(54), "");
                orderDetail.CouponsMemberID = Utils.GetDbIntValue(dr.GetInt32(55), 0);
                orderDetail.CouponName =  Utils.GetDbStringValue(dr.GetString(56), "");
                // CouponValue is read with GetString and turned into a decimal by
                // Utils.GetDbDecimalValue, with 0 passed as the second argument.
                orderDetail.CouponValue = Utils.GetDbDecimalValue(dr.GetString(57), 0);
                // SupplierID is the last column in the SELECT, ordinal 58. Any column added after
                // it must take ordinal 59 here.
                orderDetail.SupplierID = dr.GetInt32(58);

                // The reader is closed before returning so the connection held by the reader is
                // released while the OrderDetail is in use.
                dr.Close();

                return orderDetail;
            }
            else
            {
                // The no-row path also closes the reader before returning null.
                dr.Close();
                return null;
            }
        }

        /// <summary>
        /// Returns an open SqlDataReader over every order. The caller owns it and must close or
        /// dispose it once reading is done.
        /// </summary>
        public static SqlDataReader GetOrders()
        {
            // No WHERE clause, so the whole Orders table is returned, sorted by ID. Columns arrive
            // in table order, so callers should read them by name rather than by ordinal.
            string strSql = "SELECT * FROM Orders ORDER BY ID ";
            // The reader is handed back to the caller without being read or closed.
            return MeltaRoDB.ExecuteReader(CommandType.Text, strSql);
        }

        /// <summary>
        /// Inserts a new order built from every OrderDetail property except OrderID. The result is
        /// the int returned by MeltaRoDB.ExecuteNonQuery.
        /// </summary>
        public static int AddOrder(OrderDetail orderDetail)
        {
            
            // SqlClient binds text-command parameters by name, so the order of this array does not
            // have to match the VALUES list. Each @name here must still match a placeholder in the
            // INSERT text, or the command fails with a missing-parameter error. The sizes given
            // here (250 for names and addresses, 20 for postal codes, 50 for codes and numbers)
            // set the parameter lengths used for the string values.
            SqlParameter[] parms ={
                                    MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,orderDetail.MemberID),
                                    MeltaRoDB.AddInParam("@orderTime",SqlDbType.DateTime,4,orderDetail.OrderTime),
                                    MeltaRoDB.AddInParam("@SendTime",SqlDbType.DateTime,4,orderDetail.SendTime),
                                    MeltaRoDB.AddInParam("@ReceiveTime",SqlDbType.DateTime,4,orderDetail.ReceiveTime),
                                    MeltaRoDB.AddInParam("@CancelTime",SqlDbType.DateTime,4,orderDetail.CancelTime),
                                    MeltaRoDB.AddInParam("@shipTime",SqlDbType.NVarChar,50,orderDetail.ShipTime),
                                    MeltaRoDB.AddInParam("@buyerName",SqlDbType.NVarChar,250,orderDetail.BuyerName),
                                    MeltaRoDB.AddInParam("@buyerPhone",SqlDbType.NVarChar,250,orderDetail.BuyerPhone),
                                    MeltaRoDB.AddInParam("@buyerEmail",SqlDbType.NVarChar,250,orderDetail.BuyerEmail),
                                    MeltaRoDB.AddInParam("@buyerAddress",SqlDbType.NVarChar,250,orderDetail.BuyerAddress),
                                    MeltaRoDB.AddInParam("@buyerPostalcode",SqlDbType.NVarChar,20,orderDetail.BuyerPostalCode),
                                    MeltaRoDB.AddInParam("@receiverName",SqlDbType.NVarChar,250,orderDetail.ReceiverName),
                                    MeltaRoDB.AddInParam("@receiverPhone",SqlDbType.NVarChar,250,orderDetail.ReceiverPhone),
                                    MeltaRoDB.AddInParam("@receiverEmail",SqlDbType.NVarChar,250,orderDetail.ReceiverEmail),
                                    MeltaRoDB.AddInParam("@receiverAddress",SqlDbType.NVarChar,250,orderDetail.ReceiverAddress),
                                    MeltaRoDB.AddInParam("@receiverPostalcode",SqlDbType.NVarChar,20,orderDetail.ReceiverPostalCode),
                                    MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,0,orderDetail.Remark),
                                    MeltaRoDB.AddInParam("@totalPrice",SqlDbType.Decimal,9,orderDetail.TotalPrice),
                                    MeltaRoDB.AddInParam("@productPrice",SqlDbType.Decimal,9,orderDetail.ProductPrice),
                                    MeltaRoDB.AddInParam("@customItemPrice",SqlDbType.Decimal,9,orderDetail.CustomItemPrice),
                                    MeltaRoDB.AddInParam("@discount",SqlDbType.NVarChar,50,orderDetail.Discount),
                                    MeltaRoDB.AddInParam("@shipPrice",SqlDbType.Decimal,9,orderDetail.ShipPrice),
                                    MeltaRoDB.AddInParam("@advancePayment",SqlDbType.Decimal,9,orderDetail.AdvancePayment),
                                    MeltaRoDB.AddInParam("@paymentType",SqlDbType.Int,4,orderDetail.PaymentType),
                                    MeltaRoDB.AddInParam("@shippingType",SqlDbType.Int,4,orderDetail.ShippingType),
                                    MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,orderDetail.Score),
                                    MeltaRoDB.AddInParam("@weight",SqlDbType.Decimal,9,orderDetail.Weight),
                                    MeltaRoDB.AddInParam("@quantity",SqlDbType.Int,4,orderDetail.Quantity),
                                    MeltaRoDB.AddInParam("@needInvoice",SqlDbType.TinyInt,1,orderDetail.NeedInvoice),
                                    MeltaRoDB.AddInParam("@taxPrice",SqlDbType.Decimal,9,orderDetail.TaxPrice),
                                    MeltaRoDB.AddInParam("@cltCharge",SqlDbType.Decimal,9,orderDetail.CltCharge),
                                    MeltaRoDB.AddInParam("@payType",SqlDbType.Int,4,orderDetail.PayType),
                                    MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,orderDetail.Status),
                                    MeltaRoDB.AddInParam("@manageHistory",SqlDbType.NVarChar,0,orderDetail.ManageHistory),
                                    MeltaRoDB.AddInParam("@lastModify",SqlDbType.Int,4,orderDetail.LastModify),
                                    MeltaRoDB.AddInParam("@orderNo",SqlDbType.NVarChar,50,orderDetail.OrderNo),
                                    MeltaRoDB.AddInParam("@code",SqlDbType.NVarChar,50,orderDetail.Code),
                                    MeltaRoDB.AddInParam("@isAgentF",SqlDbType.Int,4, orderDetail.IsAgentF),
                                    MeltaRoDB.AddInParam("@isAgentFContent",SqlDbType.NVarChar, 200,orderDetail.IsAgentFContent),
                                    MeltaRoDB.AddInParam("@isShippingFree",SqlDbType.Int,4, orderDetail.IsShippingFree),
                                    MeltaRoDB.AddInParam("@type",SqlDbType.Int,4, orderDetail.Type),
                                    MeltaRoDB.AddInParam("@favourable",SqlDbType.NVarChar, 500, orderDetail.Favourable),
                                    MeltaRoDB.AddInParam("@ztdNo",SqlDbType.NVarChar, 50, orderDetail.ZtdNo),
			                        MeltaRoDB.AddInParam( "@isToErp",SqlDbType.TinyInt,1, orderDetail.IsToErp),
			                        MeltaRoDB.AddInParam( "@orderType",SqlDbType.Int,4,orderDetail.OrderType ),
                                    MeltaRoDB.AddInParam( "@isToMessage",SqlDbType.TinyInt,1,orderDetail.IsToMessage ),
			                        MeltaRoDB.AddInParam( "@addMethod",SqlDbType.Int,0,orderDetail.AddMethod ),
			                        MeltaRoDB.AddInParam( "@addressID",SqlDbType.NVarChar, 20, orderDetail.AddressID ),
			                        MeltaRoDB.AddInParam( "@usedScore",SqlDbType.Int, 4, orderDetail.UsedScore) ,
			                        MeltaRoDB.AddInParam( "@scoreAmount",SqlDbType.Decimal, 9, orderDetail.ScoreAmount) ,
                                    MeltaRoDB.AddInParam("@ruleID",SqlDbType.Int, 4, orderDetail.RuleID),
                                    MeltaRoDB.AddInParam("@ruleName",SqlDbType.VarChar, 100, orderDetail.RuleName),
                                    MeltaRoDB.AddInParam("@pmtID",SqlDbType.Int, 4, orderDetail.PmtID),
                                    MeltaRoDB.AddInParam("@pmtName",SqlDbType.NVarChar, 100, orderDetail.PmtName),
                                    MeltaRoDB.AddInParam("@couponsMemberID",SqlDbType.Int, 4, orderDetail.CouponsMemberID),
                                    MeltaRoDB.AddInParam("@couponName",SqlDbType.NVarChar, 100, orderDetail.CouponName),
                                    MeltaRoDB.AddInParam("@couponValue",SqlDbType.Money, 8, orderDetail.CouponValue),
                                    MeltaRoDB.AddInParam("@supplierID",SqlDbType.Int, 4, orderDetail.SupplierID)
                                   
                                };
            // The column list and the VALUES list are in the same order, pair by pair. A column
            // added here needs a matching placeholder in VALUES and a matching AddInParam entry
            // above.
            string strSql = "insert into Orders(MemberID,OrderTime,SendTime,ReceiveTime,CancelTime,ShipTime,BuyerName,BuyerPhone,BuyerEmail,BuyerAddress,BuyerPostalcode,ReceiverName,ReceiverPhone,ReceiverEmail,ReceiverAddress,ReceiverPostalcode,Remark,TotalPrice,ProductPrice,CustomItemPrice,Discount,ShipPrice,AdvancePayment,PaymentType,ShippingType,Score,Weight,Quantity,NeedInvoice,TaxPrice,CltCharge,PayType,Status,ManageHistory,LastModify,OrderNo,Code,IsAgentF,IsAgentFContent,IsShippingFree,Type,Favourable,ZtdNo,IsToErp,OrderType,IsToMessage,AddMethod,AddressID,UsedScore,ScoreAmount,RuleID,RuleName,PmtID,PmtName,CouponsMemberID,CouponName,CouponValue,SupplierID) values (@MemberID,@OrderTime,@SendTime,@ReceiveTime,@CancelTime,@ShipTime,@BuyerName,@BuyerPhone,@BuyerEmail,@BuyerAddress,@BuyerPostalcode,@ReceiverName,@ReceiverPhone,@ReceiverEmail,@ReceiverAddress,@ReceiverPostalcode,@Remark,@TotalPrice,@ProductPrice,@CustomItemPrice,@Discount,@ShipPrice,@AdvancePayment,@PaymentType,@ShippingType,@Score,@Weight,@Quantity,@NeedInvoice,@TaxPrice,@CltCharge,@PayType,@Status,@ManageHistory,@LastModify,@OrderNo,@Code,@IsAgentF,@IsAgentFContent,@IsShippingFree,@Type,@Favourable,@ZtdNo,@IsToErp,@OrderType,@IsToMessage,@AddMethod,@AddressID,@UsedScore,@ScoreAmount,@RuleID,@RuleName,@PmtID,@PmtName,@CouponsMemberID,@CouponName,@CouponValue,@SupplierID)";
            // Execution goes through MeltaRoDB with the shared parameter array; nothing is read
            // back, so the new OrderID is not returned.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// Overwrites every mapped column of the order whose OrderID equals orderID. The order key
        /// is the orderID argument, not orderDetail.OrderID.
        /// </summary>
        public static int UpdateOrder(int orderID, OrderDetail orderDetail)
        {
           
            // The same parameter set as AddOrder plus @orderID for the WHERE clause. Every column
            // is set from orderDetail, so a partially filled object writes its default values (0,
            // null, DateTime.MinValue) over the stored data. The safe pattern is to load the order
            // with GetOrderDetail, change it, then pass it back here.
            SqlParameter[] parms ={
                                    MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,orderDetail.MemberID),
                                    MeltaRoDB.AddInParam("@orderTime",SqlDbType.DateTime,4,orderDetail.OrderTime),
                                    MeltaRoDB.AddInParam("@SendTime",SqlDbType.DateTime,4,orderDetail.SendTime),
                                    MeltaRoDB.AddInParam("@ReceiveTime",SqlDbType.DateTime,4,orderDetail.ReceiveTime),
                                    MeltaRoDB.AddInParam("@CancelTime",SqlDbType.DateTime,4,orderDetail.CancelTime),
                                    MeltaRoDB.AddInParam("@shipTime",SqlDbType.NVarChar,50,orderDetail.ShipTime),
                                    MeltaRoDB.AddInParam("@buyerName",SqlDbType.NVarChar,250,orderDetail.BuyerName),
                                    MeltaRoDB.AddInParam("@buyerPhone",SqlDbType.NVarChar,250,orderDetail.BuyerPhone),
                                    MeltaRoDB.AddInParam("@buyerEmail",SqlDbType.NVarChar,250,orderDetail.BuyerEmail),
                                    MeltaRoDB.AddInParam("@buyerAddress",SqlDbType.NVarChar,250,orderDetail.BuyerAddress),
                                    MeltaRoDB.AddInParam("@buyerPostalcode",SqlDbType.NVarChar,20,orderDetail.BuyerPostalCode),
                                    MeltaRoDB.AddInParam("@receiverName",SqlDbType.NVarChar,250,orderDetail.ReceiverName),
                                    MeltaRoDB.AddInParam("@receiverPhone",SqlDbType.NVarChar,250,orderDetail.ReceiverPhone),
                                    MeltaRoDB.AddInParam("@receiverEmail",SqlDbType.NVarChar,250,orderDetail.ReceiverEmail),
                                    MeltaRoDB.AddInParam("@receiverAddress",SqlDbType.NVarChar,250,orderDetail.ReceiverAddress),
                                    MeltaRoDB.AddInParam("@receiverPostalcode",SqlDbType.NVarChar,20,orderDetail.ReceiverPostalCode),
                                    MeltaRoDB.AddInParam("@remark",SqlDbType.NVarChar,0,orderDetail.Remark),
                                    MeltaRoDB.AddInParam("@totalPrice",SqlDbType.Decimal,9,orderDetail.TotalPrice),
                                    MeltaRoDB.AddInParam("@productPrice",SqlDbType.Decimal,9,orderDetail.ProductPrice),
                                    MeltaRoDB.AddInParam("@customItemPrice",SqlDbType.Decimal,9,orderDetail.CustomItemPrice),
                                    MeltaRoDB.AddInParam("@discount",SqlDbType.NVarChar,50,orderDetail.Discount),
                                    MeltaRoDB.AddInParam("@shipPrice",SqlDbType.Decimal,9,orderDetail.ShipPrice),
                                    MeltaRoDB.AddInParam("@advancePayment",SqlDbType.Decimal,9,orderDetail.AdvancePayment),
                                    MeltaRoDB.AddInParam("@paymentType",SqlDbType.Int,4,orderDetail.PaymentType),
                                    MeltaRoDB.AddInParam("@shippingType",SqlDbType.Int,4,orderDetail.ShippingType),
                                    MeltaRoDB.AddInParam("@score",SqlDbType.Int,4,orderDetail.Score),
                                    MeltaRoDB.AddInParam("@weight",SqlDbType.Decimal,9,orderDetail.Weight),
                                    MeltaRoDB.AddInParam("@quantity",SqlDbType.Int,4,orderDetail.Quantity),
                                    MeltaRoDB.AddInParam("@needInvoice",SqlDbType.TinyInt,1,orderDetail.NeedInvoice),
                                    MeltaRoDB.AddInParam("@taxPrice",SqlDbType.Decimal,9,orderDetail.TaxPrice),
                                    MeltaRoDB.AddInParam("@cltCharge",SqlDbType.Decimal,9,orderDetail.CltCharge),
                                    MeltaRoDB.AddInParam("@payType",SqlDbType.Int,4,orderDetail.PayType),
                                    MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,orderDetail.Status),
                                    MeltaRoDB.AddInParam("@manageHistory",SqlDbType.NVarChar,0,orderDetail.ManageHistory),
                                    MeltaRoDB.AddInParam("@lastModify",SqlDbType.Int,4,orderDetail.LastModify),
                                    MeltaRoDB.AddInParam("@orderNo",SqlDbType.NVarChar,50,orderDetail.OrderNo),
                                    MeltaRoDB.AddInParam("@code",SqlDbType.NVarChar,50,orderDetail.Code),
                                    MeltaRoDB.AddInParam("@isAgentF",SqlDbType.Int,4, orderDetail.IsAgentF),
                                    MeltaRoDB.AddInParam("@isAgentFContent",SqlDbType.NVarChar, 200,orderDetail.IsAgentFContent),
                                    MeltaRoDB.AddInParam("@isShippingFree",SqlDbType.Int,4, orderDetail.IsShippingFree),
                                    MeltaRoDB.AddInParam("@type",SqlDbType.Int,4, orderDetail.Type),
                                    MeltaRoDB.AddInParam("@favourable",SqlDbType.NVarChar, 500, orderDetail.Favourable),
                                    MeltaRoDB.AddInParam("@ztdNo",SqlDbType.NVarChar, 50, orderDetail.ZtdNo),
                                    MeltaRoDB.AddInParam( "@isToErp",SqlDbType.TinyInt,1, orderDetail.IsToErp),
			                        MeltaRoDB.AddInParam( "@orderType",SqlDbType.Int,4,orderDetail.OrderType ),
                                    MeltaRoDB.AddInParam( "@isToMessage",SqlDbType.TinyInt,1, orderDetail.IsToMessage),
			                        MeltaRoDB.AddInParam( "@addMethod",SqlDbType.Int,0, orderDetail.AddMethod),
			                        MeltaRoDB.AddInParam( "@addressID",SqlDbType.NVarChar, 20, orderDetail.AddressID),
			                        MeltaRoDB.AddInParam( "@usedScore",SqlDbType.Int, 4, orderDetail.UsedScore),
			                        MeltaRoDB.AddInParam( "@scoreAmount",SqlDbType.Decimal, 9, orderDetail.ScoreAmount),
                                    MeltaRoDB.AddInParam("@ruleID",SqlDbType.Int, 4, orderDetail.RuleID),
                                    MeltaRoDB.AddInParam("@ruleName",SqlDbType.VarChar, 100, orderDetail.RuleName),
                                    MeltaRoDB.AddInParam("@pmtID",SqlDbType.Int, 4, orderDetail.PmtID),
                                    MeltaRoDB.AddInParam("@pmtName",SqlDbType.NVarChar, 100, orderDetail.PmtName),
                                    MeltaRoDB.AddInParam("@couponsMemberID",SqlDbType.Int, 4, orderDetail.CouponsMemberID),
                                    MeltaRoDB.AddInParam("@couponName",SqlDbType.NVarChar, 100, orderDetail.CouponName),
                                    MeltaRoDB.AddInParam("@couponValue",SqlDbType.Money, 8, orderDetail.CouponValue),
                                    MeltaRoDB.AddInParam("@supplierID",SqlDbType.Int, 4, orderDetail.SupplierID),
                                    MeltaRoDB.AddInParam("@orderID",SqlDbType.Int, 4, orderID)
                                };
            // Single UPDATE keyed on OrderID. If no row matches, nothing changes and no error is
            // raised by this code.
            string strSql = "update Orders set MemberID = @MemberID,OrderTime = @OrderTime,SendTime=@SendTime,ReceiveTime=@ReceiveTime,CancelTime=@CancelTime,ShipTime = @ShipTime,BuyerName = @BuyerName,BuyerPhone = @BuyerPhone,BuyerEmail = @BuyerEmail,BuyerAddress = @BuyerAddress,BuyerPostalcode = @BuyerPostalcode,ReceiverName = @ReceiverName,ReceiverPhone = @ReceiverPhone,ReceiverEmail = @ReceiverEmail,ReceiverAddress = @ReceiverAddress,ReceiverPostalcode = @ReceiverPostalcode,Remark = @Remark,TotalPrice = @TotalPrice,ProductPrice = @ProductPrice,CustomItemPrice = @CustomItemPrice,Discount = @Discount,ShipPrice = @ShipPrice,AdvancePayment = @AdvancePayment,PaymentType = @PaymentType,ShippingType = @ShippingType,Score = @Score,Weight = @Weight,Quantity = @Quantity,NeedInvoice = @NeedInvoice,TaxPrice = @TaxPrice,CltCharge = @CltCharge,PayType = @PayType,Status = @Status,ManageHistory = @ManageHistory,LastModify = @LastModify,OrderNo = @OrderNo,Code = @Code,IsAgentF = @IsAgentF,IsAgentFContent = @IsAgentFContent,IsShippingFree = @IsShippingFree,Type = @Type,Favourable = @Favourable,ZtdNo = @ZtdNo,IsToErp = @IsToErp,OrderType = @OrderType,IsToMessage = @IsToMessage,AddMethod = @AddMethod,AddressID = @AddressID,UsedScore = @UsedScore,ScoreAmount = @ScoreAmount,RuleID = @RuleID,RuleName = @RuleName,PmtID = @PmtID,PmtName = @PmtName,CouponsMemberID = @CouponsMemberID,CouponName = @CouponName,CouponValue = @CouponValue,SupplierID = @SupplierID where OrderID = @orderID";
            // Returns the int from MeltaRoDB.ExecuteNonQuery unchanged; callers wanting to detect
            // a missing order must interpret that value.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);       
        }

        /// <summary>
        /// Removes one order row by its primary key through a parameterised DELETE.
        /// </summary>
        public static int DeleteOrder(int orderID)
        {
            SqlParameter[] parms ={
                                    MeltaRoDB.AddInParam("@orderID",SqlDbType.Int,4,orderID)
                                };

            // Only the Orders row is touched here; any related rows elsewhere are left as they are
            // by this statement.
            string strSql = "delete from Orders where OrderID = @orderID";
            // The int from MeltaRoDB.ExecuteNonQuery is passed through to the caller.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }
        /// <summary>
        /// 订单统计
        /// </summary>
        /// <param name="flag">订单统计是否加入付款条件</param>
        /// <param name="sid">供应商ID 0表示平台订单,大于0表示供应商订单</param>
        /// <returns></returns>
        public static DataSet GetOrderStatistics(bool flag,int sid)
        {
            // flag is sent as a Bit and sid as an Int, exactly as documented above, to the
            // statistics procedure.
            SqlParameter[] parms ={
                                    MeltaRoDB.AddInParam("@flag",SqlDbType.Bit,1,flag),
                                    MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid)
                                };

            // This call passes MeltaRoDB.ConnectionString explicitly, unlike the ExecuteDataset
            // call in GetCiticOrders, and returns whatever tables the procedure produces without
            // inspecting them.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "XpProc_OrderStatistics", parms);
            return ds;
        }
        /// <summary>
        /// 取得订单状态
        /// </summary>
        /// <param name="payType"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetOrderStatus(string payType, string status)
        {
            // Starts empty and stays empty when no case matches. An unknown payType or status, or
            // status "11", which no branch lists, yields "".
            string status0 = "";

            // The outer switch on payType only changes the label for status "2". For payType "1"
            // to "4" status "2" reads 已付款 (paid); for "5", "6" and any other value, including
            // null, it reads 未确认 (unconfirmed). Example: ("1","2") gives 已付款 while ("5","2") gives
            // 未确认. All other status codes give the same label under every payType.
            switch (payType)
            {
                // Codes are compared as exact strings, so "01" or " 1" match no case and fall to
                // default.
                case "1"://在线支付
                    // Status codes 0 to 10 and 12 are listed; a null status matches nothing and
                    // leaves status0 empty.
                    switch (status)
                    {
                        case "0":
                            status0 = "未付款";
                            break;
                        case "1":
                            status0 = "部分付款";
                            break;
                        // Under pay types 1 to 4, code 2 means the payment has been received.
                        case "2":
                            status0 = "已付款";
                            break;
                        case "3":
                            status0 = "已确认";
                            break;
                        case "4":
                            status0 = "正在配货";
                            break;
                        case "5":
                            status0 = "部分发货";
                            break;
                        case "6":
                            status0 = "已发货";
                            break;
                        case "7":
                            status0 = "已签收";
                            break;
                        case "8":
                            status0 = "已退单";
                            break;
                        case "9":
                            status0 = "已退款";
                            break;
                        case "10":
                            status0 = "已作废";
                            break;
                        // Code 12 is listed under every pay type while 11 is not, so an order with
                        // status 11 gets an empty label.
                        case "12":
                            status0 = "已归档";
                            break;
                    }
                    break;
                // Identical table to payType "1".
                case "2"://银行卡转账
                    switch (status)
                    {
                        case "0":
                            status0 = "未付款";
                            break;
                        case "1":
                            status0 = "部分付款";
                            break;
                        case "2":
                            status0 = "已付款";
                            break;
                        case "3":
                            status0 = "已确认";
                            break;
                        case "4":
                            status0 = "正在配货";
                            break;
                        case "5":
                            status0 = "部分发货";
                            break;
                        case "6":
                            status0 = "已发货";
                            break;
                        case "7":
                            status0 = "已签收";
                            break;
                        case "8":
                            status0 = "已退单";
                            break;
                        case "9":
                            status0 = "已退款";
                            break;
                        case "10":
                            status0 = "已作废";
                            break;
                        case "12":
                            status0 = "已归档";
                            break;
                    }
                    break;
                // Identical table to payType "1".
                case "3"://邮局汇款
                    switch (status)
                    {
                        case "0":
                            status0 = "未付款";
                            break;
                        case "1":
                            status0 = "部分付款";
                            break;
                        case "2":
                            status0 = "已付款";
                            break;
                        case "3":
                            status0 = "已确认";
                            break;
                        case "4":
                            status0 = "正在配货";
                            break;
                        case "5":
                            status0 = "部分发货";
                            break;
                        case "6":
                            status0 = "已发货";
                            break;
                        case "7":
                            status0 = "已签收";
                            break;
                        case "8":
                            status0 = "已退单";
                            break;
                        case "9":
                            status0 = "已退款";
                            break;
                        case "10":
                            status0 = "已作废";
                            break;
                        case "12":
                            status0 = "已归档";
                            break;
                    }
                    break;
                // Identical table to payType "1".
                case "4"://公司转账
                    switch (status)
                    {
                        case "0":
                            status0 = "未付款";
                            break;
                        case "1":
                            status0 = "部分付款";
                            break;
                        case "2":
                            status0 = "已付款";
                            break;
                        case "3":
                            status0 = "已确认";
                            break;
                        case "4":
                            status0 = "正在配货";
                            break;
                        case "5":
                            status0 = "部分发货";
                            break;
                        case "6":
                            status0 = "已发货";
                            break;
                        case "7":
                            status0 = "已签收";
                            break;
                        case "8":
                            status0 = "已退单";
                            break;
                        case "9":
                            status0 = "已退款";
                            break;
                        case "10":
                            status0 = "已作废";
                            break;
                        case "12":
                            status0 = "已归档";
                            break;
                    }
                    break;
                // From here on (payType "5", "6" and default) status "2" is labelled 未确认 instead
                // of 已付款. The other codes match the tables above.
                case "5"://货到付款
                    switch (status)
                    {
                        case "0":
                            status0 = "未付款";
                            break;
                        case "1":
                            status0 = "部分付款";
                            break;
                        // This is the only entry that differs from the pay-type "1" to "4" tables.
                        case "2":
                            status0 = "未确认";
                            break;
                        case "3":
                            status0 = "已确认";
                            break;
                        case "4":
                            status0 = "正在配货";
                            break;
                        case "5":
                            status0 = "部分发货";
                            break;
                        case "6":
                            status0 = "已发货";
                            break;
                        case "7":
                            status0 = "已签收";
                            break;
                        case "8":
                            status0 = "已退单";
                            break;
                        case "9":
                            status0 = "已退款";
                            break;
                        case "10":
                            status0 = "已作废";
                            break;
                        case "12":
                            status0 = "已归档";
                            break;
                    }
                    break;
                // Same table as payType "5".
                case "6"://门店自提
                    switch (status)
                    {
                        case "0":
                            status0 = "未付款";
                            break;
                        case "1":
                            status0 = "部分付款";
                            break;
                        case "2":
                            status0 = "未确认";
                            break;
                        case "3":
                            status0 = "已确认";
                            break;
                        case "4":
                            status0 = "正在配货";
                            break;
                        case "5":
                            status0 = "部分发货";
                            break;
                        case "6":
                            status0 = "已发货";
                            break;
                        case "7":
                            status0 = "已签收";
                            break;
                        case "8":
                            status0 = "已退单";
                            break;
                        case "9":
                            status0 = "已退款";
                            break;
                        case "10":
                            status0 = "已作废";
                            break;
                        case "12":
                            status0 = "已归档";
                            break;
                    }
                    break;
                // Any payType not listed, including null or empty, uses the same table as "5" and
                // "6".
                default:
                    switch (status)
                    {
                        case "0":
                            status0 = "未付款";
                            break;
                        case "1":
                            status0 = "部分付款";
                            break;
                        case "2":
                            status0 = "未确认";
                            break;
                        case "3":
                            status0 = "已确认";
                            break;
                        case "4":
                            status0 = "正在配货";
                            break;
                        case "5":
                            status0 = "部分发货";
                            break;
                        case "6":
                            status0 = "已发货";
                            break;
                        case "7":
                            status0 = "已签收";
                            break;
                        case "8":
                            status0 = "已退单";
                            break;
                        case "9":
                            status0 = "已退款";
                            break;
                        case "10":
                            status0 = "已作废";
                            break;
                        case "12":
                            status0 = "已归档";
                            break;
                    }
                    break;
            }

            // Callers receive "" rather than an exception for unknown codes and should handle the
            // blank label.
            return status0;
        }

        /// <summary>
        /// 取得订单的付款方式
        /// </summary>
        /// <param name="paytype"></param>
        /// <returns></returns>
        public static string GetPayType(string paytype)
        {
            // Unknown codes, and null, return "" rather than throwing.
            string paytype0 = "";

            // The codes "1" to "6" are the same payType values that GetOrderStatus switches on, so
            // the two methods stay aligned only if both are changed together.
            switch (paytype)
            {
                case "1":
                    paytype0 = "在线支付";
                    break;
                case "2":
                    paytype0 = "银行卡转账";
                    break;
                case "3":
                    paytype0 = "邮局汇款";
                    break;
                case "4":
                    paytype0 = "公司转账";
                    break;
                case "5":
                    paytype0 = "货到付款";
                    break;
                case "6":
                    paytype0 = "门店自提";
                    break;
            }
            // For example, GetPayType("5") returns 货到付款, and GetPayType("7") returns "".
            return paytype0;
        }

        /// <summary>
        /// 订单修改商品金额,修改运费
        /// (1)  dprice  如果修改金额传入修改后的商品总金额(应付金额=商品总金额+运费)
        /// (2)  sprice  如果修改运费,传入修改后的运费
        /// 注 : dprice 与 sprice 如果其中一个不想修改,传入-1值
        /// </summary>
        /// <param name="orderid"></param> 订单ID
        /// <param name="adminID"></param> 管理员ID
        /// <param name="adminName"></param> 管理员名称
        /// <param name="dprice"></param>   
        /// <param name="sprice"></param>
        /// <param name="remark"></param> 备注说明
        /// <param name="errorFlag"></param> 错误代码  返回  0:未发生错误  非0:发生错误
        /// <param name="errorMsg"></param>  返回 错误信息
        public static void ChangeOrderMoney(int orderid, int adminID, string adminName, decimal dprice, decimal sprice, string remark, ref int errorFlag, ref string errorMsg)
        {
            // The two output parameters must stay at indexes 0 and 1, because they are read back
            // by position after the call. Adding a parameter ahead of them would make errorFlag
            // and errorMsg read the wrong values. dprice and sprice use the precision and scale
            // overload (18, 2), so amounts are sent with two decimal places. Per the summary, -1
            // in either one leaves that amount unchanged.
            SqlParameter[] para =
                {
                    MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                    MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                    MeltaRoDB.AddInParam("@orderid", SqlDbType.Int, 4,orderid), 
                    MeltaRoDB.AddInParam("@adminid", SqlDbType.Int, 4,adminID),       
                    MeltaRoDB.AddInParam("@adminname", SqlDbType.VarChar,20,adminName), 
                    MeltaRoDB.AddInParam("@dprice", SqlDbType.Decimal,18,2,dprice), 
                    MeltaRoDB.AddInParam("@shipprice", SqlDbType.Decimal, 18, 2,sprice), 
                    MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar,200,remark), 
                };

            // All validation and the money change happen inside the procedure; this method only
            // reports the outcome through errorFlag and errorMsg.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderMoney_Change", para);

            // Output values are read only after execution, when they have been filled in.
            // Utils.Parse is given 0 as the fallback argument for the flag.
            errorFlag = Utils.Parse<int>(para[0].Value, 0);
            // The message is parsed the same way, with an empty string as the fallback argument.
            errorMsg = Utils.Parse<string>(para[1].Value, "");
        }

        /// <summary>
        /// 更新订单的备注信息
        /// </summary>
        /// <param name="orderid"></param> 订单ID
        /// <param name="operatorID"></param> 操作人ID
        /// <param name="opName"></param> 操作人名称
        /// <param name="opRule"></param> 操作人权限
        /// <param name="ip"></param> 操作人IP
        /// <param name="remark"></param> 的备注
        /// <param name="errorFlag"></param> 错误代码  返回  0:未发生错误  非0:发生错误
        /// <param name="errorMsg"></param> 返回 错误信息
        public static void UpdateOrderRemark(int orderid, int operatorID, string opName, string opRule, string ip, string remark, ref int errorFlag, ref string errorMsg)
        {
            // Same layout as ChangeOrderMoney: the output parameters sit at indexes 0 and 1 and
            // are read back by position, followed by the operator details and the remark as
            // inputs.
            SqlParameter[] para =
                {
                    MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                    MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                    MeltaRoDB.AddInParam("@orderid", SqlDbType.Int, 4,orderid), 
                    MeltaRoDB.AddInParam("@operator", SqlDbType.Int, 4,operatorID),  
                     MeltaRoDB.AddInParam("@opname", SqlDbType.VarChar,20,opName), 
                      MeltaRoDB.AddInParam("@oprule", SqlDbType.VarChar,50,opRule), 
                    MeltaRoDB.AddInParam("@ip", SqlDbType.VarChar,40,ip),       
                    MeltaRoDB.AddInParam("@remark", SqlDbType.VarChar,200,remark), 
                };

            // The procedure does the update and reports success or failure only through the two
            // output parameters.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_OrderRemark_Update", para);

            // errorFlag is parsed from output slot 0 with 0 as the fallback argument. The summary
            // defines 0 as no error.
            errorFlag = Utils.Parse<int>(para[0].Value, 0);
            // The error message is parsed from output slot 1 with an empty string as the fallback
            // argument.
            errorMsg = Utils.Parse<string>(para[1].Value, "");
        }
        /// <summary>
        /// 取得当日的订单,交易次数与总交易量
        /// </summary>
        /// <param name="transdate"></param>
        /// <param name="totalTrsCnt"></param>
        /// <param name="traSumAmt"></param>
        public static DataSet GetCiticOrders(DateTime transdate, ref int totalTrsCnt, ref decimal traSumAmt)
        {
            // The count and sum outputs must remain at indexes 0 and 1 for the reads after the
            // call. The sum uses the precision and scale overload (18, 2), and transdate is the
            // only input.
            SqlParameter[] para =
                {
                    MeltaRoDB.AddOutParam("@totalTrsCnt",SqlDbType.Int,4),
                    MeltaRoDB.AddOutParam("@traSumAmt",SqlDbType.Decimal,18,2),
                    MeltaRoDB.AddInParam("@transdate", SqlDbType.DateTime, 8,transdate)    
                };
            // Outputs are read only after ExecuteDataset returns, because a procedure's output
            // values become available only once its result sets have been consumed.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_OrderCitic_Select", para);
            // The transaction count comes back through the ref argument, parsed with 0 as the
            // fallback argument.
            totalTrsCnt = Utils.Parse<int>(para[0].Value, 0);
            // The total amount comes back through the ref argument, parsed as decimal with 0 as
            // the fallback argument.
            traSumAmt = Utils.Parse<decimal>(para[1].Value, 0);

            // The DataSet holds the rows the procedure returned, while the count and total are
            // delivered separately through the ref arguments.
            return ds;
        }
    }
}
