/*
 * Member page for return and repair applications. Page_Load sends guests to login and stops
 * requests from the anonymous account. On a first GET it either answers an AJAX call, where
 * GetProducts returns an order's products as JSON, or binds the member's existing applications to
 * dgList. btnSubmit_Click gathers the form fields and the per-product posted values into one
 * AppFormDetail, passes them to AppFormDB.AddAppForm, then shows the result and reloads the page.
 * GetStatus turns an application's flags into a status label.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public partial class MyRepaire : WebUIBase
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentUser == null)
            {
                string returnUrl = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyRepaire.aspx";
                Response.Redirect("/" + ShopFolder + returnUrl);
            }
            else
            {
                if (CurrentUser.Name == "anonymous")
                {
                    string url = "index." + config.html;
                    Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                    Response.Write(Utils.Redirect("/" + ShopFolder + url));
                    // Ends the response, so the anonymous account never reaches the list or the
                    // AJAX handlers.
                    Response.End();
                }

                // Postbacks skip this block, so btnSubmit_Click runs without dgList being rebound
                // first.
                if (!IsPostBack)
                {
                    #region ajax请求
                    if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
                    {
                        if (Request.QueryString["Action"] == "GetProducts")
                        {
                            GetProducts();
                        }
                        // Ends every AJAX request here, so an unknown Action returns an empty
                        // body.
                        Response.End();
                    }
                    else
                    {
                        BindList();
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 获取商品列表
        /// </summary>
        private void GetProducts()
        {
            string strJson = "";

            string orderno = Request.QueryString["OrderNo"];
            // stype defaults to 1 when the query value is absent.
            int stype = Utils.ReqIntParams("stype", 1);

            int total = 0;
            string strErrMsg = "";
            // CurrentUser.MemberID is passed along with the order number, and total and strErrMsg
            // come back by reference.
            DataTable dt = OrderProductDB.GetOrderProduct(CurrentUser.MemberID, null, stype, orderno, ref total, ref strErrMsg);
            // A total of 0 produces {'OrderExist':'true', ...} with the product rows. Any other
            // total produces OrderExist 'false', an empty Products array and strErrMsg, all in
            // single-quoted JSON.
            if(total == 0)
            {
                dt.TableName = "Products";
                strJson = MeltaRoJson.DtToJSON(dt);
                if (strJson != "")
                {
                    // Drops DtToJSON's outer braces so its members sit beside OrderExist in one
                    // object.
                    strJson = strJson.Remove(0, 1);
                    strJson = strJson.Remove(strJson.Length - 1, 1);
                }
                strJson = "{'OrderExist':'true'," + strJson + "}";
            }
            else
            {
                strJson = "{'OrderExist':'false','Products':[],'ErrorMsg':'" + strErrMsg + "'}";
            }
            Response.Write(strJson);
        }

        /// <summary>
        /// 绑定列表
        /// </summary>
        private void BindList()
        {
            // The false flag and the member ID go to AppFormDB.GetAppForms, and the returned table
            // feeds dgList directly.
            DataTable dt = AppFormDB.GetAppForms(false, CurrentUser.MemberID);
            dgList.DataSource = dt;
            dgList.DataBind();
        }

        /// <summary>
        /// 获得退款状态
        /// </summary>
        public string GetStatus(bool canRefund, int isConfirm, bool isReturn, bool returnConfirm, bool isSend, bool sendConfirm, int isCompleted)
        {
            string desc = "";
            // Checks run in priority order and the first match wins: completion, then refund, then
            // shipment and return flags, then the review result. For example, isCompleted 0,
            // canRefund false, isSend true and sendConfirm false give "等待客户签收", whatever isConfirm
            // holds. If nothing matches, an empty string is returned.
            if (isCompleted == 2)
            {
                desc = "已完成";
            }
            else if (isCompleted == 1)
            {
                desc = "已关闭";
            }
            else if (canRefund)
            {
                desc = "等待退款";
            }
            else if (isSend && !sendConfirm)
            {
                desc = "等待客户签收";
            }
            else if (!isSend && returnConfirm)
            {
                desc = "等待商家发货";
            }
            else if (isReturn && !returnConfirm)
            {
                desc = "等待商家签收";
            }
            else if (isConfirm == 1 && !isReturn)
            {
                desc = "等待客户发货";
            }
            else if (isConfirm == 2)
            {
                desc = "申请不通过";
            }
            else if (isConfirm == 1)
            {
                desc = "申请通过";
            }
            else if (isConfirm == 0)
            {
                desc = "申请中";
            }
            return desc;
        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            base.OnInit(e);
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
            AppFormDetail detail = new AppFormDetail();
            detail.OrderNo = Request.Form["orderNo"];
            detail.MemberID = CurrentUser.MemberID;
            detail.Applicant = txtReceiverName.Text.Trim();
            detail.Mobile = txtMobile.Text.Trim();
            // SelectedIndex is zero-based, so the first option stores 1; with nothing selected the
            // index is -1, and 0 is stored.
            detail.RefundType = (byte)(rblRefundType.SelectedIndex + 1);
            detail.Type = rblRepaireType.SelectedIndex + 1;
            detail.Reason = txtReason.Text.Trim();
            detail.BankName = txtBankName.Text.Trim();
            detail.BankAccount = txtBankAccount.Text.Trim();
            detail.AccountName = txtAccountName.Text.Trim();
            detail.ReceiverName = txtReceiverName.Text.Trim();
            detail.ReceiverAddress = txtReceiverAddress.Text.Trim();
            detail.AddUser = CurrentUser.MemberID;
            detail.AddUserName = CurrentUser.Name;
            // Form fields posted more than once under the same name arrive comma-joined, so each
            // string carries one entry per product row for AddAppForm.
            string gids = Request.Form["gid"];
            string pids = Request.Form["pid"];
            string pnos = Request.Form["pno"];
            string pnames = Request.Form["pname"];
            string pnums = Request.Form["pnum"];
            // errCode starts at 1, so only an explicit 0 from AddAppForm counts as success.
            int errCode = 1;
            string strErrMsg = "";
            AppFormDB.AddAppForm(detail, gids, pids, pnos, pnames, pnums, ref errCode, ref strErrMsg);
            if (errCode == 0)
            {
                Response.Write(Utils.ShowMsg("提交成功"));
            }
            else
            {
                Response.Write(Utils.ShowMsg(strErrMsg));
            }
            // The redirect is written after the message in both outcomes, which brings the member
            // back to this list.
            Response.Write(Utils.Redirect("/" + ShopFolder + "MyRepaire.aspx"));
        }
    }
}
