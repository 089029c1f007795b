/*
 * Lets a member change the payment and shipping method of an existing order. Page_Load loads the
 * order named by OrderID and sends away anyone who is not its owner; btnSave_Click finds the
 * delivery area from the order's receiver address, prices shipping, adds cash-on-delivery fees,
 * applies free-shipping rules, saves and redirects. GetAreaSelect renders the same address areas
 * as fixed selects for the markup. The order field is set in Page_Load and reloaded inside
 * GetShippingPrice.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// ModifyPay 的摘要说明。
	/// </summary>
	public class ModifyPay : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Repeater rptpayment;
		protected System.Web.UI.WebControls.Button btnSave;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		public OrderDetails order = new OrderDetails();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(CurrentUser==null)
			{
				// Response.Redirect ends the request, so the code below, which reads CurrentUser,
				// is not reached for visitors who are not signed in.
				String rawUrl="Login.aspx?ReturnUrl=/"+ShopFolder+"ModifyPay.aspx?OrderID="+Request.QueryString["OrderID"];
				Response.Redirect(rawUrl);
			}
			OrderDB db =new OrderDB();
			order=db.GetOrderDetails(int.Parse(Request.QueryString["OrderID"]));
			// Members who do not own the order are sent to the shop index.
			if(CurrentUser.MemberID!=order.MemberID)
			{
				Response.Redirect("/"+ShopFolder+"index."+config.html);
			}
			if(!IsPostBack)
			{
				// The payment list is bound only on the first load.
				BindPayment();
			}
		}


		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// The click runs after Page_Load on postback, and this check keeps one member from
			// saving changes to another member's order.
			if(CurrentUser.MemberID!=order.MemberID)
			{
				Response.Redirect("/"+ShopFolder+"index."+config.html);
			}
			// The pay type comes from the posted rbPayType field, not a server control; a missing
			// value throws from int.Parse.
			int newpaytype=int.Parse(Request.Form["rbPayType"]);
			int newshipping=0;
			decimal shippayment=0;
			int needpayshipping=0;
			// ztd keeps "00" unless the order is picked up (type 6) and rbZtd was posted.
			string ztd="00";
			int free=0;
			OrderDB orderdb = new OrderDB();
			ShippingAreaDB shippingareadb = new ShippingAreaDB();
			ShippingFreeDB freedb = new ShippingFreeDB();
			ShippingFreeDetails freedetail = new ShippingFreeDetails();
			// The free-shipping rules are read from record 1.
			freedetail=freedb.GetShippingFreeDetails(1);

			int areaid=1;
			// The address is comma separated: the first part is resolved under parent 1 and, when
			// there are more than two parts, the second under that area. "A,B,street" prices
			// shipping by area B within A.
			string[] sArray=order.ReceiverAddress.Split(',');

			ShippingAreaDB areabd = new ShippingAreaDB();
			areaid=areabd.GetAreaIDByName(sArray[0],1);
			if(sArray.Length>2)
			{
				areaid=areabd.GetAreaIDByName(sArray[1],areaid);
			}

			// Pay type 6 is pick-up, with no shipping method and no fee.
			if(newpaytype==6)//自提
			{
				if(Request.Form["rbZtd"]!=null)
				{
					ztd=Request.Form["rbZtd"];
				}
				shippayment=0;
				newshipping=0;
			}
			else
			{
				newshipping=int.Parse(Request.Form["Shipping"]);
				shippayment=GetShippingPrice(newshipping,areaid);
				// Cash on delivery (type 5) adds the first fee row for the area and method:
				// FeesType 0 adds Fees as a fixed amount, any other type takes Fees as a
				// percentage of ProductPrice, so 2 on 300 adds 6.
				if(newpaytype==5)//货到付款
				{
					ShippPayDB shippdb = new ShippPayDB();
					SqlDataReader shippdr=shippdb.GetShippPays(areaid,newshipping);
					if(shippdr.Read())
					{
						shippayment+=(int)shippdr["FeesType"]==0?(decimal)shippdr["Fees"]:(decimal)shippdr["Fees"]*order.ProductPrice/100;
					}
					shippdr.Close();
				}
				else
				{
					needpayshipping=0;
				}	
			}

			#region 免费方式
			// FreeType 0 never waives; 1 waives when ProductPrice reaches LeastMoney; any other
			// value uses the area's own minimum. A waiver sets the whole fee, cash-on-delivery
			// part included, to 0 and free to 1.
			if(freedetail.FreeType==0)//不免费
			{
			}
			else if(freedetail.FreeType==1)//按订单总额免费送
			{
				if(order.ProductPrice>=freedetail.LeastMoney)
				{
					shippayment=0;
					free=1;
				}
			}
			else
			{
				if(order.ProductPrice>=shippingareadb.GetShippingAreaLeast(areaid))//按区域地区
				{
					shippayment=0;
					free=1;
				}
			}
				#endregion 


				orderdb.UpdatePayType(int.Parse(Request.QueryString["OrderID"]),newpaytype,newshipping,shippayment,ztd,needpayshipping,free);
				// Only pay type 1 goes straight to Pay.aspx with Action=2; all others return to
				// the order detail.
				if((newpaytype==1))//使用支付工具支付，直接转过去
			{
				Response.Redirect("/"+ShopFolder+"Pay.aspx?Action=2&OrderID="+Request.QueryString["OrderID"]);

			}
			else
			{
				Response.Redirect("/"+ShopFolder+"OrderDetail.aspx?OrderID="+Request.QueryString["OrderID"]);
			}
		}

		private void BindPayment()
		{
			PaymentDB payment = new PaymentDB();
			SqlDataReader r=payment.GetPayType();
			rptpayment.DataSource=r;
			rptpayment.DataBind();
			r.Close();
		}

		/// <summary>
		/// Builds a one-option select for each address level that resolves (top, sub, third), each
		/// option carrying the area's Ztds and its GetHdfkCount as ztd and hdfk attributes. The top
		/// level is looked up under parent 0; if it does not resolve the result is an empty string.
		/// The sub level needs more than two parts, the third more than three.
		/// </summary>
		public string GetAreaSelect()
		{
			string areaSelectStr="";
			
			ShippingAreaDB areaDb = new ShippingAreaDB();
			ShippingAreaDetails areaDetail = new ShippingAreaDetails();


			string[] sArray=order.ReceiverAddress.Split(',');

			
			int areaid=areaDb.GetAreaIDByName(sArray[0],0);
			if(areaid!=0)
			{
				areaDetail=areaDb.GetShippingAreaDetails(areaid);
				
				areaSelectStr+="<select id='ddlTopAreas' name='ddlTopAreas'>";
				areaSelectStr+="<option value='"+areaDetail.ShippingAreaID+"' ztd='"+areaDetail.Ztds+"' hdfk='"+areaDb.GetHdfkCount(areaid)+"'>"+areaDetail.Name+"</option>";
				areaSelectStr+="</select>";

				if(sArray.Length>2)
				{
					areaid=areaDb.GetAreaIDByName(sArray[1],areaid);
					
					if(areaid!=0)
					{
						areaDetail=areaDb.GetShippingAreaDetails(areaid);		
						areaSelectStr+="<select id='ddlSubAreas' name='ddlSubAreas'>";
						areaSelectStr+="<option value='"+areaDetail.ShippingAreaID+"' ztd='"+areaDetail.Ztds+"' hdfk='"+areaDb.GetHdfkCount(areaid)+"'>"+areaDetail.Name+"</option>";
						areaSelectStr+="</select>";
					}
				}

				if(sArray.Length>3)
				{
					areaid=areaDb.GetAreaIDByName(sArray[2],areaid);
					if(areaid!=0)
					{

						areaDetail=areaDb.GetShippingAreaDetails(areaid);
						areaSelectStr+="<select id='ddlThirdAreas' name='ddlThirdAreas'>";
						areaSelectStr+="<option value='"+areaDetail.ShippingAreaID+"' ztd='"+areaDetail.Ztds+"' hdfk='"+areaDb.GetHdfkCount(areaid)+"'>"+areaDetail.Name+"</option>";
						areaSelectStr+="</select>";
					}
				}
			}
			return areaSelectStr;
		}


		/// <summary>
		/// Reloads the order into the order field for its weight, price and quantity, then has
		/// CountExpression evaluate the price expression for this area and method; the returned
		/// string must parse as a decimal.
		/// </summary>
		private decimal GetShippingPrice(int shippingID,int areaID)
		{
			ShippingPriceDB pricedb = new ShippingPriceDB();
			OrderDB orderdb = new OrderDB();
			order=orderdb.GetOrderDetails(int.Parse(Request.QueryString["OrderID"]));

			string expression=pricedb.GetShippingPriceExpression(areaID,shippingID);
			return decimal.Parse(pricedb.CountExpression(order.Weight,order.ProductPrice,order.Quantity,expression));
		}
	}
}
