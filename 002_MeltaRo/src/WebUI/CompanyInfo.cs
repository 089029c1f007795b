/*
 * Serves company information pages: it loads site configuration and looks up titles, content and
 * category lists through CompanyInfoDB and CompanyInfoCatDB. Title and content come from the
 * record named by the InfoID query value, or from record 2 when no InfoID is given. The remaining
 * helpers turn picture paths and titles into small HTML fragments.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Security.Cryptography.X509Certificates;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 商家信息服务类。
	/// </summary>
	public class CompanyInfo :System.Web.UI.Page
	{

		#region 控件声明
		
		protected System.Web.UI.WebControls.DataList dlTopNav;
		protected System.Web.UI.WebControls.Repeater rptCat;

		#endregion

		#region 变量声明
		public MeltaRo.Utility.ConfigDetails config = new ConfigDetails();
		public MemberDetails user = new MemberDetails();

		#endregion

		#region 页面载入自动生成的代码段
		/// <summary>
		/// Page_Load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Configuration is loaded only on the first request; on a postback, `config` stays the
			// empty ConfigDetails it was created with.
			if (!IsPostBack) {
				ConfigDB objConfig = new ConfigDB();
				config = objConfig.GetSystemConfig();
				
			}
		}
		#endregion

		#region GetResourceString：得到多语言字符串
		/// <summary>
		/// 得到多语言字符串。
		/// </summary>
		/// <param name="str">资源名称</param>
		/// <returns>字符串</returns>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#endregion

		#region GetFrameCss：得到当前页边框的CSS样式
		/// <summary>
		/// 得到当前页边框的CSS样式。
		/// </summary>
		/// <param name="cssMember">当前CSS的字符串</param>
		/// <param name="defaultCss">默认CSS的字符串</param>
		/// <returns>字符串</returns>
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			if (cssMember.Trim() == "") {
				return defaultCss;
			}else {
				return cssMember;
			}
		}
		#endregion

		#region GetTitlePic：得到标题的图片
		/// <summary>
		/// 得到标题的图片。
		/// </summary>
		/// <param name="picMember">当前图片对象</param>
		/// <param name="title">当前标题的字符串</param>
		/// <returns>字符串</returns>
		public string GetTitlePic(string picMember,string title)
		{
			string s;
			if (picMember.Trim() != "") {
				s = "<img src=" + picMember + " border=0 alt=" + title + ">";
			}else {
				s = "<span class=tt>" + title + "</span>";
			}
			return s;
		}
		#endregion

		#region GetTitlePic：得到标题的图片
		/// <summary>
		/// 得到标题的图片。
		/// </summary>
		/// <param name="picMember">当前资源名称</param>
		/// <returns>字符串</returns>
		public string GetTitlePic(string picMember){
			string s;
			// With no picture, this overload falls back to the current record's title from
			// GetTitle, which costs a database lookup.
			if  ( picMember.Trim() != "") {
				s="<img src="+picMember+" border=0>";
			}
			else{
				s="<span class=tt>"+GetTitle()+"</span>";
			}
			return s;
		}
		#endregion

		#region GetTitle：得到公司信息的标题
		/// <summary>
		/// 得到公司信息的标题。
		/// </summary>
		/// <returns>字符串</returns>
		public string GetTitle(){
			CompanyInfoDB objCompanyInfo=new CompanyInfoDB();
			
			// An InfoID that is present is parsed and looked up with no try, so a bad value or a
			// missing record throws to the caller.
			if(Request.QueryString["InfoID"] != null) {
				CompanyInfoDetails Cinfo = objCompanyInfo.GetCompanyInfoDetails(int.Parse(Request.QueryString["InfoID"]));
				return Cinfo.InfoTitle;
			}else {
				// Without InfoID, record 2 is the fallback, and any failure loading it yields an
				// empty title.
				try {
					CompanyInfoDetails Cinfo = objCompanyInfo.GetCompanyInfoDetails(2);
					return Cinfo.InfoTitle;
				}catch {
					return "";
				}
			}
		}
		#endregion

		#region GetContent：得到公司信息的内容
		/// <summary>
		/// 得到公司信息的内容。
		/// </summary>
		/// <returns>字符串</returns>
		public string GetContent(){
			CompanyInfoDB objCompanyInfo=new CompanyInfoDB();
			
			// Follows the same lookup rules as GetTitle, returning InfoContent: InfoID throws on
			// failure, and the record-2 fallback returns "".
			if(Request.QueryString["InfoID"] != null) {
				CompanyInfoDetails Cinfo = objCompanyInfo.GetCompanyInfoDetails(int.Parse(Request.QueryString["InfoID"]));
				return Cinfo.InfoContent;
			}else {
				try {
					CompanyInfoDetails Cinfo = objCompanyInfo.GetCompanyInfoDetails(2);
					return Cinfo.InfoContent;
				}catch {
					return "";
				}
			}
		}
		#endregion
		#region GetItemPic：得到条目的图片
		/// <summary>
		/// 得到条目的图片。
		/// </summary>
		/// <param name="picMember">当前图片资源</param>
		/// <param name="title">当前标题的字符串</param>
		/// <returns>字符串</returns>
		public string GetItemPic(string picMember,string title)
		{
			string s;
			if (picMember.Trim() != "") {
				s = "<img src=" + picMember + " border=0 alt=" + title + ">";
			}else {
				// With no picture, a fixed bullet image is used instead.
				s = "<img src=images/items.gif border=0>";
			}
			return s;
		}
		#endregion

		#region 绑定公司信息层级列表
		/// <summary>
		/// 绑定公司信息层级列表的方法
		/// </summary>	
		public void BindCatList()
		{
			CompanyInfoCatDB objCompanyInfoCat=new CompanyInfoCatDB();
			
			SqlDataReader sdr=objCompanyInfoCat.GetCompanyInfoCats();
			rptCat.DataSource=sdr;
			rptCat.DataBind();
			// The reader is closed only after DataBind has copied its rows into the Repeater.
			sdr.Close();
		}

		#endregion

		#region 绑定公司信息列表
		/// <summary>
		/// 绑定公司信息列表的方法
		/// </summary>
		/// <param name="catID"> 关于XP网店分类ID</param>
		public DataTable GetInfo(string catID)
		{
			CompanyInfoDB objCompanyInfo=new CompanyInfoDB();
			
			// catID is parsed with Int32.Parse, so a non-numeric value throws before any query
			// runs.
			DataTable dt=objCompanyInfo.GetCompanyInfosTable(Int32.Parse(catID));
			return dt;
		}
		#endregion

		#region OnInit

		/// <summary>
		/// OnInit
		/// </summary>
		/// <param name="e">
		/// e
		/// </param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
