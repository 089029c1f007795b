/*
 * Lists help articles (article type 4), filtered by keyword and category, and deletes them from
 * the grid. On first load the category list is filled before Bind, because Bind reads the selected
 * category. Deleting an article also lowers its category's article count, removes its static page,
 * and rebinds the grid.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Encrypt;
using MeltaRo.Entity;
using MeltaRo.Logger;
using MeltaRo.Utility;
using SyvaRo;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Help 的摘要说明。
	/// </summary>
	public class Help :AdminBase
	{
        protected HtmlForm Form1;
        protected TextBox txtKeyword;
        protected DropDownList ddlCategory;
        protected Button btnSearch;
        protected DataGrid dgList;

        private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
        private ArticleDB articleDB = new ArticleDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            this.CheckPower(CurrentAdmin.Powers.Help);//检查是否有管理用户的权限
            if (!IsPostBack)
            {
                BindCategory();
                Bind();
            }
        }

        private void BindCategory()
        {
            ddlCategory.Items.Clear();
            // Type 4 selects help categories; HelpAdd and HelpCategory make the same call.
            SqlDataReader dr = articleCategoryDB.GetArticleCategorysByType(4, false);
            // Placeholder value 0 becomes the category filter when nothing is chosen.
            ListItem li = new ListItem("请选择帮助类别", "0");
            ddlCategory.Items.Add(li);
            while(dr.Read())
            {
                ListItem li1 = new ListItem(dr["CategoryName"].ToString(), dr["ArticleCategoryID"].ToString());
                ddlCategory.Items.Add(li1);
            }
            dr.Close();
        }

        private void Bind()
        {
            // On first load the keyword is empty and the placeholder 0 is selected.
            SqlDataReader dr = articleDB.GetArticles(txtKeyword.Text.Trim(), int.Parse(ddlCategory.SelectedItem.Value), 4, "asc", 0);
            dgList.DataSource = dr;
            dgList.DataBind();
            // The reader is closed right after DataBind, once binding has read all its rows.
            dr.Close();
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                // Row hover highlighting is added on the server as inline script attributes.
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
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
			dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

		}
		#endregion
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Rebinds with the current keyword and category.
            Bind();
        }

        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The article is loaded before it is deleted, so its category ID is still known for
            // the count and the static file name.
            ArticleDetails model = articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            // Lowers the old category's article count by one.
            articleCategoryDB.UpdateArticleCategoryNumber(model.ArticleCategoryID, -1);
            // The static page name is Help_{category}_{article}, for example Help_3_12 under
            // helps/.
            string filename = "Help_" + model.ArticleCategoryID.ToString() + "_" + dgList.DataKeys[e.Item.ItemIndex].ToString();
            Utils.DeleteFile(filename, "helps/");
            // Rebinds so the grid no longer shows the removed row.
            Bind();
        }
	}
}
