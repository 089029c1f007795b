/*
 * Lists articles that match a search keyword in a DataGrid for admins with the Subscription power.
 * It deletes a row's article by its grid data key, and it emails one article's title and content
 * to each member address that MemberDB.GetMember returns. Bind is the one routine that fills the
 * grid: the first load, the search button and a delete all go through it. It reapplies the row
 * hover colours each time it runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using System.Data.SqlClient;

namespace MeltaRo.Manage
{
    public class Publication : AdminBase
    {
        protected HtmlForm Form1;
        protected TextBox txtKeyword;
        protected Button btnSearch;
        protected DataGrid dgList;

        private ArticleDB articleDB = new ArticleDB();
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Subscription);
            // Later postbacks keep the grid contents from view state, so only the first request
            // binds here.
            if (!IsPostBack)
            {
                Bind();
            }
        }
        private void Bind()
        {
            // The reader must stay open until DataBind has read all of its rows, which is why
            // Close comes after the bind.
            SqlDataReader reader = articleDB.GetArticles(txtKeyword.Text.Trim(), 2, 2, "desc", 0);
            dgList.DataSource = reader;
            dgList.DataBind();
            reader.Close();
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }

        }
        #region Web 窗体设计器生成的代码

        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.dgList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_UpdateCommand);
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);


        }
        #endregion
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            Bind();
        }

        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The row's data key is parsed as the article id, and the grid is rebound so that the
            // deleted row disappears.
            articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            Bind();
        }

        protected void dgList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            MemberDB memberDB = new MemberDB();
            SqlDataReader reader = memberDB.GetMember();
            ArticleDetails articleInfo = articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            while (reader.Read())
            {
                try
                {

                    // A send that throws for one address is ignored and the loop moves on, so the
                    // confirmation below is shown however many mails actually went out.
                    SendEMail(reader["Email"].ToString(), articleInfo.Title, articleInfo.Content);
                }
                catch
                {
                }
            }
            reader.Close();
            Utils.ShowMsg2(this, "会刊发送成功");
        }
    }
}
