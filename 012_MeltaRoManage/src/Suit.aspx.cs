/*
 * Ajax backend for the suit admin list. With type=ajax and a non-empty action, it either returns a
 * page of suits as JSON with totalCount, or deletes the suits listed in sids. It then ends the
 * response, while any other request renders the page normally.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;


namespace MeltaRo.Manage
{
    /// <summary>
    /// 管理套装
    /// </summary>
    public class Suit : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string type = Utils.ReqStrParams("type", "");
            string action = Utils.ReqStrParams("action", "");
            if (type == "ajax" && action != "")
            {
                switch (action)
                {
                    case "SearchSuit":
                        SearchSuit();
                        break;
                    case "DeleteSuit":
                        DeleteSuit();
                        break;
                }
                Response.End();
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void SearchSuit()
        {
            // Falls back to page 1 and 20 rows when the values are not supplied.
            int PageIndex = Utils.ReqIntParams("Page", 1);
            int PageSize = Utils.ReqIntParams("PageSize", 20);
            int recordcounts = 0;

            DataTable dt = SuitDB.GetSuitList(PageIndex, PageSize, ref recordcounts);

            StringBuilder strTemp = new StringBuilder();
            strTemp.Append("{");
            strTemp.Append("\"totalCount\":");
            strTemp.Append("\"" + recordcounts + "\",");
            dt.TableName = "Suit";
            string jsonstr = MeltaRoJson.DtToJSON(dt);
            // The first and last characters of the serialized table are removed so its content
            // lands inside the object after totalCount.
            if (jsonstr.Trim() != "")
            {
                jsonstr = jsonstr.Remove(0, 1);
                jsonstr = jsonstr.Remove(jsonstr.Length - 1, 1);
            }

            strTemp.Append(jsonstr);
            strTemp.Append("}");
            Response.Write(strTemp);
            // Ends the response itself, so the Response.End in Page_Load is not reached on this
            // path.
            Response.End();
        }

        /// <summary>
        /// 删除指定套装
        /// </summary>
        private void DeleteSuit()
        {
            string suitids = Utils.ReqStrParams("sids", "");
            int result = 1;
            string msg = "";
            // sids is passed on as a single string, and an empty value is forwarded unchanged.
            MeltaRo.Utility.SuitDB.DeleteSuit(suitids, ref result, ref msg);
        }
    }
}
