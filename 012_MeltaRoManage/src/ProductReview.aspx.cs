/*
 * Serves the product review admin page through AJAX. Once the review power check passes, a request
 * carrying both type and Action runs GetList or Delete and ends the response. GetList pages
 * reviews by product, status, review type, keyword and time range into JSON, and Delete removes a
 * comma list of review ids through ProductReviewDB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Common;
namespace MeltaRo.Manage
{
	/// <summary>
	/// ProductReview 的摘要说明。
	/// </summary>
	public class ProductReview : AdminBase
    {
        public int reviewType = 1;
		protected void Page_Load(object sender, System.EventArgs e)
		{
            base.CheckPower(base.CurrentAdmin.Powers.PdtReview);
            // Both type and Action must be present; Action alone picks the handler, and here the
            // dispatch runs on postbacks as well.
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
		private void GetList()
		{
            // Every filter is optional: 30 rows per page, page 1, PID 0, Status 1, ReviewType 1
            // and SearchType 1 apply when a value is missing.
            int pageSize = Utils.ReqIntParams("PageSize", 30);
            int index = Utils.ReqIntParams("Page", 1);
            int pid = Utils.ReqIntParams("PID", 0);
            int status = Utils.ReqIntParams("Status", 1);
            int reviewType = Utils.ReqIntParams("ReviewType", 1);
            int searchType = Utils.ReqIntParams("SearchType", 1);
            string keyWord = Utils.ReqStrParams("Keyword", "");
            string startTime = Utils.ReqStrParams("StartTime", "");
            string endtime = Utils.ReqStrParams("EndTime", "");

            //执行获取列表操作
            int totalcount = 0;
            string err = "";
            int pagecount = 0;
            DataTable dt=MeltaRo.Utility.ProductReviewDB.GetPdtReveiwList(index,pageSize,pid,null,status,null,reviewType,false,true,searchType,keyWord,startTime,endtime,ref pagecount, ref totalcount,ref err);
            // When the query returns an err value of 1, the reply is an empty list with a count of
            // 0, so the client still gets well-formed JSON.
            if (err == "1")
            {
                Response.Write("{\"totalCount\":\"0\",\"ProductReview\":[]}");
                Response.End();
                return;
            }
            
			#region 输出json
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("{");
			sb.Append("\"totalCount\":");
			// The value written as totalCount is the pagecount output of GetPdtReveiwList, not
			// totalcount.
			sb.Append("\"" + pagecount + "\",");
			dt.TableName="ProductReview";
			string result = MeltaRoJson.DtToJSON(dt);
			if(result.Trim() != "")
			{
				// The serializer's outer characters are trimmed so the ProductReview rows join the
				// object after totalCount.
				result = result.Remove(0,1);
				result = result.Remove(result.Length-1,1);
			}
			sb.Append(result);
			sb.Append("}");
            Response.Write(sb.ToString());
			#endregion
		}
		private void Delete()
		{
			// result starts at 1 and only DeleteProductReview changes it, so an id list that fails
			// IsIdList is answered with 1 and nothing is deleted.
			int result=1;
			//执行删除
			string ids = Request.QueryString["IDs"];
			if (IsIdList(ids))
			{
				MeltaRo.Utility.ProductReviewDB.DeleteProductReview(ids,base.CurrentAdmin.AdminID,base.CurrentAdmin.AdminName,Request.ServerVariables["REMOTE_ADDR"],ref result);
			}
            Response.Write(result);
		}

		/// <summary>
		/// Null, empty pieces and int pieces pass, so 4,,9 passes and 4,x fails.
		/// </summary>
		private static bool IsIdList(string ids)
		{
			if (ids == null) return true;
			foreach (string id in ids.Split(','))
			{
				int n;
				if (id.Trim().Length > 0 && !int.TryParse(id, out n)) return false;
			}
			return true;
		}
	}
}
