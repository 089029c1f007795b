/*
 * Shows the products a visitor viewed recently, read from the UserNewlyViewProducts cookie, whose
 * entries are id,time pairs joined by |. The newest topNum entries are taken from the end of the
 * cookie and their products loaded in one query. Each row is then given its view time, and the
 * list is bound to dlProducts newest first.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using System.Resources;
	using MeltaRo.Language;
	
	/// <summary>
	///		UserNewlyViewProducts 的摘要说明。
	/// </summary>
	public class UserNewlyViewProducts : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlHotProducts;
		protected System.Web.UI.WebControls.DataList dlProducts;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB  configdb=new MeltaRo.Utility.ConfigDB();
			config = configdb.GetSystemConfig();
		}


		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public void BindNewylyViewProducts(int topNum)
		{			
			if(Request.Cookies["UserNewlyViewProducts"]!=null)
			{
				//获取该产品
				string values=(string)Request.Cookies["UserNewlyViewProducts"].Value;
				
				string [] proArray=values.Split('|');
				string ids="";
				string times="";
				int pid;
				
				//如果串中的产品个数大于规定个数，则取规定个数产品
				if(proArray.Length>=topNum)
				{
					// Walks backwards from the last entry, the most recent view: with 5 entries
					// and topNum 3, i runs 4, 3, 2 and stops at 5 - 3 - 1 = 1. An entry whose id
					// is not a number is skipped but still uses up one of the topNum slots.
					for(int i=proArray.Length-1;i>proArray.Length-topNum-1;i--)
					{
						if(!int.TryParse(proArray[i].Split(',')[0],out pid))
							continue;
						ids=ids+pid.ToString()+",";
						times=times+proArray[i].Split(',')[1]+",";
					}
				}
				else
				{
					for(int i=proArray.Length-1;i>=0;i--)
					{
						if(!int.TryParse(proArray[i].Split(',')[0],out pid))
							continue;
						ids=ids+pid.ToString()+",";
						times=times+proArray[i].Split(',')[1]+",";
					}
				}
				
				// Reached when topNum is 0 or no id parsed, and returning here keeps Remove from
				// being called on an empty string.
				if(ids.Length==0)
					return;
				
				//去掉id中最后一个","
				string IDs=ids.Remove(ids.Length-1,1);
				// proIds and viewTimes are filled in the same loop, so index i in one belongs to
				// index i in the other.
				string [] proIds=IDs.Split(',');

				string Times=times.Remove(times.Length-1,1);
				string [] viewTimes=Times.Split(',');

				ProductDB  productdb=new ProductDB();
				// The ids go to the query as comma-separated text such as 42,17,8, and the rows
				// are matched to view times by ProductID below rather than by position.
				DataSet productDateSet=productdb.GetProductByProductIDs(ids.Remove(ids.Length-1,1));
				
				//添加浏览时间列
				DataColumn viewtime=new DataColumn("ViewTime",typeof(System.DateTime));
				productDateSet.Tables[0].Columns.Add(viewtime);

				for(int j=0;j<productDateSet.Tables[0].Rows.Count;j++)
				{					
					for(int i=0;i<proIds.Length;i++)
					{
						if(productDateSet.Tables[0].Rows[j]["ProductID"].ToString()==proIds[i])
						{
							productDateSet.Tables[0].Rows[j]["ViewTime"]=DateTime.Parse(viewTimes[i]);
						}
					}
				}
				
				// Sorting the DefaultView orders the bound rows without reordering the table
				// itself, which puts the newest view first.
				productDateSet.Tables[0].DefaultView.Sort="ViewTime Desc";
				dlProducts.DataSource=productDateSet.Tables[0].DefaultView;
				dlProducts.DataBind();

			}
		}
		public string GetTitlePic(string picMember,string title)
		{
			string sReturn="";
			if(picMember.Trim()!="")
			{
				sReturn="<img src="+picMember+" border=0 alt="+title+">";
			}
			else
			{
				sReturn="<span class=tt>"+title+"</span>";
			}
			return sReturn;		
		}
		
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			if(cssMember.Trim()=="")
			{
				return defaultCss;
			}
			else
			{
				return cssMember;
			}
		}
		public string GetAliPayButton(string pid)
		{
			if(config.AliPayOpen)
			{
				return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
			}
			else
			{
				return "";
			}
		}
		public string GetCurrency()
		{
			MeltaRo.Utility.CurrencyDB currencydb=new MeltaRo.Utility.CurrencyDB();
			return currencydb.GetDefaultCurrencySign();
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			// 设计器支持所需的
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dlProducts.SelectedIndexChanged += new System.EventHandler(this.dlProducts_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dlProducts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		public ConfigDetails config=new ConfigDetails();
	
	}
}
