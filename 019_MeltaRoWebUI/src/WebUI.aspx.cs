/*
 * Holds three pages. PayResult handles a payment gateway's return: Md5Pay parses the query string,
 * the page shows the encoded fields, and a PayResult of 0 sets the order's pay status to 2 with a
 * note. News sets public output caching from config and builds the article-category sidebar and
 * lists. MyFavCat lets a signed-in member manage favourite categories: the Action query value
 * picks listing, editing or deleting, and btnSave_Click adds or renames.
 */
namespace MeltaRo.WebUI {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Caching;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using MeltaRo.Utility;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using com.yeepay;
    using System.Security.Cryptography;

    /// <summary>
    /// PayResult 的摘要说明。
    /// </summary>
    public class PayResult : System.Web.UI.Page {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labTransid;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label labBillno;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label labTotalFee;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labAttach;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label labResult;
        protected System.Web.UI.WebControls.Label labErrmsg;

        protected void Page_Load(object sender, System.EventArgs e) {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack) 
            {
                OrderDB od = new OrderDB();

                string ErrMsg = "";
                tenpaymd5.Md5Pay mp = new tenpaymd5.Md5Pay();
                // If the query cannot be parsed or verified, only the encoded error is shown, and
                // no order is looked up or changed.
                if(!mp.GetPayValueFromUrl(Request.QueryString, out ErrMsg)) {
                    labErrmsg.Text = Server.HtmlEncode(ErrMsg);
                    return;
                }

                // The bill number is normalised by GetOrderNo before it is shown and used to find
                // the order.
                string OrderNo = GetOrderNo(mp.Sp_billno.ToString());

                this.labTransid.Text = Server.HtmlEncode(mp.Transaction_id);
                this.labAttach.Text = Server.HtmlEncode(mp.Attach);
                this.labBillno.Text = Server.HtmlEncode(OrderNo);
                this.labTotalFee.Text = GetTotal(mp.Total_fee.ToString());

                // The result text is assigned as is; only the error detail appended for result 3
                // is HTML-encoded.
                this.labResult.Text = mp.PayResultStr;
                if(mp.PayResult == 3) {
                    this.labResult.Text += Server.HtmlEncode(mp.PayErrMsg);
                }

                // Only result 0 changes the order. The id is looked up from the normalised number,
                // and the note records the transaction id and the server's current time.
                if(mp.PayResult == 0) {
                    int OrderId = od.GetOrderID(OrderNo);
                    string OrderInfo = "<font color=red>Modified By 财付通,本次在线交易号:" + Server.HtmlEncode(mp.Transaction_id)
                        + ",完成时间:" + System.DateTime.Now.ToString()
                        + "</font><br>";
                    od.UpdateOrderPayStatus(OrderId, 2, OrderInfo);
                }
            }
        }
        public string GetOrderNo(string oldno) {
            string newno = oldno;
            // Pads with exactly one leading zero when shorter than 10 characters, for example
            // "123456789" becomes "0123456789". An 8-character number comes out 9 long.
            if(newno.Length < 10) {
                return ("0" + newno);
            }
            else {
                return newno;
            }
        }
        //处理金额,以元为单位,要带2位小数
        public string GetTotal(string oldtotal) {
            // The amount arrives in hundredths and is divided by 100. For example "1990" becomes
            // "19.90", formatted with two decimals in the current culture. A non-numeric value
            // throws.
            decimal nt = decimal.Parse(oldtotal);
            nt = nt / 100;
            return String.Format("{0:f}", nt);
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e) {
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
        private void InitializeComponent() {    

        }
        #endregion
    }

    #region NewsDetail
    public class News : WebUIBase 
	{
		protected MeltaRo.WebUI.Modules.Header Header1;//页头控件
		protected MeltaRo.WebUI.Modules.NavBar NavBar1;//主导航条控件
		protected System.Web.UI.WebControls.DataList dlNews;//文章列表控件
		protected MeltaRo.WebUI.Modules.Helper Helper1;//辅助导航条控件
		protected MeltaRo.WebUI.Modules.Footer Footer1;//页脚控件
		public ArticleDetails article = new ArticleDetails();//文章实体类
		protected System.Web.UI.WebControls.DataList dlTopNav;//顶级栏目列表控件

