/*
 * Manages a list of filtered IP entries. The grid shows them page by page, the text box adds a new
 * entry, and each row's delete command removes one. Access depends on the "IP" power, and every
 * change rebinds the grid so it reflects the database.
 */
using System;
using System.App_Code;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient; 
using System.Security.Cryptography;

using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class FiltrateIP : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtIP;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.DataGrid dgList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb=new AdminDB();
			AdminDetails ad=adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Response.End halts the request, so the postback handlers never run for an admin
			// without the power.
			if (ad.Power.IndexOf("IP")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!Page.IsPostBack)
				BinddgList ();
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{    
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		private  void BinddgList ()
		{
			FiltrateIPDB flDB =new FiltrateIPDB();
			SqlDataReader dr= flDB .GetFiltrateIPs();
			dgList.DataSource= dr;
			dgList.DataBind();
			// The reader can be closed right after DataBind because the grid has already built its
			// items from the rows.
			dr.Close();
			for (int i=0;i<dgList.Items.Count;i++)
			{

				dgList.Items[i].Attributes.Add ("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add ("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			// Only blank input is refused; the trimmed text is stored as typed, with no format
			// check.
			if (txtIP.Text.Trim()=="")
				Response.Write (WebUtils.ShowMsg ("IP不能为空!"));
			else
			{
				FiltrateIPDB flDB =new FiltrateIPDB ();
				flDB.AddFiltrateIP(txtIP.Text.Trim ());
				Response.Write (WebUtils.ShowMsg ("添加成功!"));
				BinddgList();
			}
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex = e.NewPageIndex;
			BinddgList();

		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			FiltrateIPDB flDB =new FiltrateIPDB ();
			flDB.DeleteFiltrateIP(int.Parse (dgList.DataKeys[e.Item.ItemIndex].ToString ()));
			// Removing the only row on the last page can leave CurrentPageIndex past the end,
			// which makes the rebind throw. The catch then steps back one page, for example from
			// index 3 to 2, or to 0 when already at 1 or 0, and binds again.
			try
			{

				BinddgList();
			}
			catch
			{
				if (dgList.CurrentPageIndex >1)
					dgList.CurrentPageIndex =dgList.CurrentPageIndex -1;
				else
					dgList.CurrentPageIndex=0;
				BinddgList();
			
			}
		
		}
	}
}
