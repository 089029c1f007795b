using System;
using System.Data;
using System.Web;
using MeltaRo.Utility;
using System.Xml;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Reflection;
using System.Net;
using System.IO;

namespace MeltaRo.WebUI.Admin{
	/// <summary>
	/// Main 的摘要说明。
	/// </summary>
	public class Main : AdminBase{
	
		/// <summary>
		/// Service clients are created once per page instance, so each request gets its own pair.
		/// </summary>
		private xpshopwebsite.MeltaRoWebSite meltaroWebSite=new xpshopwebsite.MeltaRoWebSite();
		private Message.Message messageServer=new Message.Message();
		/// <summary>
		/// Set only during the first load; on a postback Page_Load skips the assignment and the
		/// field stays null.
		/// </summary>
		public string news;
		public string estoreunionnews;

        protected System.Web.UI.WebControls.ImageButton imbRss;
		
		/// <summary>
		/// Runs once per request, but all of its work is guarded by !IsPostBack, so button clicks
		/// such as imbRss do not trigger the remote calls again.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e){
			if (!IsPostBack){
                try{
                    // Each remote call has its own try/catch, so a failing news source blanks only
                    // its own field and does not stop the next call.
                    news = meltaroWebSite.GetNews2009();
                }catch{
                    news = "";
                }
                 
				try{
                    estoreunionnews = messageServer.GetNews();
				}catch{
                    estoreunionnews = "";
				}
                //发送版本号到统计站
                try
                {
                    // The version report sits in its own try/catch with an empty handler, so
                    // network or lookup errors never reach the page.
                    Assembly thisAssembly = Assembly.GetExecutingAssembly();
                    System.Version ver = thisAssembly.GetName().Version;
                    object[] attrs = thisAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                    // attrs[0] throws if the assembly carries no AssemblyProductAttribute; the
                    // empty catch below swallows that and no report is sent.
                    AssemblyProductAttribute asmProduct = (AssemblyProductAttribute)attrs[0];
                    attrs = thisAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                    AssemblyCopyrightAttribute asmCopyright = (AssemblyCopyrightAttribute)attrs[0];
                    Uri u = new Uri("http://stats.example/Receive.aspx?Url=" + Request.Url + "&Version=" + asmProduct.Product + ver.ToString() + "&Agent=" + asmCopyright.Copyright);
                    WebRequest wReq = WebRequest.Create(u);
                    // Only the fact that the request completes matters; the response body is never
                    // read, and its stream is closed at once.
                    Stream s = wReq.GetResponse().GetResponseStream();
                    s.Close();
                }
                catch
                { }
			}
		}

		/// <summary>
		/// int.Parse throws FormatException when memberID is not numeric, so callers must pass a
		/// numeric ID string.
		/// </summary>
		public string GetMemberName(string memberID){
			MeltaRo.Utility.MemberDB member=new MeltaRo.Utility.MemberDB();
			return member.GetMemberDetails(int.Parse(memberID)).Name;
		}
		
