/*
 * Runs a page from the active template folder and writes its output into this response. Page_Load
 * reads the system configuration on every request. TransFile and Trans then build a path under
 * "Template/{TemplateFolder}/" and pass it to Server.Execute, so they must be called after
 * Page_Load has filled config. Trans maps a short key to a fixed page name, while TransFile and
 * Trans's default branch append the caller's string to the folder as given.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Net.Sockets;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.DBUtility;
    using MeltaRo.Utility;

    public partial class TempTrans : System.Web.UI.Page
    {
        /// <summary>
        /// Replaced in Page_Load; a call made before Page_Load sees an empty ConfigDetails.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Unlike the pages that load config only on the first GET, this runs on postbacks too,
            // so TransFile and Trans always see a loaded configuration.
            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig();

        }

        public void TransFile(string page)
        {
            // page is appended as given, so "MyInfo.aspx" runs
            // Template/{TemplateFolder}/MyInfo.aspx; the string is neither trimmed nor checked.
            Server.Execute("Template/" + config.TemplateFolder + "/" + page);
        }
        public void Trans(string type)
        {
            string TemplateFolder = config.TemplateFolder;
            // The key is trimmed and lowercased, so " MyInfo " and "myinfo" both pick the MyInfo
            // case; a null type throws here.
            switch (type.Trim().ToLower())
            {
                // "temp" is the only key that runs a page outside the template folder: the
                // Default.aspx resolved relative to this page.
                case "temp":
                    // Server.Execute runs the target page to completion and appends its output
                    // before returning, so anything written after a Trans call follows the
                    // template page's output.
                    Server.Execute("Default.aspx");
                    break;
                // "default" and "index" are two keys for the same template Default.aspx.
                case "default":
                    Server.Execute("Template/" + TemplateFolder + "/Default.aspx");
                    break;
                case "index":
                    Server.Execute("Template/" + TemplateFolder + "/Default.aspx");
                    break;
                case "list":
                    Server.Execute("Template/" + TemplateFolder + "/list.aspx");
                    break;
                case "category":
                    Server.Execute("Template/" + TemplateFolder + "/category.aspx");
                    break;
                case "listother":
                    Server.Execute("Template/" + TemplateFolder + "/listother.aspx");
                    break;
                case "show":
                    Server.Execute("Template/" + TemplateFolder + "/show.aspx");
                    break;
                case "bulletin":
                    Server.Execute("Template/" + TemplateFolder + "/bulletin.aspx");
                    break;
                // Keys are lowercase, but the target file names keep their mixed case, so
                // "changepw" runs ChangePW.aspx.
                case "changepw":
                    Server.Execute("Template/" + TemplateFolder + "/ChangePW.aspx");
                    break;
                case "guest":
                    Server.Execute("Template/" + TemplateFolder + "/Guest.aspx");
                    break;
                case "helplist":
                    Server.Execute("Template/" + TemplateFolder + "/HelpList.aspx");
                    break;
                case "links":
                    Server.Execute("Template/" + TemplateFolder + "/Links.aspx");
                    break;
                case "membercenter":
                    Server.Execute("Template/" + TemplateFolder + "/MemberCenter.aspx");
                    break;
                case "memberregister":
                    Server.Execute("Template/" + TemplateFolder + "/MemberRegister.aspx");
                    break;
                case "myadvancepayment":
                    Server.Execute("Template/" + TemplateFolder + "/MyAdvancePayment.aspx");
                    break;
                case "myfavorite":
                    Server.Execute("Template/" + TemplateFolder + "/MyFavorite.aspx");
                    break;
                case "myinfo":
                    Server.Execute("Template/" + TemplateFolder + "/MyInfo.aspx");
                    break;
                case "myorders":
                    Server.Execute("Template/" + TemplateFolder + "/MyOrders.aspx");
                    break;
                // Matching is exact, so "newsdetails" with a trailing s matches none of the news
                // keys and falls to the default branch as a literal path.
                case "news":
                    Server.Execute("Template/" + TemplateFolder + "/News.aspx");
                    break;
                case "newsdetail":
                    Server.Execute("Template/" + TemplateFolder + "/NewsDetail.aspx");
                    break;
                case "newslist":
                    Server.Execute("Template/" + TemplateFolder + "/NewsList.aspx");
                    break;
                case "login":
                    Server.Execute("Template/" + TemplateFolder + "/Login.aspx");
                    break;
                case "search":
                    Server.Execute("Template/" + TemplateFolder + "/Search.aspx");
                    break;
                case "linkadd":
                    Server.Execute("Template/" + TemplateFolder + "/LinkAdd.aspx");
                    break;
                case "orderfeedback":
                    Server.Execute("Template/" + TemplateFolder + "/OrderFeedback.aspx");
                    break;
                case "memberlostpass":
                    Server.Execute("Template/" + TemplateFolder + "/MemberLostpass.aspx");
                    break;
                case "commendproducts":
                    Server.Execute("Template/" + TemplateFolder + "/CommendProducts.aspx");
                    break;
                case "newproducts":
                    Server.Execute("Template/" + TemplateFolder + "/NewProducts.aspx");
                    break;
                case "specialproducts":
                    Server.Execute("Template/" + TemplateFolder + "/SpecialProducts.aspx");
                    break;
                case "hotproducts":
                    Server.Execute("Template/" + TemplateFolder + "/HotProducts.aspx");
                    break;
                // Keys starting with "modules" map to pages in the template's Modules subfolder,
                // so "modulesloginform" runs Template/{TemplateFolder}/Modules/LoginForm.aspx.
                case "modulesloginform":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/LoginForm.aspx");
                    break;
                case "modulesnewproduct":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/NewProduct.aspx");
                    break;
                case "modulesbulletin":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/Bulletin.aspx");
                    break;
                case "modulescatnav":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/CatNav.aspx");
                    break;
                case "modulescommendproduct":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/CommendProduct.aspx");
                    break;
                case "modulesheader":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/Header.aspx");
                    break;
                case "moduleshelper":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/Helper.aspx");
                    break;
                case "moduleshotproduct":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/HotProduct.aspx");
                    break;
                case "modulesleftnav":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/LeftNav.aspx");
                    break;
                case "moduleslink":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/Link.aspx");
                    break;
                case "modulesmembermenu":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/MemberMenu.aspx");
                    break;
                case "modulesnavbar":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/NavBar.aspx");
                    break;
                case "modulesnewslist":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/NewsList.aspx");
                    break;
                case "modulespoll":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/Poll.aspx");
                    break;
                case "modulessmallcart":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/SmallCart.aspx");
                    break;
                case "modulesleftnavtop2level":
                    Server.Execute("Template/" + TemplateFolder + "/Modules/LeftNavTop2Level.aspx");
                    break;

                // Any other key uses the original type string, neither trimmed nor lowercased, as
                // a path under the template folder, so "Foo/Bar.aspx" runs
                // Template/{TemplateFolder}/Foo/Bar.aspx.
                default:
                    Server.Execute("Template/" + TemplateFolder + "/" + type);
                    break;

            }
        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            // InitializeComponent runs before base.OnInit; its body is empty, so the order changes
            // nothing.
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
