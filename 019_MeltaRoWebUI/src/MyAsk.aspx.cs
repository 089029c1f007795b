/*
 * Member page listing the product questions a member has asked. Guests go to login with the Status
 * query kept in the return address. The anonymous account gets a sign-in message and a redirect. A
 * signed-in member's request with both type and Action=GetList is answered with one JSON page of
 * questions, and the response ends there.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Text;

namespace MeltaRo.WebUI
{
    public partial class MyAsk : WebUIBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentUser == null)
            {
                // Status defaults to 1, so the return address after login always carries a status.
                string strStatus = "?Status=1";
                if (Request.QueryString["Status"] != null)
                {
                    strStatus = "?Status=" + Request.QueryString["Status"];
                }
                string returnUrl = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyAsk.aspx" + strStatus;
                Response.Redirect("/" + ShopFolder + returnUrl);
            }
            else if (CurrentUser.Name == "anonymous")
            {
                string url = "index." + config.html;
                Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                Response.Write(Utils.Redirect("/" + ShopFolder + url));
            }
            else
            {
                //ajax请求
                if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
                {
                    // The type value is only checked for presence; any other Action falls through,
                    // and the normal page renders.
                    if (Request.QueryString["Action"] == "GetList")
                    {
                        GetList();
                    }
                }
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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


        /// <summary>
        /// 获取数据列表
        /// </summary>
        private void GetList()
        {
            // The defaults are page 1 of 30 rows with status 1; int.Parse throws on a non-numeric
            // query value.
            int pageSize = 30;
            int page = 1;
            int status = 1;

            int totalCount = 0;
            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                page = int.Parse(Request.QueryString["Page"]);
            }
            if (Request.QueryString["Status"] != null)
            {
                status = int.Parse(Request.QueryString["Status"]);
            }
            // totalCount is filled by reference by GetListByMemberID, and only the first table of
            // the result is used.
            DataTable dt = new ProductAskDB().GetListByMemberID(page, pageSize, status, CurrentUser.MemberID, ref totalCount).Tables[0];

            //以下为ajax
            StringBuilder builder = new StringBuilder();
            builder.Append("{");

            // totalCount is written as a JSON string, for example "totalCount":"12".
            builder.Append("\"totalCount\":");
            builder.Append("\"" + totalCount + "\",");

            dt.TableName = "ProductAsk";
            string strJson = MeltaRoJson.DtToJSON(dt);
            if (strJson.Trim() != "")
            {
                // Removes the first and last characters of DtToJSON's output so its members can be
                // merged into this object. If DtToJSON returns {X}, the body becomes
                // {"totalCount":"12",X}.
                strJson = strJson.Remove(0, 1);
                strJson = strJson.Remove(strJson.Length - 1, 1);
            }
            builder.Append(strJson);
            builder.Append("}");

            Response.Write(builder.ToString());
            // Response.End stops the page, so no markup follows the JSON.
            Response.End();
        }
    }
}
