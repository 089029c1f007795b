/*
 * Admin page for questionnaires, guarded by the Survey power. Its mode comes from the Action query
 * value on first load: Add shows an empty form, Modify loads one survey by ID, Manage binds the
 * list grid, and ChangeStatus flips a survey's published state and returns to the list. Saving
 * either creates a survey and moves on to adding its items, or updates the survey named by ID.
 * Deleting from the grid removes the survey's items and options before the survey itself, then
 * rebinds the grid.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public class Survey : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtTitle;        
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected System.Web.UI.WebControls.RadioButtonList rblPublish;
        /// <summary>
        /// One SurveyDB instance serves every call made during a request.
        /// </summary>
        private SurveyDB surveyDB = new SurveyDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Survey);

            // Editor settings are applied on every request, before the mode switch and any
            // postback handler run.
            ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            ftbContent.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,InsertTable";

            if (!IsPostBack)
            {
                switch (Request.QueryString["Action"])
                {
                    case "Add":
                        // A new survey cannot be published from this form, because the save path
                        // always stores status 0 for new surveys.
                        rblPublish.Enabled = false;
                        lbTitle.Text = "添加问卷调查表";
                        break;

                    case "Modify":

                        rblPublish.Enabled = true;
                        lbTitle.Text = "修改问卷调查表";
                        SurveyDetails detail = surveyDB.GetSurveyDetails(int.Parse(Request.QueryString["ID"]));
                        txtTitle.Text = detail.Title;
                        ftbContent.Text = detail.Description;
                        // Status must match a list item value, or setting SelectedValue throws.
                        rblPublish.SelectedValue = detail.Status.ToString(); 
                        break;

                    case "Manage":

                        lbTitle.Text = "问卷调查表管理";
                        BindList();
                        break;
                    case "ChangeStatus":
                        // The query carries the current status: 1 becomes 0, and anything else,
                        // including a missing value, becomes 1.
                        int status = Request.QueryString["Status"] == "1" ? 0 : 1;//更改当前状态
                        surveyDB.UpdateStatus(int.Parse(Request.QueryString["ID"]), status);
                        // Response.Redirect ends the request here, so the break below is not
                        // reached.
                        Response.Redirect("Survey.aspx?Action=Manage");

                        break;


                }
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
        }
        #endregion

        #region 数据绑定
           
        private void BindList()
        {
            dgList.DataSource = surveyDB.GetSurveysDT();
            dgList.DataBind();
        }
        #endregion

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // An empty title only shows a message and saves nothing.
            if (txtTitle.Text.Trim() == "")
            {
                Common.Utils.ShowMsg2(this, "请填写调查表主题");
            }
            else if (Request.QueryString["ID"] == null)
            {
                // Without an ID this is a new survey, stored unpublished with the current time. A
                // positive returned ID sends the admin on to add its items; otherwise the page
                // stays as it is.
                int ID = surveyDB.AddSurvey(txtTitle.Text.Trim(), ftbContent.Text, DateTime.Now, 0);
                if (ID > 0)
                {
                    Response.Redirect("SurveyItem.aspx?Action=Add&SurveyID=" + ID);
                }
            }
            else
            {
                // With an ID, the survey is updated with the chosen publish status, and its time
                // is reset to now.
                surveyDB.UpdateSurvey(int.Parse(Request.QueryString["ID"]), txtTitle.Text.Trim(), ftbContent.Text, DateTime.Now, int.Parse(rblPublish.SelectedValue));
            }
        }
        #region 删除操作
        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The grid's data key is cast straight to int to get the survey ID.
            int SurveyID = (int)dgList.DataKeys[e.Item.ItemIndex];
            SurveyItemDB itemDB = new SurveyItemDB();
            // Items and options are removed first, so none are left pointing at a deleted survey.
            itemDB.DeleteSurveyItemBySurveyID(SurveyID);

            SurveyOptionDB optionDB = new SurveyOptionDB();
            optionDB.DeleteOptionBySurveyID(SurveyID);

            surveyDB.DeleteSurvey(SurveyID);

            // Rebinding drops the deleted row from the grid.
            BindList();
        }
        #endregion
    }
}
