/*
 * Lets a logged-in member file a payment notice for an order they own. On first load the order's
 * owner is checked, and the pay date and remaining amount are filled in. Submit checks ownership
 * again and refuses a second notice. It accepts only an image attachment, stores the notice, and
 * saves the file only after the insert succeeds.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 类PayNotify 的摘要说明。
    /// </summary>
    public  class PayNotify : WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtAmount;
        protected System.Web.UI.WebControls.TextBox txtPayTime;
        protected System.Web.UI.WebControls.TextBox txtPayerBank;
        protected System.Web.UI.WebControls.TextBox txtPayerAccount;
        protected System.Web.UI.WebControls.TextBox txtPayerName;
        protected System.Web.UI.WebControls.TextBox txtRBank;
        protected System.Web.UI.WebControls.TextBox txtRAccount;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.FileUpload uploadAttach;
        protected System.Web.UI.WebControls.Button btnSubmit;

        public OrderDetails order = new OrderDetails();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (CurrentUser == null || CurrentUser.Name == "anonymous")
            {
                //login
                string jumpUrl = "Login.aspx?ReturnUrl=/" + ShopFolder + "PayNotify.aspx?OrderID=" + Request.QueryString["OrderID"];
                // jumpUrl is relative, so it is prefixed with the shop folder root.
                Response.Redirect("/" + ShopFolder + jumpUrl);
            }
            else
            {
                //isPostback
                if (!IsPostBack)
                {
                    //orderdetail
                    order = new OrderDB().GetOrderDetails(int.Parse(Request.QueryString["OrderID"]));
                    // Another member's order sends the visitor back to their own order list.
                    if (order.MemberID != CurrentUser.MemberID)
                    {
                        Response.Redirect("/" + ShopFolder + "MyOrders.aspx");
                    }
                    else
                    {
                        txtPayTime.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                        // Amount still owed, with two decimals: TotalPrice 300 and AdvancePayment
                        // 50 give 250.00.
                        txtAmount.Text = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
                    }
                }
            }
        }

        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            int oid = int.Parse(Request.QueryString["OrderID"]);
            // Ownership is checked again on submit, because OrderID comes from the query string
            // and is not tied to the first load.
            if (new OrderDB().GetOrderDetails(oid).MemberID != CurrentUser.MemberID)
            {
                Response.Redirect("/" + ShopFolder + "MyOrders.aspx");
                return;
            }

            //check ispost
            if (new ShippingInvoiceDB().GetShippingInvoiceDetails(oid, false).ShippingInvoiceID != 0)
            {
                Response.Write(Utils.ShowMsg("您已经填写了付款通知"));
                Response.Write(Utils.Redirect("/" + ShopFolder + "OrderDetail.aspx?orderID=" + oid.ToString()));

            }
            else
            {
                //上传附件
                string fileName = "";
                HttpPostedFile attachfile = uploadAttach.PostedFile;

                // A ContentLength of 0 means no file was chosen; fileName then stays "" and
                // nothing is saved.
                if (attachfile.ContentLength > 0)
                {
                    if (!Utils.IsImage(attachfile))
                    {
                        Response.Write(Utils.ShowMsg("上传的附件格式错误!"));
                        Response.Write(Utils.Redirect("/" + ShopFolder + "PayNotify.aspx?OrderID=" + oid));
                        return;
                    }
                    // The name is the current time down to seconds, with a 12-hour hour field,
                    // plus the uploaded file's lower-cased extension.
                    fileName = System.DateTime.Now.ToString("yy-MM-dd-hh-mm-ss") + Path.GetExtension(attachfile.FileName).ToLower();
                }

                PayNotifyDB pn = new PayNotifyDB();
                // Amount and pay time are parsed from editable text boxes, so text that is not a
                // number or a date throws here.
                int res = pn.AddPayNotify(oid, new OrderDB().GetOrderNo(oid), CurrentUser.MemberID, CurrentUser.Name, decimal.Parse(txtAmount.Text.Trim()), txtPayerBank.Text.Trim(), txtPayerAccount.Text, txtPayerName.Text,
                    txtRBank.Text, txtRAccount.Text, txtRName.Text, 2, DateTime.Parse(txtPayTime.Text), DateTime.Now, fileName, txtRemark.Text, 0, 0);

                // The file is written only after the record is stored, so a failed insert leaves
                // no file on disk.
                if (res > 0 && attachfile.ContentLength > 0)
                {
                    attachfile.SaveAs(Server.MapPath("/" + ShopFolder + "upload/PayNotify/" + fileName));
                }

                //dialog
                Response.Write(Utils.ShowMsg("操作成功!"));
                Response.Write(Utils.Redirect("/" + ShopFolder + "OrderDetail.aspx?OrderID=" + oid.ToString()));
            }
        }
    }
}
