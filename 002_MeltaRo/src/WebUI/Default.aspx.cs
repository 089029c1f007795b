/*
 * Renders the storefront home page: Page_Load gives the session a currency, loads system
 * configuration into config, and, when caching is on, sets output-cache rules tied to two marker
 * files. On the first load it writes a message and a close-window script if Global.asax is
 * missing. Otherwise it shows or hides ltrAD according to the license check. The public helpers
 * build HTML strings from config, the session currency and database readers.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.IO;
	using System.Web;
	using MeltaRo.Utility;
	using System.Data.SqlClient;
	using System.Web.UI.WebControls;

	/// <summary>
	/// _Default 的摘要说明。
	/// </summary>
	public class _Default : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal ltrAD;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The id is kept as a string, and SelectCurrency compares it with each CurrencyID
			// converted by ToString to pick the selected option.
			if(Session["Currency"] == null) Session["Currency"] = currencyDB.GetCurrentyID().ToString();
			//从配置缓存中或数据库中获取配置信息
			ConfigDB xpConfig = new ConfigDB();
			this.config = xpConfig.GetSystemConfig();

			//页面静态缓存
			string fileName;
			string defaultFilename;
			// Output is cached publicly for config.CacheTime seconds, so 600 gives ten minutes.
			// SetValidUntilExpires keeps client cache-control headers from ending the cache early.
			if (config.UseCache == true)
			{
				// The path is built by plain concatenation, so the CachePath setting must end with
				// a separator for the files to land inside that folder.
				fileName = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				defaultFilename = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "default.txt";
				// default.txt is created once and holds the current time. Replacing or touching it
				// later ends every cached copy through the dependency below.
				if (!File.Exists(defaultFilename))
				{
					//若文件不存在则创建文件
					FileStream myFs = new FileStream(defaultFilename,FileMode.OpenOrCreate,FileAccess.Write);

					//创建二进制写入器
					BinaryWriter myBnyWriter = new BinaryWriter(myFs);

					//将缓存时间数据写入文件
					myBnyWriter.Write(System.DateTime.Now.ToString());

					//关闭二进制写入器
					myBnyWriter.Close();
					myFs.Close();
				}

				//致缓存依赖项：当上述缓存文件更改后删除该页缓存
				Response.AddFileDependency(fileName.Replace("/", "\\"));
				Response.AddFileDependency(defaultFilename.Replace("/", "\\"));

				//设置缓存有效期
				Response.Cache.SetExpires( System.DateTime.Now.AddSeconds(config.CacheTime));
				//设置缓存属性
				Response.Cache.SetCacheability(HttpCacheability.Public);
				//设置缓存过期是否有效
				Response.Cache.SetValidUntilExpires(true);
			}


			//检查是否存在Global文件，若不存在则显示公司信息
			if(!IsPostBack)
			{
				if(File.Exists(base.Server.MapPath("Global.asax"))==false)
				{
                    base.Response.Write(WebUtils.ShowMsg(WebUtils.GetString("GlobalInfo")));
					base.Response.Write(WebUtils.CloseWindow());
				}
				else
				{
					//产品授权信息
					LicxDetails licxxp=xpConfig.ValidateLicense(base.Request.Url.ToString());
					// Unlicensed requests get a script tag whose query carries the ad type, the
					// URL-encoded template folder, the page name default and the encoded request
					// URL. Licensed requests have the literal hidden.
					if(licxxp.Licensed==false)
					{
						this.ltrAD.Visible=true;
						ConfigDB xpe=new ConfigDB();
						int type=xpe.GetMeltaRoADType();
						string tempFolder=xpe.GetTemplateFolder();
						this.ltrAD.Text="<script src=\"http://www.vendor.example/MeltaRoAD.aspx?t="+type+"&tf="+Server.UrlEncode(tempFolder)+"&p=default&u="+Server.UrlEncode(Request.Url.ToString())+"\" type=\"text/javascript\"></script>";
					}
					else
					{
						this.ltrAD.Visible=false;
					}
				}
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public MemberDetails user=new MemberDetails();
		public ConfigDetails config=new ConfigDetails();
		private CurrencyDB currencyDB = new CurrencyDB();


		public string GetFrameCss(string cssMember, string defaultCss)
		{
			// A blank or whitespace-only cssMember returns defaultCss, and any other value comes
			// back untrimmed. A null argument throws.
			if(cssMember.Trim()=="")
				return defaultCss;
			else
				return cssMember;
		}

		//根据输入值确定标题图片路径是否存在，若存在则返回图片路径，若不存在则返回标题文字
		public string GetTitlePic(string picMember, string title)
		{
			string returnValue;
			if(picMember.Trim() != "")
				returnValue = "<img src=" + picMember + " border=0 alt=" + title + ">";
			else
				returnValue = "<span class=tt>" + title + "</span>";
			return returnValue;
		}

		//根据输入值获取最新公告、产品等
		public string GetNews(int categoryID,int topNumber,string picUrl,int titleNumber)
		{
			string strNews="";
			ArticleDB myArticle = new ArticleDB();
			// Each row adds the picUrl icon and a NewsDetail.aspx link with the full title as its
			// tooltip. Longer titles are cut to titleNumber characters plus "...", so with 5 the
			// title "Spring Sale" shows "Sprin...". No rows gives an empty string.
			SqlDataReader dr = myArticle.GetNews(categoryID,topNumber);
			while(dr.Read())
			{
				strNews=strNews+" <img src='"+picUrl+"' border=0><a href='NewsDetail.aspx?nid="+dr["ArticleID"].ToString()+"' title='"+dr["Title"].ToString()+"'>"+(dr["Title"].ToString().Length>titleNumber?dr["Title"].ToString().Remove(titleNumber,dr["Title"].ToString().Length-titleNumber)+"...":dr["Title"].ToString())+"</a><br>";
			}
			dr.Close();
			return strNews;
		}

		//若支付宝有效，则显示立即购买按钮
		public string GetAliPayButton(string pid)
		{
			// When AliPay is off this returns an empty string. When it is on, it returns a link to
			// AliPay.aspx for pid that shows the configured button image.
			if(config.AliPayOpen==true)
			{
				string strShow;
				strShow="<a href='AliPay.aspx?Pid="+pid+"' target=_blank><img src='upload/alipay_buttons/"+config.AliPayButtonImage+"' border=0></a>";
				return strShow;
			}
			else
			{
				return "";
			}
		}

		public string SelectCurrency()
		{
			// The onChange handler calls a client-side SelectCurrency function. With no session
			// currency, no option is marked and the browser shows the first one.
			string returnValue="<select onChange=\"SelectCurrency()\" id=\"select2\" name=\"select2\" class=\"currency\">";
			CurrencyDB myCurrency = new CurrencyDB();
			SqlDataReader dr = myCurrency.GetCurrencyInfo();
			while(dr.Read())
			{
				if(Session["Currency"]!=null)
				{
					if(Session["Currency"].ToString()==dr["CurrencyID"].ToString())
						returnValue=returnValue+"<option selected='selected' value=\""+dr["CurrencyID"].ToString()+"\">"+dr["Code"].ToString()+"</option>";
					else
						returnValue=returnValue+"<option value=\""+dr["CurrencyID"].ToString()+"\">"+dr["Code"].ToString()+"</option>";
				}
				else
				{
					returnValue=returnValue+"<option value=\""+dr["CurrencyID"].ToString()+"\">"+dr["Code"].ToString()+"</option>";
				}
			}
			dr.Close();
			returnValue=returnValue+"</select>";
			return returnValue;
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
