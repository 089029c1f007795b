using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// A survey's questions (SurveyItem) and their options (SurveyOption): Survey.aspx sends here with
    /// Action=Add after saving a survey; Action=Modify&amp;ID=N edits question N.
    /// </summary>
    public class SurveyItem : AdminBase
    {
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected DataGrid dgList;
        protected TextBox txtTitle;
        protected RadioButtonList rblChoiceType;
        protected DataGrid dgOptions;
        protected TextBox txtOptions;
        protected Button btnSave;
        private SurveyItemDB itemDB = new SurveyItemDB();
        private SurveyOptionDB optionDB = new SurveyOptionDB();
        private int SurveyID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Survey);

            SurveyID = int.Parse(Request.QueryString["SurveyID"]);
            if (!IsPostBack)
            {
                lbTitle.Text = new SurveyDB().GetSurveyDetails(SurveyID).Title;
                if (Request.QueryString["Action"] == "Modify")
                {
                    SurveyItemDetails detail = itemDB.GetSurveyItemDetails(int.Parse(Request.QueryString["ID"]));
                    txtTitle.Text = detail.Title;
                    rblChoiceType.SelectedValue = detail.IsMultiChoice ? "1" : "0";
                    BindOptionList();
                }
                BindList();
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
            this.dgOptions.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOptions_DeleteCommand);
        }
        #endregion

        #region 数据绑定
        private void BindList()
        {
            dgList.DataSource = itemDB.GetSurveyItems(SurveyID, false);
            dgList.DataBind();
        }

        private void BindOptionList()
        {
            dgOptions.DataSource = BindOptions(int.Parse(Request.QueryString["ID"]));
            dgOptions.DataBind();
        }

        public DataTable BindOptions(int surveyitemID)
        {
            return optionDB.GetSurveyOptions(surveyitemID);
        }
        #endregion

        /// <summary>
        /// Adds the question (or updates it and its options' names with Action=Modify), then adds one
        /// option for each line of txtOptions.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (txtTitle.Text.Trim() == "")
            {
                Common.Utils.ShowMsg2(this, "请填写题目");
                return;
            }
            bool isMultiChoice = rblChoiceType.SelectedValue == "1";
            int itemID;
            if (Request.QueryString["Action"] == "Modify")
            {
                itemID = int.Parse(Request.QueryString["ID"]);
                itemDB.UpdateSurveyItem(itemID, txtTitle.Text.Trim(), SurveyID, isMultiChoice);
                foreach (DataGridItem item in dgOptions.Items)
                {
                    string optionName = ((TextBox)item.FindControl("txtOptionName")).Text.Trim();
                    if (optionName != "")
                    {
                        optionDB.UpdateOption((int)dgOptions.DataKeys[item.ItemIndex], optionName);
                    }
                }
            }
            else
            {
                itemID = itemDB.AddSurveyItem(txtTitle.Text.Trim(), SurveyID, isMultiChoice);
                if (itemID < 0)
                {
                    Common.Utils.ShowMsg2(this, "添加失败");
                    return;
                }
            }
            foreach (string line in txtOptions.Text.Split('\n'))
            {
                if (line.Trim() != "")
                {
                    optionDB.AddSurveyOption(SurveyID, itemID, line.Trim());
                }
            }
            Response.Redirect("SurveyItem.aspx?Action=Add&SurveyID=" + SurveyID);
        }

        #region 删除操作
        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            int surveyItemID = (int)dgList.DataKeys[e.Item.ItemIndex];
            optionDB.DeleteOptionBySurveyItemID(surveyItemID);
            itemDB.DeleteSurveyItem(surveyItemID);
            BindList();
        }

        protected void dgOptions_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            optionDB.DeleteSurveyOption((int)dgOptions.DataKeys[e.Item.ItemIndex]);
            BindOptionList();
            BindList();
        }
        #endregion
    }
}
