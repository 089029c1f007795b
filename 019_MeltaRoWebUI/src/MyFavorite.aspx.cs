/*
 * Lists the signed-in member's saved favorites, optionally filtered by the favorite category in
 * the FCID query value. Visitors without a CurrentUser are redirected to login. The anonymous user
 * is told to sign in, redirected by script and stopped. On the first request the category
 * dropdown, grid headers and grid are filled in that order. The grid's Delete command removes one
 * favorite and reloads the page, and its Update command opens the cart popup for the favorite's
 * product unless the shop is stopped.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class MyFavorite : WebUIBase
    {
        public TemplateSettings settings = new TemplateSettings();
        public MemberDetails user = new MemberDetails();

        protected DropDownList ddlCategory;

        protected Header Header1;
        protected MemberMenu MemberMenu1;
        protected HtmlForm Form1;
        protected DataGrid dgList;
        protected Helper Helper1;
        protected Footer Footer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            String url;
            if ( base.CurrentUser == null)
            {
                // The login URL is relative, so it resolves against the current page's folder, and
                // Redirect ends the request.
                url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyFavorite.aspx";
                base.Response.Redirect(url);               
            }
            else
            {
                if (base.CurrentUser != null)
                {
                    user = base.CurrentUser;
                    if (base.CurrentUser.Name == "anonymous")
                    {
                        // Falls back to default.aspx only when config.html is empty; otherwise the
                        // target is index plus that extension.
                        url = "default.aspx";
                        if (config.html != "")
                        {
                            url = "index." + config.html;
                        }
                        base.Response.Write(base.GetResourceString("MsgPleaseSignInFirst"));
                        base.Response.Write(Utils.Redirect("/" + ShopFolder + url));
                        base.Response.End();
                    }
                }
                if (!base.IsPostBack)
                {
                    //分类下拉
                    BindFavCat();
                    BindAttributes();
                    Bind();
                }
            }
        }

        /// <summary>
        /// 绑定编辑表格的标题
        /// </summary>
        private void BindAttributes()
        {
            // Headers are set by column index, so the grid's columns must stay in this order:
            // name, price, add to cart, delete.
            dgList.Columns[0].HeaderText = base.GetResourceString("ProductName");
            dgList.Columns[1].HeaderText = base.GetResourceString("MemberPrice");
            dgList.Columns[2].HeaderText = base.GetResourceString("AddtoCart");
            dgList.Columns[3].HeaderText = base.GetResourceString("Delete");
        }
       
        /// <summary>
        /// 绑定编辑表格
        /// </summary>
        private void Bind()
        {
            FavoriteDB fdb = new FavoriteDB();

            int favcatid = 0;
            // Without FCID the filter is 0, the same value as the all-categories item that
            // BindFavCat adds. A non-numeric FCID makes int.Parse throw.
            if (base.Request.QueryString["FCID"] != null)
            {
                favcatid = int.Parse(base.Request.QueryString["FCID"]);
            }

            
            dgList.DataSource = fdb.GetFavoritesTable(CurrentUser.MemberID, favcatid);
            dgList.DataBind();

            // Hover colours are added per rendered row, so this must run after DataBind has
            // created the items.
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }

        /// <summary>
        /// 绑定收藏分类
        /// </summary>
        private void BindFavCat()
        {
            ListItem CatList = new ListItem(GetResourceString("Search_AllCategory"), "0");
            ddlCategory.Items.Add(CatList);

            SqlDataReader read = (new FavCatDB()).GetMemberFavCats(CurrentUser.MemberID); 
            while (read.Read())
            {
                CatList = new ListItem(read["CatName"].ToString(), read["FavCatID"].ToString());
                // Compared as strings with FCID, so the matching category is preselected. With no
                // FCID nothing matches and the first, all-categories item is shown.
                if (read["FavCatID"].ToString() == base.Request.QueryString["FCID"])
                {
                    CatList.Selected = true;
                }
                ddlCategory.Items.Add(CatList);
            }
            read.Close();
        }


        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.InitializeComponent();
        }

        /// <summary>
        /// Attaches the grid's Update and Delete command handlers. It runs from OnInit, before
        /// postback events are raised, so the handlers are in place when a row button is clicked.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_UpdateCommand);
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

        }

        protected void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            string url = "MyFavorite.aspx";

            FavoriteDB fdb = new FavoriteDB();
            // The clicked row's DataKeys entry is parsed as the favorite id. The redirect script
            // then reloads MyFavorite.aspx without FCID, so the category filter resets.
            fdb.DeleteFavorite(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            base.Response.Write(Utils.Redirect("/" + ShopFolder + url));
        }

        protected void dgList_UpdateCommand(object source , DataGridCommandEventArgs e)
        {
            string url = "MyFavorite." + config.html;
            // When config.ShopStop is set, an alert with ShopStopWords replaces the cart popup.
            // Both branches then reload the list by script.
            if (!config.ShopStop)
            {
                FavoriteDB fdb = new FavoriteDB();
                FavoriteDetails favdetails = fdb.GetFavoriteDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
                // The popup opens ShoppingCart.aspx two folders up, with the favorite's product id
                // as pid, in a window named shopcat.
                base.Response.Write("<script language=javascript>window.open('../../ShoppingCart.aspx?pid=" + favdetails.ProductID.ToString() + "','shopcat','width=700,height=650,scrollbars=yes');</script>");
                base.Response.Write(Utils.Redirect("/" + ShopFolder + url));
            }
            else
            {
                //颁发消息
                base.Response.Write("<script language=javascript>alert('"+config.ShopStopWords+"');</script>");
                base.Response.Write(Utils.Redirect("/" + ShopFolder + url));
            }
        }
    }
}
