/*
 * Builds database connection strings from application settings. SQL Server strings get an OLE DB
 * provider prefix, and Access files get a Jet provider with a path under the application base
 * directory.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace MeltaRo.Utility
{
    public class ConnectionString
    {
        public static string GetConnectionString()
        {
            string connStr = "";
            // DbType is trimmed and lower-cased, so "SqlServer" and " sqlserver " both match. An
            // unknown value returns an empty string, as does an onlinemall host whose first label
            // fails IsSiteFolderName.
            switch (ConfigurationSettings.AppSettings["DbType"].Trim().ToLower())
            {
                case "sqlserver":
                    connStr = @"PROVIDER=SQLOLEDB;" + ConfigurationSettings.AppSettings["SQLConnString"];
                    break;
                case "access":
                    connStr = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["MDBpath"];
                    break;
                case "onlinemall":
                    // Picks a per-site Access file by the first label of the request host. For
                    // example, "shop1.host.test" uses member/files/shop1/db/MeltaRoData.cs.
                    string strSite2 = HttpContext.Current.Request.Url.Host.ToLower();
                    string siteName = strSite2.Split('.')[0];
                    if (IsSiteFolderName(siteName))
                        connStr = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "member/files/" + siteName + "/db/MeltaRoData.cs";
                    break;
            }
            return connStr;
        }
        /// <summary>
        /// Accepts a host label as a folder name only if it is non-empty and not "." or "..". It
        /// must also contain no character invalid in file names and none of ; / \ : " '. Such
        /// characters would otherwise split the path or the connection string.
        /// </summary>
        private static bool IsSiteFolderName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name.IndexOfAny(new char[] { ';', '/', '\\', ':', '"', '\'' }) < 0;
        }
        public static string GetConnectionString1()
        {
            return @"PROVIDER=SQLOLEDB;" + ConfigurationSettings.AppSettings["SQLConnString1"];
        }
        public static string GetConnectionString2()
        {
            return @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["MDBpath1"];
        }
        public static string GetSQLConnectionString()
        {
            // Unlike GetConnectionString, this compares DbType with "SqlServer" case-sensitively
            // and returns SQLConnString without a provider prefix; any other value gives the Jet
            // Access path.
            if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
                return ConfigurationSettings.AppSettings["SQLConnString"];
            else
                return @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["MDBpath"];
        }
    }
}
