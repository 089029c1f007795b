/*
 * Builds the site header. On Load it can send anonymous visitors to login.aspx, based on the visit
 * app setting and an IP-range list, and then loads the system configuration. GetCategorys and
 * SelectCategory turn the sorted category table from CategoryDB into an indented link list and a
 * search drop-down, both indented by each row's Depth. canvisit reads the range file on every
 * call. It returns false when the client's IPv4 address lies inside a range tagged "cn".
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class Header : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

        /// <summary>
        /// The redirect needs visit to be exactly "0", no signed-in user, and canvisit returning
        /// false. The conditions are ordered so the range file is only read for anonymous requests
        /// with visit set to "0". Response.Redirect ends the response, so config is not loaded on
        /// that path.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            //是否开启全站登陆验证
            if ((ConfigurationSettings.AppSettings["visit"] != null) && ConfigurationSettings.AppSettings["visit"] == "0" && WebUtils.CurrentUser == null && !canvisit())
                Response.Redirect("login.aspx");
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();

        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Each row becomes a spacer image 15 pixels wide per depth level, an icon, and a link to
        /// List.aspx?CatID=&lt;id&gt;. For example, Depth 2 gives width='30'. The Depth text must
        /// parse as int. The boolean arguments to GetSortCategories differ from those in
        /// SelectCategory, so the two lists can hold different categories.
        /// </summary>
        public string GetCategorys()
        {
            string OutString = "";
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            DataTable dtCategories = cdb.GetSortCategories(false, false, true, true, false);
            for (int i = 0; i < dtCategories.Rows.Count; i++)
            {
                OutString = OutString + "<img src='images/empty.gif' width='" + (15 * int.Parse(dtCategories.Rows[i]["Depth"].ToString())).ToString() + "' height=1 align=absmiddle border=0><img src=images/nav_ic01.gif border=0><a href='List.aspx?CatID=" + dtCategories.Rows[i]["CategoryID"].ToString() + "'>" + dtCategories.Rows[i]["Name"].ToString() + "</a><br>";
            }
            return OutString;
        }

        /// <summary>
        /// Returns true when no listed range contains the client address. A missing or unreadable
        /// range file, or a malformed line that matches the tag, throws instead of returning.
        /// </summary>
        public bool canvisit()
        {
            // Addresses that are not in dotted four-part form cannot fall in a listed IPv4 range.
            string thisIP = Request.UserHostAddress;
            if (thisIP.IndexOf(':') >= 0 || thisIP.Split('.').Length != 4)
                return true;
            int thisIPnum1 = int.Parse(thisIP.Split('.')[0].ToString());
            int thisIPnum2 = int.Parse(thisIP.Split('.')[1].ToString());
            int thisIPnum3 = int.Parse(thisIP.Split('.')[2].ToString());
            int thisIPnum4 = int.Parse(thisIP.Split('.')[3].ToString());

            bool canvisit = true;
            // The path resolves relative to this control's virtual directory. The file is read
            // with the system default encoding, once per call, with no caching.
            System.IO.StreamReader sr = new System.IO.StreamReader(MapPath("../../../country-ipv4.lst"), System.Text.Encoding.Default);
            string content = sr.ReadToEnd();
            sr.Close();
            // CRLF and LF line ends both become '!' so one split yields the lines. Blank lines
            // become empty strings that fail the field-count check below.
            content = content.Replace("\r\n", "!").Replace("\n", "!");
            string[] ips = content.Split('!');
            foreach (string ip in ips)
            {
                // Lines need at least three colon-separated fields. Only lines whose third field,
                // trimmed, is "cn" are compared; all other lines are skipped.
                if (ip.Split(':').Length > 2)
                {
                    if (ip.Split(':')[2].ToString().Trim() == "cn")
                    {
                        // The first field is read as "start-end", and each end is split into four
                        // dotted octets.
                        string firstip = ip.Split(':')[0].ToString().Trim().Split('-')[0].ToString().Trim();
                        string secondip = ip.Split(':')[0].ToString().Trim().Split('-')[1].ToString().Trim();
                        string[] nums1 = firstip.Split('.');
                        string[] nums2 = secondip.Split('.');
             
                        int ipnum1 = int.Parse(nums1[0].ToString());
                        int ipnum2 = int.Parse(nums1[1].ToString());
                        int ipnum3 = int.Parse(nums1[2].ToString());
                        int ipnum4 = int.Parse(nums1[3].ToString());
                     
                        int ipnum5 = int.Parse(nums2[0].ToString());
                        int ipnum6 = int.Parse(nums2[1].ToString());
                        int ipnum7 = int.Parse(nums2[2].ToString());
                        int ipnum8 = int.Parse(nums2[3].ToString());

                        long thisNum = ((long)thisIPnum1 << 24) + (thisIPnum2 << 16) + (thisIPnum3 << 8) + thisIPnum4;
                        long startNum = ((long)ipnum1 << 24) + (ipnum2 << 16) + (ipnum3 << 8) + ipnum4;
                        long endNum = ((long)ipnum5 << 24) + (ipnum6 << 16) + (ipnum7 << 8) + ipnum8;
                        if (thisNum >= startNum && thisNum <= endNum)
                        {
                            canvisit = false;
                            break;
                        }
                    }
                }
            }
            return canvisit;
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

        /// <summary>
        /// Builds a select named select1 whose first option, value 0, stands for all categories.
        /// Each category option is indented by its Depth and then prefixed with the ├ marker.
        /// </summary>
        public string SelectCategory()
        {

            string tempData = "<select name=\"select1\" class=\"search_select\">";
            tempData = tempData + "<option value=\"0\">----" + GetResourceString("Search_AllCategory") + "----</option>";

            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();

            DataTable dtCategories = cdb.GetSortCategories(true, false, false, true, false); //权限问题：所有商品都显示

            for (int i = 0; i < (dtCategories.Rows.Count); i++)
            {
                string tt = "";
                // One ideographic space is added per Depth level; Depth 2 gives two. The cast
                // unboxes Depth directly, so that column must hold an Int32 value.
                for (int j = 0; j < (int)(dtCategories.Rows[i]["Depth"]); j++)
                    tt += "　";
                tempData += "<option value=\"" + dtCategories.Rows[i]["CategoryID"] + "\">" +
                    tt + "├" + dtCategories.Rows[i]["Name"] + "</option>";
            }
            // This only empties the local result table after its rows have been written into the
            // string.
            dtCategories.Clear();
            tempData += "</select>";
            return tempData;

        }
    }
}
