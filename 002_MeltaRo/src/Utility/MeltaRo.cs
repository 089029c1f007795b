/*
 * Data-access classes for advertisements, advertisement categories, administrators and advance
 * payments build SQL text commands and pass them to MeltaRoDB with its shared connection string.
 * List methods hand back an open SqlDataReader or a DataTable. Detail methods read one row into a
 * matching Details object of public fields and leave that object at its defaults when no row
 * matches. Add methods take the current maximum key plus one as the new key and then insert.
 * Failures in the write step are caught and turned into -1, or ignored for the status change,
 * instead of being thrown.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Utility;
namespace MeltaRo.Utility
{
	/// <summary>
	/// 广告管理DB
	/// </summary>
	public class ADDB
	{

		/// <summary>
		/// 取得所有广告
		/// </summary>
		public SqlDataReader GetAllADs()
		{
            // Rows come back in ascending ADID order; the reader is returned still open, so the
            // caller reads it and closes it.
            string sqlStat = "SELECT * FROM AD ORDER BY ADID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}

		/// <summary>
		/// 按广告类型取得广告
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public SqlDataReader GetADs(int type)
		{
            // The int type goes straight into the filter text, so only whole-number values can
            // reach the WHERE clause here.
            string sqlStat = "SELECT * FROM AD WHERE AdType = " + type + " ORDER BY ADID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}
		/// <summary>
		/// 按广告类型和是否启用取得广告
		/// </summary>
		/// <param name="type">广告类型ID</param>
		/// <param name="isOpen">值为True或False</param>
		/// <returns></returns>
		public SqlDataReader GetADs(int type, bool isOpen)
		{
            // The bool is mapped to 1 or 0 to match the IsOpen column, e.g. GetADs(3, true)
            // filters AdType = 3 AND IsOpen = 1.
            string sqlStat = "SELECT * FROM AD WHERE AdType = " + type + " AND IsOpen = " + (isOpen?1:0) + " ORDER BY ADID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}
		/// <summary>
		/// 取得广告详细
		/// </summary>
		/// <param name="aDID"></param>
		/// <returns></returns>
		public ADDetails GetADDetails(int aDID)
		{
            // The column order in this SELECT fixes the ordinals read below; adding or reordering
            // a column means shifting every Get call that follows.
            string sqlStat = "SELECT ADID,[Name],Content,ADWidth,ADHight,ADTop,ADLeft,IsOpen,AdType FROM AD WHERE ADID =" + aDID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			ADDetails rv = new ADDetails();
			// When no row matches, the empty object is still returned with ADID 0, Name and
			// Content null and IsOpen false, so callers can test ADID to tell a miss.
			if (reader.HasRows)
			{
				// Only the first matching row is read.
				reader.Read();
				rv.ADID		= aDID;
				// GetString and GetInt32 throw on database nulls, so each of these columns has to
				// hold a value for the read to succeed.
				rv.Name		= reader.GetString(1);
				rv.Content		= reader.GetString(2);
				rv.ADWidth		= reader.GetInt32(3);
				rv.ADHight		= reader.GetInt32(4);
				rv.ADTop		= reader.GetInt32(5);
				rv.ADLeft		= reader.GetInt32(6);
				// IsOpen becomes true only when the column's text form is exactly "1"; any other
				// text gives false.
				rv.IsOpen		= reader.GetValue(7).ToString() == "1" ? true : false;
				rv.AdType		= reader.GetInt32(8);
			}
			// The reader is closed here because, unlike the list methods, it is not handed back to
			// the caller.
			reader.Close();
			return rv;
		}

		/// <summary>
		/// 添加广告
		/// </summary>
		/// <param name="name"></param>
		/// <param name="content"></param>
		/// <param name="aDWidth"></param>
		/// <param name="aDHight"></param>
		/// <param name="aDTop"></param>
		/// <param name="aDLeft"></param>
		/// <param name="isOpen"></param>
		/// <param name="adType"></param>
		/// <returns></returns>
		public int AddAD(string name, string content, int aDWidth, int aDHight, int aDTop, int aDLeft, bool isOpen, int adType)
		{
			// The new key is computed in SQL as the largest existing ADID plus one.
			string sqlStat = "SELECT Max(ADID) + 1 FROM AD";
            string maxid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null).ToString();
            // If the table holds ADIDs up to 41 the scalar text is "42" and id is 42; an empty
            // result string falls back to id 1.
            int id = int.Parse((maxid == "") ? "1" : maxid.ToString());

            // Single quotes in the strings are doubled so that, for example, O'Neil is written as
            // O''Neil inside the quoted literal; isOpen is written as 1 or 0.
            sqlStat = "INSERT INTO AD (ADID,[Name],Content,ADWidth,ADHight,ADTop,ADLeft,IsOpen,AdType) VALUES ("+id+",'"+name.Replace("'", "''")+"','"+content.Replace("'", "''")+"',"+aDWidth+","+aDHight+","+aDTop+","+aDLeft+","+(isOpen?"1":"0")+","+adType+")";

			try 
			{
				// Any exception from the insert is caught below, but one from the key lookup above
				// is not and reaches the caller.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				// A failed insert replaces the chosen id with -1, so the caller gets either the
				// new ADID or -1.
				id = -1;
			}
			return id;
		}
		/// <summary>
		/// 更新广告
		/// </summary>
		/// <param name="aDID"></param>
		/// <param name="name"></param>
		/// <param name="content"></param>
		/// <param name="aDWidth"></param>
		/// <param name="aDHight"></param>
		/// <param name="aDTop"></param>
		/// <param name="aDLeft"></param>
		/// <param name="isOpen"></param>
		/// <returns></returns>
		public int UpdateAD(int aDID, string name, string content, int aDWidth, int aDHight, int aDTop, int aDLeft, bool isOpen)
		{
			int retval = 0;
            // AdType is not in the SET list, so an update never moves an ad to another type.
            string sqlStat = "UPDATE AD SET [Name] = '"+name.Replace("'", "''")+"',Content = '"+content.Replace("'", "''")+"',ADWidth = "+aDWidth+",ADHight = "+aDHight+",ADTop = "+aDTop+",ADLeft = "+aDLeft+",IsOpen = "+(isOpen?"1":"0")+" WHERE ADID = " + aDID;

			try 
			{
				// The result is the number of rows changed, so 0 means no ad had that ADID and -1
				// means the command failed.
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 删除广告
		/// </summary>
		/// <param name="aDID"></param>
		/// <returns></returns>
		public int DeleteAD(int aDID)
		{
			int retval = 0;
            string sqlStat = "DELETE FROM AD WHERE ADID = " + aDID;

			try 
			{
				// A return of 0 means nothing matched; -1 means the delete threw.
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 变更广告的启用状态
		/// </summary>
		/// <param name="adID"></param>
		/// <param name="newStatus"></param>
		public void ChangeInNavStatus(int adID, int newStatus)
		{
			// newStatus is written into IsOpen as given; GetADDetails reads the ad back as open
			// only when this value is 1.
			string sqlStat = "UPDATE AD SET IsOpen =" + newStatus + " WHERE ADID = " + adID;
			try 
			{
				// Errors are swallowed and the method returns nothing, so the caller cannot tell
				// whether the status changed.
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			}
			catch {}
		}

		/// <summary>
		/// 按照广告类型进行删除
		/// </summary>
		/// <param name="adcategoryID"></param>
		/// <returns></returns>
		public int DeleteADByADCategoryID(int adcategoryID)
		{
			int retval = 0;
            // Removes every ad of the given AdType at once and returns how many were deleted.
            string sqlStat = "DELETE FROM AD WHERE AdType = " + adcategoryID;

			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 通过广告ID确定广告类型
		/// </summary>
		/// <param name="adID"></param>
		/// <returns></returns>
		public int GetADCategoryIDByAdid(int adID)
		{
			int retval = 0;
            string sqlStat = "SELECT AdType FROM AD WHERE ADID = " + adID;

			try 
			{
				object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
				// The scalar is parsed as an int; if the lookup throws or its result cannot be
				// parsed, -1 comes back.
				retval = int.Parse(obj.ToString());
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

    }
	/// <summary>
	/// ADCategoryDetails 的摘要说明
	/// </summary>
	public class ADCategoryDetails
	{
		/// <summary>
		/// Plain holder filled by GetADCategoryDetails; all three fields keep their defaults when
		/// no category row is found.
		/// </summary>
		public int ADCategoryID;
		public string ADCategoryName;
		public string ADCategoryDesc;

        public ADCategoryDetails()
		{

		}
    }
	/// <summary>
	/// 广告类型管理DB
	/// </summary>
	public class ADCategoryDB
	{
		/// <summary>
		/// 取得所有广告类型
		/// </summary>
		public SqlDataReader GetADCategorys()
		{
			// The category with ID 8 is left out of this list.
			string sqlStat = "SELECT * FROM ADCategory where ADCategoryID <> 8 ORDER BY ADCategoryID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}

        /// <summary>
        /// 取得所有广告类型
        /// </summary>
        public SqlDataReader GetADCategoryss()
        {
            // Same list as GetADCategorys but with ID 1 also left out, so IDs 1 and 8 never
            // appear.
            string sqlStat = "SELECT * FROM ADCategory where ADCategoryID <> 8 and ADCategoryID <> 1 ORDER BY ADCategoryID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
        }
		/// <summary>
		/// 取得广告类型详细
		/// </summary>
		/// <param name="aDCategoryID"></param>
		/// <returns></returns>
		public ADCategoryDetails GetADCategoryDetails(int aDCategoryID)
		{
			string sqlStat = "SELECT ADCategoryID,ADCategoryName,ADCategoryDesc FROM ADCategory WHERE	ADCategoryID = " + aDCategoryID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			// As with ads, a missing row yields an object whose ADCategoryID stays 0 and whose
			// strings stay null.
			ADCategoryDetails rv = new ADCategoryDetails();
			if (reader.HasRows)
			{
				reader.Read();
				rv.ADCategoryID		= aDCategoryID;
				rv.ADCategoryName		= reader.GetString(1);
				rv.ADCategoryDesc		= reader.GetString(2);
			}
			reader.Close();
			return rv;
		}

		/// <summary>
		/// 添加广告类型
		/// </summary>
		/// <param name="aDCategoryName"></param>
		/// <param name="aDCategoryDesc"></param>
		/// <returns></returns>
		public int AddADCategory(string aDCategoryName, string aDCategoryDesc)
		{
			// Same max-plus-one key choice as the ad insert: an empty table gives 1, otherwise one
			// past the largest ADCategoryID.
			string sqlStat = "SELECT Max(ADCategoryID) + 1 FROM ADCategory";
            string maxid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null).ToString();
            int id = int.Parse((maxid == "") ? "1" : maxid.ToString());

            // Name and description go in as named parameters while the computed id is
            // concatenated; a null string is stored as an empty one.
            sqlStat = "INSERT INTO ADCategory (ADCategoryID,ADCategoryName,ADCategoryDesc) VALUES (" + id + ",@ADCategoryName,@ADCategoryDesc)";
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@ADCategoryName", aDCategoryName ?? ""),
                new SqlParameter("@ADCategoryDesc", aDCategoryDesc ?? "")
            };
			
			try 
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, parms);
			} 
			catch 
			{
				id = -1;
			}
			return id;
		}

		/// <summary>
		/// 更新广告类型
		/// </summary>
		/// <param name="aDCategoryID"></param>
		/// <param name="aDCategoryName"></param>
		/// <param name="aDCategoryDesc"></param>
		/// <returns></returns>
		public int UpdateADCategory(int aDCategoryID, string aDCategoryName, string aDCategoryDesc)
		{
			int retval = 0;
			// Uses the same parameter names as the insert, with null values again replaced by
			// empty strings.
			string sqlStat = "UPDATE ADCategory SET	ADCategoryName = @ADCategoryName,ADCategoryDesc = @ADCategoryDesc WHERE ADCategoryID = " + aDCategoryID;
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@ADCategoryName", aDCategoryName ?? ""),
                new SqlParameter("@ADCategoryDesc", aDCategoryDesc ?? "")
            };
			
			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, parms);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 删除广告类型
		/// </summary>
		/// <param name="aDCategoryID"></param>
		/// <returns></returns>
		public int DeleteADCategory(int aDCategoryID)
		{
			int retval = 0;
            // Removes only the category row; ads that still carry this AdType are left alone
            // unless DeleteADByADCategoryID is called as well.
            string sqlStat = "DELETE FROM ADCategory WHERE ADCategoryID = " + aDCategoryID;

			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

    }
	/// <summary>
	/// AdminDetails 的摘要说明
	/// </summary>
	public class AdminDetails
	{
		/// <summary>
		/// Filled by GetAdminDetails; a missing row leaves AdminID and MemberID at 0 and Power
		/// null.
		/// </summary>
		public int AdminID;
		public int Flag;
		public string Power;
		public int MemberID;

        public AdminDetails()
		{

		}
    }
	/// <summary>
	/// 管理员管理DB
	/// </summary>
	public class AdminDB
	{
		/// <summary>
		/// 取得所有管理员
		/// </summary>
		public SqlDataReader GetAdmins()
		{
			string sqlStat = "SELECT * FROM Admin ORDER BY AdminID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}

		/// <summary>
		/// 取得普通管理员
		/// </summary>
		public SqlDataReader GetNormalAdmins()
		{
			// Returns only admins whose Flag equals 1.
			string sqlStat = "SELECT * FROM Admin WHERE Flag = 1 ORDER BY AdminID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}


		/// <summary>
		/// 取得管理员详细信息
		/// </summary>
		/// <param name="adminID"></param>
		/// <returns></returns>
		public AdminDetails GetAdminDetails(int adminID)
		{
			string sqlStat = "SELECT AdminID,Flag,Power,MemberID FROM Admin WHERE AdminID = " + adminID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			AdminDetails rv = new AdminDetails();
			if (reader.HasRows)
			{
				reader.Read();
				rv.AdminID		= adminID;
				rv.Flag		= reader.GetInt32(1);
				// Power is read as a string, and GetString throws if the stored value is null.
				rv.Power		= reader.GetString(2);
				rv.MemberID		= reader.GetInt32(3);
			}
			reader.Close();
			return rv;
		}

		/// <summary>
		/// 添加管理员
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="power"></param>
		/// <param name="memberID"></param>
		/// <returns></returns>
		public int AddAdmin(int flag, string power, int memberID)
		{
			// The new AdminID is one past the current maximum, or 1 for an empty table.
			string sqlStat = "SELECT Max(AdminID) + 1 FROM Admin";
            string maxid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null).ToString();
            int id = int.Parse((maxid == "") ? "1" : maxid.ToString());

			// Only power is a quoted string with doubled quotes; flag and memberID are written as
			// plain numbers.
			sqlStat = "INSERT INTO Admin (AdminID,Flag,Power,MemberID) VALUES (" + id + "," + flag + ",'" + power.Replace("'", "''") + "'," + memberID + ")";
			
			try 
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				id = -1;
			}
			return id;
		}

		/// <summary>
		/// 更新管理员权限
		/// </summary>
		/// <param name="adminID"></param>
		/// <param name="power"></param>
		/// <returns></returns>
		public int UpdateAdminPower(int adminID, string power)
		{
			int retval = 0;
			// Changes only the Power column, leaving Flag and MemberID as they were.
			string sqlStat = "UPDATE Admin SET	Power = '" + power.Replace("'", "''") + "' WHERE AdminID = " + adminID;
			
			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 更新管理员
		/// </summary>
		/// <param name="adminID"></param>
		/// <param name="flag"></param>
		/// <param name="power"></param>
		/// <param name="memberID"></param>
		/// <returns></returns>
		public int UpdateAdmin(int adminID, int flag, string power, int memberID)
		{
			int retval = 0;
			// Rewrites Flag, Power and MemberID together for one admin and returns the number of
			// rows changed.
			string sqlStat = "UPDATE Admin SET	Flag = " + flag + ",Power = '" + power.Replace("'", "''") + "',MemberID = " + memberID + " WHERE AdminID = " + adminID;
			
			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 删除管理员
		/// </summary>
		/// <param name="adminID"></param>
		/// <returns></returns>
		public int DeleteAdmin(int adminID)
		{
			int retval = 0;
            string sqlStat = "DELETE FROM Admin WHERE AdminID = " + adminID;

			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 取得指定会员的管理员记录数
		/// </summary>
		/// <returns></returns>
		public int GetAdminCount(int memberID)
		{
			// Counts the admin rows linked to one member.
			String sqlStat = "SELECT COUNT(*) FROM Admin WHERE MemberID = " + memberID;
			int retval = 0;
			try 
			{
				object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
				retval = int.Parse(obj.ToString());
			} 
			catch 
			{
                // Unlike the write methods, a failure here yields 0, the same value as a member
                // with no admin rows.
                retval = 0;
			}
			return retval;
		}

    }
	/// <summary>
	/// AdvancePaymentDetails 的摘要说明
	/// </summary>
	public class AdvancePaymentDetails
	{
		/// <summary>
		/// Filled by GetAdvancePaymentDetails; without a matching row the amount is 0, the strings
		/// are null and AddTime is DateTime.MinValue.
		/// </summary>
		public int AdvancePaymentID;
		public int MemberID;
		public decimal AdvancePayment;
		public string Remark;
		public string WorkPeople;
		public DateTime AddTime;

        public AdvancePaymentDetails()
		{

		}

    }
	/// <summary>
	/// 预收款管理
	/// </summary>
	public class AdvancePaymentDB
	{
		/// <summary>
		/// 取得所有预收款
		/// </summary>
		public SqlDataReader GetAdvancePayments()
		{
			string sqlStat = "SELECT * FROM AdvancePayment ORDER BY AdvancePaymentID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}

		/// <summary>
		/// 取得预收款详细
		/// </summary>
		/// <param name="advancePaymentID"></param>
		/// <returns></returns>
		public AdvancePaymentDetails GetAdvancePaymentDetails(int advancePaymentID)
		{
			string sqlStat = "SELECT AdvancePaymentID,MemberID,AdvancePayment,Remark,WorkPeople,AddTime FROM AdvancePayment WHERE	AdvancePaymentID = " + advancePaymentID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			AdvancePaymentDetails rv = new AdvancePaymentDetails();
			if (reader.HasRows)
			{
				reader.Read();
				rv.AdvancePaymentID		= advancePaymentID;
				rv.MemberID		= reader.GetInt32(1);
				// The amount column is read with GetDecimal, so it has to be stored as a
				// decimal-compatible SQL type.
				rv.AdvancePayment		= reader.GetDecimal(2);
				rv.Remark		= reader.GetString(3);
				rv.WorkPeople		= reader.GetString(4);
				rv.AddTime		= reader.GetDateTime(5);
			}
			reader.Close();
			return rv;
		}

		/// <summary>
		/// 添加预收款
		/// </summary>
		/// <param name="memberID"></param>
		/// <param name="advancePayment"></param>
		/// <param name="remark"></param>
		/// <param name="workPeople"></param>
		/// <param name="addTime"></param>
		/// <returns></returns>
		public int AddAdvancePayment(int memberID, decimal advancePayment, string remark, string workPeople, DateTime addTime)
		{
			// The new AdvancePaymentID is one past the current maximum, or 1 when the table is
			// empty.
			string sqlStat = "SELECT Max(AdvancePaymentID) + 1 FROM AdvancePayment";
            string maxid = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null).ToString();
            int id = int.Parse((maxid == "") ? "1" : maxid.ToString());

            // addTime is written with the "s" format, yyyy-MM-ddTHH:mm:ss, and the decimal amount
            // is written unquoted as its string form.
            sqlStat = "INSERT INTO AdvancePayment (AdvancePaymentID,MemberID,AdvancePayment,Remark,WorkPeople,AddTime) VALUES (" + id + "," + memberID + "," + advancePayment + ",'" + remark.Replace("'", "''") + "','" + workPeople.Replace("'", "''") + "','" + addTime.ToString("s") + "')";
			
			try 
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				id = -1;
			}
			return id;
		}

		/// <summary>
		/// 更新预收款
		/// </summary>
		/// <param name="advancePaymentID"></param>
		/// <param name="memberID"></param>
		/// <param name="advancePayment"></param>
		/// <param name="remark"></param>
		/// <param name="workPeople"></param>
		/// <param name="addTime"></param>
		/// <returns></returns>
		public int UpdateAdvancePayment(int advancePaymentID, int memberID, decimal advancePayment, string remark, string workPeople, DateTime addTime)
		{
			// Every column except the key is rewritten from the arguments, using the same quoting
			// and date format as the insert.
			string sqlStat = "UPDATE AdvancePayment SET	MemberID = " + memberID + ",AdvancePayment = " + advancePayment + ",Remark = '" + remark.Replace("'", "''") + "',WorkPeople = '" + workPeople.Replace("'", "''") + "',AddTime = '" + addTime.ToString("s") + "' WHERE AdvancePaymentID = " + advancePaymentID;
			int retval = 0;
			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 删除预收款
		/// </summary>
		/// <param name="advancePaymentID"></param>
		/// <returns></returns>
		public int DeleteAdvancePayment(int advancePaymentID)
		{
			int retval = 0;
            string sqlStat = "DELETE FROM AdvancePayment WHERE AdvancePaymentID = " + advancePaymentID;

			try 
			{
				retval = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			} 
			catch 
			{
				retval = -1;
			}
			return retval;
		}

		/// <summary>
		/// 取得所有会员及指定账户余额的信息
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetPayments()
		{
			// Joins each payment to its member, newest payments first, and returns every column
			// from both tables.
			string sqlStat = "SELECT * FROM AdvancePayment,Member WHERE AdvancePayment.MemberID = Member.MemberID ORDER BY AdvancePayment.AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}

		/// <summary>
		/// 取得所有会员及指定账户余额的信息
		/// </summary>
		/// <returns></returns>
		public DataTable GetPaymentsTable()
		{
			// This DataSet is replaced by the one ExecuteDataset returns two lines later.
			DataSet ds = new DataSet();
			// Unlike GetPayments, only the member's Name is added to the payment columns.
			string sqlStat = "SELECT AdvancePayment.*,Member.Name FROM AdvancePayment ,Member WHERE AdvancePayment.MemberID = Member.MemberID ORDER BY AdvancePayment.AddTime DESC";
			ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			// Only the first table of the result set is returned.
			return ds.Tables[0];
		}

		/// <summary>
		/// 取得指定会员及指定账户余额的信息
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetPayments(int memberID)
		{
			// Same join as GetPayments, narrowed to one member; the numeric ID is placed directly
			// in the filter.
			string sqlStat = "SELECT * FROM AdvancePayment,Member WHERE AdvancePayment.MemberID = Member.MemberID AND Member.MemberID = " + memberID + " ORDER BY AdvancePayment.AddTime DESC";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
		}

		/// <summary>
		/// 取得指定会员及指定账户余额的信息
		/// </summary>
		/// <returns></returns>
		public DataTable GetPaymentsTable(int memberID)
		{
			string sqlStat = "SELECT AdvancePayment.*,Member.Name FROM AdvancePayment,Member WHERE AdvancePayment.MemberID = Member.MemberID AND Member.MemberID = " + memberID + " ORDER BY AdvancePayment.AddTime DESC";
			DataSet ds = new DataSet();
			ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			return ds.Tables[0];
		}
    }
	/// <summary>
	/// AgencyDrawing 的摘要说明
	/// </summary>
    public class AgencyDrawingDetails
    {
        /// <summary>
        /// Holds one drawing record as public fields; they start at 0, DateTime.MinValue or null
        /// until a caller assigns them.
        /// </summary>
        public int AgencyDrawingID;
        public int MemberID;
        public decimal DrawFinance;
        public decimal Balance;
        public DateTime AddTime;
        public DateTime DisposeTime;
        public string Remark;
        public int Status;
        public AgencyDrawingDetails()
        {
        }
    }
}
