/*
 * User control that loads product reviews and binds them into a control named by the caller. It
 * accepts only a Repeater or a DataList and makes it visible after binding. num limits the row
 * count, with -1 for all. The signed-in member's id is passed along, or 0 for visitors.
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
	///		ProductReview 的摘要说明。
	/// </summary>
    public class ProductReview : UserControlBase
	{
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置初始化页面的用户代码
        }
        /// <summary>
        /// 取得商品评论
        /// </summary>
        /// <param name="num">条数：-1返回所有</param>
        public void BindReview(int num,int productId, int reviewType, bool showPName, string controlName)
        {
            ProductReviewDB dal = new ProductReviewDB();
            ProductReviewDB prDB = new ProductReviewDB();
            // Visitors are looked up with member id 0; productId, reviewType and showPName are
            // passed through unchanged.
            DataTable dt = prDB.GetPdtReviews(num, productId, reviewType, (CurrentUser != null) ? CurrentUser.MemberID : 0, showPName);
            System.Web.UI.Control c = this.FindControl(controlName);
            // Dispatch is on the exact runtime type name, so a subclass or any other control falls
            // to the default branch and nothing is bound. If FindControl finds nothing, GetType
            // throws.
            switch (c.GetType().ToString())
            {
                case "System.Web.UI.WebControls.Repeater":
                    {
                        Repeater rp = (Repeater)c;
                        rp.DataSource = dt;
                        rp.DataBind();
                        // Setting Visible after binding lets the markup keep the control hidden
                        // until data has been bound.
                        rp.Visible = true;
                    }
                    break;
                case "System.Web.UI.WebControls.DataList":
                    {
                        DataList rp = (DataList)c;
                        rp.DataSource = dt;
                        rp.DataBind();
                        rp.Visible = true;
                    }
                    break;
                default:
                    break;
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }
        #endregion
	}
}
