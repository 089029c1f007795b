/*
 * Reads and writes member records in the Member table, plus a few order, card and forum tables,
 * all through MeltaRoDB. The static methods call stored procedures. They build a SqlParameter
 * array and, after the call, read the output values back by their index in that array. The
 * instance methods build SQL text instead: string values go inside quotes with single quotes
 * doubled, and numbers are appended as they are. Password hashing with MeltaRoEncrypt.MD5Encrypt
 * happens only in some methods, so each caller must pass the password in the form the method
 * expects. Several methods return an open SqlDataReader, which the caller must close.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;
using MeltaRo.Common;
namespace MeltaRo.Utility
{
    /// <summary>
    /// 会员管理数据访问类。
    /// </summary>
    public class MemberDB
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal; for
            // example O'Neil becomes O''Neil. A null value becomes an empty string instead of
            // throwing.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的会员ID列表规范为整数列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Turns a comma-separated ID string into a list of plain integers for an IN (...)
            // clause. Null is treated as an empty string, which splits into one empty part.
            string[] parts = (ids ?? "").Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                // Each part must parse as an int, and int.Parse accepts surrounding spaces. So "
                // 12, 7" becomes "12,7". An empty part, such as in "", "1,,2" or "1,2,", throws
                // FormatException, and a value beyond Int32 throws OverflowException. Nothing
                // reaches the database in either case.
                parts[i] = int.Parse(parts[i]).ToString();
            }
            // The order and any duplicates are kept, so "5,5" stays "5,5".
            return string.Join(",", parts);
        }

        /// <summary>
        /// 第三方会员登录
        /// </summary>
        /// <param name="uid">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="email">邮箱</param>
        /// <param name="sex">性别</param>
        /// <param name="birthday">生日</param>
        /// <param name="nickName">昵称</param>
        /// <param name="code">推广码</param>
        /// <param name="remark">备注</param>
        /// <param name="ip">IP</param>
        /// <param name="tpno">第三方标识</param>
        /// <param name="memberID">返回会员ID</param>
        /// <param name="errorFlag">返回操作状态 0：为不成功，其他值：为返回的会员ID号</param>
        /// <param name="errorMsg">返回的操作结果信息</param>
        public static void TPMemberLogin(string uid, string password, string email, int sex, DateTime birthday,
            string nickName, string code, string remark, string ip, string tpno, ref int memberID, ref int errorFlag, ref string errorMsg)
        {
            // The three output parameters come first because the code after the call reads them by
            // position: parms[0] is @memberID, parms[1] is @errorFlag and parms[2] is @errorMsg.
            // Putting another parameter ahead of them would shift every index used below.
            SqlParameter[] parms =
            {
                     MeltaRoDB.AddOutParam("@memberID",SqlDbType.Int,4),
                     MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                     MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                     MeltaRoDB.AddInParam("@uid",SqlDbType.VarChar,100,uid),
                     MeltaRoDB.AddInParam("@password",SqlDbType.VarChar,50,password),
                     MeltaRoDB.AddInParam("@email",SqlDbType.VarChar,50,email),
                     MeltaRoDB.AddInParam("@sex",SqlDbType.Int,4,sex),
                     MeltaRoDB.AddInParam("@Birthday",SqlDbType.DateTime,8,birthday),
                     MeltaRoDB.AddInParam("@NickName",SqlDbType.VarChar,50,nickName),
                     MeltaRoDB.AddInParam("@code",SqlDbType.VarChar,50,code),
                     MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,100,remark),
                     MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,50,ip),
                     MeltaRoDB.AddInParam("@tpno",SqlDbType.VarChar,20,tpno)
                                     };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_MemberThirdPart_Insert", parms);
            // The fallbacks given to Utils.Parse are -1 for the member ID, 0 for the flag and an
            // empty string for the message. Per the doc comment, a flag of 0 means failure.
            memberID = Utils.Parse<int>(parms[0].Value, -1);
            errorFlag = Utils.Parse<int>(parms[1].Value, 0);
            errorMsg = Utils.Parse<string>(parms[2].Value, "");
        }

        /// <summary>
        /// 根据会员账号、昵称、邮箱查找会员信息
        /// </summary>
        /// <param name="query">账号、昵称、邮箱</param>
        /// <param name="errorFlag">操作状态</param>
        /// <returns>查询结果DataTable</returns>
        public static DataTable GetMemberInfo(string query, ref int errorFlag)
        {
            // Starts with an empty table, so the caller gets an empty, non-null DataTable if the
            // procedure call throws.
            DataTable dt = new DataTable();
            SqlParameter[] parms =
            {
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                MeltaRoDB.AddInParam("@query",SqlDbType.VarChar,400,query)
            };
            try
            {
                dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_MemberInfo_Get", parms);
                // Convert.ToInt32 throws InvalidCastException on DBNull. When that happens, dt
                // already holds the query result, but errorFlag still becomes 1 in the catch
                // block.
                errorFlag = Convert.ToInt32(parms[0].Value);
            }
            catch
            {
                // Any exception, from the procedure or from the conversion, is reported only as
                // errorFlag 1. The exception itself is discarded.
                errorFlag = 1;
            }
            return dt;
        }

        /// <summary>
        /// 添加会员
        /// </summary>
        /// <param name="currentMemberID">操作用户的ID</param>
        /// <param name="currentName">吃哦组后用户角色名</param>
        /// <param name="member">会员model</param>
        /// <param name="cardNo">会员卡（即：推广码）</param>
        /// <param name="cardPwd">会员卡密码</param>
        /// <param name="regScore">注册赠送积分</param>
        /// <param name="mid">返回新添加的会员ID</param>
        /// <param name="errorFlag">返回操作状态</param>
        /// <param name="errorMsg">返回操作消息</param>
        public static void AddMember(int currentMemberID, string currentName, Entity.MemberDetail member, string cardNo, string cardPwd, int regScore, ref int mid, ref int errorFlag, ref string errorMsg)
        {
            // Outputs again come first: parms[0] is @errorFlag, parms[1] is @errorMsg and parms[2]
            // is @memberid. Booleans are sent as 1 or 0. Dates equal to DateTime.MinValue are sent
            // as null, so an unset date is not stored as year 1.
            SqlParameter[] parms = {
                                              MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                              MeltaRoDB.AddOutParam("@memberid",SqlDbType.Int,4),
                                              MeltaRoDB.AddInParam("@Name",SqlDbType.NVarChar,100,member.Name),
                                              MeltaRoDB.AddInParam("@Password",SqlDbType.NVarChar,100,member.Password),
                                              MeltaRoDB.AddInParam("@Email",SqlDbType.NVarChar,50,member.Email),
                                              MeltaRoDB.AddInParam("@Score",SqlDbType.Int,4,member.Score),
                                              MeltaRoDB.AddInParam("@Spending",SqlDbType.Decimal,18,2,member.Spending),
                                              MeltaRoDB.AddInParam("@GroupId",SqlDbType.Int,4,member.GroupId),
                                              MeltaRoDB.AddInParam("@From",SqlDbType.Int,4,member.From),
                                              MeltaRoDB.AddInParam("@Code",SqlDbType.NVarChar,50,member.Code),
                                              MeltaRoDB.AddInParam("@Phone",SqlDbType.NVarChar,20,member.Phone),
                                              MeltaRoDB.AddInParam("@Mobile",SqlDbType.NVarChar,25,member.Mobile),
                                              MeltaRoDB.AddInParam("@QQ",SqlDbType.NVarChar,20,member.QQ),
                                              MeltaRoDB.AddInParam("@Msn",SqlDbType.NVarChar,100,member.MSN),
                                              MeltaRoDB.AddInParam("@Realname",SqlDbType.NVarChar,100,member.Realname),
                                              MeltaRoDB.AddInParam("@Sex",SqlDbType.Int,4,member.Sex==true?1:0),
                                              MeltaRoDB.AddInParam("@Birthday",SqlDbType.DateTime,8,member.Birthday == DateTime.MinValue ? null : member.Birthday),
                                              MeltaRoDB.AddInParam("@Address",SqlDbType.NVarChar,255,member.Address),
                                              MeltaRoDB.AddInParam("@PostCode",SqlDbType.NVarChar,50,member.PostCode),
                                              MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,member.Status),
                                              MeltaRoDB.AddInParam("@CardNo",SqlDbType.VarChar,20,cardNo),
                                              MeltaRoDB.AddInParam("@CardPwd",SqlDbType.VarChar,20,cardPwd),
                                              MeltaRoDB.AddInParam("@RegScore",SqlDbType.Int,4,regScore),
                                              MeltaRoDB.AddInParam("@IP",SqlDbType.VarChar,20,member.RegIP),
										      MeltaRoDB.AddInParam("@Photo",SqlDbType.NVarChar,255,member.Photo),
										      MeltaRoDB.AddInParam("@HideEmail",SqlDbType.TinyInt,1,member.HideEmail==true?1:0),
										      MeltaRoDB.AddInParam("@Remarks",SqlDbType.NVarChar,100,member.Remarks),
										      MeltaRoDB.AddInParam("@AddDate",SqlDbType.DateTime,8,member.AddDate == DateTime.MinValue ? null : member.AddDate),
										      MeltaRoDB.AddInParam("@Question",SqlDbType.NVarChar,255,member.Question),
                                              MeltaRoDB.AddInParam("@Answer",SqlDbType.NVarChar,255,member.Answer),
                                              MeltaRoDB.AddInParam("@LastLog",SqlDbType.DateTime,8,member.LastLog == DateTime.MinValue ? null : member.LastLog),
										      MeltaRoDB.AddInParam("@LogTimes",SqlDbType.Int,4,member.LogTimes),
										      MeltaRoDB.AddInParam("@Introduction",SqlDbType.NVarChar,255,member.Introduction),
										      MeltaRoDB.AddInParam("@AdvancePayment",SqlDbType.Money,8,member.AdvancePayment),
										      MeltaRoDB.AddInParam("@Finance",SqlDbType.Decimal,18,2,member.Finance),
                                              MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,member.SupplierID),
                                              MeltaRoDB.AddInParam("@IsToErp",SqlDbType.TinyInt,1,member.IsToErp==true?1:0),
                                              MeltaRoDB.AddInParam("@Expenditure",SqlDbType.Decimal,18,2,member.Expenditure),
                                              MeltaRoDB.AddInParam("@AddressIDs",SqlDbType.NVarChar,25,member.AddressIDs),
                                              MeltaRoDB.AddInParam("@currentMemberID",SqlDbType.Int,4,currentMemberID),
                                              MeltaRoDB.AddInParam("@currentName",SqlDbType.NVarChar,200,currentName)
                                          };
            // The procedure does the insert and decides the status. This method only copies the
            // three output values back to the caller.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_member_Insert", parms);
            errorFlag = Utils.Parse<int>(parms[0].Value, 0);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
            // The new member ID falls back to 0 through Utils.Parse, so a caller can treat 0 as
            // "no member created" together with errorFlag.
            mid = Utils.Parse<int>(parms[2].Value, 0);
        }

        /// <summary>
        /// 修改会员
        /// </summary>
        /// <param name="member">会员model</param>
        /// <param name="managerID">修改会员的管理员ID</param>
        /// <param name="managerName">修改会员的管理员名</param>
        /// <param name="changedScore">积分变动数</param>
        /// <param name="flag">积分变动方向，1：增加 -1：减少</param>
        /// <param name="modifyIp">IP</param>
        /// <param name="errorFlag">返回操作状态</param>
        /// <param name="errorMsg">返回操作消息</param>
        public static void UpdateMember(Entity.MemberDetail member, int managerID, string managerName, int changedScore, int flag, string modifyIp, ref int errorFlag, ref string errorMsg)
        {
            // Sends the whole member record plus the score change. changedScore is an int but goes
            // out as Decimal(18,2), and flag carries the direction of the change (1 or -1). Only
            // the first two entries are outputs, read as parms[0] and parms[1] below.
            SqlParameter[] parms = {
                                              MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                              MeltaRoDB.AddInParam("@Name",SqlDbType.NVarChar,100,member.Name),
                                              MeltaRoDB.AddInParam("@Password",SqlDbType.NVarChar,100,member.Password),
                                              MeltaRoDB.AddInParam("@Email",SqlDbType.NVarChar,50,member.Email),
                                              MeltaRoDB.AddInParam("@Score",SqlDbType.Int,4,member.Score),
                                              MeltaRoDB.AddInParam("@Spending",SqlDbType.Decimal,18,2,member.Spending),
                                              MeltaRoDB.AddInParam("@GroupId",SqlDbType.Int,4,member.GroupId),
                                              MeltaRoDB.AddInParam("@From",SqlDbType.Int,4,member.From),
                                              MeltaRoDB.AddInParam("@Code",SqlDbType.NVarChar,50,member.Code),
                                              MeltaRoDB.AddInParam("@Phone",SqlDbType.NVarChar,20,member.Phone),
                                              MeltaRoDB.AddInParam("@Mobile",SqlDbType.NVarChar,25,member.Mobile),
                                              MeltaRoDB.AddInParam("@QQ",SqlDbType.NVarChar,20,member.QQ),
                                              MeltaRoDB.AddInParam("@Msn",SqlDbType.NVarChar,100,member.MSN),
                                              MeltaRoDB.AddInParam("@Realname",SqlDbType.NVarChar,100,member.Realname),
                                              MeltaRoDB.AddInParam("@Sex",SqlDbType.Int,4,member.Sex==true?1:0),
                                              MeltaRoDB.AddInParam("@Birthday",SqlDbType.DateTime,8,member.Birthday == DateTime.MinValue ? null : member.Birthday),
                                              MeltaRoDB.AddInParam("@Address",SqlDbType.NVarChar,255,member.Address),
                                              MeltaRoDB.AddInParam("@PostCode",SqlDbType.NVarChar,50,member.PostCode),
                                              MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,member.Status),
                                              MeltaRoDB.AddInParam("@IP",SqlDbType.VarChar,20,member.RegIP),
										      MeltaRoDB.AddInParam("@Photo",SqlDbType.NVarChar,255,member.Photo),
										      MeltaRoDB.AddInParam("@HideEmail",SqlDbType.TinyInt,1,member.HideEmail==true?1:0),
										      MeltaRoDB.AddInParam("@Remarks",SqlDbType.NVarChar,100,member.Remarks),
										      MeltaRoDB.AddInParam("@AddDate",SqlDbType.DateTime,8,member.AddDate == DateTime.MinValue ? null : member.AddDate),
										      MeltaRoDB.AddInParam("@Question",SqlDbType.NVarChar,255,member.Question),
                                              MeltaRoDB.AddInParam("@Answer",SqlDbType.NVarChar,255,member.Answer),
                                              MeltaRoDB.AddInParam("@LastLog",SqlDbType.DateTime,8,member.LastLog == DateTime.MinValue ? null : member.LastLog),
										      MeltaRoDB.AddInParam("@LogTimes",SqlDbType.Int,4,member.LogTimes),
										      MeltaRoDB.AddInParam("@Introduction",SqlDbType.NVarChar,255,member.Introduction),
										      MeltaRoDB.AddInParam("@AdvancePayment",SqlDbType.Money,8,member.AdvancePayment),
										      MeltaRoDB.AddInParam("@Finance",SqlDbType.Decimal,18,2,member.Finance),
                                              MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,member.SupplierID),
                                              MeltaRoDB.AddInParam("@IsToErp",SqlDbType.TinyInt,1,member.IsToErp==true?1:0),
                                              MeltaRoDB.AddInParam("@Expenditure",SqlDbType.Decimal,18,2,member.Expenditure),
                                              MeltaRoDB.AddInParam("@AddressIDs",SqlDbType.NVarChar,25,member.AddressIDs),
                                              MeltaRoDB.AddInParam("@MemberID",SqlDbType.Int,4,member.MemberID),
                                              MeltaRoDB.AddInParam("@managerID", SqlDbType.Int,4,managerID),
                                              MeltaRoDB.AddInParam("@managerName", SqlDbType.VarChar, 50, managerName),
                                              MeltaRoDB.AddInParam("@ChangedScore", SqlDbType.Decimal, 18, 2, changedScore),
                                              MeltaRoDB.AddInParam("@modifyIp", SqlDbType.VarChar,50, modifyIp),
                                              MeltaRoDB.AddInParam("@flag", SqlDbType.Int, 4, flag)
                                          };
            // The procedure looks up the row through @MemberID, so member.MemberID must be set
            // before the call.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_member_Update", parms);
            errorFlag = Utils.Parse<int>(parms[0].Value, 0);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }

        /// <summary>
		/// 会员登入。
		/// </summary>
		/// <param name="name">会员名</param>
        /// <param name="password">会员登入密码</param>
        /// <param name="loginType">会员登录方式，1：前台 0：后台</param>
        /// <param name="referer">访问客户端地址</param>
        /// <param name="absoluteUri">访问页面完整URL</param>
        /// <param name="ip">IP</param>
        /// <param name="sessionID">SessionID</param>
        /// <param name="mid">返回：会员ID</param>
        /// <param name="status">返回：会员状态</param>
        public static void MemberLogin(string name, string password, byte loginType, string referer, string absoluteUri, string ip, string sessionID, ref int mid, ref int status)
		{
            // Five output parameters are declared, but only @memberID (parms[0]) and @status
            // (parms[1]) are copied back. Their positions must stay fixed for the reads below.
            SqlParameter[] parms = {
                                              MeltaRoDB.AddOutParam("@memberID",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@status",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@loginFlag",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@isMemberFlag",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@errCount",SqlDbType.Int,4),
                                              MeltaRoDB.AddInParam("@name",SqlDbType.NVarChar,100,name),
                                              MeltaRoDB.AddInParam("@password",SqlDbType.NVarChar,100,password),
                                              MeltaRoDB.AddInParam("@loginType",SqlDbType.TinyInt,1,loginType),
                                              MeltaRoDB.AddInParam("@referer",SqlDbType.NVarChar,200,referer),
                                              MeltaRoDB.AddInParam("@absoluteUri",SqlDbType.NVarChar,200,absoluteUri),
                                              MeltaRoDB.AddInParam("@ip",SqlDbType.NVarChar,20, ip),
                                              MeltaRoDB.AddInParam("@sessionID",SqlDbType.NVarChar,30,sessionID)
                                          };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_member_Login", parms);
            // Both results fall back to 0 through Utils.Parse.
            mid = Utils.Parse<int>(parms[0].Value, 0);
            status = Utils.Parse<int>(parms[1].Value, 0);
		}

        /// <summary>
        /// 根据会员ID获取会员详情
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>会员详情</returns>
        public static Entity.MemberDetail GetMemberDetail(int memberID)
        {
            // The column order matters: Name, Password and Email are read below by ordinal 1, 2
            // and 3. memberID is an int, so appending it to the text keeps the statement a plain
            // number comparison.
            string sqlQuery = "SELECT MemberID,[Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,QQ,Phone,MSN,Question,Answer,Sex,Birthday,Realname,LastLog,LogTimes,Photo,"
	        + "Introduction,AdvancePayment,Score,Status,Code,Finance,[From],SupplierID,IsToErp,Expenditure,Mobile,AddressIDs,Address,PostCode,Spending,RegIp FROM Member WHERE MemberID = " + memberID;
            // The reader is closed at the end of the method, on the normal path.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            
            Entity.MemberDetail member = new MeltaRo.Entity.MemberDetail();
            // When no row matches, the method returns a fresh MemberDetail with default values,
            // and its MemberID is not set.
            if (reader.HasRows)
            {
                reader.Read();
                member.MemberID = memberID;
                // GetString by ordinal relies on the SELECT order above: 1 is Name, 2 is Password
                // and 3 is Email. GetString throws if the column is NULL, unlike the Utils.Parse
                // reads that follow.
                member.Name = reader.GetString(1);
                member.Password = reader.GetString(2);
                member.Email = reader.GetString(3);
                // HideEmail and IsToErp are tinyint columns, read as byte and turned into bool by
                // comparing with 1. Sex is read as an int and compared the same way.
                member.HideEmail = Utils.Parse<byte>(reader["HideEmail"], 0) == 1;
                member.GroupId = Utils.Parse<int>(reader["GroupId"], 0);
                member.Remarks = Utils.Parse<string>(reader["Remarks"], "");
                // The date fields are read as nullable, with null as the fallback. This pairs with
                // the save methods, which send null for unset dates.
                member.AddDate = Utils.Parse<DateTime?>(reader["AddDate"], null);
                member.QQ = Utils.Parse<string>(reader["QQ"], "");
                member.Phone = Utils.Parse<string>(reader["Phone"], "");
                member.MSN = Utils.Parse<string>(reader["MSN"], "");
                member.Question = Utils.Parse<string>(reader["Question"], "");
                member.Answer = Utils.Parse<string>(reader["Answer"], "");
                member.Sex = Utils.Parse<int>(reader["Sex"], 0) == 1;
                member.Birthday = Utils.Parse<DateTime?>(reader["Birthday"],null);
                member.Realname = Utils.Parse<string>(reader["Realname"], "");
                member.LastLog = Utils.Parse<DateTime?>(reader["LastLog"],null);
                member.LogTimes = Utils.Parse<int>(reader["LogTimes"], 0);
                member.Photo = Utils.Parse<string>(reader["Photo"], "");
                member.Introduction = Utils.Parse<string>(reader["Introduction"], "");
                member.AdvancePayment = Utils.Parse<decimal>(reader["AdvancePayment"], 0.00M);
                member.Score = Utils.Parse<int>(reader["Score"], 0);
                member.Status = Utils.Parse<int>(reader["Status"], 0);
                member.Code = Utils.Parse<string>(reader["Code"], "");
                member.Finance = Utils.Parse<decimal>(reader["Finance"], 0.00M);
                member.From = Utils.Parse<int>(reader["From"], 0);
                member.SupplierID = Utils.Parse<int>(reader["SupplierID"], 0);
                member.Expenditure = Utils.Parse<decimal>(reader["Expenditure"], 0.00M);
                // The card number comes from a separate query through CardDB. It runs while this
                // reader is still positioned on the row.
                member.CardNo = new CardDB().GetMemberCardNo(memberID);
                member.Mobile = Utils.Parse<string>(reader["Mobile"], "");
                member.AddressIDs = Utils.Parse<string>(reader["AddressIDs"], "");
                member.Address = Utils.Parse<string>(reader["Address"], "");
                member.PostCode = Utils.Parse<string>(reader["PostCode"], "");
                member.Spending = Utils.Parse<decimal>(reader["Spending"], 0.00M);
                member.IsToErp = Utils.Parse<byte>(reader["IsToErp"], 0) == 1;
                member.RegIP = Utils.Parse<string>(reader["RegIP"], "");
            }
            // Closing here releases the reader that ExecuteReader returned.
            reader.Close();
            return member;
        }

        /// <summary>
        /// 根据memberID获取会员名，用于其它模块获取单个会员会用，如：订单详情、留言详情、支出列表等
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>会员名</returns>
        public static string GetMemberNameByMemberID(int memberID)
        {
            SqlParameter[] parms =
            {
                  MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID)
            };
            // Unlike most methods in this class, the ID goes in as the parameter @memberid rather
            // than as text in the statement.
            string sqlQuery = "SELECT [Name] FROM Member WHERE MemberID=@memberid";
            Object obj = MeltaRoDB.ExecuteScalar(CommandType.Text, sqlQuery,parms);
            // If no member matches, the result falls back to an empty string through
            // Utils.GetStrValue.
            return Utils.GetStrValue(obj, "");
        }

        /// <summary>
        /// Pages through the members whose Code column equals memberName, using the generic
        /// listpagetext procedure. The row count comes back in the ref total.
        /// </summary>
        public DataTable GetAgentMember(string memberName, int pagesize, int pageindex, ref int total)
        {
            string Sort = " order by adddate desc";

            // The parameters of listpagetext are set by position: [2] is the table, [3] the key
            // column, [4] the WHERE text (sent as @total), [5] the ORDER BY text, [6] the column
            // list (sent as @kid), [7] "*" (sent as @tt) and [8] the output @rows.
            SqlParameter[] parms = {
                new SqlParameter("@pagerows", SqlDbType.Int),
                    new SqlParameter("@pageindex", SqlDbType.Int),
                    new SqlParameter("@tab", SqlDbType.NVarChar, 50),
                    new SqlParameter("@keyid", SqlDbType.NVarChar, 50),
                    new SqlParameter("@total", SqlDbType.NVarChar, 4000),
                    new SqlParameter("@sort", SqlDbType.NVarChar, 50),
                    new SqlParameter("@kid", SqlDbType.NVarChar, 400),
                    new SqlParameter("@tt", SqlDbType.NVarChar, 50),
                    new SqlParameter("@rows", SqlDbType.Int)
            };
            parms[0].Value = pagesize;
            parms[1].Value = pageindex;
            parms[2].Value = "Member";
            parms[3].Value = "MemberID";
            // The condition compares the Code column, not Name, with the escaped memberName.
            parms[4].Value = " code = '" + SqlEscape(memberName) + "'";
            parms[5].Value = Sort;
            // The name column is aliased as membername, so callers read it under that alias.
            parms[6].Value = " memberid,name as membername,code,adddate ";
            parms[7].Value = "*";
            // Only @rows is an output; its value is read into total after the call.
            parms[8].Direction = ParameterDirection.Output;
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);
            total = Convert.ToInt32(parms[8].Value);
            return ds.Tables[0];
        }

        /// <summary>
        /// Returns every column of the members whose Code equals the given value, without paging or
        /// status filter.
        /// </summary>
        public DataTable GetAgentMember(string memberName)
        {
             string sqlQuery = "select * from member where code = '" + SqlEscape(memberName) + "'";
             return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }

        public DataTable GetExcelMemberPart(string memberids)
        {
            // ToIdList turns, for example, "3,5" into "3,5" for IN (3,5). An empty or non-numeric
            // list throws before any query runs.
            string sqlQuery = "select name,email,qq,phone,msn,score,adddate from member where memberid in (" + ToIdList(memberids) + ")"; ;

            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }

        /// <summary>
        /// keys is placed straight after WHERE, and the fixed filters start with "and". So keys
        /// must be a complete, non-empty condition, for example "GroupId = 2"; an empty keys string
        /// leaves "where  and".
        /// </summary>
        public DataTable GetExcelMember(string keys)
        {
            string sqlQuery = "select name,email,qq,phone,msn,score,adddate from member where ";
            sqlQuery += keys;
            // Rows with Status -1, the member named anonymous and IDs of 0 or below are always
            // left out of the export.
            sqlQuery += " and Status <> -1 and [Name] <> 'anonymous' and MemberID > 0 ";
            sqlQuery += " order by MemberID desc";

            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
        }

        /// <summary>
        /// 获得会员列表
        /// </summary>
        /// <returns></returns>
        public SqlDataReader GetMemberToErp()
        {
            // Returns an open reader over all members with Status 0 or above and a positive ID, in
            // ID order. The caller must close it.
            string sqlQuery = "SELECT * FROM Member Where Status >= 0 and MemberID > 0 ORDER BY MemberID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text, sqlQuery, null);
        }

        /// <summary>
        /// 获得会员的最后配送地址及联系方式
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>MemberLastAddress实体类</returns>
        public MemberLastAddress GetMemberLastAddress(int memberID)
        {
            // Finds the member's most recent order by the highest OrderID, not by order time.
            string sqlQuery = "SELECT TOP 1 OrderID FROM Orders WHERE MemberID = " + memberID + " Order By OrderID DESC";
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);

            MemberLastAddress lastAddress = new MemberLastAddress();
            // A null scalar result, meaning the member has no orders, fills every field with an
            // empty string instead of leaving it null.
            if (obj == null)
            {
                lastAddress.BuyerName = "";
                lastAddress.BuyerPhone = "";
                lastAddress.BuyerEmail = "";
                lastAddress.BuyerAddress = "";
                lastAddress.BuyerPostalcode = "";
                lastAddress.ReceiverName = "";
                lastAddress.ReceiverPhone = "";
                lastAddress.ReceiverEmail = "";
                // ReceiverAddress gets ",," instead of an empty string. Split on commas, it gives
                // three empty parts.
                lastAddress.ReceiverAddress = ",,";
                lastAddress.ReceiverPostalcode = "";
            }
            else
            {
                OrderDB orderDB = new OrderDB();
                // The order ID scalar is parsed through its string form, and all address fields
                // are then copied from the full order record loaded by OrderDB.
                OrderDetails order = orderDB.GetOrderDetails(int.Parse(obj.ToString()));
                lastAddress.BuyerName = order.BuyerName;
                lastAddress.BuyerPhone = order.BuyerPhone;
                lastAddress.BuyerEmail = order.BuyerEmail;
                lastAddress.BuyerAddress = order.BuyerAddress;
                lastAddress.BuyerPostalcode = order.BuyerPostalcode;
                lastAddress.ReceiverName = order.ReceiverName;
                lastAddress.ReceiverPhone = order.ReceiverPhone;
                lastAddress.ReceiverEmail = order.ReceiverEmail;
                lastAddress.ReceiverAddress = order.ReceiverAddress;
                lastAddress.ReceiverPostalcode = order.ReceiverPostalcode;
            }
            return lastAddress;
        }

        /// <summary>
        /// 判断会员名是否已存在
        /// </summary>
        /// <param name="name">会员名</param>
        /// <returns>存在返回真，不存在返回假</returns>
        public bool MemberNameExist(string name)
        {
            // Only names on rows with Status 0 or above count, so a name held only by a row with a
            // negative status is reported as free. COUNT returns an int, which the direct cast
            // relies on.
            string sqlQuery = "SELECT COUNT(MemberID) FROM Member WHERE [Name] = '" + name.Replace("'", "''") + "' And Status >= 0";
            int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            return (count > 0);
        }

        /// <summary>
        /// 判断会员名是否已存在，用于更新。
        /// </summary>
        /// <param name="name">会员名</param>
        /// <param name="memberID">会员ID</param>
        /// <returns>存在返回真，不存在返回假</returns>
        public bool MemberNameExist(string name, int memberID)
        {
            // Same check as the overload above, but it skips the row being edited. A member
            // keeping their own name does not count as a clash.
            string sqlQuery = "SELECT COUNT(MemberID) FROM Member WHERE [Name] = '" + name.Replace("'", "''") + "' AND MemberID <> " + memberID + " And Status >= 0";
            int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            return (count > 0);
        }

        /// <summary>
        /// 判断会员Email是否已存在
        /// </summary>
        /// <param name="email">Email</param>
        /// <returns>存在返回真，不存在返回假</returns>
        public bool MemberEmailExist(string email)
        {
            // Counts only rows whose Status is above 0.
            string sqlQuery = "SELECT COUNT(MemberID) FROM Member WHERE Email = '" + email.Replace("'", "''") + "' And Status > 0";
            int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            return (count > 0);
        }

        /// <summary>
        /// 获取所有会员名和ID
        /// </summary>
        /// <returns>DataTable: MemberID,MemberName,Address,Mobile,AgentID</returns>
        public DataTable GetMemberTable(string memberName)
        {
            // Lists the active members (Status 1) whose Code equals the given value, newest first.
            // AgentID is always an empty-string column here.
            string sqlQuery = "SELECT MemberID,Name As MemberName,Address,Mobile,'' As AgentID FROM Member Where Code = '" + SqlEscape(memberName) + "' And Status = 1 ORDER BY MemberID DESC";
            DataSet records = new DataSet();
            records = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery,null);
            return records.Tables[0];
        }

        /// <summary>
        /// 判断会员Email是否已存在，用于更新。
        /// </summary>
        /// <param name="email">email</param>
        /// <param name="memberID">会员ID</param>
        /// <returns>存在返回真，不存在返回假</returns>
        public bool MemberEmailExist(string email, int memberID)
        {
            // The update variant skips the member's own row and counts rows with Status 0 or
            // above.
            string sqlQuery = "SELECT COUNT(MemberID) FROM Member WHERE Email = '" + email.Replace("'", "''") + "' AND MemberID <> " + memberID + " And Status >= 0";
            int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            return (count > 0);
        }

        /// <summary>
        /// 会员登入。
        /// </summary>
        /// <param name="name">会员名</param>
        /// <param name="password">会员登入密码</param>
        /// <returns>返回会员编号（MemberID),如果返回－1表示用户名或密码错误，0表示该会员已挂起不被授权登录</returns>
        public int MemberLogin(string name, string password)
		{
			// The plain password is hashed with MD5Encrypt(…, 16) before the comparison, so the
			// stored [Password] column must hold that same hashed form.
			password = MeltaRoEncrypt.MD5Encrypt(password,16);
			int id = 0;
			// Rows with a negative Status never match, so such a member gets -1, the same as a
			// wrong password.
			string sqlQuery = "SELECT MemberID,Status FROM Member WHERE [Name] = '" + name.Replace("'","''") + "' AND [Password] = '" + password.Replace("'","''") + "' AND Status >= 0";
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);			
			if (reader.Read())
			{
				// A matching row with Status 0 returns 0 and does not count a login. Any other
				// status returns the ID.
				if (reader["Status"].ToString() == "0")
				{
					id = 0;
				}
				else
				{
					// The login count is incremented only on a successful return of an ID.
					id = (int)reader["MemberID"];					
					UpdateLogTimes(id);					
				}
			}
			else
			{
				//用户名或密码错误
				id = -1;
			}
			reader.Close();
			return id;
		}

		/// <summary>
		/// 判断用户登录。
		/// </summary>
		/// <param name="name">用户名</param>
		/// <param name="password">未加密过的密码</param>
		/// <returns>返回MemberID</returns> 
        public int MemberLoginDecrypt(string name, string password)
		{
			//return id; 0 for error
			string sqlQuery = "SELECT MemberID FROM Member WHERE [Name] = '" + name.Replace("'","''") + "' AND [Password] = '" + password.Replace("'","''") + "' AND Status >= 0";
			// The password is compared exactly as passed, with no MD5Encrypt step. The caller must
			// supply the value as it is stored in [Password].
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
			// No match gives a null scalar and a return of 0.
			return obj != null ? int.Parse(obj.ToString()) : 0;
        }

        /// <summary>
        /// 获取所有会员列表
        /// </summary>
        /// <returns>所有会员列表</returns>
        public DataSet GetMembers()
        {
            // Unlike most lists in this class, there is no Status filter here; only the anonymous
            // name and IDs of 0 or below are excluded.
            DataSet members = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT * FROM Member where [Name] <> 'anonymous' and MemberID > 0 ORDER BY MemberID", null);
            return members;
        }

		/// <summary>
        /// 获取一会员的资料。
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <returns>MemberDetails</returns>
        public MemberDetails GetMemberDetails(int memberID)
		{
			SqlParameter[] parms = {
                    MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID)
                };
			// Loads the member through XpProc_MemberDetails_Get, which also supplies GroupName,
			// Discount and Logo, columns this class never selects itself.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(CommandType.StoredProcedure, "XpProc_MemberDetails_Get",parms);
            MemberDetails member = new MemberDetails();
			// With no row, a new MemberDetails with default values is returned and MemberID is not
			// set.
			if (dr.HasRows)
			{
				dr.Read();
				member.MemberID = memberID;
				// The ordinal reads 1 to 3 assume the procedure returns Name, Password and Email
				// in those positions. GetString throws on NULL in those columns.
				member.Name = dr.GetString(1);
				member.Password = dr.GetString(2);
				member.Email = dr.GetString(3);
				member.HideEmail = Utils.Parse<byte>(dr["HideEmail"],0) == 1;
				member.GroupId = Utils.Parse<int>(dr["GroupId"],0);
                // A member without a group name gets the fixed text passed as the fallback.
                member.GroupName = Utils.Parse<string>(dr["GroupName"], "普通会员");
                member.Discount = Utils.Parse<decimal>(dr["Discount"], 0);
                member.Remarks = Utils.Parse<string>(dr["Remarks"],"");
				// AddDate and LastLog are parsed without an explicit fallback, unlike the other
				// fields.
				member.AddDate = Utils.Parse<DateTime>(dr["AddDate"]);
				member.QQ = Utils.Parse<string>(dr["QQ"],"");
				member.Phone = Utils.Parse<string>(dr["Phone"],"");
				member.MSN = Utils.Parse<string>(dr["MSN"],"");
				member.Question = Utils.Parse<string>(dr["Question"],"");
				member.Answer = Utils.Parse<string>(dr["Answer"],"");
				member.Sex = Utils.Parse<int>(dr["Sex"],0) == 1;
				// The fallback uses the DateTime(long ticks) constructor, so it is 1981 ticks
				// after DateTime.MinValue.
				member.Birthday = Utils.Parse<DateTime>(dr["Birthday"],new DateTime(1981L));
				member.Realname = Utils.Parse<string>(dr["Realname"],"");
				member.LastLog = Utils.Parse<DateTime>(dr["LastLog"]);
				member.LogTimes = Utils.Parse<int>(dr["LogTimes"],0);
				member.Photo = Utils.Parse<string>(dr["Photo"],"");
				member.Introduction = Utils.Parse<string>(dr["Introduction"],"");
				member.AdvancePayment = Utils.Parse<decimal>(dr["AdvancePayment"],0);
				member.Score = Utils.Parse<int>(dr["Score"],0);
				member.Status = Utils.Parse<int>(dr["Status"],0);
				member.Code = Utils.Parse<string>(dr["Code"],"");
				member.Finance = Utils.Parse<decimal>(dr["Finance"],0);
                member.From = Utils.Parse<int>(dr["From"], 0);
                member.SupplierID = Utils.Parse<int>(dr["SupplierID"],0);
                member.Expenditure = Utils.Parse<decimal>(dr["Expenditure"], 0);
                // The card number comes from a separate CardDB query while the reader is open.
                member.CardNo = new CardDB().GetMemberCardNo(memberID);
                member.Mobile = Utils.Parse<string>(dr["Mobile"], "");
                member.AddressIDs = Utils.Parse<string>(dr["AddressIDs"], "");
                member.Address = Utils.Parse<string>(dr["Address"], "");
                member.PostCode = Utils.Parse<string>(dr["PostCode"], "");
                member.Spending = Utils.Parse<decimal>(dr["Spending"], 0);
                member.Logo = Utils.Parse<string>(dr["Logo"], "");
			}
			dr.Close();
			return member;
		}

		/// <summary>
        /// 增加一新会员。
		/// </summary>
        /// <returns>返回1表示成功，返回－1表示失败</returns>
        public int AddMember(string name, string password, string email, bool hideEmail, int groupId, string remarks, DateTime addDate, string qQ, string phone, string mSN, string question, string answer, bool sex, DateTime birthday, string realname, DateTime lastLog, int logTimes, string photo, string introduction, decimal advancePayment, int score, int status, string code, decimal finance, int from, int supplierID, decimal expenditure, string mobile, string addressIDs, string address, string postcode, decimal spending)
		{
			// The password is hashed the same way as in MemberLogin(name, password), so a member
			// added here can log in through that method.
			password = MeltaRoEncrypt.MD5Encrypt(password,16);
			// Every string except addressIDs is escaped with Replace, which throws on null. Such a
			// null fails here, before the try, and reaches the caller as an exception instead of
			// -1. Dates use the "s" format (yyyy-MM-ddTHH:mm:ss), and booleans become 1 or 0.
			string sqlQuery = "INSERT INTO Member ([Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,QQ,Phone,MSN,Question,Answer,Sex,Birthday,Realname,LastLog,LogTimes,Photo,Introduction,AdvancePayment,Score,Status,Code,Finance,[From],SupplierID,Expenditure,Mobile,AddressIDs,Address,PostCode,Spending)" + 
				" VALUES ('" + name.Replace("'","''") + "','" + password.Replace("'","''") + "','" + email.Replace("'","''") + "'," + (hideEmail ? "1" : "0") + "," + groupId + ",'" + remarks.Replace("'","''") + "','" + addDate.ToString("s") + "','" + qQ.Replace("'","''") + "','"  + phone.Replace("'","''") + "','" + mSN.Replace("'","''") + "','" + question.Replace("'","''") + "','" + answer.Replace("'","''") + "'," + (sex ? "1" : "0") + ",'" + birthday.ToString("s") + "','" + realname.Replace("'","''") + "','" + lastLog.ToString("s") + "'," + logTimes + ",'" + photo.Replace("'","''") + "','" + introduction.Replace("'","''") + "'," + advancePayment + "," + score + "," + status + ",'" + code.Replace("'","''") + "'," + finance + "," + from + "," + supplierID + "," + expenditure + ",'" + mobile.Replace("'","''") + "','" + SqlEscape(addressIDs) + "','" + address.Replace("'","''") + "','" + postcode.Replace("'","''") + "'," + spending + ")";
			// Only the execution is guarded. Any database error turns into -1, and the exception
			// is discarded.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
			}
			catch
			{
				// A successful insert always returns 1, not the new ID; callers can look the ID up
				// by name with GetMemberIDByName.
				return -1;
			}
			return 1;
        }
        /// <summary>
        /// UCenter默认时，添加BBS会员
        /// </summary>
        /// <param name="memberName">会员名</param>
        /// <param name="pwd">密码</param>
        /// <param name="email">Email地址</param>
        /// <returns>1为添加成功，&lt;=0为添加失败</returns>
        public int AddBBSMember(string memberName, string pwd, string email)
        {
            // Uses a separate connection built from the BBS connection string, not
            // MeltaRoDB.ConnectionString. The Open call is outside the try, so a connection
            // failure throws to the caller.
            SqlConnection conn = new SqlConnection(ConnectionString.GetBBSConnectionString());
            conn.Open();
            // The values are positional literals that follow the column list one by one. Adding or
            // removing a column means editing both lists in step. The password is hashed with
            // Utils.BBSMD5, and the registration and last-visit IPs and times are taken from
            // Utils.GetIP and DateTime.Now.
            string sqlCmd = "INSERT INTO dnt_users (username,nickname,[password],secques,spaceid,gender,adminid,groupid,groupexpiry,extgroupids,regip,joindate,lastip,lastvisit,lastactivity,lastpost,lastpostid,lastposttitle,posts,digestposts,oltime,pageviews,credits,extcredits1,extcredits2,extcredits3,extcredits4,extcredits5,extcredits6,extcredits7,extcredits8,avatarshowid,email,bday,sigstatus,tpp,ppp,templateid,pmsound,showemail,invisible,newpm,newpmcount,accessmasks,onlinestate,newsletter) VALUES ('"
                + memberName.Replace("'", "''") + "','','" + Utils.BBSMD5(pwd) + "','',0,0,0,'10',0,'','"
                + Utils.GetIP() + "','" + DateTime.Now.ToString("s") + "','" + Utils.GetIP() + "','" + DateTime.Now.ToString("s")
                + "','" + DateTime.Now.ToString("s") + "','" + DateTime.Now.ToString("s")
                + "',0,'',0,0,0,0,10,10,10,0,0,0,0,0,0,0,'" + email.Replace("'", "''") + "','',1,0,0,0,1,1,0,1,1,0,1,7)";

            SqlCommand sql = new SqlCommand(sqlCmd, conn);
            int result = 0;
            try
            {
                // result holds the row count of this first insert only. If it throws, result stays
                // 0 and the later steps are skipped.
                result = sql.ExecuteNonQuery();
                // The new uid is read back by username, so the second insert depends on the first
                // one having created exactly the row searched for.
                sqlCmd = "select uid from dnt_users where username = '" + SqlEscape(memberName) + "'";
                sql.CommandText = sqlCmd;
                sql.Connection = conn;
                int uid = int.Parse(sql.ExecuteScalar().ToString());
                // The profile row is keyed by that uid and gets a fixed avatar path and the
                // current time. Its failure is swallowed and does not change result.
                sqlCmd = "INSERT INTO dnt_userfields (uid,website,icq,qq,yahoo,msn,skype,location,customstatus,avatar,avatarwidth,avatarheight,medals,bio,signature,sightml,authstr,authtime,authflag,realname,idcard,mobile,phone,ignorepm) VALUES (" + uid + ",'','','','','','','','','avatars\\common\\0.gif'," + 0 + "," + 0 + ",'','','','','','" + DateTime.Now.ToString("s") + "',0,'','','','','')";
                sql.CommandText = sqlCmd;
                sql.Connection = conn;
                sql.ExecuteNonQuery();
            }
            catch
            {
            }
            // The connection is closed after the try block, whether or not the statements
            // succeeded.
            conn.Close();
            return result;
        }

        /// <summary>
		/// 增加一新会员。
		/// </summary>
        /// <returns>返回1表示成功，返回－1表示失败</returns>
        public int AddMemberPassEncrypted(string name, string password, string email, bool hideEmail, string groupId, string remarks, DateTime addDate, string qQ, string Phone, string mSN, string question, string answer, bool sex, DateTime birthday, string realname, DateTime lastLog, int logTimes, string photo, string introduction, decimal advancePayment, int score, int status)
		{
			// The next ID is worked out here as MAX(MemberID)+1 instead of being left to the
			// database.
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT Max(MemberID) + 1 FROM Member",null).ToString();
			// On an empty table MAX returns NULL, whose ToString is an empty string, so the ID
			// becomes 1. With a highest ID of 41, it becomes 42.
			int id = int.Parse(temp == "" ? "1" : temp.ToString());
			// The password is stored as passed, with no MD5Encrypt, and groupId goes in as a
			// quoted string. Strings are escaped with Replace, which throws on null before the
			// try.
			string sqlQuery = "INSERT INTO Member (MemberID,[Name],[Password],Email,HideEmail,GroupId,Remarks,AddDate,QQ,Phone,MSN,Question,Answer,Sex,Birthday,Realname,LastLog,LogTimes,Photo,Introduction,AdvancePayment,Score,Status)" + 
				" VALUES (" + id + ",'" + name.Replace("'","''") + "','" + password.Replace("'","''") + "','" + email.Replace("'","''") + "'," + (hideEmail ? "1" : "0") + ",'" + groupId.Replace("'","''") + "','" + remarks.Replace("'","''") + "','" + addDate.ToString("s") + "','" + qQ.Replace("'","''") + "','"  + Phone.Replace("'","''") + "','" + mSN.Replace("'","''") + "','" + question.Replace("'","''") + "','" + answer.Replace("'","''") + "'," + (sex ? "1" : "0") + ",'" + birthday.ToString("s") + "','" + realname.Replace("'","''") + "','" + lastLog.ToString("s") + "'," + logTimes + ",'" + photo.Replace("'","''") + "','" + introduction.Replace("'","''") + "'," + advancePayment + "," + score + "," + status + ")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
			}
			catch
			{
				// On failure -1 replaces the computed ID, so a positive return is the ID that was
				// just inserted.
				id = -1;
			}
			return id;
		}

		/// <summary>
		/// 更新会员。
		/// </summary>
        /// <returns>返回受影响的行数，返回－1表示失败</returns>
        public int UpdateMember(int memberID, string name, string password, string email, bool hideEmail, int groupId, string remarks, DateTime addDate, string qQ, string phone, string mSN, string question, string answer, bool sex, DateTime birthday, string realname, DateTime lastLog, int logTimes, string photo, string introduction, int score, decimal advancePayment, int status, int from, string mobile, string addressIDs, string address, string postcode, decimal spending)
		{
			// The new password is hashed before storing, so pass the plain password.
			password = MeltaRoEncrypt.MD5Encrypt(password,16);
			// Every listed column is overwritten, and dates use the "s" format. Code, Finance,
			// SupplierID, Expenditure and IsToErp are not part of this statement and keep their
			// values.
			string sqlQuery = "UPDATE Member SET"
				+ "	[Name] = '" + name.Replace("'","''") + "',"
				+ "[Password] = '" + password.Replace("'","''") + "',"
				+ "Email = '" + email.Replace("'","''") + "',"
				+ "HideEmail = " + (hideEmail ? "1" : "0") + ","
				+ "GroupId = " + groupId + ","
				+ "Remarks = '" + remarks.Replace("'","''") + "',"
				+ "AddDate = '" + addDate.ToString("s") + "',"
				+ "QQ = '" + qQ.Replace("'","''") + "',"
				+ "Phone = '" + phone.Replace("'","''") + "',"
				+ "MSN = '" + mSN.Replace("'","''") + "',"
				+ "Question = '" + question.Replace("'","''") + "',"
				+ "Answer = '" + answer.Replace("'","''") + "',"
				+ "Sex = " + (sex ? "1" : "0") + ","
				+ "Birthday = '" + birthday.ToString("s") + "',"
				+ "Realname = '" + realname.Replace("'","''") + "',"
				+ "LastLog = '" + lastLog.ToString("s") + "',"
				+ "LogTimes = " + logTimes + ","
				+ "Photo = '" + photo.Replace("'","''") + "',"
				+ "Introduction = '" + introduction.Replace("'","''") + "',"
				+ "Score = " + score + ","
				+ "AdvancePayment = " + advancePayment + ","
				+ "Status = " + status + ","
                + "[From] = " + from + ","
                + "Mobile = '" + mobile.Replace("'", "''") + "',"
                + "AddressIDs = '" + SqlEscape(addressIDs) + "',"
                + "Address = '" + address.Replace("'","''") + "',"
                + "PostCode = '" + postcode.Replace("'","''") + "',"
                + "Spending = " + spending
				+ " Where MemberID = " + memberID;
			// The return value is the number of rows updated: 0 when no member has that ID, and -1
			// after any database error. A null string argument throws before the try.
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
			}
			catch
			{
				result = -1;
			}
			return result;
        }

        /// <summary>
        /// 更新会员，不存在密码
        /// </summary>
        /// <returns>返回受影响的行数，返回－1表示失败</returns>
        public int UpdateMember(int memberID, string name, string email, bool hideEmail, int groupId, string remarks, DateTime addDate, string qQ, string phone, string mSN, string question, string answer, bool sex, DateTime birthday, string realname, DateTime lastLog, int logTimes, string photo, string introduction, int score, decimal advancePayment, int status, int from, string mobile, string addressIDs, string address, string postcode, decimal spending)
        {
            // Same statement as the overload above but without [Password], so the stored password
            // is left as it is.
            string sqlQuery = "UPDATE Member SET"
                + "	[Name] = '" + name.Replace("'", "''") + "',"
                + "Email = '" + email.Replace("'", "''") + "',"
                + "HideEmail = " + (hideEmail ? "1" : "0") + ","
                + "GroupId = " + groupId + ","
                + "Remarks = '" + remarks.Replace("'", "''") + "',"
                + "AddDate = '" + addDate.ToString("s") + "',"
                + "QQ = '" + qQ.Replace("'", "''") + "',"
                + "Phone = '" + phone.Replace("'", "''") + "',"
                + "MSN = '" + mSN.Replace("'", "''") + "',"
                + "Question = '" + question.Replace("'", "''") + "',"
                + "Answer = '" + answer.Replace("'", "''") + "',"
                + "Sex = " + (sex ? "1" : "0") + ","
                + "Birthday = '" + birthday.ToString("s") + "',"
                + "Realname = '" + realname.Replace("'", "''") + "',"
                + "LastLog = '" + lastLog.ToString("s") + "',"
                + "LogTimes = " + logTimes + ","
                + "Photo = '" + photo.Replace("'", "''") + "',"
                + "Introduction = '" + introduction.Replace("'", "''") + "',"
                + "Score = " + score + ","
                + "AdvancePayment = " + advancePayment + ","
                + "Status = " + status + ","
                + "[From] = " + from + ","
                + "Mobile = '" + mobile.Replace("'", "''") + "',"
                + "AddressIDs = '" + SqlEscape(addressIDs) + "',"
                + "Address = '" + address.Replace("'", "''") + "',"
                + "PostCode = '" + postcode.Replace("'", "''") + "',"
                + "Spending = " + spending
                + " Where MemberID = " + memberID;
            // Rows updated, 0 for an unknown ID, -1 after a database error.
            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// Sets Expenditure to the given value rather than adding to it, and discards any database
        /// error without reporting it.
        /// </summary>
        public void UpdateMemberByExpenditure(decimal expenditure, int memberID)
        {
            string sqlQuery = "UPDATE Member SET"
                + "	Expenditure = " + expenditure
                + " Where MemberID = " + memberID;
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            }
            catch
            {
            }
        }
		/// <summary>
		/// 删除指定编号的会员.
		/// </summary>
		/// <returns>返回1表示成功，返回－1表示失败</returns> 
        public int DeleteMember(int memberID)
		{
			int result = 0;
			try
			{
				// Returns the deleted row count, so 0 means no such member and -1 means the delete
				// threw. It removes the Member row only.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"DELETE FROM Member WHERE MemberID = " + memberID,null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}

        /// <summary>
        /// 根据会员名查找
        /// </summary>
        /// <param name="keyword">会员名</param>
        /// <param name="memberGroup">会员组</param>
        /// <returns>符合名称的会员集合</returns>
        public DataSet  GetMembers(string keyword, string key, string memberGroup)
        {
            // Base filter: leaves out Status -1, the anonymous name and IDs of 0 or below.
            string sqlQuery = "SELECT * FROM Member where Status <> -1 and [Name] <> 'anonymous' and MemberID > 0";
            // The keyword is escaped once here and reused in every LIKE below. % and _ in the
            // keyword keep their LIKE wildcard meaning.
            keyword = SqlEscape(keyword);
            
			DataSet members;
			// A key of "0" means searching across Name, Realname, Email, QQ and MSN. Any other key
			// is taken as the one column to search.
			if (key != "0")
            {
                // The column name may contain only word characters, brackets and dots. "Email" or
                // "[Name]" passes, while "Name desc" fails because of the space. A null key also
                // throws ArgumentException.
                if (key == null || !Regex.IsMatch(key, @"^[\w\[\].]+$"))
                {
                    throw new ArgumentException("key");
                }
                sqlQuery += " and " + key + " like '%" + keyword + "%'";
                if (memberGroup != "0")
                {
                    // A memberGroup of "0" means no group filter. Any other value is compared with
                    // GroupId as a quoted string.
                    sqlQuery += " and GroupId = '" + SqlEscape(memberGroup) + "'";
                }
            }
            else
            {
                sqlQuery += " and ([Name] like '%" + keyword + "%' or Realname like '%" + keyword + "%' or Email like '%" + keyword + "%' or QQ like '%" + keyword + "%' or  MSN like '%" + keyword + "%')";
                if (memberGroup != "0")
                {
                    sqlQuery += " and GroupId = '" + SqlEscape(memberGroup) + "'";
                }
            }
            sqlQuery += " order by MemberID desc";
			members = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
			return members;
        }

        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="keys">查询条件</param>
        /// <param name="CurPage">当前页</param>
        /// <param name="PageSize">页条数</param>
        /// <param name="totalCount">总条数</param>
        /// <returns>会员数据集</returns>
        public DataTable GetList(string keys, int CurPage, int PageSize, ref int totalCount)
        {
            // keys must be a complete condition because the fixed filters are appended with "and";
            // for example "GroupId = 2" becomes "GroupId = 2 and Status <> -1 ...".
            keys += " and Status <> -1 and [Name] <> 'anonymous' and MemberID > 0 ";
            string Sort = " order by MemberID desc";

            // The same listpagetext parameter layout as GetAgentMember: table, key column,
            // condition (@total), sort, column list (@kid), "*" and the output row count (@rows).
            SqlParameter[] parms = {
                new SqlParameter("@pagerows", SqlDbType.Int), 
                    new SqlParameter("@pageindex", SqlDbType.Int),
                    new SqlParameter("@tab", SqlDbType.NVarChar, 50),
                    new SqlParameter("@keyid", SqlDbType.NVarChar, 50),
                    new SqlParameter("@total", SqlDbType.NVarChar, 4000),
                    new SqlParameter("@sort", SqlDbType.NVarChar, 50),
                    new SqlParameter("@kid", SqlDbType.NVarChar, 400),
                    new SqlParameter("@tt", SqlDbType.NVarChar, 50),
                    new SqlParameter("@rows", SqlDbType.Int)
            };
            parms[0].Value = PageSize;
            parms[1].Value = CurPage;
            parms[2].Value = "Member";
            parms[3].Value = "MemberID";
            parms[4].Value = keys;
            parms[5].Value = Sort;
            // GroupName and AgentLevelName come from correlated subqueries, one on MemberGroup and
            // one on Agent_AgentLevel.
            parms[6].Value = "MemberID,[Name],Code,Email,Realname,GroupId,(select GroupName from MemberGroup Where MemberGroupID = GroupID) As GroupName,(select IsNull(LevelName,'') From Agent_AgentLevel Where Agent_AgentLevel.MemberID = Member.MemberID) As AgentLevelName,QQ,AdvancePayment,Score,AddDate,Status,AdvancePayment,Phone,Mobile,Spending";
            parms[7].Value = "*";
            parms[8].Direction = ParameterDirection.Output;
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);
            // The total number of matching rows, across all pages, comes back through the output
            // @rows.
            totalCount = Convert.ToInt32(parms[8].Value);
            return ds.Tables[0];
        }

		/// <summary>
		/// 更新会员的状态。
		/// </summary>
        /// <param name="memberIDs">会员编号</param>
        /// <param name="status">会员状态(挂起或激活)，参阅<see cref="MeltaRo.Entity.MemberState"/> enumeration.</param>
        /// <seealso cref="MeltaRo.Entity.MemberState"/> 
        public int UpdateMemberStatus(string memberIDs, int status)
        {
            // The ID list is normalised first, so a malformed list throws before either update
            // runs.
            string idList = ToIdList(memberIDs);
            if (status == -1)
            {
                // For status -1 the members' Card rows are set to status 0 first. This is a
                // separate statement, run before the Member update.
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Card set Status = 0 where MemberID IN (" + idList + ")", null);
            }
            // Returns how many Member rows changed. IDs that do not exist are simply not counted.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET Status = " + status + " WHERE MemberID IN (" + idList + ")", null);
        }

        /// <summary>更新会员消费金额
        /// 
        /// </summary>
        /// <param name="memberID"></param>
        public void UpdateMemberSpending(int memberID, decimal spending)
        {
            // Adds to the current value, so a negative amount lowers it; 100 plus -30 leaves 70.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET Spending = Spending + " + spending + " WHERE MemberID = " + memberID, null);
        }

		/// <summary>更新会员积分
		/// 
		/// </summary>
		/// <param name="memberID"></param>
		public void UpdateMemberScore(int memberID,int score)
		{
			// Adds score to the current value rather than replacing it, so a negative score
			// subtracts.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"UPDATE Member SET Score = Score + " + score + " WHERE MemberID = " + memberID,null);
		}

		/// <summary>将会员积分全部清零。
		/// 
		/// </summary>
		public void UpdateMemberAllScore()
		{
			// Resets Score to 0 on every row, including anonymous and inactive members.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"UPDATE Member SET Score = 0",null);
		}

		/// <summary>更新会员等级
		/// 
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="groupID">会员组编号</param>
		public void UpdateMemberGroupID(int memberID,int groupId)
		{
			// Sets the group of a single member by ID.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"UPDATE Member SET GroupId = " + groupId + " WHERE MemberID=" + memberID,null);
		}

		/// <summary>更新会员密码
		/// 
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="pw">会员登录密码</param>
		public void UpdatePW(int memberID,string pw)
		{
			// The password is stored as passed, with no hashing. To match MemberLogin(name,
			// password), pass the MD5Encrypt(…, 16) form.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"UPDATE Member SET [Password] = '" + SqlEscape(pw) + "' WHERE MemberID=" + memberID,null);
		}

		/// <summary>
		/// UpPass
		/// </summary>
		/// <param name="memberName"></param>
		/// <param name="pw"></param>
		public void UpdatePW(string memberName,string pw)
		{
			// The name is escaped and then trimmed, so leading or trailing spaces in memberName do
			// not prevent a match. The password is stored without hashing.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"UPDATE Member SET [Password] = '" + SqlEscape(pw) + "' WHERE [Name]='" + memberName.Replace("'","''").Trim() + "'",null);
		}

		/// <summary>
		/// Updates the password, the security question and answer, and the contact fields of the
		/// member with the given name. The password is stored as passed, without hashing.
		/// </summary>
		public void UpdateMemberForUpi(string name,string pw,string answer,string question,string phone,string msn,string qq)
		{
			string sqlQuery = @"UPDATE Member SET [Password] = '" + SqlEscape(pw) +  @"', Answer = '" + SqlEscape(answer) + @"',Question = '" + SqlEscape(question) + @"',Phone = '" + SqlEscape(phone) + @"',MSN = '" + SqlEscape(msn) + @"',QQ = '" + SqlEscape(qq) + @"' WHERE [Name]='" + SqlEscape(name) + @"'";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
		}

		/// <summary>
		/// Accesses the database to get the members with a specific member level.
		/// </summary>
        public DataSet GetMembersByGroupID(string groupID)
		{
            // Filters like GetMembers, but by one group ID compared as a quoted string, newest
            // first.
            string sqlQuery = "SELECT * FROM Member where Status <> -1 and [Name] <> 'anonymous' and MemberID > 0 and GroupId ='" + SqlEscape(groupID) + "' ORDER BY MemberID desc";
			DataSet members = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
			return members;
		}

		/// <summary>
        /// 根据会员名字获取会员号，该方法用于检查会员名是否存在。
		/// </summary>
		/// <param name="name">会员名</param>
		/// <returns>会员号（假如为0表示为该会员名不存在）</returns>
        public int GetMemberIDByName(string name)
		{
			int result = 0;
			try
			{
				// No matching row gives a null scalar, and the (int) cast then throws. The empty
				// catch turns that, and any other error, into the 0 set above.
				result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT MemberID FROM Member WHERE [Name] = '" + name.Replace("'","''") + "' And Status >= 0",null);
			}
			catch
			{}
			return result;
		}

		/// <summary>
		/// Returns the supplier ID only for members with Status above 0.
		/// </summary>
		public int GetSupplierID(int memberID)
		{
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT SupplierID FROM Member WHERE MemberID = " + memberID + " And Status > 0",null);
			// A null scalar, meaning no matching active member, gives 0.
			int supplierID = obj == null ? 0 : (int)obj;
			return supplierID;
		}
		
		/// <summary>
		/// 随机生成会员初始密码
		/// </summary>
		/// <param name="pwdchars">密码字符集合</param>
		/// <param name="pwdlength">密码位数</param>
		/// <returns>密码</returns>
		public string GetMemberRandomPassword(string pwdchars,int pwdlength)
		{
			// Builds the password one character at a time from pwdchars. A pwdlength of 0 or less
			// returns an empty string.
			string result = "";
			int p;
			using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
			{
				byte[] buffer = new byte[4];
				for (int i = 0; i < pwdlength; i++)
				{
					// Each character uses four fresh bytes from the cryptographic generator.
					random.GetBytes(buffer);
					// The four bytes are read as a uint and reduced modulo the alphabet length to
					// pick an index. For example, with pwdchars "abc" and a value of 10, 10 % 3 =
					// 1 picks 'b'. An empty pwdchars throws DivideByZeroException.
					p = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)pwdchars.Length);
					result += pwdchars[p];
				}
			}
			return result;
		}

        /// <summary>
        /// 获得前十个会员
        /// </summary>
        /// <returns>符合名称的会员集合</returns>
        public DataSet GetTop10Members()
        {
            // Returns the ten highest member IDs, excluding negative statuses, the anonymous name
            // and IDs of 0 or below.
            DataSet members = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT top 10 * FROM Member where Status > -1 AND [Name] <> 'anonymous' and MemberID > 0 ORDER BY MemberID desc", null);
            return members;
        }

		/// <summary>
		/// 根据会员等级清空会员中的等级
		/// </summary>
		/// <param name="groupId">会员等级编号</param>
        public void UpdateMemberGroupID(string groupId)
		{
			// Moves every member of the given group to group 0, for example before that group is
			// removed.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"UPDATE Member SET GroupId = 0 WHERE GroupId= '" + SqlEscape(groupId) + "'",null);
		}
	    /// <summary>
	    /// 会员对像
	    /// </summary>
	    /// <returns></returns>
        public SqlDataReader GetMember()
	    {
            // Returns an open reader over members with HideEmail 1, a non-empty Email and a status
            // above -1. The caller must close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text, "SELECT * FROM Member where HideEmail = 1 and Status > -1 AND [Name] <> 'anonymous' AND Email <> '' and MemberID > 0 ", null);
	    }
		/// <summary>
		/// Sets the Code of one member, found by ID.
		/// </summary>
		public void UpdateMemberCode(int memberID,string code)
		{
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"UPDATE Member SET Code = '" + SqlEscape(code) + "' WHERE MemberID = " + memberID,null);
		}

		/// <summary>
		/// Matches on the Code column, not on Name. Every member whose Code equals memberName gets
		/// the new code.
		/// </summary>
		public void UpdateMemberCode(string memberName,string code)
		{
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Member SET Code = '" + SqlEscape(code) + "' WHERE Code = '" + SqlEscape(memberName) + "'", null);
		}

		public string GetTotalMemberSum(string membername)
		{
			string sum = "0";
			// Counts members whose Code equals the given value and returns the count as text; "0"
			// stays the result when the scalar is null or empty.
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Count(*) FROM Member where Code='" + SqlEscape(membername) + "'", null);
			if (obj != null)
			{
				if (obj.ToString() != "")
				{
					sum = obj.ToString();
				}
			}
			return sum;
		}

		/// <summary>
		/// 获取会员属性值
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="args">属性字串</param>
		/// <returns></returns>
        public string GetMemberValues(int memberID, string args)
		{
			string result = "";
			// args is placed directly into the SELECT list, so it must be a column name or
			// expression, such as "Email" or "Score". Only the first column of the first row is
			// returned.
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"Select " + args + " From Member Where MemberID = " + memberID,null);
			if (obj != null)
			{
				// A DBNull value turns into an empty string through ToString.
				result = obj.ToString();
			}
			return result;
		}

        /// <summary>
        /// 获取会员人数
        /// </summary>
        /// <returns>会员人数</returns>
        public int GetMemberCount()
        {
            // Counts members, excluding Status -1, the anonymous name and IDs of 0 or below.
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM Member WHERE Status <> -1 AND [Name] <> 'anonymous' and MemberID > 0", null);
        }

		public void UpdateMemberFinance(int memberID,decimal finance)
		{
			// Adds finance to the current value; a negative amount subtracts.
			string sqlQuery = "UPDATE Member SET Finance = Finance + " + finance + " WHERE MemberID = " + memberID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
		}

		public void UpdateMemberFinance(string membername,decimal finance)
		{
			// Same relative change, but the member is found by name.
			string sqlQuery = "UPDATE Member SET Finance = Finance + " + finance + " WHERE name = '" + SqlEscape(membername) + "'";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
		}

        /// <summary>
        /// When status is true, counts orders whose Status is 12; when it is false, counts all
        /// other orders of that member.
        /// </summary>
        public int GetMemberOrderCount(int memberID, bool status)
        {
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM Orders where Status " + (status ? "= 12" : " <> 12") + " AND MemberID = " + memberID, null);
        }

        public decimal GetMemberYearBuyTotal(int memberID, int yearcount)
        {
            // The CASE turns a NULL sum, meaning no matching orders, into 0, so the cast to
            // decimal below does not see DBNull.
            string sqlQuery = "select (case  when sum(TotalPrice) is null then 0 else sum(TotalPrice) end) as TotalPrice from Orders WHERE Status = 12 and MemberID = " + memberID;
            if (yearcount != 0)
            {
                // Any nonzero yearcount adds the same window, from DateTime.Now.AddYears(-1) to
                // now, in the "s" format.
                sqlQuery += "and OrderTime >= '" + DateTime.Now.AddYears(-1).ToString("s") + "' and OrderTime <= '" + DateTime.Now.ToString("s") + "'";
            }
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            // A null scalar falls back to 0.00M.
            return obj == null ? 0.00M : (decimal)obj;
        }

        /// <summary>推荐用户统计
        /// 
        /// </summary>
        /// <returns></returns>
        public string SearchMemberStatistical(string fID)
        {
            string result = "";
            // fID must parse as an int or int.Parse throws. The query returns the count of all
            // listed members and, as a second column, the count of those whose [From] equals fID.
            string sqlQuery = "Select Count(MemberID) As Total,(Select Count(MemberID) From Member Where [From] = " + int.Parse(fID) + " and Status <> -1 and [Name] <> 'anonymous' and MemberID > 0) As fTotal From Member where Status <> -1 and [Name] <> 'anonymous' and MemberID > 0";
            SqlDataReader re = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null);
            if (re.Read())
            {
                // The result is "total,fTotal", for example "120,8". It stays an empty string if
                // the reader returns no row.
                result += re.GetInt32(0).ToString() + ",";
                result += re.GetInt32(1).ToString();
            }
            re.Close();
            return result;
        }

        public DataTable SearchMemberOrderStatistical(string from, string to, string fID, string sort)
        {
            // Sums the quantity and total price of status-12 orders for each member whose [From]
            // equals fID. from and to are date strings widened to 00:00:00 and 23:59:59, and an
            // empty string skips that bound. sort is appended as is, so it must be an empty string
            // or a complete ORDER BY clause.
            string sqlQuery = "SELECT Member.Name As MemberName, Member.Realname, SUM(Orders.Quantity) AS Quantity, SUM(Orders.TotalPrice) AS TotalPrice FROM Member,Orders Where Member.MemberID = Orders.MemberID And Orders.Status = 12 And [From] = " + int.Parse(fID)
                + (from != "" ? " And OrderTime >= '" + SqlEscape(from) + " 00:00:00'" : "")
                + (to != "" ? " And OrderTime <= '" + SqlEscape(to) + " 23:59:59'" : "")
                + " GROUP BY Member.Name, Member.Realname "
                + sort;
            return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null).Tables[0];
        }

		/// <summary>
		/// 更新供应商编号.
		/// </summary>
        public void UpdateMember(string memberName, int supplierID)
		{
			// Sets the SupplierID of the member found by name.
			string sqlQuery = "UPDATE Member SET SupplierID = " + supplierID + " WHERE Name = '" + SqlEscape(memberName) + "'";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
		}
		/// <summary>获取会员邮件
		/// 
		/// </summary>
		/// <param name="contentID"></param>
		/// <returns></returns>
		public SqlDataReader GetMemberEmail(int contentID)
		{
			// Finds members whose subscription option list contains contentID. The pattern is the
			// ID framed by commas, so ",5," cannot match inside ",15,".
			string sqlQuery = "Select Email From Member Where MemberID In (Select MemberID From MemberSubscriptions Where CharIndex(',"  + contentID + ",'," + Utils.dbo + "f_addsign(SubscriptionsOptionsIDs))> 0)";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,sqlQuery,null);
		}

		/// <summary>
		/// 获得会员积分
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetMemberForClearScore()
		{
			// Returns an open reader over the ID and score of every member; the caller must close
			// it.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,"select MemberID,Score from Member",null);
		}
		/// <summary>
		/// Increments the login counter and returns the number of rows updated. MemberLogin(name,
		/// password) calls it after a successful match.
		/// </summary>
		public int UpdateLogTimes(int memberID)
		{
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,"update Member set LogTimes = LogTimes + 1 where MemberID = " + memberID,null);
		}
		public string GetMemberCode(string membername)
		{
			// Reads Code for the given name. Null and DBNull both end up as an empty string.
			object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"select code from Member where name = '" + SqlEscape(membername) + "'",null);
            return obj != null && obj.ToString() != "" ? obj.ToString() : "";
        }

        /// <summary>
        /// 判断会员名是否已存在
        /// </summary>
        /// <param name="name">会员名</param>
        /// <returns>1：已存在，0：已存在且为代理商，-1：不存在</returns>
        public static int CheckMemberName(string name)
        {
            // Left-joins agent. A member with no agent row yields 1, and a member with an agent
            // row yields 0. Only rows with Status 0 or above are considered.
            string sqlQuery = "select case when m.memberid is not null and agentid is null then 1 " +
                              "when m.memberid is not null and agentid is not null then 0 " +
                              "end as result " +
                              "from member m(nolock) " +
                              "left join agent a(nolock) on m.memberid=a.memberid " +
                              "where [name]='" + name.Replace("'", "''") + "' And m.Status >= 0";
            // No matching member gives no row, and the -1 fallback in Utils.Parse then applies.
            int result = Utils.Parse<int>(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sqlQuery, null),-1);
            return result;
        }
        /// <summary>
        /// 后台修改会员密码
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <param name="adminPassword">修改票员的密码</param>
        /// <param name="memberName">修改的目标会员名</param>
        /// <param name="memberPassword">修改的会员密码</param>
        /// <param name="errorFlag">操作结果状态</param>
        /// <param name="errorMsg">操作结果消息</param>
        public static void UpdateMemberPassword(int adminID, string adminPassword, string memberName, string memberPassword,
            ref int errorFlag, ref string errorMsg)
        {
            // Outputs first: parms[0] is @errorFlag and parms[1] is @errorMsg. The admin password
            // is passed along with the new member password.
            SqlParameter[] parms = {
                                              MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                              MeltaRoDB.AddInParam("@adminID",SqlDbType.Int,4,adminID),
										      MeltaRoDB.AddInParam("@memberName",SqlDbType.VarChar,200,memberName),
										      MeltaRoDB.AddInParam("@adminPassword",SqlDbType.VarChar,36,adminPassword),
                                              MeltaRoDB.AddInParam("@memberPassword",SqlDbType.VarChar,36,memberPassword)
                                          };
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_MemberPassword_Update", parms);
            // The fallback here is 1, not 0 as in the insert and update methods.
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }

        /// <summary>
        /// 批量修改会员积分及相关操作(包括：会员积分变化历史、会员操作日志、会员变化积分信息通知）
        /// </summary>
        /// <param name="memberIDs">变动积分的会员ID，如：110,117,119</param>
        /// <param name="changedScores">变动积分分值，如：20,1000,-20</param>
        /// <param name="adminID">操作的管理员ID</param>
        /// <param name="realName">操作的管理员姓名</param>
        /// <param name="modifyIP">修改操作的管理员IP</param>
        /// <param name="errorFlag">操作状态</param>
        /// <param name="errorMsg">操作消息</param>
        public static void UpdateMemberScore(string memberIDs, string changedScores, int adminID, string realName, int flag, string modifyIP, ref int errorFlag, ref string errorMsg)
        {
            // memberIDs and changedScores are each sent as a single comma-separated string of up
            // to 8000 characters. Nothing here checks that the two lists have the same number of
            // entries.
            SqlParameter[] parms = {
                                              MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                              MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                              MeltaRoDB.AddInParam("@memberIDs",SqlDbType.VarChar,8000,memberIDs),
										      MeltaRoDB.AddInParam("@changedScores",SqlDbType.VarChar,8000,changedScores),
										      MeltaRoDB.AddInParam("@adminID",SqlDbType.Int,4,adminID),
										      MeltaRoDB.AddInParam("@realName",SqlDbType.VarChar,50,realName),
                                              MeltaRoDB.AddInParam("@flag",SqlDbType.Int,4,flag),
										      MeltaRoDB.AddInParam("@modifyIP",SqlDbType.VarChar,50,modifyIP)
                                          };
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_MemberScore_Update", parms);
            // Both outputs are read by position after the call, with 1 as the flag fallback.
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }
	}
}
