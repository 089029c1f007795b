/*
 * Lets an administrator place an order on behalf of a member. On the first normal load, Page_Load
 * creates a new GUID cart ID and binds the payment types. After that, the page's script calls back
 * with "type" and "Action" query parameters. Page_Load sends each callback to one handler, which
 * writes a JSON or HTML fragment and then ends the response. The cart handlers give the request's
 * cart ID and member ID to CartDB and render the DataSet that comes back through GetCartInfo.
 * AjaxSubmit collects the delivery, payment and invoice fields, passes them to OrderDB.AddOrder,
 * and emails the receiver when the order succeeds.
 */
namespace MeltaRo.Manage
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;
    using MeltaRo.DBUtility;
    using MeltaRo.Utility;

    public partial class OrderAdd : AdminBase
    {
        /// <summary>
        /// Server controls that match the page markup. The callbacks never read them: AjaxSubmit
        /// takes the same values from the request by their field names.
        /// </summary>
        protected Button btnSubmit;
        protected CheckBox chkInvoice;
        /// <summary>
        /// Set to a new GUID only on the first non-callback load. Callbacks read the cart ID from
        /// the request, so this field stays empty while they run.
        /// </summary>
        public string cartID = "";
        protected HtmlForm Form1;
        protected RadioButton rbtnInvoiceContentDetails;
        protected RadioButton rbtnInvoiceContentOther;
        protected RadioButton rbtnInvoiceHeadCompany;
        protected RadioButton rbtnInvoiceHeadPerson;
        protected RadioButton rbtnInvoiceTypeGeneral;
        protected RadioButton rbtnInvoiceTypeVAT;
        /// <summary>
        /// Filled by BindPayment from the payment-type reader on the initial load.
        /// </summary>
        protected Repeater rptpayment;
        public ShippingFreeDetails shipfree = new ShippingFreeDetails();
        protected TextBox txt_Date;
        protected TextBox txtCompanyName;
        protected TextBox txtInvoiceContent;
        protected TextBox txtQuery;
        protected TextBox txtRAddress;
        protected TextBox txtREmail;
        protected TextBox txtRemark;
        protected TextBox txtRMobile;
        protected TextBox txtRName;
        protected TextBox txtRPhone;
        protected TextBox txtRPostalcode;

        /// <summary>
        /// Adds products to the cart and writes back the re-rendered cart HTML, or CartDB's error
        /// text. The pid, gid and qty values stay raw strings, so CartDB.AddCartItem parses them.
        /// ptype defaults to 1 and mid defaults to -1 when they are absent.
        /// </summary>
        private void AddCartItem()
        {
            string reply = "";
            string productIDStr = Utils.ReqStrParams("pid", "");
            string goodsIDStr = Utils.ReqStrParams("gid", "");
            string qtyStr = Utils.ReqStrParams("qty", "");
            int ptype = Utils.ReqIntParams("ptype", 1);
            int memberID = Utils.ReqIntParams("mid", -1);
            string ShoppingCartID = Utils.ReqStrParams("cartID", "");
            int errorFlag = 0;
            string info = "";
            // errorFlag and info come back by ref. Zero means success and the DataSet holds the
            // cart in the table layout that GetCartInfo expects. Any other value means info holds
            // a message for the client.
            DataSet cartInfo = CartDB.AddCartItem(ShoppingCartID, memberID, productIDStr, goodsIDStr, qtyStr, ptype, ref errorFlag, ref info);
            if (errorFlag == 0)
            {
                reply = this.GetCartInfo(cartInfo);
            }
            else
            {
                reply = info;
            }
            // The caller gets either cart HTML or a plain message in the same body, with no flag
            // to tell them apart.
            base.Response.Write(reply);
        }

        /// <summary>
        /// The repeater reads rows straight from the open SqlDataReader during DataBind. The reader
        /// can therefore only be closed after binding; closing it earlier would leave nothing to
        /// bind.
        /// </summary>
        private void BindPayment()
        {
            PaymentDB bll = new PaymentDB();
            SqlDataReader payType = bll.GetPayType();
            this.rptpayment.DataSource = payType;
            this.rptpayment.DataBind();
            payType.Close();
        }

        /// <summary>
        /// Returns option tags for the brands of the given categories. The first option has value 0
        /// and stands for all brands. The reader is closed only after every row has been appended.
        /// </summary>
        public string BindBrand(string categoryIDs)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<option value='0'>所有品牌</option>");
            SqlDataReader dr = new BrandDB().GetCatBrand(categoryIDs);
            while (dr.Read())
            {
                builder.Append("<option value='" + dr["BrandID"] + "' >" + dr["BrandName"] + "</option>");
            }
            dr.Close();
            return builder.ToString();
        }

        /// <summary>
        /// Builds a category dropdown with a leading all-categories option of value 0. Each row is
        /// indented by its Depth column: for example, Depth 2 gives two full-width spaces and then
        /// the tree glyph before the name.
        /// </summary>
        public string BindCategories()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<option value='0'>所有类别</option>");
            CategoryDB zdb = new CategoryDB();
            DataTable sortCategories = zdb.GetSortCategories(0, true, false, false, false, false, false);
            for (int i = 0; i < sortCategories.Rows.Count; i++)
            {
                string indent = "";
                // The cast means Depth must come back as a boxed int. Any other column type throws
                // InvalidCastException here.
                for (int j = 0; j < ((int) sortCategories.Rows[i]["Depth"]); j++)
                {
                    indent = indent + "　";
                }
                builder.Append("<option value='" + sortCategories.Rows[i]["CategoryID"].ToString() + "'>" + indent + "├" + sortCategories.Rows[i]["Name"].ToString() + "</option>");
            }
            sortCategories.Clear();
            return builder.ToString();
        }

        /// <summary>
        /// Renders the cart as HTML. It expects at least five tables: table 0 holds the cart lines,
        /// table 3 the suppliers, and table 4 one summary row. It writes one pptable per supplier,
        /// and only the first one gets the column header. If table 4 has no rows, every total stays
        /// at zero.
        /// </summary>
        private string GetCartInfo(DataSet dsCart)
        {
            int totalNumber = 0;
            decimal totalMoney = 0M;
            int totalScore = 0;
            decimal totalLessMoney = 0M;
            int goodsNumber = 0;
            decimal totalWeight = 0M;
            DataTable cartItems = dsCart.Tables[0];
            DataTable table2 = dsCart.Tables[1];
            DataTable table3 = dsCart.Tables[2];
            DataTable suppliers = dsCart.Tables[3];
            // The summary row is optional. Utils.Parse falls back to 0 for each total it cannot
            // read, so a missing or empty value shows as zero and does not throw.
            if (dsCart.Tables[4].Rows.Count > 0)
            {
                DataRow row = dsCart.Tables[4].Rows[0];
                goodsNumber = Utils.Parse<int>(row["goodsnumber"], 0);
                totalNumber = Utils.Parse<int>(row["totalnumber"], 0);
                totalMoney = Utils.Parse<decimal>(row["TotalMoney"], 0M);
                totalScore = Utils.Parse<int>(row["totalscore"], 0);
                totalLessMoney = Utils.Parse<decimal>(row["TotalLessMoney"], 0M);
                totalWeight = Utils.Parse<decimal>(row["totalweight"], 0M);
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < suppliers.Rows.Count; i++)
            {
                builder.Append("<table class=\"pptable\">");
                if (i == 0)
                {
                    builder.Append("<tr ><th class=\"row1\" >缩略图</th><th class=\"row2\" >商品名称</th><th class=\"row3\">积分</th><th class=\"row4\">本店价</th><th class=\"row5\"><span title=\"在本店价基础上再优惠\">&nbsp;&nbsp;&nbsp;优惠&nbsp;&nbsp;&nbsp;</span></th><th class=\"row6\">数量</th><th class=\"row7\">操作</th></ul>");
                }
                // Picks the cart lines that belong to the current supplier by filtering table 0 on
                // SupplierID. A supplier with no matching lines still gets its table and summary
                // block.
                DataRow[] supplierItems = cartItems.Select("supplierid=" + suppliers.Rows[i]["SupplierID"].ToString());
                for (int j = 0; j < supplierItems.Length; j++)
                {
                    builder.Append("<tr>");
                    builder.Append(string.Concat(new object[] { "<td class=\"row00\"><a href='", this.webSite, "products/product-", supplierItems[j]["ProductID"], ".", base.config.html, "' target=\"_blank\"><img width=\"50\" height=\"50\" src=\"", this.webSite, "upload/productimg/", supplierItems[j]["ImgFolder"], supplierItems[j]["ProductImg"], "\" /></a></td>" }));
                    builder.Append(string.Concat(new object[] { "<td class=\"row11\"><p><span class=\"name\"><a href='", this.webSite, "products/product-", supplierItems[j]["ProductID"], ".", base.config.html, "' target=\"_blank\">", HttpUtility.HtmlEncode(supplierItems[j]["ProductName"].ToString()) }));
                    builder.Append("<span style=\"color:Red;\">");
                    builder.Append((supplierItems[j]["RuleName"].ToString() != "") ? ("(" + HttpUtility.HtmlEncode(supplierItems[j]["RuleName"].ToString()) + ")") : "");
                    builder.Append(string.Concat(new object[] { "</span><span id=\"remark_", supplierItems[j]["RecordID"], "\" style=\"color:Red;\">", HttpUtility.HtmlEncode(supplierItems[j]["remark"].ToString()), "</span></a></span></p></td>" }));
                    builder.Append("<td class=\"row22\">" + supplierItems[j]["Score"] + "</td>");
                    builder.Append("<td class=\"row33 pmtprice\">" + string.Format("{0:f2}", supplierItems[j]["pmtprice"]) + "</td>");
                    builder.Append("<td class=\"row44 lessmoney\">" + string.Format("{0:f2}", supplierItems[j]["LessMoney"]) + "</td>");
                    builder.Append("<td class=\"row55\">");
                    builder.Append(string.Concat(new object[] { "<img src='/", this.ShopFolder, "Template/", base.config.TemplateFolder, "/images/cart_reduce.gif' alt='减少' title='减少数量' class=\"hand\" id=\"reduce_", supplierItems[j]["RecordID"], "\" />" }));
                    // Quantity is shown in delivery units when IsDlvUnit is non-zero. For example,
                    // Quantity 12 with DlvUnit 6 shows 2 followed by "×6"; with IsDlvUnit 0 it
                    // divides by 1 and shows 12. The division is integer, so a remainder is
                    // dropped. The IsDlvUnit and DlvUnit attributes let the client convert its
                    // input back.
                    builder.Append(string.Concat(new object[] { "<input name=\"quantity\" type=\"text\" class='", supplierItems[j]["ProductID"], "' style=\"text-align: center; width:30px;\" id=\"quantity_", supplierItems[j]["RecordID"], "\" value='", ((int) supplierItems[j]["Quantity"]) / (((int) supplierItems[j]["IsDlvUnit"]) == 0 ? 1 : ((int) supplierItems[j]["DlvUnit"])), "' size=\"5\" maxlength=\"5\" IsDlvUnit='", supplierItems[j]["IsDlvUnit"], "' DlvUnit='", supplierItems[j]["DlvUnit"], "' />", (((((int) supplierItems[j]["IsDlvUnit"]) != 0) && (((int) supplierItems[j]["DlvUnit"]) != 1)) ? ("×" + supplierItems[j]["DlvUnit"]) : "") }));
                    builder.Append(string.Concat(new object[] { "<img src='/", this.ShopFolder, "Template/", base.config.TemplateFolder, "/images/cart_add.gif' alt='增加' title='增加数量' class=\"hand\" id=\"add_", supplierItems[j]["RecordID"], "\" />" }));
                    // Hidden inputs carry each line's price, record, score, product, goods and
                    // minimum values, so the client can recompute totals and send updates without
                    // another lookup.
                    builder.Append("<input type=\"hidden\" name=\"memberPrice\" value='" + string.Format("{0:f2}", supplierItems[j]["pmtprice"]) + "' />");
                    builder.Append("<input type=\"hidden\" name=\"recordID\" value='" + supplierItems[j]["RecordID"] + "' />");
                    builder.Append(string.Concat(new object[] { "<input type=\"hidden\" name=\"score_", supplierItems[j]["RecordID"], "\" value='", supplierItems[j]["Score"], "' />" }));
                    builder.Append(string.Concat(new object[] { "<input type=\"hidden\" name=\"productID\" id='pid_", supplierItems[j]["RecordID"], "' value='", supplierItems[j]["ProductID"], "' />" }));
                    builder.Append("<input type=\"hidden\" name=\"gid\" value='" + supplierItems[j]["GoodsID"] + "' />");
                    // The minimum purchase is converted to the same unit as the displayed
                    // quantity. For example, MiniBuyNum 12 with DlvUnit 6 gives 2, so the client
                    // can compare it directly with the quantity box.
                    builder.Append(string.Concat(new object[] { "<input type=\"hidden\" name=\"min\" id=\"min_", supplierItems[j]["RecordID"], "\" value='", ((int) supplierItems[j]["IsDlvUnit"]) == 0 ? ((int) supplierItems[j]["MiniBuyNum"]) : (((int) supplierItems[j]["MiniBuyNum"]) / ((int) supplierItems[j]["DlvUnit"])), "' /></td>" }));
                    builder.Append("<td class=\"row66\"><a class=\"delpdt\" href='javascript:void(0);'>取消此商品</a></td></tr>");
                }
                // The summary block is added inside every supplier's table, but it uses the
                // whole-cart totals from table 4. With two suppliers, the same totals appear
                // twice.
                builder.Append("<tr>");
                builder.Append("<td colspan=\"7\" style=\"background:#eee\">");
                builder.Append("<div style=\"text-align:right;margin:10px;\">");
                builder.Append("<div class=\"clear hide\" style=\"text-align:right; padding:16px 10px 10px; color:#000000; font-weight:normal; zoom:1;\">");
                builder.Append(string.Concat(new object[] { "<b>", base.GetResourceString("Total"), ": </b><font size=\"3\" color=\"#ff6600\"><span id=\"total\">", string.Format("{0:f}", totalMoney), "</span></font>&nbsp;&nbsp;" }));
                // The original amount adds the discount back on. For example, TotalMoney 90 and
                // TotalLessMoney 10 show an original total of 100.
                builder.Append("<div id=\"favourable\" style=\"float:right;\"><b>原始金额：</b><span id=originaltotal>" + string.Format("{0:f}", totalMoney + totalLessMoney) + "</span></div></div>");
                builder.Append("重量总计：<span id=\"totalweight\">" + string.Format("{0:f2}", totalWeight) + "</span>&nbsp");
                builder.Append("商品数量：<span id=\"total_quantity\">" + totalNumber + "</span>&nbsp;&nbsp");
                // Points are shown only when config.MarkUnit is 1.
                if (base.config.MarkUnit == 1)
                {
                    builder.Append("赠送积分：<span id=\"totalScore\">" + totalScore + "</span>&nbsp;&nbsp");
                }
                builder.Append("<br/><br/>");
                builder.Append("商品总金额：<span id=\"ptotalPrice\">" + string.Format("{0:f2}", totalMoney + totalLessMoney) + "</span>元&nbsp;");
                // Shipping, tax and advance payment are written as 0. This method never computes
                // them; the span ids are the only hooks for those values.
                builder.Append("+ 配送费用：<span id=\"shipPrice\">0</span>元<span id=\"freeTip\" style=\"color:#ff0000; display:none;\">(免运费)</span>&nbsp;");
                builder.Append("+ 发票税金：<span id=\"taxPrice\">0</span>元&nbsp;");
                builder.Append("- 预付款：<span id=\"advPrice\">0</span>元");
                builder.Append(" - 优惠金额：<span id=\"pmtPrice\">" + string.Format("{0:f2}", totalLessMoney) + "</span>元<br/><br/>");
                // The payable amount shown here is TotalMoney alone, because none of the zero
                // placeholders are added in.
                builder.Append("应付总金额：<span id=\"lefttotal\" class=\"RedWeight\" style=\"font-size:16px; font-family:Arial;\">" + string.Format("{0:f2}", totalMoney) + "</span> 元");
                builder.Append("</div>");
                builder.Append("</td>");
                builder.Append("</tr>");
                builder.Append("</table>");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Looks up a member from the "query" value and writes JSON for the first matching row
        /// only. With no rows, the reply is {"Exist":"false"}. The JSON is built by hand, and only
        /// the name and group name have their double quotes escaped.
        /// </summary>
        private void GetMemberInfo()
        {
            string reply = "{\"Exist\":\"false\"}";
            int pageCount = 1;
            // pageCount is passed by ref to satisfy the signature, and its value is never read
            // afterwards.
            DataTable memberInfo = MemberDB.GetMemberInfo(base.Request.QueryString["query"], ref pageCount);
            if (memberInfo.Rows.Count > 0)
            {
                string memberJson = "{";
                memberJson = memberJson + "\"MemberID\":\"" + memberInfo.Rows[0]["MemberID"] + "\"";
                memberJson = memberJson + ",\"MemberName\":\"" + memberInfo.Rows[0]["Name"].ToString().Replace("\"", "\\\"") + "\"";
                memberJson = memberJson + ",\"GroupId\":\"" + memberInfo.Rows[0]["GroupId"] + "\"";
                memberJson = memberJson + ",\"GroupName\":\"" + Utils.Parse<string>(memberInfo.Rows[0]["GroupName"], "").Replace("\"", "\\\"") + "\"";
                memberJson = memberJson + ",\"Discount\":\"" + Utils.Parse<string>(memberInfo.Rows[0]["Discount"], "") + "\"";
                memberJson = memberJson + ",\"AdvancePayment\":\"" + memberInfo.Rows[0]["AdvancePayment"] + "\"";
                memberJson = memberJson + ",\"Score\":\"" + memberInfo.Rows[0]["Score"] + "\"";
                memberJson = memberJson + "}";
                reply = "{\"Exist\":\"true\",\"MemberInfo\":" + memberJson + "}";
            }
            base.Response.Write(reply);
        }

        /// <summary>
        /// Writes one radio button per saved receiver address of member mid, with ids numbered from
        /// shipAddr_1. Each value is the ReceiverAddressID, which AjaxSubmit later reads back as
        /// shipAddr. A member with no addresses gets an empty response body.
        /// </summary>
        public void GetAddress()
        {
            string addressRadios = "";
            int memberID = Utils.ReqIntParams("mid", -1);
            ReceiverAddressDB edb = new ReceiverAddressDB();
            SqlDataReader receiverAddresss = edb.GetReceiverAddresss(memberID);
            int addrNo = 1;
            if (receiverAddresss.HasRows)
            {
                while (receiverAddresss.Read())
                {
                    addressRadios = addressRadios + "<input type='radio' id='shipAddr_" + addrNo++ + "' name='shipAddr' value='" + HttpUtility.HtmlAttributeEncode(receiverAddresss["ReceiverAddressID"].ToString()) + "' /><label>" + HttpUtility.HtmlEncode(receiverAddresss["ReceiverAddress"].ToString()) + " (收货人：" + HttpUtility.HtmlEncode(receiverAddresss["ReceiverName"].ToString()) + " 电话：" + HttpUtility.HtmlEncode(receiverAddresss["ReceiverPhone"].ToString()) + " 邮编：" + HttpUtility.HtmlEncode(receiverAddresss["ReceiverZip"].ToString()) + ")</label><br />";
                }
            }
            receiverAddresss.Close();
            base.Response.Write(addressRadios);
        }

        /// <summary>
        /// Returns the sign of the session's currency. On the first call in a session it stores the
        /// default currency ID as a string, and later calls reuse that value. int.Parse then turns
        /// it back into the ID for the lookup.
        /// </summary>
        public string GetCurrencySign()
        {
            CurrencyDB edb = new CurrencyDB();
            HttpContext context = HttpContext.Current;
            HttpSessionState session = context.Session;
            if (session["Currency"] == null)
            {
                session["Currency"] = edb.GetCurrentyID().ToString();
            }
            string currencyID = session["Currency"].ToString();
            return edb.GetDefaultCurrencySign(int.Parse(currencyID));
        }

        /// <summary>
        /// Builds option tags for the child areas of parentID, starting with a placeholder of value
        /// 0 marked as having no children. Each option carries child, ztd, hdfk and freeleast
        /// attributes for the client to read. child is "true" only when HaveChild is the string
        /// "1".
        /// </summary>
        public string GetSubArea(int parentID)
        {
            string options = "<option value='0' child='false' ztd='0' hdfk='0'>" + base.GetResourceString("SelectArea") + "</option>";
            ShippingAreaDB ddb = new ShippingAreaDB();
            SqlDataReader subAreasWithHdfk = ddb.GetSubAreasWithHdfk(parentID);
            while (subAreasWithHdfk.Read())
            {
                options = string.Concat(new object[] { options, "<option value='", subAreasWithHdfk["ShippingAreaID"], "' child='", (subAreasWithHdfk["HaveChild"].ToString() == "1") ? "true" : "false", "' ztd='", subAreasWithHdfk["Ztds"], "' hdfk='", subAreasWithHdfk["hdfk"], "' freeleast='", subAreasWithHdfk["Least"], "'>", subAreasWithHdfk["Name"], "</option>" });
            }
            subAreasWithHdfk.Close();
            return options;
        }

        /// <summary>
        /// Passes the raw AreaID query value to GetZtds2 and writes the rows as JSON under the name
        /// "Ztd".
        /// </summary>
        private void GetZtds()
        {
            ZtdDB edb = new ZtdDB();
            SqlDataReader ztds = edb.GetZtds2(base.Request.QueryString["AreaID"]);
            string json = MeltaRoJson.DrtToJSON(ztds, "Ztd");
            base.Response.Write(json);
        }

        /// <summary>
        /// Writes the shipping methods available for an area as JSON. Missing parameters default to
        /// 0 or -1. p and w carry the order's total price and weight, which GetAreaShippings
        /// receives as totalPrice and weightResult.
        /// </summary>
        private void GetShipps()
        {
            int shippingFreeID = Utils.ReqIntParams("st", 0);
            int areaID = Utils.ReqIntParams("aid", -1);
            int areaIDForPrice = Utils.ReqIntParams("AreaIDForPrice", -1);
            int supplierID = Utils.ReqIntParams("sid", 0);
            decimal totalPrice = Utils.ReqDecParams("p", 0M);
            decimal weightResult = Utils.ReqDecParams("w", 0M);
            DataSet set = ShippingDB.GetAreaShippings(shippingFreeID, areaID, areaIDForPrice, supplierID, totalPrice, weightResult);
            DataTable table = set.Tables[0];
            // The table is named before it is serialized, as GetAddrDetail also does with "Addr".
            table.TableName = "Shippings";
            string json = MeltaRoJson.DtToJSON(table);
            base.Response.Write(json);
        }

        /// <summary>
        /// Empties the cart named by the CartID query value and writes no reply body.
        /// </summary>
        private void ClearCart()
        {
            string cartID = base.Request.QueryString["CartID"];
            ShoppingCartDB edb = new ShoppingCartDB();
            edb.ClearCart(cartID);
        }

        private void GetAddrDetail()
        {
            // int.Parse throws if AddrID is missing or not numeric, so this handler needs a valid
            // address ID.
            int addrID = int.Parse(base.Request.QueryString["AddrID"]);
            ReceiverAddressDB edb = new ReceiverAddressDB();
            DataTable addrDetail = edb.GetAddrDetail(addrID);
            addrDetail.TableName = "Addr";
            string json = MeltaRoJson.DtToJSON(addrDetail);
            base.Response.Write(json);
        }

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Calls base.OnInit first so the admin base class is set up before the local
        /// initialization runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.InitializeComponent();
        }

        /// <summary>
        /// The power check runs before every request, callbacks included, so no handler can be
        /// reached without the OrderAdd power.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            base.CheckPower(base.CurrentAdmin.Powers.OrderAdd);
            if (!base.IsPostBack)
            {
                // A request counts as a callback only when both "type" and "Action" are present.
                // Only Action's value is inspected. An unknown Action still reaches Response.End
                // and gets an empty reply.
                if ((base.Request.QueryString["type"] != null) && (base.Request.QueryString["Action"] != null))
                {
                    string reply;
                    string queryType;
                    string queryKey;
                    int productID;
                    switch (base.Request.QueryString["Action"])
                    {
                        case "GetMemberInfo":
                            this.GetMemberInfo();
                            break;

                        case "GetAddress":
                            this.GetAddress();
                            break;

                        case "GetAddrDetail":
                            this.GetAddrDetail();
                            break;

                        case "GetZtds":
                            this.GetZtds();
                            break;

                        case "GetShipps":
                            this.GetShipps();
                            break;

                        case "ClearCart":
                            this.ClearCart();
                            break;

                        // Looks up one product. QueryType "1" treats QueryKey as a product number;
                        // any other value parses QueryKey as a product ID, and int.Parse throws if
                        // it is not numeric. A ProductID of 0, from either the lookup or the
                        // returned details, produces the not-found reply.
                        case "QueryProduct":
                        {
                            ProductDB edb = new ProductDB();
                            reply = "{'Exist':'false','Product':[]}";
                            queryType = base.Request.QueryString["QueryType"];
                            queryKey = base.Request.QueryString["QueryKey"];
                            productID = 0;
                            if (queryType == "1")
                            {
                                productID = edb.GetProductIDByNo(queryKey);
                            }
                            else
                            {
                                productID = int.Parse(queryKey);
                            }
                            if (productID != 0)
                            {
                                ProductDetails productDetails = edb.GetProductDetails(productID);
                                if (productDetails.ProductID == 0)
                                {
                                    reply = "{'Exist':'false','Product':[]}";
                                }
                                else
                                {
                                    reply = string.Concat(new object[] { "{'Exist':'true',\"Product\":[{\"ProductID\":\"", productDetails.ProductID, "\",\"ProductName\":\"", productDetails.ProductName.Replace("\"", "\\\""), "\",\"ProductNo\":\"", productDetails.ProductNo, "\",\"MemberPrice\":\"", productDetails.MemberPrice, "\",\"Storage\":\"", productDetails.Storage, "\",\"IsDiscount\":\"", productDetails.IsDiscount, "\",\"MiniBuyNum\":\"", productDetails.MiniBuyNum, "\",\"Status\":\"", productDetails.Status, "\",\"Spec\":\"", productDetails.Spec, "\",\"SpecDesc\":\"", productDetails.SpecDesc, "\"}]}" });
                                }
                            }
                            base.Response.Write(reply);
                            break;
                        }
                        case "AddCartItem":
                            this.AddCartItem();
                            break;

                        case "UpdateCartNum":
                            this.UpdateCartNum();
                            break;

                        case "LookCart":
                            this.LookCart();
                            break;

                        case "AjaxSubmit":
                            this.AjaxSubmit();
                            break;
                    }
                    // Response.End stops the page here, so only the handler's fragment is sent
                    // back and the page markup is never rendered for a callback.
                    base.Response.End();
                }
                else
                {
                    // A new GUID starts a fresh cart for each normal page load. Later callbacks
                    // from this page must echo it back as cartID.
                    this.cartID = Guid.NewGuid().ToString();
                    this.BindPayment();
                }
            }
        }

        /// <summary>
        /// Writes the current cart for member mid and cart cartID as HTML, or CartDB's error text.
        /// The success and error paths match AddCartItem.
        /// </summary>
        private void LookCart()
        {
            string reply = "";
            int memberID = Utils.ReqIntParams("mid", -1);
            string ShoppingCartID = Utils.ReqStrParams("cartID", "");
            int errorFlag = 0;
            string info = "";
            DataSet cartInfo = CartDB.GetCartInfo(memberID, ShoppingCartID, ref errorFlag, ref info);
            if (errorFlag == 0)
            {
                reply = this.GetCartInfo(cartInfo);
            }
            else
            {
                reply = info;
            }
            base.Response.Write(reply);
        }

        /// <summary>
        /// 后台提交订单：以页面所填的会员(mid)、购物车(cartID)、收货、配送、支付、发票各项下单（同前台 Checkout）
        /// </summary>
        private void AjaxSubmit()
        {
            // Builds the delivery-time text from ddlDate. "0" to "2" map to fixed phrases and "3"
            // uses the custom txt_Date value. Any other value leaves it empty.
            string sTime = "";
            switch (Utils.ReqStrParams("ddlDate", "0"))
            {
                case "0":
                    sTime = "任意日期";
                    break;
                case "1":
                    sTime = "仅工作日";
                    break;
                case "2":
                    sTime = "仅休息日";
                    break;
                case "3":
                    sTime = Utils.ReqStrParams("txt_Date", "");
                    break;
            }
            string chooseTime = Utils.ReqStrParams("ddlShippTime", "");
            if (chooseTime != "")
            {
                sTime += "　" + chooseTime;
            }

            string shoppingCartID = Utils.ReqStrParams("cartID", "");
            int memberID = Utils.ReqIntParams("mid", -1);
            // The member name is looked up here and passed to AddOrder together with the member
            // ID.
            string memberName = MemberDB.GetMemberNameByMemberID(memberID);

            string receiverName = Utils.ReqStrParams("txtRName", "");
            string receiverEmail = Utils.ReqStrParams("txtREmail", "");
            string receiverPhone = Utils.ReqStrParams("txtRPhone", "");
            string receiverMobile = Utils.ReqStrParams("txtRMobile", "");
            string receiverPostalcode = Utils.ReqStrParams("txtRPostalcode", "");
            // The region names are placed in front of the street address. ASCII commas in the
            // typed address become full-width commas.
            string receiverAddress = Utils.ReqStrParams("regionnames", "") + Utils.ReqStrParams("txtRAddress", "").Replace(",", "，");
            int topAreaID = Utils.ReqIntParams("ddlTopAreas", 0);
            int subAreaID = Utils.ReqIntParams("ddlSubAreas", 0);
            int thirdAreaID = Utils.ReqIntParams("ddlThirdAreas", 0);
            int isSaveAddr = Utils.ReqIntParams("isSaveAddr", 0);
            int shipAddr = Utils.ReqIntParams("shipAddr", 0);
            string remark = Utils.ReqStrParams("txtRemark", "").Trim();

            int payType = Utils.ReqIntParams("rbPayType", 0);
            int shipType = Utils.ReqIntParams("Shipping", 0);
            int useAdvPay = Utils.ReqIntParams("cbAdvPay", 0);
            int sid = Utils.ReqIntParams("sid", 0);
            int ztdID = 0;
            // The rbZtd value is read only when payType is 6. For every other payment type, ztdID
            // stays 0.
            if (payType == 6)
            {
                ztdID = Utils.ReqIntParams("rbZtd", 0);
            }

            // The invoice defaults stand when chkInvoice is absent: no invoice, type -1, the
            // personal head, detailed content, and a tax rate of 0.
            int needInvoice = 0;
            int invoiceType = -1;
            string invoiceHead = "个人";
            byte isDetails = 1;
            string invoiceContent = string.Empty;
            decimal taxRate = 0;
            if (Utils.ReqStrParams("chkInvoice", "") != "")
            {
                needInvoice = 1;
                // The company name replaces the default head only when the InvoiceHead radio value
                // equals the company radio's id. Otherwise the head stays "个人".
                if (Utils.ReqStrParams("InvoiceHead", "") == "rbtnInvoiceHeadCompany")
                {
                    invoiceHead = Utils.ReqStrParams("txtCompanyName", "").Trim();
                }
                invoiceContent = Utils.ReqStrParams("txtInvoiceContent", "").Trim();
                if (Utils.ReqStrParams("InvoiceContent", "") == "rbtnInvoiceContentOther")
                {
                    isDetails = 0;
                }
                if (Utils.ReqStrParams("InvoiceType", "") == "rbtnInvoiceTypeVAT")
                {
                    invoiceType = 1;
                    // config.TaxRate holds two rates separated by a vertical bar. Index 1 is used
                    // for VAT and index 0 for the general type; for example, "0.06|0.17" gives
                    // 0.17 for VAT. decimal.Parse throws if the chosen part is missing or not
                    // numeric.
                    taxRate = decimal.Parse(config.TaxRate.Split('|')[1]);
                }
                else
                {
                    invoiceType = 0;
                    taxRate = decimal.Parse(config.TaxRate.Split('|')[0]);
                }
            }

            string remoteIp = Request.ServerVariables["REMOTE_ADDR"];
            int errorFlag = 0;
            string message = "";
            int orderID = 0;
            string orderNo = "";
            decimal usedScore = 0;
            decimal scoreMoney = 0;
            decimal advancePayment = 0;
            decimal pdtPrice = 0;
            decimal totalPrice = 0;

            // AddOrder does the whole placement from the cart and reports back by ref. Besides
            // errorFlag and message, only orderID, orderNo and totalPrice are used afterwards. The
            // admin's ID and name are passed as the creator.
            OrderDB.AddOrder(shoppingCartID, memberID, sTime, receiverName, receiverMobile, receiverPhone,
                receiverEmail, receiverAddress, receiverPostalcode, topAreaID, subAreaID, thirdAreaID, isSaveAddr,
                shipAddr, remark, payType, shipType, useAdvPay, needInvoice, invoiceType, invoiceHead,
                isDetails, invoiceContent, taxRate, 1, 1, ztdID, "", CurrentAdmin.AdminID,
                "admin", remoteIp, sid, memberName, "", CurrentAdmin.AdminName,
                ref errorFlag, ref message, ref orderID, ref orderNo, ref usedScore, ref scoreMoney,
                ref advancePayment, ref pdtPrice, ref totalPrice);

            // The email is sent only when the order succeeds and an email address was given. It is
            // sent before the JSON reply is written.
            if (errorFlag == 0)
            {
                if (receiverEmail != "")
                {
                    SendOrderEmail(orderID, 0, 0, receiverEmail);
                }
                Response.Write("{\"Flag\":\"0\",\"OrderID\":\"" + orderID + "\",\"OrderNo\":\"" + orderNo + "\",\"TotalPrice\":\"" + string.Format("{0:f2}", totalPrice) + "\"}");
            }
            else
            {
                // Backslashes are escaped before double quotes, so the backslashes added for the
                // quotes are not doubled. For example, a"b becomes a\"b in the JSON string.
                Response.Write("{\"Flag\":\"" + errorFlag + "\",\"Msg\":\"" + message.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}");
            }
        }

        /// <summary>
        /// Builds an HTML order summary from the stored order and its items, fills in email
        /// template 3, and sends it to the given address. It reads the stored order, so the totals
        /// match what AddOrder saved and not what the page showed.
        /// </summary>
        private void SendOrderEmail(int orderID, int orderpnum, int ordergiftnum, string email)
        {
            OrderDB edb = new OrderDB();
            OrderDetails orderDetails = edb.GetOrderDetails(orderID);
            StringBuilder builder = new StringBuilder();
            builder.Append("           " + base.config.SiteName);
            builder.Append("           <br>\r\n            " + base.GetResourceString("OrderEmail_Account") + base.CurrentAdmin.AdminName + "<br>\r\n            ========================================<br>\r\n            <table>\r\n            <tr>\r\n            <td>" + base.GetResourceString("OrderEmail_Sort") + " </td>\r\n            <td>" + base.GetResourceString("OrderEmail_ProductNumber") + " </td>\r\n            <td>" + base.GetResourceString("OrderEmail_ProductName") + "     </td>\r\n            <td>" + base.GetResourceString("OrderEmail_Quantity") + "     </td>\r\n            <td>" + base.GetResourceString("OrderEmail_UnitPrice") + "     </td>\r\n            <td>" + base.GetResourceString("OrderEmail_SumPrice") + "</td>\r\n            </tr>\r\n            ");
            int totalQuantity = 0;
            int itemNo = 0;
            SqlDataReader orderItems = edb.GetOrderItems(orderID, 1, 0);
            while (orderItems.Read())
            {
                totalQuantity += int.Parse(orderItems["Quantity"].ToString());
                itemNo++;
                // Product number, name and the receiver fields are HTML-encoded before they go
                // into the body. Quantity and prices are written as numbers.
                builder.Append(string.Concat(new object[] { "<tr><td valign=top>", itemNo.ToString(), "</td><td align=center>", HttpUtility.HtmlEncode(orderItems["ProductNo"].ToString()), "</td><td valign=top>", HttpUtility.HtmlEncode(orderItems["ProductName"].ToString()), "</td><td align=center valign=top>", orderItems["Quantity"].ToString(), "</td><td valign=top>", string.Format("{0:f}", decimal.Parse(orderItems["UnitPrice"].ToString())), "</td><td valign=top>", string.Format("{0:f}", decimal.Parse(orderItems["SubPrice"].ToString())), "</td></tr>\r\n            " }));
            }
            orderItems.Close();
            builder.Append("</table>----------------------------------------<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_ProductTotalPrice") + "：" + string.Format("{0:f}", orderDetails.ProductPrice) + "<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_ShipPrice") + "：" + string.Format("{0:f}", orderDetails.ShipPrice) + "<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_TotalPrice") + "：" + string.Format("{0:f}", orderDetails.TotalPrice) + "<br>\r\n            ");
            builder.Append("发票税金：" + string.Format("{0:f}", orderDetails.TaxPrice) + "<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_AdvancePayment") + "：" + string.Format("{0:f}", orderDetails.AdvancePayment) + "<br>\r\n            ");
            builder.Append("积分抵现金：" + string.Format("{0:f}", orderDetails.ScoreAmount) + "<br>\r\n            ");
            builder.Append("<br>----------------------------------------<br>\r\n            ");
            // The amount due is the total minus the advance payment. For example, a total of 150
            // with 50 paid in advance shows 100. The same value fills the [Pay] placeholder below.
            builder.Append(base.GetResourceString("OrderEmail_Pay") + "：" + string.Format("{0:f}", orderDetails.TotalPrice - orderDetails.AdvancePayment) + "<br>\r\n            ");
            builder.Append("----------------------------------------<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_ReceiverName") + "：" + HttpUtility.HtmlEncode(orderDetails.ReceiverName) + "<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_Phone") + "：" + HttpUtility.HtmlEncode(orderDetails.ReceiverPhone) + "<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_ReceiverAddress") + "：" + HttpUtility.HtmlEncode(orderDetails.ReceiverAddress) + "<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_Postalcode") + "：" + HttpUtility.HtmlEncode(orderDetails.ReceiverPostalcode) + "<br>\r\n            ");
            builder.Append("送货时间：" + HttpUtility.HtmlEncode(orderDetails.ShipTime) + "<br>\r\n            ");
            builder.Append("----------------------------------------<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_OrderTime") + orderDetails.OrderTime.ToString("yyyy-MM-dd HH:mm") + "<br>\r\n            ");
            builder.Append(base.GetResourceString("OrderEmail_Remark") + HttpUtility.HtmlEncode(orderDetails.Remark) + "<br>\r\n            ");
            // Any failure in loading the template or sending the mail is swallowed. An email
            // problem therefore never stops AjaxSubmit from writing its success reply.
            try
            {
                string centent = new EmailDB().GetEmailDetails(3).Centent;
                // The template's [OrderNumber], [Pay] and [Order] placeholders are replaced with
                // the order number, the amount due and the summary built above.
                centent = centent.Replace("[OrderNumber]", orderDetails.OrderNo).Replace("[Pay]", string.Format("{0:f}", orderDetails.TotalPrice - orderDetails.AdvancePayment)).Replace("[Order]", builder.ToString());
                base.SendEMail(email, base.GetResourceString("OrderInfo"), centent);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the quantity of one cart line and writes back the re-rendered cart. It writes
        /// nothing at all unless both pid and gid are non-zero. qty defaults to 1 and the cart ID
        /// is read from the lowercase "cartid" parameter.
        /// </summary>
        private void UpdateCartNum()
        {
            string reply = "";
            int productID = Utils.ReqIntParams("pid", 0);
            int goodsID = Utils.ReqIntParams("gid", 0);
            int quantity = Utils.ReqIntParams("qty", 1);
            string ShoppingCartID = Utils.ReqStrParams("cartid", "");
            if ((productID != 0) && (goodsID != 0))
            {
                int memberID = Utils.ReqIntParams("mid", -1);
                int errorFlag = 0;
                string info = string.Empty;
                DataSet set = CartDB.UpdateCartPdtQty(ShoppingCartID, memberID, productID, goodsID, quantity, ref errorFlag, ref info);
                if (errorFlag == 0)
                {
                    reply = this.GetCartInfo(set);
                }
                else
                {
                    // Every failure becomes the fixed reply "nostorage", whatever info CartDB
                    // returned.
                    reply = "nostorage";
                }
                base.Response.Write(reply);
            }
        }
    }
}
