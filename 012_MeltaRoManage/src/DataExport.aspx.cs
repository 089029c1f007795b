/*
 * Serves ajax requests that push shop data to the ERP through SyncOrders, choosing the job from
 * the Action query value when type=ajax. Orders not yet exported are sent one at a time, each
 * marked as exported and followed by its line items. Members are sent in a loop. The order-status
 * and stock jobs just write back what SyncOrders returns. Every job ends the response. A request
 * without type=ajax renders the plain form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.BLL;
using MeltaRo.Interface;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 向ERP同步订单的页面
	/// </summary>
	public class DataExport : AdminBase
    {
        protected HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
        {
            // Response.End below runs even when Action is missing or unknown, so such ajax calls
            // get an empty body.
            if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax")
            {
                if (Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "btn_insert_wd_sheet_master":
                            insert_wd_sheet_master();
                            break;
                        case "btn_vip_webtopos":
                            vip_webtopos();
                            break;

                        case "btn_update_product_storage":
                            update_product_storage();
                            break;

                        case "btn_update_orders_status": //同步订单状态
                            update_orders_status();
                            break;


                    }
                }
                Response.End();
            }
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);

        }


        private void insert_wd_sheet_master()
        {
            SyncOrders so = new SyncOrders();
            OrderDB orderDB = new OrderDB();
            SqlDataReader dr = orderDB.GetOrdersToErp();//查询尚未同步的订单
            string _rtnFlag = "";
            int flag = 0;
            while (dr.Read())
            {
                // The required date defaults to today. It moves to tomorrow when ShipTime is not a
                // parseable date; for example, an empty ShipTime makes DateTime.Parse throw.
                string RequiredDate = DateTime.Now.ToString("yyyy-MM-dd");
                try
                {
                    DateTime.Parse(dr["ShipTime"].ToString());
                }
                catch
                {
                    RequiredDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                }
                // The deadline is the order date plus seven days at 23:59:59; an order placed at
                // 10:15 on day D gets D+7 23:59:59. "009999" and "RMB" are passed as fixed values.
                _rtnFlag = so.syncOrders(dr["OrderType"].ToString(), dr["ZtdNo"].ToString(), dr["MemberID"].ToString(), dr["ReceiverName"].ToString(), dr["ReceiverPhone"].ToString(), dr["ReceiverAddress"].ToString(), DateTime.Parse(DateTime.Parse(dr["OrderTime"].ToString()).AddDays(7).ToString("yyyy-MM-dd") + " 23:59:59"), RequiredDate, "009999", "RMB", decimal.Parse(dr["TotalPrice"].ToString()), decimal.Parse(dr["ShipPrice"].ToString()), decimal.Parse(dr["ProductPrice"].ToString()), dr["Remark"].ToString(),dr["OrderNo"].ToString());
                // Any return other than "0" is taken as the ERP order number. A "0" writes that
                // value and ends the response, so the remaining orders stay unmarked and are
                // picked up on a later run.
                if (_rtnFlag != "0")//_rtnFlag保存的是返回的订单号
                {
                    // The order is marked as exported before its lines are sent, so a later run
                    // does not send it again even if sending a line throws.
                    orderDB.UpdateOrderIsToErp(int.Parse(dr["OrderID"].ToString()));//更改当前订单状态，标记为已同步
                    SqlDataReader orderItems = orderDB.GetOrderItems(int.Parse(dr["OrderID"].ToString()), 1, 0);//读取订单中的产品
                    while (orderItems.Read())
                    {
                        // Each line item is attached to the ERP order number returned above, and
                        // the reply must parse as an integer.
                        flag = int.Parse(so.syncOrderDetails(_rtnFlag, orderItems["ProductNo"].ToString(), decimal.Parse(orderItems["Quantity"].ToString()), decimal.Parse(orderItems["UnitPrice"].ToString()), ""));
                    }
                    orderItems.Close();
                }
                else
                {
                    Response.Write(_rtnFlag);
                    Response.End();
                }

            }
            dr.Close();
            // "OK" is reached only when every pending order was accepted.
            Response.Write("OK");
            Response.End();

        }
        private void vip_webtopos()
        {
            SyncOrders so = new SyncOrders();
            MemberDB member = new MemberDB();
            SqlDataReader dr = member.GetMemberToErp();
            string _rtnFlag = "";
            while (dr.Read())
            {
                // Each member is sent with a validity from now to 3000-12-30 and a birthday that
                // falls back to 1900-01-01 through Utils.Parse when the column can't be read as a
                // date.
                _rtnFlag = so.syncMember(dr["MemberID"].ToString(), dr["From"].ToString(), dr["Realname"].ToString(), dr["Code"].ToString() == "" ? "" : dr["Code"].ToString(), "", "", "", "", dr["Email"].ToString(), "", DateTime.Now, DateTime.Parse("3000-12-30"), Utils.Parse<DateTime>(dr["Birthday"], DateTime.Parse("1900-01-01")));
            }
            dr.Close();
            Response.Write("OK");
            Response.End();

        }
        private void update_orders_status()
        {
            SyncOrders say = new SyncOrders();

            // The text returned by syncOrderStatus is passed straight to the caller.
            Response.Write(say.syncOrderStatus());
            Response.End();

        }

        private void update_product_storage()
        {
            SyncOrders say = new SyncOrders();

            Response.Write(say.syncProductStorage());
            Response.End();

        }

	}
}
