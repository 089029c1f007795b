/*
 * Serves AJAX requests for the admin refund list. On a first GET with type=ajax and an Action,
 * Page_Load dispatches to GetList. GetList reads paging and filter parameters, asks AppRefundDB
 * for one page of rows and the total count, and writes a JSON object straight to the response.
 * Response.End then stops normal page rendering, so only that text is returned.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using System.Text;
using MeltaRo.DBUtility;
using System.Collections.Generic;
using MeltaRo.BLL;
using MeltaRo.Utility;


namespace MeltaRo.Manage
{
    public class AppRefund : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                #region 处理AJAX请求
                // All three conditions must hold; a request without type=ajax or without Action
                // falls through and renders the page markup. An unrecognized Action still reaches
                // Response.End and returns an empty body.
                if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax" && Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "GetList":
                            GetList();
                            break;
                        case "Delete":
                            Delete();
                            break;
                     
                    }
                    Response.End();
                }
                #endregion
            }
        }

        private void GetList()
        {
            int pageIndex = 1;
            int pageSize = 30;
            int totalCount = 0;
            int pageCount = 0;
            string everyError = "";

            // The initial values above are overwritten here; 1 and 30 are passed again as the
            // defaults for missing parameters.
            pageIndex = Utils.ReqIntParams("page", 1);
            pageSize = Utils.ReqIntParams("pagesize", 30);

            // "-1" is the default passed for the key type, refunded flag and refund type; all
            // filter values go to AppRefundDB as raw strings.
            string ddlKeyType = Utils.ReqStrParams("ddlKeyType","-1");
            string txtKeyword =Utils.ReqStrParams("txtKeyword","");
            string isrefunded = Utils.ReqStrParams("isrefunded","-1");

            string selRefundType = Utils.ReqStrParams("selRefundType", "-1");
            string txtStartTime=Utils.ReqStrParams("txtStartTime","");
            string txtEndTime = Utils.ReqStrParams("txtEndTime", "");

            StringBuilder sb = new StringBuilder();

            // totalCount is filled by reference and is the only count written to the output.
            DataTable dt = AppRefundDB.GetAppRefund(pageIndex, pageSize, ddlKeyType, txtKeyword,isrefunded, selRefundType, txtStartTime, txtEndTime, ref totalCount, ref pageCount, ref everyError);
            sb.Append("{");
            sb.Append("\"totalCount\":");
            // The count is emitted as a quoted string, e.g. "totalCount":"42", followed by a comma
            // that leads into the table content.
            sb.Append("\"" + totalCount + "\",");
            dt.TableName = "AppRefund";
            string s = MeltaRoJson.DtToJSON(dt);
            // The serializer output is expected to be one wrapped object, so its first and last
            // characters are dropped to merge its members into the object opened above, e.g. {...}
            // becomes ...; a blank result is appended as it is.
            if (s.Trim() != "")
            {
                s = s.Remove(0, 1);
                s = s.Remove(s.Length - 1, 1);
            }
            sb.Append(s);
            sb.Append("}");
            Response.Write(sb.ToString());
        }

        private void Delete()
        {
            int ret = 0; 
            Response.Write(ret);
        }

    }
}
