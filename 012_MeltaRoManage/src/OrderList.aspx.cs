/*
 * Serves the admin order list page and its AJAX endpoints. Page_Load checks the order-view right.
 * On a request that is not a postback and carries type=ajax, it dispatches on Action to a handler
 * that writes its own reply: JSON for the list, plain text or HTML fragments for the rest. Other
 * first loads only set button visibility and the title. GetKeys turns posted search fields into a
 * SQL filter string, which both BindOrderList (paged JSON) and bt_Export_Click (Excel) use, with
 * IsIdList vetting each comma-separated list before it is spliced in. CurrentAdmin's Flag and
 * Powers decide which buttons show and which permission flags the JSON reports.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;


namespace MeltaRo.Manage
{
    /// <summary>
    /// OrderList 的摘要说明。
    /// </summary>
    public class OrderList : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblTitleInfo;

        //搜索控件
        protected System.Web.UI.WebControls.DropDownList ddlKeyType;
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.DropDownList ddlConfirmed;
        protected System.Web.UI.WebControls.DropDownList ddlPayed;
        protected System.Web.UI.WebControls.DropDownList ddlShipped;
        protected System.Web.UI.WebControls.DropDownList ddlFinished;
        protected System.Web.UI.WebControls.DropDownList ddlCancelled;
        protected System.Web.UI.WebControls.TextBox txtDateFrom;
        protected System.Web.UI.WebControls.TextBox txtDateTo;
        protected System.Web.UI.WebControls.Button btnSearch;
        //批量操作按钮
        protected System.Web.UI.WebControls.Button btnUpdateManagers;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
        protected System.Web.UI.WebControls.Button bt_print;
        /// <summary>
        /// Read only by BindOrderList, which takes the normal admins from it to build the manager
        /// dropdown.
        /// </summary>
        public MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
        /// <summary>
        /// Replaced by CurrentAdmin in Page_Load before any handler reads it, so this new instance
        /// is only used until then.
        /// </summary>
        MeltaRo.Utility.AdminDetails adminDetail = new MeltaRo.Utility.AdminDetails();
        /// <summary>
        /// Filled only by GetOrderProductsAjax, from the third table of the order's related data.
        /// </summary>
        private DataTable dtProduct;
        /// <summary>
        /// Set from the ExportOrder power on every request, postbacks included, so the export click
        /// handlers see the current admin's right; it stays false until Page_Load runs.
        /// </summary>
        protected bool CanExportOrder = false;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The order-view check comes before every branch, ajax or postback.
            base.CheckPower(CurrentAdmin.Powers.OrderView);
            adminDetail = CurrentAdmin;
            CanExportOrder = CurrentAdmin.Powers.ExportOrder;
            if (!Page.IsPostBack)
            {
                // AJAX calls arrive as non-postback requests with type=ajax and Action naming the
                // handler. An unknown Action writes nothing, and Response.End stops normal
                // rendering so only the handler's output is returned.
                if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax")
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "BindOrderList": BindOrderList(); break;
                        case "UpdateManagerAjax": UpdateManagerAjax(); break;
                        case "DeleteOrdersAjax": DeleteOrdersAjax(); break;
                        // ParentID must be numeric; int.Parse throws otherwise.
                        case "GetSubArea": Response.Write(GetSubArea(int.Parse(Request.QueryString["ParentID"]))); break; //获取子地区
                        case "GetOrderProducts": GetOrderProductsAjax(); break;
                    }
                    Response.End();
                }
                else
                {
                    // Batch manager assignment is shown only to Flag 3 admins; delete is also
                    // shown to others who hold the OrderDelete right.
                    if (adminDetail.Flag != 3)
                    {
                        btnUpdateManagers.Visible = false;
                    }
                    if (adminDetail.Flag != 3 && adminDetail.Powers.OrderDelete == false)
                    {
                        btnDelete.Visible = false;
                    }
                    //使用搜索功能的和使用子订单搜索功能的必须保存搜索条件

                    if (Session["keys"] == null)
                    {
                        Session["keys"] = "";
                    }
                    if (Request.QueryString["AdminMemberID"] != null)
                    {
                        // The member name is HTML-encoded before it is placed inside the markup;
                        // AdminMemberID must parse as an integer.
                        lblTitleInfo.Text = "--正在查看<font color=red>" + Server.HtmlEncode(MemberDB.GetMemberNameByMemberID(int.Parse(Request.QueryString["AdminMemberID"]))) + "</font>所管理的订单";
                    }

                }
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion
        /// <summary>
        /// 获取订单列表
        /// </summary>
        private void BindOrderList()
        {
            // Builds one JSON object, writes it and ends the response. It holds the total match
            // count, the current page of orders from SearchOrdersTable filtered by GetKeys, an
            // HTML select of managers, and two permission flags.
            OrderDB orderDB = new OrderDB();
            string strwhere = "";
            strwhere = GetKeys();
            // Defaults are page 1 of 20 rows; Page and PageSize override them and must parse as
            // integers.
            int pageindex = 1;
            int pagesize = 20;
            int totalCount = 0;

            if (Request.QueryString["Page"] != null)
            {
                pageindex = int.Parse(Request.QueryString["Page"]);
            }
            if (Request.QueryString["PageSize"] != null)
            {
                pagesize = int.Parse(Request.QueryString["PageSize"]);
            }
            // totalCount is filled through ref with the count of all matching orders, not just
            // those on this page.
            DataTable dt = orderDB.SearchOrdersTable(pageindex, pagesize, strwhere, ref totalCount);

            dt.TableName = "Orders";
            string strtable = MeltaRoJson.DtToJSON(dt);

            // Drops the first and last character of the serialized table so its members can be
            // spliced between the outer braces built below.
            strtable = strtable.Remove(0, 1);
            strtable = strtable.Remove(strtable.Length - 1, 1);
            SqlDataReader dread = adminDB.GetNormalAdmins();
            // Options use single-quoted attributes so the whole select can sit inside a
            // double-quoted JSON string without escaping; value 0 means no manager.
            string strOp = "<select name='manager'>";
            strOp += "<option value='0'>未指定</option>";
            while (dread.Read())
            {
                strOp += "<option value='" + dread["AdminID"].ToString() + "'>" + dread["RealName"] + "</option>";
            }
            strOp += "</select>";
            dread.Close();

            string strAssign = "false";
            string strDelete = "false";
            // strAssign is true when the admin has Flag 3 or the OrderDelete right; strDelete is
            // true only for Flag 3.
            if (!(adminDetail.Flag == 3) && (adminDetail.Powers.OrderDelete == false))
            {
                strAssign = "false";
            }
            else
            {
                strAssign = "true";
            }
            if (!(adminDetail.Flag == 3))
            {
                strDelete = "false";
            }
            else
            {
                strDelete = "true";
            }
            string json = "{";
            json += "\"totalCount\":";
            // The count is sent as a JSON string, not a number.
            json += "\"" + totalCount + "\",";
            json += strtable;
            json += ",\"managers\":";
            json += "\"" + strOp + "\",";
            // The OrderAssign key carries strDelete and the OrderDelete key carries strAssign.
            json += "\"power\":{\"OrderAssign\":\"" + strDelete + "\",\"OrderDelete\":\"" + strAssign + "\"}";
            json += "}";
            Response.Write(json);
            Response.End();
        }
        /// <summary>
        /// //批量对订单分配管理员
        /// </summary>
        private void UpdateManagerAjax()
        { 
            // Assignment requires the order view right and Flag 3; 0 is written otherwise.
            if (!CurrentAdmin.Powers.OrderView || CurrentAdmin.Flag != 3)
            {
                Response.Write(Utils.ShowMsg("0"));
                return;
            }
            // ManagerInfo holds pairs separated by '|', with the two integers of each pair
            // separated by ','. For example "12,3|15,0" makes two UpdateOrderManager calls, (12,
            // 3) and (15, 0). A pair that fails to parse or update is skipped by the empty catch,
            // and count sums the returns of the calls that succeed.
            int count = 0;
                string ManagerInfo = Request.QueryString["ManagerInfo"];
                string[] arrInfo = ManagerInfo.Split('|');
                OrderDB oDB = new OrderDB();
                for (int i = 0; i < arrInfo.Length; i++)
                {
                    try
                    {
                        string s = arrInfo[i];
                        string[] kv = s.Split(',');
                        count += oDB.UpdateOrderManager(int.Parse(kv[0]), int.Parse(kv[1]));
                    }
                    catch { }
                }
            // The client receives that sum as plain text.
            Response.Write(count);
        }
        /// <summary>
        /// 批量删除订单
        /// </summary>
        private void DeleteOrdersAjax()
        {
            // -1 is the reply for admins without the delete right.
            if (!CurrentAdmin.Powers.OrderDelete)
            {
                Response.Write("-1"); return;
            }
            // result and _Result are handed to OrderDelete by ref and come back with its outcome;
            // result starts at 1 and is what the client receives.
            int result = 1;
            string _Result = "";
            // ids arrives as one string, "-1" when absent, and is passed to OrderDelete as is,
            // together with the acting admin and the client IP.
            string ids = Utils.ReqStrParams("ids", "-1");
            OrderDB.OrderDelete(ids, CurrentAdmin.AdminID, CurrentAdmin.AdminName, CurrentAdmin.RealName,
               "", "", "", Utils.GetIP(), ref result, ref _Result);
            Response.Write(result.ToString());
        }
        /// <summary>
        /// 获取订单中所含的产品列表
        /// </summary>
        private void GetOrderProductsAjax()
        {
            string Products = "";
            int ReturnValue = 0;
            string _returnResult = string.Empty;

            // OrderID must be numeric; mode 3 is passed with it, and the product names are read
            // from the third table of the returned set.
            DataSet ds = OrderDB.GetOrderRelateInfo(int.Parse(Request.QueryString["OrderID"]), CurrentAdmin.AdminID, 3, ref ReturnValue, ref _returnResult);

            dtProduct = ds.Tables[2];
            for (int p = 0; p < dtProduct.Rows.Count; p++)
            {
                // Each name is followed by <br>, so two products A and B give "A<br>B<br>"; no
                // rows give an empty reply.
                Products += dtProduct.Rows[p]["ProductName"].ToString() + "<br>";
            }
            Response.Write(Products);
        }
    
        /// <summary>
        /// 获取配送方式列表
        /// </summary>
        public string GetShips()
        {
            // The first option, value 0, stands for all shipping methods; the rest come from
            // GetShippsByAreaID(0), one option per row.
            string strSelect = "<option value='0'selected='selected'>所有配送方式</option>";
            ShippingDB shippingDB = new ShippingDB();
            DataTable ShippingDT = shippingDB.GetShippsByAreaID(0);
            for (int i = 0; i < ShippingDT.Rows.Count; i++)
            {
                strSelect += "<option value='" + ShippingDT.Rows[i]["ShippingID"].ToString() + "'>" + ShippingDT.Rows[i]["Name"].ToString() + "</option>";
            }
            return strSelect;
        }

        /// <summary>
        /// 获取所有支付方式列表
        /// </summary>
        public string GetPayment()
        {
            // Starts with the text 所有支付方式 and appends one option per pay type; the reader is
            // closed after the loop.
            string strSelect = "所有支付方式";
            PaymentDB paymentDB = new PaymentDB();
            SqlDataReader paymentReader = paymentDB.GetPayType();
            while (paymentReader.Read())
            {
                strSelect += "<option value='" + paymentReader["PayTypeID"].ToString() + "'>" + paymentReader["PayTypeName"].ToString() + "</option>";
            }
            paymentReader.Close();
            return strSelect;
        }

        /// <summary>
        /// 获取指定地区之下的子地区
        /// </summary>
        /// <param name="parentID">指定地区ID</param>
        public string GetSubArea(int parentID)
        {
            // The leading placeholder, value 0, carries child, ztd and hdfk attributes that the
            // area options after it do not; the ajax GetSubArea action writes this string as the
            // reply.
            string strSelect = "<option value='0' child='false' ztd='0' hdfk='0'>选择地区</option>";
            ShippingAreaDB areaDB = new ShippingAreaDB();
            SqlDataReader subAreaReader = areaDB.GetSubAreas(parentID);
            while (subAreaReader.Read())
            {
                strSelect += "<option value='" + subAreaReader["ShippingAreaID"] + "'>" + subAreaReader["Name"] + "</option>";
            }
            subAreaReader.Close();
            return strSelect;
        }
        /// <summary>
        /// 判断是否为逗号分隔的整数列表
        /// </summary>
        private static bool IsIdList(string value)
        {
            // Null or empty fails. Blank parts are skipped, so "3, 5" and "3,,5" pass, "3;5"
            // fails, and a value made only of commas passes.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            foreach (string part in value.Split(','))
            {
                int id;
                if (part.Trim() == "")
                {
                    continue;
                }
                if (!int.TryParse(part.Trim(), out id))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 获取或设置查询条件
        /// </summary>
        /// <returns></returns>
        private string GetKeys()
        {
            // Every filter starts from isdel=0 and appends " and ..." clauses, so each posted
            // field can only narrow the result.
            string returnStr = " isdel=0 ";
            //判断部分订单状态
            if (Request.Form["ustatus"] != null && Request.Form["ustatus"] != "")
            {
                string type = Request.Form["ustatus"];
                // ustatus picks one status group, and values not listed add nothing. Groups 1 to 4
                // are split by PayType below 5 or 5 and above.
                switch (type)
                {
                    case "1"://未付款/未发货=3/7  货到付款/未发货7/待发货8
                        returnStr = returnStr + " and PayType<5 and Status < 2";
                        break;
                    case "2"://已付款
                        returnStr = returnStr + " and PayType<5 and Status = 2";
                        break;
                    case "3":
                        returnStr = returnStr + " and PayType>=5 and Status <3";
                        break;
                    case "4":
                        returnStr = returnStr + " and PayType>=5 and Status =3";
                        break;
                    case "5"://已发货=4/8
                        // Shipped covers Status 3-5 for PayType below 5 and 4-5 otherwise.
                        returnStr = returnStr + " and ((PayType<5 and Status between  3 and 5) or (paytype>=5 and status between 4 and 5))  ";
                        break;
                    case "6"://已收货
                        returnStr = returnStr + " and Status =6 ";
                        break;
                    case "7":
                        returnStr = returnStr + " and Status =7 ";
                        break;
                    case "8":
                        returnStr = returnStr + " and Status =8 ";
                        break;
                    case "10":
                        returnStr = returnStr + " and Status =10 ";
                        break;
                    case "11":
                        returnStr = returnStr + " and Status = 11 ";
                        break;
                    case "12":
                        returnStr = returnStr + " and Status =12 ";
                        break;
                }
            }

            //判断复选框订单状态
            if (Utils.ReqStrParams("selStatus", "-1") != "-1" && IsIdList(Request.Form["selStatus"]))
            {
                returnStr += " and Status in (" + Request.Form["selStatus"] + ")";
            }

            //配送方式
            if (Request.Form["selShipType"] != null && Request.Form["selShipType"] != "" && Request.Form["selShipType"] != "0" && IsIdList(Request.Form["selShipType"]))
            {
                returnStr = returnStr + " and ShippingType in (" + Request.Form["selShipType"] + ")";
            }
            //订单来源
            if (Request.Form["selAddMethod"] != null && Request.Form["selAddMethod"] != "" && Request.Form["selAddMethod"] != "0" && IsIdList(Request.Form["selAddMethod"]))
            {
                returnStr = returnStr + " and AddMethod in (" + Request.Form["selAddMethod"] + ")";
            }
            //支付方式
            if (Request.Form["ddlPayType"] != null && Request.Form["ddlPayType"] != "" && Request.Form["ddlPayType"] != "0" && IsIdList(Request.Form["ddlPayType"]))
            {
                returnStr = returnStr + " and PayType in (" + Request.Form["ddlPayType"] + ")";
            }

            //收货地区
            string AreaIDs = "";
            if (Request.Form["ddlTopAreas"] != null && Request.Form["ddlTopAreas"] != "0")
            {
                AreaIDs += Request.Form["ddlTopAreas"];
            }
            if (Request.Form["ddlSubAreas"] != null && Request.Form["ddlSubAreas"] != "0")
            {
                AreaIDs += "," + Request.Form["ddlSubAreas"];//ddlSubAreas
            }
            if (Request.Form["ddlThirdAreas"] != null && Request.Form["ddlThirdAreas"] != "0")
            {
                AreaIDs += "," + Request.Form["ddlThirdAreas"];//ddlThirdAreas
            }
            if (AreaIDs != "" && IsIdList(AreaIDs))
            {
                // Keeps rows where f_addsign of the chosen list is found at position 1 of
                // f_addsign of AddressID; both sides go through the same function, named with the
                // Utils.dbo prefix.
                returnStr = returnStr + " and charindex(" + Utils.dbo + "f_addsign('" + AreaIDs + "')," + Utils.dbo + "f_addsign(AddressID)) = 1";
            }
            //下单时间
            DateTime startTime;
            // DateDiff(day, OrderTime, start) < 1 holds when the order day is on or after the
            // start day. The date is written as yyyyMMdd, which SQL Server reads the same way
            // under any language setting.
            if (Request.Form["txtStartTime"] != null && Request.Form["txtStartTime"] != "" && DateTime.TryParse(Request.Form["txtStartTime"], out startTime))
            {
                returnStr = returnStr + " and DateDiff(day, OrderTime, '" + startTime.ToString("yyyyMMdd") + "') < 1";
            }
            DateTime endTime;
            if (Request.Form["txtEndTime"] != null && Request.Form["txtEndTime"] != "" && DateTime.TryParse(Request.Form["txtEndTime"], out endTime))
            {
                // > -1 means the end day is not before the order day, so orders placed on the end
                // day itself are included.
                returnStr = returnStr + " and DateDiff(day, OrderTime, '" + endTime.ToString("yyyyMMdd") + "') > -1";
            }
            //查询关键字
            if ((Request.Form["ddlKeyType"] != null) && (Request.Form["txtKeyword"] != null))
            {
                string keyType = Request.Form["ddlKeyType"];
                switch (keyType)
                {
                    case "1":	//订单号
                        returnStr = returnStr + " and OrderNo like '%" + Request.Form["txtKeyword"].Replace("'", "''") + "%'";
                        break;
                    case "2":	//收货人
                        returnStr = returnStr + " and ReceiverName like '%" + Request.Form["txtKeyword"].Replace("'", "''") + "%'";
                        break;
                    case "3":	//收货人电话
                        returnStr = returnStr + " and ReceiverPhone like '%" + Request.Form["txtKeyword"].Replace("'", "''") + "%'";
                        break;
                    case "4":	//供应商名称
                        returnStr = returnStr + " and SupplierID in(Select SupplierID from Supplier where SupplierName='" + Request.Form["txtKeyword"].Replace("'", "''") + "')";
                        break;
                    case "5":	//供应商
                        if (Utils.IsInt(Request.Form["txtKeyword"])) returnStr += " and SupplierID =" + Convert.ToInt32(Request.Form["txtKeyword"]);
                        break;
                }
            }

            //指定了管理员的获取该管理员的订单搜索(订单分配)
            int adminID;
            // Filters on LastModify, added only when adminID parses as an integer.
            if (Request.Form["adminID"] != null && Request.Form["adminID"] != "" && int.TryParse(Request.Form["adminID"], out adminID))
            {
                returnStr = returnStr + " and LastModify = " + adminID;
            }
            return returnStr;
        }
        /// <summary>
        /// 列表打印按钮的操作事件
        /// </summary>
        protected void bt_print_Click(object sender, System.EventArgs e)
        {
            // The script is written into the response ahead of the page markup and opens
            // OrderListPrint.aspx in a window named print.
            Response.Write("<script>window.open('OrderListPrint.aspx','print'," +
                "'top=0,left=0, toolbar=no, menubar=no,resizable=yes,location=no,status=no')</script>");
        }
        //根据选择项,生成并下载相应订单EXCEL
        protected void bt_ExportPart_Click(object sender, System.EventArgs e)
        {
            // Without the export right the click does nothing.
            if (CanExportOrder)
            {
                // chkItem carries the form value of the checked items and goes straight to
                // GetExcelOrderPart.
                string chkItem = Request.Form["chkItem"];
                OrderDB db= new OrderDB();
                DataTable dt = db.GetExcelOrderPart(chkItem);
                // The name is Orders- followed by the current time as yyyyMMddHHmmss, so two
                // exports within the same second share a name.
                string FileName = "Orders-" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                CreateXls(dt, FileName);
            }
        }
        //根据搜索条件,生成并下载相应订单EXCEL
        protected void bt_Export_Click(object sender, System.EventArgs e)
        {
            if (CanExportOrder)
            {
                OrderDB db = new OrderDB();
                // Uses the same GetKeys filter as the list, so the export follows the posted
                // search fields.
                DataTable dt = db.GetExcelOrder(GetKeys());
                string FileName = "Orders-" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                CreateXls(dt, FileName);
            }
        }
        /// <summary>
        /// 生成标准格式 Excel 并输出
        /// </summary>
        /// <param name="dtData">数据</param>
        /// <param name="FileName">文件名称(无扩展名)</param>
        public void CreateXls(DataTable dtData,string FileName)
        {
            // Twelve headings are added in this order and passed to the book as its column names
            // before it is written to the client.
            ExcelBook ebook = new ExcelBook(dtData,FileName);

            ExcelColumnCollection ccollection = new ExcelColumnCollection();
            ccollection.Add(new ExcelColumn("订单号"));
            ccollection.Add(new ExcelColumn("下单日期"));
            ccollection.Add(new ExcelColumn("订单总额"));
            ccollection.Add(new ExcelColumn("收货人"));
            ccollection.Add(new ExcelColumn("收货人手机"));
            ccollection.Add(new ExcelColumn("收货人邮箱"));
            ccollection.Add(new ExcelColumn("付款状态"));
            ccollection.Add(new ExcelColumn("发货状态"));
            ccollection.Add(new ExcelColumn("配送方式"));
            ccollection.Add(new ExcelColumn("支付方式"));
            ccollection.Add(new ExcelColumn("会员用户名"));
            ccollection.Add(new ExcelColumn("订单来源"));

            ebook.AddColumnNamesCollection(ccollection);
            //自动调整,数量过多时,可能耗时较长
            ebook.IsAutoFitWidth = true;
            ebook.WriteExcelToClient(FileName);
        }

        /// <summary>
        /// 输出Excel
        /// </summary>
        /// <param name="dt"></param>
        public void CreateExcel(System.Data.DataTable dt, string FileName)
        {
            System.Web.HttpResponse resp;
            resp = this.Page.Response;
            // The content is encoded as GB2312, while the file name in Content-Disposition is
            // URL-encoded as UTF-8.
            resp.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
            resp.ContentType = "text/csv";
            resp.AddHeader("Content-Disposition", "attachment; filename=" + System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8) + ".csv");
            this.EnableViewState = false;
            string tmpStr = "";
            string strRow = "";
            int counter = 0;
            DataRow[] r;
            // Select with an empty filter returns every row.
            r = dt.Select("");
            // The header row goes out first, with ten quoted titles.
            tmpStr +="\"订单号\",\"下订时间\",\"总金额\",\"收货人\",\""+
                     "支付状态\",\"发货状态\",\"配送方式\",\"支付方式\",\"会员帐号\",\"订单来源\"";           
            tmpStr += "\n";
            resp.Write(tmpStr);
            foreach (DataRow myRow in r)
            {
                // Each row's values are joined with commas, unquoted, the trailing comma is
                // removed and a newline is added; a row holding A and B becomes A,B followed by a
                // newline.
                counter = 0;
                while (counter < dt.Columns.Count)
                {
                        strRow  +=myRow[counter].ToString()+ ",";
                    counter++;
                }
                if (strRow != "") 
                {
                    strRow= strRow.Remove(strRow.Length - 1, 1);
                }
                
                strRow += "\n";
                resp.Write(strRow);
                strRow = "";
            }
            // Ending the response keeps the page's own markup out of the file.
            resp.End();
        }
    }
}
