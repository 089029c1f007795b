/*
 * Builds database connection strings from appSettings keys, with the provider chosen by the DbType
 * setting. For onlinemall, the first host label of the current request names a tenant folder under
 * member/files/, and the Jet path is used only if IsTenantFolderName accepts that name. The other
 * methods read fixed keys and do not depend on the request.
 */
using System;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
 #region 网站连接字符串
  public class ConnectionString
  {   
   //获取当前Web.config里的数据库连接参数
   public static string GetConnectionString()
   {
   string connectionString="";
   // DbType is trimmed and lowercased, so "SqlServer" and " ACCESS " both match; any other value
   // leaves the result empty.
   switch (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim().ToLower())
        {
    case "sqlserver":
     connectionString = "PROVIDER=SQLOLEDB;" + System.Configuration.ConfigurationSettings.AppSettings["SQLConnString"];
     break;
    case "access":
     connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["MDBpath"];
     break;
    case "onlinemall":
     string url=System.Web.HttpContext.Current.Request.Url.ToString();
     // The scheme is removed and the host split on dots, so a request to abc.site.net gives the
     // tenant name abc.
     string name=url.ToLower().Replace("http://","").Replace("https://","").Split('.')[0];
     // If the name is rejected, the method returns an empty connection string.
     if (IsTenantFolderName(System.AppDomain.CurrentDomain.BaseDirectory + "member/files/", name))
     {
      connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + System.AppDomain.CurrentDomain.BaseDirectory + "member/files/"+name+"/db/MeltaRoData.cs";
     }
     break;
   }
   return connectionString;
   }

   private static bool IsTenantFolderName(string filesDir, string name)
   {
    if (name.Length == 0 || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 || name.IndexOf(';') >= 0)
     return false;
    string root = System.IO.Path.GetFullPath(filesDir);
    string dir = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, name));
    // The resolved path must lie strictly below root; ".." resolves to the parent, which is
    // shorter than root, so it is rejected.
    return dir.Length > root.Length && dir.StartsWith(root, StringComparison.OrdinalIgnoreCase);
   }
  
     //获取当前Web.config里的第二数据库连接参数
     public static string GetConnectionString1()
     {
  return "PROVIDER=SQLOLEDB;" + System.Configuration.ConfigurationSettings.AppSettings["SQLConnString1"];
     }
     //获取当前Web.config里的第三数据库连接参数
     public static string GetConnectionString2()
     {
  return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["MDBpath1"];
     }
  
     public static string GetSQLConnectionString()
     {
         string sqlconnstr= "";
        // Unlike GetConnectionString, this match is case-sensitive and the SQL Server branch adds
        // no PROVIDER prefix; every other DbType gets the Jet string.
        if (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
        {
            sqlconnstr = System.Configuration.ConfigurationSettings.AppSettings["SQLConnString"];
        }
        else
        {
            sqlconnstr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["MDBpath"];
        }
        return sqlconnstr;
     } 
    /// <summary>
    /// 获得论坛数据库连接字符串
    /// </summary>
     public static string GetBBSConnectionString()
     {
         return System.Configuration.ConfigurationSettings.AppSettings["BBSConnString"];
     }  
   }
 #endregion
}
