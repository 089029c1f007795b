/*
 * Shows an open survey. On the first GET with an SID, the survey record is loaded, and if it has a
 * title and a positive status, its items are bound to rptSurveyItem; otherwise a message says the
 * survey is missing or closed. BindOptions and GetChoiceType look up options and input type for
 * each item, and items collects the item IDs as a comma list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.WebUI {
	/// <summary>
	/// Survey_Show 的摘要说明。
	/// </summary>
	public class SurveyShow : WebUIBase {
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Repeater rptSurveyItem;
		protected System.Web.UI.WebControls.Repeater rptOptions;
		SurveyItemDB siDB = new SurveyItemDB();
		SurveyOptionDB soDB = new SurveyOptionDB();
		public SurveyDetails detail = null;
		public string items = "";

		protected void Page_Load(object sender, System.EventArgs e) {
			if(!IsPostBack){
				if(Request.QueryString["SID"] != null){
					// int.Parse throws on a non-numeric SID.
					detail = new SurveyDB().GetSurveyDetails(int.Parse(Request.QueryString["SID"]));
					// A null Title marks a missing survey here, and a Status of 0 or less counts
					// as closed.
					if(detail.Title!=null && detail.Status > 0){
						BindSurveyItems();
					}
					else{
						Response.Write(Utils.ShowMsg("该调查表不存在或已停止接受提交"));
					}
				}
			}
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
		/// <summary>
		/// 绑定调查内容
		/// </summary>
		private void BindSurveyItems() {
			int SurveyID = int.Parse(Request.QueryString["SID"]);
			DataTable dt = siDB.GetSurveyItems(SurveyID, false);
			rptSurveyItem.DataSource = dt;
			rptSurveyItem.DataBind();

			for(int i=0; i<dt.Rows.Count; i++){
				// Builds, for example, "4,7,9" for item IDs 4, 7 and 9; the string stays empty
				// when there are no items.
				items += dt.Rows[i]["SurveyItemID"] + ",";
			}
			if(items!=""){
				items = items.Substring(0, items.Length-1);
			}
		}
		/// <summary>
		/// 绑定选项
		/// </summary>
		public DataTable BindOptions(int surveyitemID) {
			return soDB.GetSurveyOptions(surveyitemID);
		}
        /// <summary>
        /// 获得选择类型
        /// </summary>
        public string GetChoiceType(int surveyitemID)
        {
            // Multi-choice items render as checkboxes and all others as radio buttons.
            return siDB.GetIsMultiChoice(surveyitemID) ? "checkbox" : "radio";
        }
	}

	
}
