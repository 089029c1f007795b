/*
 * Accepts survey answers and shows their statistics. A form post carrying items records one result
 * row per chosen option, then redirects to this page with SID. A request with SID loads the survey
 * and binds its items to rptSurveyItem. BindOptions and GetPercent return each item's option
 * counts and each option's share as a percentage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
    public class SurveyStat : WebUIBase
    {
        protected System.Web.UI.WebControls.Repeater rptSurveyItem;
        protected System.Web.UI.WebControls.Repeater rptOptions;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        public SurveyDetails detail = null;
        private SurveyResultDB srDB = new SurveyResultDB();
        private SurveyItemDB siDB = new SurveyItemDB();
        private SurveyOptionDB soDB = new SurveyOptionDB();


        #region 事件处理
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!Page.IsPostBack)
            {
                if (Request.Form["items"] != null)
                {
                    // surveyID comes from the posted form and is parsed with int.Parse, which
                    // throws if it is missing.
                    detail = new SurveyDB().GetSurveyDetails(int.Parse(Request.Form["surveyID"]));

                    // A status below 1 rejects the submission and closes the window without
                    // recording anything.
                    if (detail.Status < 1)
                    {
                        Response.Write(Utils.ShowMsg("该调查表不存在或已停止接受提交"));
                        Response.Write(Utils.CloseWindow());
                    }
                    else
                    {
                        this.AddVot();
                        Response.Write(Utils.ShowMsg("提交成功!"));
                        Response.Write(Utils.Redirect("/" + ShopFolder + "SurveyStat.aspx?SID=" + Request.Form["surveyID"]));
                    }
                }
                else if (Request.QueryString["SID"] != null)
                {
                    detail = new SurveyDB().GetSurveyDetails(int.Parse(Request.QueryString["SID"]));

                    BindSurveyItems();
                }
            }
        }

        #endregion



        #region 私有方法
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


        private void AddVot()
        {
            string itemsStr = Request.Form["items"];

            if (itemsStr != "")
            {
                // items lists item IDs separated by commas. Each item's choices arrive in a field
                // named item_ plus its ID, with multiple values such as checkboxes joined by
                // commas. For example, items="3,7", item_3="11" and item_7="20,21" store three
                // rows: (3,11), (7,20) and (7,21).
                string[] items = itemsStr.Split(',');

                for (int i = 0; i < items.Length; i++)
                {
                    string options = Request.Form["item_" + items[i]];
                    // An item with no chosen option is skipped.
                    if (options != null)
                    {
                        string[] option = options.Split(',');
                        for (int j = 0; j < option.Length; j++)
                        {
                            srDB.AddSurveyResult(
                                int.Parse(Request.Form["surveyID"]),    //调查表ID
                                int.Parse(items[i]),    //调查明细ID
                                int.Parse(option[j]),   //选项ID
                                CurrentUser != null && CurrentUser.Name != "anonymous" ? CurrentUser.MemberID : 0  //会员ID
                                );
                        }
                    }
                }
            }
        }

        private void BindSurveyItems()
        {
            int sID = int.Parse(Request.QueryString["SID"]);

            DataTable dt = siDB.GetSurveyItems(sID, true);
            rptSurveyItem.DataSource = dt;
            rptSurveyItem.DataBind();
        }



        #endregion


        //邦定调查项目明细表和选项表
        public DataTable BindOptions(int surveyitemID)
        {
            // Option statistics are fetched from the database per item ID on each call.
            return soDB.GetSurveyOptionsStat(surveyitemID);
        }


        //获取选项在明细中的百分比
        public string GetPercent(string optionCount, int surveyitemID)
        {
            decimal share = new decimal(0);

            // total is the number of results recorded for the item. When it is 0 the share stays 0
            // and the method returns "0.00".
            decimal total = srDB.GetOptionCountByItemID(surveyitemID);

            if (total != new decimal(0))
            {
                share = decimal.Parse(optionCount) / total;
            }

            // Example: optionCount "3" with total 8 gives 0.375; times 100 that is 37.5, formatted
            // as "37.50".
            return string.Format("{0:f2}", (share * 100));
        }


    }
}
