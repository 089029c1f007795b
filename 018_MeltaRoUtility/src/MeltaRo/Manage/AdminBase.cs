/*
 * Base page for the admin screens. Before page initialization it loads the stored system
 * configuration and the uKey fields. It then offers helpers that derived pages call for resource
 * text, license-module checks, login and permission checks, client-side messages and redirects,
 * e-mail, and an SMS balance query. Login state flows through CurrentAdmin, which caches the admin
 * record in Session; HavePower reads that record's Powers, so CheckLogin has to run first on a
 * page that checks permissions. Helpers that call Response.End stop the rest of the request, while
 * the startup-script helpers only queue script for the rendered page.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Public fields are set when the page instance is constructed, except config, strChallenge,
	/// uKeyEnabled and strUKeyCode, which initconfig fills during OnPreInit.
	/// </summary>
	public class AdminBase : System.Web.UI.Page
	{
		public string ShopFolder = Utils.ShopFolder;
		/// <summary>
		/// Plain concatenation of the site root, the admin folder and the page name, so any slash
		/// between the parts must already be part of Utils.webSite or Utils.AdminFolder.
		/// </summary>
		public string AdminDefault = Utils.webSite + Utils.AdminFolder + "/default.aspx";

		public string webSite = Utils.webSite;

		/// <summary>
		/// Starts as an empty ConfigDetails and is replaced by the stored configuration in
		/// OnPreInit; code that reads it before that point sees the empty object.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();
		/// <summary>
		/// Shows the message popup and schedules the redirect after the default of 2 seconds.
		/// </summary>
		public void SetMetaRefresh(string info, string url)
		{
			SetMetaRefresh(2, info, url);
		}

		/// <summary>
		/// Each call registers under a fresh Guid key, so repeated calls are all emitted instead of
		/// being dropped as duplicates of one type and key. In the browser the script fills
		/// #msgbox_info with info plus a redirect notice, opens the popup, and writes a meta
		/// refresh that loads url after sec seconds. The popup needs the msgbox elements and the
		/// popup plugin on the page.
		/// </summary>
		public void SetMetaRefresh(int sec, string info, string url)
		{
			Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">$(\"#msgbox\").popup({width:'375px',height:'145px',popupHead:'msgbox_top',btnClose:'msgbox_close'});$(\"#msgbox_info\").html('" + info + "<br/>正在跳转...');document.write(\"<meta http-equiv='refresh' content='" + sec.ToString() + "; url=" + url + "' />\");</script>");
		}


		/// <summary>
		/// strChallenge is taken from Utils.GetUKeyChallengeString on every page request, while
		/// uKeyEnabled and strUKeyCode are copied from the freshly loaded configuration.
		/// </summary>
		private void initconfig()
		{
			MeltaRo.Utility.ConfigDB configDB = new ConfigDB();
			this.config = configDB.GetSystemConfig();
			strChallenge = Utils.GetUKeyChallengeString();

			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;
		}
		public string strChallenge;
		public bool uKeyEnabled;
		public string strUKeyCode;
		/// <summary>
		/// initconfig runs before base.OnPreInit, so config and the uKey fields are already set for
		/// every later page event and for derived overrides that call the base first.
		/// </summary>
		protected override void OnPreInit(EventArgs e)
		{
			initconfig();
			base.OnPreInit(e);
		}

		/// <summary>
		/// 获取供应商资源(Resources.xml)
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetSupplierResource(string name)
		{
			// A new Resource for the Supplier set is built on every call. The key is lowered
			// first, so "ProductName" and "productname" hit the same entry.
			Common.Resource res = new Common.Resource("Supplier", "SupplierResources.xml");
			string restr = res[name.ToLower()];
			// An empty lookup result counts as a missing key; the marker returned is the original
			// name plus "未定义", which GetResourceString compares against.
			if (restr.Equals(""))
			{
				return name + "未定义";
			}
			else
			{
				return restr;
			}
		}

		/// <summary>
		/// 获取前台资源(WebUIResources.xml)
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetWebUIResource(string name)
		{
			// Same lookup as GetSupplierResource, but against the WebUI set, which
			// GetResourceString tries first.
			Common.Resource res = new Common.Resource("WebUI", "WebUIResources.xml");
			string restr = res[name.ToLower()];
			if (restr.Equals(""))
			{
				return name + "未定义";
			}
			else
			{
				return restr;
			}
		}

		/// <summary>
		/// 获取后台资源(ManageResources.xml)
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetManageResource(string name)
		{
			// Manage is the last set GetResourceString tries, so its miss marker is what that
			// method returns when no set has the key.
			Common.Resource res = new Common.Resource("Manage", "ManageResources.xml");
			string restr = res[name.ToLower()];
			if (restr.Equals(""))
			{
				return name + "未定义";
			}
			else
			{
				return restr;
			}
		}

		/// <summary>
		/// Each lookup returns the name with the "未定义" suffix for a missing key, so that value
		/// leads to the Supplier and Manage fallbacks.
		/// </summary>
		public string GetResourceString(string name)
		{
			// Example: a key found only in ManageResources misses WebUI and Supplier, and the
			// Manage text is returned.
			string resource = string.Empty;
			resource = GetWebUIResource(name);
			if (resource.Equals(name + "未定义"))
			{ resource = GetSupplierResource(name); }
			if (resource.Equals(name + "未定义"))
			{ resource = GetManageResource(name); }
			return resource;
		}

		public string GetLicxTips()
		{
			return "此功能未授权，请联系提供商开通。";
		}
		/// <summary>
		/// 礼品申请授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveGiftApply(string url)
		{
			bool rval = false;
			// Every Have* method validates the license for url again on each call, with nothing
			// cached, so a page checking several modules repeats the validation each time.
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			// The token has commas on both sides, so only a whole comma-delimited module name
			// matches: ",CouponSimplex," is not found inside ",OrderCouponSimplex,". A name at the
			// very start or end of the list therefore matches only if the string from
			// Utils.LeeAddSign has a comma there too.
			if (Modules.IndexOf(",GiftApplySimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 对比显示
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveCompare(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",CompareSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 生成对比的HTML
		/// </summary>
		/// <param name="val"></param>
		/// <param name="url"></param>
		/// <returns></returns>
		public string Compare(string val, string pname, string url)
		{
			string result = "";
			// Without the CompareSimplex module the result stays an empty string, so callers can
			// place it in markup without checking the license themselves.
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",CompareSimplex,") >= 0)
			{
				// Builds a checkbox with class cbCompare whose value is val. pname has double
				// quotes turned into &quot; so the text stays inside its attribute. The title and
				// the label after the box come from the ProductCompareCheck and Compare resources.
				result = "<input type=\"checkbox\" name=\"auction_id\" class=\"cbCompare\" value=\"" + val + "\" title=\"" + GetResourceString("ProductCompareCheck") + "\" pname=\"" + pname.Replace("\"", "&quot;") + "\" />" + GetResourceString("Compare") + "";
			}
			return result;
		}

		/// <summary>
		/// 产品限购授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveLimit(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",LimitSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 订单发红包，可用红包支付授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveOrderCoupon(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",OrderCouponSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 配件授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveFit(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",FitSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 产品捆绑授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveBinding(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",BindingSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 畅销榜授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveTopSale(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",TopSaleSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 产品评价授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HavePdtReview(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",PdtReviewSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 营销渠道授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveChannel(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",ChannelSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 产品促销活动授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveActivity(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",BrandSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 品牌授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveBrand(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",BrandSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 订单追加授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveOrderAdd(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",OrderAddSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 标签授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveTag(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",TagSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 第三方登录授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveOpenLogin(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",OpenLoginSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 手机短信接口授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveMobileMs(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",MobileMsSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 极速店铺授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveCut(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",CutSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 定期定额授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveSend(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",SendSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 优惠券授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveCoupon(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",CouponSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 代理商授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveAgent(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",AgentSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 团购授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveTG(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",TGSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 供应商授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveSupplier(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",SupplierSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 积分卡授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveScoreCard(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",ScoreCardSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 会员卡授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HaveMemberCard(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",MemberCardSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		/// <summary>
		/// 母公司产品授权
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool HavePMProduct(string url)
		{
			bool rval = false;
			LicxDetails lic = ConfigDB.ValidateLicense(url);
			string Modules = Utils.LeeAddSign(lic.Modules);
			if (Modules.IndexOf(",PMProductSimplex,") >= 0)
			{
				rval = true;
			}
			return rval;
		}

		#region 管理员权限控制

		/// <summary>
		/// Session is checked first. On a miss, the authenticated user name is parsed as an integer
		/// admin ID, loaded through AdminDB and stored in Session under "CurrentAdmin", so later
		/// requests in the same session skip the database. A name that is not numeric makes
		/// int.Parse throw, and an empty name returns null.
		/// </summary>
		public AdminDetails CurrentAdmin
		{
			get
			{
				if (HttpContext.Current.Session["CurrentAdmin"] != null)
				{
					return (AdminDetails)HttpContext.Current.Session["CurrentAdmin"];
				}
				else
				{
					if (HttpContext.Current.User.Identity.Name != String.Empty)
					{
						AdminDetails adminDetails = AdminDB.GetAdminDetails(int.Parse(HttpContext.Current.User.Identity.Name));
						HttpContext.Current.Session["CurrentAdmin"] = adminDetails;
						return adminDetails;
					}
					else
					{
						return null;
					}
				}
			}
		}

		/// <summary>
		/// Maps a permission key to the matching flag on the current admin's Powers, and any
		/// unknown key falls through to false. The comparison is case-sensitive, so "systemconfig"
		/// does not match "SystemConfig". CurrentAdmin must not be null here, so CheckLogin has to
		/// run first.
		/// </summary>
		public bool HavePower(string key)
		{
			Powers powers = CurrentAdmin.Powers;
			bool hasPower = false;
			switch (key)
			{
				case "Default":
					hasPower = powers.Default;
					break;
				case "SystemConfig":
					hasPower = powers.SystemConfig;
					break;
				case "NavManage":
					hasPower = powers.NavManage;
					break;
				// The key and the property name differ here: "SystemBackup" reads DataBackUp.
				case "SystemBackup":
					hasPower = powers.DataBackUp;
					break;
				
				case "Template":
					hasPower = powers.Template;
					break;
				case "Cache":
					hasPower = powers.Cache;
					break;
				case "EventLog":
					hasPower = powers.EventLog;
					break;
				case "ProductCategory":
					hasPower = powers.ProductCategory;
					break;
				case "Brand":
					hasPower = powers.Brand;
					break;
				case "PdtType":
					hasPower = powers.PdtType;
					break;
				case "ProductManage":
					hasPower = powers.ProductManage;
					break;
				case "ProductAdd":
					hasPower = powers.ProductAdd;
					break;
				case "ProductNoRule":
					hasPower = powers.ProductNoRule;
					break;
				case "Spec":
					hasPower = powers.Spec;
					break;
				case "PmtIcon":
					hasPower = powers.PmtIcon;
					break;
				case "TopSale":
					hasPower = powers.TopSale;
					break;
				case "ExportProduct":
					hasPower = powers.ExportProduct;
					break;
				case "ProductPriceModify":
					hasPower = powers.ProductPriceModify;
					break;
				case "ProductAudit":
					hasPower = powers.ProductAudit;
					break;
				case "ProductSale":
					hasPower = powers.ProductSale;
					break;
				case "ProductSort":
					hasPower = powers.ProductSort;
					break;
				case "ProductModify":
					hasPower = powers.ProductModify;
					break;
				case "ProductDelete":
					hasPower = powers.ProductDelete;
					break;
				case "ProductStatus":
					hasPower = powers.ProductStatus;
					break;
				case "ProductBatchModify":
					hasPower = powers.ProductBatchModify;
					break;
				
				case "OrderView":
					hasPower = powers.OrderView;
					break;
				case "OrderConfirm":
					hasPower = powers.OrderConfirm;
					break;
				case "OrderCollection":
					hasPower = powers.OrderCollection;
					break;
				case "OrderDelivery":
					hasPower = powers.OrderDelivery;
					break;
				case "OrderComplete":
					hasPower = powers.OrderComplete;
					break;
				case "OrderCancel":
					hasPower = powers.OrderCancel;
					break;
				case "OrderPriceModify":
					hasPower = powers.OrderPriceModify;
					break;
				case "OrderDelete":
					hasPower = powers.OrderDelete;
					break;				
				case "OrderNumberRule":
					hasPower = powers.OrderNumberRule;
					break;
				case "OrderReview":
					hasPower = powers.OrderReview;
					break;
				case "OrderAdd":
					hasPower = powers.OrderAdd;
					break;
				case "TaxRate":
					hasPower = powers.TaxRate;
					break;
				case "GiftApply":
					hasPower = powers.GiftApply;
					break;
				case "ExportOrder":
					hasPower = powers.ExportOrder;
					break;
				case "Invoice":
					hasPower = powers.Invoice;
					break;
				case "FinanceManage":
					hasPower = powers.FinanceManage;
					break;
				case "OrderModify":
					hasPower = powers.OrderModify;
					break;
				case "BuyRecored":
					hasPower = powers.BuyRecord;
					break;

				case "StorageAdd":
					hasPower = powers.StorageAdd;
					break;
				case "Storage":
					hasPower = powers.Storage;
					break;
				case "StorageCheckAdd":
					hasPower = powers.StorageCheckAdd;
					break;
				case "StorageCheck":
					hasPower = powers.StorageCheck;
					break;

				//H.供应商/管理员/会员/预存款/站内信
				case "Role":
					hasPower = powers.Role;
					break;
				case "Supplier":
					hasPower = powers.Supplier;
					break;
				case "Manager":
					hasPower = powers.Manager;
					break;
				case "MemberManage":
					hasPower = powers.MemberManage;
					break;
				case "MemberGroup":
					hasPower = powers.MemberGroup;
					break;
				case "AdvancePayment":
					hasPower = powers.AdvancePayment;
					break;
				case "Message":
					hasPower = powers.Message;
					break;
				
				//客户服务
				case "OutStockReg":
					hasPower = powers.OutStockReg;
					break;
				case "PdtAsk":
					hasPower = powers.PdtAsk;
					break;
				case "PdtReview":
					hasPower = powers.PdtReview;
					break;
				case "Service":
					hasPower = powers.Service;
					break;
				case "Complaint":
					hasPower = powers.Complaint;
					break;
				case "GuestReview":
					hasPower = powers.GuestReview;
					break;
				case "MemberScore":
					hasPower = powers.MemberScore;
					break;

				case "ExportMember":
					hasPower = powers.ExportMember;
					break;
				case "ExportTelAsk":
					hasPower = powers.ExportTelAsk;
					break;
				case "TelAsk":
					hasPower = powers.TelAsk;
					break;
				case "MemberCard":
					hasPower = powers.MemberCard;
					break;
				case "ScoreCard":
					hasPower = powers.ScoreCard;
					break;
				case "MemberAdd":
					hasPower = powers.MemberAdd;
					break;
				case "MemberModify":
					hasPower = powers.MemberModify;
					break;
				case "MemberDelete":
					hasPower = powers.MemberDelete;
					break;
				case "ExportScoreCard":
					hasPower = powers.ExportScoreCard;
					break;
				case "ScoreCardAdd":
					hasPower = powers.ScoreCardAdd;
					break;
				case "ScoreCardModify":
					hasPower = powers.ScoreCardModify;
					break;
				case "ScoreCardDelete":
					hasPower = powers.ScoreCardDelete;
					break;
				case "ExportMemberCard":
					hasPower = powers.ExportMemberCard;
					break;
				case "MemberCardAdd":
					hasPower = powers.MemberCardAdd;
					break;
				case "MemberCardModify":
					hasPower = powers.MemberCardModify;
					break;
				case "MemberCardDelete":
					hasPower = powers.MemberCardDelete;
					break;

				//I.渠道管理
				case "Currency":
					hasPower = powers.Currency;
					break;
				case "Shipping":
					hasPower = powers.Shipping;
					break;
				case "ShippingArea":
					hasPower = powers.ShippingArea;
					break;
				case "ShippingPrice":
					hasPower = powers.ShippingPrice;
					break;
				case "ShippingFree":
					hasPower = powers.ShippingFree;
					break;
				case "Payment":
					hasPower = powers.Payment;
					break;

				//J. 内容管理
				case "Bulletin":
					hasPower = powers.Bulletin;
					break;
				case "HelpCategory":
					hasPower = powers.HelpCategory;
					break;
				case "Help":
					hasPower = powers.Help;
					break;
				case "ArticleCategory":
					hasPower = powers.ArticleCategory;
					break;
				case "Article":
					hasPower = powers.Article;
					break;
				case "ArticleAudit":
					hasPower = powers.ArticleAudit;
					break;
				case "ArticleKeyword":
					hasPower = powers.ArticleKeyword;
					break;
				case "Catalogue":
					hasPower = powers.Catalogue;
					break;
				case "Activity":
					hasPower = powers.Activity;
					break;
				case "Subscription":
					hasPower = powers.Subscription;
					break;
				case "Video":
					hasPower = powers.Video;
					break;

				//K.促销
				case "BuyRecord":
					hasPower = powers.BuyRecord;
					break;
				case "Promotion":
					hasPower = powers.Promotion;
					break;
				case "Coupons":
					hasPower = powers.Coupons;
					break;
				case "Binding":
					hasPower = powers.Binding;
					break;
				case "Link":
					hasPower = powers.Link;
					break;
				case "AD":
					hasPower = powers.AD;
					break;
				case "Gift":
					hasPower = powers.Gift;
					break;
				case "Agent":
					hasPower = powers.Agent;
					break;
				case "Email":
					hasPower = powers.Email;
					break;
				case "PMProduct":
					hasPower = powers.PMProduct;
					break;
				case "Publication":
					hasPower = powers.Publication;
					break;

				case "CouponsAdd":
					hasPower = powers.CouponsAdd;
					break;
				case "CouponsModify":
					hasPower = powers.CouponsModify;
					break;
				case "CouponsDelete":
					hasPower = powers.CouponsDelete;
					break;
				case "CouponsIssue":
					hasPower = powers.CouponsIssue;
					break;
				case "CouponsExchange":
					hasPower = powers.CouponsExchange;
					break;

				//#3.统计
				case "Poll":
					hasPower = powers.Poll;
					break;
				case "VisitState":
					hasPower = powers.VisitState;
					break;
				case "SaleState":
					hasPower = powers.SaleState;
					break;
				case "Survey":
					hasPower = powers.Survey;
					break;
				case "ExportSaleState":
					hasPower = powers.ExportSaleState;
					break;
				default:
					hasPower = false;
					break;
			}
			return hasPower;
		}

		/// <summary>
		/// Typical use is CheckPower(HavePower("OrderView")). On false it writes an alert and a
		/// redirect to Main.aspx, then Response.End stops the request. Response.End works by
		/// aborting the thread, so a surrounding try block with a general catch can intercept it.
		/// </summary>
		public void CheckPower(bool power)
		{
			if (!power)
			{
				Response.Write(Utils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(Utils.Redirect(Utils.webSite + Utils.AdminFolder + "/Main.aspx"));
				Response.End();
			}
		}
		#endregion

		

		#region 发送邮件

		/// <summary>
		/// Sends an HTML mail through System.Web.Mail using the stored SMTP settings. The CDO
		/// fields switch on SMTP authentication with the configured mailbox and password.
		/// SmtpMail.SmtpServer is static, so each call sets it for the whole process. Exceptions
		/// from Send reach the caller.
		/// </summary>
		public void SendEMail(string to, string subject, string body)
		{
			System.Web.Mail.MailMessage mailMessage = new System.Web.Mail.MailMessage();
			// The sender is written as a quoted display name followed by the address in angle
			// brackets.
			mailMessage.From = "\"" + config.SmtpAccount + "\" <" + config.SmtpMailbox + ">";
			mailMessage.BodyFormat = System.Web.Mail.MailFormat.Html;
			mailMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
			mailMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", config.SmtpMailbox);
			mailMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", config.SmtpPassword);
			System.Web.Mail.SmtpMail.SmtpServer = config.SmtpServer;
			mailMessage.To = to;
			// The site name and a hyphen come before the subject: SiteName "Shop" and subject
			// "Order" give "Shop-Order".
			mailMessage.Subject = config.SiteName+"-"+subject;
			mailMessage.Body = body;
			mailMessage.BodyEncoding = System.Text.Encoding.GetEncoding("utf-8");
			System.Web.Mail.SmtpMail.Send(mailMessage);
		}
		#endregion

		

		/// <summary>
		/// Returns as many leading characters of cid as the string form of Utils.MAX_VALUE has. A
		/// cid shorter than that makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		public string PPFolder(string cid)
		{
			int startIndex = 0;
			decimal MAX_VALUE = Utils.MAX_VALUE;
			return cid.Substring(startIndex, MAX_VALUE.ToString().Length);
		}

		/// <summary>
		/// 获取平台剩余短信条数
		/// </summary>
		/// <returns></returns>
		public int GetSMSNum()
		{
			int smsCount = 0;
			// PhoneMessage is split on '|'. Entries 0, 1 and 2 fill ECODE, USERNAME and PASSWORD,
			// entry 5 is the service URL, and the other entries are not read here. Fewer than six
			// entries throw IndexOutOfRangeException.
			string[] smsipconfigs = config.PhoneMessage.Split('|');

			string paramStr;
			paramStr = "ECODE=" + smsipconfigs[0] + "&USERNAME=" + smsipconfigs[1] + "&PASSWORD=" + smsipconfigs[2];

			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			// The form body is ASCII, one byte per character, so ContentLength is simply the byte
			// count.
			byte[] bs = encoding.GetBytes(paramStr);
			System.Uri url = new System.Uri(smsipconfigs[5]);
			System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

			req.Method = "POST";
			req.KeepAlive = false;
			// If the service takes longer than this, GetRequestStream or GetResponse throws
			// WebException, and that propagates out of GetSMSNum.
			req.Timeout = 1000;//1秒
			req.ContentType = "application/x-www-form-urlencoded";
			req.ContentLength = bs.Length;

			System.IO.Stream reqStream = req.GetRequestStream();
			reqStream.Write(bs, 0, bs.Length);
			reqStream.Close();

			System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)req.GetResponse();
			
			System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.Default);
			// The response body must be a bare integer; any other text makes int.Parse throw.
			smsCount = int.Parse(sr.ReadToEnd());
			sr.Close();
			return smsCount;
		}

		public void ShowMsg(string msg)
		{
			// The alert is queued as startup script, so the page keeps rendering and the alert
			// appears once the page loads. Double quotes in msg are backslash-escaped so they stay
			// inside the JavaScript string.
			Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), "<script type=\"text/javascript\">alert(\"" + msg.Replace("\"", "\\\"") + "\");</script>");
		}

		public void ShowMsg(string msg, string url)
		{
			// Unlike the one-argument overload, this writes straight to the response and then ends
			// it, so nothing after the call runs. url must not be null because its Length is read.
			Response.Write("<script type=\"text/javascript\">alert(\"" + msg.Replace("\"", "\\\"") + "\");</script>");
			// An empty url reloads the current page; any other value sends the browser to url.
			if (url.Length == 0)
			{
				Response.Write("<script language=javascript>window.location=window.location.href;</script>");
			}
			else
			{
				Response.Write("<script language=javascript>this.location = \"" + url + "\";</script>");
			}
			Response.End();
		}

		/// <summary>
		/// An anonymous user is sent to AdminLogin.aspx with the current raw URL, URL-encoded, as
		/// ReturnUrl. ShowMsg ends the response, so code after CheckLogin runs only for a logged-in
		/// admin.
		/// </summary>
		public void CheckLogin()
		{
			if (CurrentAdmin == null)
			{
				ShowMsg("请先登录", webSite + "AdminLogin.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl));
			}
		}

		/// <summary>
		/// 验证管理员是否已登录（同 CheckLogin）
		/// </summary>
		public void CheckManager()
		{
			CheckLogin();
		}
	}
}
