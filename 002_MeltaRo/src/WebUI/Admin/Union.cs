/*
 * Admin page for Union records, each a name plus an image kept under ../Upload/Union. It only
 * opens when the admin's Power string contains "Union". The action query value chooses Add, Modify
 * (which loads the record by UnionID) or Manage (which binds the list). Saving adds a record when
 * the query string has no UnionID and updates one otherwise, replacing image files as needed.
 * Deleting removes the image file and then the record. nopic.gif is treated as a shared
 * placeholder that is never deleted.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Union 的摘要说明。
	/// </summary>
	public class Union : MeltaRo.Utility.AdminBase
	{
		#region Web 控件类 Admin_Union
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.HtmlControls.HtmlInputFile fileImage;
		protected System.Web.UI.WebControls.Button btnSave;
		#endregion
		#region 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.AdminDB userip= new MeltaRo.Utility.AdminDB();
			if (userip.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Union")<0) 
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
			{
				if(Request.QueryString["action"] != null)
				{
					// The match is case-sensitive and untrimmed, so only the exact values Add,
					// Modify and Manage do anything.
					switch(Request.QueryString["action"])
					{
						case "Add":
							lbTitle.Text = "添加推广方式";
							break;
						case "Modify":
							lbTitle.Text = "修改推广方式";
							
							BindInfo();
							break;
						case "Manage":
							lbTitle.Text = "管理推广方式";
							BindUnion();
							break;
					}
				}
			}

		}
		#endregion
		#region 初始化控件
		private void BindInfo()
		{
			MeltaRo.Utility.UnionDB udb = new MeltaRo.Utility.UnionDB();
			// UnionID must be present and numeric here, since it goes straight into int.Parse.
			MeltaRo.Utility.UnionDetails ud = udb.GetUnionDetails(int.Parse(Request.QueryString["UnionID"]));

			txtName.Text = ud.UnionName;
		}
		/// <summary>
		/// 绑定union表的信息
		/// </summary>
		private void BindUnion()
		{
			MeltaRo.Utility.UnionDB udb = new MeltaRo.Utility.UnionDB();
			dgList.DataSource = udb.GetUnions(1);
			dgList.DataBind();

			for(int i=0; i<dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","style.backgroundColor='#ffffff'");
			}
		}
		#endregion
		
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
		}
		#endregion

		/// <summary>
		/// Case-insensitive whitelist of image extensions, e.g. "a.JPG" passes, while "a.jpg.exe"
		/// and a name with no extension fail.
		/// </summary>
		private static bool IsImageExt(string name)
		{
			string ext = Path.GetExtension(name).ToLower();
			return ext==".gif" || ext==".jpg" || ext==".jpeg" || ext==".png" || ext==".bmp";
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtName.Text.Trim() == "")
				WebUtils.ShowMsg2(this,"请填写描述");
			else if(fileImage.PostedFile.ContentLength>0 && (WebUtils.IsImage(fileImage.PostedFile.InputStream)==false || !IsImageExt(fileImage.PostedFile.FileName)))
				WebUtils.ShowMsg2(this,"图片格式错误");
			else
			{
				MeltaRo.Utility.UnionDB udb = new MeltaRo.Utility.UnionDB();
				
				if(Request.QueryString["UnionID"] == null) // 添加
				{
					// The add path requires an upload, so this nopic.gif starting value never
					// reaches AddUnion.
					string filename="nopic.gif";
					if(this.fileImage.PostedFile.ContentLength!=0)
					{
						//变化图片
						filename = "Image_"+DateTime.Now.ToString("yyMMddhhmmss")+Path.GetFileName(this.fileImage.PostedFile.FileName);
						//存文件
						this.fileImage.PostedFile.SaveAs(Server.MapPath("../Upload/Union/"+filename));
					}
					else
					{
						WebUtils.ShowMsg2(this,"请上传图片");
						return;
					}
					//添加
					int UnionID=udb.AddUnion(txtName.Text.Trim(),filename);
					
					// The success alert appears only when AddUnion returns a positive id.
					if( UnionID> 0)
						WebUtils.ShowMsg2(this,"添加成功");
				}
				else // 修改
				{
					//如果有图片上传，用新的图片把旧的图片覆盖
					string filename="";
					MeltaRo.Utility.UnionDetails od=udb.GetUnionDetails(int.Parse(Request.QueryString["UnionID"]));
					if(this.fileImage.PostedFile.ContentLength!=0)
					{
						//变化图片
						filename = "Image_"+DateTime.Now.ToString("yyMMddhhmmss")+Path.GetFileName(this.fileImage.PostedFile.FileName);
						//存文件
						this.fileImage.PostedFile.SaveAs(Server.MapPath("../Upload/Union/"+filename));
						//删除旧图片
						if(File.Exists(Server.MapPath("../Upload/Union/"+od.Image))&& od.Image!="nopic.gif")
							File.Delete(Server.MapPath("../Upload/Union/"+od.Image));
					}
					else
						filename=od.Image;
					//修改
					int UnionID=udb.UpdateUnion(int.Parse(Request.QueryString["UnionID"]),txtName.Text.Trim(),filename);
					
					if( UnionID> 0)
						WebUtils.ShowMsg2(this,"修改成功");
				}		
					
			}
		}

		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			MeltaRo.Utility.UnionDB udb = new MeltaRo.Utility.UnionDB();
			// The image name is looked up and its file removed before the record is deleted,
			// because the name comes from the record.
			string strId = dgList.DataKeys[e.Item.ItemIndex].ToString();
			string Img = udb.GetUnionDetails(int.Parse(strId)).Image;
			if(Img!="nopic.gif"&& File.Exists(this.Server.MapPath("../Upload/Union/" + Img)))
				File.Delete(Server.MapPath("../Upload/Union/"+Img));
			udb.DeleteUnion(int.Parse(strId));
			BindUnion();
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Union.aspx?action=Manage");
		}
	}
}
