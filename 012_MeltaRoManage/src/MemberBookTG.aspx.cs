/*
 * AJAX endpoint for MemberBookTG records: after the Promotion power check, a request with
 * type=ajax and a non-empty action goes to one handler. Each handler writes a bare text or JSON
 * body, and Response.End stops the page so no markup follows. Requests without these parameters
 * render the page normally.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Logger;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Encrypt;
using MeltaRo.Interface;
using System.Text;

namespace MeltaRo.Manage
{
	/// <summary>
	///		MemberBookTG 管理
	/// </summary>
	public class MemberBookTG : AdminBase
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Promotion);
			string type = Utils.ReqStrParams("type", "");
			string action = Utils.ReqStrParams("action", "");

			// An action not listed below falls to the default case, and the response still ends
			// with an empty body.
			if (type == "ajax" && action != "")
			{
				switch (action)
				{
					case "SearchMemberBookTG":
						SearchMemberBookTG();
						break;
					case "BatchDeleteMemberBookTG":
						BatchDeleteMemberBookTG();
						break;
					case "BatchCreateOrders":
						BatchCreateOrders();
						break;
					default:
						break;
				}
				// Response.End aborts the rest of the page lifecycle, so the handler's output is
				// the whole response.
				Response.End();
			}
		}

		#region AJAX操作事件
		/// <summary>
		/// 查询MemberBookTG
		/// </summary>
		private void SearchMemberBookTG()
		{
			int PageIndex = Utils.ReqIntParams("Page", 1);
			int PageSize = Utils.ReqIntParams("PageSize", 20);
			int totalRecords = 0;

			int gid = Utils.ReqIntParams("gid", 0);
			int status = Utils.ReqIntParams("status", -1);

			// With no parameters the query asks for page 1 of 20 rows, gid 0 and status -1;
			// totalRecords is filled through ref.
			DataTable Products = MemberBookTGDB.GetMemberBookTG(PageIndex, PageSize, gid, status, ref totalRecords);

			StringBuilder builder = new StringBuilder();

			// The JSON object is assembled by hand: totalCount is written as a quoted string, then
			// the table's JSON with its outer braces removed is merged into the same object.
			builder.Append("{");
			builder.Append("\"totalCount\":");
			builder.Append("\"" + totalRecords + "\",");
			Products.TableName = "MemberBookTG";
			string JsonString = MeltaRoJson.DtToJSON(Products);
			// Trimming happens only for non-blank output. If DtToJSON returned
			// {"MemberBookTG":[...]}, the body would be {"totalCount":"35","MemberBookTG":[...]}.
			if (JsonString.Trim() != "")
			{
				JsonString = JsonString.Remove(0, 1);
				JsonString = JsonString.Remove(JsonString.Length - 1, 1);
			}
			builder.Append(JsonString);
			builder.Append("}");
			Response.Write(builder);
			Response.End();
		}

		private void BatchDeleteMemberBookTG()
		{
			string uids = Utils.ReqStrParams("uids", "");
			int outInt = 0;
			string RealProducts = String.Empty;

			// The uids string is passed through unchanged; the client reads the outcome from the
			// number written back.
			MemberBookTGDB.BatchDeleteMemberBookTG(uids, ref outInt, ref RealProducts);
			Response.Write(outInt.ToString());
		}

		private void BatchCreateOrders()
		{
			string uids = Utils.ReqStrParams("uids", "");
			int outInt = 0;
			string errorinfo = "";

			// The current admin's ID goes with the uids to BatchCreateOrders; only outInt is sent
			// back to the client.
			MemberBookTGDB.BatchCreateOrders(uids, this.CurrentAdmin.AdminID, ref outInt, ref errorinfo);
			Response.Write(outInt.ToString());
		}

		#endregion
	}
}
