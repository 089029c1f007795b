/*
 * Lists help categories (type 4) in a grid and deletes a category together with all its articles.
 * GetVisibility returns the CSS visibility text for a row's up or down control. A delete removes
 * each article and its static page first, then the category and its static list page, then rebinds
 * the grid.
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
	/// HelpCategory 的摘要说明。
	/// </summary>
	public class HelpCategory :AdminBase
	{
        protected HtmlForm Form1;
        protected DataGrid dgCategoryList;

        private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
        private ArticleDB articleDB = new ArticleDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            this.CheckPower(CurrentAdmin.Powers.HelpCategory);//检查是否有管理用户的权限
            if (!IsPostBack)
            {
                Bind();
            }
        }

        private void Bind()
        {
            // Same help-category query as the article pages.
            SqlDataReader dr = articleCategoryDB.GetArticleCategorysByType(4, false);
            dgCategoryList.DataSource = dr;
            dgCategoryList.DataBind();
            // The reader is closed after DataBind has consumed it.
            dr.Close();
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                // Row hover highlighting is added on the server as inline attributes.
                dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }

        public string GetVisibility(string sort, string type)
        {
            // Starts visible. Type U is hidden when sort equals GetSort(4, "asc"), and type D when
            // it equals GetSort(4, "desc"); any other type stays visible.
            string Visibility = "visible";
            if (type == "U")
            {
                // int.Parse throws on a non-numeric sort value; each call queries the store.
                if (int.Parse(sort) == articleCategoryDB.GetSort(4, "asc"))
                {
                    Visibility = "hidden";
                }
            }
            if (type == "D")
            {
                if (int.Parse(sort) == articleCategoryDB.GetSort(4, "desc"))
                {
                    Visibility = "hidden";
                }
            }
            return Visibility;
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
			dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);

		}
		#endregion
        /// <summary>
        /// 删除分类
        /// </summary>
        protected void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Articles are read first, because the category ID is also part of each article's
            // static file name.
            SqlDataReader dr = articleDB.GetArticlesByCategoryID(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
            while(dr.Read())//删除静态缓存文件
            {
                // Each article and its Help_{category}_{article} file are removed while the reader
                // is still open.
                articleDB.DeleteArticle(int.Parse(dr["ArticleID"].ToString()));
                Utils.DeleteFile("Help_" + dgCategoryList.DataKeys[e.Item.ItemIndex].ToString() + "_" + dr["ArticleID"].ToString(), "helps/");
            }
            dr.Close();
            
            // The category row is deleted only after its articles.
            articleCategoryDB.DeleteArticleCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
            
            // Removes the category's static list page, Help_{category}.
            Utils.DeleteFile("Help_" + dgCategoryList.DataKeys[e.Item.ItemIndex].ToString(), "helps/");
            Bind();
        }
	}
}
