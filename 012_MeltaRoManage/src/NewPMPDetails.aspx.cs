/*
 * Lists the bids for one product, chosen by the PID query parameter, in dgList, and lets an admin
 * delete a bid. Access needs both HavePMProduct for the current URL and the PMProduct power;
 * otherwise a message and a redirect to right.aspx are written. The grid's DeleteCommand is wired
 * in InitializeComponent and rebinds after each delete, and GetNewProductName lets the grid markup
 * show a product's name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.Manage 
{
	/// <summary>
	/// NewPMPDetails 的摘要说明。
	/// </summary>
	public class NewPMPDetails : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;		
		private NewProductDB newProductDB = new NewProductDB();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The URL gate runs first; when it fails, the power check and binding are skipped.
			if (!base.HavePMProduct(Request.Url.ToString()))
			{
				string url = "right.aspx";
				Response.Write(Utils.ShowMsg("未授权！"));
				Response.Write(Utils.Redirect(url));
			}
			else {
				base.CheckPower(base.CurrentAdmin.Powers.PMProduct);
				if (!IsPostBack) 
				{
					Bind();
				}
			}
		}
		
		#region 载入留言信息

		/// <summary>
		/// Rebinds dgList with the bids for PID; int.Parse throws if PID is not numeric.
		/// </summary>
		private void Bind()
		{
			NewBidDB articleDB = new NewBidDB();
			DataTable list = articleDB.GetNewBid(int.Parse(Request.QueryString["PID"].ToString()));
			
			dgList.DataSource = list;
			dgList.DataBind();
		}

		#endregion

		/// <summary>
		/// Reads the single ProductName value for the given product ID.
		/// </summary>
		public string GetNewProductName(int newProductID)
		{
			string s=string.Empty;
			s=this.newProductDB.GetNewProductValues(newProductID,"ProductName");
			return s;
		}

		#region Web 窗体设计器
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.dgList.DeleteCommand += new DataGridCommandEventHandler(this.dgList_DeleteCommand);
		}
		#endregion

		#region 删除留言

		/// <summary>
		/// The bid ID comes from the grid's DataKeys for the clicked row, and the list is rebound
		/// so the row disappears.
		/// </summary>
		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			NewBidDB newBidDB = new NewBidDB();
			
			newBidDB.DeleteNewBid(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));

			Bind();
		}
		#endregion

	}
}
