/*
 * Adds or edits a keyword link, which holds a keyword, link URL, remark, sort priority, open
 * target and status. With an ID in the query string, the page loads that record into the form and
 * a save updates it; without one, a save inserts a new record. Before either write, GetNewContent
 * prebuilds the anchor HTML that is stored alongside the fields.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data.SqlClient;
	using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
    using MeltaRo.Common;	

	/// <summary>
	/// KeyLinkAdd 的摘要说明。
	/// </summary>
	public class KeyLinkAdd : AdminBase
	{

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		private KeyLinkDB keyLinkDB=new KeyLinkDB();
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtKeywords;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.TextBox txtLink;
		protected System.Web.UI.WebControls.TextBox txtSort;
		protected System.Web.UI.WebControls.RadioButtonList rblTarget;
		protected System.Web.UI.WebControls.RadioButtonList rblStatus;
		protected System.Web.UI.WebControls.Button btnSave;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(Request.QueryString["ID"]!=null)
				{
					// ID must be an integer or int.Parse throws; the radio lists must hold items
					// whose values match the stored Target and Status.
					KeyLinkDetails keyLinkDetails=keyLinkDB.GetKeyLinkDetails(int.Parse(Request.QueryString["ID"]));

					txtKeywords.Text=keyLinkDetails.Keywords;
					txtLink.Text=keyLinkDetails.Link;
					txtRemark.Text=keyLinkDetails.Description;
					txtSort.Text=keyLinkDetails.Sort.ToString();
					rblTarget.SelectedValue=keyLinkDetails.Target.ToString();
					rblStatus.SelectedValue=keyLinkDetails.Status.ToString();
				}
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{

		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			int sort=0;
			string keywords=txtKeywords.Text.Trim();
			string link=txtLink.Text.Trim();
			string remark=txtRemark.Text.Trim();
			// Radio values are parsed before validation, so an empty SelectedValue makes int.Parse
			// throw before any message is shown.
			int target=int.Parse(rblTarget.SelectedValue);
			int status=int.Parse(rblStatus.SelectedValue);

			if(txtKeywords.Text.Trim()=="")
			{
				Utils.ShowMsg2(this,"关键词不能为空");
				return;
			}

			if(link==""||link.ToLower()=="http://")
			{
				Utils.ShowMsg2(this,"请填写链接地址");
				return;
			}

			// Any parse failure, including an empty box, is reported as a non-numeric priority.
			try
			{
				sort=int.Parse(txtSort.Text.Trim());
			}
			catch
			{
				Utils.ShowMsg2(this,"优先级只能为数字");
				return;
			}
  
			if(Request.QueryString["ID"]!=null)
			{
				// When editing, the existence check is also given the record's ID.
				if(keyLinkDB.KeyLinkExist(keywords,int.Parse(Request.QueryString["ID"])))
				{
					Utils.ShowMsg2(this,"此关键词已经存在");
				}
				else
				{
					string newContent=GetNewContent(keywords,link,remark,target);
					int _i=keyLinkDB.UpdateKeyLink(int.Parse(Request.QueryString["ID"]),keywords,link,remark,sort,target,status,newContent);
					// Success is reported only for a positive return value; otherwise the page
					// shows no message.
					if(_i>0)
					{
						Utils.ShowMsg2(this,"修改成功");
					}
				}
			}
			else
			{
				if(keyLinkDB.KeyLinkExist(keywords))
				{
					Utils.ShowMsg2(this,"此关键词已存在");
				}
				else
				{
					string newContent=GetNewContent(keywords,link,remark,target);
					int _i=keyLinkDB.AddKeyLink(keywords,link,remark,sort,target,status,newContent);
					if(_i>0)
					{
						Utils.ShowMsg2(this,"添加成功");
					}
				}
			}
		}

		/// <summary>
		/// Builds an anchor with target _self when target is 0 and _blank otherwise, strips single
		/// quotes from the link and wraps each keyword character in its own span; keywords " ab ",
		/// target 1 and link "a'b" give &lt;a href='ab'
		/// target='_blank'&gt;&lt;span&gt;a&lt;/span&gt;&lt;span&gt;b&lt;/span&gt;&lt;/a&gt;.
		/// </summary>
		private string GetNewContent(string keywords,string link,string remark,int target)
		{
			string _content;
			if(target==0)
			{
				_content="<a href='"+link.Replace("'","")+"' target='_self'>";
			}
			else
			{
				_content="<a href='"+link.Replace("'","")+"' target='_blank'>";
			}
			char[] chars=keywords.Trim().ToCharArray();
			for(int i=0;i<chars.Length;i++)
			{
				_content+="<span>"+chars[i]+"</span>";
			}
			_content+="</a>";
			return _content;
		}
	}
}
