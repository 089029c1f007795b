/*
 * Reads and changes the Payment and PayType tables, using a field-only record for one payment
 * method. The one static method calls a stored procedure for an order's payments. The instance
 * methods run text SQL that concatenates ints, and in add and update they also insert string
 * values with single quotes doubled. Reads return an open SqlDataReader, a DataTable, a scalar or
 * a filled record. Writes return a new ID or a row count, with -1 when the catch block swallowed
 * an exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 支付方式实体类。
	/// </summary>
	public class PaymentDetails
	{
		/// <summary>
		/// Every field keeps its default (0 or null) when GetPaymentDetails finds no row.
		/// </summary>
		public int PaymentID;
		public string Name;
		public int InterfaceID;
		public string UserID;
		public string PrivateKey;
		public string SupportCoins;
		public string Description;
		public int Sort;
		public int Status;
        public int PayType;
	}

	/// <summary>
	/// 支付方式数据库操作类。
	/// </summary>
    public class PaymentDB
    {
        /// <summary>
        /// The only static member here; it passes the order ID to a stored procedure as its sole,
        /// input parameter.
        /// </summary>
        public static DataTable GetOrderPayment(int orderID)
        {
            SqlParameter[] sqlPram = {
                                         MeltaRoDB.AddInParam("@orderID", SqlDbType.Int, 4, orderID)
                                     };
            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PaymentOrder_Get", sqlPram);
        }
        /// <summary>
        /// 获取支付方式列表。
        /// </summary>
        /// <returns>返回支付方式读取器。</returns>
        public SqlDataReader GetPayments()
        {
            // The reader is returned open, and the caller must close it.
            string sql = "SELECT * FROM Payment ORDER BY PaymentID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 根据支付方式ID获取该支付方式的详细信息。
        /// </summary>
        /// <param name="paymentID">支付方式ID。</param>
        /// <returns>返回支付方式实体。</returns>
        public PaymentDetails GetPaymentDetails(int paymentID)
        {
            string sql = "SELECT PaymentID,[Name],InterfaceID,UserID,PrivateKey,SupportCoins,Description,Sort,Status,PayType FROM Payment WHERE\tPaymentID = " + paymentID;

            SqlDataReader mySqlDataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            PaymentDetails paymentDetails = new PaymentDetails();

            // With no matching row the result is a record with PaymentID 0 and null strings, not
            // null.
            if (mySqlDataReader.HasRows)
            {
                mySqlDataReader.Read();

                paymentDetails.PaymentID = paymentID;
                // Ordinals 1 to 9 follow the select list. GetString and GetInt32 throw if the
                // column at that ordinal is NULL.
                paymentDetails.Name = mySqlDataReader.GetString(1);
                paymentDetails.InterfaceID = mySqlDataReader.GetInt32(2);
                paymentDetails.UserID = mySqlDataReader.GetString(3);
                paymentDetails.PrivateKey = mySqlDataReader.GetString(4);
                paymentDetails.SupportCoins = mySqlDataReader.GetString(5);
                paymentDetails.Description = mySqlDataReader.GetString(6);
                paymentDetails.Sort = mySqlDataReader.GetInt32(7);
                paymentDetails.Status = mySqlDataReader.GetInt32(8);
                paymentDetails.PayType = mySqlDataReader.GetInt32(9);
            }

            mySqlDataReader.Close();

            return paymentDetails;
        }

        /// <summary>
        /// 添加支付方式。
        /// </summary>
        /// <param name="name">支付方式名称。</param>
        /// <param name="interfaceID">接口ID。</param>
        /// <param name="userID">用户ID。</param>
        /// <param name="privateKey">私钥。</param>
        /// <param name="supportCoins">支持币种。</param>
        /// <param name="description">描述。</param>
        /// <param name="status">状态。</param>
        /// <param name="payType">支付类型。</param>
        /// <returns>返回支付方式ID。</returns>
        public int AddPayment(string name, int interfaceID, string userID, string privateKey, string supportCoins, string description, int status,int payType)
        {
			// Uses the same max-plus-one scheme as the category table: NULL from an empty table
			// prints as an empty string and becomes ID 1.
			string maxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(PaymentID) + 1 FROM Payment", null).ToString();
            int paymentID = int.Parse((maxID == "" ? "1" : maxID.ToString()));
            // Sort starts equal to the new ID, so a method added when the largest ID is 4 gets ID
            // 5 and Sort 5.
            int sortInt = paymentID;
            try
            {
                // Each string has its single quotes doubled, so O'Neil becomes 'O''Neil'. A null
                // string argument makes Replace throw inside the try, and the method then returns
                // -1.
                string sql = "INSERT INTO Payment (PaymentID,[Name],InterfaceID,UserID,PrivateKey,SupportCoins,Description,Sort,Status,PayType) VALUES (" + paymentID + ",'" + name.Replace("'", "''") + "'," + interfaceID + ",'" + userID.Replace("'", "''") + "','" + privateKey.Replace("'", "''") + "','" + supportCoins.Replace("'", "''") + "','" + description.Replace("'", "''") + "'," + sortInt + "," + status + "," + payType + ")";

                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            }
            catch
            {
                paymentID = -1;
            }
            return paymentID;
        }

		/// <summary>
		/// 更新支付方式。
		/// </summary>
		/// <param name="paymentID">支付方式ID。</param>
		/// <param name="name">支付方式名称。</param>
		/// <param name="interfaceID">接口ID。</param>
		/// <param name="userID">用户ID。</param>
		/// <param name="privateKey">私钥。</param>
		/// <param name="supportCoins">支持币种。</param>
		/// <param name="description">描述。</param>
        /// <param name="payType">支付类型。</param>
		/// <returns>返回成功增加返回参数的行号。</returns>
        public int UpdatePayment(int paymentID, string name, int interfaceID, string userID, string privateKey, string supportCoins, string description, int payType)
        {
            // Sort and Status are left unchanged here; Status is changed only through
            // ChangePaymentStatus.
            int result = 0;

            try
            {
                string sql = "UPDATE Payment SET\t[Name] = '" + name.Replace("'", "''") + "',InterfaceID = " +
                             interfaceID + ",UserID = '" + userID.Replace("'", "''") + "',PrivateKey = '" +
                             privateKey.Replace("'", "''") + "',SupportCoins = '" + supportCoins.Replace("'", "''") +
                             "',Description = '" + description.Replace("'", "''") + "',PayType = " +payType+
                             " WHERE PaymentID = " + paymentID;
                // Returns the affected row count: 0 if no row has this ID, -1 if building or
                // running the SQL threw, including on a null string argument.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }
		/// <summary>
		/// 删除支付方式。
		/// </summary>
		/// <param name="paymentID">支付方式ID。</param>
		/// <returns>返回成功增加返回参数的行号。</returns>
		public int DeletePayment(int paymentID)
		{
			int result = 0;

			try
			{
				string sql = "DELETE FROM Payment WHERE PaymentID = " + paymentID;

                // 0 means no row matched; -1 means the delete threw.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// 修改支付方式状态。
		/// </summary>
		/// <param name="paymentID">支付方式ID。</param>
		/// <param name="newStatus">支付方式的新状态信息。</param>
		/// <returns>返回成功增加返回参数的行号。</returns>
		public int ChangePaymentStatus(int paymentID, int newStatus)
		{
			int result = 0;

			try
			{
				// Both values are ints, so they go into the SQL as numeric literals.
				string sql = "UPDATE Payment SET Status = " + newStatus + " WHERE PaymentID = " + paymentID;

                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 获取前端显示的支付方式。
		/// </summary>
		/// <returns>返回支付方式读取器。</returns>
        public SqlDataReader GetPublicPayments()
        {
            // Only rows with Status 1 are returned, ordered by ID.
            string sql = "SELECT * FROM Payment where Status = 1 ORDER BY PaymentID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        public SqlDataReader GetAliPayPayments()
        {
            // Adds a filter on InterfaceID 2 or 11 to the Status 1 filter.
            string sql = "SELECT * FROM Payment where Status = 1 AND (InterfaceID = 2 OR InterfaceID = 11) ORDER BY PaymentID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 获取默认的支付宝支付方式。
        /// </summary>
        /// <returns>返回支付方式ID。</returns>
        public int GetDefaultAliPayPaymentID()
        {
            // Takes the lowest PaymentID among active rows with InterfaceID 2. No fallback value
            // is given, so a missing result surfaces as an exception from ToString or int.Parse.
            string sql = "SELECT TOP 1 PaymentID FROM Payment where InterfaceID = 2 AND Status = 1 ORDER BY PaymentID";
            return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, null).ToString());
        }

        /// <summary>
        /// 依据支付方式名获取支付信息
        /// </summary>
        /// <param name="name">支付方式名</param>
        /// <returns>返回的支付方式ID</returns>
        public int GetPayPaymentIDByName(string name)
        {
            string sql = "SELECT PaymentID FROM Payment WHERE [Name] = @name and Status = 1";
            // A null name is sent as an empty string.
            SqlParameter[] sqlPram = {
                                         new SqlParameter("@name", (object)(name ?? ""))
                                     };
            int PymentID = 0;

            try
            {
                // The cast unboxes an int. A null or non-int result throws, and the empty catch
                // then leaves PymentID at 0.
                PymentID = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, sqlPram);
            }
            catch
            {
            }

            return PymentID;
        }

        /// <summary>
        /// 获取支付方式类型列表
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetPayType()
        {
            // Active types only, in ascending Sort order, returned as an open reader that the
            // caller must close.
            string sql = "select * from PayType where Status = 1 order by Sort asc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 根据支付方式类型获取该类型对应的支付列表
        /// </summary>
        /// <param name="paytype">支付方式类型</param>
        /// <returns>返回该支付方式类型对应的支付方式列表</returns>
        public DataTable GetPaymentsByType(int paytype)
        {
            // Returns only active methods of the given type, ordered by Sort, as a DataTable.
            string sql = "select * from Payment where PayType = " + paytype + " and Status = 1 Order By Sort Asc";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
        }

        /// <summary>
        /// 获取支付方式类型名称
        /// </summary>
        /// <param name="payTypeID"></param>
        /// <returns></returns>
        public string GetPayTypeName(int payTypeID)
        {
            // The scalar is cast directly to string, so the call succeeds only if the query result
            // is a string or null.
            return (string)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select PayTypeName from PayType where PayTypeID = " + payTypeID, null);
        }
	}
}
