/*
 * Serves an admin page for creating an application form against an order. On a first GET that
 * carries both "type" and "Action" in the query string, Page_Load acts as an asynchronous
 * endpoint. For Action=GetProducts it writes the order's products as a JSON-style object, then
 * ends the response so no page markup follows. Otherwise the page renders normally. On submit,
 * btnSubmit_Click gathers the form fields and the posted per-product lists, passes them with the
 * current admin to AppFormDB.AddAppForm, shows the outcome and sends the browser back to
 * AppForm.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    public partial class AppFormAdd : AdminBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 异步请求
            if (!IsPostBack)
            {
                // Both query parameters must be present, but only the value of "Action" is used.
                // An unknown Action writes nothing and still ends the response.
                if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
                {
                    string Action = Request.QueryString["Action"];
                    switch (Action)
                    {
                        //异步获取商品列表
                        case "GetProducts":
                            {
                                GetProducts();
                            }
                            break;
                    }
                    // Ending here stops the page before it renders its markup, so the caller
                    // receives only the text the handler wrote.
                    Response.End();
                }
            }
            #endregion
        }

        #region 异步获取商品列表
        /// <summary>
        ///  异步获取商品列表
        /// </summary>
        private void GetProducts()
        {
            string strJson = "";
            string orderNo = Request.QueryString["OrderNo"];
            string sMemberName = Utils.ReqStrParams("membername", "");
            int iType = Utils.ReqIntParams("stype", 1);
            int iResult = 0;
            string strMsg = "";
            // OrderProductDB reports through the ref arguments: iResult 0 means the order was
            // found, and any other value comes with an explanation in strMsg. The "stype" filter
            // defaults to 1 when absent.
            DataTable dtOrderProduct = OrderProductDB.GetOrderProduct(null, sMemberName, iType, orderNo, ref iResult,ref strMsg);
            if (iResult == 0)
            {
                // The table name becomes the key of the row array in the serialized text, which
                // matches the "Products" key that the failure branch writes.
                dtOrderProduct.TableName = "Products";
                strJson = MeltaRoJson.DtToJSON(dtOrderProduct);
                // The check keeps Remove from throwing on an empty string; the Remove calls below
                // need at least one character.
                if (strJson != "")
                {
                    // Dropping the first and last character leaves the table's member text so it
                    // can be spliced into the outer object built below.
                    strJson = strJson.Remove(0, 1);
                    strJson = strJson.Remove(strJson.Length - 1, 1);
                }
                // The wrapper puts an OrderExist flag ahead of the table content, so both branches
                // answer with the same shape.
                strJson = "{'OrderExist':'true'," + strJson + "}";
            }
            else 
            {
                // On failure the client still gets an empty Products array plus ErrorMsg, so it
                // can branch on OrderExist alone.
                strJson = "{'OrderExist':'false','Products':[],'ErrorMsg':'" + strMsg + "'}";
            }
            Response.Write(strJson);
        }
        #endregion

        #region Web Form 设计器生成的代码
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

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            AppFormDetail afDetail = new AppFormDetail();
            afDetail.OrderNo = Request.Form["orderNo"];
            // A missing or unparsable memberid gives -1.
            afDetail.MemberID = Utils.ReqIntParams("memberid",-1);
            afDetail.Applicant = Utils.ReqStrParams("membername", "");
            afDetail.Mobile = this.txtMobile.Text.Trim();
            // SelectedIndex is zero-based, so the first option is stored as 1. With nothing
            // selected the index is -1, which gives 0. The repair type below is mapped the same
            // way.
            afDetail.RefundType = (byte)(this.rblRefundType.SelectedIndex + 1);
            afDetail.Type = this.rblRepaireType.SelectedIndex + 1;
            afDetail.Reason = this.txtReason.Text.Trim();
            afDetail.BankName = this.txtBankName.Text.Trim();
            afDetail.BankAccount = this.txtBankAccount.Text.Trim();
            afDetail.AccountName = this.txtAccountName.Text.Trim();
            afDetail.ReceiverName = this.txtReceiverName.Text.Trim();
            afDetail.ReceiverAddress = this.txtReceiverAddress.Text.Trim();
            // The record is attributed to the logged-in admin taken from AdminBase.
            afDetail.AddUser = CurrentAdmin.AdminID;
            afDetail.AddUserName = CurrentAdmin.RealName;

            // When several inputs share one name, Request.Form returns their values joined by
            // commas, so each of these strings holds one entry per product row in the same order.
            string glist = Request.Form["gid"];
            string plist = Request.Form["pid"];
            string nlist = Request.Form["pno"];
            string pnamelist = Request.Form["pname"];
            string countlist = Request.Form["pnum"];
            
            // res starts at 1, so if AddAppForm does not set it the outcome is treated as a
            // failure; 0 means success.
            int res = 1;
            string strMsg = "";
            AppFormDB.AddAppForm(afDetail, glist, plist, nlist, pnamelist, countlist, ref res, ref strMsg);
            if (res == 0)
            {
                Response.Write(Utils.ShowMsg("提交成功"));
            }
            else
            {
                Response.Write(Utils.ShowMsg(strMsg));
            }
            // The redirect is written after the message in the same response, so the message
            // appears before the browser returns to the list.
            Response.Write(Utils.Redirect("AppForm.aspx"));
        }
    }
}
