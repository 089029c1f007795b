/*
 * Renders a two-level category menu. BindNavList binds the subcategories of parent 0 to dlNavList.
 * As each outer item binds, dlNavList_ItemDataBound reads that item's data key and binds its
 * subcategories to the nested dlChild list. Page_Load replaces config with the stored system
 * configuration. GetTitlePic and GetFrameCss build the markup and CSS class the item templates
 * use.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class DefaultCat : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        protected DataList dlNavList;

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
        /// Page_Load does not call this, so the host page or markup must call it. The nested binds
        /// run inside DataBind through the ItemDataBound handler, so this reader stays open while
        /// each child query runs. It is closed only after every item is bound.
        /// </summary>
        public void BindNavList()
        {
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            SqlDataReader dr = cdb.GetSubCategories(0);
            this.dlNavList.DataSource = dr;
            this.dlNavList.DataBind();
            dr.Close();
        }

        /// <summary>
        /// Returns an img tag when picMember has non-whitespace text, otherwise a span with class
        /// tt. For example, picMember "" and title "News" give &lt;span
        /// class=tt&gt;News&lt;/span&gt;. A null picMember throws on Trim.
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

        /// <summary>
        /// A blank or whitespace-only cssMember falls back to defaultCss. For example, "  " with
        /// "box" returns "box". A non-blank value is returned untrimmed.
        /// </summary>
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            string frameCss = cssMember.Trim() == "" ? defaultCss : cssMember;
            return frameCss;
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.dlNavList.ItemDataBound += new DataListItemEventHandler(this.dlNavList_ItemDataBound);
            base.Load += new EventHandler(this.Page_Load);
        }

        private void dlNavList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            DataList dlChild = (DataList)e.Item.FindControl("dlChild");
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            // The outer item's data key, parsed as int, becomes the parent ID for the child query.
            // DataKeys is only filled when dlNavList has a DataKeyField set.
            SqlDataReader dr = cdb.GetSubCategories(int.Parse(this.dlNavList.DataKeys[e.Item.ItemIndex].ToString()));
            dlChild.DataSource = dr;
            dlChild.DataBind();
            dr.Close();
        }
    }
}
