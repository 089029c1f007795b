/*
 * Maintains the Payment table of payment methods. It lists them, loads one into PaymentDetails,
 * adds, edits, enables or disables and deletes them, and finds enabled ones by interface or name.
 * Every call runs its own command through MeltaRoDB on the shared connection string, so the class
 * holds no state. Status 1 marks a method as enabled and is the filter used by all the
 * public-facing lookups. Readers returned to callers stay open until the caller closes them. Write
 * methods return -1 on any exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Net.Mail;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 用于PaymentDetails的实体类
	/// </summary>
	public class PaymentDetails
	{
		public int PaymentID;  // PaymentID - int
		public string Name;  // Name - nvarchar(50)
		public int InterfaceID;  // InterfaceID - int
		public string UserID;  // UserID - nvarchar(50)
		public string PrivateKey;  // PrivateKey - nvarchar(255)
		public string SupportCoins;  // SupportCoins - varchar(255)
		public string Description;  // Description - nvarchar(2000)
		public int Sort;  // Sort - int
		public int Status;  // Status - tinyint
		
		
	}
	
	/// <summary>
	/// 数据访问类:PaymentDB
	/// </summary>
	public class PaymentDB
	{
		/// <summary>
		/// 取得所有支付方式
		/// </summary>
		/// <returns>sqlDataReader</returns>
		public SqlDataReader GetPayments()
		{
			string strSql = "SELECT * FROM Payment ORDER BY PaymentID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 按支付方式查询取得支付方式细节
		/// </summary>
		/// <param name ="paymentID">PaymentID - int</param>
		/// <returns>PaymentDetails</returns>
		public PaymentDetails GetPaymentDetails(int paymentID)
		{
			// The fields are read back by position below, so this column order must match the
			// indexes used. Name is bracket-quoted as an identifier.
			string strSql = "SELECT PaymentID,[Name],InterfaceID,UserID,PrivateKey,SupportCoins,Description,Sort,Status FROM Payment WHERE	PaymentID = " + paymentID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			PaymentDetails Details = new PaymentDetails();
			if (reader.HasRows)
			{
				reader.Read();
				// When no row matches, an empty PaymentDetails with null strings and zero numbers
				// is returned instead of an exception.
				Details.PaymentID = paymentID;
				Details.Name = reader.GetString(1);
				Details.InterfaceID = reader.GetInt32(2);
				Details.UserID = reader.GetString(3);
				Details.PrivateKey = reader.GetString(4);
				Details.SupportCoins = reader.GetString(5);
				Details.Description = reader.GetString(6);
				Details.Sort = reader.GetInt32(7);
				// Status is a tinyint column, so it is read with GetByte and widened to int.
				Details.Status = reader.GetByte(8);
			}
			reader.Close();
			return Details;
		}

		/// <summary>
		/// 新增
		/// </summary>
		/// <param name ="name">Name - nvarchar(50)</param>
		/// <param name ="interfaceID">InterfaceID - int</param>
		/// <param name ="userID">UserID - nvarchar(50)</param>
		/// <param name ="privateKey">PrivateKey - nvarchar(255)</param>
		/// <param name ="supportCoins">SupportCoins - varchar(255)</param>
		/// <param name ="description">Description - nvarchar(2000)</param>
		/// <param name ="status">Status - tinyint</param>
		/// <returns>The new PaymentID</returns>
		public int AddPayment(string name, int interfaceID, string userID, string privateKey, string supportCoins, string description, int status)
		{
			// An empty table gives NULL, which ToString renders as an empty string and the next
			// line maps to ID 1.
			string strTemp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(PaymentID) + 1 FROM Payment").ToString(); 
			int paymentID = int.Parse(strTemp == "" ? "1" : strTemp);/*获取ID最大值*/
			// Sort starts out equal to the new ID, so a newly added method sorts after earlier
			// ones. For example, with IDs 1 to 3 present the new row gets ID 4 and Sort 4.
			int sort = paymentID;
			try
			{
				string strSql = "INSERT INTO Payment (PaymentID,[Name],InterfaceID,UserID,PrivateKey,SupportCoins,Description,Sort,Status) VALUES (" + paymentID + ",'" + name.Replace("'", "''") + "'," + interfaceID + ",'" + userID.Replace("'", "''") + "','" + privateKey.Replace("'", "''") + "','" + supportCoins.Replace("'", "''") + "','" + description.Replace("'", "''") + "'," + sort + "," + status + ")";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				// Only the INSERT is guarded; an error while reading the max ID propagates to the
				// caller.
				paymentID = -1;
			}
			return paymentID;
		}

		/// <summary>
		/// 更新支付方式
		/// </summary>
		/// <param name ="paymentID">PaymentID - int</param>
		/// <param name ="name">Name - nvarchar(50)</param>
		/// <param name ="interfaceID">InterfaceID - int</param>
		/// <param name ="userID">UserID - nvarchar(50)</param>
		/// <param name ="privateKey">PrivateKey - nvarchar(255)</param>
		/// <param name ="supportCoins">SupportCoins - varchar(255)</param>
		/// <param name ="description">Description - nvarchar(2000)</param>
		/// <returns>int</returns>
		public int UpdatePayment(int paymentID, string name, int interfaceID, string userID, string privateKey, string supportCoins, string description)
		{
			int rowsAffected = 0;
			try
			{
				// Neither Sort nor Status is written here, so both keep their stored values.
				// Status is changed only through ChangePaymentStatus. All other columns are
				// replaced.
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Payment SET	[Name] = '" + name.Replace("'", "''") + "',InterfaceID = " + interfaceID + ",UserID = '" + userID.Replace("'", "''") + "',PrivateKey = '" + privateKey.Replace("'", "''") + "',SupportCoins = '" + supportCoins.Replace("'", "''") + "',Description = '" + description.Replace("'", "''") + "' WHERE PaymentID = " + paymentID);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name ="paymentID">PaymentID - int</param>
		/// <returns>int</returns>
		public int DeletePayment(int paymentID)
		{
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
				"DELETE FROM Payment WHERE PaymentID = " + paymentID);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 更新支付方式的状态
		/// </summary>
		/// <param name ="paymentID">PaymentID - int</param>
		/// <param name ="newStatus">1 为启用，0 为未启用</param>
		/// <returns>int</returns>
		public int ChangePaymentStatus(int paymentID, int newStatus)
		{
			int rowsAffected = 0;
			try
			{
				// newStatus is written exactly as given; this method does no range check on it.
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Payment SET Status = " + newStatus + " WHERE PaymentID = " + paymentID);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

        public SqlDataReader GetPublicPayments()
        {
            // Only enabled methods (Status = 1) are returned, in ascending ID order.
            string strSql = "SELECT * FROM Payment where Status = 1 ORDER BY PaymentID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        public SqlDataReader GetAliPayPayments()
        {
            // Enabled rows are further restricted to InterfaceID 2 or 11.
            string strSql = "SELECT * FROM Payment where Status = 1 AND (InterfaceID = 2 OR InterfaceID = 11) ORDER BY PaymentID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }
        //取得一个支付宝支付编号
        public int GetDefaultAliPayPaymentID()
        {
            string strSql = "SELECT TOP 1  [PaymentID] FROM Payment where InterfaceID = 2 AND Status = 1 ORDER BY PaymentID";
            // This returns the lowest enabled PaymentID with InterfaceID 2. Unlike AddPayment,
            // there is no fallback, so an empty result does not map to a number.
            return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
        }

        /// <summary>
        /// 通过支付名称得到支付编号
        /// </summary>
        /// <param name="name">支付名称</param>
        public int GetPayPaymentIDByName(string name)
        {
            // Unlike the other queries, the name is passed as the @Name parameter, and a null name
            // becomes DBNull.Value. Because = NULL never matches, a null name yields 0.
            string strSql = "SELECT [PaymentID] FROM Payment WHERE [Name] = @Name and Status = 1";
            int paymentID = 0;
            try
            {
                // The cast to int fails when no value comes back. The empty catch then leaves
                // paymentID at 0, so 0 means either not found or failed.
                paymentID = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[] { new SqlParameter("@Name", (object)name ?? DBNull.Value) });
            }
            catch
            {
            }
            return paymentID;
        }
	}
}
