/*
 * Runs checkout for the order named by the kid query value. Page_Load sends unauthenticated
 * visitors to login. It then answers AJAX calls chosen by the Action value and ends the response.
 * Otherwise it reloads the member and, on first view, binds totals, addresses, payment, shipping
 * and coupon lists from a single CartDB call. btnSave_Click gathers the posted receiver, delivery,
 * invoice and payment fields and creates the order through OrderDB.AddSecKillOrder. It then sends
 * an email and an SMS and redirects to the success page; without kid every path ends at
 * MySecKill.aspx.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Text;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
    public class Checkout_SecKill : WebUIBase
    {
        protected global::System.Web.UI.UserControl Header1;
        protected HtmlForm Form1;
        protected TextBox txtRName;
        protected TextBox txtRMobile;
        protected TextBox txtRPhone;
        protected TextBox txtRAddress;
        protected TextBox txtREmail;
        protected TextBox txtRPostalcode;
        protected TextBox txt_Date;
        protected TextBox txtRemark;
        protected CheckBox chkInvoice;
        protected RadioButton rbtnInvoiceTypeGeneral;
        protected RadioButton rbtnInvoiceTypeVAT;
        protected RadioButton rbtnInvoiceHeadPerson;
        protected RadioButton rbtnInvoiceHeadCompany;
        protected TextBox txtCompanyName;
        protected RadioButton rbtnInvoiceContentDetails;
        protected RadioButton rbtnInvoiceContentOther;
        protected TextBox txtInvoiceContent;
        protected RadioButtonList rblCoupons;
        protected Button btnSave;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        /// <summary>
        /// Filled by BindShoppingCart from one DataSet: products from table 0, addresses from 2,
        /// payment from 3, shipping from 4 and coupons from 5.
        /// </summary>
        public DataTable dtPdt;
        public DataTable dtAddress;
        public DataTable dtPayment;
        public DataTable dtShipping;
        public DataTable dtCoupon;
        public DataTable dtSendCoupon;

        public MemberDetails member = new MemberDetails();
        public string CartID = "";

        public string couponsCode = "";

        public decimal scoreRate = 0;
        public int usedScore = 0;
        ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
        private MemberDB memberDB = new MemberDB();

        public string kid = string.Empty;

        /// <summary>
        /// Totals come from the single row of result table 1 and stay 0 when that table has no
        /// rows.
        /// </summary>
        public int totalnumber = 0;
        public decimal totalmoney = 0;
        public int totalscore = 0;
        public decimal promotionprice = 0;
        public decimal totalweight = 0;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // kid identifies the order being checked out and is carried through every redirect
            // back to this page.
            this.kid = Utils.ReqStrParams("kid", "");

            // Anonymous visitors go to login with a ReturnUrl that keeps kid, so they come back to
            // the same checkout.
            if (this.CurrentUser == null)
            {
                Response.Redirect("Login.aspx?ReturnUrl=/" + ShopFolder + "Checkout_SecKill.aspx?kid=" + kid);
                return;
            }

            //执行动作。
            string type = Utils.ReqStrParams("type", "");
            string Action = Utils.ReqStrParams("Action", "");

            // AJAX requests must carry both type and Action, but only Action picks the handler.
            // Response.End stops the page so no page markup follows the reply; an unrecognised
            // Action therefore returns an empty body.
            if (type.Length > 0 && Action.Length > 0)
            {
                switch (Action)
                {
                    case "GetZtds":
                        GetZtds();
                        break;
                    case "GetShipps":
                        GetShipps();
                        break;
                    case "GetAdvancePayment":
                        // Reloads the member from the database into session before writing the
                        // advance-payment balance; users that are missing or anonymous get "0".
                        if (this.CurrentUser != null && this.CurrentUser.Name != "anonymous")
                        {
                            Session["CurrentUser"] = memberDB.GetMemberDetails(this.CurrentUser.MemberID);
                            Response.Write(this.CurrentUser.AdvancePayment);
                        }
                        else
                        {
                            Response.Write("0");
                        }
                        break;
                    case "UseCoupon":
                        UseCoupon();
                        break;
                    case "CancleCoupon":
                        CancleCoupon();
                        break;
                }
                Response.End();
            }

            // Normal requests without kid get the message and a redirect to MySecKill.aspx;
            // Response.End aborts the request, so nothing below runs.
            if (kid.Equals(""))
            {
                Response.Write(Utils.ShowMsg("非法操作"));
                Response.Write(Utils.Redirect(webSite + "MySecKill.aspx"));
                Response.End();
            }
             // Member details are reloaded on every request, postbacks included, and written back
             // to session.
             member = memberDB.GetMemberDetails(this.CurrentUser.MemberID);
            Session["CurrentUser"] = member;
     
          
            if (!Page.IsPostBack)
            {
                // Stores kid in the MeltaRo_CartID cookie for later requests.
                HttpCookie cookie = new HttpCookie("MeltaRo_CartID");
                cookie.Value = this.kid;
                Response.Cookies.Add(cookie);
               
                scoreRate = config.ScoreRate;

                // Default delivery date in year-month-day form, with month and day not
                // zero-padded.
                txt_Date.Text = DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;
                // When the request's MeltaRo_CartID cookie holds a value other than kid, this page
                // is reloaded with the same kid and the current request ends.
                if (Request.Cookies["MeltaRo_CartID"] != null)
                {
                    if (Request.Cookies["MeltaRo_CartID"].Value != kid)
                    {
                        Response.Write(Utils.Redirect(WebUIBase.ShopFolder + "Checkout_SecKill.aspx?kid=" + kid));
                        Response.End();
                    }
                }
                // Binding happens only on the first GET; on postback the lists and totals are not
                // rebuilt.
                BindShoppingCart();
            }
        }

        private void BindShoppingCart()
        {
            // -1 stands for no member; Page_Load has already redirected whenever CurrentUser is
            // null.
            int memberId = this.CurrentUser!=null? this.CurrentUser.MemberID:-1;

            int result = 0;
            string resultMsg="";
            // result 0 means success. Any other value comes with a message in resultMsg, which is
            // shown before the buyer is sent back to MySecKill.aspx.
            DataSet ds = CartDB.InitCheckout_SecKill(memberId,0, ref result, ref resultMsg);

            if (result == 0)
            {

                //购物车产品列表
                dtPdt = ds.Tables[0];

                //合计数据行
                if (ds.Tables[1].Rows.Count > 0)
                {
                    DataRow drTotal = ds.Tables[1].Rows[0];
                    totalnumber = MeltaRo.Common.Utils.Parse<int>(drTotal["totalnumber"], 0);      //购买总数
                    totalmoney = MeltaRo.Common.Utils.Parse<decimal>(drTotal["TotalMoney"], 0);      //购买总金额
                    totalscore = MeltaRo.Common.Utils.Parse<int>(drTotal["totalscore"], 0);        //实际购买总积分
                    promotionprice = MeltaRo.Common.Utils.Parse<decimal>(drTotal["TotalLessMoney"], 0); //促销优惠
                    totalweight = MeltaRo.Common.Utils.Parse<decimal>(drTotal["totalweight"], 0); //商品总重
                }

                dtAddress = ds.Tables[2];
                dtAddress.TableName = "Addr";
                dtPayment = ds.Tables[3];
                dtShipping = ds.Tables[4];
                dtCoupon = ds.Tables[5];
 

                // Each coupon becomes a radio item whose text is CouponName followed directly by
                // Remark and whose value is the coupon's UID.
                for (int i = 0; i < dtCoupon.Rows.Count; i++)
                {
                    ListItem item = new ListItem(dtCoupon.Rows[i]["CouponName"].ToString() + dtCoupon.Rows[i]["Remark"].ToString(),
                        dtCoupon.Rows[i]["UID"].ToString());
                    rblCoupons.Items.Add(item);
                }
            }
            else
            {
                Response.Write(Utils.ShowMsg(resultMsg));
                Response.Write(Utils.Redirect(webSite + "MySecKill.aspx"));
                Response.End();
            }
        }

        /// <summary>
        /// Applies a coupon for the current member and returns one JSON object that merges the
        /// status with the coupon rows.
        /// </summary>
        private void UseCoupon()
        {
            int cid = Utils.ReqIntParams("cid", 0);
            string code = Utils.ReqStrParams("code", "");
            int sid = Utils.ReqIntParams("sid", -1);

            int result = 0;
            string resultCheckIgnoreCoupons = string.Empty;
            int uid = this.CurrentUser.MemberID;

            // sid defaults to -1 and cid to 0 when absent; result and the message come back by
            // reference from CouponDB.
            DataTable dt = CouponDB.UseCoupon(uid, sid, cid, code, ref result, ref resultCheckIgnoreCoupons);
            dt.TableName = "CouponInfo";
            string jsonCouponInfo = MeltaRoJson.DtToJSON(dt);
            // Strips the outer braces of the table JSON so its members can be merged into the
            // object built below. If DtToJSON yields {"CouponInfo":[...]}, the reply reads
            // {"IsValidate":"0","Msg":"...","CouponInfo":[...]}. TrimStart and TrimEnd remove
            // every leading or trailing brace, not just one.
            string json = jsonCouponInfo.TrimStart('{').TrimEnd('}');
            //去掉json结尾的"}"、json开头的"{"
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"IsValidate\":\"" + result.ToString() + "\"");
            sb.Append(",\"Msg\":\"" + resultCheckIgnoreCoupons + "\"");
            sb.Append("," + json + "}");

            Response.Write(sb.ToString());
        }

        /// <summary>
        /// Reverses a coupon use and replies with errorFlag and errorMsg, built from CouponDB's
        /// result and message.
        /// </summary>
        private void CancleCoupon()
        {
            int cid = Utils.ReqIntParams("cid", 0);
            string code = Utils.ReqStrParams("code", "");
            int sid = Utils.ReqIntParams("sid", -1);
            int result = 0;
            string resultCheckIgnoreCoupons = string.Empty;
            int uid = this.CurrentUser.MemberID;

            CouponDB.CancleUseCoupon(uid, sid, cid, ref result, ref resultCheckIgnoreCoupons);
            string json = @"{""errorFlag"":""" + result + @""",""errorMsg"":""" + resultCheckIgnoreCoupons + @"""}";
            Response.Write(json);
        
        }
 

        //获取，配送方式的价格
        public string GetShippingPrice(int shippingID, int areaID)
        {
            // This local CartID hides the field of the same name. That cart's weight, price and
            // quantity feed the price expression stored for the area and shipping method, and
            // CountExpression's result is returned as text.
            string CartID = shoppingCartDB.GetShoppingCartId();
            ShippingPriceDB shippingPriceDB = new ShippingPriceDB();
            string Expression = shippingPriceDB.GetShippingPriceExpression(areaID, shippingID); //运费表达式
            return shippingPriceDB.CountExpression(shoppingCartDB.GetTotalWeight(CartID), shoppingCartDB.GetTotalPrice(CartID), shoppingCartDB.GetTotalQuantity(CartID), Expression);
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            kid = Utils.ReqStrParams("kid", "");
            int couponType = 0;

            if (kid.Length == 0)
            {
                Response.Write(Utils.ShowMsg("非法操作"));
                Response.Redirect(webSite + "MySecKill.aspx");
                Response.End();
            }
            //商店是否关闭
            if (config.ShopStop)
            {
                Response.Write(Utils.ShowMsg(config.ShopStopWords));
                string tourl = webSite + "index." + config.html;
                Response.Write(Utils.Redirect(tourl));
                Response.End();
            }
            string ShippTime = "";


            // ddlDate selects the delivery-time text: 0 any day, 1 weekdays only, 2 rest days
            // only, 3 the date typed into txt_Date. Any other value leaves ShippTime empty.
            switch (Utils.ReqStrParams("ddlDate", "0"))
            {
                case "0":
                    ShippTime = "任意日期";
                    break;
                case "1":
                    ShippTime = "仅工作日";
                    break;
                case "2":
                    ShippTime = "仅休息日";
                    break;
                case "3":
                    ShippTime = Utils.ReqStrParams("txt_Date", "");
                    break;
            }
            string timelength = Utils.ReqStrParams("ddlShippTime", "");
            // A chosen time slot is appended after a full-width space.
            if (!timelength.Equals("")) ShippTime += "　" + timelength;

            MemberDetails member = this.CurrentUser;
            ShippingAreaDB areaDB = new ShippingAreaDB();
            string ReceiverAddress = "";//送货地址
            string ReceiverName = Utils.ReqStrParams("txtRName", "");//收货人姓名
            string ReceiverEmail = Utils.ReqStrParams("txtREmail", "");//收货人Email
            string ReceiverPhone = Utils.ReqStrParams("txtRPhone", "");//收货人电话
            string ReceiverMobile = Utils.ReqStrParams("txtRMobile", "");//收货人手机
            string ReceiverPostalCode = Utils.ReqStrParams("txtRPostalcode", "");
            int TopAreaID = Utils.ReqIntParams("ddlTopAreas", 0);
            int SubAreaID = Utils.ReqIntParams("ddlSubAreas", 0);
            int ThirdAreaID = Utils.ReqIntParams("ddlThirdAreas", 0);
            // The posted region names prefix the street address. ASCII commas in the street
            // address become full-width commas, which leaves ASCII commas only as field separators
            // in the SMS text built after the order.
            ReceiverAddress += Utils.ReqStrParams("regionnames", "") + Utils.ReqStrParams("txtRAddress", "").Replace(",", "，"); //收货人地址

            int isSaveAddr = Utils.ReqIntParams("isSaveAddr", 0);
            int shipAddr = Utils.ReqIntParams("shipAddr", 0);
            string Remark = txtRemark.Text.Trim();
            int payType = Utils.ReqIntParams("rbPayType", 0);//支付方式
            int Shipping = Utils.ReqIntParams("Shipping", 0);//配送方式
            int OrderID = -1;
            string ztd = "";


            // payType 6 is the only value that reads the rbZtd selection; for other payment types
            // ztd stays empty.
            if (payType == 6)
            {
                ztd = Utils.ReqStrParams("rbZtd", "");
            }

            int InvoiceFlag = 0;
            int InvoiceType = -1;
            string invoiceHead = "个人";
            byte invoiceContentType = 1;
            string invoiceContent = string.Empty;
            decimal taxPrice = 0;
            // When an invoice is requested, the head always comes from txtCompanyName, whichever
            // head radio is checked. Content type drops from 1 to 0 only when the "Other" content
            // option is chosen.
            if (chkInvoice.Checked)
            {
                InvoiceFlag = 1;
                invoiceHead = txtCompanyName.Text.Trim();
                invoiceContent = txtInvoiceContent.Text.Trim();
                if (rbtnInvoiceContentOther.Checked)
                    invoiceContentType = 0;

                // config.TaxRate holds two rates separated by '|': index 0 for the general invoice
                // and index 1 for the other type. For example, "0.06|0.17" gives 0.06 for general.
                // Without an invoice, InvoiceType stays -1 and taxPrice stays 0.
                if (rbtnInvoiceTypeGeneral.Checked)
                {
                    InvoiceType = 0;
                    taxPrice = decimal.Parse(config.TaxRate.Split('|')[0].ToString());
                }
                else
                {
                    InvoiceType = 1;
                    taxPrice = decimal.Parse(config.TaxRate.Split('|')[1].ToString());
                }
            }

            decimal scoreRate = config.ScoreRate;

            // Orders from the anonymous member are recorded with sender "admin"; other members use
            // their Code.
            string Sender = "admin";
            if (this.CurrentUser.Name != "anonymous")
            {
                Sender = CurrentUser.Code;
            }
            int useadvancepayment = Utils.ReqIntParams("cbAdvPay", 0);
            string ip = Request.ServerVariables["REMOTE_ADDR"];
            int result = 0;
            string resultMsg = "";

            int resultOrderId = -1;
            string resultOrderNo = "";
            decimal resultProductPrice = 0;
            decimal resultShipPrice = 0;
            decimal resultTotalPrice = 0;
            decimal resultAdvancePayment = 0;
            decimal resultScoreAmount = 0;
            // The stored call decides success through result and returns the order id, number and
            // price breakdown by reference. Only result, resultMsg, resultOrderId, resultOrderNo
            // and resultTotalPrice are used below.
            OrderDB.AddSecKillOrder(member.MemberID, member.Name,ShippTime, ReceiverName, ReceiverMobile, ReceiverPhone, ReceiverEmail,
                      ReceiverAddress, ReceiverPostalCode, TopAreaID, SubAreaID, ThirdAreaID, isSaveAddr,
                      shipAddr, Remark, payType, Shipping, useadvancepayment, InvoiceFlag, InvoiceType, invoiceHead, invoiceContentType,
                      invoiceContent, taxPrice, 1,1, OrderID, ztd, -1, Sender, ip, couponType, ref result,ref resultMsg, ref resultOrderId, ref resultOrderNo,
                      ref resultProductPrice, ref resultShipPrice, ref resultAdvancePayment, ref resultScoreAmount, ref resultTotalPrice);

            // On success the customer gets an email, then an SMS is sent using element 3 of
            // config.PhoneMessage split on '|'. Send errors from both are swallowed, so the
            // redirect to CheckoutSucc.aspx still follows.
            if (result == 0)
            {
                SendOrderEmail(resultOrderId, 0, 0); //发邮件给客户。

                //发短信给收货人
                string tmpStr = "";
                // The SMS text joins order number, total, address, phone and contact with commas;
                // the delivery time is appended only when ShippTime is not empty.
                tmpStr = tmpStr + "订单号:" + resultOrderNo + ",";
                tmpStr = tmpStr + "总费用:" + resultTotalPrice + ",";
                tmpStr = tmpStr + "送货地址:" + ReceiverAddress + ",";
                tmpStr = tmpStr + "电话:" + ReceiverPhone + ",";
                tmpStr = tmpStr + "联系人:" + ReceiverName;
                if (ShippTime.ToString() != "")
                {
                    tmpStr = tmpStr + ",送货时间:" + ShippTime.ToString();
                }
                try
                {
                    base.SendSMSMessage("OrderMake", config.PhoneMessage.Split('|')[3], tmpStr);
                }
                catch
                {

                }
                Response.Write(Utils.Redirect(webSite + "CheckoutSucc.aspx?OrderID=" + resultOrderId)); //购物流程的第3步
                Response.End();
            }
            else
            {
                // On failure the returned message is shown and the buyer comes back to this page
                // with the same kid.
                Response.Write(Utils.ShowMsg(resultMsg));
                Response.Write(Utils.Redirect(webSite + "Checkout_SecKill.aspx?kid="+kid));
                Response.End();
            }

        }

        #region  异步调用方法
        /// <summary>
        /// 获取自提点
        /// </summary>
        private void GetZtds()
        {
            // AreaID is passed straight from the query string, and the reader's rows are
            // serialized under the name Ztd.
            SqlDataReader ztdList = new ZtdDB().GetZtds2(Request.QueryString["AreaID"]);
            string json = MeltaRoJson.DrtToJSON(ztdList, "Ztd");
            Response.Write(json);
        }

        /// <summary>
        /// 获取配送方式
        /// </summary>
        private void GetShipps()
        {
            // Every query value passes through to ShippingDB.GetAreaShippings, with defaults of 0
            // or -1. Only the first result table is returned, serialized under the name Shippings.
            int st = Utils.ReqIntParams("st", 0);
            int aid = Utils.ReqIntParams("aid", -1);
            int AreaIDForPrice = Utils.ReqIntParams("AreaIDForPrice", -1);
            int sid = Utils.ReqIntParams("sid", 0);
            decimal p = Utils.ReqDecParams("p", 0);
            decimal w = Utils.ReqDecParams("w", 0);
            DataSet ds = ShippingDB.GetAreaShippings(st, aid, AreaIDForPrice, sid, p, w);
            DataTable dt = ds.Tables[0];
            dt.TableName = "Shippings";
            string json = MeltaRoJson.DtToJSON(dt);
            Response.Write(json);
        }
        #endregion

        /// <summary>
        /// 发邮件给客户
        /// </summary>
        private void SendOrderEmail(int orderID, int orderpnum, int ordergiftnum)
        {
            // Builds an HTML summary of the order, then places it into email template 3 by
            // replacing [OrderNumber], [Pay] and [Order].
            OrderDB o = new OrderDB();
            OrderDetails orderDetails = o.GetOrderDetails(orderID);//获取订单详情
            

            System.Text.StringBuilder strMessage = new System.Text.StringBuilder();
            strMessage.Append("           <a href='" + webSite + "' target='_blank'>" + config.SiteName + "</a>");
            strMessage.Append("           <br>\r\n" + GetResourceString("OrderEmail_Account") + CurrentUser.Name + "<br>\r\n");
            strMessage.Append("========================================<br>\r\n");
            strMessage.Append("<table>\r\n");
            strMessage.Append("<tr>\r\n");
            strMessage.Append("<td>" + GetResourceString("OrderEmail_Sort") + " </td>\r\n");
            strMessage.Append("<td>" + GetResourceString("OrderEmail_ProductNumber") + " </td>\r\n");
            strMessage.Append("<td>" + GetResourceString("OrderEmail_ProductName") + "     </td>\r\n<td>" + GetResourceString("OrderEmail_Quantity") + "     </td>\r\n");
            strMessage.Append("<td>" + GetResourceString("OrderEmail_UnitPrice") + "     </td>\r\n<td>" + GetResourceString("OrderEmail_SumPrice") + "</td>\r\n");
            strMessage.Append("</tr>\r\n");

            int pNumber = 0;
            int rowNumber = 0;
            // Each item row adds its Quantity to pNumber and gets a 1-based row number; {0:f}
            // formats prices with two decimals.
            SqlDataReader itemReader = o.GetOrderItems(orderID, 1, 0);//商品
            while (itemReader.Read())
            {
                pNumber += int.Parse(itemReader["Quantity"].ToString());
                rowNumber++;
                strMessage.Append("<tr><td valign=top>" + rowNumber.ToString() + "</td><td align=center>" + itemReader["ProductNo"] + "</td><td valign=top>" +
                    itemReader["ProductName"].ToString() + "</td><td align=center valign=top>" + itemReader["Quantity"].ToString() + "</td><td valign=top>" +
                    String.Format("{0:f}", decimal.Parse(itemReader["UnitPrice"].ToString())) + "</td><td valign=top>" +
                    String.Format("{0:f}", decimal.Parse(itemReader["SubPrice"].ToString())) + "</td></tr>\r\n");
            }
            // The reader is closed before the remaining order details are appended.
            itemReader.Close();

            strMessage.Append("</table>----------------------------------------<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_ProductTotalPrice") + "：" + string.Format("{0:f}", orderDetails.ProductPrice) + "<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_ShipPrice") + "：" + string.Format("{0:f}", orderDetails.ShipPrice) + "<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_TotalPrice") + "：" + string.Format("{0:f}", orderDetails.TotalPrice) + "<br>\r\n");
            strMessage.Append("发票税金：" + string.Format("{0:f}", orderDetails.TaxPrice) + "<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_AdvancePayment") + "：" + string.Format("{0:f}", orderDetails.AdvancePayment) + "<br>\r\n");
            strMessage.Append("积分抵现金：" + string.Format("{0:f}", orderDetails.ScoreAmount) + "<br>\r\n");
            strMessage.Append("<br>----------------------------------------<br>\r\n");
            // The amount to pay is the total minus the advance payment, so 120.00 - 30.00 gives
            // 90.00; the same value fills [Pay].
            strMessage.Append(GetResourceString("OrderEmail_Pay") + "：" + string.Format("{0:f}", (orderDetails.TotalPrice - orderDetails.AdvancePayment)) + "<br>\r\n");
            strMessage.Append("----------------------------------------<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_ReceiverName") + "：" + orderDetails.ReceiverName + "<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_Phone") + "：" + orderDetails.ReceiverPhone + "<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_ReceiverAddress") + "：" + orderDetails.ReceiverAddress + "<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_Postalcode") + "：" + orderDetails.ReceiverPostalcode + "<br>\r\n");
            strMessage.Append("送货时间：" + orderDetails.ShipTime + "<br>\r\n");
            strMessage.Append("----------------------------------------<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_OrderTime") + orderDetails.OrderTime.ToString("yyyy-MM-dd HH:mm") + "<br>\r\n");
            strMessage.Append(GetResourceString("OrderEmail_Remark") + orderDetails.Remark + "<br>\r\n");
            //向客户发送邮件
            try
            {
                EmailDB emailDB = new EmailDB();
                // Loading the template and sending both happen inside the try, so a missing
                // template or a failed send is ignored and the order stays placed.
                string emailBody = emailDB.GetEmailDetails(3).Centent;
                emailBody = emailBody.Replace("[OrderNumber]", orderDetails.OrderNo).Replace("[Pay]", String.Format("{0:f}", (orderDetails.TotalPrice - orderDetails.AdvancePayment))).Replace("[Order]", strMessage.ToString());
                base.SendEMail(this.CurrentUser.Email, GetResourceString("OrderInfo"), emailBody);
            }
            catch
            {

            }
        }

    }
}
