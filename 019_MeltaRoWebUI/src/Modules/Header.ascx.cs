/*
 * Site header control with three jobs. When the visit app setting is "0", Page_Load sends
 * anonymous visitors to login.aspx if canvisit finds their IPv4 address inside a range marked cn
 * in a list file. GetCategorys returns the category tree as indented HTML links, and
 * SelectCategory returns the same tree as the search drop-down. canvisit rereads and parses the
 * whole file on each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Modules
{
	/// <summary>
	///		Header 的摘要说明。
	/// </summary>
    public class Header : UserControlBase
	{
		protected LoginForm LoginForm1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            //只有member才能查看
            if (System.Configuration.ConfigurationSettings.AppSettings["visit"] != null && System.Configuration.ConfigurationSettings.AppSettings["visit"] == "0")
            {
                // Signed-in users skip the address check entirely.
                if (CurrentUser == null)
                {
                    if (!canvisit()) Response.Redirect("login.aspx");
                }

            }
			// 在此处放置初始化页面的用户代码
		}
        public string GetCategorys()
        {
            string result = "";
            CategoryDB cDB = new CategoryDB();
            DataTable dt = cDB.GetSortCategories(0, false, false, true, true, false, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The spacer image width is the category depth times 15 pixels, so a depth-2
                // category is indented 30 pixels.
                result += "<img src='images/empty.gif' width='" + ((int.Parse(dt.Rows[i]["Depth"].ToString()))*15).ToString() + "' height=1 align=absmiddle border=0><img src=images/nav_ic01.gif border=0><a href='List.aspx?CatID=" + dt.Rows[i]["CategoryID"].ToString() + "'>" + dt.Rows[i]["Name"].ToString() + "</a><br>";
            }
            return result;
        }
        #region  判断ip是否是cn ,是cn不让访问
        public bool canvisit()
        {
            string ip = Request.UserHostAddress;//得到用户访问的ip
            // IPv6 addresses, and anything that does not split into four dotted parts, are allowed
            // without a lookup.
            if (ip.IndexOf(':') >= 0 || ip.Split('.').Length != 4)
                return true;

            //判断该ip是否是属于cn的ip
            int wi, wq, ws, wd;
            // int.Parse throws if any of the four parts is not numeric.
            wi = int.Parse(ip.Split('.')[0].ToString());
            wq = int.Parse(ip.Split('.')[1].ToString());
            ws = int.Parse(ip.Split('.')[2].ToString());
            wd = int.Parse(ip.Split('.')[3].ToString());

            bool result = true;//默认不是cn的可以访问

            // The path is resolved from the current request's location, three levels up. The whole
            // file is read into memory and closed before parsing.
            StreamReader sr = new StreamReader(MapPath("../../../country-ipv4.lst"), Encoding.Default);//打开文件
            string r = sr.ReadToEnd();
            sr.Close();
            // Both CRLF and LF line ends become '!', so the split below yields one entry per line.
            r = r.Replace("\r\n", "!").Replace("\n", "!");
            string[] row = r.Split('!');
            foreach (var s in row)
            {
                // The code expects lines shaped as "start-end:...:country". Field 0 is a dotted
                // range and field 2 is the code compared with "cn". Lines with fewer than three
                // colon fields are skipped.
                if (s.Split(':').Length > 2)
                {
                    if (s.Split(':')[2].ToString().Trim() == "cn")
                    {
                        string hostip = s.Split(':')[0].ToString().Trim().Split('-')[0].ToString().Trim();
                        string hostip2 = s.Split(':')[0].ToString().Trim().Split('-')[1].ToString().Trim();
                        string[] hostipa = hostip.Split('.');
                        string[] hostipa2 = hostip2.Split('.');
                        int ai, aq, as2, ad;
                        int bi, bq, bs, bd;
                        ai = int.Parse(hostipa[0].ToString());
                        aq = int.Parse(hostipa[1].ToString());
                        as2 = int.Parse(hostipa[2].ToString());
                        ad = int.Parse(hostipa[3].ToString());
                        bi = int.Parse(hostipa2[0].ToString());
                        bq = int.Parse(hostipa2[1].ToString());
                        bs = int.Parse(hostipa2[2].ToString());
                        bd = int.Parse(hostipa2[3].ToString());
                        long w = ((long)wi << 24) + (wq << 16) + (ws << 8) + wd;
                        long a = ((long)ai << 24) + (aq << 16) + (as2 << 8) + ad;
                        long b = ((long)bi << 24) + (bq << 16) + (bs << 8) + bd;
                        // The range check is inclusive at both ends, and the first matching range
                        // ends the search with access denied.
                        if (w >= a && w <= b)
                        {
                            result = false;
                            break;
                        }
                    }
                }

            }

            
            return result;
        }
        #endregion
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
        //生成搜索的分类条件
        public string SelectCategory()
        {
            //申明
            string strReturn = "<select name=\"select1\" class=\"search_select\">";                                    
            strReturn += "<option value=\"0\">----" + GetResourceString("Search_AllCategory") + "----</option>";                   
            CategoryDB dalCategory = new CategoryDB();
            DataTable dt = dalCategory.GetSortCategories(0, true, false, false, true, false, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string depthStr = "";
                // Each depth level adds one full-width space before the "├" marker, which indents
                // subcategories in the drop-down.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    depthStr += "　";
                }
                strReturn +=
                   "<option value=\"" + dt.Rows[i]["CategoryID"] + "\">" + depthStr + "├" + dt.Rows[i]["Name"] + "</option>";
            }
            // The rows are cleared only after the whole string has been built from them.
            dt.Clear();
            strReturn += "</select>";                    
            return strReturn;
        }
	}
}
