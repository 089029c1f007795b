/*
 * Writes diagnostic and payment-notification text to SQL Server tables through MeltaRoDB. Each
 * method builds a parameter array and runs one parameterized INSERT. Three flags are read from app
 * settings once, when the type initializes, and they decide whether the debug, group-buy-login and
 * third-party-login writers do anything; Logger and AddNotifyLogger always write. Every method
 * except AddTPLoginLogger and AddSysErrorLogger reads the current request URL, so those methods
 * need a live web request.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Configuration;
using System.Web;
namespace MeltaRo.Logger
{
    /// <summary>
    /// 系统日志管理
    /// </summary>
    public class MeltaRoLogger
    {
        //是否输出调试日志
        public static readonly bool IsDebug = bool.Parse(ConfigurationSettings.AppSettings["IsDebug"]);
        //是否输出团购登录调试日志
        public static readonly bool IsTGLoginDebug = bool.Parse(ConfigurationSettings.AppSettings["IsTGLoginDebug"]);
        //是否输出第三方登录调试日志
        public static readonly bool IsTPLoginDebug = bool.Parse(ConfigurationSettings.AppSettings["IsTPLoginDebug"]);

        /// <summary>
        /// 写入日志
        /// </summary>
        public static void AddLogger(string content)
        {
            // When IsDebug is false the method returns without touching the request or the
            // database.
            if (IsDebug)
            {
                // The member id is always stored as "0"; no caller value reaches this column.
                string memberID = "0";
                // HttpContext.Current is only set while a request is being handled, so calling
                // this outside a request fails here.
                string url = HttpContext.Current.Request.Url.ToString();

                // Parameters bind by name, so their order in the array need not match the column
                // order in the INSERT.
                SqlParameter[] parms = {  
						   MeltaRoDB.AddInParam("@memberid",SqlDbType.VarChar,20,memberID),                                      
						   MeltaRoDB.AddInParam("@url",SqlDbType.VarChar,500,url),
						   MeltaRoDB.AddInParam("@content",SqlDbType.VarChar,8000,content),
					   }; 
                string strSql = "INSERT INTO MeltaRoLog (memberid,url,[content]) VALUES (@memberid,@url,@content)";
                MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
            }
        }
        /// <summary>
        /// 写入日志
        /// </summary>
        public static void Logger(string content)
        {
            // This is the same insert as AddLogger but with no IsDebug check, so it writes
            // whatever the flag's value.
            string memberID = "0";
            string url = HttpContext.Current.Request.Url.ToString();

            SqlParameter[] parms = {  
						   MeltaRoDB.AddInParam("@memberid",SqlDbType.VarChar,20,memberID),                                      
						   MeltaRoDB.AddInParam("@url",SqlDbType.VarChar,500,url),
						   MeltaRoDB.AddInParam("@content",SqlDbType.VarChar,8000,content),
					   }; 
            string strSql = "INSERT INTO MeltaRoLog (memberid,url,[content]) VALUES (@memberid,@url,@content)";
            MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }
        /// <summary>
        /// 写入支付返回Notify日志
        /// </summary>
        public static void AddNotifyLogger(string type, string content)
        {
            // Unlike the MeltaRoLog writers, the URL parameter here is declared with size 200
            // rather than 500.
            string url = HttpContext.Current.Request.Url.ToString();
            SqlParameter[] parms = {  
						   MeltaRoDB.AddInParam("@type",SqlDbType.VarChar,50,type),  
						   MeltaRoDB.AddInParam("@url",SqlDbType.VarChar,200,url),
						   MeltaRoDB.AddInParam("@content",SqlDbType.VarChar,8000,content),
					   }; 
            // Notifications go to PayNotifyLog, a separate table, and the caller-supplied type is
            // stored with them.
            string strSql = "INSERT INTO PayNotifyLog (url,type,[content]) VALUES (@url,@type,@content)";
            MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }
        /// <summary>
        /// 写入团购登录日志
        /// </summary>
        public static void AddTGLoginLogger(string content)
        {
            // This writer is gated by IsTGLoginDebug, independently of IsDebug.
            if (IsTGLoginDebug)
            {
                string memberID = "0";
                string url = HttpContext.Current.Request.Url.ToString();
                // Content is sent as NText with size 0 instead of VarChar 8000, so no fixed length
                // is declared for it.
                SqlParameter[] parms = {  
						   MeltaRoDB.AddInParam("@memberID",SqlDbType.VarChar,50,memberID),                                      
						   MeltaRoDB.AddInParam("@content",SqlDbType.NText,0,content),
						   MeltaRoDB.AddInParam("@url",SqlDbType.VarChar,500,url),
					   }; 
                string strSql = "insert into MeltaRoLog(memberid,url,[content]) values (@memberID,@url,@content)";
                MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
            }
        }

        /// <summary>
        /// 写入第三方登录日志
        /// </summary>
        public static void AddTPLoginLogger(string content)
        {
            // No URL is read here, so this writer does not depend on HttpContext.
            if (IsTPLoginDebug)
            {
                SqlParameter[] parms = {
						   MeltaRoDB.AddInParam("@content",SqlDbType.NText,0,content),
					   };
                string strSql = "insert into MeltaRoLog([content]) values (@content)";
                MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
            }
        }
       /// <summary>
        /// 写入系统程序运行时错误
        /// </summary>
        public static void AddSysErrorLogger(string content)
        {
            // Runtime errors share the IsDebug flag with AddLogger; when it is false, nothing is
            // stored in SysErrorLog.
            if (IsDebug)
            {
                SqlParameter[] parms = {  
						   MeltaRoDB.AddInParam("@content",SqlDbType.VarChar,8000,content),
					   }; 
                string strSql = "INSERT INTO SysErrorLog ([content]) VALUES (@content)";
                MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, parms);
            }
        }
    }
    
}
