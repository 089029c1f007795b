/*
 * User control that fills a named DataList with the top software entries of a category, read
 * through SoftInfoDB. The caller supplies the category, the count, the sort, the order and the ID
 * of the DataList to bind.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.DBUtility;
	using MeltaRo.Utility;
	using MeltaRo.Common;


	/// <summary>
	///		SoftList 的摘要说明。
	/// </summary>
	public class SoftList : UserControlBase {
        protected System.Web.UI.WebControls.DataList dlSoftList;

		protected void Page_Load(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// 绑定软件列表
		/// </summary>
		public void BindSoftList(string catID, int topNum, string controlName, string sort, string orderby){
			// The cast throws if the control found is not a DataList, and dl is null if no control
			// has that ID.
			DataList dl =(DataList)this.FindControl(controlName);
            SoftInfoDB sDB = new SoftInfoDB();
            
            // The reader is bound directly, so DataBind must finish reading it before the Close
            // call below.
            SqlDataReader dr = sDB.GetTopList(catID, topNum, sort, orderby);
            dl.DataSource = dr;
			dl.DataBind();
		    dr.Close();

		    dl.Visible = true;			
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e) {
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent() {    

		}
		#endregion

	}
}
