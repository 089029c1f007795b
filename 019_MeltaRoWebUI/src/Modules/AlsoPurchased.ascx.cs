/*
 * User control that binds products bought together with the product named by the PID query value.
 * The caller passes how many rows to return, and GetAlsoPurchasedTable binds them into rptPdts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Modules
{
	/// <summary>
	///		AlsoPurchased 的摘要说明。
	/// </summary>
    public class AlsoPurchased : UserControlBase
    {
        protected Repeater rptPdts;
        protected void Page_Load(object sender, System.EventArgs e)
        {
          
        }
        public void GetAlsoPurchasedTable(int top)
        {
            // Falls back to the string "0" when Utils.request rejects the PID value, so the lookup
            // still runs with a product id.
            string productId = "0";
            if (Utils.request(Request.QueryString["PID"])) {
                productId = Request.QueryString["PID"];
            }
            ProductDB pdb = new ProductDB();
            // top is passed through as the row limit for the lookup.
            DataTable PdtTable = pdb.GetAlsoPurchasedTable(productId, top);

            rptPdts.DataSource = PdtTable;
            rptPdts.DataBind();
        }
		
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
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
