/*
 * Gives shop user controls shared helpers. These cover resource text lookup across three XML
 * resource sets, the member and currency held in session, member prices, module checks based on
 * the license, and HTML fragments for news, help links, compare boxes and the payment button. The
 * fields config, ShopFolder and webSite are set each time a control is created, and webSite reads
 * HttpContext.Current, so controls must be built during a request. The second class,
 * StoreTemplateDB, lists store templates by scanning template folders for config.xml, and it saves
 * a supplier's chosen template.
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
using System.Text.RegularExpressions;
using System.Xml;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Modules
{
	/// <summary>
	/// Base class for user controls. Every helper opens its own DB or resource object per call, so
	/// nothing is cached on the instance except the three fields set at construction.
	/// </summary>
	public class UserControlBase : System.Web.UI.UserControl
	{
		/// <summary>
		/// 配置类对象
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config =new MeltaRo.Utility.ConfigDB().GetSystemConfig();

		/// <summary>
		/// 商店名字
		/// </summary>
		public string ShopFolder=System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];

		/// <summary>
		/// 商城域名
		/// </summary>
		public string webSite="http://"+System.Web.HttpContext.Current.Request.Url.Host+(System.Web.HttpContext.Current.Request.Url.Port==80?"":":"+System.Web.HttpContext.Current.Request.Url.Port)+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];

		/// <summary>
		/// 图片统一路径
		/// </summary>
		public static readonly string picPath = Utils.picPath;

		#region 获取资源
		/// <summary>
		/// 获取资源文件中对应的字符串,如果对应的字符串不存在则返回资源名加“未定义”
		/// </summary>
		/// <param name="name"></param>
		public string GetResourceString(string name)
		{
			// Lookup order is WebUI, then Supplier, then Manage, and the first hit wins, so a key
			// defined in WebUI shadows the same key elsewhere.
			string resourceText = string.Empty;			
			//从WebUI取得资源
			resourceText = GetWebUIResource(name);
			//从Supplier取得资源
			if(resourceText.Equals(name + "未定义"))
			{
				// Each lookup returns the name plus "未定义" when the key is missing, never an empty
				// string, so the fallbacks to the Supplier and Manage resources test for that value.
				resourceText=GetSupplierResource(name);
			}
			//从Manage取得资源
			if(resourceText.Equals(name + "未定义"))
			{
				resourceText=GetManageResource(name);
			}
			// If no set has the key, this is the Manage lookup's result, e.g. "Compare未定义".
			return resourceText;
		}

		/// <summary>
		/// Keys are queried in lower case, so "ProductCompareCheck" is looked up as
		/// "productcomparecheck".
		/// </summary>
		public string GetSupplierResource (string name)
		{
			Resource r = new Resource("Supplier","SupplierResources.xml");
			string resourceText=r[name.ToLower()];
			// A key whose stored value is an empty string is treated the same as a missing key.
			return (resourceText.Equals(""))?name + "未定义":resourceText; 
		}

		public string GetWebUIResource (string name)
		{
			Resource r = new Resource("WebUI", "WebUIResources.xml");
			string resourceText=r[name.ToLower()];
			return (resourceText.Equals(""))?name + "未定义":resourceText; 
		}
		public string GetManageResource (string name)
		{
			Resource r = new Resource("Manage","ManageResources.xml");
			string resourceText=r[name.ToLower()];
			return (resourceText.Equals(""))?name + "未定义":resourceText;
		}
		#endregion
		
		#region 验证会员是否登录
		/// <summary>
		/// 验证会员是否登录并且会员是否能查看商品价格
		/// </summary>
		protected bool MemberShowPrice()
		{
			
			// With the config flag on, prices show to every visitor; with it off, only a member
			// stored in session sees them.
			if(this.config.MemberShowPrice)
				return true;
			else
			{
				if (CurrentUser!=null)
					return true;
				else 
					return false;
			}
		}
		#endregion
		#region 币种
		/// <summary>
		/// 获取当前货币符号
		/// </summary>
		public string Currency
		{
			get
			{
				HttpContext HC = HttpContext.Current;
				System.Web.SessionState.HttpSessionState SS = HC.Session;
				// On first read the default currency ID is stored in session; later reads return
				// the session value unchanged for the rest of the session.
				if(SS["Currency"]==null)
				{
					CurrencyDB cdb=new CurrencyDB();
					SS["Currency"]= cdb.GetDefaultCurrencyCurrencyID();
				}
				return SS["Currency"].ToString();
			}
		}
		/// <summary>
		/// 取得货币符号
		/// </summary>
		public string GetCurrencySign()
		{
			CurrencyDB cdb=new CurrencyDB();
			HttpContext HC = HttpContext.Current;
			System.Web.SessionState.HttpSessionState SS = HC.Session;
			if(SS["Currency"]==null)
			{
				// Seeds the session from GetCurrentyID rather than the default ID used by the
				// Currency property, so whichever runs first sets the session's starting value.
				SS["Currency"]= cdb.GetCurrentyID().ToString();
			}
			string curId=SS["Currency"].ToString();
			// int.Parse throws FormatException if the session holds a non-numeric value.
			return cdb.GetDefaultCurrencySign(int.Parse(curId));
		   
		}
		/// <summary>
		/// 将默认货币金额转换成相应货币
		/// </summary>
		/// <param name="price"></param>
		public string GetCurrency(string price)
		{
			CurrencyDB cdb=new CurrencyDB();
			CurrencyDetails curDeatils=new CurrencyDetails();
			decimal pri=decimal.Parse(price);
			// The Currency property never returns null, so the else branch runs only when the
			// session holds an empty string.
			if(Currency!="")
			{
				curDeatils=cdb.GetCurrencyDetails(int.Parse(Currency));
				// Converts as price × (1 + Rate): a price of 100 with Rate 0.2 gives 120, shown as
				// the sign, a space and "120.00", since "{0:f}" prints two decimals.
				pri=pri*curDeatils.Rate+pri;
				return curDeatils.Sign + " " + string.Format("{0:f}", pri);
			}
			else
			{
				curDeatils=cdb.GetCurrencyDetails(int.Parse(cdb.GetDefaultCurrencyCurrencyID()));
				pri=pri*curDeatils.Rate+pri;
				return curDeatils.Sign + " " + string.Format("{0:f}", pri);
			}
			
		}
		#endregion
		/// <summary>
		/// 得到Session中存储的会员
		/// </summary>
		public MemberDetails CurrentUser
		{
			get
			{
				// Returns null when no member is logged in; callers use that null as "not a
				// member".
				return System.Web.HttpContext.Current.Session["CurrentUser"]==null?null:(MemberDetails)System.Web.HttpContext.Current.Session["CurrentUser"];
			}
		}
		#region 支付宝即时付款
		/// <summary>
		/// 支付宝的付款按钮
		/// </summary>
		/// <param name="pid"></param>
		public string GetAliPayButton(string pid)
		{
			if (config.AliPayOpen)
			{
				// Links to AliPay.aspx with the product ID, using the button image named in
				// config; an empty string is returned when AliPay is switched off.
				return "<a href='AliPay.aspx?Pid="+pid+"' target=_blank><img src='upload/alipay_buttons/"+config.AliPayButtonImage+"' border=0></a>";
			}
			return "";
		}
		#endregion 即时付款
		#region 根据会员等级和会员价格取得购买的价格
		/// <summary>
		/// 取得购买的价格
		/// </summary>
		/// <param name="productID"></param>
		public decimal getMemberPrice(string productID)
		{
			ProductDB pdb = new ProductDB();
			// A member discount applies only to a product marked IsDiscount and only when a member
			// is logged in; every other case returns MemberPrice unchanged.
			ProductDetails pdet = pdb.GetProductDetails(int.Parse(productID));
			//判断是不是特价
			if (pdet.IsDiscount)
			{
				//判断当前用户是不是会员
				if (CurrentUser!=null)
				{
					decimal curDiscount;
					// Group 0 gets 100, meaning no reduction; other groups use their Discount
					// string as a percentage, so MemberPrice 80 with Discount "90" gives 72.
					if(CurrentUser.GroupId==0)
						curDiscount=100;
					else
					{
						MemberGroupDB mgdb=new MemberGroupDB();
						MemberGroupDetails mgDetails=mgdb.GetMemberGroupDetails(CurrentUser.GroupId);
						curDiscount=decimal.Parse(mgDetails.Discount);
					}
						return pdet.MemberPrice*curDiscount/100;
				}
				else
				{
					return pdet.MemberPrice;
				}
			}
			else
			{
				return pdet.MemberPrice;
			}
		}
		#endregion
		#region 验证商品对比功能
		/// <summary>
		/// 验证商品对比功能是否存在
		/// </summary>
		/// <param name="url">当前系统的url</param>
		/// <returns>是否存在对比功能</returns>
		public bool Compare(string url)
		{
			// Each module check validates the license for the URL anew, with no caching, and looks
			// for the module code bounded by commas. Because of the commas, ",1," matches only a
			// whole entry and not part of ",11,".
			bool isTrue=false;
			LicxDetails ldet=ConfigDB.ValidateLicense(url);
			if(Utils.LeeAddSign(ldet.Modules).IndexOf(",1,")>=0)
			{
				isTrue=true;
			}
			return isTrue;
		}

		/// <summary>
		/// 商品对比代码
		/// </summary>
		/// <param name="val">绑定的商品ID</param>
		/// <param name="url">当前系统的域名</param>
		/// <returns>根据授权返回为空或代码</returns>
		public string Compare(string val,string url)
		{
			string str="";
			LicxDetails ldet=ConfigDB.ValidateLicense(url);
			if(Utils.LeeAddSign(ldet.Modules).IndexOf(",1,")>=0)
			{
				// The checkbox is named auction_id and has class cbCompare, with the product ID as
				// its value; its title and label come from the resource files.
				str="<input type=\"checkbox\" name=\"auction_id\" class=\"cbCompare\" value=\"" + val + "\" title=\""+GetResourceString("ProductCompareCheck")+"\"/>"+GetResourceString("Compare")+"";
			}
			return str;
		}
		#endregion
		#region 验证系统模块
		/// <summary>
		/// 验证系统是否存在礼品申请功能
		/// </summary>
		/// <param name="url">当前系统的域名</param>
		/// <returns>是否存在</returns>
		public bool GiftApply(string url)
		{
			bool isTrue=false;
			LicxDetails ldet=ConfigDB.ValidateLicense(url);
			if(Utils.LeeAddSign(ldet.Modules).IndexOf(",2,")>=0)
			{
				isTrue=true;
			}
			return isTrue;
		}

		/// <summary>
		/// 验证系统是否存在电子优惠券功能
		/// </summary>
		/// <param name="url">当前系统的域名</param>
		/// <returns>是否存在</returns>
		public bool Coupon(string url)
		{
			bool isTrue=false;
			LicxDetails ldet=ConfigDB.ValidateLicense(url);
			if(Utils.LeeAddSign(ldet.Modules).IndexOf(",3,")>=0)
			{
				isTrue=true;
			}
			return isTrue;
		}

		/// <summary>
		/// 验证系统是否存在代销模块
		/// </summary>
		/// <param name="url">当前系统域名</param>
		public bool Agent(string url)
		{
			bool isTrue=false;
			LicxDetails ldet=ConfigDB.ValidateLicense(url);
			if(Utils.LeeAddSign(ldet.Modules).IndexOf(",4,")>=0)
			{
				isTrue=true;
			}
			return isTrue;
		}
		/// <summary>
		/// 验证系统是否存在商品拍卖功能
		/// </summary>
		/// <param name="url">当前系统的域名</param>
		/// <returns>是否存在</returns>
		public bool Paimai(string url)
		{
			bool isTrue=false;
			LicxDetails ldet=ConfigDB.ValidateLicense(url);

			// Auction is tested with code 6, while group buying below uses code 5.
			if(Utils.LeeAddSign(ldet.Modules).IndexOf(",6,")>=0)
			{
				isTrue=true;
			}
			return isTrue;
		}
		/// <summary>
		/// 验证系统是否存在商品团购功能
		/// </summary>
		/// <param name="url">当前系统的域名</param>
		/// <returns>是否存在</returns>
		public bool Tuangou(string url)
		{
			bool isTrue=false;
			LicxDetails ldet=ConfigDB.ValidateLicense(url);
			if(Utils.LeeAddSign(ldet.Modules).IndexOf(",5,")>=0)
			{
				isTrue=true;
			}
			return isTrue;
		}
		#endregion
		#region 新闻

		/// <summary>
		/// 得到新闻列表
		/// </summary>
		/// <param name="categoryID">栏目id</param>
		/// <param name="topNumber">取几条数据</param>
		/// <param name="tlen">新闻标题的长度(如果是0则表示全部显示</param>
		/// <param name="image">是否显示图片,</param>
		/// <param name="isshowtime">是否显示时间</param>
		public string GetNews(int categoryID,int topNumber,int tlen,string image,string order,string sort,int isshowtime)
		{
			string newsHtml = "";
			string newsOrder="";
			// A custom order is used only if order has only word characters, dots and brackets and
			// sort is asc or desc in any case. Otherwise the order falls back to AddTime DESC.
			// Either way, IsTop DESC comes first so pinned news leads the list.
			if (!string.IsNullOrEmpty(order) && !string.IsNullOrEmpty(sort) && Regex.IsMatch(order,@"^[\w\.\[\]]+$") && Regex.IsMatch(sort,@"^(?i:asc|desc)$"))
			{
				// For example, order "AddTime" and sort "asc" give "Order By IsTop DESC,AddTime
				// asc".
				newsOrder="Order By IsTop DESC,"+order +" " + sort+"";
			}
			else
			{
				newsOrder="Order By IsTop DESC,AddTime DESC";
			}
			string showTime="";
			NewsDB ndb=new NewsDB();
			DataTable dt=ndb.SearchNews("",categoryID,topNumber,1,newsOrder).Tables[0];
			for(int i=0;i<dt.Rows.Count;i++)
			{
				if(isshowtime==1)
				{
					// Column 7 is parsed as a date and printed in the current culture's short date
					// pattern.
					showTime=" [ "+DateTime.Parse(dt.Rows[i][7].ToString()).ToString("d")+" ]";
				}
				string cTitle=dt.Rows[i][1].ToString();
				string titleTip=null;
				// Tag stripping, truncation and red highlighting happen only when tlen is not 0.
				// With tlen 0, the raw title is used and titleTip stays null, which gives an empty
				// title attribute.
				if(tlen!=0)
				{
					cTitle=Regex.Replace(cTitle,"<[^>]*?>","");
					titleTip=cTitle;
					if(cTitle.Length>tlen)
					{							
						// Keeps the first tlen characters and appends "...": with tlen 5, "Hello
						// World" becomes "Hello...".
						cTitle=cTitle.Remove(tlen,cTitle.Length-tlen)+"...";
					}
					// A value of 1 in column 20 marks the item for red bold display.
					int stop=int.Parse(dt.Rows[i][20].ToString());
					if(stop==1)
					{
						cTitle="<font color=red><b>"+cTitle+"</b></font>";
					}
				}				
				// The link is articles/News-{row ID}.{config.html}; column 0 supplies the ID.
				newsHtml+="<li><a href='articles/News-" + dt.Rows[i][0] + "."+config.html+"' title='" + titleTip + "' target='_blank'>" + cTitle + showTime+ "</a></li>";  
			}
			return newsHtml;
		}
		#endregion
		/// <summary>
		///查前台左侧导航条里该分类下的商品数目
		/// </summary>
		/// <param name="categoryID"></param>
		public static string ProductNum(string categoryID)
		{
			ProductDB pdb=new ProductDB();
			return pdb.GetCategoryProductNum(int.Parse(categoryID)).ToString();
		}

		/// <summary>
		/// 获取广告
		/// </summary>
		/// <param name="adID">广告位</param>
		public string GetAD(int adID)
		{
			ADDB adb=new ADDB();
			ADDetails adDetails= adb.GetADDetails(adID);
			// Returns the ad's content only while the ad is open, otherwise an empty string.
			if(adDetails.IsOpen)
			{
				return adDetails.Content;
			}
			return "";
		}
		#region 帮助中心标题级列表
		/// <summary>
		/// 帮助中心标题级列表
		/// </summary>
		/// <param name="catID">分类编号</param>
		/// <param name="topNum">取出数量</param>
		/// <param name="isShowTitle">是否显示title属性</param>
		public string GetHelp(int catID,int topNum,bool isShowTitle,string target)
		{
			string retString = "";
			ArticleDB adb = new ArticleDB();
			System.Data.SqlClient.SqlDataReader sdr = adb.GetArticles("",catID,4,"desc",topNum);
			while(sdr.Read())
			{
				retString += "<li>";
				// The link is "/" + ShopFolder + "help-{category}-{article}.{config.html}" with no
				// separator after ShopFolder, so ShopFolder "shop/" gives "/shop/help-3-12.html".
				retString += "<a href='/"+ShopFolder+"help-" + sdr["ArticleCategoryID"] + "-" + sdr["ArticleID"] +"."+config.html+ "' " + (isShowTitle?"title='" + sdr["Title"] + "'":"")+" target='"+target+"'>";
				retString += sdr["Title"];
				retString += "</a>";
				retString += "</li>";
			}
			// The reader is closed only after the loop has read every row.
			sdr.Close();
			return retString;
		}
		#endregion
		#region 截取字符串
		/// <summary>
		/// 截取字符串
		/// </summary>
		/// <param name="text">原字符串</param>
		/// <param name="len">截取长度</param>
		/// <param name="stext">附加字符串</param>
		public string SplitText(string text , int len , string stext){
			return MeltaRo.Common.Utils.SplitText(text,len,stext);
		}
		#endregion
		#region PP路径
		/// <summary>
		/// 按MAX_VALUE的位数截取编号前几位
		/// </summary>
		/// <param name="cid"></param>
		public string PPFolder(string cid)
		{
			// The prefix length is the digit count of MAX_VALUE: with a 4-digit MAX_VALUE,
			// "12345678" gives "1234", and an ID of 4 characters or fewer is returned as is.
			return cid.Length<=Utils.MAX_VALUE.ToString().Length ? cid : cid.Substring(0,Utils.MAX_VALUE.ToString().Length);
		}
		#endregion
		#region 取出分类的根级ID
		/// <summary>
		/// 取出分类的根级ID
		/// </summary>
		/// <param name="catID">当前分类的ID</param>
		public string GetRootCatID(string catID)
		{
			string result="";
			// Unlike PPFolder, a null ID or one shorter than the prefix length yields an empty
			// string.
			if(catID!=null && catID.Length>=Utils.MAX_VALUE.ToString().Length)
			{
				result = catID.Substring(0,Utils.MAX_VALUE.ToString().Length);
			}
			return result;
		}
		#endregion
		#region 取出会员级别名称
		/// <summary>
		/// 取出会员级别名称
		/// </summary>
		/// <param name="groupID"></param>
		public string GetLevel(int groupID)
		{
			// Group 0 has no group record; it is shown with the NormalMember resource text.
			if(groupID==0)
			{
				return GetResourceString("NormalMember");
			}
			else 
			{
				MemberGroupDB mgDB=new MemberGroupDB();
				MeltaRo.Utility.MemberGroupDetails mgDetails=mgDB.GetMemberGroupDetails(groupID);
				return mgDetails.GroupName;
			}			
		}
		#endregion
	}
}

namespace MeltaRo.Utility
{
	/// <summary>
	/// Reads the available store templates from disk and saves a supplier's chosen template in the
	/// supplier table.
	/// </summary>
	public class StoreTemplateDB
	{
		/// <summary>
		/// 取得店铺模板
		/// </summary>
		public static DataTable GetStoreTemplates()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("Name",typeof(string)));
			dt.Columns.Add(new DataColumn("Folder",typeof(string)));
			dt.Columns.Add(new DataColumn("Copyright",typeof(string)));
			dt.Columns.Add(new DataColumn("Author",typeof(string)));
			dt.Columns.Add(new DataColumn("CreateDate",typeof(string)));
			dt.Columns.Add(new DataColumn("Version",typeof(string)));
			dt.Columns.Add(new DataColumn("Logo",typeof(string)));

			// Scans each subfolder of the site-root /store/css/ folder; folders without a
			// config.xml are skipped.
			System.IO.DirectoryInfo Folder=new System.IO.DirectoryInfo(System.Web.HttpContext.Current.Server.MapPath("/store/css/"));

			System.IO.DirectoryInfo[] subFolders=Folder.GetDirectories();

			
			for(int i=0;i<subFolders.Length;i++)
			{ 
				string CssTempName=subFolders[i].Name;
				if(System.IO.File.Exists(System.Web.HttpContext.Current.Server.MapPath("/store/css/" + CssTempName + "/config.xml")))
				{
					XmlDocument doc=new XmlDocument();
					doc.Load(System.Web.HttpContext.Current.Server.MapPath("/store/css/" + CssTempName + "/config.xml"));
					XmlNode node=doc.SelectSingleNode("config/template");
					DataRow dr=dt.NewRow();
					dr["Name"]=node.Attributes["name"].Value;
					dr["Folder"]=CssTempName;
					dr["Copyright"]=node.Attributes["copyright"].Value;
					dr["Author"]=node.Attributes["author"].Value;
					
					dr["CreateDate"]=node.Attributes["createdate"].Value;
					dr["Version"]=node.Attributes["version"].Value;
					// The logo cell holds ready-made img HTML pointing to Template.jpg in the
					// template's folder under Utils.webSite.
					dr["Logo"]="<img src=\""+Utils.webSite+"store/css/"+CssTempName+"/Template.jpg\"/>";
					dt.Rows.Add(dr);
				}
			}
			return dt;
		}

		/// <summary>
		/// 保存模板选择
		/// </summary>
		/// <param name="supplierID"></param>
		/// <param name="tname"></param>
		public static int SaveTemplate(int supplierID,string tname)
		{
			// The template name goes in as VarChar 20, and the supplier ID as Int.
			System.Data.SqlClient.SqlParameter[] parms={
														   MeltaRoDB.AddInParam("@sid",System.Data.SqlDbType.Int,4,supplierID),
														   MeltaRoDB.AddInParam("@tname",System.Data.SqlDbType.VarChar,20,tname)};
			string sqlStr="update supplier set template=@tname where supplierid=@sid";
			// Returns the number of rows updated, which is 0 when no supplier has that ID.
			return MeltaRoDB.ExecuteNonQuery(System.Data.CommandType.Text,sqlStr,parms);
		}
	}
}
