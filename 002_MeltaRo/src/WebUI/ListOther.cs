/*
 * Shows one of four fixed product lists (commend, hot, new, special), chosen by the Type query
 * value regardless of case. Page_Load loads the system config and, when caching is on, caches the
 * page separately per Type and per a custom string built from the server name. BindProductList
 * maps Type to a list key and binds up to 100 products, while the other helpers build the
 * breadcrumb and title or CSS fragments.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using MeltaRo.Utility;
	using System.Runtime.CompilerServices;

    public class ListOther : Page
    {
        public MeltaRo.Utility.ConfigDetails config = new ConfigDetails();

        protected DataList dlProducts;

        private void Page_Load(object sender, EventArgs e)
        {
            ConfigDB configDb = new ConfigDB();
            this.config = configDb.GetSystemConfig();
            if (this.config.UseCache)
            {
                base.Response.Cache.SetExpires(DateTime.Now.AddSeconds((double)this.config.CacheTime));
                // Separate cached copies are kept for each Type value, so the four lists never
                // serve each other's output.
                base.Response.Cache.VaryByParams["Type"] = true;
                base.Response.Cache.SetVaryByCustom(base.Request.ServerVariables["SERVER_NAME"] + "Resource");
                base.Response.Cache.SetCacheability(HttpCacheability.Public);
            }
        }



        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
		      	
        }

        /// <summary>
        /// Returns cssMember as given unless it is blank after trimming, in which case defaultCss
        /// is used.
        /// </summary>
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            if (cssMember.Trim() != "")
            {
                return cssMember;
            }
            return defaultCss;

        }


        /// <summary>
        /// Shows an image with the title as alt text when a picture is set, otherwise the title in
        /// a span of class tt.
        /// </summary>
        public string GetTitlePic(string picMember, string title)
        {
            string str;
            if (picMember.Trim() != "")
            {
                str = "<img src=" + picMember + " border=0 alt=" + title + ">";
            }
            else
            {
                str = "<span class=tt>" + title + "</span>";
            }
            return str;
        }


        /// <summary>
        /// Home link followed by a fixed label for a known Type; an unknown or missing Type leaves
        /// only the Home link.
        /// </summary>
        public string GetCurrentPosition()
        {
            string str = "<a href=Default.html>首页</a>";
            if (base.Request.QueryString["Type"] != null)
            {
                string str1 = base.Request.QueryString["Type"].ToLower();
                if (str1 != null)
                {
                    if (str1 == "commend")
                    {
                        str = str + " → 推荐商品";
                    }
                    else if (str1 == "hot")
                    {
                        str = str + " → 热卖商品";
                    }
                    else if (str1 == "new")
                    {
                        str = str + " → 最新商品";
                    }
                    else if (str1 == "special")
                    {
                        str = str + " → 特价商品";
                    }
                }
            }
            return str;
        }


        /// <summary>
        /// Type values other than the four known ones leave an empty key, which is still passed to
        /// GetTopList with "0" and a limit of 100; the reader is closed after binding.
        /// </summary>
        public void BindProductList()
        {
            string str = "";
            if (base.Request.QueryString["Type"] != null)
            {
                string str1 = base.Request.QueryString["Type"].ToLower();
                if (str1 != null)
                {
                    if (str1 == "commend")
                    {
                        str = "Commend";
                    }
                    else if (str1 == "hot")
                    {
                        str = "Hot";
                    }
                    else if (str1 == "new")
                    {
                        str = "New";
                    }
                    else if (str1 == "special")
                    {
                        str = "SpecialOffer";
                    }
                }
            }
            ProductDB productDB = new ProductDB();
            SqlDataReader topList = productDB.GetTopList("0", str, 100);
            this.dlProducts.DataSource = topList;
            this.dlProducts.DataBind();
            topList.Close();
        }

        /// <summary>
        /// Hooks Page_Load to the Load event before the base page initialises.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            Load += new System.EventHandler(Page_Load);
        }
    
    }
}
