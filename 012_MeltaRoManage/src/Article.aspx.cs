/*
 * Lists articles of type 3 for admins with the Article permission, filtered by keyword and
 * category, in a paged grid. BindCategory must run before Bind, because Bind parses the selected
 * category value; the leading item with value "0" stands for no category chosen. Search, delete
 * and paging each adjust the page index and then call Bind to reload the table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Article 的摘要说明。
	/// </summary>
	public class Article : AdminBase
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
			base.CheckPower(base.CurrentAdmin.Powers.Article);
			if (!IsPostBack)
			{
				this.BindCategory();
				this.Bind();
			}
		}

		private void BindCategory()
		{
            System.Data.SqlClient.SqlDataReader reader;

			this.ddlCategory.Items.Clear();
			// The drop-down starts with the prompt item and then lists the categories returned for
			// type 3, with the category id as the value.
			reader=articleCategoryDB.GetArticleCategorysByType(3,false);
			ListItem NewItem=new ListItem("请选择文章类别","0");
			this.ddlCategory.Items.Add(NewItem);
			while (reader.Read())
			{
				ListItem lt=new ListItem(reader["CategoryName"].ToString(),reader["ArticleCategoryID"].ToString());
				this.ddlCategory.Items.Add(lt);
			}
			reader.Close();
		}


		private void Bind()
		{
            DataTable dt;

			// Keyword is trimmed, the category comes from the selected value, and "desc" sets the
			// sort order.
			dt=articleDB.GetArticlesTable(txtKeyword.Text.Trim(), int.Parse(ddlCategory.SelectedItem.Value), 3, "desc");
			dgList.DataSource =dt;
			dgList.DataBind();
			// Hover colours are attached per row after DataBind, once the rows exist.
			for(int i=0;i<this.dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");
			}
		}

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
        }

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
        {    
            this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
        }

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			dgList.CurrentPageIndex = 0;
			Bind();
		}

		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            ArticleDetails articleDetail = this.articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			// Category data is reset after every delete.
			articleDB.ResetAllCategory();
			// If the deleted row was the only one on a later page, step back. Example: 21 rows at
			// 10 per page, page index 2 holds one row; after the delete 20 rows fill pages 0 and
			// 1, so the index becomes 1.
			if (dgList.Items.Count == 1 && dgList.CurrentPageIndex > 0)
				dgList.CurrentPageIndex--;
			Bind();
		}

		protected void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex = e.NewPageIndex;
			Bind();
		}
	}
}
