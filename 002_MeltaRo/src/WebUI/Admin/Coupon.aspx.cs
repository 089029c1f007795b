/*
 * Admin page for coupons, where the Action query parameter picks the "Add" form or the "Manage"
 * list. Page_Load has two gates: WebUtils.Coupon must accept the request URL, and the member's
 * power text must contain "Coupon". Failing either gate writes a message and a redirect and ends
 * the response. In manage mode, BindCoupons filters on the Account and MemberName query
 * parameters, which btnSerach_Click places there by redirecting. It then binds the DataSet and
 * writes a pager summary, and paging, jump and delete all rebind. btnSave_Click stores the
 * uploaded pictures, checks the fields required by the grant type and coupon type, builds the
 * account, and calls one of two AddCoupon overloads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo;
using MeltaRo.WebUI;
using MeltaRo.Utility;
using System.Data;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Coupon 的摘要说明。
	/// </summary>
	public class Coupon : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgCoupon;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtAccount;
		protected System.Web.UI.WebControls.TextBox txtCount;
		protected System.Web.UI.WebControls.TextBox txtMemberNames;
		protected System.Web.UI.WebControls.TextBox txtExchangeExpireDate;
		protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.TextBox txtRemake;
		protected System.Web.UI.WebControls.TextBox txtPrice;
		protected System.Web.UI.WebControls.TextBox txtExpireDate;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtPercentPrice;
		protected System.Web.UI.WebControls.TextBox txtLowestPrice;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.WebControls.ListBox lbxCategories;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.DropDownList ddlMainCategories;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.HtmlControls.HtmlInputFile File2;
		protected System.Web.UI.WebControls.TextBox txtIntegral;
		protected System.Web.UI.WebControls.CheckBox CheckBox1;
		protected System.Web.UI.WebControls.TextBox txtkey;
		protected System.Web.UI.WebControls.Button btnSerach;
		protected System.Web.UI.WebControls.DropDownList ddlKeyType;
		protected System.Web.UI.WebControls.RadioButton rad1;
		protected System.Web.UI.WebControls.RadioButton rad2;
		protected System.Web.UI.WebControls.DropDownList ddlCoupon;

		protected System.Web.UI.WebControls.DropDownList ddlGrantType;
		protected System.Web.UI.WebControls.TextBox txtGift;
		protected System.Web.UI.WebControls.TextBox txtMoney;
		protected System.Web.UI.WebControls.TextBox txtContent;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.AdminDB adminDb = new MeltaRo.Utility.AdminDB();
			if (!WebUtils.Coupon(Request.Url.ToString()))
			{
				string callUrl = "right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(callUrl));
				// Response.End stops processing, so neither the power check nor any binding runs
				// after this refusal.
				Response.End();
			}
			else
			{
				if(adminDb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Coupon") < 0)
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
					Response.End();
				}
				if(!this.IsPostBack)
				{
					// The client-side handlers and the default coupon type "1" are set only on the
					// first request, because attributes and the selection persist across
					// postbacks.
					this.rad1.Attributes.Add("onClick","SetThumbnail()");
					this.rad2.Attributes.Add("onClick","SetThumbnail()");
					this.ddlCoupon.Attributes.Add("onChange","SetThumbnailC()");
					this.ddlGrantType.Attributes.Add("onChange","SetThumbnailLee()");
					this.ddlMainCategories.Attributes.Add("onChange","SetThumbnailM()");
					this.ddlCoupon.SelectedValue="1";

				// Only "Add" and "Manage" change anything. Any other Action value, or a missing
				// one, leaves the label empty and the grid unbound.
				if(Request.QueryString["Action"] != null)
				{
					switch(Request.QueryString["Action"])
					{
						case "Add":
							this.lblAction.Text = "优惠券添加";
							btnSave.Text="保存";
							break;
						case "Manage":
							this.lblAction.Text = "优惠券管理";
							this.BindCoupons();
							break;
						default:
							break;
					}
				}
			}			
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		private void BindCoupons()
		{
			// Starting from " where 1 = 1" lets each optional filter append its own " and " clause
			// without tracking whether it is the first.
			string where = " where 1 = 1";
			if(Request.QueryString["Account"] != null)
			{
				where += " and ";
				where = where + "Account LIKE '%" + Request.QueryString["Account"].Replace("'", "''") + "%'";
			}
			if(Request.QueryString["MemberName"] != null)
			{
				where += " and ";
				where = where + "MemberID in (select MemberID from Member where Name LIKE '%" + Request.QueryString["MemberName"].Replace("'", "''") + "%')";
			}
			CouponDB coupon =new CouponDB();
			DataSet SelCoupons = coupon.GetCouponss(where);
			this.dgCoupon.DataSource = SelCoupons;
			this.dgCoupon.DataBind();
			
			// The total is the row count of the whole first table, not of the current page. The
			// page number is shown 1-based.
			SetPagerInfo("dgCoupon",SelCoupons.Tables[0].Rows.Count,this.dgCoupon.CurrentPageIndex + 1,this.dgCoupon.PageSize);
			for(int i = 0;i < dgCoupon.Items.Count;i++)
			{
				dgCoupon.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCoupon.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}
		
		/// <summary>
		/// The grid's ID is stored in the hidden field so that btnJump_Click can find the same grid
		/// on postback. The page count is rounded up: 45 rows at 10 per page gives 4 with remainder
		/// 5, so 5 pages, and 0 rows gives 0 pages. pagesize must be non-zero.
		/// </summary>
		private void SetPagerInfo(string controlID, int total, int currentPage,int pagesize)
		{
			this.controlID.Value = controlID;

			int pageSize = total/pagesize;
			if(total%pagesize!=0)
				pageSize ++;

			this.lblPager.Text = "优惠券总数(s)：<font color=blue>"+total+"</font>个，一共 <font color=blue>"+pageSize+"</font> 页(s),当前页：<font color=red>" + currentPage + "</font>";
		}

		public string GetMemberName(string memberID)
		{
			MemberDB member = new MemberDB();
			// int.Parse throws if memberID is not numeric.
			return member.GetMemberNameByMemberID(int.Parse(memberID));
		}

		public string GetExpireInfo(string expireDate)
		{
			string expire = "";
			DateTime currentDate = DateTime.Now;
			// The date is cut to its day and extended to 23:59:59, so a coupon stays valid through
			// the whole of its expiry day. The method returns that day as yyyy-MM-dd, or a red
			// expired marker once the moment has passed.
			if( DateTime.Parse(DateTime.Parse(expireDate).ToString("yyyy-MM-dd") + " 23:59:59")>= currentDate)
				expire = DateTime.Parse(expireDate).ToString("yyyy-MM-dd");
			else
				expire = "<font color=red>已过期</font>";
			return expire;
		}

		private static bool IsImageExtension(string name)
		{
			// The extension is lowercased first, so ".JPG" matches. A name with no extension gives
			// an empty string and fails.
			string ext = System.IO.Path.GetExtension(name).ToLower();
			return ext == ".jpg" || ext == ".jpeg" || ext == ".gif" || ext == ".png" || ext == ".bmp";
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
			this.btnSerach.Click += new System.EventHandler(this.btnSerach_Click);
			this.dgCoupon.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgCoupon_PageIndexChanged);
			this.dgCoupon.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCoupon_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
            HttpPostedFile f1=File1.PostedFile;
			HttpPostedFile f2=File2.PostedFile;
			// Both uploads share this timestamp base and are told apart only by the "_s" and "_b"
			// suffixes.
			string fileName = "gift_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss"); 
			// The "nopic.gif" defaults are what gets stored when no file is uploaded for the small
			// or large picture.
			string pic = "nopic.gif";
			string thumbnailImg = "nopic.gif";
			if(f1.ContentLength >0)
			{
				// A picture must pass both the content check on its stream and the extension
				// check. Either failure stops the save before anything is written.
				if(WebUtils.IsImage(f1.InputStream)==false || !IsImageExtension(f1.FileName))
				{
				  WebUtils.ShowMsg2(this,"小图格式错误");
				  return;
				}
                thumbnailImg = fileName + "_s" + System.IO.Path.GetExtension(f1.FileName);
                // The small picture is saved before the large one is checked, so a rejected large
                // picture returns after the small file is already on disk.
                File1.PostedFile.SaveAs(Server.MapPath("../Upload/CouponPic/") + thumbnailImg);
			}
			if(f2.ContentLength >0)
			{
				if(WebUtils.IsImage(f2.InputStream)==false || !IsImageExtension(f2.FileName))
				{
					WebUtils.ShowMsg2(this,"大图格式错误");
					return;
				
				}
                pic = fileName + "_b" + System.IO.Path.GetExtension(f2.FileName);
                File2.PostedFile.SaveAs(Server.MapPath("../Upload/CouponPic/") + pic);
			}
			// Grant type "1" needs the exchange expiry date and the count. Every other grant type
			// needs the member name list instead.
			if(this.ddlGrantType.SelectedValue == "1")
			{
				if(this.txtName.Text.Trim() == ""
					|| this.txtExchangeExpireDate.Text.Trim() == ""
					|| this.txtExpireDate.Text.Trim() == ""
					|| this.txtLowestPrice.Text.Trim() == ""
					|| this.txtCount.Text.Trim() == "")
				{
					WebUtils.ShowMsg2(this,"必须填写带*号的项");
					return;
				}
			}
			else
			{
				if(this.txtName.Text.Trim() == ""
					|| this.txtExpireDate.Text.Trim() == ""
					|| this.txtLowestPrice.Text.Trim() == ""
					|| this.txtMemberNames.Text.Trim() == "")
				{
					WebUtils.ShowMsg2(this,"必须填写带*号的项");
					return;
				}
			}

			// Points default to 0 when the box is blank, and text that is not an integer stops the
			// save.
			int integral=0;
			if(this.txtIntegral.Text.Trim()!="")
			{
				try
				{
					integral=int.Parse(this.txtIntegral.Text.Trim());
				}
				catch
				{
					WebUtils.ShowMsg2(this,"积分填写不正确");
					return;
				}
			}
			// A coupon type of "1", "2" or "3" fills CouponType and percentPrice. For any other
			// value, CouponType stays 0 and account stays empty.
			int CouponType = 0; 
			string percentPrice= "";
			string account = "";

			//折扣类型
			if(ddlCoupon.SelectedValue=="1")
			{
				CouponType = int.Parse(ddlCoupon.SelectedValue);
				if(this.txtPercentPrice.Text.Trim()!="")
					percentPrice= this.txtPercentPrice.Text;
				else
				{
					WebUtils.ShowMsg2(this,"带*号必填");
					return;
				}
				// With rad1 checked, the account is a fixed prefix plus a yyyyMMddhhmmss
				// timestamp. Otherwise the typed account must be exactly 16 characters long.
				if(rad1.Checked)
					account = "DZ" + DateTime.Now.ToString("yyyyMMddhhmmss");
				else
				{
					if(this.txtAccount.Text==""||this.txtAccount.Text.Length!=16)
					{
						WebUtils.ShowMsg2(this,"优惠券帐号填写错误");
						return;
					}
					else
					{
						account = this.txtAccount.Text.Trim();
					}
				}
			}
			//代金类型
			if(ddlCoupon.SelectedValue=="2")
			{
				CouponType = int.Parse(ddlCoupon.SelectedValue);
				if(this.txtPrice.Text.Trim()!="")
					percentPrice= this.txtPrice.Text;
				else
				{
					WebUtils.ShowMsg2(this,"带*号必填");
					return;
				}
				if(rad1.Checked)
					account = "DJ" + DateTime.Now.ToString("yyyyMMddhhmmss");
				else
				{
					if(this.txtAccount.Text==""||this.txtAccount.Text.Length!=16)
					{
						WebUtils.ShowMsg2(this,"优惠券帐号填写错误");
						return;
					}
					else
					{
						account = this.txtAccount.Text.Trim();
					}
				}
			}
			//礼品
			if(ddlCoupon.SelectedValue=="3")
			{
				CouponType = int.Parse(ddlCoupon.SelectedValue);
				if(this.txtGift.Text.Trim()!="")
					percentPrice= this.txtGift.Text + ",兑换金额为：" + this.txtMoney.Text;
				else
				{
					WebUtils.ShowMsg2(this,"带*号必填");
					return;
				}

				if(rad1.Checked.Equals(true))
					account = "LP" + DateTime.Now.ToString("yyyyMMddhhmmss");
				else
				{
					if(this.txtAccount.Text==""||this.txtAccount.Text.Length!=16)
					{
						WebUtils.ShowMsg2(this,"优惠券帐号填写错误");
						return;
					}
					else
					{
						account = this.txtAccount.Text.Trim();
					}
				}
			}

			CouponDB couponDB = new CouponDB();
			// The duplicate check looks at the trimmed txtAccount text.
			if(couponDB.IsExist(this.txtAccount.Text.Trim()))
			{
				WebUtils.ShowMsg2(this,"该帐号已经存在");
			}
			else
			{

				decimal lowestPrice = 0;
				try
				{
					// A minimum spend that is not a valid decimal stops the save before any coupon
					// is added.
					lowestPrice = decimal.Parse(this.txtLowestPrice.Text.Trim());
							
				}
				catch
				{
					WebUtils.ShowMsg2(this,"最低消费金额格式填写不正确");
					return;
				}
				string isPublicity = "";

				if(this.CheckBox1.Checked)
					isPublicity = "Y";
				else
					isPublicity = "N";


				int result = 0;
				int SucessCount = 0;
				string Realname = "";

				// Grant type "1" uses the overload that takes the exchange expiry date and the
				// count. The other overload takes the member name list and reports back through
				// SucessCount and Realname.
				if(this.ddlGrantType.SelectedValue == "1")
					result = couponDB.AddCoupon(this.txtName.Text.Trim(),
						account,
						percentPrice,
						lowestPrice,
						DateTime.Parse(this.txtExpireDate.Text.Trim()),
						0,
						0,
						thumbnailImg,
						pic,
						integral,
						isPublicity,
						CouponType,
						txtRemake.Text.Trim(),
						int.Parse(this.ddlGrantType.SelectedValue),
						DateTime.Parse(this.txtExchangeExpireDate.Text.Trim()),
						int.Parse(this.txtCount.Text.Trim()),
						0);
				else
					result = couponDB.AddCoupon(this.txtName.Text.Trim(),
						account,
						percentPrice,
						lowestPrice,
						DateTime.Parse(this.txtExpireDate.Text.Trim()),
						0,
						0,
						thumbnailImg,
						pic,
						isPublicity,
						CouponType,
						txtRemake.Text.Trim(),
						int.Parse(this.ddlGrantType.SelectedValue),
						this.txtMemberNames.Text.Trim(),
						ref SucessCount,
						ref Realname);

				// No message is written when result is zero or below.
				if(result > 0)
				{
					if(Realname != "")
					{
						// Realname lists unknown members, each followed by a comma. For "a,b,"
						// Split yields three parts, so idx.Length-1 reports 2 failures, and
						// Substring drops the trailing comma to show "a,b". The doubled
						// backslashes write a literal \n into the output.
						string[] idx = Realname.Split(',');
						Response.Write(WebUtils.ShowMsg("添加成功数："+ SucessCount + "\\n\\n添加失败数："+ (idx.Length-1) + "\\n\\n不存在用户名为" + Realname.Substring(0,Realname.Length-1) + "的会员"));
						Response.Write(WebUtils.Redirect("Coupon.aspx?Action=Add"));
					}
					else
					{
						Response.Write(WebUtils.ShowMsg("提交成功!"));
						Response.Write(WebUtils.Redirect("Coupon.aspx?Action=Add"));
					}
				}
			}
		}

		private void dgCoupon_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int couponID = int.Parse(dgCoupon.DataKeys[e.Item.ItemIndex].ToString());
			CouponDB DBobject = new CouponDB();
			CouponDetails couponDetail = DBobject.GetCouponDetails(couponID);
            // The stored thumbnail and gift picture files are deleted only if they exist, before
            // the database row is removed.
            if (System.IO.File.Exists(Server.MapPath("../Upload/CouponPic/") + couponDetail.ThumbnailImg)) System.IO.File.Delete(Server.MapPath("../Upload/CouponPic/") + couponDetail.ThumbnailImg);
            if (System.IO.File.Exists(Server.MapPath("../Upload/CouponPic/") + couponDetail.GiftPic)) System.IO.File.Delete(Server.MapPath("../Upload/CouponPic/") + couponDetail.GiftPic);			
		   DBobject.AdminDeleteCoupon(couponID);
			// If the deleted row was the only one on a later page, the grid steps back one page so
			// the rebind does not land on an empty page.
			if(dgCoupon.Items.Count == 1 && dgCoupon.CurrentPageIndex > 0)
				dgCoupon.CurrentPageIndex--;
			BindCoupons();

		}

		private void dgCoupon_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			this.dgCoupon.CurrentPageIndex = e.NewPageIndex;
			BindCoupons();
		}

		private void btnSerach_Click(object sender, System.EventArgs e)
		{
			string strParam = "";
			// The selected key type becomes the query parameter name. BindCoupons reads only
			// "Account" and "MemberName", and Action=Manage makes the redirected request bind the
			// list.
			strParam = this.ddlKeyType.SelectedValue + "=" + this.txtkey.Text.Trim();
			Response.Redirect("Coupon.aspx?" + strParam + "&Action=Manage");
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			// The grid is found through the ID that SetPagerInfo stored in the hidden field. A
			// missing grid, a page number that does not parse, or an error while binding all end
			// in the catch block.
			DataGrid dg = (DataGrid)this.FindControl(this.controlID.Value.Trim());
			try
			{
				// The number typed by the user is 1-based, so 1 is subtracted to get the grid's
				// 0-based page index.
				dg.CurrentPageIndex = int.Parse(this.txtPage.Text.Trim()) - 1;
				BindCoupons();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		
		}

	
	}
}
