/*
 * User control for a home-page floor. It turns a tag name into a TagTypeEnum value and binds up to
 * topNum tagged products from the given category ids into rptProduct.
 */
using System;
using System.Data;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    /// <summary>
    ///		Floor 的摘要说明。
    /// </summary>
    public class Floor : UserControlBase {
        protected Repeater rptProduct;

        protected void Page_Load(object sender, System.EventArgs e) {
            // 在此处放置初始化页面的用户代码
        }
        public void BindFloorPdts(string cids, int topNum, string tagType, bool isHomeShow) {
            int tType = 0;//标签类型
            // Matching is trimmed and case-insensitive, so "Hot " maps like "hot". Any
            // unrecognised name falls back to Commend, and a null tagType throws on Trim.
            switch (tagType.Trim().ToLower()) {
                case "specialoffer":
                    tType = (int)TagTypeEnum.SpecialOffer;
                    break;
                case "hot":
                    tType = (int)TagTypeEnum.Hot;
                    break;
                case "commend":
                    tType = (int)TagTypeEnum.Commend;
                    break;
                case "clear":
                    tType = (int)TagTypeEnum.Clear;
                    break;
                case "rushbuy":
                    tType = (int)TagTypeEnum.RushBuy;
                    break;
                case "new":
                    tType = (int)TagTypeEnum.NewProduct;
                    break;
                default:
                    tType = (int)TagTypeEnum.Commend;
                    break;
            }
	        // cids is passed through unchanged as the category filter, and isHomeShow is forwarded
	        // as is.
	        DataTable dt = PdtDB.GetTagPdt(cids, tType, topNum, isHomeShow);//根据参数筛选出标签商品
            rptProduct.DataSource = dt;
            rptProduct.DataBind();
        }
    }
}
