/*
 * Serves an AJAX list of application forms. On a first GET with type=ajax and an Action parameter,
 * Page_Load dispatches to GetList or Delete. It then calls Response.End, so nothing else is
 * rendered. GetList reads paging and filter parameters, each with a default, and asks AppFormDB
 * for one page. It wraps the result as JSON with a totalCount member.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// AppForm 的摘要说明。
	/// </summary>
	public class AppForm : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	

        protected void Page_Load(object sender, System.EventArgs e)
        {

            if (!IsPostBack)
            {
                if (Request.QueryString["type"] != null)
                {
                    if (Request.QueryString["type"].ToString() == "ajax" && Request.QueryString["Action"] != null)
                    {
                        switch (Request.QueryString["Action"])
                        {
                            case "GetList":
                                GetList();
                                break;
                            case "Delete":
                                Delete();
                                break;
                            default:
                                break;
                        }
                        // Ends the response after any action, including an unknown one, so only
                        // the handler's output reaches the client.
                        Response.End();
                    }
                }
            }
        }

        #region web ajax
        /// <summary>
        /// 取得申请单列表
        /// </summary>
        private void GetList()
        {
            int _page = 1;
            int _pageSize = 30;
            int _totalCount = 0;

            int _totalPage = 0;
            string _strWhere = "";

            // Defaults apply when a parameter is absent: page 1, 30 rows, isConfirm "0", "-1" for
            // each select filter, and empty keyword and times.
            _page = Utils.ReqIntParams("page", 1);
            _pageSize = Utils.ReqIntParams("pagesize", 30);
            string _isConfirm = Utils.ReqStrParams("isConfirm", "0");
            string _ddlKeyType = Utils.ReqStrParams("ddlKeyType", "-1");
            string _txtKeyword = Utils.ReqStrParams("txtKeyword", "");
            string _selIsCompleted = Utils.ReqStrParams("selIsCompleted", "-1");
            string _selType = Utils.ReqStrParams("selType", "-1");
            string _selIsReturn = Utils.ReqStrParams("selIsReturn", "-1");
            string _selReturnConfirm = Utils.ReqStrParams("selReturnConfirm", "-1");
            string _selIsSend = Utils.ReqStrParams("selIsSend", "-1");
            string _selSendConfirm = Utils.ReqStrParams("selSendConfirm", "-1");
            string _selCanRefund = Utils.ReqStrParams("selCanRefund", "-1");
            string _selIsRefunded = Utils.ReqStrParams("selIsRefunded", "-1");
            string _txtStartTime = Utils.ReqStrParams("txtStartTime", "");
            string _txtEndTime = Utils.ReqStrParams("txtEndTime", "");

            // The total row and page counts come back through the ref arguments.
            DataTable _dt = AppFormDB.GetAppForm(_page, _pageSize, _isConfirm, _ddlKeyType, _txtKeyword,
                _selIsCompleted, _selType, _selIsReturn, _selReturnConfirm,
                _selIsSend, _selSendConfirm, _selCanRefund, _selIsRefunded, _txtStartTime, _txtEndTime,
                 ref _totalCount, ref _totalPage, ref _strWhere);

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("{");
            builder.Append("\"totalCount\":");
            // totalCount is written as a quoted JSON string, for example "totalCount":"42",.
            builder.Append("\"" + _totalCount + "\",");

            _dt.TableName = "AppForm";
            string result = MeltaRoJson.DtToJSON(_dt);
            // Drops the first and last character of the serialized table so its content can follow
            // the totalCount member inside one object. This assumes those characters are the
            // enclosing braces.
            if (result.Trim() != "")
            {
                result = result.Remove(0, 1);
                result = result.Remove(result.Length - 1, 1);
            }

            builder.Append(result);
            builder.Append("}");
            Response.Write(builder.ToString());
        }

        private void Delete()
        {
            int result = 0;
            Response.Write(result);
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
    }
}