		/// <summary>
		/// 按配置设置页面输出缓存
		/// </summary>
		/// <param name="sender">事件源</param>
		/// <param name="e">事件参数</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// When caching is off, nothing is set and the response uses the default caching.
			if (config.UseCache)
			{
				Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));//到期时间为：当前时间+缓存时间（web.config配置）
				// The custom vary string combines the server's host name with "Resource", so
				// cached copies are kept apart per host name.
				Response.Cache.SetVaryByCustom(Request.ServerVariables["SERVER_NAME"] + "Resource");
				Response.Cache.SetCacheability(HttpCacheability.Public);//该页被缓存，并将该响应对任意请求者有效，响应可以由下游高速缓存进行缓存，即使通常不会对其进行缓存
			}
		}

		//绑定左栏
		public string BindLeftNav()
		{
			string result = "";//初始化结果集合
			ArticleCategoryDB adb = new ArticleCategoryDB();
			ArticleDB a = new ArticleDB();
			SqlDataReader articleCategoryReader = adb.GetArticleCategorysByType(3, true);//获取文章分类列表
			while (articleCategoryReader.Read())
			{
				// The category whose id equals the id query value gets the open-folder icon; all
				// others get the closed one.
				string folderStr = (articleCategoryReader["ArticleCategoryID"].ToString() == Request.QueryString["id"]) ? ("Template/" + config.TemplateFolder + "/Images/folderOpen.gif") : ("Template/" + config.TemplateFolder + "/Images/folderClose.gif");//拼装目录图片路径

				result += "<img src='images/empty.gif' width='0' height='1' align='absmiddle'><img src='" + folderStr + "' align='absmiddle'>";//拼装结果集中放入目录图片

				// NewWindow is compared with its string form "True", so only a true value opens
				// the link in a new window.
				string target = (articleCategoryReader["NewWindow"].ToString() == "True") ? ("_blank") : ("_self");//拼装跳转模式，也就是如何打开titleUrl

				// Categories without their own Url link to NewsList.aspx with their id; otherwise
				// the stored Url is used as the link.
				if (articleCategoryReader["Url"].ToString() == "")
				{
					result += "<a href='NewsList.aspx?id=" + articleCategoryReader["ArticleCategoryID"].ToString() + "' target=" + target + ">" + articleCategoryReader["CategoryName"].ToString() + "</a>";//拼装titleUrl为""时的样式
				}
				else
				{
					result += "<a href='" + articleCategoryReader["Url"] + "' target=" + target + ">" + articleCategoryReader["CategoryName"].ToString() + "</a>";//拼装titleUrl不为""时的样式
				}

				result += "<span class='gray' style='font-family:arial;font-size:8pt'>(" + articleCategoryReader["Number"].ToString() + ")</span><br>";//拼装文章所属栏目对应的文章数量
			}
			articleCategoryReader.Close();//关闭文章分类reader

			return result;//返回结果集
		}

		//绑定文章分类列表
		public void BindNews()
		{
			ArticleCategoryDB adb = new ArticleCategoryDB();
			// Uses the same type-3 category query as BindLeftNav, and the reader is closed after
			// DataBind has consumed it.
			SqlDataReader articleCategoryReader = adb.GetArticleCategorysByType(3, true);
			dlNews.DataSource = articleCategoryReader;
			dlNews.DataBind();
			articleCategoryReader.Close();//关闭文章分类reader
		}

		public DataTable GetNewList(string categoryID, int topnumber)
		{
			ArticleDB a = new ArticleDB();
			
			// Int32.Parse throws if categoryID is not numeric; topnumber limits the rows returned.
			DataTable dt = a.GetTopArticlesTable("", Int32.Parse(categoryID), 3, "desc", topnumber);
			return dt;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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
	}
    #endregion

    #region MyFavCat
    public class MyFavCat: WebUIBase
    {
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected HtmlForm Form1;
        protected TextBox txtCatName;
        protected DataGrid dgList;
        protected Button btnSave;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        /// <summary>
        /// One FavCatDB instance serves every call made during this page request.
        /// </summary>
        FavCatDB fcDB=new FavCatDB();

        #region 事件
        protected void Page_Load(object sender, System.EventArgs e)
        {
           
            if (CurrentUser == null)
            {
                // The login return URL carries the current Action, or Manage when it is missing,
                // plus any FCID, so the member returns to the same view.
                string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyFavCat.aspx?Action=" + (Request.QueryString["Action"] == null ? "Manage" : Request.QueryString["Action"]);
                url += Request.QueryString["FCID"] != null ? "&FCID=" + Request.QueryString["FCID"] : "";
                Response.Redirect("/" + ShopFolder + url);
            }
            else
            {
                // A session user named "anonymous" counts as not signed in: a message is shown,
                // then a redirect to the index page, and Response.End stops the page.
                if (CurrentUser.Name == "anonymous")
                {
                    string url = "index." + config.html;
                    Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                    Response.Write(Utils.Redirect("/" + ShopFolder + url));
                    Response.End();
                }
                
                if (!IsPostBack)
                {
                    // Action values not listed here, such as Add, fall through and show the empty
                    // form for btnSave_Click. A missing Action is sent to Manage.
                    switch (Request.QueryString["Action"])
                    {
                        case "Manage": BindList();
                            break;
                        case "Modify":
                            // A missing or non-numeric FCID makes Int32.Parse throw. The lookup is
                            // scoped to the current member's id.
                            txtCatName.Text = fcDB.GetFavCatDetails(Int32.Parse(Request.QueryString["FCID"]), CurrentUser.MemberID).CatName;
                            break;
                        case "Delete":
                            Delete();  
                            break;
                        case null:
                            Response.Redirect("/" + ShopFolder + "MyFavCat.aspx?Action=Manage");
                            break;
                    }
                }
            }
        }
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }
        private void InitializeComponent()
        {
        }
        #endregion

        #region 方法
        #region 绑定分类列表
        private void BindList()
        {
            SqlDataReader dr = fcDB.GetMemberFavCats(CurrentUser.MemberID);
            dgList.DataSource = dr;
            dgList.DataBind();
            // The reader is closed only after DataBind has read it into the grid.
            dr.Close();
        }
        #endregion

        #region 删除
        private void Delete()
        {
            // Deletes only when FCID is present and non-empty, scoped to the current member; it
            // redirects to Manage either way.
            if (Request.QueryString["FCID"] != null && Request.QueryString["FCID"] != "")
            {
                fcDB.DeleteFavCat(Int32.Parse(Request.QueryString["FCID"]),CurrentUser.MemberID);
            }
            Response.Redirect("/" + ShopFolder + "MyFavCat.aspx?Action=Manage");
        }
        #endregion
        #endregion

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // An empty or whitespace-only name shows an alert and returns to the Add form without
            // saving.
            if (txtCatName.Text.Trim() == "")
            {
                Response.Write(Utils.ShowMsg("分类名称必填"));
                Response.Write(Utils.Redirect("/" + ShopFolder + "MyFavCat.aspx?Action=Add"));
            }
            else
            {
                int i = 0;
                // i stays 0 when Action is neither Add nor Modify, so that case reports failure.
                if (Request.QueryString["Action"] == "Add")
                {
                    i = fcDB.AddFavCat(txtCatName.Text.Trim(),CurrentUser.MemberID);
                }
                else if (Request.QueryString["Action"] == "Modify")
                {
                    i = fcDB.UpdateFavCat(Int32.Parse(Request.QueryString["FCID"]), txtCatName.Text.Trim(), CurrentUser.MemberID);
                }

                // A positive result from the add or update call is reported as success; either way
                // the member goes back to Manage.
                if (i > 0)
                {
                    Response.Write(Utils.ShowMsg("操作成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("操作失败"));
                }
                Response.Write(Utils.Redirect("/" + ShopFolder + "MyFavCat.aspx?Action=Manage"));
            }
        }
    }
    #endregion
}
