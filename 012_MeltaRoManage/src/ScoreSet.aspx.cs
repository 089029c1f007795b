/*
 * Admin page for the shop's point rules: registration points, membership card points, product
 * review points and the point-to-money rate. On first load it copies the four values from the
 * inherited config object into text boxes. On save it parses each box, writes all four values with
 * ConfigDB.UpdateScoreRule and, if that returns a positive number, removes the cached "ShopConfig"
 * entry.
 */
using System;
using MeltaRo;
using MeltaRo.Common;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	public class ScoreSet : AdminBase
    {
        #region PageControl
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtPdtReviewScore;
        protected System.Web.UI.WebControls.TextBox txtDefaultScore;
        protected System.Web.UI.WebControls.TextBox txtCardScore;
        protected System.Web.UI.WebControls.TextBox txtScoreRate;
        protected System.Web.UI.WebControls.Button btnSave;
        #endregion
        #region pageLoad
        protected void Page_Load(object sender, EventArgs e)
        {
            // The boxes are filled only on the first request, so on a postback the user's edits
            // are not overwritten before btnSave_Click reads them.
            if (!IsPostBack)
            {
                txtPdtReviewScore.Text = config.ProductReviewScore.ToString();
                txtDefaultScore.Text = config.RegScore.ToString();
                txtCardScore.Text = config.CardScore.ToString();
                txtScoreRate.Text = config.ScoreRate.ToString();
            }
        }
        #endregion
        #region WebControlInit
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }
        #endregion
        #region Control Event
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Boxes are parsed in this order: registration, card, review, rate. The first one that
            // fails shows its own message and returns, so nothing is written unless all four
            // parse. For example, "12a" in the card box stops the save after regScore has already
            // parsed.
            int regScore = 0;
            int reviewscore = 0;
            int cardScore = 0;
            decimal scorerate = 0;
            try
            {
                regScore = System.Int32.Parse(txtDefaultScore.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "注册默认积分填写不正确");
                return;
            }
            try
            {
                cardScore = System.Int32.Parse(txtCardScore.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "会员卡默认积分填写不下正确");
                return;
            }
            try
            {
                reviewscore = System.Int32.Parse(txtPdtReviewScore.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "用户评论获得的积分填写不正确");
                return;
            }
            try
            {
                // Decimal.Parse uses the current culture, so the decimal separator accepted for
                // the rate depends on the server's culture settings.
                scorerate = System.Decimal.Parse(txtScoreRate.Text.Trim());
            }
            catch
            {
                Utils.ShowMsg2(this, "积分兑换货币比率填写不正确");
                return;
            }
            ConfigDB configDB = new ConfigDB();
            // A result of zero or less shows no message and leaves the cache untouched.
            if (configDB.UpdateScoreRule(reviewscore, regScore, cardScore, scorerate) > 0)
            {
                // The cached entry is dropped only when one exists, so values cached before the
                // save are not served afterwards.
                if (System.Web.HttpContext.Current.Cache["ShopConfig"] != null)
                {
                    System.Web.HttpContext.Current.Cache.Remove("ShopConfig");
                }
                Utils.ShowMsg2(this, "保存成功");
            }
        }
        #endregion
    }
}
