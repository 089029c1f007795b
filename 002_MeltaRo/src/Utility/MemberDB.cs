/*
 * Reads and writes rows of the Member table through the static MeltaRoDB helper, opening no
 * connection or transaction of its own. Every method builds one SQL statement, runs it against
 * MeltaRoDB.ConnectionString and turns the scalar, reader, DataSet or affected-row count into a
 * plain return value. Some statements splice values into the text with single quotes doubled, and
 * others bind SqlParameters. Passwords pass through MeltaRoMD5.MD5Encrypt in AddMember,
 * MemberLogin and the first full UpdateMember overload, so a stored password must match that
 * output for MemberLogin to succeed. GetMemberLastAddress also reads the newest order through
 * OrderDB.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 会员管理相关操作类
	/// 1、会员是否存在
	/// 2、会员登陆
	/// 3、会员信息获取、插入、修改、删除
	/// 4、会员地址管理
	/// </summary>
	public class MemberDB
	{
		/// <summary>
		/// 取得会员最近一个订单的收货地址和收货人信息
		/// </summary>
		/// <param name="memberID">会员编号</param>
		public MemberLastAddress GetMemberLastAddress(int memberID)
		{
			// The highest OrderID for the member counts as the newest order, so this relies on
			// order IDs growing over time.
			string sql = "SELECT TOP 1 OrderID FROM Orders WHERE MemberID = " + memberID + " Order By OrderID DESC";
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			MemberLastAddress address = new MemberLastAddress();

			// A null scalar is the case where no order row came back; every field is then filled
			// with an empty string rather than left null, so callers can bind the result directly.
			if(obj == null)
			{
				address.BuyerName = "";
				address.BuyerPhone = "";
				address.BuyerEmail = "";
				address.BuyerAddress = "";
				address.BuyerPostalcode = "";
				address.ReceiverName = "";
				address.ReceiverPhone = "";
				address.ReceiverEmail = "";
				// The receiver address default is two commas, not an empty string like the other
				// fields, so code that splits or parses this field gets the same shape whether or
				// not an order exists.
				address.ReceiverAddress = ",,";
				address.ReceiverPostalcode = "";
			}
			else
			{
				OrderDB orderBD = new OrderDB();
				// The scalar is turned into text and parsed back to int before being handed to
				// OrderDB.GetOrderDetails; every address field is then copied from that order.
				OrderDetails od = orderBD.GetOrderDetails(int.Parse(obj.ToString()));
				address.BuyerName = od.BuyerName;
				address.BuyerPhone = od.BuyerPhone;
				address.BuyerEmail = od.BuyerEmail;
				address.BuyerAddress = od.BuyerAddress;
				address.BuyerPostalcode = od.BuyerPostalcode;
				address.ReceiverName = od.ReceiverName;
				address.ReceiverPhone = od.ReceiverPhone;
				address.ReceiverEmail = od.ReceiverEmail;
				address.ReceiverAddress = od.ReceiverAddress;
				address.ReceiverPostalcode = od.ReceiverPostalcode;
			}

			return address;
		}

		/// <summary>
		/// 查询指定用户名是否已存在
		/// </summary>
		/// <param name="name">要查询的用户名,此用户名将在查询前被过滤</param>
		/// <returns>如果存在则返回<c>true</c>,否则返回<c>false</c></returns>
		public bool MemberNameExist(string name)
		{
			// Only rows with Status above 0 are counted, so a name held by a member whose status
			// is 0 or negative is reported as free. Single quotes are doubled so that a name like
			// O'Neil stays inside the literal.
			string sql = "SELECT COUNT(MemberID) FROM Member WHERE [Name] = '" + name.Replace("'", "''") + "' And Status > 0";
			// COUNT always returns exactly one row, so the direct cast to int gets a number even
			// when nothing matches.
			int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			return count > 0;
		}

		/// <summary>
		/// 指定用户名是否已存在
		/// </summary>
		/// <param name="name">要查询的用户名,此用户名将在查询前被过滤</param>
		/// <param name="memberID">要排除的会员编号</param>
		/// <returns>如果存在则返回<c>true</c>,否则返回<c>false</c></returns>
		public bool MemberNameExist(string name, int memberID)
		{
			// Meant for editing an existing member: the member's own row is excluded, so keeping
			// one's current name does not count as a clash. Example: member 7 named Tom saving Tom
			// again gives a count of 0.
			string sql = "SELECT COUNT(MemberID) FROM Member WHERE [Name] = '" + name.Replace("'", "''") + "' AND MemberID <> " + memberID + " And Status > 0";
			int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			return count > 0;
		}

		/// <summary>
		/// 查询指定E-Mail地址是否已存在
		/// </summary>
		/// <param name="email">要查询的E-Mail</param>
		/// <returns>如果存在则返回<c>true</c>,否则返回<c>false</c></returns>
		public bool MemberEmailExist(string email)
		{
			// Follows the same Status above 0 rule as the name check, so an email on an inactive
			// row is reported as unused.
			string sql = "SELECT COUNT(MemberID) FROM Member WHERE Email = '" + email.Replace("'", "''") + "' And Status > 0";
			int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			return count > 0;
		}

		/// <summary>
		/// 指定E-Mail地址是否已存在
		/// </summary>
		/// <param name="email">要查询的E-Mail</param>
		/// <param name="memberID">要排除的会员编号</param>
		/// <returns>如果存在则返回<c>true</c>,否则返回<c>false</c></returns>
		public bool MemberEmailExist(string email, int memberID)
		{
			// Excludes the given member's own row, so a member re-saving an unchanged email is not
			// treated as a duplicate.
			string sql = "SELECT COUNT(MemberID) FROM Member WHERE Email = '" + email.Replace("'", "''") + "' AND MemberID <> " + memberID + " And Status > 0";
			int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			return count > 0;
		}

		/// <summary>
		/// 会员登陆
		/// </summary>
		/// <param name="name">登陆名</param>
		/// <param name="password">密码</param>
		/// <returns>成功返回会员编号,登陆失败返回0</returns>
		public int MemberLogin(string name, string password)
		{
			MeltaRoMD5 md5 = new MeltaRoMD5();
			// The plain password is replaced by the MD5Encrypt output before the query, so the
			// Password column is compared against that form.
			password = md5.MD5Encrypt(password, 16);
			string sql = "SELECT MemberID FROM Member WHERE [Name] = '" + name.Replace("'", "''") + "' AND [Password] = '" + password.Replace("'", "''") + "' AND Status > 0";
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			// A null scalar gives 0; otherwise the first MemberID returned is parsed. Members
			// whose Status is 0 or lower cannot log in because of the Status filter.
			return obj != null ? int.Parse(obj.ToString()) : 0;
		}

		/// <summary>
		/// 会员登陆
		/// </summary>
		/// <param name="name">登陆名</param>
		/// <param name="password">密码</param>
		/// <returns>成功返回会员编号,登陆失败返回0</returns>
		public int MemberLoginDecrypt(string name, string password)
		{
			// Unlike MemberLogin, the password is compared exactly as passed, so the caller must
			// already hold the stored form of the password.
			string sql = "SELECT MemberID FROM Member WHERE [Name] = '" + name.Replace("'", "''") + "' AND [Password] = '" + password.Replace("'", "''") + "' AND Status > 0";
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			return obj != null ? int.Parse(obj.ToString()) : 0;
		}

		/// <summary>
		/// 取得会员数据集
		/// </summary>
		/// <returns>包含会员数据的数据集<c>DataSet</c></returns>		
		public DataSet GetMembers()
		{
			// Returns every row, whatever its Status, ordered by ascending MemberID.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Member ORDER BY MemberID");
			return ds;
		}

		/// <summary>
		/// 取得会员详细信息
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <returns>返回会员详细信息实体<c>MemberDetails</c></returns>
		public MemberDetails GetMemberDetails(int memberID)
		{
			string sql = "SELECT MemberID,[Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,RealName,NickName,QQ,ICQ,MSN,Phone,Mobile,Zip,Address,Question,Answer,Sex,Birthday,LastLog,LogTimes,Photo,Introduction,AdvancePayment,Score,Status,Code,Finance,AddressID FROM Member WHERE MemberID = " + memberID;
			// The reader is read by column position, so the SELECT list order must stay in step
			// with the index numbers used below.
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			MemberDetails memberDetails = new MemberDetails();

			// When no row matches, the returned MemberDetails is left at its default values,
			// MemberID included, so callers cannot tell a missing member from an empty one except
			// by checking those fields.
			if(reader.HasRows)
			{
				reader.Read();

				memberDetails.MemberID = memberID;
				memberDetails.Name = reader.GetString(1);
				memberDetails.Password = reader.GetString(2);
				memberDetails.Email = reader.GetString(3);
				// The flag becomes true only when the column's text form is exactly "1"; any other
				// text gives false.
				memberDetails.HideEmail = reader.GetValue(4).ToString() == "1" ? true : false;
				// The typed Get calls need non-null values of the matching type, so a NULL or
				// differently typed column in this row makes the method throw before the reader is
				// closed.
				memberDetails.GroupId = reader.GetString(5);
				memberDetails.Remarks = reader.GetString(6);
				memberDetails.AddDate = reader.GetDateTime(7);
				memberDetails.RealName = reader.GetString(8);
				memberDetails.NickName = reader.GetString(9);
				memberDetails.QQ = reader.GetString(10);
				memberDetails.ICQ = reader.GetString(11);
				memberDetails.MSN = reader.GetString(12);
				memberDetails.Phone = reader.GetString(13);
				memberDetails.Mobile = reader.GetString(14);
				memberDetails.Zip = reader.GetString(15);
				memberDetails.Address = reader.GetString(16);
				memberDetails.Question = reader.GetString(17);
				memberDetails.Answer = reader.GetString(18);
				// Sex is derived the same way as HideEmail, from the column's text compared with
				// "1".
				memberDetails.Sex = reader.GetValue(19).ToString() == "1" ? true : false;
				memberDetails.Birthday = reader.GetDateTime(20);
				memberDetails.LastLog = reader.GetDateTime(21);
				memberDetails.LogTimes = reader.GetInt32(22);
				memberDetails.Photo = reader.GetString(23);
				memberDetails.Introduction = reader.GetString(24);
				memberDetails.AdvancePayment = reader.GetDecimal(25);
				memberDetails.Score = reader.GetInt32(26);
				memberDetails.Status = reader.GetInt32(27);
				memberDetails.Code = reader.GetString(28);
				memberDetails.Finance = reader.GetDecimal(29);
				memberDetails.AddressID = reader.GetString(30);

			}

			// The reader is closed on both the found and not-found paths before the entity is
			// returned.
			reader.Close();
			return memberDetails;
		}

		/// <summary>
		/// 增加会员
		/// </summary>
		/// <returns>新增会员编号,执行失败返回-1</returns>
		public int AddMember(
			string name,
			string password,
			string email,
			bool hideEmail,
			string groupId,
			string remarks,
			DateTime addDate,
			string realName,
			string nickName,
			string qQ,
			string iCQ,
			string mSN,
			string phone,
			string mobile,
			string zip,
			string address,
			string question,
			string answer,
			bool sex,
			DateTime birthday,
			DateTime lastLog,
			int logTimes,
			string photo,
			string introduction,
			decimal advancePayment,
			int score,
			int status,
			string code,
			decimal finance,
			string addressID
			)
		{
			MeltaRoMD5 md5 = new MeltaRoMD5();
			// The password is passed through MD5Encrypt before it is stored, which keeps it
			// comparable by MemberLogin.
			password = md5.MD5Encrypt(password, 16);

			// The next ID is the current maximum plus one. On an empty table the SQL result is
			// NULL, which comes back as DBNull and turns into an empty string.
			string tmpMemberID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(MemberID) + 1 FROM Member").ToString();
			// Example: a maximum of 41 gives "42", so the new member is 42; an empty table gives
			// "" and the first member becomes 1.
			int memberID = int.Parse(tmpMemberID == "" ? "1" : tmpMemberID.ToString());

			// Strings have their single quotes doubled and are wrapped in quotes. Dates use the
			// "s" format, for example 2000-01-31T08:05:00. Flags become 1 or 0, and numbers are
			// written with their default ToString.
			string sql = "INSERT INTO Member (MemberID,[Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,RealName,NickName,QQ,ICQ,MSN,Phone,Mobile,Zip,Address,Question,Answer,Sex,Birthday,LastLog,LogTimes,Photo,Introduction,AdvancePayment,Score,Status,Code,Finance,AddressID) VALUES (" + memberID + ",'" + name.Replace("'", "''") + "','" + password.Replace("'", "''") + "','" + email.Replace("'", "''") + "'," + (hideEmail ? "1" : "0") + ",'" + groupId.Replace("'", "''") + "','" + remarks.Replace("'", "''") + "','" + addDate.ToString("s") + "','" + realName.Replace("'", "''") + "','" + nickName.Replace("'", "''") + "','" + qQ.Replace("'", "''") + "','" + iCQ.Replace("'", "''") + "','" + mSN.Replace("'", "''") + "','" + phone.Replace("'", "''") + "','" + mobile.Replace("'", "''") + "','" + zip.Replace("'", "''") + "','" + address.Replace("'", "''") + "','" + question.Replace("'", "''") + "','" + answer.Replace("'", "''") + "'," + (sex ? "1" : "0") + ",'" + birthday.ToString("s") + "','" + lastLog.ToString("s") + "'," + logTimes + ",'" + photo.Replace("'", "''") + "','" + introduction.Replace("'", "''") + "'," + advancePayment + "," + score + "," + status + ",'" + code.Replace("'", "''") + "'," + finance + ",'" + addressID.Replace("'", "''") + "')"; 

			// Any failure of the insert is caught and reported as -1; the computed ID is not
			// returned in that case.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				memberID = -1;
			}

			return memberID;
		}

		/// <summary>
		/// 增加会员
		/// </summary>
		/// <returns>新增会员编号,执行失败返回-1</returns>
		public int AddMemberPassEncrypted(
			string name,
			string password,
			string email,
			bool hideEmail,
			string groupId,
			string remarks,
			DateTime addDate,
			string realName,
			string nickName,
			string qQ,
			string iCQ,
			string mSN,
			string phone,
			string mobile,
			string zip,
			string address,
			string question,
			string answer,
			bool sex,
			DateTime birthday,
			DateTime lastLog,
			int logTimes,
			string photo,
			string introduction,
			decimal advancePayment,
			int score,
			int status
			)
		{
			// Same max-plus-one numbering as AddMember, with an empty table starting at 1.
			string tmpMemberID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(MemberID) + 1 FROM Member").ToString();
			int memberID = int.Parse(tmpMemberID == "" ? "1" : tmpMemberID.ToString());

			// The password is stored exactly as given, with no MD5Encrypt step. Code, Finance and
			// AddressID are not in the column list, so those columns get whatever the table
			// supplies for omitted columns.
			string sql = "INSERT INTO Member (MemberID,[Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,RealName,NickName,QQ,ICQ,MSN,Phone,Mobile,Zip,Address,Question,Answer,Sex,Birthday,LastLog,LogTimes,Photo,Introduction,AdvancePayment,Score,Status) VALUES (" + memberID + ",'" + name.Replace("'", "''") + "','" + password.Replace("'", "''") + "','" + email.Replace("'", "''") + "'," + (hideEmail ? "1" : "0") + ",'" + groupId.Replace("'", "''") + "','" + remarks.Replace("'", "''") + "','" + addDate.ToString("s") + "','" + realName.Replace("'", "''") + "','" + nickName.Replace("'", "''") + "','" + qQ.Replace("'", "''") + "','" + iCQ.Replace("'", "''") + "','" + mSN.Replace("'", "''") + "','" + phone.Replace("'", "''") + "','" + mobile.Replace("'", "''") + "','" + zip.Replace("'", "''") + "','" + address.Replace("'", "''") + "','" + question.Replace("'", "''") + "','" + answer.Replace("'", "''") + "'," + (sex ? "1" : "0") + ",'" + birthday.ToString("s") + "','" + lastLog.ToString("s") + "'," + logTimes + ",'" + photo.Replace("'", "''") + "','" + introduction.Replace("'", "''") + "'," + advancePayment + "," + score + "," + status + ")"; 

			// As in AddMember, any exception turns the result into -1.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				memberID = -1;
			}

			return memberID;
		}

		/// <summary>
		/// 更新会员信息
		/// </summary>
		/// <returns>改变的记录数,如果失败返回-1</returns>
		public int UpdateMember(
			int memberID,
			string name,
			string password,
			string email,
			bool hideEmail,
			string groupId,
			string remarks,
			DateTime addDate,
			string realName,
			string nickName,
			string qQ,
			string iCQ,
			string mSN,
			string phone,
			string mobile,
			string zip,
			string address,
			string question,
			string answer,
			bool sex,
			DateTime birthday,
			DateTime lastLog,
			int logTimes,
			string photo,
			string introduction,
			int score,
			decimal advancePayment,
			int status,
			string addressID
			)
		{
			MeltaRoMD5 md5 = new MeltaRoMD5();
			// The new password is passed through MD5Encrypt, so callers must pass the plain
			// password. Passing the stored form would hash it a second time.
			password = md5.MD5Encrypt(password, 16);

			// Overwrites every listed column, AddDate and LastLog included. Code and Finance are
			// left untouched. Note that score comes before advancePayment in this parameter list,
			// the reverse of AddMember.
			string sql = "UPDATE Member SET\t[Name] = '" + name.Replace("'", "''") + "',[Password] = '" + password.Replace("'", "''") + "',Email = '" + email.Replace("'", "''") + "',HideEmail = " + (hideEmail ? "1" : "0") + ",GroupId = '" + groupId.Replace("'", "''") + "',Remarks = '" + remarks.Replace("'", "''") + "',AddDate = '" + addDate.ToString("s") + "',RealName = '" + realName.Replace("'", "''") + "',NickName = '" + nickName.Replace("'", "''") + "',QQ = '" + qQ.Replace("'", "''") + "',ICQ = '" + iCQ.Replace("'", "''") + "',MSN = '" + mSN.Replace("'", "''") + "',Phone = '" + phone.Replace("'", "''") + "',Mobile = '" + mobile.Replace("'", "''") + "',Zip = '" + zip.Replace("'", "''") + "',Address = '" + address.Replace("'", "''") + "',Question = '" + question.Replace("'", "''") + "',Answer = '" + answer.Replace("'", "''") + "',Sex = " + (sex ? "1" : "0") + ",Birthday = '" + birthday.ToString("s") + "',LastLog = '" + lastLog.ToString("s") + "',LogTimes = " + logTimes + ",Photo = '" + photo.Replace("'", "''") + "',Introduction = '" + introduction.Replace("'", "''") + "',Score = " + score + ",AdvancePayment = " + advancePayment + ",Status = " + status + ",AddressID = '" + addressID.Replace("'", "''") + "' WHERE MemberID = " + memberID; 
			int result = 0;

			try
			{
				// ExecuteNonQuery's count of affected rows is returned, so 0 means no member has
				// this ID, and -1 means the statement threw.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 更新会员信息
		/// </summary>
		/// <returns>改变的记录数,如果失败返回-1</returns>
		public int UpdateMember(
			int memberID,
			string name,
			string email,
			bool hideEmail,
			string groupId,
			string remarks,
			DateTime addDate,
			string realName,
			string nickName,
			string qQ,
			string iCQ,
			string mSN,
			string phone,
			string mobile,
			string zip,
			string address,
			string question,
			string answer,
			bool sex,
			DateTime birthday,
			DateTime lastLog,
			int logTimes,
			string photo,
			string introduction,
			int score,
			decimal advancePayment,
			int status,
			string addressID
			)
		{
			// Same full update as the overload above but without the Password column, so the
			// stored password is kept as it is.
			string sql = "UPDATE Member SET\t[Name] = '" + name.Replace("'", "''") + "',Email = '" + email.Replace("'", "''") + "',HideEmail = " + (hideEmail ? "1" : "0") + ",GroupId = '" + groupId.Replace("'", "''") + "',Remarks = '" + remarks.Replace("'", "''") + "',AddDate = '" + addDate.ToString("s") + "',RealName = '" + realName.Replace("'", "''") + "',NickName = '" + nickName.Replace("'", "''") + "',QQ = '" + qQ.Replace("'", "''") + "',ICQ = '" + iCQ.Replace("'", "''") + "',MSN = '" + mSN.Replace("'", "''") + "',Phone = '" + phone.Replace("'", "''") + "',Mobile = '" + mobile.Replace("'", "''") + "',Zip = '" + zip.Replace("'", "''") + "',Address = '" + address.Replace("'", "''") + "',Question = '" + question.Replace("'", "''") + "',Answer = '" + answer.Replace("'", "''") + "',Sex = " + (sex ? "1" : "0") + ",Birthday = '" + birthday.ToString("s") + "',LastLog = '" + lastLog.ToString("s") + "',LogTimes = " + logTimes + ",Photo = '" + photo.Replace("'", "''") + "',Introduction = '" + introduction.Replace("'", "''") + "',Score = " + score + ",AdvancePayment = " + advancePayment + ",Status = " + status + ",AddressID = '" + addressID.Replace("'", "''") + "' WHERE MemberID = " + memberID; 
			int result = 0;

			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				result = -1;
			}

			return result;
		}


		/// <summary>
		/// 删除会员
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <returns>改变的记录数, 如果失败返回-1</returns>
		public int DeleteMember(int memberID)
		{
			int result = 0;

			try
			{
				// Returns the number of rows removed: 1 for an existing member, 0 for an unknown
				// ID, -1 when the delete throws.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM Member WHERE MemberID = " + memberID);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 后台管理系统查询取得会员数据集
		/// </summary>
		/// <returns>包含会员数据的数据集<c>DataSet</c></returns>		
		public DataSet GetMembers(string keyword, string key, string memberGroup)
		{
			// Rows with Status -1 and the row with MemberID 2 are always left out of the admin
			// list.
			string sql = "SELECT * FROM Member where Status <> -1 and MemberID != 2";
			// A key of "0" means search across several columns; any other key is taken as one
			// column name. Example: key "Email" and keyword "abc" add "and [Email] like '%' +
			// @keyword + '%'".
			if (key != "0")
			{
				sql = sql + " and " + QuoteColumnName(key) + " like '%' + @keyword + '%'";
				// A memberGroup of "0" means no group filter; any other value limits the rows to
				// that GroupId.
				if (memberGroup != "0") sql = sql + " and GroupId = @memberGroup";
			}
			else
			{
				// With no column chosen, the keyword is matched as a substring against Name,
				// Realname, Email, QQ and MSN.
				sql = sql + " and ([Name] like '%' + @keyword + '%' or Realname like '%' + @keyword + '%' or Email like '%' + @keyword + '%' or QQ like '%' + @keyword + '%' or  MSN like '%' + @keyword + '%')";
				if (memberGroup != "0") sql = sql + " and GroupId = @memberGroup";
			}
			sql = sql + " order by MemberID desc";

			// Both parameters are always bound, even when the text does not use @memberGroup. A
			// null value is sent as an empty string, which makes the LIKE match every row.
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@keyword", (object)keyword ?? string.Empty),
				new SqlParameter("@memberGroup", (object)memberGroup ?? string.Empty)
			};
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql, parms);
			return ds;
		}

		/// <summary>
		/// 将列名作为带方括号的标识符写入查询
		/// </summary>
		private static string QuoteColumnName(string name)
		{
			// Null becomes an empty name, which comes out as "[]". Surrounding spaces are trimmed
			// first.
			string column = (name ?? string.Empty).Trim();
			// One pair of outer brackets is removed so a caller may pass either Name or [Name]. A
			// lone "[" is too short to strip and yields "[[]".
			if (column.Length > 1 && column.StartsWith("[") && column.EndsWith("]"))
				column = column.Substring(1, column.Length - 2);
			// Inner closing brackets are doubled inside the identifier. Example: " [Na]me] " trims
			// to "[Na]me]", strips to "Na]me" and returns "[Na]]me]".
			return "[" + column.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// 更新会员状态
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="status">状态</param>
		public void UpdateMemberStatus(int memberID, int status)
		{
			// Sets Status without checking the row exists, and returns nothing. Status values
			// above 0 are what the name, email and login checks treat as active.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET Status = " + status + " WHERE MemberID=" + memberID);
		}

		/// <summary>
		/// 更新会员预存款
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="payment">金额</param>
		public void UpdateMemberAdvancePayment(int memberID, decimal payment)
		{
			// Adds to the current balance rather than replacing it; a negative payment lowers it.
			// Example: balance 100 with payment -30 gives 70.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET AdvancePayment = AdvancePayment + " + payment + " WHERE MemberID=" + memberID);
		}

		/// <summary>
		/// 更新会员积分
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="score">积分</param>
		public void UpdateMemberScore(int memberID, int score)
		{
			// Adds score to the existing Score, so a negative value deducts points.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET Score = Score + " + score + " WHERE MemberID=" + memberID);
		}

		/// <summary>
		/// 更新会员等级
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="groupId">会员等级</param>
		public void UpdateMemberGroupID(int memberID, string groupId)
		{
			// The group is bound as a parameter and null becomes an empty string. The member ID is
			// an int spliced into the text.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET GroupId = @groupId WHERE MemberID=" + memberID, new SqlParameter[] { new SqlParameter("@groupId", (object)groupId ?? string.Empty) });
		}

		/// <summary>
		/// 更新会员密码
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="pw">密码</param>
		public void UpdatePW(int memberID, string pw)
		{
			// The value is stored exactly as given, with no MD5Encrypt step. For MemberLogin to
			// accept it later, pw must already be the MD5Encrypt output of the plain password.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET [Password] = @pw WHERE MemberID=" + memberID, new SqlParameter[] { new SqlParameter("@pw", (object)pw ?? string.Empty) });
		}
		/// <summary>
		///  更新会员密码
		/// </summary>
		/// <param name="memberName">会员名称</param>
		/// <param name="pw">会员密码</param>
		public void UpdatePW(string memberName, string pw)
		{
			// Quotes in the name are doubled and then the name is trimmed, so " tom " matches the
			// row named tom. Every row with that name is updated, whatever its Status.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET [Password] = @pw WHERE [Name]='" + memberName.Replace("'", "''").Trim() + "'", new SqlParameter[] { new SqlParameter("@pw", (object)pw ?? string.Empty) });
		}

		/// <summary>
		/// 更新会员扩展信息
		/// </summary>
		/// <param name="name">会员名称</param>
		/// <param name="pw">密码</param>
		/// <param name="answer">回答</param>
		/// <param name="question">问题</param>
		/// <param name="icq">ICQ</param>
		/// <param name="msn">MSN</param>
		/// <param name="qq">QQ</param>
		public void UpdateMemberForUpi(string name, string pw, string answer, string question, string icq, string msn, string qq)
		{
			// All values are bound as parameters, and each null is sent as an empty string. As in
			// UpdatePW, the password is written without hashing.
			string sql = "UPDATE Member SET [Password] = @pw, Answer = @answer,Question = @question,ICQ = @icq,MSN = @msn,QQ = @qq WHERE [Name]=@name";
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@pw", (object)pw ?? string.Empty),
				new SqlParameter("@answer", (object)answer ?? string.Empty),
				new SqlParameter("@question", (object)question ?? string.Empty),
				new SqlParameter("@icq", (object)icq ?? string.Empty),
				new SqlParameter("@msn", (object)msn ?? string.Empty),
				new SqlParameter("@qq", (object)qq ?? string.Empty),
				new SqlParameter("@name", (object)name ?? string.Empty)
			};
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, parms);
		}

		/// <summary>
		/// 更新会员扩展信息
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="answer">回答</param>
		/// <param name="question">问题</param>
		/// <param name="icq">ICQ</param>
		/// <param name="msn">MSN</param>
		/// <param name="qq">QQ</param>
		/// <param name="email">Email</param>
		public void UpdateMember(int memberID, string answer, string question, string icq, string msn, string qq, string email)
		{
			// Changes only these six contact and security fields, leaving the password and all
			// other columns as they are.
			string sql = "UPDATE Member SET Email = @email, Answer = @answer,Question = @question,ICQ = @icq,MSN = @msn,QQ = @qq WHERE MemberID=" + memberID; 
			SqlParameter[] parms = new SqlParameter[] {
				new SqlParameter("@email", (object)email ?? string.Empty),
				new SqlParameter("@answer", (object)answer ?? string.Empty),
				new SqlParameter("@question", (object)question ?? string.Empty),
				new SqlParameter("@icq", (object)icq ?? string.Empty),
				new SqlParameter("@msn", (object)msn ?? string.Empty),
				new SqlParameter("@qq", (object)qq ?? string.Empty)
			};
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql, parms);
		}

		/// <summary>
		/// 取得会员数据集(根据用户组)
		/// </summary>
		/// <returns>包含会员数据的数据集<c>DataSet</c></returns>		
		public DataSet GetMembersByGroupID(string groupID)
		{
			// Uses the same exclusions as the admin search, dropping Status -1 and MemberID 2, and
			// lists the newest IDs first.
			string sql = "SELECT * FROM Member where Status <> -1 and MemberID != 2 and GroupId =@groupID ORDER BY MemberID desc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@groupID", (object)groupID ?? string.Empty) });
			return ds;
		}

		/// <summary>
		/// 通过会员名取得会员ID
		/// </summary>
		public int GetMemberIDByName(string name)
		{
			int result = 0;
			try
			{
				// The scalar is unboxed straight to int. Any exception, including that cast
				// failing when no int comes back, gives -1. If several active rows share the name,
				// the first MemberID returned is used.
				result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT MemberID FROM Member WHERE [Name] = @name And Status > 0", new SqlParameter[] { new SqlParameter("@name", (object)name ?? string.Empty) });
			}
			catch
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 获取随机字符串
		/// </summary>
		public string GetMemberRandomPassword(string pwdchars, int pwdlength)
		{
			string password = "";
			int iPwdLength = pwdlength;
			// Each character comes from four random bytes supplied by the cryptographic generator.
			System.Security.Cryptography.RNGCryptoServiceProvider randObj = new System.Security.Cryptography.RNGCryptoServiceProvider();
			byte[] buffer = new byte[4];
			int index;
			// A pwdlength of 0 or less skips the loop and returns an empty string.
			for (int i = 0; i < iPwdLength; i++)
			{
				randObj.GetBytes(buffer);
				// The 32-bit value modulo the alphabet length picks a position. Example: pwdchars
				// "abc" and a value of 7 give 7 % 3 = 1, so 'b'. An empty pwdchars makes the
				// modulo divide by zero and throw.
				index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)pwdchars.Length);
				// Builds the result by string concatenation, one character per pass.
				password += pwdchars[index];
			}
			return password;
		}

		/// <summary>
		/// 取得会员的名称
		/// </summary>
		/// <param name="memberID">会员的编号</param>
		/// <returns>会员的名称</returns>
		public string GetMemberNameByMemberID(int memberID)
		{
			string name = "";
			try
			{
				// Any exception here, such as ToString on a missing result, is swallowed, so an
				// unknown ID comes back as an empty string.
				name = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT [Name] FROM Member WHERE MemberID = " + memberID).ToString();
			}
			catch { }

			return name;
		}

		/// <summary>
		/// 取得最新注册的前10会员
		/// </summary>
		/// <returns>数据集</returns>
		public DataSet GetTop10Members()
		{
			// Filters on Status > -1, which also drops any status below -1, unlike the <> -1
			// filter in GetMembers and GetMemberCount.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT top 10 * FROM Member where Status > -1 ORDER BY MemberID desc");
			return ds;
		}

		/// <summary>
		/// 根据会员组更新会员的等级
		/// </summary>
		/// <param name="groupId">会员等级</param>
		public void UpdateMemberGroupID(string groupId)
		{
			// Moves every member of the given group to GroupId 0. The filter is bound as a
			// parameter, so a null group is sent as an empty string.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET GroupId = 0 WHERE GroupId= @groupId", new SqlParameter[] { new SqlParameter("@groupId", (object)groupId ?? string.Empty) });
		}

		/// <summary>
		/// 取得Email为可选的会员
		/// </summary>
		/// <returns>包括会员信息的<c>SqlDataReader</c></returns>
		public SqlDataReader GetMember()
		{
			// Returns an open reader, so the caller must close it. Only members with HideEmail = 1
			// and Status above -1 are included.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Member where HideEmail = 1 and Status > -1");
		}

		/// <summary>
		/// 更新会员代理商
		/// </summary>
		public void UpdateMemberCode(int memberID, string code)
		{
			// The code is bound as a parameter, with null sent as an empty string.
			// GetTotalMemberSum counts members by this same Code column.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET Code = @code WHERE MemberID= " + memberID, new SqlParameter[] { new SqlParameter("@code", (object)code ?? string.Empty) });
		}

		/// <summary>
		/// 通过代理商编码取得下级会员总数
		/// </summary>
		/// <returns>下级会员总数</returns>
		public string GetTotalMemberSum(string agentNo)
		{
			string sum = "0";
			// Counts every member whose Code equals agentNo, whatever their Status.
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Count(MemberID) FROM Member where Code=@agentNo", new SqlParameter[] { new SqlParameter("@agentNo", (object)agentNo ?? string.Empty) });
			// The count is returned as text, and "0" is kept unless a non-empty value came back.
			if (obj != null && obj.ToString() != "") sum = obj.ToString();
			return sum;
		}

		/// <summary>
		/// 取得会员指定的值
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="args">参数列表</param>
		/// <returns>按参数列表返回的值列表,多个参数用"|"分开</returns>
		public string GetMemberValues(int memberID, string args)
		{
			string str = "";
			// The args text is placed straight into the select list. Because ExecuteScalar yields
			// only the first column of the first row, a "|" joined result can only come from args
			// itself being one such expression.
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "Select " + args + " From Member Where MemberID = " + memberID);
			// A null scalar leaves the empty string, so an unknown member and an empty value look
			// the same to the caller.
			if (obj != null) str = obj.ToString();
			return str;
		}

		/// <summary>
		/// 取得用户数量
		/// </summary>
		public int GetMemberCount()
		{
			// COUNT always returns one row, so the int cast does not meet a null. Only rows with
			// Status -1 are excluded.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM Member WHERE Status <> -1");
		}

		/// <summary>
		/// 更新会员虚拟币
		/// </summary>
		public void UpdateMemberFinance(int memberID, decimal finance)
		{
			// Adds finance to the current Finance value, so a negative amount deducts. Example: 50
			// plus -20 stores 30.
			string sql = "UPDATE Member SET Finance = Finance + " + finance + " WHERE MemberID = " + memberID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
	}
}
