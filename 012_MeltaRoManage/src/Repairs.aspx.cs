/*
 * Serves the repair-management page's AJAX calls. After the Service permission check, a first,
 * non-postback request carrying both "type" and "Action" is dispatched to GetList or Delete, and
 * the response is ended. GetList pages repair records from RepairDB, filtered by a confirmation
 * flag, and writes them as JSON with the total count. Delete passes the ID list to
 * RepairDB.DeleteRepair and writes its result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Data.SqlClient;
using System.Text;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 维修管理
	/// </summary>
	public partial class Repairs : AdminBase
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        #region 页面加载和初始化
        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Service);
            if (!IsPostBack)
            {
                // Dispatch happens only when the request is not a postback; a postback carrying
                // these keys renders the page instead.
                if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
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

        private void GetList()
        {
            int pageSize = 30;
            int pageIndex = 1;
            int isConfirm = 0;
            int totalCount = 0;
            // IsConfirm defaults to 0, pageSize to 30 and the page to 1. Each present value goes
            // through int.Parse and throws if it is not numeric.
            if (Request.QueryString["IsConfirm"] != null)
                isConfirm = int.Parse(Request.QueryString["IsConfirm"]);

            if (Request.QueryString["PageSize"] != null)
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            if (Request.QueryString["Page"] != null)
                pageIndex = int.Parse(Request.QueryString["Page"]);

            RepairDB repairDB = new RepairDB();
            // totalCount is filled by reference alongside the page of rows.
            DataTable dt = repairDB.GetList(pageIndex, pageSize, isConfirm, ref totalCount).Tables[0];

            StringBuilder strScript = new StringBuilder();
            strScript.Append("{");

            strScript.Append("\"totalCount\":");
            // Starts the same envelope BuyRecored uses: {"totalCount":"N", then the rows.
            strScript.Append("\"" + totalCount + "\",");
            dt.TableName = "Repair";

            string strJson = MeltaRoJson.DtToJSON(dt);
            if (strJson.Trim() != "")
            {
                // Removes the serializer's first and last character so the table content joins the
                // object opened above.
                strJson = strJson.Remove(0, 1);
                strJson = strJson.Remove(strJson.Length - 1, 1);
            }

            strScript.Append(strJson);
            strScript.Append("}");

            Response.Write(strScript);
            // Ends the request here, before Page_Load's own Response.End.
            Response.End();
        }

        private void Delete()
        {
            // The IDs value is passed unparsed, and the delete result is the whole response.
            Response.Write(new RepairDB().DeleteRepair(Request.QueryString["IDs"]));
        }
	}
}
