/*
 * Lists catalogue entries in a paged DataGrid and lets the admin delete them. Page_Load checks the
 * Catalogue permission and binds on first load only, relying on view state after that. The delete
 * and page-change handlers adjust the grid's page and then rebind with status 0, so the grid is
 * always filled from CatalogueDB.GetCatalogues(0). GetStatus is a public helper the page markup
 * can call to turn a status code into colored HTML.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Interface;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Catalogue 的摘要说明。
	/// </summary>
	public partial class Catalogue : AdminBase
	{
        /// <summary>
        /// One CatalogueDB instance per page request, shared by Bind and the delete handler.
        /// </summary>
        CatalogueDB catalogue = new CatalogueDB();
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.DataGrid dgList;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            CheckPower(CurrentAdmin.Powers.Catalogue);
            if (!IsPostBack)
            {
                Bind(0);
            }
        }
        private void Bind(int status)
        {
            dgList.DataSource = catalogue.GetCatalogues(status);
            dgList.DataBind();

            // Hover colors can only be attached after DataBind, because grid items exist only once
            // binding has run.
            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }

        /// <summary>
        /// Code "1" gives both labels in red, "2" gives the first label in blue and the second in
        /// red, and "3" gives both in blue. Any other value, including null, returns an empty
        /// string.
        /// </summary>
        public string GetStatus(string status)
        {
            string strStatus = "";
            switch (status)
            {
                case "1": strStatus = "<font color=red>未确认</font> <font color=red>未发货</font>";
                    break;
                case "2": strStatus = "<font color=blue>已确认</font> <font color=red>未发货</font>";
                    break;
                case "3": strStatus = "<font color=blue>已确认</font> <font color=blue>已发货</font>";
                    break;
            }
            return strStatus;

        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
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
        #endregion



        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys is indexed by the clicked row's index to get the catalogue ID; int.Parse
            // throws if the key is not numeric.
            int catalogueID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
            catalogue.DeleteCatalogue(catalogueID);
            // If the deleted row was the only one on a page past the first, the grid steps back a
            // page so the rebind does not ask for an empty page. Deleting the sole item on page
            // index 3 moves the grid to index 2.
            if (dgList.Items.Count == 1 && dgList.CurrentPageIndex > 0)
            {
                dgList.CurrentPageIndex--;
            }
            Bind(0);
        }

        protected void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The page index must be set before Bind, because DataBind uses CurrentPageIndex to
            // choose the rows shown.
            dgList.CurrentPageIndex = e.NewPageIndex;
            Bind(0);
        }
    }
}
