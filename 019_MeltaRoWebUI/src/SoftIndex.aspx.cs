/*
 * Shows top software categories in the dlTopList DataList and, as each category row is bound,
 * fills that row's nested rptChild repeater from SoftInfoDB.SearchSoftwares using the row's data
 * key; binding starts only when BindTopList is called, since Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class SoftIndex : System.Web.UI.Page
	{
		protected Modules.Header Header1;
		protected System.Web.UI.UserControl DownCatNav1;
		protected System.Web.UI.UserControl DownHotList1;
        protected System.Web.UI.WebControls.DataList dlTopList;
        protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			
		}

        public void BindTopList()
        {
            SoftCategoryDB category = new SoftCategoryDB();
            // The reader stays open while DataBind reads its rows, so Close must come after
            // DataBind.
            System.Data.SqlClient.SqlDataReader reader = category.GetTopCategories();
		    this.dlTopList.DataSource = reader;
            this.dlTopList.DataBind();
            reader.Close();
        }

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
            InitializeComponent();
			base.OnInit(e);
         
		}
		
		private void InitializeComponent()
		{
            this.dlTopList.ItemDataBound += new DataListItemEventHandler(dlTopList_ItemDataBound);
        }
        #endregion


        private void dlTopList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            Repeater rpt_two = (Repeater)e.Item.FindControl("rptChild");
            SoftInfoDB softinfo = new SoftInfoDB();
            // DataKeys holds each category row's key by item index; int.Parse throws if that key
            // is not numeric.
            rpt_two.DataSource = softinfo.SearchSoftwares("", int.Parse(dlTopList.DataKeys[e.Item.ItemIndex].ToString()), 8, "Order By SoftID DESC").Tables[0].DefaultView;
            rpt_two.DataBind();
        }

    }
}