		/// <summary>
		/// Maps a numeric code to a dashboard figure: 1 new orders, 2 unanswered product reviews, 3
		/// unanswered guest messages, 4 new links, 5 unanswered order reviews, 6 to 9 sales totals,
		/// 10 member count. Any other code leaves count as an empty string.
		/// </summary>
		public string GetCount(int type){
			MeltaRo.Utility.ReviewDB review=new MeltaRo.Utility.ReviewDB();
			string count="";
			switch(type){
				case 1:
					count=new MeltaRo.Utility.OrderDB().GetNewOrdersCount().ToString();
					break;
				case 2:
					count=new MeltaRo.Utility.ReviewDB().GetProductReviewsNoReply().ToString();
					break;
				case 3:
					count=new MeltaRo.Utility.ReviewDB().GetGuestNoReply().ToString();
					break;
				case 4:
					count=new MeltaRo.Utility.LinkDB().GetNewLinksCount().ToString();
					break;
				case 5:
					count=new MeltaRo.Utility.OrderReviewDB().GetOrderReviewsNoReply().ToString();
					break;
				case 6:
					// The "{0:f}" format gives two decimals in the current culture, so a total of
					// 1234.5 is shown as "1234.50".
					count=string.Format("{0:f}",new MeltaRo.Utility.OrderDB().GetSellTotal());
					break;
				case 7:
					count=string.Format("{0:f}",new MeltaRo.Utility.OrderDB().GetYearSellTotal(0));
					break;
				case 8:
					count=string.Format("{0:f}",new MeltaRo.Utility.OrderDB().GetMonthSellTotal(0));
					break;
				case 9:
					count=string.Format("{0:f}",new MeltaRo.Utility.OrderDB().GetSellTotal(0));
					break;
                case 10:
                    count = new MeltaRo.Utility.MemberDB().GetMemberCount().ToString();
                    break;
			}
			return count;
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches the Load and Click handlers before base.OnInit, so
		/// Page_Load is already subscribed when the Load event fires.
		/// </summary>
		override protected void OnInit(EventArgs e){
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
		private void InitializeComponent(){    
            this.imbRss.Click += new System.Web.UI.ImageClickEventHandler(this.imbRss_Click);
            this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Builds each feed as a string, parses it with LoadXml and saves it. A malformed fragment
		/// makes LoadXml throw, so that file and every later one are not written.
		/// </summary>
		private void imbRss_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			//生成RSS XML文件
			ProductDB p=new ProductDB();
			// The fifth argument picks the product list, here "New". Later blocks reuse the same
			// call with "Commend", "SpecialOffer" and "Hot".
			DataTable dt=p.GetProducts("","","","0","New","").Tables[0];
			// When the list is empty the file is not rewritten, so any earlier file on disk stays
			// in place.
			if(dt.Rows.Count>0)
			{
				//最新产品
				XmlDocument doc=new XmlDocument();
				// XmlDocument.Save writes with the encoding named in this declaration, so the
				// saved file is gb2312-encoded.
				string xmls="<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
				xmls+="<title>"+config.SiteTitle+"</title> ";
				xmls+="<description>"+MeltaRo.Utility.WebUtils.GetString("NewProducts")+" - "+config.SiteTitle+"</description> ";
				xmls+="<link>"+config.SiteUrl+"</link> ";
				xmls+="<language>zh-cn</language>";
				foreach(DataRow item in dt.Rows){
					xmls+="<item>";
					xmls+="<title><![CDATA["+item["Name"].ToString()+"]]> </title>";
					if(config.html!="" && config.html!=null)
						xmls+="<link><![CDATA[http://"+Request.Url.ToString().ToLower().Replace("http://","").Replace("https://","").Split('/')[0].Split(':')[0]+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"products-"+item["ProductID"].ToString()+"."+config.html+"]]> </link>";
					else
						xmls+="<link><![CDATA[http://"+Request.Url.ToString().ToLower().Replace("http://","").Replace("https://","").Split('/')[0].Split(':')[0]+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"show.aspx?pid="+item["ProductID"].ToString()+"]]> </link>";
					xmls+="<description><![CDATA[ "+item["ShortDesc"].ToString()+"]]> </description>";
					// DateTime.Parse reads AddTime's string form and throws on an unparsable
					// value. The result is reformatted as yyyy-MM-dd HH:mm.
					xmls+="<pubDate><![CDATA["+string.Format("{0:yyyy-MM-dd HH:mm}",DateTime.Parse(item["AddTime"].ToString()))+"]]> </pubDate>";
					xmls+="</item>";
				}
				xmls+="</channel></rss>";
				//写入RSS
				doc.LoadXml(xmls);
				// MapPath resolves relative to this page's folder, so ../rss points to the rss
				// folder beside the Admin folder.
				doc.Save(Server.MapPath("../rss/products.xml"));
			}

			//推荐产品
			dt=p.GetProducts("","","","0","Commend","").Tables[0];
			if(dt.Rows.Count>0)
			{
				// Same steps as the new-products feed, but saved as CProducts.xml.
				XmlDocument doc=new XmlDocument();
				string xmls="<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
				xmls+="<title>"+config.SiteTitle+"</title> ";
				xmls+="<description>"+MeltaRo.Utility.WebUtils.GetString("CommendProducts")+" - "+config.SiteTitle+"</description> ";
				xmls+="<link>"+config.SiteUrl+"</link> ";
				xmls+="<language>zh-cn</language>";
				foreach(DataRow item in dt.Rows){
					xmls+="<item>";
					xmls+="<title><![CDATA["+item["Name"].ToString()+"]]> </title>";
					if(config.html!="" && config.html!=null)
						xmls+="<link><![CDATA[http://"+Request.Url.ToString().ToLower().Replace("http://","").Replace("https://","").Split('/')[0].Split(':')[0]+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"products-"+item["ProductID"].ToString()+"."+config.html+"]]> </link>";
                    else
                        xmls += "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "show.aspx?pid=" + item["ProductID"].ToString() + "]]> </link>";
					xmls+="<description><![CDATA[ "+item["ShortDesc"].ToString()+"]]> </description>";
					xmls+="<pubDate><![CDATA["+string.Format("{0:yyyy-MM-dd HH:mm}",DateTime.Parse(item["AddTime"].ToString()))+"]]> </pubDate>";
					xmls+="</item>";
				}
				xmls+="</channel></rss>";
				//写入RSS
				doc.LoadXml(xmls);
				doc.Save(Server.MapPath("../rss/CProducts.xml"));
			}

			//特价产品
			dt=p.GetProducts("","","","0","SpecialOffer","").Tables[0];
			if(dt.Rows.Count>0)
			{
				// Same steps as the new-products feed, for special offers, saved as SProducts.xml.
				XmlDocument doc=new XmlDocument();
				string xmls="<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
				xmls+="<title>"+config.SiteTitle+"</title> ";
				xmls+="<description>"+MeltaRo.Utility.WebUtils.GetString("SpecialProducts")+" - "+config.SiteTitle+"</description> ";
				xmls+="<link>"+config.SiteUrl+"</link> ";
				xmls+="<language>zh-cn</language>";
				foreach(DataRow item in dt.Rows){
					xmls+="<item>";
					xmls+="<title><![CDATA["+item["Name"].ToString()+"]]> </title>";
					if(config.html!="" && config.html!=null)
						xmls+="<link><![CDATA[http://"+Request.Url.ToString().ToLower().Replace("http://","").Replace("https://","").Split('/')[0].Split(':')[0]+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"products-"+item["ProductID"].ToString()+"."+config.html+"]]> </link>";
                    else
                        xmls += "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "show.aspx?pid=" + item["ProductID"].ToString() + "]]> </link>";
					xmls+="<description><![CDATA[ "+item["ShortDesc"].ToString()+"]]> </description>";
					xmls+="<pubDate><![CDATA["+string.Format("{0:yyyy-MM-dd HH:mm}",DateTime.Parse(item["AddTime"].ToString()))+"]]> </pubDate>";
					xmls+="</item>";
				}
				xmls+="</channel></rss>";
				//写入RSS
				doc.LoadXml(xmls);
				doc.Save(Server.MapPath("../rss/SProducts.xml"));
			}

			//热销产品
			dt=p.GetProducts("","","","0","Hot","").Tables[0];
			if(dt.Rows.Count>0)
			{
				// Same steps as the new-products feed, for hot products, saved as HProducts.xml.
				XmlDocument doc=new XmlDocument();
				string xmls="<?xml version='1.0' encoding='gb2312' ?><rss version='2.0'><channel>";
				xmls+="<title>"+config.SiteTitle+"</title> ";
				xmls+="<description>"+MeltaRo.Utility.WebUtils.GetString("HotProducts")+" - "+config.SiteTitle+"</description> ";
				xmls+="<link>"+config.SiteUrl+"</link> ";
				xmls+="<language>zh-cn</language>";
				foreach(DataRow item in dt.Rows){
					xmls+="<item>";
					xmls+="<title><![CDATA["+item["Name"].ToString()+"]]> </title>";
					if(config.html!="" && config.html!=null)
						xmls+="<link><![CDATA[http://"+Request.Url.ToString().ToLower().Replace("http://","").Replace("https://","").Split('/')[0].Split(':')[0]+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"products-"+item["ProductID"].ToString()+"."+config.html+"]]> </link>";
                    else
                        xmls += "<link><![CDATA[http://" + Request.Url.ToString().ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0].Split(':')[0] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "show.aspx?pid=" + item["ProductID"].ToString() + "]]> </link>";
					xmls+="<description><![CDATA[ "+item["ShortDesc"].ToString()+"]]> </description>";
					xmls+="<pubDate><![CDATA["+string.Format("{0:yyyy-MM-dd HH:mm}",DateTime.Parse(item["AddTime"].ToString()))+"]]> </pubDate>";
					xmls+="</item>";
				}
				xmls+="</channel></rss>";
				//写入RSS
				doc.LoadXml(xmls);
				doc.Save(Server.MapPath("../rss/HProducts.xml"));
			}
            
			// Runs even when every list was empty and no file was written.
			Response.Write(WebUtils.ShowMsg("生成成功"));
			Response.Write(WebUtils.Redirect("main.aspx")); 
		}
	}
}
