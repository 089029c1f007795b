/*
 * User control that binds the best-selling products of a category into a Repeater named by the
 * caller. It also exposes that category's name for the markup.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
namespace MeltaRo.WebUI.Modules
{
	/// <summary>
	///		TopSaleProduct 的摘要说明。
	/// </summary>
    public class TopSaleProduct : UserControlBase
	{
        /// <summary>
        /// Filled by reference when GetTopSalePdts runs, so it is empty until
        /// BindTopSaleProductList has been called.
        /// </summary>
        public string CategoryName;
        protected DataList dlTopSaleProductts;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置初始化页面的用户代码

		}
        /// <summary>
        /// 绑定畅销商品
        /// </summary>
        /// <param name="topNum"></param>
        /// <param name="catID"></param>
        /// <param name="controlName"></param>
        public void BindTopSaleProductList(int topNum, int catID, string controlName)
        {
            DataTable dt = PdtDB.GetTopSalePdts(catID, topNum, ref CategoryName);//根据分类查询
            System.Web.UI.Control c = this.FindControl(controlName);
            // controlName must name a Repeater; any other control type makes the cast throw.
            Repeater rp = (Repeater)c;
            rp.DataSource = dt;
            rp.DataBind();
        }
	}
}
