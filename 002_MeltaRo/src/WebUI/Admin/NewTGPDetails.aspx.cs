/*
 * Shows the NewBuyDB.GetNewBuy rows for the product ID in the PID query string in a grid. An admin
 * can delete a row or download the same rows as a tab-separated text file sent as an Excel
 * attachment. Page_Load first runs two gates: WebUtils.Tuangou on the request URL, and a TGProduct
 * entry in the current admin's Power string. Failing either gate writes a message and a redirect
 * script, then ends the response. Bind, the export and the delete handler each query again by PID,
 * so the grid and the file reflect the database at that moment.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;


using System.Data.SqlClient;
using MeltaRo.Utility;


namespace MeltaRo.WebUI.Admin
{
	public class NewTGPDetails : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.Button btnExcel;

		NewProductDB newProductDB = new NewProductDB();
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// When this check fails, Response.End stops the request, so neither the power check
			// nor the binding below runs.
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
				// IndexOf is a substring test, so any Power string that contains "TGProduct"
				// anywhere passes.
				if( adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("TGProduct")<0 )
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write( WebUtils.Redirect("Main.aspx") );
					Response.End();
				}

				// Binding happens only on the first request; on postbacks the grid is rebuilt from
				// view state, so the DataKeys read by the delete handler line up with the rows the
				// user saw.
				if (!IsPostBack) Bind();
			}
		}
		
		private void Bind()
		{
			NewBuyDB newBuyDB=new NewBuyDB();
			// PID must be present and an integer: a missing PID throws NullReferenceException from
			// ToString, and a non-numeric one throws FormatException.
			DataTable dt=newBuyDB.GetNewBuy( int.Parse( Request.QueryString["PID"].ToString() ) );
			dgList.DataSource=dt;
			dgList.DataBind();
		}


		/// <summary>
		/// Reads one product field by ID; the export calls it once per row, so each exported row
		/// costs one extra database lookup.
		/// </summary>
		public string GetNewProductName(int newProductID)
		{
			string productName=string.Empty;

            productName=newProductDB.GetNewProductValues(newProductID,"ProductName");

			return productName;
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
			
		private void InitializeComponent()
		{ 
			dgList.DeleteCommand +=new DataGridCommandEventHandler(dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
			btnExcel.Click +=new EventHandler(btnExcel_Click);
		}
		#region Excel导出

		private void btnExcel_Click(object sender, EventArgs e)
		{
			NewBuyDB newBuyDB=new NewBuyDB();
			DataTable dt=newBuyDB.GetNewBuy( int.Parse( Request.QueryString["PID"].ToString() ) );
			string strFileName="tuangou";
			CreateExcel(dt,strFileName);
			dt.Clear();
		}
	

		/// <summary> 
		/// 生成EXCEL表格文件，输出到客户端
		/// </summary>
		/// <param name="dt">DataTable 类型</param>
		/// <param name="FileName">下载的文件名</param>
		public void CreateExcel(DataTable dt,string FileName)
		{

			// The body is encoded as GB2312 so the Chinese headers and values keep their encoding,
			// while the download name is URL-encoded as UTF-8 and given a .xls extension.
			System.Web.HttpResponse resp = this.Page.Response;            
			resp.ContentEncoding=System.Text.Encoding.GetEncoding("gb2312");
			resp.ContentType = "application/ms-excel";
			resp.AddHeader("Content-Disposition","attachment; filename="+ System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8) + ".xls");
			this.EnableViewState = false;
			string colHeaders = "" ;
			string ls_item = "";
			int i=0; 
        
			// An empty filter expression makes Select return every row of the table.
			DataRow [] myRow = dt.Select("");//可以类似dt.Select("id>10")之形式达到数据筛选目的   
			//写出表头字段    
			colHeaders+= "商品名称\t";
			colHeaders+= "购买数量\t";
			colHeaders+= "会员名\t"; 
			colHeaders+= "地址\t";
			colHeaders+= "邮编\t"; 
			colHeaders+= "姓名\t";
			colHeaders+= "电话\t"; 
			colHeaders+= "是否核实\t";

			colHeaders+= "\n";
			resp.Write(colHeaders);    
			//逐行处理数据     
			foreach(DataRow row in myRow)  
			{      
				//在当前行中，逐列获得数据，数据之间以\t分割，结束时回车      
				for(i=1;i<dt.Columns.Count; i++)    
				{ 
					// Output column i maps to a fixed source index: 1 is the product name looked
					// up from row[1], 2 is row[6], 3 is row[8], 4 to 7 are row[2] to row[5], and 8
					// shows "1" in row[9] as yes and anything else as no. Only indexes below
					// dt.Columns.Count are written, so a 10-column table yields all eight cells,
					// matching the eight headers.
					if(i==1) ls_item+= this.GetNewProductName(int.Parse(row[1].ToString()))+"\t";
					else if(i==2) ls_item+= row[6].ToString()+"\t";
					else if(i==3) ls_item+= row[8].ToString()+"\t";
					else if(i==4) ls_item+= row[2].ToString()+"\t";
					else if(i==5) ls_item+= row[3].ToString()+"\t";
					else if(i==6) ls_item+= row[4].ToString()+"\t";
					else if(i==7) ls_item+= row[5].ToString()+"\t";
					else if(i==8) ls_item+= (row[9].ToString()=="1"?"是":"否")+"\t";   
				}   
				ls_item+= "\n";    
				//当前行数据写出    
				resp.Write( ls_item );    
				// The line buffer is reset after each write; without this every row would repeat
				// all the rows before it.
				ls_item = "";    
			}    
			// End flushes the file and stops the page, so no page markup is appended to the
			// download.
			resp.End();
		}
		#endregion

		private void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			NewBuyDB newBuyDB=new NewBuyDB();
			// The grid lists NewBuyDB.GetNewBuy rows, so its data key is passed to NewBuyDB.DeleteNewBuy.
			newBuyDB.DeleteNewBuy( int.Parse( dgList.DataKeys[e.Item.ItemIndex].ToString() ) );
			// Queries by PID again so the grid drops the deleted row.
			Bind();
		}
		
	}
}
