using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class BillReceive : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected Label Lab_orderid;
        protected Label Lab_amount;
        protected Label Lab_result;

        public OrderDetails order = new OrderDetails();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //在此处放置使用 SourceCode 呈现页面的用户代码。
            if (!IsPostBack)
            {
                //接收快钱返回处理结果的参数
                //参数的具体意义，请参考 人民币网关接口文档.pdf

                OrderDB ODB = new OrderDB();
                int id = ODB.GetOrderID(Request["orderid"].ToString());
                order = ODB.GetOrderDetails(id);
                PaymentDB PMB = new PaymentDB();
                PaymentDetails pmd = PMB.GetPaymentDetails(order.PaymentType);

                string merchant_key = pmd.PrivateKey;
                string merchant_id = Request["merchant_id"].ToString();
                string orderid = Request["orderid"].ToString();
                string amount = Request["amount"].ToString();
                string date = Request["date"].ToString();
                string succeed = Request["succeed"].ToString();
                string mac = Request["mac"].ToString();
                string merchant_param = Request["merchant_param"].ToString();
                string string_merchant; //md5摘要对象明文
                string md5_merchant;	//md5摘要对象密文
                string result;

                string_merchant = "merchant_id=" + merchant_id 
                    + "&orderid=" + orderid 
                    + "&amount=" + amount 
                    + "&date=" + date 
                    + "&succeed=" + succeed 
                    + "&merchant_key=" + merchant_key;	//在此处加入密钥，生成数字摘要对象明文
                //获取本身的md5摘要对象
                md5_merchant = FormsAuthentication.HashPasswordForStoringInConfigFile(string_merchant, "MD5").ToUpper();
                result = "失败";
                if (mac == md5_merchant)
                {
                    switch (succeed)
                    {
                        case "Y":
                            result = "成功";

                            //收货处理语句
                            if (order.Status == 0)
                            {
                                string pinfo = "<font color=red>Modified By 快钱在线支付,本次在线交易号:" + orderid + ",完成时间:" + System.DateTime.Now.ToString() + "</font><br>";
                                ODB.UpdateOrderPayStatus(id, 2, pinfo);

                            }
                            break;
                        default:

                            break;
                    }
                }
                this.Lab_orderid.Text = orderid;
                this.Lab_amount.Text = amount;
                this.Lab_result.Text = result;
            }
        }


        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion


    }

}
