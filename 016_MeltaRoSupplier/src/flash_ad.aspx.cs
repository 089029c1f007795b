/*
 * Lists the current supplier's flash ads in a paged DataGrid and lets the supplier save their sort
 * order, delete one with its uploaded image, or go to the add page. Every change ends with
 * BindFlashAD, which always queries by the current SupplierID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MeltaRo.Common;

namespace MeltaRo.Supplier
{
    public class flash_ad : SupplierBase
    {
        protected HtmlForm Form1;
        protected Button btnSaveSort;
        protected Button btnAdd;
        protected DataGrid dgFlash;

        protected void Page_Load(object sender, EventArgs e)
        {
            base.CheckLogin();
            if (!IsPostBack)
            {
                BindFlashAD();
            }
        }

        private void BindFlashAD()
        {
            dgFlash.DataSource = MeltaRo.Utility.FlashADDB.GetFlashAD(this.CurrentSupplier.SupplierID);
            dgFlash.DataBind();
        }

        protected void btnSaveSort_Click(object sender, EventArgs e)
        {
            string keys = string.Empty;
            string values = string.Empty;
            // Builds two comma lists aligned by position: each grid row's data key and the posted
            // field "sort1", "sort2" and so on; e.g. keys "7,9" with values "2,1". A missing sort
            // field adds an empty entry.
            for (int i = 0; i < dgFlash.Items.Count; i++)
            {
                keys = keys + "," + dgFlash.DataKeys[i].ToString();
                values = values + "," + Utils.ReqStrParams("sort" + (i + 1), "");
            }
            // Each entry was added with a leading comma, so only the first comma needs trimming.
            keys = keys.TrimStart(',');
            values = values.TrimStart(',');

            int reVal = 0;
            string message = string.Empty;
            MeltaRo.Utility.FlashADDB.UpdateFlashADSort(keys, values, ref reVal, ref message);
            if (reVal.Equals(0))
            {
                ShowMsg("操作成功！");
            }
            else
            {
                ShowMsg(message);
            }
            BindFlashAD();


        }

        protected void dgFlash_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The row's DataKeys entry is the ad's ID.
            int id = int.Parse(this.dgFlash.DataKeys[e.Item.ItemIndex].ToString());

            MeltaRo.Entity.FlashADDetail modle = MeltaRo.Utility.FlashADDB.GetFlashADDetail(id);
            // The image file under Upload/flashAD is removed first, if present, and only then is
            // the record deleted.
            if (File.Exists(Server.MapPath("../Upload/flashAD/") + modle.Img))
            {
                File.Delete(Server.MapPath("../Upload/flashAD/") + modle.Img);
            }
            MeltaRo.Utility.FlashADDB.DeleteFlashAD(id);
            BindFlashAD();
        }

        protected void dgFlash_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Rebinding is needed for the grid to show the newly selected page.
            dgFlash.CurrentPageIndex = e.NewPageIndex;
            BindFlashAD();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            Response.Redirect("flash_ad_add.aspx");
        }
    }
}
