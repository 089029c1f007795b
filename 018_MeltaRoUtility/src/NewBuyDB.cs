/*
 * Stores and reads early-purchase records in the NewBuy table, each tied to a NewProduct row, a
 * member and later an order id. Lists come back as DataTables or an open reader, and a single
 * lookup fills NewBuyDetails by column position. Inserts take Max(NewBuyID)+1 as the new id. All
 * SQL is built as text: ints are concatenated, strings are quote-doubled inside literals, and
 * dates are written in the "s" pattern. Methods that return int report -1 for any exception, while
 * the void updates let exceptions through.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 抢鲜购详细信息
    /// </summary>
    public class NewBuyDetails
    {
        /// <summary>
        /// 获取或设置抢鲜购信息编号
        /// </summary>
        public int NewBuyID;
        /// <summary>
        /// 获取或设置抢鲜产品编号
        /// </summary>
        public int NewProductID;
        /// <summary>
        /// 获取或设置收货地址
        /// </summary>
        public string ReceiverAddress;
        /// <summary>
        /// 获取或设置邮编
        /// </summary>
        public string ReceiverPostalCode;
        /// <summary>
        /// 获取或设置收货人
        /// </summary>
        public string ReceiverName;
        /// <summary>
        /// 获取或设置联系电话
        /// </summary>
        public string ReceiverPhone;
        /// <summary>
        /// 获取或设置数量
        /// </summary>
        public int BuySum;
        /// <summary>
        /// 获取或设置会员编号
        /// </summary>
        public int MemberID;
        /// <summary>
        /// 获取或设置会员名称
        /// </summary>
        public string MemberName;
        /// <summary>
        /// 获取或设置审核状态
        /// </summary>
        public int CheckUp;
        /// <summary>
        /// 获取或设置订单编号
        /// </summary>
        public int OrderID;
        /// <summary>
        /// 获取或设置购买时间
        /// </summary>
        public System.DateTime Times;
    }
    /// <summary>
    /// 实现抢鲜购的相关数据库操作
    /// </summary>
    public class NewBuyDB
    {
        /// <summary>
        /// 获取某一产品的抢鲜购的订单列表
        /// </summary>
        /// <param name="newProductID">产品编号</param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable GetNewBuy(int newProductID)
        {
            // Approved entries (CheckUp desc) come first, then larger quantities within each
            // status.
            string strSql = "SELECT * FROM NewBuy Where NewProductID = " + newProductID + " ORDER BY CheckUp desc, BuySum desc";
            DataSet source = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // Only the first table of the returned set is used.
            return source.Tables[0];
        }

        /// <summary>
        /// 获取某会员的抢鲜购清单列表
        /// </summary>
        /// <param name="memberID">会员编号</param>
        /// <returns>DataTable</returns>
        public System.Data.DataTable GetNewBuyTable(int memberID)
        {
            // The join returns the columns of both NewBuy and NewProduct, newest purchase first,
            // for one member.
            string strSql = "SELECT * FROM NewBuy,NewProduct Where NewBuy.NewProductID = NewProduct.NewProductID And MemberID = " + memberID + " ORDER BY NewBuyID desc";
            DataSet source = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
            return source.Tables[0];
        }

        /// <summary>
        /// 改变抢鲜购信息的审核状态
        /// </summary>
        /// <param name="checkUp">审核状态（0表示未审核，1表示已审核）</param>
        /// <param name="newBuyID">抢鲜购信息编号</param>
        public void ChangeCheckUp(int newBuyID, int checkUp)
        {
            // No try/catch and no result, so a failure reaches the caller as an exception and
            // success is silent.
            string strSql = "UPDATE NewBuy SET CheckUp = " + checkUp + " WHERE NewBuyID = " + newBuyID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 改变抢鲜购信息的相关联的订单编号
        /// </summary>
        /// <param name="newBuyID">抢鲜购信息编号</param>
        /// <param name="newOrderID">订单编号</param>
        public void UpdateNewBuy(int newBuyID, int newOrderID)
        {
            // Changes only OrderID; the twelve-argument overload rewrites the whole row.
            string strSql = "Update NewBuy set OrderID = " + newOrderID + " Where NewBuyID = " + newBuyID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 获取所有抢鲜购信息
        /// </summary>
        /// <returns>返回SqlDataReader</returns>
        public SqlDataReader GetNewBuys()
        {
            // All rows by id as an open reader, which the caller must close.
            string strSql = "SELECT * FROM NewBuy ORDER BY NewBuyID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 获取抢鲜购的详细信息
        /// </summary>
        /// <param name="newBuyID">抢鲜购购的信息编号</param>
        public NewBuyDetails GetNewBuyDetails(int newBuyID)
        {
            // The ordinal reads below depend on this exact column order, so adding or moving a
            // column here shifts every index after it.
            string strSql = "SELECT NewBuyID,NewProductID,ReceiverAddress,ReceiverPostalCode,ReceiverName,ReceiverPhone,BuySum,MemberID,MemberName,CheckUp,OrderID,Times FROM NewBuy WHERE	NewBuyID = " + newBuyID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // An unknown id returns this empty object with NewBuyID 0, never null.
            NewBuyDetails newBuyDetails = new NewBuyDetails();


            if (reader.HasRows)
            {
                reader.Read();
                newBuyDetails.NewBuyID = newBuyID;
                // The typed getters need non-NULL values of matching SQL types: int for
                // NewProductID, BuySum, MemberID, CheckUp and OrderID, string for the text fields,
                // datetime for Times; a NULL throws.
                newBuyDetails.NewProductID = reader.GetInt32(1);
                newBuyDetails.ReceiverAddress = reader.GetString(2);
                newBuyDetails.ReceiverPostalCode = reader.GetString(3);
                newBuyDetails.ReceiverName = reader.GetString(4);
                newBuyDetails.ReceiverPhone = reader.GetString(5);
                newBuyDetails.BuySum = reader.GetInt32(6);
                newBuyDetails.MemberID = reader.GetInt32(7);
                newBuyDetails.MemberName = reader.GetString(8);
                newBuyDetails.CheckUp = reader.GetInt32(9);
                newBuyDetails.OrderID = reader.GetInt32(10);
                newBuyDetails.Times = reader.GetDateTime(11);
            }
            // The reader is closed after the mapping, on both the found and the not-found path.
            reader.Close();

            return newBuyDetails;
        }

        /// <summary>
        /// 添加抢鲜购 
        /// </summary>
        /// <param name="times">购买时间</param>
        /// <param name="orderID">订单编号</param>
        /// <param name="checkUp">审核状态（0表示未审核，1表示已审核）</param>
        /// <param name="memberName">会员名称</param>
        /// <param name="memberID">会员编号</param>
        /// <param name="buySum">数量</param>
        /// <param name="receiverPhone">联系电话</param>
        /// <param name="receiverName">真实姓名</param>
        /// <param name="receiverPostalCode">邮政编码</param>
        /// <param name="receiverAddress">收货地址</param>
        /// <param name="newProductID">产品编号</param>
        /// <returns>int</returns>
        public int AddNewBuy(int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, int buySum, int memberID,
                             string memberName, int checkUp, int orderID, System.DateTime times)
        {
            string strSql = "SELECT Max(NewBuyID) + 1 FROM NewBuy";
            // On an empty table Max is NULL, DBNull.ToString gives "", and the id falls back to 1;
            // otherwise, for example, a largest id of 9 gives 10.
            string newBuyID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
            int maxId = int.Parse(newBuyID == "" ? "1" : newBuyID.ToString());
            try
            {
                // All string arguments must be non-null for Replace; ToString("s") writes the time
                // as yyyy-MM-ddTHH:mm:ss, a form SQL Server reads the same whatever its language
                // setting.
                strSql = "INSERT INTO NewBuy (NewBuyID,NewProductID,ReceiverAddress,ReceiverPostalCode,ReceiverName,ReceiverPhone,BuySum,MemberID,MemberName,CheckUp,OrderID,Times) VALUES (" + maxId + "," + newProductID + ",'" + receiverAddress.Replace("'", "''") + "','" + receiverPostalCode.Replace("'", "''") + "','" + receiverName.Replace("'", "''") + "','" + receiverPhone.Replace("'", "''") + "'," + buySum + "," + memberID + ",'" + memberName.Replace("'", "''") + "'," + checkUp + "," + orderID + ",'" + times.ToString("s") + "')";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                // -1 replaces the computed id on failure, so a positive return is the id of the
                // new row.
                maxId = -1;
            }
            return maxId;
        }

        /// <summary>
        /// 更新抢鲜购信息
        /// </summary>
        /// <param name="times">购买时间</param>
        /// <param name="orderID">订单编号</param>
        /// <param name="checkUp">审核状态（0表示未审核，1表示已审核）</param>
        /// <param name="memberName">会员名称</param>
        /// <param name="memberID">会员编号</param>
        /// <param name="buySum">数量</param>
        /// <param name="receiverPhone">联系电话</param>
        /// <param name="receiverName">真实姓名</param>
        /// <param name="receiverPostalCode">邮政编码</param>
        /// <param name="receiverAddress">收货地址</param>
        /// <param name="newProductID">产品编号</param>
        /// <param name="newBuyID">抢鲜购信息编号</param>
        /// <returns>int</returns>
        public int UpdateNewBuy(int newBuyID, int newProductID, string receiverAddress, string receiverPostalCode, string receiverName, string receiverPhone, int buySum, int memberID, string memberName, int checkUp, int orderID, System.DateTime times)
        {
            // Every column is overwritten, so callers must pass the current values of fields they
            // do not mean to change.
            string strSql = "UPDATE NewBuy SET	NewProductID = " + newProductID + ",ReceiverAddress = '" + receiverAddress.Replace("'", "''") + "',ReceiverPostalCode = '" + receiverPostalCode.Replace("'", "''") + "',ReceiverName = '" + receiverName.Replace("'", "''") + "',ReceiverPhone = '" + receiverPhone.Replace("'", "''") + "',BuySum = " + buySum + ",MemberID = " + memberID + ",MemberName = '" + memberName.Replace("'", "''") + "',CheckUp = " + checkUp + ",OrderID = " + orderID + ",Times = '" + times.ToString("s") + "' WHERE NewBuyID = " + newBuyID;
            int result = 0;
            try
            {
                // Returns what ExecuteNonQuery reports, and an unknown newBuyID changes no row.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 删除抢鲜购信息
        /// </summary>
        /// <param name="newBuyID">抢鲜购信息编号</param>
        /// <returns>int</returns>
        public int DeleteNewBuy(int newBuyID)
        {
            // Removes the single row with this id and leaves any linked order untouched.
            string strSql = "DELETE FROM NewBuy WHERE NewBuyID = " + newBuyID;
            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                // Any database error is reported as -1.
                result = -1;
            }
            return result;
        }
    }
}
