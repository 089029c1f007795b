/*
 * Runs the combined-order checkout, which merges several temporary orders, chosen by OrderID and
 * chk_orders, into one final order. Page_Load sends an anonymous or signed-out visitor to login.
 * On a first GET it either answers an Ajax request chosen by the Action query value and ends the
 * response, or binds the cart, gift and payment repeaters. The public getters, read by the markup,
 * total their figures through OrderDB.GetComTotal over the same order ID list from GetOrderIDs. On
 * submit, btnSave_Click rebuilds the address, shipping fee, tax and advance payment from form
 * fields and these getters, stores the order with AddComOrder and redirects to CheckoutSucc.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
    public class ComOrder : WebUIBase
    {
        /// <summary>
        /// Filled from CurrentUser in Page_Load; btnSave_Click relies on this, because the Load
        /// event runs before a postback's click handler.
        /// </summary>
        public MemberDetails member = new MemberDetails();
        public decimal Total = 0;
        public string CartID = "";
        public string favourable = "";
        public decimal NewTotal = 0;
        public string couponsCode = "";
        /// <summary>
        /// Loaded from free-shipping record 1 on every request, before the postback check.
        /// </summary>
        public ShippingFreeDetails shipfree;
        private OrderDB orderDB = new OrderDB();
        private MemberDB memberDB = new MemberDB();
        /// <summary>
        /// pnum and giftNum count the selected orders' items of product type 1 and type 2;
        /// BindComCart sets them.
        /// </summary>
        public int pnum = 0;
        public int giftNum = 0;
        public int totalUsedScore = 0;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtRPhone;
        protected System.Web.UI.WebControls.TextBox txtRMobile;
        protected System.Web.UI.WebControls.TextBox txtRAddress;

        protected System.Web.UI.WebControls.TextBox txtRPostalcode;
        protected System.Web.UI.WebControls.TextBox txtREmail;
        protected System.Web.UI.WebControls.Repeater rptpayment;
        protected System.Web.UI.WebControls.TextBox txt_Date;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.CheckBox chkInvoice;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeGeneral;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeVAT;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadPerson;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadCompany;
        protected System.Web.UI.WebControls.TextBox txtCompanyName;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceContentDetails;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceContentOther;
        protected System.Web.UI.WebControls.TextBox txtInvoiceContent;
        protected System.Web.UI.WebControls.Repeater rptShoppingCart;
        protected System.Web.UI.WebControls.Repeater rptGift;
        protected System.Web.UI.WebControls.Button btnSave;

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string link;
            // A member named anonymous is treated the same as no signed-in user.
            if ((CurrentUser != null) && (CurrentUser.Name != "anonymous"))
            {
                this.member = CurrentUser;
            }
            else
            {
                
                link = "ComOrder.aspx";
                // When config.Static is false, the return link uses the extension from config.html
                // instead of .aspx.
                if (!config.Static)
                {
                    link =  "ComOrder." + config.html;
                }
                // The whole query string is URL-encoded into the return URL, so the selected order
                // IDs survive the login round trip.
                Response.Redirect("/" + WebUIBase.ShopFolder + "Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + link + "?" + Server.UrlEncode(base.Request.QueryString.ToString()));
                return;
            }
            ShippingFreeDB freedb = new ShippingFreeDB();
            shipfree = freedb.GetShippingFreeDetails(1);

            if (!IsPostBack)
            {
                #region Ajax
                // The Ajax branch needs both type and Action. An Action with no matching case
                // writes nothing, and Response.End stops the page markup from rendering after the
                // fragment.
                if ((Request.QueryString["type"] != null) && (Request.QueryString["Action"] != null))
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "GetSubArea":
                            Response.Write(GetSubArea(int.Parse(Request.QueryString["AreaID"])));
                            break;
                        case "GetAddrDetail":
                            GetAddrDetail();
                            break;
                        case "GetZtds":
                            GetZtds();
                            break;
                        case "GetShipps":
                            GetShipps();
                            break;
                        case "GetShoppingCart":
                            ShoppingCartDB scDB = new ShoppingCartDB();
                            System.Data.SqlClient.SqlDataReader sqlDR = scDB.GetItems(scDB.GetShoppingCartId());
                            string GetShoppingCartJson = MeltaRo.DBUtility.MeltaRoJson.DrtToJSON(sqlDR, "Cart");
                            sqlDR.Close();
                            Response.Write(GetShoppingCartJson);
                            break;
                        case "GetAdvancePayment":
                            // Anonymous visitors get 0; otherwise the advance payment balance is
                            // written as plain text.
                            Response.Write(CurrentUser != null && CurrentUser.Name != "anonymous" ? CurrentUser.AdvancePayment + "" : "0");
                            break;
                    }
                    Response.End();

                }
                else
                {
                    BindComCart();
                    BindPayment();
                }
                #endregion
            }
        }

        private void BindComCart()
        {
            string OrderIDs = GetOrderIDs();
            pnum = orderDB.GetQtyByPtype(CurrentUser.MemberID, OrderIDs, 1);
            giftNum = orderDB.GetQtyByPtype(CurrentUser.MemberID, OrderIDs, 2);
            // totalUsedScore adds the score used by the selected orders' items to those orders'
            // gift score.
            totalUsedScore = GetUsedScore() + orderDB.GetComGiftScore(CurrentUser.MemberID, OrderIDs);
            // Each repeater is bound only when its count is above zero, so an empty section has no
            // data source.
            if (pnum > 0)
            {
                this.rptShoppingCart.DataSource = orderDB.GetComCart(CurrentUser.MemberID, OrderIDs, 1);
                this.rptShoppingCart.DataBind();
            }
            if (giftNum > 0)
            {
                this.rptGift.DataSource = orderDB.GetComCart(CurrentUser.MemberID, OrderIDs, 2);
                this.rptGift.DataBind();
            }
        }
        private void BindPayment()
        {
            PaymentDB paymentDB = new PaymentDB();
            System.Data.SqlClient.SqlDataReader sqlDR = paymentDB.GetPayType();
            this.rptpayment.DataSource = sqlDR;
            this.rptpayment.DataBind();
            sqlDR.Close();
        }
        /// <summary>
        /// Rebuilt from the query string on every call, since every getter uses it. Example:
        /// OrderID=12 and chk_orders=15,16 give "12,15,16". Without OrderID the result starts with
        /// a comma, as in ",15,16", and an empty chk_orders adds nothing.
        /// </summary>
        private string GetOrderIDs()
        {
            string OrderIDs = "";
            if(Request.QueryString["OrderID"] != null){
                OrderIDs += Request.QueryString["OrderID"];
            }
            if(Request.QueryString["chk_orders"]!=null && Request.QueryString["chk_orders"]!= ""){
                OrderIDs += "," + Request.QueryString["chk_orders"];
            }
            return OrderIDs;
        }
        /// <summary>
        /// 获取当前临时订单商品总重
        /// </summary>
        /// <returns></returns>
        public decimal GetTotalWeight()
        {
            // GetComTotal returns an object, which passes through its text form on the way to
            // decimal.
            return decimal.Parse(orderDB.GetComTotal(CurrentUser.MemberID,GetOrderIDs(), "Weight").ToString());
        }

        /// <summary>
        /// 当前临时订单购物车内商品总数量
        /// </summary>
        /// <returns></returns>
        public int GetTotalQuantity()
        {
            return (int)orderDB.GetComTotal(CurrentUser.MemberID, GetOrderIDs(), "Quantity");
        }

        /// <summary>
        /// 获取运费价格
        /// </summary>
        /// <param name="shippingID"></param>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public string GetShippingPrice(int shippingID, int areaID)
        {
            ShoppingCartDB scDB = new ShoppingCartDB();
            string ShoppingCartId = scDB.GetShoppingCartId();
            ShippingPriceDB spDB = new ShippingPriceDB();
            string ShippingPriceExpression = spDB.GetShippingPriceExpression(areaID, shippingID);

            // The area's price expression is evaluated with the combined weight, the discounted
            // total and the item count; callers parse the returned text with decimal.Parse.
            return spDB.CountExpression(
                GetTotalWeight(), //重量
                decimal.Parse(GetTotal()), //价格
                GetTotalQuantity(), //数量
                ShippingPriceExpression
                );
        }

       

        /// <summary>
        /// 获取优惠后价格
        /// </summary>
        /// <returns></returns>
        public string GetTotal()
        {
            // The {0:f} format gives two decimals under the current culture, so 12.5 becomes
            // 12.50; callers parse it back to decimal.
            return string.Format("{0:f}", orderDB.GetComTotal(CurrentUser.MemberID, GetOrderIDs(), "ProductPrice"));
        }
        /// <summary>
        /// 获取购物车中可以获得的积分
        /// </summary>
        /// <returns></returns>
        public int GetScore()
        {
            // Points are earned only when config.MarkUnit is 1; any other setting gives 0.
            return (config.MarkUnit == 1) ? (int)orderDB.GetComTotal(CurrentUser.MemberID, GetOrderIDs(), "Score") : 0;
        }

        public int GetUsedScore()
        {
            return int.Parse(orderDB.GetComTotal(CurrentUser.MemberID, GetOrderIDs(), "UsedScore").ToString());
        }

        public decimal GetScoreAmount()
        {
            return decimal.Parse(orderDB.GetComTotal(CurrentUser.MemberID, GetOrderIDs(), "ScoreAmount").ToString());
        }
        
        /// <summary>
        /// 获取商品折扣
        /// </summary>
        /// <returns></returns>
        public string GetDiscount()
        {
            MemberGroupDB memberGroupDB = new MemberGroupDB();
            MemberGroupDetails memberGroupDetails = memberGroupDB.GetMemberGroupDetails(CurrentUser.GroupId);
            // The group's Discount text is returned as stored and passed straight into
            // AddComOrder.
            return memberGroupDetails.Discount;
        }

        /// <summary>
        /// 单条常用收货地址
        /// </summary>
        /// <returns></returns>
        public string GetAddress()
        {
            string strAddress = "";
            int userID = CurrentUser.MemberID;
            ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
            System.Data.SqlClient.SqlDataReader sqlDR = receiverAddressDB.GetReceiverAddresss(userID);
            int i = 1;
            // The count comes from a separate query before the reader is walked, and the reader is
            // closed on both paths. Radio IDs are numbered from 1, and each value is a
            // ReceiverAddressID that btnSave_Click reads back as shipAddr.
            if (receiverAddressDB.GetReceiverAddressCount(userID) > 0)
            {
            while (sqlDR.Read())
            {
                    strAddress += "<input type='radio' id='shipAddr_" + (i++) + "' name='shipAddr' value='" + sqlDR["ReceiverAddressID"] + "' /><label>" + sqlDR["ReceiverAddress"] + " (收货人：" + sqlDR["ReceiverName"] + " 电话：" + sqlDR["ReceiverPhone"] + " 邮编：" + sqlDR["ReceiverZip"] + ")</label><br />";
                }
            }
            sqlDR.Close();
            return strAddress;
            
        }


        /// <summary>
        /// 获取下级地区
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public string GetSubArea(int parentID)
        {
            // The first option has value 0 and acts as the prompt; btnSave_Click treats 0 as no
            // area chosen at that level.
            string strSubAreas = "<option value='0' child='false' ztd='0' hdfk='0'>"+GetResourceString("SelectArea")+"</option>";
            ShippingAreaDB ssAreaDB = new ShippingAreaDB();
            System.Data.SqlClient.SqlDataReader sqlDR = ssAreaDB.GetSubAreasWithHdfk(parentID);
            while (sqlDR.Read())
            {
                // Each option carries attributes for the page script: child is true when HaveChild
                // is 1, and ztd, hdfk and freeleast copy the area's columns.
                strSubAreas += "<option value='" + sqlDR["ShippingAreaID"] + "' child='" + (sqlDR["HaveChild"].ToString() == "1" ? "true" : "false") + "' ztd='" + sqlDR["Ztds"] + "' hdfk='" + sqlDR["hdfk"] + "' freeleast='" + sqlDR["Least"] + "'>" + sqlDR["Name"] + "</option>";
            }
            sqlDR.Close();
            return strSubAreas;
        }
        
        #region 获取指定常用地址详细信息
        /// <summary>
        /// 获取指定常用地址详细信息
        /// </summary>
        private void GetAddrDetail()
        {
            int addrID = int.Parse(Request.QueryString["AddrID"]);
            ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
            // Details are written only when AddrID is one of the current member's own addresses;
            // otherwise the response stays empty.
            bool isOwner = false;
            System.Data.SqlClient.SqlDataReader sqlDR = receiverAddressDB.GetReceiverAddresss(CurrentUser.MemberID);
            while (sqlDR.Read())
            {
                if (sqlDR["ReceiverAddressID"].ToString() == addrID.ToString())
                {
                    isOwner = true;
                    break;
                }
            }
            sqlDR.Close();
            if (!isOwner)
            {
                return;
            }
            System.Data.DataTable dt = receiverAddressDB.GetAddrDetail(addrID);
            // The table name becomes the root name in the JSON output.
            dt.TableName = "Addr";
            string sJSON = MeltaRo.DBUtility.MeltaRoJson.DtToJSON(dt);

            Response.Write(sJSON);
        }
        #endregion
        /// <summary>
        /// 自提点
        /// </summary>
        private void GetZtds()
        {
            ZtdDB ztdDB = new ZtdDB();
            System.Data.SqlClient.SqlDataReader sqlDR = ztdDB.GetZtds2(Request.QueryString["AreaID"]);
            string GetZtdsJSON = MeltaRo.DBUtility.MeltaRoJson.DrtToJSON(sqlDR, "Ztd");
            Response.Write(GetZtdsJSON);
        }

        /// <summary>
        /// 加载配送方式
        /// </summary>
        private void GetShipps()
        {
            ShippingDB sDB = new ShippingDB();
            System.Data.DataTable dt;
            int shipType = int.Parse(Request.QueryString["ShipType"]);

            // For ShipType.ZiTiSite, each method's Price is replaced by the fee computed for
            // AreaIDForPrice. Otherwise the methods come from GetShipsHdfk and may carry an extra
            // fee.
            if (shipType == (int)ShipType.ZiTiSite)
            {//自提
                dt = sDB.GetShippsByAreaID(decimal.Parse(Request.QueryString["AreaID"]));
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["Price"] = GetShippingPrice((int)dt.Rows[i]["ShippingID"],int.Parse(Request.QueryString["AreaIDForPrice"]));
                    
                }
            }
            else
            {//货到付款
                dt = sDB.GetShipsHdfk(decimal.Parse(Request.QueryString["AreaID"]));
                ShippPayDB shippPayDB = new ShippPayDB();
                decimal total = decimal.Parse(GetTotal());
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    SqlDataReader reader = shippPayDB.GetShippPays(int.Parse(Request.QueryString["AreaID"]), (int)dt.Rows[i]["ShippingID"]);
                    // Rows with no ShippPays entry for this area and method keep the Price loaded
                    // from the database. When an entry exists, FeesType 0 adds Fees as a fixed
                    // amount and any other FeesType adds Fees percent of the cart total. Example:
                    // a total of 200 with Fees 3 and FeesType 1 adds 6.
                    if (reader.Read())
                    {
                        dt.Rows[i]["Price"] = GetShippingPrice((int)dt.Rows[i]["ShippingID"], int.Parse(Request.QueryString["AreaIDForPrice"]));
                        dt.Rows[i]["Price"] = decimal.Parse(dt.Rows[i]["Price"].ToString()) + decimal.Parse((int)reader["FeesType"]==0 ? reader["Fees"].ToString() : ((decimal)reader["Fees"] * total / 100).ToString());
                    }
                    reader.Close();
                }
            }
            dt.TableName = "Shippings";
            string GetShippsJSON = MeltaRo.DBUtility.MeltaRoJson.DtToJSON(dt);
            Response.Write(GetShippsJSON);
        }

        /// <summary>
        /// 返回商品赠品信息组合串
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public DataTable GetPresent(string productID)
        {
            return new OrderDB().GetComOrderPresents(CurrentUser.MemberID, GetOrderIDs(), productID);
        }

        /// <summary>
        /// 提交订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {

            // When the shop is marked stopped, the stop message is shown and the visitor is sent
            // to the home page without saving anything.
            if (config.ShopStop)
            {
                Response.Write(Utils.ShowMsg(config.ShopStopWords));
                string link;
                link = "/" + WebUIBase.ShopFolder + "index." + config.html;
                Response.Write(Utils.Redirect(link));
                return;
            }


            string arrivalTime = "";
            // Choices 0 to 2 map to fixed labels and choice 3 takes the typed date; any other
            // value leaves arrivalTime empty. A chosen time slot is appended after a full-width
            // space.
            switch (Request.Form["ddlDate"])
            {
                case "0":
                    arrivalTime = "任意日期";
                    break;
                case "1":
                    arrivalTime = "仅工作日";
                    break;
                case "2":
                    arrivalTime = "仅休息日";
                    break;
                case "3":
                    arrivalTime = (Request.Form["txt_Date"] == null ? "" : Request.Form["txt_Date"]);
                    break;
            }
            if (Request.Form["ddlShippTime"] != null)
            {
                arrivalTime = arrivalTime + "　" + Request.Form["ddlShippTime"];
            }

            ShippingAreaDB ssAreaDB = new ShippingAreaDB();
            string areanames = "";
            string receiverName = Request.Form["txtRName"];
            string receiverEmail = (Request.Form["txtREmail"] != null ? Request.Form["txtREmail"] : "");
            string receiverPhone = (Request.Form["txtRPhone"] != null ? Request.Form["txtRPhone"] : "");
            string receiverMobile = (Request.Form["txtRMobile"] != null ? Request.Form["txtRMobile"] : "");
            string receiverPostalcode = (Request.Form["txtRPostalcode"] != null ? Request.Form["txtRPostalcode"] : "");

            string shippingRegion = "";

            // A missing area list counts as 0, but a value that is present and not numeric makes
            // int.Parse throw.
            int TopAreaID = (Request.Form["ddlTopAreas"] != null ? int.Parse(Request.Form["ddlTopAreas"]) : 0);
            int SubAreaID = (Request.Form["ddlSubAreas"] != null ? int.Parse(Request.Form["ddlSubAreas"]) : 0);
            int ThirdAreaID = (Request.Form["ddlThirdAreas"] != null ? int.Parse(Request.Form["ddlThirdAreas"]) : 0);


            // Example: top area 3, sub area 45 and no third level give "3,45,0"; the free-shipping
            // check below splits this string again.
            shippingRegion = TopAreaID + "," + SubAreaID + "," + ThirdAreaID;

            areanames = ssAreaDB.GetShippingAreaName(TopAreaID) + ",";
            areanames += (SubAreaID != 0 ? ssAreaDB.GetShippingAreaName(SubAreaID) : "") + ",";
            areanames += (ThirdAreaID != 0 ? ssAreaDB.GetShippingAreaName(ThirdAreaID) : "") + ",";

            // Commas in the street address become full-width commas, so the stored value keeps
            // four comma-separated parts: the top, sub and third area names, then the street
            // address. An unused level leaves an empty part.
            areanames += Request.Form["txtRAddress"].Replace(",", "，");

            // The address is saved only when isSaveAddr is 1 and the member is not anonymous. A
            // shipAddr of 0 adds a new address; any other value updates the address with that ID.
            if (Request.Form["isSaveAddr"] == "1" && !(CurrentUser.Name == "anonymous"))
            {
                ReceiverAddressDB receiverAddressDB = new ReceiverAddressDB();
                if (Request.Form["shipAddr"] == "0")
                {//保存收货地址
                    receiverAddressDB.AddReceiverAddress(receiverName, areanames, receiverPostalcode, receiverPhone, receiverMobile, CurrentUser.MemberID, shippingRegion, receiverEmail);
                }
                else
                {
                    receiverAddressDB.UpdateReceiverAddress(int.Parse(Request.Form["shipAddr"]), receiverName, areanames, receiverPostalcode, receiverPhone, receiverMobile, CurrentUser.MemberID, shippingRegion, receiverEmail);
                }
            }
            decimal PayFee = 0M;
            decimal TaxPrice = 0M;
            int PayType = int.Parse(Request.Form["rbPayType"]);
            string ztd = "00";
            decimal ippPrice = 0M;

            int ShippingID = 0;
            int status = 0;
            string Remark = txtRemark.Text.Trim();
            decimal couponsPrice = 0;
            

            ShoppingCartDB SCdb = new ShoppingCartDB();

            decimal Total = decimal.Parse(GetTotal());


            string pattr = "";

            // Pay type 6 has no shipping method, sets status 2 and records the pickup point from
            // rbZtd, keeping 00 when none is sent.
            if (PayType == 6)
            {
                if (Request.Form["rbZtd"] != null)
                {
                    ztd = Request.Form["rbZtd"];
                }
                ippPrice = 0;
                ShippingID = 0;
                status = 2;
            }
            else
            {
                ShippingID = int.Parse(Request.Form["Shipping"]);
                // The fee uses the sub area when one was chosen, else the top area; the third
                // level plays no part in pricing.
                ippPrice = decimal.Parse(GetShippingPrice(ShippingID,SubAreaID==0?TopAreaID:SubAreaID));
                if (PayType == (int)MeltaRo.Utility.PAY_TYPE.ARRIVAL_PAY)//货到付款
                {
                    status = 2;
                    ShippPayDB shippPayDB = new ShippPayDB();
                    SqlDataReader reader = shippPayDB.GetShippPays(SubAreaID==0?TopAreaID:SubAreaID, ShippingID);

                    if (reader.Read())
                    {

                        // Follows the same fee rule as GetShipps: FeesType 0 adds a fixed Fees
                        // amount, otherwise Fees percent of Total.
                        ippPrice += ((int)reader["FeesType"]==0) ? (decimal)reader["Fees"] : (decimal)reader["Fees"] * Total / 100;//计算手续费
                    }
                    reader.Close();
                }
                else
                {
                    status = 0;
                }
            }
            string orderFulls = "";
            int StockoutID = 0;
            string StockoutRemark = "";
            ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
            ShippingFreeDB freeDB = new ShippingFreeDB();
            ShippingFreeDetails freeDetails = new ShippingFreeDetails();
            freeDetails = freeDB.GetShippingFreeDetails(1);
            int shpfree = 0;
            // FreeType 0 never waives shipping, and 1 waives it when Total reaches LeastMoney. Any
            // other value waives it when Total reaches the Least of the sub area, or of the top
            // area if no sub area was chosen. A waiver sets ippPrice to 0, even after a fee was
            // added above, and sets shpfree to 1.
            if (freeDetails.FreeType == 0)
            {
            }
            else if (freeDetails.FreeType == 1)
            {
                //订单金额满￥**包邮
                if (Total >= freeDetails.LeastMoney)
                {
                    ippPrice = 0;
                    shpfree = 1;
                }
            }
            else
            {
                //门店区域达到一定限额运费为零
                if (shippingRegion != "")
                {
                    string topID = shippingRegion.Split(',')[0];
                    string subID = shippingRegion.Split(',')[1];
                    if (subID != "0")
                    {
                        if (Total >= shippingAreaDB.GetShippingAreaLeast(int.Parse(subID)))
                        {
                            ippPrice = 0;
                            shpfree = 1;
                        }
                    }
                    else
                    {
                        if (Total >= shippingAreaDB.GetShippingAreaLeast(int.Parse(topID)))
                        {
                            ippPrice = 0;
                            shpfree = 1;
                        }
                    }
                }
            }
            // couponsPrice is always 0 here, so orderAmount starts at the discounted total.
            decimal orderAmount = Total + couponsPrice;
            if (chkInvoice.Checked)//如果订购发票
            {
                if (rbtnInvoiceTypeGeneral.Checked)//普通发票
                {
                    // config.TaxRate holds two rates separated by |, the first for general
                    // invoices and the second for VAT. Example: an amount of 100 with a rate
                    // string such as "0.05|0.17" gives a tax of 5 or 17.
                    TaxPrice = orderAmount * decimal.Parse(config.TaxRate.Split('|')[0]);
                }
                else
                {
                    TaxPrice = orderAmount * decimal.Parse(config.TaxRate.Split('|')[1]);
                }
                orderAmount += TaxPrice;
            }
            // Shipping is added after tax, so tax is never charged on shipping.
            orderAmount += ippPrice;//包括快递价
            decimal payedAdvPayment = 0; //使用预存款支付的金额

            // With advance payment ticked and a positive balance, the balance covers either the
            // whole amount (status Yifukuan) or part of it (status Weifukuan). Example: a balance
            // of 50 against 120 records 50 as paid. The status set here replaces the one chosen
            // above by pay type.
            if (Request.Form["cbAdvPay"] != null && CurrentUser.Name != "anonymous")
            {
                if (member.AdvancePayment > 0)
                {
                    if (member.AdvancePayment >= orderAmount)
                    {
                        payedAdvPayment = orderAmount; //全部使用预存款支付
                        status = (int)OrderStatus.Yifukuan;
                    }
                    else{
                        payedAdvPayment = member.AdvancePayment;
                        status = (int)OrderStatus.Weifukuan;
                    }
                }
            }

            decimal weight = GetTotalWeight();
            int quantity = GetTotalQuantity();
            int point = GetScore();

            ShippingAreaDB shippingAreaDB2 = new ShippingAreaDB();
            // The area code comes from the top-level area only.
            string areaCode = shippingAreaDB2.GetShippingAreaDetails(TopAreaID).Code;

            // The OrderID query value must be an integer. The full ID list, totals, fees, weight,
            // points, used score and score amount are passed together, with a pay fee of 0,
            // stockout ID 0 and an empty stockout remark.
            int orderID = orderDB.AddComOrder(CurrentUser.MemberID, int.Parse(Request.QueryString["OrderID"]),GetOrderIDs(), arrivalTime, receiverName, receiverPhone, receiverEmail, areanames, receiverPostalcode, Remark, orderAmount, Total, GetDiscount(),
                ippPrice, payedAdvPayment, 0, ShippingID, point, weight, quantity, chkInvoice.Checked, TaxPrice,
                PayFee, PayType, status, "", "", areaCode, orderFulls, StockoutID, StockoutID == 0 ? "" : StockoutRemark, shpfree, 4, pattr, ztd,GetUsedScore(),GetScoreAmount());

            // An invoice row is added only when the order was created and an invoice was
            // requested. Type 0 is general and 1 is VAT, and a personal heading stores a fixed
            // label in place of the company name.
            if (orderID > 0 && chkInvoice.Checked)
            {
                OrderInvoiceDB invoiceDB = new OrderInvoiceDB();
                invoiceDB.AddOrderInvoice(orderID, (rbtnInvoiceTypeGeneral.Checked ? 0 : 1), (rbtnInvoiceHeadPerson.Checked ? "个人" : txtCompanyName.Text.Trim()), rbtnInvoiceContentDetails.Checked, (rbtnInvoiceContentDetails.Checked ? "" : txtInvoiceContent.Text.Trim()));
            }

            // The new order ID is handed to CheckoutSucc, which reads OrderID to show the order's
            // payment summary.
            Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "CheckoutSucc.aspx?OrderID=" + orderID));
            
        }
    }
}
