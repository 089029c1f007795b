/*
 * Builds static HTML copies of the shop's public pages from an admin page. Each button handler
 * first checks config.Static. When it passes, the handler streams a progress page to the browser.
 * It then calls Utils.CreateHtml once per target with a page URL, a file base name and a
 * subfolder. The lists of IDs come from ProductDB, NewsDB, CategoryDB, ArticleCategoryDB and
 * ArticleDB tables. Progress goes out as small script blocks that call setPgb and addLog, and
 * GetPercentage turns a step index into a bar value. Page_Load puts the product count in lbltotal
 * on every request, and the product range handler checks its input against that value.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using MeltaRo.Encrypt;
using MeltaRo.Utility;
using MeltaRo.BLL;
using MeltaRo.Interface;
using MeltaRo.Common;
// using MeltaRo.Interfaces;  (no part holds this namespace and no type of it is used here)

namespace MeltaRo.Manage
{
	/// <summary>
	/// Admin page that runs the static generation. config, ShopFolder, Request, Response and Server
	/// are used here without being declared in this class, so they come through the AdminBase
	/// chain. Each handler either shows lblMessage and lets the page render normally, or takes over
	/// the response and ends it with Response.End.
	/// </summary>
	public class CreateStaticPage : AdminBase
	{
        /// <summary>
        /// Clicking this button renders one bulletin page per row of NewsDB.GetBulletinIDs.
        /// InitializeComponent attaches this handler.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnBulletinDetails;
        /// <summary>
        /// Clicking this button renders one news category page per row of
        /// NewsDB.GetNewsCategoryIDs. InitializeComponent attaches this handler.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnCreateNews;
        /// <summary>
        /// Clicking this button runs every group in one response: sections, product categories,
        /// news categories, news details, help, bulletins and then all products.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnCreateAll;
        /// <summary>
        /// First position of the product range. It must parse as a whole number of at least 1, and
        /// txt_2 must not be below it.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txt_1;
        /// <summary>
        /// Last position of the product range. It may be at most 1000 above txt_1 and no greater
        /// than the count held in lbltotal.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txt_2;
        /// <summary>
        /// Shown only when a handler refuses to run, either because static pages are off or because
        /// the product range is invalid. On a successful run the response is replaced by the
        /// progress output instead.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblMessage;
        /// <summary>
        /// Holds the product count as text. btnCreateProductDetails_Click parses it back with
        /// int.Parse, so it has to contain only the number Page_Load writes.
        /// </summary>
        protected System.Web.UI.WebControls.Label lbltotal;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// InitializeComponent attaches only btnCreateNews, btnBulletinDetails and btnCreateAll.
        /// The handlers for these five buttons are protected and are not attached anywhere in this
        /// class.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnCreateHomes;
        protected System.Web.UI.WebControls.Button btnCreateProductDetails;
        protected System.Web.UI.WebControls.Button btnCreateNewsDetails;
        protected System.Web.UI.WebControls.Button btnCreateHelpDetails;
        protected System.Web.UI.WebControls.Button btnCreateCategory;

        /// <summary>
        /// Runs on every request, postbacks included. ASP.NET raises Load before postback Click
        /// events, so lbltotal is current when the range handler compares txt_2 against it.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            ProductDB objpro = new ProductDB();
            // The product count from here is also the upper bound the range handler enforces.
            // btnCreateAll_Click asks for it again rather than reading this label.
            int prosum = objpro.GetProductsSum();
            lbltotal.Text = prosum.ToString();
        }

        /// <summary>
        /// Maps a step index to a bar value in 1..100. It adds one to currentValue, multiplies by
        /// 100 and divides by maxValue with integer division. For example, (1, 11) gives 200 / 11 =
        /// 18 and (10, 11) gives 1100 / 11 = 100. The loops pass (i + 1, count + 1), so with 4 rows
        /// the bar reads 40, 60, 80 and 100. A single row gives 2 * 100 / 2 = 100 at once.
        /// </summary>
        public int GetPercentage(int currentValue, int maxValue)
        {
            // The extra one is why the loops can pass i + 1 with a maximum of count + 1 and still
            // reach exactly 100 on the last row: the last row gives (count + 1) * 100 / (count +
            // 1).
            currentValue = currentValue + 1;
            // Integer division truncates, so 200 / 11 becomes 18. A maxValue of 0 throws
            // DivideByZeroException. The callers never pass 0: the fixed section steps use 11, and
            // the loops use Rows.Count + 1, which is at least 2 whenever the loop body runs.
            int percentage = currentValue * 100 / maxValue;
            // Catches results of zero or below. That happens when (currentValue + 1) * 100 is
            // smaller than maxValue, or when currentValue + 1 is zero or negative. The bar then
            // always shows at least 1.
            if (percentage <= 0)
               percentage = 1;

            // Caps the value when currentValue + 1 exceeds maxValue, for example (11, 11) gives
            // 1200 / 11 = 109, which becomes 100.
            if (percentage > 100)
                percentage = 100;

            return percentage;
        }
		#region Web 窗体设计器生成的代码
        /// <summary>
        /// Runs during Init, before Load and before postback events are raised.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            // Must run here so the Click handlers it attaches are in place before the postback
            // event for those buttons fires. base.OnInit is called first.
            InitializeComponent();
        }

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.btnCreateNews.Click += new System.EventHandler(this.btnCreateNews_Click);
            this.btnBulletinDetails.Click += new System.EventHandler(this.btnBulletinDetails_Click);
            this.btnCreateAll.Click += new System.EventHandler(this.btnCreateAll_Click);
           
        }
        #endregion
        #region 具体静态化栏目内容页面函数
        /// <summary>
        /// Regenerates the ten fixed section pages in a fixed order. Each page sits in its own try
        /// block, so one failure is logged and the rest still run. The bar steps through
        /// GetPercentage(1..10, 11): 18, 27, 36, 45, 54, 63, 72, 81, 90, then 100.
        /// </summary>
        protected void btnCreateHomes_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            // Every handler repeats this gate. When static pages are off, nothing is written to
            // the response, and the normal page renders with the message below.
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {
                // Disabled before any output is written.
                btnCreateHomes.Enabled = false;
                // The page name is appended directly after ShopFolder. So ShopFolder has to be
                // empty or end with a slash for the URLs built below to join correctly. The scheme
                // is always http, and the host comes from the request's server_name variable.
                string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                string url;
                // The progress page is read from disk next to this page and sent before any
                // generation starts, so the browser already has the bar and log areas when the
                // script blocks arrive.
                string dir = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(dir);
                string progressPage = sr.ReadToEnd();
                // Every occurrence of back.html in the progress page is swapped for this page's
                // own name. Any link in it that uses back.html therefore leads back here.
                progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(progressPage);
                // Flushing after each write pushes the output to the browser while the request is
                // still running. That is what lets the bar move during a long run.
                Response.Flush();
                sr.Close();
                // tor and jscript are set up for the steps below. Each step rebuilds jscript from
                // scratch.
                Random tor = new Random();
                int pgb;
                string jscript = "";

                try
                {
                    // Every generation URL carries NoCopyright=1. The second argument to
                    // CreateHtml is the output base name, which the log reports with .html
                    // appended, and the third is the subfolder; an empty string means no
                    // subfolder.
                    url = preurl + "Default.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "Index", "");
                    // Step 1 of the fixed sequence gives 2 * 100 / 11 = 18.
                    pgb = GetPercentage(1, 11);
                    // The script block calls setPgb on pgbMain and addLog on logMain. Both must be
                    // callable in the progress page already written.
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 Index.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    // A failed step still moves the bar to the same value the success path would
                    // set, so the bar keeps pace no matter how many pages fail.
                    pgb = GetPercentage(1, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>Index.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    // Step 2 gives 300 / 11 = 27.
                    url = preurl + "NewProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "NewProducts", "");
                    pgb = GetPercentage(2, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 NewProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(2, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>NewProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    // Step 3 gives 400 / 11 = 36.
                    url = preurl + "CommendProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "CommendProducts", "");
                    pgb = GetPercentage(3, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 CommendProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(3, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>CommendProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    // Step 4 gives 500 / 11 = 45.
                    url = preurl + "SpecialProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "SpecialProducts", "");
                    pgb = GetPercentage(4, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 SpecialProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(4, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>SpecialProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    // Step 5 gives 600 / 11 = 54.
                    url = preurl + "HotProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "HotProducts", "");
                    pgb = GetPercentage(5, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 HotProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(5, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>HotProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
               
                try
                {
                    // Step 6 gives 700 / 11 = 63.
                    url = preurl + "NewsIndex.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "NewsIndex", "");
                    pgb = GetPercentage(6, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 NewsIndex.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(6, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>NewsIndex.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "HelpList.aspx?NoCopyright=1";
                    // HelpList is the only fixed page placed in the helps/ subfolder. The help
                    // handlers write their per-category and per-article pages into the same
                    // folder.
                    MeltaRo.Common.Utils.CreateHtml(url, "HelpList", "helps/");
                    pgb = GetPercentage(7, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 HelpList.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(7, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>HelpList.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    // Step 8 gives 900 / 11 = 81.
                    url = preurl + "Guest.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "Guest", "");
                    pgb = GetPercentage(8, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 Guest.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(8, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>Guest.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "Price.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "Price", "");
                    // Price also emits an AddText call before the usual progress script. A failure
                    // inside CreateHtml skips both, and the catch writes only the failure log.
                    Response.Write("<script>AddText('Price.html')</script>");
                    Response.Flush();
                    // Step 9 gives 1000 / 11 = 90.
                    pgb = GetPercentage(9, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 Price.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(9, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>Price.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "List.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "List", "");
                    // Step 10 gives 1100 / 11 = 100, so the bar is full once List.html is done.
                    pgb = GetPercentage(10, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 List.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(10, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>List.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }


                // The closing log entry is written whether or not any single step failed.
                jscript = "<script>addLog('logMain', '<br/>所有栏目页面生成完毕...');</script>";
                Response.Write(jscript);
                Response.Flush();
                // Response.End stops page processing here. Without it, the normal page rendering
                // would be appended after the progress output.
                Response.End();
            }
        }

        /// <summary>
        /// Renders product detail pages for the range txt_1..txt_2. Each row writes
        /// Product_&lt;ProductID&gt; into products/.
        /// </summary>
        protected void btnCreateProductDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {
                // The range is accepted only when both boxes are filled, both are at least 1, and
                // "to" is not below "from". Text that is not a whole number fails TryParse and
                // shows the same message.
                int from, to;
                if (txt_1.Text.Trim() == null || txt_1.Text.Trim() == "" || txt_2.Text.Trim() == null || txt_2.Text.Trim() == "" || !int.TryParse(txt_1.Text.Trim(), out from) || !int.TryParse(txt_2.Text.Trim(), out to) || int.Parse(txt_1.Text.Trim()) < 1 || int.Parse(txt_2.Text.Trim()) < 1 || (int.Parse(txt_2.Text.ToString()) - int.Parse(txt_1.Text.ToString()) < 0))
                {
                    lblMessage.Text = "请正确输入从第几件商品到第几件商品的数值";
                    lblMessage.Visible = true;
                }
                else if (int.Parse(txt_2.Text.ToString()) - int.Parse(txt_1.Text.ToString()) > 1000)
                {
                    lblMessage.Text = "每次生成的页面不能超过1000个";
                    lblMessage.Visible = true;
                }
                else if (int.Parse(txt_2.Text.ToString()) > int.Parse(lbltotal.Text.ToString()))
                {
                    lblMessage.Text = "输入的数量超过了商品的总件数";
                    lblMessage.Visible = true;
                }
                else
                {
                    // The URL prefix and progress page are set up only after the range is
                    // accepted. A rejected range therefore leaves the response untouched, and
                    // lblMessage renders normally.
                    string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                    string url = "";
                    string filename = "";
                    ProductDB objpro = new ProductDB();
                    // The two positions from the text boxes are passed straight to GetProducts.
                    // How many rows come back depends on that method; the loop below handles any
                    // count, including zero.
                    DataTable dt = objpro.GetProducts(int.Parse(txt_1.Text.ToString()), int.Parse(txt_2.Text.ToString()));
                    string dir = Server.MapPath("progressbar.htm");
                    StreamReader sr = new StreamReader(dir);
                    string progressPage = sr.ReadToEnd();
                    progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                    Response.Write(progressPage);
                    Response.Flush();
                    sr.Close();
                    Random tor = new Random();
                    int pgb;
                    string jscript = "";

                    // With zero rows the loop is skipped, and only the closing log line is
                    // written.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        try
                        {
                            // ProductID from each row is used both in the URL's PID parameter and
                            // in the output name.
                            url = preurl + "Show.aspx?NoCopyright=1&PID=" + dt.Rows[i]["ProductID"].ToString();
                            // filename is assigned before CreateHtml runs. A failure inside
                            // CreateHtml therefore logs the current product's name.
                            filename = "Product_" + dt.Rows[i]["ProductID"].ToString();
                            MeltaRo.Common.Utils.CreateHtml(url, filename, "products/");
                            // For the third of 5 rows, i = 2 gives GetPercentage(3, 6) = 4 * 100 /
                            // 6 = 66.
                            pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                        catch
                        {
                            // The catch reuses filename as last assigned. If the failure came from
                            // the row lookup itself, the name shown is the one from the previous
                            // iteration.
                            pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                    }
                    jscript = "<script>addLog('logMain', '<br/>商品详细页面生成完毕...');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                    // Ends the response so the page's own markup is not rendered after the log.
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Renders one news detail page per row of NewsDB.GetNewsIDs into articles/. Each file is
        /// named News_&lt;ArticleID&gt;.
        /// </summary>
        protected void btnCreateNewsDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {
                string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                string url = "";
                string filename = "";
                NewsDB objarticle = new NewsDB();
                // The table is read before the progress page goes out. An exception here escapes
                // the handler before anything is streamed.
                DataTable dt = objarticle.GetNewsIDs();
                string dir = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(dir);
                string progressPage = sr.ReadToEnd();
                progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                sr.Close();
                Response.Write(progressPage);
                Response.Flush();
                sr.Close();
                Random tor = new Random();
                int pgb;
                string jscript = "";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        // The ArticleID column value is passed as NewsID in the URL.
                        url = preurl + "NewsShow.aspx?NoCopyright=1&NewsID=" + dt.Rows[i]["ArticleID"].ToString();
                        filename = "News_" + dt.Rows[i]["ArticleID"].ToString();
                        MeltaRo.Common.Utils.CreateHtml(url, filename, "articles/");
                        // The AddText call is sent only after CreateHtml returns, and before the
                        // bar update for the same row.
                        Response.Write("<script>AddText('News_" + dt.Rows[i]["ArticleID"] + ".html')</script>");
                        Response.Flush();
                        // For 10 rows, the first row gives GetPercentage(1, 11) = 18 and the last
                        // gives 100.
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                    catch
                    {
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                }
                jscript = "<script>addLog('logMain', '<br/>新闻详细页面生成完毕...');</script>";
                Response.Write(jscript);
                Response.Flush();
                Response.End();
            }
        }

        /// <summary>
        /// Renders help pages in two levels into helps/. There is one help_&lt;category&gt; page
        /// per help category, then one Help_&lt;category&gt;_&lt;article&gt; page for each article
        /// in that category. The case of the two prefixes differs exactly as written.
        /// </summary>
        protected void btnCreateHelpDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {

                string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                string url = "";
                string filename = "";

                ArticleCategoryDB objarticlecat = new ArticleCategoryDB();
                // Only the outer categories move the bar. The article pages below log a line each
                // but leave the bar where the category put it.
                DataTable dt = objarticlecat.GetHelpCategoryIDs();
                ArticleDB objarticle = new ArticleDB();
                // Starts as an empty table and is replaced for each category by
                // GetHelpIDsByCategoryID.
                DataTable dt1 = new DataTable();
                string dir = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(dir);
                string progressPage = sr.ReadToEnd();
                progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(progressPage);
                Response.Flush();
                sr.Close();
                Random tor = new Random();
                int pgb;
                string jscript = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        // The category page URL passes the category ID as id. The article URLs
                        // below reuse the same page with aid added.
                        url = preurl + "HelpList.aspx?NoCopyright=1&id=" + dt.Rows[i]["ArticleCategoryID"].ToString();
                        filename = "help_" + dt.Rows[i]["ArticleCategoryID"].ToString();
                        MeltaRo.Common.Utils.CreateHtml(url, filename, "helps/");
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                        Response.Write(jscript);
                        Response.Flush();

                        // The category ID is read back as text and parsed with int.Parse. A
                        // non-numeric value throws here, and the outer catch then logs the
                        // category as failed even though its help_ page was already written.
                        dt1 = objarticle.GetHelpIDsByCategoryID(int.Parse(dt.Rows[i]["ArticleCategoryID"].ToString()));
                        // An empty article table skips straight to the next category.
                        for (int j = 0; j < dt1.Rows.Count; j++)
                        {
                            try
                            {
                                url = preurl + "HelpList.aspx?NoCopyright=1&id=" + dt.Rows[i]["ArticleCategoryID"].ToString() + "&aid=" + dt1.Rows[j]["ArticleID"].ToString();
                                // The article name combines the category ID and the ArticleID with
                                // an underscore, so one article under two categories gets two
                                // separate files.
                                filename = "Help_" + dt.Rows[i]["ArticleCategoryID"].ToString() + "_" + dt1.Rows[j]["ArticleID"].ToString();  
                                MeltaRo.Common.Utils.CreateHtml(url, filename, "helps/");

                                // The inner success path writes only a log line, with no setPgb
                                // call.
                                jscript = "<script>addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                                Response.Write(jscript);
                                Response.Flush();
                            }
                            catch
                            {
                                // Each article has its own catch, so a single failed article does
                                // not end the category loop or trigger the outer catch.
                                jscript = "<script>addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                                Response.Write(jscript);
                                Response.Flush();
                            }
                        }                       
                    }
                    catch
                    {
                        // Reached when the category page, the article lookup or the parse fails.
                        // filename still holds the help_ name at that point, because the inner
                        // loop has not run yet.
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                }
                jscript = "<script>addLog('logMain', '<br/>帮助详细页面生成完毕...');</script>";
                Response.Write(jscript);
                Response.Flush();
                Response.End();
            }
        }

        /// <summary>
        /// Regenerates List.html, then one Category_&lt;CategoryID&gt; page per category into
        /// categories/.
        /// </summary>
        protected void btnCreateCategory_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {
                string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                string url = "";
                string filename = "";
                // This call is not inside a try block and runs before the progress page is
                // written. If it throws, the exception leaves the handler, and none of the
                // category pages are generated.
                MeltaRo.Common.Utils.CreateHtml(preurl + "List.aspx?NoCopyright=1", "List", "");
               CategoryDB objcat = new CategoryDB();
                // The category table drives the loop below. Its arguments are passed exactly as
                // they also appear in btnCreateAll_Click.
                DataTable dt = objcat.GetSortCategories(0, true, false, true, true, false, false);
                string dir = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(dir);
                string progressPage = sr.ReadToEnd();
                progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(progressPage);
                Response.Flush();
                sr.Close();
                Random tor = new Random();
                int pgb;
                string jscript = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        // The appended empty string leaves the URL unchanged. The category ID goes
                        // in as CatID.
                        url = preurl + "List.aspx?NoCopyright=1&CatID=" + dt.Rows[i]["CategoryID"].ToString() + "";
                        filename = "Category_" + dt.Rows[i]["CategoryID"].ToString();
                        MeltaRo.Common.Utils.CreateHtml(url, filename, "categories/");
                        // For 3 categories the bar reads 50, 75 and 100.
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                    catch
                    {
                        // The failure path moves the bar to the same value as the success path.
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);

                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                }
                jscript = "<script>addLog('logMain', '<br/>商品类别页面生成完毕...');</script>";
                Response.Write(jscript);
                Response.Flush();
                Response.End();
            }
        }

        /// <summary>
        /// Renders one news category page per row of NewsDB.GetNewsCategoryIDs into articles/. This
        /// is the same folder the news detail pages use; the NewsCat_ and News_ prefixes keep the
        /// names apart.
        /// </summary>
        private void btnCreateNews_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {
                string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                string url = "";
                string filename = "";
                NewsDB objnews = new NewsDB();
                // Rows supply a CategoryID column, which becomes both the CatID parameter and the
                // name suffix.
                DataTable dt = objnews.GetNewsCategoryIDs();
                string dir = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(dir);
                string progressPage = sr.ReadToEnd();
                progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                sr.Close();
                Response.Write(progressPage);
                Response.Flush();
                sr.Close();
                Random tor = new Random();
                int pgb;
                string jscript = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        url = preurl + "NewsCat.aspx?NoCopyright=1&CatID=" + dt.Rows[i]["CategoryID"].ToString();
                        filename = "NewsCat_" + dt.Rows[i]["CategoryID"].ToString();
                        MeltaRo.Common.Utils.CreateHtml(url, filename, "articles/");
                        // The AddText call names the file just produced, before the bar update.
                        Response.Write("<script>AddText('NewsCat_" + dt.Rows[i]["CategoryID"] + ".html')</script>");
                        Response.Flush();
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                    catch
                    {
                        // Logs the name assigned in the try block for this row.
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                }
                jscript = "<script>addLog('logMain', '<br/>新闻类别页面生成完毕...');</script>";
                Response.Write(jscript);
                Response.Flush();
                // Ends the response after the closing log line.
                Response.End();
            }
        }

        /// <summary>
        /// Renders one bulletin page per row of NewsDB.GetBulletinIDs into bulletin/. Each file is
        /// named Bulletin_&lt;ArticleID&gt;.
        /// </summary>
        private void btnBulletinDetails_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {
                string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                string url = "";
                string filename = "";
                NewsDB objbulletin = new NewsDB();
                // Bulletin IDs are read through NewsDB and use the ArticleID column, like the news
                // detail rows.
                DataTable dt = objbulletin.GetBulletinIDs();
                string dir = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(dir);
                string progressPage = sr.ReadToEnd();
                progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                sr.Close();
                Response.Write(progressPage);
                Response.Flush();
                sr.Close();
                Random tor = new Random();
                int pgb;
                string jscript = "";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        // The bulletin page takes the ID as id, not NewsID.
                        url = preurl + "Bulletin.aspx?NoCopyright=1&id=" + dt.Rows[i]["ArticleID"].ToString();
                        filename = "Bulletin_" + dt.Rows[i]["ArticleID"].ToString();
                        MeltaRo.Common.Utils.CreateHtml(url, filename, "bulletin/");
                        Response.Write("<script>AddText('Bulletin_" + dt.Rows[i]["ArticleID"] + ".html')</script>");
                        Response.Flush();
                        // The bar is recomputed from this loop's own row count, so it starts low
                        // and reaches 100 on the last bulletin.
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                    catch
                    {
                        pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                        jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                        jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                }
                jscript = "<script>addLog('logMain', '<br/>公告详细页面生成完毕...');</script>";
                Response.Write(jscript);
                Response.Flush();
                // Ends the response once the loop and the closing log line are done.
                Response.End();
            }
        }

        #endregion
        #region 全部静态化函数
        /// <summary>
        /// Runs every generation group in one streamed response, in this order: the ten fixed
        /// sections, List.html once more, product categories, news categories, news details, help
        /// categories with their articles, bulletins, and finally all products. Every group
        /// recomputes the bar from its own step count, so the bar restarts near the bottom at each
        /// group and climbs to 100 within it.
        /// </summary>
        private void btnCreateAll_Click(object sender, System.EventArgs e)
        {
            ConfigDB objconfig = new ConfigDB();
            if (!config.Static)
            {
                lblMessage.Text = "请先在系统管理里的系统设置里面将[是否使用静态页面]设置为[是]后再静态化页面";
                lblMessage.Visible = true;
            }
            else
            {
                string preurl = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                string url = "";
                string filename = "";

                string dir = Server.MapPath("progressbar.htm");
                StreamReader sr = new StreamReader(dir);
                string progressPage = sr.ReadToEnd();
                progressPage = progressPage.Replace("back.html", "CreateStaticPage.aspx");
                Response.Write(progressPage);
                Response.Flush();
                sr.Close();
                Random tor = new Random();
                int pgb;
                string jscript = "";
                // The first log line goes out before any page is generated, so the browser shows
                // activity right away.
                jscript = "<script>addLog('logMain', '<br/>开始生成所有栏目页面...');</script>";
                Response.Write(jscript);
                Response.Flush();
                // The ten section steps repeat the sequence of btnCreateHomes_Click, with the same
                // names, folders and bar values from 18 to 100.
                try
                {
                    url = preurl + "Default.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "Index", "");
                    // GetPercentage(1, 11) gives 18, the same value as in the section handler.
                    pgb = GetPercentage(1, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 Index.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(1, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>Index.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "NewProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "NewProducts", "");
                    // GetPercentage(2, 11) gives 27.
                    pgb = GetPercentage(2, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 NewProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(2, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>NewProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "CommendProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "CommendProducts", "");
                    // GetPercentage(3, 11) gives 36.
                    pgb = GetPercentage(3, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 CommendProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(3, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>CommendProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "SpecialProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "SpecialProducts", "");
                    // GetPercentage(4, 11) gives 45.
                    pgb = GetPercentage(4, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 SpecialProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(4, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>SpecialProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "HotProducts.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "HotProducts", "");
                    // GetPercentage(5, 11) gives 54.
                    pgb = GetPercentage(5, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 HotProducts.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(5, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>HotProducts.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
             
                try
                {
                    url = preurl + "NewsIndex.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "NewsIndex", "");
                    // GetPercentage(6, 11) gives 63.
                    pgb = GetPercentage(6, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 NewsIndex.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(6, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>NewsIndex.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "HelpList.aspx?NoCopyright=1";
                    // HelpList.html goes into helps/, like the help pages produced later in this
                    // handler.
                    MeltaRo.Common.Utils.CreateHtml(url, "HelpList", "helps/");
                    pgb = GetPercentage(7, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 HelpList.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(7, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>HelpList.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "Guest.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "Guest", "");
                    // GetPercentage(8, 11) gives 81.
                    pgb = GetPercentage(8, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 Guest.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(8, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>Guest.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "Price.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "Price", "");
                    // As in the section handler, Price also gets an AddText call on success.
                    Response.Write("<script>AddText('Price.html')</script>");
                    Response.Flush();
                    pgb = GetPercentage(9, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 Price.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(9, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>Price.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

                try
                {
                    url = preurl + "List.aspx?NoCopyright=1";
                    MeltaRo.Common.Utils.CreateHtml(url, "List", "");
                  // GetPercentage(10, 11) gives 100, which closes the section group.
                  pgb = GetPercentage(10, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>已生成 List.html ');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }
                catch
                {
                    pgb = GetPercentage(10, 11);
                    jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                    jscript = jscript + "addLog('logMain', '<br/>List.html 生成失败');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                }

             
                    // Two log lines are written back to back, and one Flush below sends both.
                    jscript = "<script>addLog('logMain', '<br/>所有栏目页面生成完毕...');</script>";
                    Response.Write(jscript);
                    jscript = "<script>addLog('logMain', '<br/>开始生成商品类别页面...');</script>";
                Response.Write(jscript);
                    Response.Flush();
                    // List.html was already written in the section step above. It is generated
                    // again here inside its own try block, so a failure does not stop later groups.
                    try
                    {
                        url = preurl + "List.aspx?NoCopyright=1";
                        MeltaRo.Common.Utils.CreateHtml(url, "List", "");
                    }
                    catch
                    {
                        jscript = "<script>addLog('logMain', '<br/>List.html 生成失败');</script>";
                        Response.Write(jscript);
                        Response.Flush();
                    }
                    // The category query matches btnCreateCategory_Click, so this group produces
                    // the same Category_ files in categories/.
                    CategoryDB objcat = new CategoryDB();
                    DataTable dt = objcat.GetSortCategories(0, true, false, true, true, false, false);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        try
                        {
                            url = preurl + "List.aspx?NoCopyright=1&CatID=" + dt.Rows[i]["CategoryID"].ToString() + "";
                            filename = "Category_" + dt.Rows[i]["CategoryID"].ToString();
                            MeltaRo.Common.Utils.CreateHtml(url, filename, "categories/");
                            // The bar restarts for this group. With 4 categories it reads 40, 60,
                            // 80 and 100.
                            pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                        catch
                        {
                            // This catch rebuilds filename from the current row, so the failure
                            // log always names the category that failed.
                            filename = "Category_" + dt.Rows[i]["CategoryID"].ToString();
                            pgb = GetPercentage(i + 1, dt.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                    }
                    // No Flush follows this line. The next Flush, after the news category header,
                    // sends both lines together.
                    jscript = "<script>addLog('logMain', '<br/>商品类别页面生成完毕...');</script>";
                    Response.Write(jscript);
                   
                
                    jscript = "<script>addLog('logMain', '<br/>开始生成新闻类别页面...');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                    // objnews serves three groups here: news categories, news details and
                    // bulletins.
                    NewsDB objnews = new NewsDB();
                    // dt1 is reused below for news IDs, bulletin IDs and products. Each group
                    // replaces it before its loop.
                    DataTable dt1 = objnews.GetNewsCategoryIDs();
        
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        try
                        {
                            url = preurl + "NewsCat.aspx?NoCopyright=1&CatID=" + dt1.Rows[i]["CategoryID"].ToString();
                            filename = "NewsCat_" + dt1.Rows[i]["CategoryID"].ToString();
                            MeltaRo.Common.Utils.CreateHtml(url, filename, "articles/");
                            Response.Write("<script>AddText('NewsCat_" + dt1.Rows[i]["CategoryID"] + ".html')</script>");
                            Response.Flush();
                            // Progress here uses dt1's current row count, the news category count.
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                        catch
                        {
                            // Rebuilds the name from the current row so the log matches the failed
                            // category.
                            filename = "NewsCat_" + dt1.Rows[i]["CategoryID"].ToString();
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                    }
                jscript = "<script>addLog('logMain', '<br/>新闻类别页面生成完毕...');</script>";
                Response.Write(jscript);
                
                
                    jscript = "<script>addLog('logMain', '<br/>开始生成新闻详细页面...');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                    // Replaces the news category table with the news ID table. The previous rows
                    // are not needed after the loop above.
                    dt1 = objnews.GetNewsIDs();
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        try
                        {
                            url = preurl + "NewsShow.aspx?NoCopyright=1&NewsID=" + dt1.Rows[i]["ArticleID"].ToString();
                            filename = "News_" + dt1.Rows[i]["ArticleID"].ToString();
                            MeltaRo.Common.Utils.CreateHtml(url, filename, "articles/");
                            Response.Write("<script>AddText('News_" + dt1.Rows[i]["ArticleID"] + ".html')</script>");
                            Response.Flush();
                            // The bar restarts for news details and reaches 100 on the last
                            // article.
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                        catch
                        {
                            // Rebuilds the News_ name for the current row before logging the
                            // failure.
                            filename = "News_" +  dt1.Rows[i]["ArticleID"].ToString();
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                    }
                    jscript = "<script>addLog('logMain', '<br/>新闻详细页面生成完毕...');</script>";
                    Response.Write(jscript);
          
                    jscript = "<script>addLog('logMain', '<br/>开始生成帮助详细页面...');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                    
                    // The help group follows the same two-level pattern as
                    // btnCreateHelpDetails_Click, using its own tables dt3 and dt4.
                    ArticleCategoryDB objarticlecat = new ArticleCategoryDB();
                    DataTable dt3 = objarticlecat.GetHelpCategoryIDs();
                    ArticleDB objarticle = new ArticleDB();
                    // Replaced for each category by that category's article IDs.
                    DataTable dt4  = new DataTable();
                    for (int i = 0; i < dt3.Rows.Count; i++)
                    {
                        try
                        {
                            url = preurl + "HelpList.aspx?NoCopyright=1&id=" + dt3.Rows[i]["ArticleCategoryID"].ToString();
                            filename = "help_" + dt3.Rows[i]["ArticleCategoryID"].ToString();
                            MeltaRo.Common.Utils.CreateHtml(url, filename, "helps/");
                            // Only category steps set the bar in this group as well.
                            pgb = GetPercentage(i + 1, dt3.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                            // A parse or lookup failure here lands in the outer catch for the
                            // category, after its help_ page has been written.
                            dt4 = objarticle.GetHelpIDsByCategoryID(int.Parse(dt3.Rows[i]["ArticleCategoryID"].ToString()));
                            for (int j = 0; j < dt4.Rows.Count; j++)
                            {
                                try
                                {
                                    url = preurl + "HelpList.aspx?NoCopyright=1&id=" + dt3.Rows[i]["ArticleCategoryID"].ToString() + "&aid=" + dt4.Rows[j]["ArticleID"].ToString();
                                    // Names keep the category-then-article order, matching the
                                    // files written by btnCreateHelpDetails_Click.
                                    filename = "Help_" + dt3.Rows[i]["ArticleCategoryID"].ToString() + "_" + dt4.Rows[j]["ArticleID"].ToString();
                                    MeltaRo.Common.Utils.CreateHtml(url, filename, "helps/");

                                    jscript = "<script>addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                                    Response.Write(jscript);
                                    Response.Flush();
                                }
                                catch
                                {
                                    // Rebuilds the article name from the current indexes, so the
                                    // failure log names the right article.
                                    filename = "Help_" + dt3.Rows[i]["ArticleCategoryID"].ToString() + "_" + dt4.Rows[j]["ArticleID"].ToString();
                                    jscript = "<script>addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                                    Response.Write(jscript);
                                    Response.Flush();
                                }
                            }
                        }
                        catch
                        {
                            // Rebuilds the lowercase help_ name for the category before logging
                            // the failure.
                            filename = "help_" + dt3.Rows[i]["ArticleCategoryID"].ToString();
                            pgb = GetPercentage(i + 1, dt3.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                    }
                    jscript = "<script>addLog('logMain', '<br/>帮助详细页面生成完毕...');</script>";
                    Response.Write(jscript);
                    
                   
                    jscript = "<script>addLog('logMain', '<br/>开始生成公告详细页面...');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                    // dt1 now holds bulletin IDs read through objnews.
                    dt1 = objnews.GetBulletinIDs();
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        try
                        {
                            url = preurl + "Bulletin.aspx?NoCopyright=1&id=" + dt1.Rows[i]["ArticleID"].ToString();
                            filename = "Bulletin_" + dt1.Rows[i]["ArticleID"].ToString();
                            MeltaRo.Common.Utils.CreateHtml(url, filename, "bulletin/");
                            Response.Write("<script>AddText('Bulletin_" + dt1.Rows[i]["ArticleID"] + ".html')</script>");
                            Response.Flush();
                            // The bar restarts for bulletins and ends at 100.
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                        catch
                        {
                            // Rebuilds the Bulletin_ name from the current row.
                            filename = "Bulletin_" + dt1.Rows[i]["ArticleID"].ToString();
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                    }
                    jscript = "<script>addLog('logMain', '<br/>公告详细页面生成完毕...');</script>";
                    Response.Write(jscript);
                
                    jscript = "<script>addLog('logMain', '<br/>开始生成商品详细页面...');</script>";
                    Response.Write(jscript);
                    Response.Flush();
                    // The product group runs last, over the full range from position 1 to the
                    // current product count. It skips the 1000-page span check and the lbltotal
                    // comparison that the range handler applies.
                    ProductDB objpro = new ProductDB();
                    // The count is read again here rather than from lbltotal, so products added
                    // since Load are included.
                    dt1 = objpro.GetProducts(1, objpro.GetProductsSum());
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        try
                        {
                            url = preurl + "Show.aspx?NoCopyright=1&PID=" + dt1.Rows[i]["ProductID"].ToString();
                            filename = "Product_" + dt1.Rows[i]["ProductID"].ToString();
                            MeltaRo.Common.Utils.CreateHtml(url, filename, "products/");
                            // The bar restarts for products. With 1000 products, the first row
                            // gives GetPercentage(1, 1001) = 200 / 1001 = 0, which the low clamp
                            // raises to 1.
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>已生成 " + filename + ".html ');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                        catch
                        {
                            // The failure log uses filename as set in the try block for this row.
                            pgb = GetPercentage(i + 1, dt1.Rows.Count + 1);
                            jscript = "<script>setPgb('pgbMain', '" + pgb + "'); ";
                            jscript = jscript + "addLog('logMain', '<br/>" + filename + ".html 生成失败');</script>";
                            Response.Write(jscript);
                            Response.Flush();
                        }
                    }
                    jscript = "<script>addLog('logMain', '<br/>商品详细页面生成完毕...');</script>";
                    Response.Write(jscript);

                    // This Flush sends the final log line, which was written without one.
                    Response.Flush();
                    // Ends the response after the last group, so the page's own markup never
                    // follows the progress output.
                    Response.End();
               }
            }
        #endregion
	}
}
