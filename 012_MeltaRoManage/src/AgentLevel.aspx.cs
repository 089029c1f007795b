/*
 * Admin page for promoter levels, behind the Agent permission check. The "lid" value is read on
 * every request, and -1 means a new level. Manage binds the level grid; Add and Modify fill the
 * edit form from the first row of the level query and bind every row to a ratio repeater. Save
 * sends the name, money and raw category ID and ratio strings to AgentLevelDB, which reports the
 * outcome through status and retMsg.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// AgentLevel 的摘要说明。
    /// </summary>
    public class AgentLevel : AdminBase
    {
        #region 初始化对象
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.WebControls.TextBox txtLevelName;
        protected System.Web.UI.WebControls.TextBox txtLevelMoney;
        protected System.Web.UI.WebControls.Repeater rptCatRatio;
        protected System.Web.UI.WebControls.Button btnSave;
        #endregion

        /// <summary>
        /// Reread on every request, including postbacks, so btnSave_Click can tell add from modify.
        /// </summary>
        int levelID = -1; //推广等级ID 新增的时候为-1

        #region 页面加载事件
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //验证权限
            CheckPower(CurrentAdmin.Powers.Agent);

            levelID = Utils.ReqIntParams("lid", -1);

            if (!IsPostBack)
            {
                if (Request.QueryString["Action"] != null)
                {
                    // The match is case-sensitive: only "Manage", "Add" and "Modify" are handled.
                    switch (Request.QueryString["Action"])
                    {
                        case "Manage":
                            lblAction.Text = "推广员等级管理";
                            BindAgentLevels();
                            break;
                        case "Add":
                            lblAction.Text = "推广员等级添加";
                            // Add also calls BindAgentLevel, here with -1, and that method reads
                            // Rows[0], so the query has to return at least one row.
                            BindAgentLevel(levelID);
                            break;
                        case "Modify":
                            lblAction.Text = "推广员等级修改";
                            BindAgentLevel(levelID);
                            break;
                        default:
                            lblAction.Text = "<font color=red>非法操作</font>";
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 绑定推广员等级到列表
        /// </summary>
        public void BindAgentLevels()
        {
            // The relation joins table 0 to table 1 on LevelID; because adding a relation also
            // creates constraints by default, every LevelID in table 1 must exist in table 0.
            DataSet ds = AgentLevelDB.GetAgentLevel(0); 
            ds.Relations.Add("relation", ds.Tables[0].Columns["LevelID"], ds.Tables[1].Columns["LevelID"]);
            this.dgList.DataSource = ds.Tables[0];
            this.dgList.DataBind();
        }

        /// <summary>
        /// 绑定推广员等级到编辑模式
        /// </summary>
        /// <param name="levelID"></param>
        public void BindAgentLevel(int levelID)
        {
            // One table feeds both the text boxes, from its first row, and the repeater, from all
            // of its rows.
            DataTable dt = AgentLevelDB.GetAgentLevel(levelID).Tables[0];
            this.txtLevelName.Text = dt.Rows[0]["LevelName"].ToString();
            this.txtLevelMoney.Text = dt.Rows[0]["LevelMoney"].ToString();

            this.rptCatRatio.DataSource = dt;
            this.rptCatRatio.DataBind();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            AgentLevelDetail agentLevelDetail = new AgentLevelDetail();
            agentLevelDetail.LevelName = txtLevelName.Text.Trim();
            // Convert.ToDecimal throws on an empty or non-numeric amount; nothing validates it
            // first.
            agentLevelDetail.LevelMoney = Convert.ToDecimal(txtLevelMoney.Text.Trim());

            // These request values are passed to AgentLevelDB unparsed.
            string categoryIDs = Utils.ReqStrParams("categoryids", "");
            string catRatios = Utils.ReqStrParams("catratios", "");

            int status = 0;
            string retMsg = string.Empty;

            // A missing or unparsable "lid" leaves -1 and selects the add path.
            if (levelID.Equals(-1)) //添加
            {
                agentLevelDetail.AddUser = CurrentAdmin.AdminID;
                agentLevelDetail.AddUserName = CurrentAdmin.AdminName;

                AgentLevelDB.AddAgentLevel(agentLevelDetail, categoryIDs, catRatios, ref status, ref retMsg);
            }
            else //修改
            {
                agentLevelDetail.LevelID = levelID;
                agentLevelDetail.UpdateUser = CurrentAdmin.AdminID;
                agentLevelDetail.UpdateUserName = CurrentAdmin.AdminName;

                AgentLevelDB.UpdateAgentLevel(agentLevelDetail, categoryIDs, catRatios, ref status, ref retMsg);
            }
            // Status 0 shows retMsg and then redirects to the list; any other status shows retMsg
            // and stays on the page.
            if (status.Equals(0))
            {
                Response.Write(Utils.ShowMsg(retMsg));
                Response.Write(Utils.Redirect("AgentLevel.aspx?Action=Manage"));
            }
            else
            {
                Utils.ShowMsg2(this, retMsg);
            }

        }

        #region Web 窗体设计器生成的代码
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
        #endregion

        /// <summary>
        /// The grid is rebound after the page index changes so the new page is shown.
        /// </summary>
        protected void dgList_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            this.dgList.CurrentPageIndex = e.NewPageIndex; 
            this.BindAgentLevels();
        }

        /// <summary>
        /// This local levelID hides the field. Status starts at 1, so it is 0 only if
        /// DeleteAgentLevel sets it to 0.
        /// </summary>
        protected void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            int levelID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());

            int status = 1;
            string retMsg = "";
            AgentLevelDB.DeleteAgentLevel(levelID, ref status, ref retMsg);
            if (status.Equals(0))
            {
                Response.Write(Utils.ShowMsg(retMsg));
                Response.Write(Utils.Redirect("AgentLevel.aspx?Action=Manage"));
            }
            else
            {
                Utils.ShowMsg2(this, retMsg);
            }
        }

       
    }
}
