/*
 * Lists "new number" records in a DataGrid and deletes each one together with its products.
 * Page_Load admits the request only when HavePMProduct or HaveTG accepts the current URL. It then
 * checks the PMProduct permission and binds on first load. Deleting a row first removes every
 * related product and its picture file through NewProductDB, then deletes the number record and
 * rebinds.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// Number 的摘要说明。
    /// </summary>
    public partial class Number : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        private NewNumberDB newNumberDB = new NewNumberDB();
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.Button btnSearch;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // When both checks fail, a message and a redirect script to right.aspx are written,
            // and the rest of the page still renders.
            if (!HavePMProduct(Request.Url.ToString()) && !HaveTG(Request.Url.ToString()))
            {
                string returnUrl = "right.aspx";
                Response.Write(MeltaRo.Common.Utils.ShowMsg("未授权！"));
                Response.Write(MeltaRo.Common.Utils.Redirect(returnUrl));
            }
            else
            {
                CheckPower(CurrentAdmin.Powers.PMProduct);
                if (!IsPostBack)
                {
                    Bind();
                }
            }
        }

        private void Bind()
        {
            // The reader is bound directly and closed after DataBind, by which point the grid has
            // built its items.
            SqlDataReader numbers = newNumberDB.GetNewNumbers();

            dgList.DataSource = numbers;
            dgList.DataBind();
            numbers.Close();

            for (int i = 0; i < dgList.Items.Count; i++)
            {
                dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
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
            this.dgList.DeleteCommand+=new DataGridCommandEventHandler(dgList_DeleteCommand);
        }
        #endregion

        /// <summary>
        /// Bind takes no filter, so the search button reloads the full list.
        /// </summary>
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            Bind();
        }
        
        protected void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Reads the row's NewNumber column by its key; that string selects the related
            // products below.
            string newNumber = newNumberDB.GetNewNumberValues(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()),"NewNumber");
            NewProductDB newProcductDB = new NewProductDB();
            SqlDataReader newProducts = newProcductDB.GetNewProducts(newNumber);
            while (newProducts.Read())
            {
                // Column 1 of each product row holds the picture file name and column 0 the
                // product ID. The shared "nopic.gif" placeholder is never deleted.
                if (System.IO.File.Exists(Server.MapPath("../Upload/newPicture/" + newProducts.GetString(1)))
                    && newProducts.GetString(1) != "nopic.gif")
                {
                    System.IO.File.Delete(Server.MapPath("../Upload/newPicture/") + newProducts.GetString(1));
                }

                // Each product is deleted as it is read, while the reader is still open.
                newProcductDB.DeleteNewProduct(newProducts.GetInt32(0));
            }
            newProducts.Close();

            // The number record is deleted only after its products, reading the key from DataKeys
            // again.
            newNumberDB.DeleteNewNumber(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            Bind();
        }
    }
}
