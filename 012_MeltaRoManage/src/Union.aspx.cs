using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
	/// <summary>
	/// Adds, edits and lists promotion methods, each with a name and an uploaded image kept under
	/// ../Upload/Union.
	/// </summary>
	public class Union : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.HtmlControls.HtmlInputFile fileImage;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, so each save or delete needs the Agent
			// power.
			CheckPower(CurrentAdmin.Powers.Agent);

			// The title and bound data depend on the action query value; an unknown or missing
			// action leaves the page blank.
			if(!IsPostBack)
			{
				string action=Request.QueryString["action"];
				switch(action)
				{
					case "Add":
						lbTitle.Text="添加推广方式";
						break;
					case "Modify":
						lbTitle.Text="修改推广方式";

						BindInfo();
						break;
					case "Manage":
						lbTitle.Text="管理推广方式";
						BindUnion();
						break;
					default: 
						break;
				}
			}
			
		}

		/// <summary>
		/// 绑定信息
		/// </summary>
		private void BindInfo()
		{
			UnionDB udb=new UnionDB();
			// Throws when UnionID is missing or not an integer.
			UnionDetails ud=udb.GetUnionDetails(int.Parse(Request.QueryString["UnionID"]));
			txtName.Text=ud.UnionName;
		}

		/// <summary>
		/// 绑定推广方式
		/// </summary>
		private void BindUnion()
		{
			UnionDB udb=new UnionDB();
			//显示全部推广方式
			dgList.DataSource=udb.GetUnions(1);
			dgList.DataBind();

			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","style.backgroundColor='#ffffff'");
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtName.Text.Trim()=="")
			{
				Utils.ShowMsg2(this, "请填写描述");
				return;
			}
			// The image check happens before any branch, so an invalid image is refused in both
			// add and edit.
			if (fileImage.PostedFile.ContentLength > 0)
			{
				if(!Utils.IsImage(fileImage.PostedFile))
				{
					Utils.ShowMsg2(this, "图片格式错误");
					return;
				}
			}
		    
			UnionDB udb=new UnionDB();

			// No UnionID in the query means add; with one present the record is edited.
			if(Request.QueryString["UnionID"]==null)
			{
				//图片newName
				string newName="nopic.gif";
				if(fileImage.PostedFile.ContentLength!=0)
				{
					// A yyMMddhhmmss timestamp goes in front of the client file name, so two
					// uploads of the same name in different seconds don't overwrite each other. hh
					// is a 12-hour clock, so a morning and an evening upload of the same name can
					// get the same name.
					newName="Image_"+DateTime.Now.ToString("yyMMddhhmmss")+Path.GetFileName(fileImage.PostedFile.FileName);
			
					fileImage.PostedFile.SaveAs(Server.MapPath("../Upload/Union/"+newName));
				}
				else
				{
					// An image is required on add, so nopic.gif is never stored from here.
					Utils.ShowMsg2(this, "请上传图片");
					return;
				}
				//执行添加
				int result=udb.AddUnion(txtName.Text.Trim(),newName);

				if(result>0)
				{
					Utils.ShowMsg2(this, "添加成功");
				}
			}
			else
			{
				string newName="";
				//取得以前的数据
				UnionDetails ud=udb.GetUnionDetails(int.Parse(Request.QueryString["UnionID"]));

				//图片newName
				if(fileImage.PostedFile.ContentLength!=0)
				{
					// Saves the new file before deleting the old one, so a failed save leaves the
					// old image in place.
					newName="Image_"+DateTime.Now.ToString("yyMMddhhmmss")+Path.GetFileName(fileImage.PostedFile.FileName);
			
					fileImage.PostedFile.SaveAs(Server.MapPath("../Upload/Union/"+newName));
				
					// nopic.gif is a shared placeholder and is never deleted.
					if(File.Exists(Server.MapPath("../Upload/Union/"+ud.Image))&&ud.Image!="nopic.gif")
					{
						File.Delete(Server.MapPath("../Upload/Union/"+ud.Image));
					}
				}
				else
				{
					// With no new upload the stored image name is kept.
					newName=ud.Image;
				}


				int result=udb.UpdateUnion(int.Parse(Request.QueryString["UnionID"]),txtName.Text.Trim(),newName);

				if(result>0)
				{
					Utils.ShowMsg2(this, "修改成功");
				}
			}
		}

		/// <summary>
		/// The image file is removed before the row is deleted, then the grid is rebound so it
		/// shows the list without the row.
		/// </summary>
		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			UnionDB udb=new UnionDB();
			string id=dgList.DataKeys[e.Item.ItemIndex].ToString();
			//取得以前的数据
			string oldImage=udb.GetUnionDetails(int.Parse(id)).Image;

			//删除图片
			if(oldImage!="nopic.gif")
			{
				if(File.Exists(Server.MapPath("../Upload/Union/"+oldImage)))
				{
					File.Delete(Server.MapPath("../Upload/Union/"+oldImage));
				}
			}
			//执行删除
			udb.DeleteUnion(int.Parse(id));
			//重新绑定
			BindUnion();
		}

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Union.aspx?action=Manage");
		}


	}
}
