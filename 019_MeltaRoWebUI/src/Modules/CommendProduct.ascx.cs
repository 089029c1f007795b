/*
 * User control that lists recommended products in a DataList. The host calls
 * BindCommendProductList with a count, which asks ProductDB.GetTopList for that many rows of the
 * "Commend" kind and then shows the list. Page_Load loads system config into the public config
 * field. The template helpers read that field: GetAliPayButton needs it to decide whether to emit
 * a payment link, and it sees only the defaults of a fresh ConfigDetails if it runs before
 * Page_Load. GetTitlePic, GetFrameCss and GetCurrency supply title HTML, a CSS value and the
 * currency sign to the item templates.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

    /// <summary>
    /// 显示推荐商品
    /// </summary>
    public class CommendProduct : System.Web.UI.UserControl
    {
        // 全局变量定义
        public ConfigDetails config = new ConfigDetails();

        // 控件定义
        protected System.Web.UI.WebControls.DataList dlCommendProductts;

        // 页面载入事件
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 载入商店信息
            ConfigDB thisConfig = new ConfigDB();
            // Replaces the default ConfigDetails created at field initialisation, so helpers
            // called after Load see the stored settings.
            this.config = thisConfig.GetSystemConfig();
        }

        // 获取多语言字符串
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        // 显示推荐商品列表
        public void BindCommendProductList(int topNum)
        {
            ProductDB product = new ProductDB();
            // The "0" and "Commend" arguments choose which list GetTopList returns, and topNum
            // caps the row count. The reader is closed once DataBind has consumed it.
            SqlDataReader reader = product.GetTopList("0","Commend",topNum);
            this.dlCommendProductts.DataSource = reader;
            this.dlCommendProductts.DataBind();
            reader.Close();
            this.dlCommendProductts.Visible = true;
        }

        // 判断是否有图片头
        public string GetTitlePic(string picMember, string title)
        {
            if (picMember.Trim()!="")
            {
                // Attribute-encodes the image path and title so quotes cannot break out of the
                // attributes.
                return "<img src=\"" + HttpUtility.HtmlAttributeEncode(picMember) + "\" border=0 alt=\"" + HttpUtility.HtmlAttributeEncode(title) + "\">";
            }
            else
            {
                return "<span class=tt>" + HttpUtility.HtmlEncode(title) + "</span>";
            }
        }

        // 显示CSS
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            // A whitespace-only value counts as empty and falls back to defaultCss.
            if (cssMember.Trim()!="")
            {
                return cssMember;
            }
            else
            {
                return defaultCss;
            }
        }

        // 支付宝支付按钮
        public string GetAliPayButton(string pid)
        {
            if (this.config.AliPayOpen)
            {
                // The button image file name comes from config and is placed under the
                // upload/alipay_buttons folder.
                return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + this.config.AliPayButtonImage + "' border=0></a>";
            }
            else
            {
                return "";
            }
        }

        // 获取币种符号
        public string GetCurrency()
        {
            CurrencyDB currency = new CurrencyDB();
            // Opens a new CurrencyDB on each call, so every template use makes its own lookup.
            return currency.GetDefaultCurrencySign();
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
