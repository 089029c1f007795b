/*
 * Answers AJAX list requests for coupons held by members, behind the coupon permission check. On a
 * first load, Page_Load accepts only type=ajax with Action=GetList; it runs GetList and ends the
 * response so no page markup follows. GetList reads filter and paging values with defaults and
 * asks CouponDB for one page plus the total count. It then writes a JSON object made of totalCount
 * and the serialized table.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public class CouponsList : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Coupons);//权限检查
            if (!IsPostBack)
            {

                //业务处理
                if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax" && Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "GetList":
                            GetList();
                            break;
                    }
                    // Ends the response even when Action is not GetList, which leaves an empty
                    // reply.
                    Response.End();
                }

            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        private void GetList()
        {
            #region 接收参数
            // When absent, the page size defaults to 30 and the page to 1.
            int pageSize = Utils.ReqIntParams("PageSize", 30);
            int nowpage = Utils.ReqIntParams("Page", 1);
            string keyword = Utils.ReqStrParams("keyword", "");
            // Search and filter values stay strings and are passed to CouponDB unchanged.
            string searchType = Utils.ReqStrParams("SearchType", "1");//搜索条件
            string couponsType = Utils.ReqStrParams("CouponsType", "-1");
            string minUseTimes = Utils.ReqStrParams("minUseTimes", "");
            string maxUseTimes = Utils.ReqStrParams("maxUseTimes", "");
            string memberName = Utils.ReqStrParams("memberName", "");

            string stime = Utils.ReqStrParams("stime","");
            string etime = Utils.ReqStrParams("etime", "");
            string sUseTime = Utils.ReqStrParams("sUseTime", "");
            string eUseTime = Utils.ReqStrParams("eUseTime", "");
            string isUsed = Utils.ReqStrParams("IsUsed", "-1");
            #endregion
            #region 初始化变量
            int totalcount = 0;
            int totalpages = 0;
            int state = 0;
            string message = "";
            #endregion

            // totalpages, totalcount, state and message are all filled by reference.
            DataTable dt = CouponDB.GetCouponsMemberList(searchType, keyword, couponsType, minUseTimes,maxUseTimes,memberName,stime,etime,sUseTime,
                eUseTime, isUsed, "", nowpage, pageSize, ref totalpages, ref totalcount, ref state,ref message);
            // A state of 1 signals a failed query, and its message is raised as an exception, so
            // the caller gets an error response instead of JSON.
            if (state.Equals(1))
            {
                throw new Exception(message);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"totalCount\":");
            sb.Append("\"" + totalcount + "\",");
            dt.TableName = "Coupons";
            string temp = MeltaRoJson.DtToJSON(dt);
            if (temp.Trim() != "")
            {
                // Strips the first and last characters of the serializer output so its members
                // join totalCount in one object.
                temp = temp.Remove(0, 1);
                temp = temp.Remove(temp.Length - 1, 1);
            }
            sb.Append(temp);
            sb.Append("}");
            // Writes the builder's text; Page_Load then ends the response.
            Response.Write(sb);
        }
    }
}
