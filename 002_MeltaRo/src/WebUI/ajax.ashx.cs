/*
 * Answers lightweight HTTP requests chosen by the type query value. The only type handled,
 * GetOrderStatus, looks up an order by OrderNo and writes a plain status text built from localized
 * resource strings. Any other or missing type writes nothing.
 */
namespace MeltaRo.WebUI
{
    using System.Web;
    using System.Data;

    public sealed class ajax : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        { 
            if (context.Request.QueryString["type"] != null)
            {
                string type = context.Request.QueryString["type"];
                switch (type)
                {
                    case "GetOrderStatus":
                        if (context.Request.QueryString["OrderNo"] != null)
                        {
                            string OrderNo = context.Request.QueryString["OrderNo"];
                            context.Response.Write(GetStatus(OrderNo));
                        }
                        else
                            context.Response.Write("非法调用！");
                        // The response is ended after the status or the error text, so nothing
                        // else is appended.
                        context.Response.End();
                        break;

                }                
            } 
        }
        private string GetStatus(string orderNo)
        {
            MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
            DataTable orderDT = orderDB.GetOrderByNo(orderNo);
            string orderStatus = "";
            if (orderDT.Rows.Count != 0)
            {
                // The first row's columns are read by position. Column 0 equal to "1" means
                // confirmed, columns 1 and 2 above zero mean paid and shipped, and column 3 equal
                // to "1" means finished. Column 4 equal to "1" replaces everything with the
                // cancelled text. Values 1, 0, 0, 0, 0 give confirmed, not paid, not shipped and
                // not finished, each in brackets.
                orderStatus += (orderDT.Rows[0][0].ToString() == "1") ? ("[" + GetResourceString("OrderConfirmed") + "]" ): ("[" + GetResourceString("OrderNotConfirmed") + "]");
                orderStatus += (int.Parse(orderDT.Rows[0][1].ToString()) > 0) ? ("[" + GetResourceString("OrderPayed") + "]" ): ("[" + GetResourceString("OrderNotPayed") + "]");
                orderStatus += (int.Parse(orderDT.Rows[0][2].ToString()) > 0) ? ("[" + GetResourceString("OrderShipped") + "]" ): ("[" + GetResourceString("OrderNotShipped") + "]");
                orderStatus += (orderDT.Rows[0][3].ToString() == "1") ? ("[" + GetResourceString("OrderFinished") + "]" ): ("[" + GetResourceString("OrderNotFinished") + "]");
                if (orderDT.Rows[0][4].ToString() == "1")
                    orderStatus = "[" + GetResourceString("OrderCancelled") + "]";
            }
            else
                orderStatus = "无效订单号";
            return orderStatus;
        }
        /// <summary>
        /// 获取并实现多语言
        /// </summary>
        /// <param name="str"></param>
        /// <returns>string</returns>
        string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        public bool IsReusable
        {
            get
            {
                // Returning true lets ASP.NET reuse one instance for many requests. The class
                // keeps no instance fields.
                return true;
            }
        }
    }
}
