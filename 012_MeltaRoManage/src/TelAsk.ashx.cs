/*
 * Manages phone-inquiry records for admins with the TelAsk power. On a first request with
 * type=ajax and an Action, Page_Load dispatches to GetList or Delete and then ends the response.
 * GetList returns a page of records as JSON with a totalCount; Delete removes records by id list.
 * The export buttons post back and write an Excel file to the client, for either the checked rows
 * or all rows matching the filter. GetKeys turns the posted filter fields into a condition string
 * shared by GetList and the full export. ToIdList reduces comma-separated input to integers.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data;
	using System.Globalization;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Data.SqlClient;
	using MeltaRo.Utility;
	using MeltaRo.DBUtility;

	/// <summary>
	/// 电话咨询记录页面类
	/// </summary>
	public class TelAsk : AdminBase
	{
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        protected System.Web.UI.WebControls.Button bt_ExportPart;
        protected System.Web.UI.WebControls.Button bt_Export;
        /// <summary>
        /// Set from the ExportProduct power on each request; it stays false until Page_Load runs.
        /// </summary>
        protected bool CanExportTelAsk = false;
		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.TelAsk);
            CanExportTelAsk = CurrentAdmin.Powers.ExportProduct; 
			if (!IsPostBack)
			{
                // Dispatch happens only on non-postback requests, so the export-button postbacks
                // never reach it.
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
			}
		}


		/// <summary>
		/// 选项导出
		/// </summary>
		protected void bt_ExportPart_Click(object sender, System.EventArgs e)
		{
            // The checked row ids arrive as a comma list in chkItem and are reduced to integers
            // before the query.
            string ids = ToIdList(Request.Form["chkItem"]);
            DataTable dt = TelAskDB.GetExcelTelAskPart(ids);
            // The file name carries a timestamp down to the second.
            string fileName = "电话记录-" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            CreateXls(dt, fileName);
		}

		/// <summary>
		/// 全部导出
		/// </summary>
		protected void bt_Export_Click(object sender, System.EventArgs e)
		{
            DataTable dt = TelAskDB.GetExcelTelAsk(GetKeys());
            string fileName = "电话记录-" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            CreateXls(dt, fileName);
		}

        public void CreateXls(DataTable dtData, string FileName)
		{
			ExcelBook eb = new ExcelBook(dtData, FileName);
			ExcelColumnCollection ec = new ExcelColumnCollection();
			// The header list is built separately from dtData and attached through
			// AddColumnNamesCollection before the workbook is written out.
			ec.Add(new ExcelColumn("序号"));
			ec.Add(new ExcelColumn("问题标题"));
			ec.Add(new ExcelColumn("来电人姓名"));
			ec.Add(new ExcelColumn("来电号码"));
			ec.Add(new ExcelColumn("来电时间"));
            ec.Add(new ExcelColumn("问题内容"));
			ec.Add(new ExcelColumn("接待人姓名"));
			ec.Add(new ExcelColumn("备注"));
			ec.Add(new ExcelColumn("处理状态"));
			eb.AddColumnNamesCollection(ec);
			eb.IsAutoFitWidth = true;
			eb.WriteExcelToClient(FileName);
		}

        private string GetKeys()
        {
            // Starts with 1=1 so each later filter can simply be appended with "and".
            string key = " 1=1 ";
            int statusValue;
            // A status of -1 or a non-numeric value adds no filter; only the parsed integer goes
            // into the condition.
            if(Request.Form["selStatus"] != null && Request.Form["selStatus"] != "-1" && int.TryParse(Request.Form["selStatus"], out statusValue))
            {
                key += "and Status=" + statusValue;
            }
            DateTime startTime;
            if (Request.Form["txtStartTime"] != null && Request.Form["txtStartTime"] != "" && DateTime.TryParse(Request.Form["txtStartTime"], out startTime))
            {
                // DateDiff counts day boundaries from AddTime to the start date, so "< 1" keeps
                // records added on or after the start day. A record from the 4th with a start of
                // the 5th gives 1 and is dropped. The invariant-culture format gives the condition
                // a fixed date layout.
                key += " and DateDiff(day, AddTime, '" + startTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "') < 1";
            }
            DateTime endTime;
            if (Request.Form["txtEndTime"] != null && Request.Form["txtEndTime"] != "" && DateTime.TryParse(Request.Form["txtEndTime"], out endTime))
            {
                // Here "> -1" keeps records added on or before the end day, whatever their time of
                // day.
                key += " and DateDiff(day, AddTime, '" + endTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "') > -1";
            }
            // The column name must match the identifier pattern. The keyword has its single quotes
            // doubled and is matched anywhere in the column with like '%...%'.
            if (Request.Form["ddlKeyType"] != null && Request.Form["txtKeyword"] != null && Regex.IsMatch(Request.Form["ddlKeyType"], "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                key = key + " and " + Request.Form["ddlKeyType"] + " like '%" + Request.Form["txtKeyword"].Replace("'", "''") + "%'";
            }

            return key;
        }

        private void GetList()
        {
            int currPage = 1;
            int totalRecords = 0;
            int pageSize = 30;

            if (Request.QueryString["Page"] != null)
            {
                // int.Parse throws if Page or PageSize is not an integer.
                currPage = int.Parse(Request.QueryString["Page"]);
            }

            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }

            TelAskDB tx = new TelAskDB();
            DataTable dt = tx.GetList(GetKeys(), currPage, pageSize, ref totalRecords);

            StringBuilder sbJson = new StringBuilder();
            sbJson.Append("{");
            sbJson.Append("\"totalCount\":");
            sbJson.Append("\"" + totalRecords + "\",");

            dt.TableName = "TelAsk";
            string jsonRecords = MeltaRoJson.DtToJSON(dt);
            // Drops the outer characters of the DtToJSON text so its contents sit after totalCount
            // inside this object.
            if (jsonRecords.Trim() != "")
            {
                jsonRecords = jsonRecords.Remove(0, 1);
                jsonRecords = jsonRecords.Remove(jsonRecords.Length - 1, 1);
            }
            sbJson.Append(jsonRecords);
            sbJson.Append("}");

            Response.Write(sbJson.ToString());
        }

        private void Delete()
        {
            int result = 0;
            string ids = ToIdList(Request.QueryString["ids"]);
            // An empty list means no integer ids were found, and the response is 0.
            if (ids != "")
            {
                result = TelAskDB.DeleteTelAsk(ids);
            }

            Response.Write(result);
        }

        private static string ToIdList(string ids)
        {
            // Null input returns null rather than an empty string. Parts that are not integers are
            // dropped, so "3, x,7" gives "3,7".
            if (ids == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(',');
                    }
                    sb.Append(id.ToString(CultureInfo.InvariantCulture));
                }
            }
            return sb.ToString();
        }
	}
}
