/*
 * Shows the detail page for one exchangeable gift. On the first request, Page_Load reads GiftID,
 * refreshes the signed-in member in the session, then calls InitGiftDetailsSetting, which loads
 * one DataSet. That DataSet's first three tables become the gift entity, the related-image table
 * and the already-exchanged table. BindAlreadyExchaged and BindRelatedImgs read those fields, so
 * they only hold data after InitGiftDetailsSetting has run on a non-postback request. Both an
 * absent GiftID and a gift with no rows end the response with an alert and a redirect to the gift
 * list.
 */
namespace MeltaRo.WebUI {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.Utility;
    using System.Data.SqlClient;

    /// <summary>
    /// GiftDetails 的摘要说明。
    /// </summary>
    public class GiftDetails : WebUIBase 
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected System.Web.UI.WebControls.Repeater rptGifts;
		protected System.Web.UI.WebControls.Literal ltrAD;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		/// <summary>
		/// Starts as an empty entity, so reads before the load see an object and not null;
		/// InitGiftDetailsSetting replaces it with the loaded gift.
		/// </summary>
		public MeltaRo.Entity.GiftDetail gift = new MeltaRo.Entity.GiftDetail();
        private DataSet dsGiftRelateInfo;
        protected DataTable dtGiftInfo;
        protected DataTable dtRelImg;
        protected DataTable dtAlreadyExchaged;
        /// <summary>
        /// Passed by ref into GetGiftRelateInfo, so the value after loading is whatever that call
        /// leaves in it.
        /// </summary>
        protected string position = "";
        protected string cartID;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack) {
                //获取礼品id
                int inputGiftId = Utils.ReqIntParams("GiftID", -1);
                // -1 is the fallback given to ReqIntParams, and any result equal to it is treated
                // as no gift. Response.End stops the page, so InitGiftDetailsSetting never runs
                // with -1.
                if (inputGiftId == -1) {
                    Response.Write(Utils.ShowMsg("兑换的礼品不存在"));
                    Response.Write(Utils.Redirect("/" + ShopFolder + "Gifts." + config.html));
                    Response.End();
                }
                if (CurrentUser != null) {
                    //动态获取当前用户的最新信息（积分、余额、等级平均指数等）
                    MemberDB memberDB = new MemberDB();
                    // Overwrites the session copy with freshly read member details, so points,
                    // balance and level shown on this page are current rather than those cached at
                    // sign-in.
                    Session["CurrentUser"] = memberDB.GetMemberDetails(CurrentUser.MemberID);//重新赋值
                }
                InitGiftDetailsSetting(inputGiftId);
            }
		}
        protected string GetShoppingCartID()
        {
            ShoppingCartDB dal = new ShoppingCartDB();
            return dal.GetShoppingCartId();
        }
        /// <summary>
        /// 礼品信息
        /// </summary>
        /// <param name="giftID"></param>
        private void InitGiftDetailsSetting(int giftID) {
            // The DataSet's table order matters: table 0 is the gift row, table 1 its images,
            // table 2 related exchanges. Reordering the query would silently swap these fields.
            dsGiftRelateInfo = GiftDB.GetGiftRelateInfo(giftID,ref position);
            dtGiftInfo=dsGiftRelateInfo.Tables[0];//礼品详细
            dtRelImg = dsGiftRelateInfo.Tables[1];//图片
            dtAlreadyExchaged = dsGiftRelateInfo.Tables[2];//相关兑换

            // An unknown id yields an empty table 0. Ending the response here keeps GetGiftDetail
            // from being called on no rows.
            if (dtGiftInfo.Rows.Count == 0) {
                Response.Write(Utils.ShowMsg("兑换的礼品不存在"));
                Response.Write(Utils.Redirect(webSite + "Gifts." + config.html));
                Response.End();
            }

            gift = GiftDB.GetGiftDetail(dtGiftInfo);
        }
        /// <summary>
        /// related
        /// </summary>
        public void BindAlreadyExchaged() {
            rptGifts.DataSource=dtAlreadyExchaged.DefaultView;
            rptGifts.DataBind();
        }
        /// <summary>
        /// 礼品的关联图片 
        /// </summary>
        /// <returns></returns>
        public string BindRelatedImgs() {
            string result = "";
            if (dtRelImg.Rows.Count > 0) {
                int countRow = dtRelImg.Rows.Count;
                for (int i = 0; i < countRow; i++) {
                    // Each image row adds one list item. The visible src uses img6, and custom
                    // img1 and img2 attributes carry the other two files. Each path is "/" +
                    // ShopFolder + "upload/ProductImg/" + imgfolder + file name. With no rows the
                    // result stays an empty string.
                    result += "<li class=\"thumbnail_li\"><img class=\"related_img\" src=\"/" + ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[i]["imgfolder"] + dtRelImg.Rows[i]["img6"] + "\" img1=\"/" + ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[i]["imgfolder"] + dtRelImg.Rows[i]["img1"] + "\"img2=\"/" + ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[i]["imgfolder"] + dtRelImg.Rows[i]["img2"] + "\" /></li>"; 
                }
            }
            return result;
        }
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// The base OnInit runs first, then the designer hook, which is empty here.
		/// </summary>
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
	}
}
