/*
 * Renders a product auction page: every request loads the system configuration, and only the first
 * request also loads the product named by the PID query value and the signed-in member. Page
 * helpers called from the page read PID again to find the highest bid, and turn an end time into
 * localized remaining-time text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using System.Data;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// NewShow 的摘要说明。
    /// </summary>
    public partial class NewShow : System.Web.UI.Page
    {
        /// <summary>
        /// These start as empty instances, and on postbacks user and newProduct stay empty because
        /// only the first load fills them.
        /// </summary>
        public MemberDetails user = new MemberDetails();
        public ConfigDetails config = new ConfigDetails();
        public NewProductDetails newProduct = new NewProductDetails();
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            // Loaded on every request, postbacks included, unlike the product and member.
            config = configDB.GetSystemConfig();
            if (!IsPostBack)
            {
                if (Request.QueryString["PID"] != null)
                {
                    NewProductDB newProductDB = new NewProductDB();
                    // PID must parse as an integer or int.Parse throws; without PID the product
                    // stays empty.
                    newProduct = newProductDB.GetNewProductDetails(int.Parse(Request.QueryString["PID"].ToString()));

                }
                if (WebUtils.CurrentUser != null)
                    user = WebUtils.CurrentUser;
            }
        }
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        /// <summary>
        /// 获取最高出价，如果没有出价记录那么价格就是底价
        /// </summary>
        /// <returns></returns>
        public decimal GetTopBidPrice()
        {
            NewBidDB newBidDB = new NewBidDB();
            // A zero result is treated as having no bids, so the price falls back to the product's
            // LowPrice value.
            decimal prices = newBidDB.GetTopBidPrice(int.Parse(Request.QueryString["PID"].ToString()));
            if (prices == 0)
            {
                NewProductDB newProductDB = new NewProductDB();
                prices = decimal.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "LowPrice"));

            }
            return prices;
        }
        /// <summary>
        /// 获取剩余时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetRemainingTime(string time)
        {
            string str = GetResourceString("ThisProductHasExpired");
            // Subtracting now minus one day makes the deadline one day after the given time: for a
            // time of today 00:00 at 10:30 now, sp is 13h30m, giving 13 with the hours text and 30
            // with the minutes text.
            TimeSpan sp = DateTime.Parse(time) - (DateTime.Now.AddDays(-1));
            // A past deadline gives all-negative parts and keeps the expired text.
            if (sp.Days > 0 || sp.Hours > 0 || sp.Minutes > 0 || sp.Seconds > 0)
            {
                str = "";
                if (sp.Days > 0)
                    if (sp.Days > 1)
                        str += sp.Days + GetResourceString("Days");
                    else
                        str += sp.Days + GetResourceString("Day");
                if (sp.Hours > 0)
                    if (sp.Hours > 1)
                        str += sp.Hours + GetResourceString("Hours");
                    else
                        str += sp.Hours + GetResourceString("Hour");
                if (sp.Minutes > 0)
                    str += sp.Minutes + GetResourceString("Minutes");
                // Seconds are not shown, so with under one minute left this string is empty.
                return str;
            }
            return str;
        }
    }
}
