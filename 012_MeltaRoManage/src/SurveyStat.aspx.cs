/*
 * Shows option statistics for one survey chosen by the SID query value. Page_Load checks the
 * Survey power, loads the survey details for the title and binds the survey's items to
 * rptSurveyItem. BindOptions and GetPercent are public so that option tables and percentages can
 * be produced per item while those items render.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// SurveyStat 的摘要说明。
    /// </summary>
    public class SurveyStat : AdminBase
    {
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected Repeater rptSurveyItem;
        protected Repeater rptOptions;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Survey);

            // SID must be present and numeric, or int.Parse throws before anything is bound.
            detail = new SurveyDB().GetSurveyDetails(int.Parse(Request.QueryString["SID"]));
            lbTitle.Text = detail.Title;
            BindSurveyItems();
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        ///		设计器支持所需的方法 - 不要使用代码编辑器修改
        ///		此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion
        /// <summary>
        /// These DB helpers are created with each page instance and reused by every BindOptions and
        /// GetPercent call during that request.
        /// </summary>
        private SurveyResultDB srDB = new SurveyResultDB();
        private SurveyItemDB siDB = new SurveyItemDB();
        private SurveyOptionDB soDB = new SurveyOptionDB();
        public SurveyDetails detail = null;
        private void BindSurveyItems()
        {
            // SID is parsed again here from the same query value that Page_Load used.
            int SurveyID = int.Parse(Request.QueryString["SID"]);
            DataTable dtSurveyItem = siDB.GetSurveyItems(SurveyID, true);

            rptSurveyItem.DataSource = dtSurveyItem;
            rptSurveyItem.DataBind();

        }
        public DataTable BindOptions(int surveyitemID)
        {
            return soDB.GetSurveyOptionsStat(surveyitemID);
        }

        /// <summary>
        /// Divides the option's count by the item's total option count and scales the result to a
        /// percentage with two decimals; e.g. 3 of 8 gives 37.50. A zero total gives 0.00, and
        /// optionCount must parse as a decimal. The total is fetched from the database on every
        /// call.
        /// </summary>
        public string GetPercent(string optionCount, int surveyitemID)
        {
            decimal fPrecent = 0;
            decimal dbTotal = 0;
            dbTotal = srDB.GetOptionCountByItemID(surveyitemID);

            if (dbTotal != 0)
            {
                fPrecent = decimal.Parse(optionCount) / dbTotal;
            }
            return string.Format("{0:f2}", fPrecent * 100);
        }

    }
}
