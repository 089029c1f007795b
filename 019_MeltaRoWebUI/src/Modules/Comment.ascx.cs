/*
 * User control that binds reviewed products into a repeater chosen by name. The query values CatID
 * and brandID can override the category and brand the caller passed. The filter flags and the row
 * limit go straight to ProductReviewDB.GetCommentProducts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	/// <summary>
	///		Comment 的摘要说明。
	/// </summary>
    public class Comment : UserControlBase
    {
        protected Repeater rptList;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置初始化页面的用户代码

        }
        /// <summary>
        /// 示例：绑定相关商品
        /// </summary>
        public void BindCommentProducts(int catID, int brandID, bool isFresh, bool isHot, bool most, int top, string controlName)
        {
            // The query value only overrides catID when the caller passed a non-zero id, so a
            // caller's 0 stays 0 whatever the query says. Int32.Parse throws on a non-numeric
            // CatID.
            if (Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "" && catID != 0)
            {
                catID = Int32.Parse(Request.QueryString["CatID"].ToString());
            }
            // brandID follows the same rule: a caller's 0 ignores the query, otherwise a non-empty
            // query value replaces it.
            if (Request.QueryString["brandID"] != null && Request.QueryString["brandID"] != "" && brandID != 0)
            {
                brandID = Int32.Parse(Request.QueryString["brandID"].ToString());
            }
            ProductReviewDB dal = new ProductReviewDB();
            DataTable dt = dal.GetCommentProducts(catID, brandID, isFresh, isHot, most, top);
            // controlName must name a Repeater inside this control. Any other control type makes
            // the cast throw.
            System.Web.UI.Control c = this.FindControl(controlName);
            Repeater rp = (Repeater)c;
            rp.DataSource = dt;
            rp.DataBind();         
			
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
