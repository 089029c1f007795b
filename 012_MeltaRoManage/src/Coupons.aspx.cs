/*
 * Serves coupon data to script calls. When type is "ajax" and an Action is given, Page_Load runs
 * the matching handler, which writes JSON or a status number, then ends the response so no page
 * markup follows. The three permission flags are set before dispatch so that DeleteCoupons can
 * check them.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	public partial class Coupons : AdminBase
	{
		protected bool CanDeleteCoupons = false;
		protected bool CanAddCoupons = false;
		protected bool CanModifyCoupons = false;

		private CouponsDB couponsDB = new CouponsDB();
		private PromotionDB promotionDB = new PromotionDB();
		public string solution = "";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			/* 检查是否有权限 */
			CheckPower(CurrentAdmin.Powers.Coupons);

			CanDeleteCoupons = CurrentAdmin.Powers.CouponsDelete;
			CanAddCoupons = CurrentAdmin.Powers.CouponsAdd;
			CanModifyCoupons = CurrentAdmin.Powers.CouponsModify;

			// An unknown Action writes nothing before the response ends.
			if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax" && Request.QueryString["Action"] != null)
			{
				switch (Request.QueryString["Action"])
				{
					case "SearchCouponsAjax":
						SearchCoupons();
						break;
					case "DeleteCoupons":
						DeleteCoupons();
						break;
					case "SearchPromotionAjax":
						SearchPromotion();
						break;
				}
				Response.End();
			}
			if (!IsPostBack) { }
		}

		private void SearchCoupons()
		{
			int recordCount = 0;
			int currPage = Utils.ReqIntParams("Page", 1);
			int pageSize = Utils.ReqIntParams("PageSize", 20);
			DataTable _dtCoupons = CouponDB.GetCouponsTable(currPage,pageSize,ref recordCount);
			StringBuilder json = new StringBuilder();
			json.Append("{");
			// totalCount is written as a quoted string, for example "totalCount":"42", and the
			// table JSON follows it.
			json.Append("\"totalCount\":" + "\""+recordCount+"\",");
			_dtCoupons.TableName = "Coupons";
			string jsonString = MeltaRoJson.DtToJSON(_dtCoupons);
			if (jsonString.Trim() != "")
			{
				// With the outer brackets removed, the table's JSON becomes members of the object
				// opened above.
				jsonString = jsonString.Remove(0, 1); //删除开始的 “[”
				jsonString = jsonString.Remove(jsonString.Length - 1, 1);//删除最后的 “]”
			}
			json.Append(jsonString);
			json.Append("}");
			Response.Write(json);
			Response.End();
		}

		private void SearchPromotion()
		{
			// CouponID defaults to -1 when none is given, and the table JSON is written without
			// any wrapping.
			int couponid = Utils.ReqIntParams("CouponID", -1);
			DataTable dtPromotion = MeltaRo.Utility.CouponDB.GetCouponPmt(couponid);
			StringBuilder json = new StringBuilder();
			dtPromotion.TableName = "Promotion";
			string jsonString = MeltaRoJson.DtToJSON(dtPromotion);
			json.Append(jsonString);
			Response.Write(json);
			Response.End();
		}

        private void DeleteCoupons()
        {
            // Writes -1 without permission, 0 for an ID list that fails IsIdList, and otherwise
            // the value returned by DeleteCoupons.
            if (CanDeleteCoupons)
            {
                string ids = Request.QueryString["CouponsIDs"];
                if (ids != null && !IsIdList(ids))
                {
                    Response.Write(0);
                }
                else
                {
                    Response.Write(MeltaRo.Utility.CouponDB.DeleteCoupons(ids));
                }
            }
            else
            {
                Response.Write(-1);
            }
        }

        private static bool IsIdList(string ids)
        {
            // Empty segments are skipped, and every other segment must parse as an int after
            // trimming. So "3, 5,,7" passes and "3;5" fails.
            foreach (string id in ids.Split(','))
            {
                int value;
                if (id.Trim() != "" && !int.TryParse(id.Trim(), out value))
                    return false;
            }
            return true;
        }
	}
}
