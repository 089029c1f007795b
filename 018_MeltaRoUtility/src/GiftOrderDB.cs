/*
 * Stores gift orders paid in points, together with their line items. GiftOrderDetails carries one
 * GiftOrder row. GiftOrderDB reads orders as open readers, data sets or a single object, and adds,
 * updates and deletes orders and items. New order and item IDs are the current maximum plus one,
 * computed before the insert, and the write methods turn exceptions into -1. Receiver fields, gift
 * names and the method are sent as SQL parameters, while numbers and times are written into the
 * statement text.
 */
using System;
using System.Data;
using System.Text;
using MeltaRo.DBUtility;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 礼品订单详细类
    /// </summary>
    public class GiftOrderDetails
    {
        public int GiftOrderID;
        public int MemberID;
        public DateTime OrderTime;
        public string ReceiverName;
        public string ReceiverPhone;
        public string ReceiverEmail;
        public string ReceiverAddress;
        public string ReceiverPostalcode;
        public int TotalIntegral;
        public string Gifts;
        public string Method;
    }

    /// <summary>
    /// 礼品订单数据层
    /// </summary>
    public class GiftOrderDB
    {
        #region 获取
        /// <summary>
        /// 获取SqlDataReader类实例
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetGiftOrders()
        {
            string strSql = "SELECT * FROM GiftOrder ORDER BY GiftOrderID";
            // Returns an open reader over all orders in ascending ID order; the caller closes it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 获取DataSet数据集，与GetGiftOrders()的区别为本方法返回的数据集中
        /// 礼品订单表内会多一个用户名字段
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GetDSGiftOrders()
        {
            // The join is an inner join written in WHERE, so orders whose MemberID matches no
            // Member row are left out of the result. This includes -1 when no member has that ID.
            string strSql = "SELECT GiftOrder.*,Member.Name FROM GiftOrder,Member WHERE " +
                "GiftOrder.MemberID = Member.MemberID ORDER BY GiftOrderID DESC";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return ds;
        }

        /// <summary>
        /// 获取某一用户的所有订单
        /// </summary>
        /// <param name="memberID">用户编号</param>
        /// <returns>订单的DataTable</returns>
        public DataTable GetGiftOrders(int memberID)
        {
            // Returns one row per order item. An order with three items appears three times, and
            // an order with no items does not appear at all.
            string strSql = "SELECT * FROM GiftOrder,GiftOrderItem WHERE MemberID = " + memberID +
                " And GiftOrder.GiftOrderID = GiftOrderItem.GiftOrderID ORDER BY GiftOrder.GiftOrderID DESC";
            DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            return dt;
        }

        /// <summary>
        /// 获取指定订单详细信息
        /// </summary>
        /// <param name="giftOrderID">订单ID</param>
        /// <returns></returns>
        public GiftOrderDetails GetGiftOrderDetails(int giftOrderID)
        {
            string strSql = "SELECT GiftOrderID,MemberID,OrderTime,ReceiverName,ReceiverPhone,ReceiverEmail," +
                "ReceiverAddress,ReceiverPostalcode,TotalIntegral,Gifts,Method FROM GiftOrder " +
                "WHERE GiftOrderID = " + giftOrderID;

            SqlDataReader SqlDR = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            GiftOrderDetails giftOrderDetails = new GiftOrderDetails();

            // When no row matches, the default object comes back with IDs of 0 and null strings.
            if (SqlDR.HasRows)
            {
                SqlDR.Read();

                giftOrderDetails.GiftOrderID = giftOrderID;
                // The ordinals follow the SELECT list and skip 0, because the ID comes from the
                // argument. Every column must be non-null, since the typed getters throw on NULL.
                giftOrderDetails.MemberID = SqlDR.GetInt32(1);
                giftOrderDetails.OrderTime = SqlDR.GetDateTime(2);
                giftOrderDetails.ReceiverName = SqlDR.GetString(3);
                giftOrderDetails.ReceiverPhone = SqlDR.GetString(4);
                giftOrderDetails.ReceiverEmail = SqlDR.GetString(5);
                giftOrderDetails.ReceiverAddress = SqlDR.GetString(6);
                giftOrderDetails.ReceiverPostalcode = SqlDR.GetString(7);
                giftOrderDetails.TotalIntegral = SqlDR.GetInt32(8);
                giftOrderDetails.Gifts = SqlDR.GetString(9);
                giftOrderDetails.Method = SqlDR.GetString(10);

                SqlDR.Close();
            }

            return giftOrderDetails;
        }
        #endregion

        #region 添加/修改/删除
        /// <summary>
        /// 添加一个指定的礼品订单到数据库中
        /// </summary>
        /// <param name="memberID">订购该订单的用户ID，若为匿名用户则设置为-1</param>
        /// <param name="orderTime">订单生成的时间</param>
        /// <param name="receiverName">收货人姓名</param>
        /// <param name="receiverPhone">收货人电话</param>
        /// <param name="receiverEmail">收货人邮箱</param>
        /// <param name="receiverAddress">收货人地址</param>
        /// <param name="receiverPostalcode">收货地邮编</param>
        /// <param name="totalIntegral">所需消耗的总积分</param>
        /// <param name="gifts">礼品名字列表，各礼品之间用^分隔</param>
        /// <param name="method">支付方式</param>
        /// <returns>成功返回订单ID，失败返回-1</returns>
        public int AddGiftOrder(int memberID, DateTime orderTime, string receiverName, string receiverPhone, string receiverEmail,
            string receiverAddress, string receiverPostalcode, int totalIntegral, string gifts, string method)
        {
            // On an empty table Max yields DBNull, read as "", so the first order gets 1. A
            // largest ID of 41 gives 42. This lookup runs outside the try.
            string strMax = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(GiftOrderID) + 1 FROM GiftOrder").ToString();
            int giftOrderID = int.Parse(strMax == "" ? "1" : strMax.ToString());
            string strSql;
            // The ID, member, time and points go into the text directly, with the time in
            // yyyy-MM-ddTHH:mm:ss form. The free-text fields use @ placeholders bound below.
            strSql = "INSERT INTO GiftOrder (GiftOrderID,MemberID,OrderTime,ReceiverName,ReceiverPhone,ReceiverEmail," +
                "ReceiverAddress,ReceiverPostalcode,TotalIntegral,Gifts,Method) VALUES (" +
                giftOrderID + "," + memberID + ",'" + orderTime.ToString("s") + "',@receiverName" +
                ",@receiverPhone,@receiverEmail,@receiverAddress" +
                ",@receiverPostalcode," + totalIntegral + ",@gifts,@method)";
            // Each parameter is built from its value alone, so its SQL type is inferred from the
            // .NET string.
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@receiverName", receiverName),
                new SqlParameter("@receiverPhone", receiverPhone),
                new SqlParameter("@receiverEmail", receiverEmail),
                new SqlParameter("@receiverAddress", receiverAddress),
                new SqlParameter("@receiverPostalcode", receiverPostalcode),
                new SqlParameter("@gifts", gifts),
                new SqlParameter("@method", method)
            };
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            }
            catch
            {
                // Only the insert is guarded; a failure here returns -1 instead of the computed
                // ID.
                giftOrderID = -1;
            }

            return giftOrderID;
        }

        /// <summary>
        /// 更新礼品订单
        /// </summary>
        /// <param name="giftOrderID">订单ID</param>
        /// <param name="memberID">订购该订单的用户ID，若为匿名用户则设置为-1</param>
        /// <param name="orderTime">订单生成的时间</param>
        /// <param name="receiverName">收货人姓名</param>
        /// <param name="receiverPhone">收货人电话</param>
        /// <param name="receiverEmail">收货人邮箱</param>
        /// <param name="receiverAddress">收货人地址</param>
        /// <param name="receiverPostalcode">收货地邮编</param>
        /// <param name="totalIntegral">所需消耗的总积分</param>
        /// <param name="gifts">礼品名字列表，各礼品之间用^分隔</param>
        /// <param name="method">支付方式</param>
        /// <returns>成功返回1，失败返回-1</returns>
        public int UpdateGiftOrder(int giftOrderID, int memberID, DateTime orderTime, string receiverName, string receiverPhone, string receiverEmail,
            string receiverAddress, string receiverPostalcode, int totalIntegral, string gifts, string method)
        {
            int count = 0;
            string strSql;
            // Every column except the ID is overwritten, so callers must pass all current values,
            // not just the ones that changed.
            strSql = "UPDATE GiftOrder Set MemberID = " + memberID + ",OrderTime = '" + orderTime.ToString("s") +
                "',ReceiverName = @receiverName,ReceiverPhone = @receiverPhone" +
                ",ReceiverEmail = @receiverEmail,ReceiverAddress = @receiverAddress" +
                ",ReceiverPostalcode = @receiverPostalcode,TotalIntegral = " + totalIntegral +
                ",Gifts = @gifts,Method = @method Where GiftOrderID = " + giftOrderID;
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@receiverName", receiverName),
                new SqlParameter("@receiverPhone", receiverPhone),
                new SqlParameter("@receiverEmail", receiverEmail),
                new SqlParameter("@receiverAddress", receiverAddress),
                new SqlParameter("@receiverPostalcode", receiverPostalcode),
                new SqlParameter("@gifts", gifts),
                new SqlParameter("@method", method)
            };
            try
            {
                // Returns 1 on success, 0 when no order has that ID, and -1 on an exception.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            }
            catch
            {
                count = -1;
            }

            return count;
        }

        /// <summary>
        /// 删除指定订单
        /// </summary>
        /// <param name="giftOrderID">订单ID</param>
        /// <returns>成功返回1，失败返回-1；</returns>
        public int DeleteGiftOrder(int giftOrderID)
        {
            int count = 0;
            // Only the order header is removed; its GiftOrderItem rows are deleted separately
            // through DeleteGiftOrderItem.
            string strSql = "DELETE FROM GiftOrder Where GiftOrderID = " + giftOrderID;
            try
            {
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                count = -1;
            }
            return count;
        }
        #endregion

        #region 礼品订单明细
        /// <summary>
        /// 添加一个指定的礼品明细到数据库中
        /// </summary>
        /// <param name="giftOrderID">订单ID</param>
        /// <param name="giftID">礼品ID</param>
        /// <param name="giftName">礼品名</param>
        /// <param name="integral">礼品积分值</param>
        /// <returns>成功返回明细ID,失败返回-1</returns>
        public int AddGiftOrderItem(int giftOrderID, int giftID, string giftName, int integral)
        {
            // Item IDs are numbered across all orders, not per order. They use the same Max+1 rule
            // as orders, with 1 on an empty table.
            string strMax = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(GiftOrderItemID) + 1 FROM GiftOrderItem").ToString();
            int giftOrderItemID = int.Parse(strMax == "" ? "1" : strMax.ToString());
            string strSql;
            // giftOrderID and integral are written into the text without checking that the order
            // exists; only giftName is bound as a parameter.
            strSql = "INSERT INTO GiftOrderItem (GiftOrderItemID,GiftOrderID,GiftID,GiftName,Integral)" +
                " VALUES (" + giftOrderItemID + "," + giftOrderID + "," + giftID + ",@giftName" +
                "," + integral + ")";
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@giftName", giftName)
            };
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            }
            catch
            {
                // A failed insert returns -1 in place of the item ID.
                giftOrderItemID = -1;
            }

            return giftOrderItemID;
        }

        /// <summary>
        /// 删除指定订单的所有明细
        /// </summary>
        /// <param name="giftOrderID">礼品订单ID</param>
        /// <returns>成功返回删除的行数，失败返回-1</returns>
        public int DeleteGiftOrderItem(int giftOrderID)
        {
            int count = 0;
            try
            {
                // Deletes every item of the order and returns how many were removed, so 0 means
                // the order had none.
                count = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM GiftOrderItem WHERE GiftOrderID = " + giftOrderID);
            }
            catch
            {
                count = -1;
            }
            return count;
        }
        #endregion
    }
}
