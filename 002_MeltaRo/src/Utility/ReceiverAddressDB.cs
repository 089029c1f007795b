/*
 * Stores and reads members' delivery addresses in the ReceiverAddress table and maps one row into
 * ReceiverAddressDetails. Each method builds a text SQL command, doubling single quotes in string
 * values, and runs it through MeltaRoDB on its shared connection string. Lists come back as open
 * SqlDataReader objects that the caller must close. Single rows come back as a details object.
 * Writes return a new ID, an affected-row count, or -1 on a caught failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 会员收货地实体
	/// </summary>
	public class ReceiverAddressDetails
	{
        /// <summary>
        /// 会员收货地编号
        /// </summary>
        public int ReceiverAddressID;
        /// <summary>
        /// 收货人姓名
        /// </summary>
        public string ReceiverName;
        /// <summary>
        /// 地址
        /// </summary>
        public string ReceiverAddress;
        /// <summary>
        /// 邮编
        /// </summary>
        public string ReceiverZip;
        /// <summary>
        /// 电话
        /// </summary>
        public string ReceiverPhone;
        /// <summary>
        /// 手机
        /// </summary>
        public string ReceiverMobile;
        /// <summary>
        /// 会员编号
        /// </summary>
        public int MemberID;
        /// <summary>
        /// 地区
        /// </summary>
        public string AddressID;
	}
    /// <summary>
	/// 会员收货地数据层
	/// </summary>
    public class ReceiverAddressDB
    {
        #region GetReceiverAddress

        /// <summary>
        /// 取得会员收货地信息列表
        /// </summary>
        /// <returns>返回会员收货地信息列表</returns>
        public SqlDataReader GetReceiverAddresss()
        {
            // All addresses of every member, in ascending ID order.
            string strSql = "SELECT * FROM ReceiverAddress ORDER BY ReceiverAddressID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 取得会员收货地信息列表
        /// </summary>
        /// <returns>返回会员收货地信息列表</returns>
        public SqlDataReader GetReceiverAddresss(int memberID)
        {
            // Only one member's addresses, in ascending ReceiverAddressID order. A member with
            // none gives an empty reader.
            string strSql = "SELECT * FROM ReceiverAddress WHERE MemberID = " + memberID + " ORDER BY ReceiverAddressID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 取得会员收货地数量
        /// </summary>
        /// <returns>数量</returns>
        public int GetReceiverAddressCount(int memberID)
        {
            string strSql = "SELECT count(*) FROM ReceiverAddress WHERE MemberID = " + memberID;

            // The count's string form is parsed to an int. Exceptions are not caught, so a failing
            // query reaches the caller.
            int count = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());

            return count;
        }

        /// <summary>
        /// 取得会员收货地信息
        /// </summary>
        /// <param name="receiverAddressID">会员收货地编号</param>
        /// <returns>返回会员收货地实体</returns>
        public ReceiverAddressDetails GetReceiverAddressDetails(int receiverAddressID)
        {
            // A tab character follows WHERE, and SQL treats it as ordinary whitespace.
            string strSql = "SELECT ReceiverAddressID,ReceiverName,ReceiverAddress,ReceiverZip,ReceiverPhone,ReceiverMobile,MemberID,AddressID FROM ReceiverAddress WHERE\t"
                +"ReceiverAddressID = " + receiverAddressID;

            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // No matching row leaves a default object: ID 0, MemberID 0 and null strings.
            ReceiverAddressDetails ReceiverAddressDetails = new ReceiverAddressDetails();
            if (dr.HasRows)
            {
                dr.Read();
                // The ID comes from the argument rather than column 0, which holds the same value
                // because of the WHERE clause.
                ReceiverAddressDetails.ReceiverAddressID = receiverAddressID;
                // Columns are read by ordinal in SELECT order. GetString throws on NULL, so every
                // text column, AddressID included, must hold a value.
                ReceiverAddressDetails.ReceiverName = dr.GetString(1);
                ReceiverAddressDetails.ReceiverAddress = dr.GetString(2);
                ReceiverAddressDetails.ReceiverZip = dr.GetString(3);
                ReceiverAddressDetails.ReceiverPhone = dr.GetString(4);
                ReceiverAddressDetails.ReceiverMobile = dr.GetString(5);
                ReceiverAddressDetails.MemberID = dr.GetInt32(6);
                ReceiverAddressDetails.AddressID = dr.GetString(7);
            }
            dr.Close();

            return ReceiverAddressDetails;
        }

        #endregion

        #region Add Update Delete
        /// <summary>
        /// 添加会员收货地
        /// </summary>
        /// <param name="receiverName">收货人姓名</param>
        /// <param name="receiverAddress">地址</param>
        /// <param name="receiverZip">邮编</param>
        /// <param name="receiverPhone">电话</param>
        /// <param name="receiverMobile">手机</param>
        /// <param name="memberID">会员编号</param>
        /// <param name="addressID">地区</param>
        /// <returns>成功则返回新加记录的编号，失败则返回-1</returns>
        public int AddReceiverAddress(string receiverName, string receiverAddress, string receiverZip, string receiverPhone, string receiverMobile, int memberID,string addressID)
        {
            // The new ID is the current maximum plus one. When the scalar's string form is empty,
            // as a NULL maximum on an empty table gives, the first ID is 1.
            string strSql = "SELECT Max(ReceiverAddressID) + 1 FROM ReceiverAddress";
            string maxReceiverAddressID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
            int receiverAddressID = Int32.Parse(maxReceiverAddressID == "" ? "1" : maxReceiverAddressID.ToString());

            // Only the INSERT is guarded, and its failure returns -1. A failure in the ID lookup
            // above throws instead.
            try
            {
                // memberID goes in as a bare number. Every text value is quoted, with its quotes
                // doubled.
                strSql = "INSERT INTO ReceiverAddress (ReceiverAddressID,ReceiverName,ReceiverAddress,ReceiverZip,ReceiverPhone,ReceiverMobile,MemberID,AddressID) VALUES (" + receiverAddressID
                    + ",'" + receiverName.Replace("'", "''") + "','" + receiverAddress.Replace("'", "''") + "','" + receiverZip.Replace("'", "''") + "','" + receiverPhone.Replace("'", "''")
                    + "','" + receiverMobile.Replace("'", "''") + "'," + memberID + ",'" + addressID.Replace("'", "''") + "')";

                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                receiverAddressID = -1;
            }
            return receiverAddressID;
        }

        /// <summary>
        /// 修改会员收货地
        /// </summary>
        /// <param name="receiverAddressID">会员收货地编号</param>
        /// <param name="receiverName">收货人姓名</param>
        /// <param name="receiverAddress">地址</param>
        /// <param name="receiverZip">邮编</param>
        /// <param name="receiverPhone">电话</param>
        /// <param name="receiverMobile">手机</param>
        /// <param name="memberID">会员编号</param>
        /// <param name="addressID">地区</param>
        /// <returns>成功则返回1，失败则返回-1，0表示没有执行修改</returns>
        public int UpdateReceiverAddress(int receiverAddressID, string receiverName, string receiverAddress, string receiverZip, string receiverPhone, string receiverMobile, int memberID,string addressID)
        {
            // All columns are rewritten, MemberID included, so an update can move an address to
            // another member. Callers pass the full record.
            string strSql = "UPDATE ReceiverAddress SET ReceiverName = '" + receiverName.Replace("'", "''") + "',ReceiverAddress = '"
                + receiverAddress.Replace("'", "''") + "',ReceiverZip = '" + receiverZip.Replace("'", "''") + "',ReceiverPhone = '"
                + receiverPhone.Replace("'", "''") + "',ReceiverMobile = '" + receiverMobile.Replace("'", "''") + "',MemberID = " + memberID
                + ",AddressID = '" + addressID.Replace("'", "''") + "' WHERE ReceiverAddressID = " + receiverAddressID;

            int ret = 0;

            try
            {
                // Gives the affected row count, 0 when no address has that ID, or -1 on any
                // exception.
                ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                ret = -1;
            }

            return ret;
        }

        /// <summary>
        /// 删除会员收货地
        /// </summary>
        /// <param name="receiverAddressID">会员收货地编号</param>
        /// <returns>成功则返回1，失败则返回-1，0表示没有可删除的记录</returns>
        public int DeleteReceiverAddress(int receiverAddressID)
        {
            string strSql = "DELETE FROM ReceiverAddress WHERE ReceiverAddressID = " + receiverAddressID;
            int ret = 0;
            try
            {
                // Gives the number of rows deleted (0 when the ID is absent), or -1 on any
                // exception.
                ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// 取得会员的收货地数量
        /// </summary>
        /// <param name="memberID">会员编号</param>
        /// <returns>数量</returns>
        public int GetMemberAddressCount(int memberID)
        {
            // COUNT(MemberID) skips NULLs, but the WHERE clause already requires MemberID to equal
            // the given number. The result therefore matches GetReceiverAddressCount for the same
            // member.
            string strSql = "SELECT COUNT(MemberID) FROM ReceiverAddress where MemberID = " + memberID;

            int count = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
            return count;
        }
    }
}
