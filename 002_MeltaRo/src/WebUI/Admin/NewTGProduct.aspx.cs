/*
 * Lists products for an admin, filtered by a period chosen in a dropdown and by an all-or-checked
 * radio choice, and deletes products together with their uploaded picture. The filter is carried
 * in the Number and Check query string values: the search button writes them into a redirect. On
 * the following first load, BindNewNumber preselects the matching period before Bind reads that
 * selection, so the two must run in that order. Access is gated, as in NewTGPDetails, by
 * WebUtils.Tuangou and a TGProduct entry in the admin's Power string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;


using System.Data.SqlClient;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
	public class NewTGProduct : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.RadioButton rbtnAll;
		protected System.Web.UI.WebControls.RadioButton rbtnAlready;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.DropDownList ddlNewNumber;

		NewProductDB newProductDB = new NewProductDB();
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!WebUtils.Tuangou(Request.Url.ToString()))
			{
				string gotoUrl="right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write( WebUtils.Redirect(gotoUrl) );
				Response.End();
			}
			else
			{
				AdminDB adminDB = new AdminDB();
				if( adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("TGProduct")<0 )
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write( WebUtils.Redirect("Main.aspx") );
					Response.End();
				}

				if (!IsPostBack) 
				{
					BindNewNumber();
					Bind();
				}
			}
		}

		private void BindNewNumber()
		{
			// The placeholder sits at index 0 with value "0"; Bind treats index 0 as no period
			// filter.
			ListItem li = new ListItem("请选择期数","0");
			ddlNewNumber.Items.Add(li);

			NewNumberDB newNumberDB=new NewNumberDB();

			SqlDataReader dr=newNumberDB.GetNewNumbers();
			while(dr.Read())
			{
				// Column 1 is the shown text and is what the Number query value is matched
				// against; column 0 is the ID used as the item value.
				li=new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				ddlNewNumber.Items.Add(li);
				if(Request.QueryString["Number"]!=null)
					if (dr.GetString(1)==Request.QueryString["Number"].ToString()) li.Selected = true;
			}

			// Closes the reader to release its connection.
			dr.Close();
		}

		private void Bind()
		{
			string number="";
			int check=0;
			// A period filter applies only when BindNewNumber matched a row. For example,
			// searching with the placeholder still selected sends its text as Number; no period
			// matches, SelectedIndex stays 0 and number stays empty.
			if(Request.QueryString["Number"]!=null)
				if(ddlNewNumber.SelectedIndex!=0)
					number=Request.QueryString["Number"].ToString();
			
			// Only Check=1 filters to checked products and selects that radio button; any other
			// value, or none, selects the all button.
			if(Request.QueryString["Check"]!=null && Request.QueryString["Check"].ToString()=="1")
				{
					check=1;
					rbtnAlready.Checked=true;
				}
				else rbtnAll.Checked=true;
				
			SqlDataReader dr=newProductDB.GetNewProducts(2,number,check);
			dgList.DataSource=dr;
			dgList.DataBind();
			// DataBind reads the reader to its end, so the reader can be closed only after
			// binding.
			dr.Close();
			for (int i = 0; i < dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
			
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.dgList.DeleteCommand +=new DataGridCommandEventHandler(dgList_DeleteCommand);
			this.btnSearch.Click +=new EventHandler(btnSearch_Click);
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			int check=0;
			if(rbtnAlready.Checked) check=1;
			// The period's text, not its ID, goes into the URL, which is why BindNewNumber matches
			// by name.
			Response.Redirect("NewTGProduct.aspx?Number="+ddlNewNumber.SelectedItem.Text+"&Check="+check);
	
		}

		//删除
		private void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
		
			NewProductDetails newProductDetails = new NewProductDetails();

			newProductDetails= newProductDB.GetNewProductDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));

			// The picture file is removed only if it exists on disk and is not nopic.gif, which is
			// left in place.
			if( System.IO.File.Exists( Server.MapPath("../Upload/newPicture/"+newProductDetails.Picture) ) )
			{
				if( newProductDetails.Picture != "nopic.gif" )
					System.IO.File.Delete( Server.MapPath("../Upload/newPicture/")+newProductDetails.Picture );
			}
					
		
			// The record is deleted after the file because the picture name comes from that
			// record; the grid is then bound again.
			newProductDB.DeleteNewProduct( int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()) );
			Bind();
		}
	}
}
