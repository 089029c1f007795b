/*
 * Shows one product chosen by the PID query value and takes an order for it from a signed-in
 * member. Page_Load loads the configuration and, on the first request only, loads the product
 * details and the current member into public fields. btnSure_Click checks the product's Status and
 * DateTo again, requires a login and every delivery field, and parses the quantity. It then
 * inserts the order and adds the quantity to the product's joined total. Each rejection writes a
 * message script and a redirect script, then stops.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// TGShow 的摘要说明。
	/// </summary>
	public class TGShow : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtRAddress;
		protected System.Web.UI.WebControls.TextBox txtRPostalcode;
		protected System.Web.UI.WebControls.TextBox txtRName;
		protected System.Web.UI.WebControls.TextBox txtRTelephone;
		protected System.Web.UI.WebControls.TextBox txtQuantity;
		protected System.Web.UI.WebControls.Button btnSure;

		public MeltaRo.Utility.MemberDetails user=new MeltaRo.Utility.MemberDetails();
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();
		/// <summary>
		/// Loaded only on the first request; after a postback it stays a new empty instance.
		/// </summary>
		public MeltaRo.Utility.NewProductDetails newProduct=new MeltaRo.Utility.NewProductDetails();
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			MeltaRo.Utility.ConfigDB configDB=new MeltaRo.Utility.ConfigDB();
			config=configDB.GetSystemConfig();

			if(!IsPostBack)
			{
				btnSure.Text=GetResourceString("Buy");

				if(Request.QueryString["PID"]!=null)
				{
					MeltaRo.Utility.NewProductDB productDB=new MeltaRo.Utility.NewProductDB();
					// A non-numeric PID makes int.Parse throw, and a missing PID leaves the empty
					// instance.
					newProduct=productDB.GetNewProductDetails(int.Parse(Request.QueryString["PID"].ToString()));
				}

				if(WebUtils.CurrentUser!=null)
					user=WebUtils.CurrentUser;
			}

		}

		public String GetResourceString(String str)
		{
			return WebUtils.GetString(str);
		}



		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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
			this.btnSure.Click += new System.EventHandler(this.btnSure_Click);
		}
		#endregion


		private void btnSure_Click(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.NewProductDB productDB=new MeltaRo.Utility.NewProductDB();

			// Status "1" ends ordering before the date, login or form checks run.
			if(productDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()),"Status")=="1")
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("ThisInformationHasEnded")));
				Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"TGProducts.aspx"));
				return;
			}

			// Only the date part of DateTo is kept, with 23:59:59 appended, so an end time of
			// 08:30 still accepts orders until the last second of that day.
			if(DateTime.Now<DateTime.Parse(DateTime.Parse(productDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()),"DateTo")).ToString("yyyy-MM-dd")+" 23:59:59"))
			{
				if(WebUtils.CurrentUser==null)
				{
					// The login link carries a ReturnUrl back to this product's page.
					Response.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"Login.aspx?ReturnUrl=/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"TGShow.aspx?PID="+Request.QueryString["PID"]);
					return;
				}

				// All five fields must be non-empty after trimming.
				if(txtRAddress.Text.Trim() == "" || txtRPostalcode.Text.Trim() == "" || txtRName.Text.Trim() == "" || txtRTelephone.Text.Trim() == "" || txtQuantity.Text.Trim()=="")
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("CheckOut_Alert1")));
					Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"TGShow.aspx?PID="+Request.QueryString["PID"]));
					return;
				}

				try
				{
					// Non-numeric or overflowing text throws here and reaches the catch below.
					int quantity=int.Parse(txtQuantity.Text.Trim());
					if(quantity<=0)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseFillInTheQuantity")));
						Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"TGShow.aspx?PID="+Request.QueryString["PID"]));
						return;
					}

					MeltaRo.Utility.NewBuyDB newBuyDB=new MeltaRo.Utility.NewBuyDB();
					// The order is inserted before the product's joined count is raised, and the
					// count is raised whatever recordCount is.
					int recordCount=newBuyDB.AddNewBuy(int.Parse(Request.QueryString["PID"].ToString()),txtRAddress.Text.Trim(),txtRPostalcode.Text.Trim(),txtRName.Text.Trim(),txtRTelephone.Text.Trim(),quantity,WebUtils.CurrentUser.MemberID,WebUtils.CurrentUser.Name,0,0,DateTime.Now);
					productDB.UpdateNewProductAlreadyJoin(int.Parse(Request.QueryString["PID"].ToString()),quantity);

					// The success message appears only when the insert reports rows, but the
					// redirect to the list happens either way.
					if(recordCount>0)
						Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
					Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"TGProducts.aspx"));
				}
				catch
				{
					// Any exception in the try block, including one from the insert or the update,
					// leads to this quantity message.
					Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseFillInTheQuantity")));
					Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"TGShow.aspx?PID="+Request.QueryString["PID"]));
					return;
				}
			}
			else
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("ThisProductHasExpired")));
				Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"TGProducts.aspx"));
				return;
			}
	
		}


		public String GetRemainingTime(string time)
		{
			String str=this.GetResourceString("ThisProductHasExpired");
			// This is the same calculation as on the list page: the end time is compared with one
			// day before now, and when only seconds remain the result is an empty string.
			TimeSpan ts=DateTime.Parse(time)-DateTime.Now.AddDays(-1);
			if(ts.Days>0 || ts.Hours>0 ||ts.Minutes>0 ||ts.Seconds>0)
			{
				str="";
				if(ts.Days>0)
					if(ts.Days>1)
						str+=ts.Days.ToString()+this.GetResourceString("Days");
					else str+=ts.Days.ToString()+this.GetResourceString("Day");
				if(ts.Hours>0)
					if(ts.Hours>1)
						str+=ts.Hours.ToString()+this.GetResourceString("Hours");
					else str+=ts.Hours.ToString()+this.GetResourceString("Hour");
				if(ts.Minutes>0)
					str+=ts.Minutes.ToString()+this.GetResourceString("Minutes");
			}
			return str;
		}

		
	}
}
