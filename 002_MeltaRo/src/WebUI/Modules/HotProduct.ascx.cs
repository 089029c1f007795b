/*
 * Shows products in dlHotProducts and gives its item templates helper methods: title markup, frame
 * CSS, an AliPay button, the default currency sign and a member price. BindHotProductList fetches
 * the rows through ProductDB.GetTopList and must be called by the host. Page_Load loads the
 * configuration that GetAliPayButton reads.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class HotProduct : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        protected DataList dlHotProducts;

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// topNum, "0" and "Hot" are passed to GetTopList as given.
        /// </summary>
        public void BindHotProductList(int topNum)
        {
            MeltaRo.Utility.ProductDB pdb = new MeltaRo.Utility.ProductDB();
            SqlDataReader dr = pdb.GetTopList("0", "Hot", topNum);
            this.dlHotProducts.DataSource = dr;
            this.dlHotProducts.DataBind();
            dr.Close();
            // Visible is set after binding, so the list shows even if the markup started it
            // hidden.
            this.dlHotProducts.Visible = true;
        }


        /// <summary>
        /// Returns an img tag when picMember is non-blank and a span with class tt otherwise. The
        /// two strings are inserted into the markup as given.
        /// </summary>
        public string GetTitlePic(string picMember, string title)
        {
            string TitlePic;
            if (picMember.Trim() != "")
            {
                TitlePic = "<img src=" + picMember + " border=0 alt=" + title + ">";
            }
            else
            {
                TitlePic = "<span class=tt>" + title + "</span>";
            }

            return TitlePic;
        }

        public string GetFrameCss(string cssMember, string defaultCss)
        {
            string frameCss = cssMember.Trim() == "" ? defaultCss : cssMember;
            return frameCss;
        }

        /// <summary>
        /// Returns "" when AliPayOpen is false. Otherwise returns a link to AliPay.aspx for the
        /// product, using the button image file named in config under upload/alipay_buttons.
        /// </summary>
        public string GetAliPayButton(string pid)
        {
            if (config.AliPayOpen)
            {
                return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Creates a new CurrencyDB and calls GetDefaultCurrencySign on every call, including each
        /// call from an item template.
        /// </summary>
        public string GetCurrency()
        {
            MeltaRo.Utility.CurrencyDB cdb = new MeltaRo.Utility.CurrencyDB();
            return cdb.GetDefaultCurrencySign();
        }

        /// <summary>
        /// Loads the product by ID. When it is marked IsDiscount and a user is signed in,
        /// MemberPrice is scaled by the user's group discount percent. Anonymous users and
        /// non-discount products get MemberPrice unchanged. productID and the group Discount must
        /// parse as int, or int.Parse throws.
        /// </summary>
        public decimal getMemberPrice(string productID)
        {
            MeltaRo.Utility.ProductDB pdb = new MeltaRo.Utility.ProductDB();
            MeltaRo.Utility.ProductDetails pd = pdb.GetProductDetails(int.Parse(productID));
            if (pd.IsDiscount)
            {
                if (WebUtils.CurrentUser != null)
                {
                    int discount = 100;
                    // Group "0" means no group, which keeps the full 100 percent without a
                    // database lookup.
                    if (WebUtils.CurrentUser.GroupId == "0")
                        discount = 100;
                    else
                    {
                        MeltaRo.Utility.MemberGroupDB mgdb = new MeltaRo.Utility.MemberGroupDB();
                        MeltaRo.Utility.MemberGroupDetails mgd = mgdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                        discount = int.Parse(mgd.Discount);
                    }
                    // decimal times int stays decimal, so no integer truncation happens. For
                    // example, MemberPrice 80.00 with discount 90 gives 80.00 * 90 / 100 = 72.00.
                    return pd.MemberPrice * discount / 100;
                }
                else
                    return pd.MemberPrice;
            }
            else
                return pd.MemberPrice;
        }
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.Load += new EventHandler(this.Page_Load);
        }
    }
}
