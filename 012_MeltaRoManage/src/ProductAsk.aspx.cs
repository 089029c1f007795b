/*
 * Admin endpoint that answers script requests about product questions. When both type and Action
 * are in the query string, the chosen action runs, writes a bare result, and Response.End stops
 * the page. GetList collects paging, filter and sort values, asks ProductAskDB for one page plus
 * the total count, and writes both as one JSON object. Delete passes an ID list to the DB layer,
 * and UpdateIsHide toggles one question; each writes back a number. CheckPower for the question
 * right runs before any of this.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Manage
{
	/// <summary>
	/// ProductAsk 的摘要说明。
	/// </summary>
	public class ProductAsk : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{      
            // 在此处放置用户代码以初始化页面
            CheckPower(CurrentAdmin.Powers.PdtAsk);
   

            // Only the presence of type is tested and its value is never read. Without both keys
            // the page renders as a normal form.
            if ((Request.QueryString["type"] != null && Request.QueryString["Action"] != null))
            {
                
                string action = Request.QueryString["Action"];
                switch (action)
                {

                    case "GetList":
                        GetList();
                        break;
                    case "Delete":
                        Delete();
                        break;
                    case "UpdateIsHide":
                        UpdateIsHide();
                        break;
                }
                // Ends the response so no page markup follows the written data; this also happens
                // for an unknown action, which writes nothing.
                Response.End();
            }

            

		}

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
        /// <summary>
        /// 获取列表
        /// </summary>
        private void GetList()
        {
            try
            {
                /*定义xml返回的内容*/
                int totalCount = 0;//总记录数
                int topNum = 0;   //翻页用的参数
                string totalSql = "";//统计数量的时候用
                /*读取页面传过来的值*/
                string keyword = (Request.QueryString["Keyword"]);
                // ReqIntParams and ReqStrParams take a parameter name and a default. An absent
                // PageSize gives 30 and an absent Page gives 1; pid, Status, isHide and SearchType
                // default to -1, sid to 0, and sortType to ProductAskID.
                int pageSize = MeltaRo.Common.Utils.ReqIntParams("PageSize", 30);
                int page = MeltaRo.Common.Utils.ReqIntParams("Page", 1);
                string pname = MeltaRo.Common.Utils.ReqStrParams("pname", "");
                int pid = MeltaRo.Common.Utils.ReqIntParams("pid", -1);
                string mname = MeltaRo.Common.Utils.ReqStrParams("mname", "");
                string sat = MeltaRo.Common.Utils.ReqStrParams("sat", "");
                string eat = MeltaRo.Common.Utils.ReqStrParams("eat", "");
                string srt = MeltaRo.Common.Utils.ReqStrParams("srt", "");
                string ert = MeltaRo.Common.Utils.ReqStrParams("ert", "");
                int status = MeltaRo.Common.Utils.ReqIntParams("Status", -1);
                int isHide = MeltaRo.Common.Utils.ReqIntParams("isHide", -1);
                int SearchType = MeltaRo.Common.Utils.ReqIntParams("SearchType", -1);
                int sid = MeltaRo.Common.Utils.ReqIntParams("sid", 0);

                
                //排序参数
                string sortType = MeltaRo.Common.Utils.ReqStrParams("sortType", "ProductAskID");

                // pageSize, totalCount, topNum and totalSql go by ref, so the call may change
                // them; only totalCount is read afterwards.
                DataTable dt = ProductAskDB.GetProductAsk(page, pageSize, SearchType, keyword, status, isHide, pname, pid, mname, sat, eat, srt, ert, sid, true,sortType, ref totalCount, ref topNum, ref pageSize, ref totalSql);
                System.Text.StringBuilder strb = new System.Text.StringBuilder();
                strb.Append("{");
                strb.Append("\"totalCount\":");
                // The total is written as a quoted string followed by a comma. For example, 57
                // rows start the output as {"totalCount":"57", and the table text is appended
                // after that.
                strb.Append("\"" + totalCount + "\",");
                dt.TableName = "ProductAsk";
                string json = MeltaRoJson.DtToJSON(dt);
                // Drops the first and last character of the converted text so its inner part can
                // sit inside the object opened above. Text that is all blanks is appended
                // unchanged.
                if (json.Trim() != "")
                {
                    json = json.Remove(0, 1);
                    json = json.Remove(json.Length - 1, 1);
                }

                strb.Append(json);
                strb.Append("}");
              
                Response.Write(strb.ToString());
               
            }
            catch (Exception ex)
            {
                // On any failure, the message, the failing method's name and the full exception
                // text are written in place of JSON.
                Response.Write(ex.Message + " | " + ex.TargetSite.Name + " | " + ex.ToString());
            }
        }
        private void Delete()
        {
            int result = 0;
            string ids = Request.QueryString["IDs"];
            // Only an empty IDs value skips the delete, and the response is then 0. Otherwise the
            // list goes to DeleteProductAsk as received, and its return value is written.
            if (ids != "")
            {
                ProductAskDB db = new ProductAskDB();
                result = db.DeleteProductAsk(ids);
            }
            Response.Write(result);
        }

       
        
        /// <summary>
        /// 切换是否前台显示
        /// </summary>
        private void UpdateIsHide()
        {
            // paid defaults to -1. result starts at 1 and errstr at a failure text, and
            // UpdateIsHide may overwrite both through ref. Only result is written back.
            int paid = MeltaRo.Common.Utils.ReqIntParams("paid", -1);
            int result = 1;
            string errstr = "操作失败";
            MeltaRo.Utility.ProductAskDB.UpdateIsHide(paid, true, ref result, ref errstr);

            Response.Write(result);
        }
	}
}
