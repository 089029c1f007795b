/*
 * Lists software entries. The hosting page calls BindSoftList with the id of one of its DataList
 * controls, and the method fills that list with the top entries for a category using the given
 * sort and order. Page_Load loads the system configuration on each request.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using System.Resources;
	using MeltaRo.Language;

	/// <summary>
	///		SoftList 的摘要说明。
	/// </summary>
	public class SoftList : System.Web.UI.UserControl
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB  configdb=new MeltaRo.Utility.ConfigDB();
			config = configdb.GetSystemConfig();

		}


		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public void BindSoftList(string catID,int topNum,string controlName,string sort,string orderby)
		{
			// controlName must name a DataList inside this control; a missing name leaves
			// dlSoftList null and fails at the DataSource assignment, and a control of another
			// type makes the cast throw.
			System.Web.UI.WebControls.DataList dlSoftList = (System.Web.UI.WebControls.DataList)this.FindControl(controlName);
			MeltaRo.Utility.SoftInfoDB softinfodb=new MeltaRo.Utility.SoftInfoDB();
			System.Data.SqlClient.SqlDataReader dr=softinfodb.GetTopList(catID,topNum,sort,orderby);
			dlSoftList.DataSource=dr;
			// DataBind reads the reader through, so Close must come after it; a reader closed
			// first would leave nothing to read.
			dlSoftList.DataBind();
			dr.Close();
			dlSoftList.Visible=true;
		}


		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			// 设计器支持所需的
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		public ConfigDetails config=new ConfigDetails();
	}
}
