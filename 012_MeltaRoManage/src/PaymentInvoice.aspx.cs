/*
 * Serves the finance page that lists and deletes receive/pay records through JSON requests.
 * Page_Load checks the finance right. When both type and Action are in the query, with any value
 * for type, it runs GetList or Delete and ends the response so no page markup follows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using System.Text;


namespace MeltaRo.Manage
{
	/// <summary>
	/// PaymentInvoice 的摘要说明。
	/// </summary>
	public class PaymentInvoice : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            base.CheckPower(CurrentAdmin.Powers.FinanceManage);
            //JsonRequst
            if (Request.QueryString["type"]!=null && Request.QueryString["Action"]!=null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "GetList": GetList(); break;
                    case "Delete": Delete(); break;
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
        /// <summary>
        /// 获取收付款单列表
        /// </summary>
        private void GetList()
        {
            // Defaults are page 1 of 30 rows and search type 1; each query override must parse as
            // an integer.
            int pagesize = 30;
            int pageindex = 1;
            int SearchType = 1;
            int totalCount = 0;
            //当传入值时
            if (Request.QueryString["SearchType"] != null)
            {
                SearchType = int.Parse(Request.QueryString["SearchType"]);
            }
            if (Request.QueryString["PageSize"] != null)
            {
                pagesize = int.Parse(Request.QueryString["PageSize"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                pageindex = int.Parse(Request.QueryString["Page"]);
            }
            // totalCount comes back through ref and holds the full match count, not the number of
            // rows on this page.
            DataTable dt = new ReceivePayDB().GetList(pageindex, pagesize, SearchType, ref totalCount).Tables[0];
            StringBuilder builder = new StringBuilder();
            builder.Append("{");
            builder.Append("\"totalCount\":");
            builder.Append("\"" + totalCount + "\",");
            dt.TableName = "ReceivePay";
            string strtable = MeltaRoJson.DtToJSON(dt);
            // Trimming is skipped when serialization yields nothing, since Remove on an empty
            // string would throw. Otherwise the first and last characters are dropped so the
            // table's members join the outer object.
            if (strtable.Trim() != "")
            {
                strtable = strtable.Remove(0, 1);
                strtable = strtable.Remove(strtable.Length - 1, 1);
            }
            builder.Append(strtable);

            builder.Append("}");
            Response.Write(builder);
            Response.End();
        }
        
        /// <summary>
        /// 删除收付款单
        /// </summary>
        private void Delete()
        { 
            // IDs is passed to DeleteReceivePay as the raw query value, and its integer result is
            // written back as the reply.
            int result = new ReceivePayDB().DeleteReceivePay(Request.QueryString["IDs"]);
            Response.Write(result);
        }
	}
}
