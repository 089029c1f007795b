/*
 * Admin page that saves the public site's pages as static HTML. It has one button per kind of page
 * and one button that runs every kind in turn. Each handler checks the system config's html
 * setting, streams a progress-page template and then works through its items. For each item it
 * builds a source URL from the inherited webSite prefix, passes it with an output name and
 * subfolder to WebUtils.CreateHtml, and flushes a script that moves the bar and appends a log
 * line. The product handler compares its range with the count that Page_Load puts in lbltotal.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Code-behind for the static-generation admin page. Every click handler here follows the same
    /// pattern: an early return with a message in lblMessage when validation fails; otherwise a
    /// streamed response that the handler ends itself, so the normal form is never rendered after
    /// generation starts.
    /// </summary>
    public class CreateStaticPage : AdminBase
    {
        /// <summary>
        /// Buttons for the individual generation kinds. InitializeComponent attaches each one to
        /// the handler with the matching name, so renaming a handler means changing that wiring
        /// too.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnCreateHomes;
        protected System.Web.UI.WebControls.Button btnCreateProductDetails;
        protected System.Web.UI.WebControls.Button btnCreateHelpDetails;
        protected System.Web.UI.WebControls.Button btnCreateCategory;
        protected System.Web.UI.WebControls.Button btnCreateNewsDetails;
        protected System.Web.UI.WebControls.Button btnBulletinDetails;
        protected System.Web.UI.WebControls.Button btnCreateNews;
        /// <summary>
        /// Runs every generation phase in one request through btnCreateAll_Click. No product range
        /// is involved, so the 1000-page cap of the product-details handler does not apply here.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnCreateAll;
        /// <summary>
        /// Start position of the product range for product-detail generation. It must parse as an
        /// integer of at least 1 and be no greater than txt_2.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txt_1;
        /// <summary>
        /// End position of the product range. It must not exceed the product count shown in
        /// lbltotal, and it may be at most 1000 above txt_1.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txt_2;
        /// <summary>
        /// Shows the validation or configuration message; each early-return path sets its Text and
        /// makes it visible.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblMessage;
        /// <summary>
        /// Holds the product count as text. Page_Load sets it and btnCreateProductDetails_Click
        /// parses it back as the upper limit for txt_2.
        /// </summary>
        protected System.Web.UI.WebControls.Label lbltotal;
        #region OnInit
        /// <summary>
        /// The handlers, including Page_Load, are attached during Init. This puts them in place
        /// before the Load event and the postback click events are raised later in the page life
        /// cycle.
        /// </summary>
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
            this.btnCreateHomes.Click += new System.EventHandler(this.btnCreateHomes_Click);
            this.btnCreateProductDetails.Click += new System.EventHandler(this.btnCreateProductDetails_Click);
            this.btnCreateNewsDetails.Click += new System.EventHandler(this.btnCreateNewsDetails_Click);
            this.btnCreateHelpDetails.Click += new System.EventHandler(this.btnCreateHelpDetails_Click);
            this.btnCreateCategory.Click += new System.EventHandler(this.btnCreateCategory_Click);
            this.btnCreateNews.Click += new System.EventHandler(this.btnCreateNews_Click);
            this.btnBulletinDetails.Click += new System.EventHandler(this.btnBulletinDetails_Click);
            this.btnCreateAll.Click += new System.EventHandler(this.btnCreateAll_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Runs on every request, on the first GET and on every postback. On a postback it runs
        /// before the button click event, so lbltotal already holds a fresh product count when the
        /// product-details handler checks its range.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            ProductDB objPro = new ProductDB();
            // The count comes from ProductDB.GetProductsSum. btnCreateAll_Click uses the same call
            // as the upper bound of its full product range.
            int n = objPro.GetProductsSum();
            lbltotal.Text = n.ToString();
        }

        /// <summary>
        /// 计算进度百分比（1-100）
        /// </summary>
        public int GetPercentage(int currentValue, int maxValue)
        {
            // The caller passes the completed-step index and the step count. The increment shifts
            // the value by one before scaling. For example, GetPercentage(1, 11) computes 2*100/11
            // = 18, and GetPercentage(10, 11) computes 11*100/11 = 100.
            currentValue++;
            // Integer division truncates, so 4*100/11 gives 36, not 36.36. A maxValue of zero
            // would throw DivideByZeroException; every caller in this class passes at least 1.
            int percentage = currentValue * 100 / maxValue;
            // Clamps the result into 1..100. Zero or negative results become 1, and values past
            // the maximum become 100, so the progress bar always receives a value it can draw.
            if (percentage <= 0) percentage = 1;
            if (percentage > 100) percentage = 100;
            return percentage;
        }

        #region 静态化
        #region 静态化主页
        /// <summary>
        /// Generates the fixed set of ten section pages, such as the home page, product listings,
        /// the news index, help and price. Each page has its own try/catch, so one failure is
        /// logged and the remaining pages are still attempted.
        /// </summary>
        private void btnCreateHomes_Click(object sender, System.EventArgs e)
        {
            ConfigDB objConfig = new ConfigDB();
            // An empty or null html setting means static pages are turned off. The message tells
            // the admin to enable the static-page option in the system settings first, and the
            // handler returns before anything is streamed.
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                btnCreateHomes.Enabled = false;

                // webSite comes from the base class and is the prefix for every source URL, so it
                // must end with whatever separator the page names need after it.
                string siteURL = webSite;
                string url;
                // The template is read from disk next to this page; if the file is missing, the
                // StreamReader constructor throws before any progress output is written.
                string file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                // Any occurrence of back.html in the template is redirected to this admin page, so
                // navigation from the progress view returns here.
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(str);
                // Flushing sends the template to the browser at once. The script fragments written
                // later can then call the page-side functions setPgb and addLog, which must be
                // defined by that template.
                Response.Flush();
                sr.Close();

                #region 生成Index.html
                // The same strWrite buffer is rebuilt for every step; each step writes a setPgb
                // call with the percentage and an addLog call with a success or failure line.
                int percentage;
                string strWrite = "";
                try
                {
                    // Source URLs all carry NoCopyright=1; the home page is fetched from
                    // Default.aspx but saved under the name Index.
                    url = siteURL + "Default.aspx?NoCopyright=1";
                    // Arguments are the source URL, the output base name and the output subfolder;
                    // an empty subfolder is used for every fixed page except HelpList.
                    WebUtils.CreateHtml(url, "Index", "");
                    // The fixed pages use a denominator of 11 with steps 1 to 10, so after the
                    // increment in GetPercentage the bar goes 18, 27, 36 … 90 and reaches 100 on
                    // the tenth page.
                    percentage = GetPercentage(1, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 Index.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    // A failure still advances the bar by the same amount as a success, so the bar
                    // always ends at 100 even when some pages fail.
                    percentage = GetPercentage(1, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>Index.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成NewProducts.html
                try
                {
                    url = siteURL + "NewProducts.aspx?NoCopyright=1";
                    // NewProducts is the second fixed step, which puts the bar at 27.
                    WebUtils.CreateHtml(url, "NewProducts", "");
                    percentage = GetPercentage(2, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 NewProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(2, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>NewProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成CommendProducts.html
                try
                {
                    url = siteURL + "CommendProducts.aspx?NoCopyright=1";
                    // Third fixed step: CommendProducts.aspx is saved as CommendProducts at the
                    // root of the output, with the bar at 36.
                    WebUtils.CreateHtml(url, "CommendProducts", "");
                    percentage = GetPercentage(3, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 CommendProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(3, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>CommendProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成SpecialProducts.html
                try
                {
                    url = siteURL + "SpecialProducts.aspx?NoCopyright=1";
                    // Fourth fixed step, with the bar at 45.
                    WebUtils.CreateHtml(url, "SpecialProducts", "");
                    percentage = GetPercentage(4, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 SpecialProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(4, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>SpecialProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成HotProducts.html
                try
                {
                    url = siteURL + "HotProducts.aspx?NoCopyright=1";
                    // Fifth fixed step, with the bar at 54.
                    WebUtils.CreateHtml(url, "HotProducts", "");
                    percentage = GetPercentage(5, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 HotProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(5, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>HotProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成NewsIndex.html
                try
                {
                    url = siteURL + "NewsIndex.aspx?NoCopyright=1";
                    // Sixth fixed step, with the bar at 63. The news index is saved at the root,
                    // while the individual news pages go under articles/ in the other handlers.
                    WebUtils.CreateHtml(url, "NewsIndex", "");
                    percentage = GetPercentage(6, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 NewsIndex.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(6, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>NewsIndex.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成HelpList.html
                try
                {
                    url = siteURL + "HelpList.aspx?NoCopyright=1";
                    // HelpList is the only fixed page with a subfolder, helps/. The help handler
                    // writes the per-category and per-article help pages into the same folder.
                    WebUtils.CreateHtml(url, "HelpList", "helps/");
                    percentage = GetPercentage(7, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 HelpList.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(7, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>HelpList.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成Guest.html

                try
                {
                    url = siteURL + "Guest.aspx?NoCopyright=1";
                    // Eighth fixed step, with the bar at 81.
                    WebUtils.CreateHtml(url, "Guest", "");
                    percentage = GetPercentage(8, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 Guest.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(8, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>Guest.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成Price.html
                try
                {
                    url = siteURL + "Price.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "Price", "");
                    // Price is the only fixed page that also calls the page-side AddText function,
                    // before the usual progress update; AddText must exist in the template as
                    // well.
                    Response.Write("<script>AddText('Price.html')</script>");
                    Response.Flush();
                    percentage = GetPercentage(9, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 Price.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(9, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>Price.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成List.html
                try
                {
                    url = siteURL + "List.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "List", "");
                    // The tenth and last fixed step: GetPercentage(10, 11) yields 100.
                    percentage = GetPercentage(10, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 List.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(10, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>List.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion

                // This closing log line is written after all ten steps, whatever their individual
                // outcomes.
                strWrite = "<script>addLog('logMain', '<br/>所有栏目页面生成完毕...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                // Ending the response stops the rest of the page life cycle, so the admin form is
                // not rendered below the streamed progress output.
                Response.End();
            }
        }
        #endregion
        #region 静态化商品详细页
        /// <summary>
        /// Generates product detail pages for a range of product positions entered in txt_1 and
        /// txt_2. After validation, the rows for that range are loaded and each ProductID is saved
        /// as its own page.
        /// </summary>
        private void btnCreateProductDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objConfig = new ConfigDB();
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                // Blank inputs are rejected first. Because || short-circuits, int.TryParse runs only
                // on non-empty text. Both numbers must be at least 1, and the end must not be
                // below the start.
                int rangeStart, rangeEnd;
                if (txt_1.Text.Trim() == null || txt_1.Text.Trim() == "" || txt_2.Text.Trim() == null || txt_2.Text.Trim() == ""
                    || !int.TryParse(txt_1.Text.Trim(), out rangeStart) || !int.TryParse(txt_2.Text.Trim(), out rangeEnd)
                    || rangeStart < 1 || rangeEnd < 1
                    || rangeEnd - rangeStart < 0)
                {
                    lblMessage.Text = "请正确输入从第几件商品到第几件商品的数值";
                    lblMessage.Visible = true;
                    return;
                }
                // A range may span at most 1000 positions by difference, so 1 to 1001 passes and 1
                // to 1002 is rejected. int.Parse accepts the surrounding whitespace that the
                // earlier TryParse calls had trimmed away.
                if (int.Parse(txt_2.Text.ToString()) - int.Parse(txt_1.Text.ToString()) > 1000)
                {
                    lblMessage.Text = "每次生成的页面不能超过1000个";
                    lblMessage.Visible = true;
                    return;
                }
                // The end position is compared with the count that Page_Load wrote into lbltotal
                // earlier in this same request. For example, with 250 products an end of 251 is
                // rejected.
                if (int.Parse(txt_2.Text.ToString()) > int.Parse(lbltotal.Text.ToString()))
                {
                    lblMessage.Text = "输入的数量超过了商品的总件数";
                    lblMessage.Visible = true;
                    return;
                }
                string siteURL = webSite;
                string url = "";
                string file = "";
                ProductDB objPro = new ProductDB();
                // 调用返回指定范围的商品ID的方法
                DataTable dtProIDs = objPro.GetProducts(int.Parse(txt_1.Text.ToString()), int.Parse(txt_2.Text.ToString()));

                // The template is streamed only after all validation passes, so validation
                // messages appear on the normal form instead of inside the progress view.
                file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(str);
                Response.Flush();
                sr.Close();

                #region 循环生成商品详细页
                int percentage;
                string strWrite = "";

                // An empty result table skips the loop: only the template and the completion line
                // are sent, and the bar is never moved.
                for (int i = 0; i < dtProIDs.Rows.Count; i++)
                {
                    try
                    {
                        // Each row must have a ProductID column. Its text value is used both in
                        // the Show.aspx query string and in the output name.
                        url = siteURL + "Show.aspx?NoCopyright=1&PID=" + dtProIDs.Rows[i]["ProductID"].ToString();
                        // For example, ProductID 42 gives the output name Product_42 under
                        // products/, which is logged as Product_42.html.
                        file = "Product_" + dtProIDs.Rows[i]["ProductID"].ToString();
                        WebUtils.CreateHtml(url, file, "products/");
                        // The denominator is the row count plus one, so the last row gives
                        // (count+1)*100/(count+1) = 100. For 9 rows, the first row gives 200/10 =
                        // 20.
                        percentage = GetPercentage(i + 1, dtProIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // The catch logs the name held in file and moves on to the next row; the
                        // loop is never stopped by a single failed product.
                        percentage = GetPercentage(i + 1, dtProIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                #endregion
                // Each output line is flushed as it is written, so the browser shows the log
                // growing while the loop runs and not only at the end.
                strWrite = "<script>addLog('logMain', '<br/>商品详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                Response.End();
            }
        }
        #endregion
        #region 静态化新闻详细页
        /// <summary>
        /// Generates one detail page per news article, for every ID returned by NewsDB.GetNewsIDs,
        /// with no range input.
        /// </summary>
        private void btnCreateNewsDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objConfig = new ConfigDB();
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                string siteURL = webSite;
                string url = "";
                string file = "";
                NewsDB objNews = new NewsDB();
                // The returned table must carry an ArticleID column; it is read for the URL, for
                // the output name and for the AddText call.
                DataTable dtNewsIDs = objNews.GetNewsIDs();
                file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                sr.Close();
                Response.Write(str);
                Response.Flush();
                sr.Close();

                #region 循环生成新闻详细页
                int percentage;
                string strWrite = "";

                // The loop has the same progress pattern as the product loop: the row count plus
                // one is the denominator, and an empty table produces only the template and the
                // closing line.
                for (int i = 0; i < dtNewsIDs.Rows.Count; i++)
                {
                    try
                    {
                        // News pages are fetched from NewsShow.aspx with a NewsID parameter and
                        // saved as News_{id} under articles/. The news category pages share that
                        // folder under the NewsCat_ prefix.
                        url = siteURL + "NewsShow.aspx?NoCopyright=1&NewsID=" + dtNewsIDs.Rows[i]["ArticleID"].ToString();
                        file = "News_" + dtNewsIDs.Rows[i]["ArticleID"].ToString();
                        WebUtils.CreateHtml(url, file, "articles/");
                        // This handler also reports each file through AddText. The call comes
                        // right after generation, so a failed page never reaches AddText.
                        Response.Write("<script>AddText('News_" + dtNewsIDs.Rows[i]["ArticleID"] + ".html')</script>");
                        Response.Flush();
                        percentage = GetPercentage(i + 1, dtNewsIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // A failed article still moves the bar, keeping the position in step with
                        // the row index.
                        percentage = GetPercentage(i + 1, dtNewsIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                #endregion

                // Summary line for the news run; Response.End follows, so nothing else is
                // rendered.
                strWrite = "<script>addLog('logMain', '<br/>新闻详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                Response.End();
            }
        }
        #endregion
        #region 静态化帮助详细页
        /// <summary>
        /// Generates help pages on two levels: one list page per help category, then one page per
        /// article in that category. Both levels write into helps/.
        /// </summary>
        private void btnCreateHelpDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objConfig = new ConfigDB();
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                string siteURL = webSite;
                string url = "";
                string file = "";

                ArticleCategoryDB objGetIDs = new ArticleCategoryDB();
                // Category IDs come from ArticleCategoryDB and article IDs from ArticleDB. The two
                // tables are linked by the ArticleCategoryID value.
                DataTable dtCatIDs = objGetIDs.GetHelpCategoryIDs();

                ArticleDB objGetHelpIDs = new ArticleDB();
                // The empty table is replaced inside the loop by each category's article list.
                DataTable dtHelpIDs = new DataTable();

                file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(str);
                Response.Flush();
                sr.Close();

                #region 循环生成帮助分类页
                int percentage;
                string strWrite = "";

                // Only the outer loop over categories moves the progress bar; the articles inside
                // a category add log lines without changing the bar.
                for (int i = 0; i < dtCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        // The category page comes from HelpList.aspx with an id parameter and is
                        // saved as help_{categoryID}, with a lowercase prefix.
                        url = siteURL + "HelpList.aspx?NoCopyright=1&id=" + dtCatIDs.Rows[i]["ArticleCategoryID"].ToString();
                        file = "help_" + dtCatIDs.Rows[i]["ArticleCategoryID"].ToString();
                        WebUtils.CreateHtml(url, file, "helps/");
                        // With 3 categories the bar moves 50, 75, 100, since each step gives
                        // (i+2)*100/4.
                        percentage = GetPercentage(i + 1, dtCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();

                        // The category ID is parsed to int for the article lookup. A value that
                        // does not parse throws FormatException, which goes to the outer catch, so
                        // that category's articles are skipped.
                        dtHelpIDs = objGetHelpIDs.GetHelpIDsByCategoryID(int.Parse(dtCatIDs.Rows[i]["ArticleCategoryID"].ToString()));
                        // This inner loop runs only after the category page was generated and its
                        // progress was written.
                        for (int j = 0; j < dtHelpIDs.Rows.Count; j++)
                        {
                            try
                            {
                                // Article pages are also rendered by HelpList.aspx, with aid added
                                // next to id, so the same list page serves both levels.
                                url = siteURL + "HelpList.aspx?NoCopyright=1&id=" + dtCatIDs.Rows[i]["ArticleCategoryID"].ToString()
                                    + "&aid=" + dtHelpIDs.Rows[j]["ArticleID"].ToString();
                                // The article output name joins both IDs, so category 5, article
                                // 12 gives Help_5_12 with a capital H. This is different from the
                                // help_5 category page.
                                file = "Help_" + dtCatIDs.Rows[i]["ArticleCategoryID"].ToString() + "_" + dtHelpIDs.Rows[j]["ArticleID"].ToString();
                                WebUtils.CreateHtml(url, file, "helps/");
                                // Article successes only append to the log; they do not call
                                // setPgb.
                                strWrite = "<script>addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                                Response.Write(strWrite);
                                Response.Flush();
                            }
                            catch
                            {
                                // The inner catch keeps one failing article from ending its
                                // category's loop; the remaining articles are still tried.
                                strWrite = "<script>addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                                Response.Write(strWrite);
                                Response.Flush();
                            }
                        }
                    }
                    catch
                    {
                        // The outer catch covers a failed category page or a failed article
                        // lookup; either way it advances the bar for that category.
                        percentage = GetPercentage(i + 1, dtCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                #endregion
                // The summary is written once after all categories, whatever the outcome of each.
                strWrite = "<script>addLog('logMain', '<br/>帮助详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                Response.End();
            }
        }
        #endregion
        #region 静态化商品类别页
        /// <summary>
        /// Generates the product category pages. The plain List page is written again first, then
        /// one Category_{id} page per row from GetSortCategories.
        /// </summary>
        private void btnCreateCategory_Click(object sender, System.EventArgs e)
        {
            ConfigDB objConfig = new ConfigDB();
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                string siteURL = webSite;
                string url = "";
                string file = "";
                // This call is outside any try block, so an exception here leaves the handler
                // before the progress template is streamed.
                WebUtils.CreateHtml(siteURL + "List.aspx?NoCopyright=1", "List", "");
                CategoryDB objCategory = new CategoryDB();
                // The five flag arguments are passed through to GetSortCategories as they stand;
                // the result must have a CategoryID column.
                DataTable dtCatIDs = objCategory.GetSortCategories(true, false, true, true, false);
                file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(str);
                Response.Flush();
                sr.Close();

                #region 循环生成商品分类页
                int percentage;
                string strWrite = "";
                // The same progress pattern as the other loops: row count plus one as the
                // denominator, 100 on the last row.
                for (int i = 0; i < dtCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        // List.aspx renders both the plain list and each category, through the
                        // CatID parameter.
                        url = siteURL + "List.aspx?NoCopyright=1&CatID=" + dtCatIDs.Rows[i]["CategoryID"].ToString();
                        file = "Category_" + dtCatIDs.Rows[i]["CategoryID"].ToString();
                        // Category pages go to the categories/ subfolder, separate from the root
                        // List page written above.
                        WebUtils.CreateHtml(url, file, "categories/");
                        percentage = GetPercentage(i + 1, dtCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // The failure path logs the name held in file and continues with the next
                        // category.
                        percentage = GetPercentage(i + 1, dtCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                #endregion

                // Closing line of the category run, followed by Response.End.
                strWrite = "<script>addLog('logMain', '<br/>商品类别页面生成完毕...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                Response.End();
            }
        }
        #endregion
        #region 静态化新闻分类页
        /// <summary>
        /// Generates one page per news category from NewsDB.GetNewsCategoryIDs, using NewsCat.aspx
        /// as the source.
        /// </summary>
        private void btnCreateNews_Click(object sender, System.EventArgs e)
        {

            ConfigDB objConfig = new ConfigDB();
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                string siteURL = webSite;
                string url = "";
                string file = "";
                NewsDB objNews = new NewsDB();
                // These rows carry a CategoryID column, not ArticleID like the news detail rows.
                DataTable dtNewsCatIDs = objNews.GetNewsCategoryIDs();
                file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                sr.Close();
                Response.Write(str);
                Response.Flush();
                sr.Close();

                #region 循环生成新闻分类页
                int percentage;
                string strWrite = "";

                // An empty category table produces just the template and the closing log line.
                for (int i = 0; i < dtNewsCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        // For category 7 the source is NewsCat.aspx with CatID=7, and the output
                        // is NewsCat_7 under articles/.
                        url = siteURL + "NewsCat.aspx?NoCopyright=1&CatID=" + dtNewsCatIDs.Rows[i]["CategoryID"].ToString();
                        file = "NewsCat_" + dtNewsCatIDs.Rows[i]["CategoryID"].ToString();
                        WebUtils.CreateHtml(url, file, "articles/");
                        // AddText is told the NewsCat file name only after generation returns
                        // without an exception.
                        Response.Write("<script>AddText('NewsCat_" + dtNewsCatIDs.Rows[i]["CategoryID"] + ".html')</script>");
                        Response.Flush();
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // A failed category still moves the bar, so the last row always brings it
                        // to 100.
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                #endregion
                // Written and flushed before Response.End, so the browser receives the final line.
                strWrite = "<script>addLog('logMain', '<br/>新闻类别页面生成完毕...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                Response.End();
            }
        }
        #endregion
        #region 静态化公告详细页
        /// <summary>
        /// Generates one page per bulletin, using the bulletin IDs from NewsDB and Bulletin.aspx as
        /// the source.
        /// </summary>
        private void btnBulletinDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objConfig = new ConfigDB();
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                string siteURL = webSite;
                string url = "";
                string file = "";
                NewsDB objNews = new NewsDB();
                // Bulletin rows carry an ArticleID column, the same column name as the news detail
                // rows.
                DataTable dtBulletinIDs = objNews.GetBulletinIDs();
                file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                sr.Close();
                Response.Write(str);
                Response.Flush();
                sr.Close();

                #region 循环生成公告详细页
                int percentage;
                string strWrite = "";

                // The same flow as the news detail loop: generate, AddText, then the progress
                // update.
                for (int i = 0; i < dtBulletinIDs.Rows.Count; i++)
                {
                    try
                    {
                        // Bulletins use a lowercase id query parameter, where news detail pages
                        // use NewsID.
                        url = siteURL + "Bulletin.aspx?NoCopyright=1&id=" + dtBulletinIDs.Rows[i]["ArticleID"].ToString();
                        file = "Bulletin_" + dtBulletinIDs.Rows[i]["ArticleID"].ToString();
                        // For example, ArticleID 3 gives Bulletin_3 in the bulletin/ subfolder.
                        WebUtils.CreateHtml(url, file, "bulletin/");
                        Response.Write("<script>AddText('Bulletin_" + dtBulletinIDs.Rows[i]["ArticleID"] + ".html')</script>");
                        Response.Flush();
                        percentage = GetPercentage(i + 1, dtBulletinIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // A failure logs the current file name and still advances the bar.
                        percentage = GetPercentage(i + 1, dtBulletinIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                #endregion
                strWrite = "<script>addLog('logMain', '<br/>公告详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                Response.End();
            }
        }

        #endregion
        #region 静态化全站
        /// <summary>
        /// Runs every generation phase in one streamed response. The order is: fixed section pages,
        /// product categories, news categories, news details, help pages, bulletins, and finally
        /// all product details. The bar restarts inside each phase because each phase uses its own
        /// row count.
        /// </summary>
        private void btnCreateAll_Click(object sender, System.EventArgs e)
        {
            ConfigDB objConfig = new ConfigDB();
            if (objConfig.GetSystemConfig().html == "" || objConfig.GetSystemConfig().html == null)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
                return;
            }
            else
            {
                // One set of url, file and percentage variables is shared by all phases; each
                // phase overwrites them before use.
                string siteURL = webSite;
                string url = "";
                string file = "";

                file = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(file);
                string str = sr.ReadToEnd();
                str = str.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(str);
                Response.Flush();
                sr.Close();

                int percentage;
                string strWrite = "";
                #region 静态化栏目开始
                // Each phase starts with a log line, so the admin can tell which phase the bar
                // belongs to when it drops back to a low value.
                strWrite = "<script>addLog('logMain', '<br/>开始生成所有栏目页面...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                #region 生成Index.html
                try
                {
                    // The fixed-page phase repeats the ten steps of btnCreateHomes_Click with the
                    // same denominator of 11.
                    url = siteURL + "Default.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "Index", "");
                    // The first fixed page puts the bar at 18; the tenth puts it at 100 before the
                    // next phase begins.
                    percentage = GetPercentage(1, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 Index.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(1, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>Index.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成NewProducts.html
                try
                {
                    url = siteURL + "NewProducts.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "NewProducts", "");
                    percentage = GetPercentage(2, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 NewProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(2, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>NewProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成CommendProducts.html
                try
                {
                    url = siteURL + "CommendProducts.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "CommendProducts", "");
                    percentage = GetPercentage(3, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 CommendProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(3, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>CommendProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成SpecialProducts.html
                try
                {
                    url = siteURL + "SpecialProducts.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "SpecialProducts", "");
                    percentage = GetPercentage(4, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 SpecialProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(4, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>SpecialProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成HotProducts.html
                try
                {
                    url = siteURL + "HotProducts.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "HotProducts", "");
                    percentage = GetPercentage(5, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 HotProducts.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(5, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>HotProducts.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成NewsIndex.html
                try
                {
                    url = siteURL + "NewsIndex.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "NewsIndex", "");
                    percentage = GetPercentage(6, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 NewsIndex.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(6, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>NewsIndex.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成HelpList.html
                try
                {
                    url = siteURL + "HelpList.aspx?NoCopyright=1";
                    // HelpList goes into helps/ here as well; the help phase further down writes
                    // its category and article pages into the same folder.
                    WebUtils.CreateHtml(url, "HelpList", "helps/");
                    percentage = GetPercentage(7, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 HelpList.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(7, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>HelpList.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成Guest.html

                try
                {
                    url = siteURL + "Guest.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "Guest", "");
                    percentage = GetPercentage(8, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 Guest.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(8, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>Guest.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }

                #endregion
                #region 生成Price.html
                try
                {
                    url = siteURL + "Price.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "Price", "");
                    // Price again calls AddText before the progress update, as in the standalone
                    // handler.
                    Response.Write("<script>AddText('Price.html')</script>");
                    Response.Flush();
                    percentage = GetPercentage(9, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 Price.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(9, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>Price.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion
                #region 生成List.html
                try
                {
                    url = siteURL + "List.aspx?NoCopyright=1";
                    WebUtils.CreateHtml(url, "List", "");
                    // The last fixed page gives 100, so the bar is full when the fixed-page phase
                    // ends.
                    percentage = GetPercentage(10, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>已生成 List.html ');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                catch
                {
                    percentage = GetPercentage(10, 11);
                    strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    strWrite += "addLog('logMain', '<br/>List.html 生成失败');</script>";
                    Response.Write(strWrite);
                    Response.Flush();
                }
                #endregion

                strWrite = "<script>addLog('logMain', '<br/>所有栏目页面生成完毕...');</script>";
                // Written without a flush; it reaches the browser together with the next phase's
                // flushed start line.
                Response.Write(strWrite);
                #endregion
                #region 静态化商品分类开始
                // The product-category phase starts here, with the same steps as
                // btnCreateCategory_Click.
                strWrite = "<script>addLog('logMain', '<br/>开始生成商品类别页面...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                // This List regeneration is outside any try block. An exception here ends the
                // whole request midway, and the later phases do not run.
                WebUtils.CreateHtml(siteURL + "List.aspx?NoCopyright=1", "List", "");
                CategoryDB objCategory = new CategoryDB();
                // The same GetSortCategories flags as in the category handler, so both paths
                // produce the same set of category pages.
                DataTable dtCatIDs = objCategory.GetSortCategories(true, false, true, true, false);
                for (int i = 0; i < dtCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        url = siteURL + "List.aspx?NoCopyright=1&CatID=" + dtCatIDs.Rows[i]["CategoryID"].ToString();
                        file = "Category_" + dtCatIDs.Rows[i]["CategoryID"].ToString();
                        WebUtils.CreateHtml(url, file, "categories/");
                        // The bar restarts: with 4 categories the first one shows 2*100/5 = 40.
                        percentage = GetPercentage(i + 1, dtCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // This catch builds the output name again from the current row, so the
                        // failure line names this category even if the exception came before file
                        // was assigned.
                        file = "Category_" + dtCatIDs.Rows[i]["CategoryID"].ToString();
                        percentage = GetPercentage(i + 1, dtCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                strWrite = "<script>addLog('logMain', '<br/>商品类别页面生成完毕...');</script>";
                Response.Write(strWrite);
                #endregion
                #region 生成新闻分类页
                // The news-category phase keeps objNews, which is used again for the news IDs and
                // the bulletin IDs below.
                strWrite = "<script>addLog('logMain', '<br/>开始生成新闻类别页面...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                NewsDB objNews = new NewsDB();
                // dtNewsCatIDs is used again for three more phases: news IDs, bulletin IDs and
                // product rows, with the table replaced each time.
                DataTable dtNewsCatIDs = objNews.GetNewsCategoryIDs();
                for (int i = 0; i < dtNewsCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        url = siteURL + "NewsCat.aspx?NoCopyright=1&CatID=" + dtNewsCatIDs.Rows[i]["CategoryID"].ToString();
                        file = "NewsCat_" + dtNewsCatIDs.Rows[i]["CategoryID"].ToString();
                        WebUtils.CreateHtml(url, file, "articles/");
                        Response.Write("<script>AddText('NewsCat_" + dtNewsCatIDs.Rows[i]["CategoryID"] + ".html')</script>");
                        Response.Flush();
                        // The bar restarts for the news categories and reaches 100 on the last
                        // one.
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // The file name is built again from CategoryID so the failure line names
                        // this row.
                        file = "NewsCat_" + dtNewsCatIDs.Rows[i]["CategoryID"].ToString();
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                // Sent to the browser with the next flush.
                strWrite = "<script>addLog('logMain', '<br/>新闻类别页面生成完毕...');</script>";
                Response.Write(strWrite);
                #endregion
                #region 生成新闻详细页
                strWrite = "<script>addLog('logMain', '<br/>开始生成新闻详细页面...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                // The variable now holds the news article rows; the loop below reads ArticleID,
                // not CategoryID.
                dtNewsCatIDs = objNews.GetNewsIDs();
                for (int i = 0; i < dtNewsCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        url = siteURL + "NewsShow.aspx?NoCopyright=1&NewsID=" + dtNewsCatIDs.Rows[i]["ArticleID"].ToString();
                        file = "News_" + dtNewsCatIDs.Rows[i]["ArticleID"].ToString();
                        WebUtils.CreateHtml(url, file, "articles/");
                        Response.Write("<script>AddText('News_" + dtNewsCatIDs.Rows[i]["ArticleID"] + ".html')</script>");
                        Response.Flush();
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // The News_ name is built again from the row for the failure line.
                        file = "News_" + dtNewsCatIDs.Rows[i]["ArticleID"].ToString();
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                strWrite = "<script>addLog('logMain', '<br/>新闻详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                #endregion
                #region 生成帮助详细页
                // The help phase repeats the two-level category and article flow of
                // btnCreateHelpDetails_Click.
                strWrite = "<script>addLog('logMain', '<br/>开始生成帮助详细页面...');</script>";
                Response.Write(strWrite);
                Response.Flush();

                ArticleCategoryDB objGetIDs = new ArticleCategoryDB();
                // A separate table name keeps the help categories apart from the product
                // categories loaded earlier into dtCatIDs.
                DataTable dtCatIDs1 = objGetIDs.GetHelpCategoryIDs();

                ArticleDB objGetHelpIDs = new ArticleDB();
                DataTable dtHelpIDs = new DataTable();

                #region 循环生成帮助分类页
                // As in the standalone help handler, only the category level moves the bar.
                for (int i = 0; i < dtCatIDs1.Rows.Count; i++)
                {
                    try
                    {
                        url = siteURL + "HelpList.aspx?NoCopyright=1&id=" + dtCatIDs1.Rows[i]["ArticleCategoryID"].ToString();
                        file = "help_" + dtCatIDs1.Rows[i]["ArticleCategoryID"].ToString();
                        WebUtils.CreateHtml(url, file, "helps/");
                        percentage = GetPercentage(i + 1, dtCatIDs1.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();

                        // The category ID must parse as an int; if it does not, the outer catch
                        // below logs the category as failed and skips its articles.
                        dtHelpIDs = objGetHelpIDs.GetHelpIDsByCategoryID(int.Parse(dtCatIDs1.Rows[i]["ArticleCategoryID"].ToString()));
                        for (int j = 0; j < dtHelpIDs.Rows.Count; j++)
                        {
                            try
                            {
                                url = siteURL + "HelpList.aspx?NoCopyright=1&id=" + dtCatIDs1.Rows[i]["ArticleCategoryID"].ToString()
                                    + "&aid=" + dtHelpIDs.Rows[j]["ArticleID"].ToString();
                                file = "Help_" + dtCatIDs1.Rows[i]["ArticleCategoryID"].ToString() + "_" + dtHelpIDs.Rows[j]["ArticleID"].ToString();
                                WebUtils.CreateHtml(url, file, "helps/");
                                strWrite = "<script>addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                                Response.Write(strWrite);
                                Response.Flush();
                            }
                            catch
                            {
                                // The article name is built again from both IDs, so the failure
                                // line names this article.
                                file = "Help_" + dtCatIDs1.Rows[i]["ArticleCategoryID"].ToString() + "_" + dtHelpIDs.Rows[j]["ArticleID"].ToString();
                                strWrite = "<script>addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                                Response.Write(strWrite);
                                Response.Flush();
                            }
                        }
                    }
                    catch
                    {
                        // The lowercase help_ category name is built again for the failure line.
                        file = "help_" + dtCatIDs1.Rows[i]["ArticleCategoryID"].ToString();
                        percentage = GetPercentage(i + 1, dtCatIDs1.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                #endregion
                strWrite = "<script>addLog('logMain', '<br/>帮助详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                #endregion
                #region 生成公告详细页
                // The bulletin phase uses objNews again, with the same naming and folder as
                // btnBulletinDetails_Click.
                strWrite = "<script>addLog('logMain', '<br/>开始生成公告详细页面...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                // The shared table is replaced by the bulletin rows, which carry ArticleID.
                dtNewsCatIDs = objNews.GetBulletinIDs();
                for (int i = 0; i < dtNewsCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        url = siteURL + "Bulletin.aspx?NoCopyright=1&id=" + dtNewsCatIDs.Rows[i]["ArticleID"].ToString();
                        file = "Bulletin_" + dtNewsCatIDs.Rows[i]["ArticleID"].ToString();
                        WebUtils.CreateHtml(url, file, "bulletin/");
                        Response.Write("<script>AddText('Bulletin_" + dtNewsCatIDs.Rows[i]["ArticleID"] + ".html')</script>");
                        Response.Flush();
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // The Bulletin_ name is built again from the row for the failure line.
                        file = "Bulletin_" + dtNewsCatIDs.Rows[i]["ArticleID"].ToString();
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                strWrite = "<script>addLog('logMain', '<br/>公告详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                #endregion

                #region 生成商品详细页
                // The product phase comes last and covers every product, not a range typed by the
                // admin.
                strWrite = "<script>addLog('logMain', '<br/>开始生成商品详细页面...');</script>";
                Response.Write(strWrite);
                Response.Flush();
                ProductDB objPro = new ProductDB();
                // The range runs from position 1 to the current product count, so no 1000-page cap
                // and no lbltotal check apply here.
                dtNewsCatIDs = objPro.GetProducts(1, objPro.GetProductsSum());

                for (int i = 0; i < dtNewsCatIDs.Rows.Count; i++)
                {
                    try
                    {
                        url = siteURL + "Show.aspx?NoCopyright=1&PID=" + dtNewsCatIDs.Rows[i]["ProductID"].ToString();
                        file = "Product_" + dtNewsCatIDs.Rows[i]["ProductID"].ToString();
                        WebUtils.CreateHtml(url, file, "products/");
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>已生成 " + file + ".html ');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                    catch
                    {
                        // A failure still advances the bar, so the product phase also ends at 100.
                        percentage = GetPercentage(i + 1, dtNewsCatIDs.Rows.Count + 1);
                        strWrite = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                        strWrite += "addLog('logMain', '<br/>" + file + ".html 生成失败');</script>";
                        Response.Write(strWrite);
                        Response.Flush();
                    }
                }
                strWrite = "<script>addLog('logMain', '<br/>商品详细页面生成完毕...');</script>";
                Response.Write(strWrite);
                // The final flush sends every unflushed summary line together with this one.
                Response.Flush();
                #endregion
                // Ending here skips the normal render of the admin form after the whole run.
                Response.End();
            }
        }
        #endregion
        #endregion
    }
}
