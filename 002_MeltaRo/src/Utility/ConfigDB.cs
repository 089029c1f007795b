using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using System.Configuration;
using System.Web;
using System.Web.Caching;
using MeltaRo.DBUtility;
using MeltaRoMD5;
using Discuz.Common;

namespace MeltaRo.Utility
{
    /// <summary>
    /// ConfigDB has no fields, so each call runs its own query and instances can be created freely,
    /// as ValidateLicense, UpdateLicense and UpdateCopyright do.
    /// </summary>
    public class ConfigDB
    {
        public ConfigDB()
        { }

        #region 系统配置信息
        /// <summary>
        /// 是否开启Ukey　true 开启 false 关闭
        /// </summary>
        public bool IsUKeyEnabled()
        {
            // The scalar is turned into text and parsed as an integer, so any positive stored
            // value counts as enabled, not only 1; a non-numeric value makes Int32.Parse throw.
            int uKeyEnabled = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT uKeyEnabled FROM Config WHERE ConfigID = 1", null).ToString());
            return (uKeyEnabled > 0);
        }
        /// <summary>
        /// 获取密钥UKey值
        /// </summary>
        public string GetUKeyCode()
        {
            MeltaRoMD5.MeltaRoMD5 xpMD5 = new MeltaRoMD5.MeltaRoMD5();
            string strSql = "SELECT [UKeyCode] FROM Config WHERE ConfigID = 1";
            // The stored UKeyCode goes through LicxDecrypt before it is returned; GetConfigDetails
            // applies the same step when it fills config.UKeyCode.
            string uKeyCode = xpMD5.LicxDecrypt(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());
            return uKeyCode;            
        }
        /// <summary>
        /// 更新订单编号规则
        /// </summary>
        public void UpdateOrderNumberRule(int configID, string numberRule, string timeFormat, int orderNumber)
        {
            // Single quotes are doubled because the values are concatenated into a single-quoted
            // SQL literal below.
            numberRule = numberRule.Replace("'", "''");
            timeFormat = timeFormat.Replace("'", "''");
            // The rule is stored as three '|'-separated parts; for example "ORD", "yyyyMMdd" and 5
            // give "ORD|yyyyMMdd|5".
            string orderRule = numberRule + "|" + timeFormat + "|" + orderNumber.ToString();
            string strSql = @"UPDATE Config SET	OrderNumberRule = '" + orderRule + "' WHERE ConfigID =" + configID;
            // Any failure of the update is swallowed, so callers get no signal whether the rule
            // was saved.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            { }

        }

        /// <summary>
        /// 更新商品编号规则
        /// </summary>
        public void UpdateProductNoRule(int configID, string numberRule, string lead, string timeFormat, int productNo)
        {
            numberRule = numberRule.Replace("'", "''");
            timeFormat = timeFormat.Replace("'", "''");
            lead = lead.Replace("'", "''");
            // This rule has four parts, with the lead text second; for example "P", "A", "yyMM"
            // and 12 give "P|A|yyMM|12".
            string orderRule = numberRule + "|" + lead + "|" + timeFormat + "|" + productNo.ToString();
            string strSql = @"UPDATE Config SET	ProductNoRule = '" + orderRule + "' WHERE ConfigID =" + configID;
            // As with the order rule, errors are caught and discarded.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            { }

        }
        /// <summary>
        /// 获取系统默认语言
        /// </summary>
        public string GetDefaultLanguage()
        {
            // Reads the column directly rather than through the cached config, so the result
            // reflects the current row.
            string language = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT [Language] FROM Config WHERE ConfigID = 1", null).ToString();
            return language;
        }

        /// <summary>
        /// 会员价格是否显示给游客
        /// </summary>
        public bool GetMemberShowPrice()
        {
            string sql;
            sql = "SELECT MemberShowPrice FROM Config WHERE ConfigID = 1";
            // Only a value whose text is exactly "1" yields true; anything else, including "0",
            // gives false.
            bool memberShowPrice = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, null).ToString() == "1";

            return memberShowPrice;
        }
        /// <summary>
        /// 获取订单编号规则
        /// </summary>
        public string GetOrderNumberRule(int configID)
        {
            // configID is an int, so the concatenation can only append a number. The stored
            // string, e.g. "ORD|yyyyMMdd|5", is returned unsplit.
            string orderNumberRule = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT OrderNumberRule FROM Config WHERE ConfigID = " + configID, null).ToString();
            return orderNumberRule;
        }

        /// <summary>
        /// 获取商品编号规则
        /// </summary>
        public string GetProductNoRule(int configID)
        {
            // Returns the four-part string written by UpdateProductNoRule whole, e.g.
            // "P|A|yyMM|12".
            string productNoRule = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ProductNoRule FROM Config WHERE ConfigID = " + configID, null).ToString();
            return productNoRule;
        }
        /// <summary>
        /// Returns the ConfigID 1 row from the cache entry "ShopConfig", loading and adding it on a
        /// miss. The expiry is a one-day sliding window, and DateTime.MaxValue turns off absolute
        /// expiry. An entry read at least once a day stays until UpdateConfig removes it or the
        /// cache evicts it. Every caller gets the same cached instance, so changing its fields
        /// changes what later callers see.
        /// </summary>
        public ConfigDetails GetSystemConfig()//系统配置信息，缓存1天
        {          
            ConfigDetails config = new ConfigDetails();
            // The check and the Add are separate steps. If two requests miss together, both load
            // the row, and Cache.Add keeps the item already stored rather than replacing it.
            if (HttpContext.Current.Cache["ShopConfig"] != null)
                config = (ConfigDetails)HttpContext.Current.Cache["ShopConfig"];
            else
            {
                config = GetConfigDetails(1);
                HttpContext.Current.Cache.Add("ShopConfig", config, null, DateTime.MaxValue, new TimeSpan(1, 0, 0, 0), CacheItemPriority.High, null);
            }

            return config;
        }

        /// <summary>
        /// Keeps one entry per page name, e.g. "SystemConfig-index", each with its own 30-minute
        /// sliding expiry. UpdateConfig removes these keys when the config is saved.
        /// </summary>
        public ConfigDetails GetSystemConfig2(string page)//系统配置信息，缓存30分钟
        {
            ConfigDetails config = new ConfigDetails();
            if (HttpContext.Current.Cache["SystemConfig-" + page] != null)
                config = (ConfigDetails)HttpContext.Current.Cache["SystemConfig-" + page];
            else
            {
                // Each distinct page name misses once and triggers its own database read, so N
                // page names can mean N cached copies of the config.
                config = GetConfigDetails(1);
                HttpContext.Current.Cache.Add("SystemConfig-" + page, config, null, DateTime.MaxValue, new TimeSpan(0, 0, 30, 0), CacheItemPriority.High, null);
            }

            return config;

        }

        /// <summary>
        /// 获取一实体.
        /// </summary>
        public ConfigDetails GetConfigDetails(int configID)
        {
            // Loads one Config row through the stored procedure StoredProcedureconfig. Its four
            // parameters carry the table name, the WHERE condition, the sort text and the column
            // list.
            MeltaRoMD5.MeltaRoMD5 XpMD5 = new MeltaRoMD5.MeltaRoMD5();
            ConfigDetails config = new ConfigDetails();
            SqlParameter[] prams = new SqlParameter[]{
				new SqlParameter("@tab", SqlDbType.NVarChar, 500),
				new SqlParameter("@total", SqlDbType.NVarChar, 3000),
				new SqlParameter("@sort", SqlDbType.NVarChar, 50),
				new SqlParameter("@kid", SqlDbType.NVarChar, 1000)};
            prams[0].Value = " Config ";
            // configID is an int, so the condition is always "ConfigID =" plus a number, e.g.
            // "ConfigID =1".
            prams[1].Value = "ConfigID =" + configID;
            prams[2].Value = " ";
            // The reader below reads by ordinal, so the order of this list fixes each field's
            // index: ConfigID is 0, SiteName 1, up to MemberMaxAddressCount at 57. Adding or
            // moving a column shifts every index after it.
            prams[3].Value = " ConfigID,SiteName,SiteUrl,CompanyName,Linkman,Phone,Mobile,Email,Postalcode,Address,SiteLogo,SiteTitle,MetaDescription," +
                "MetaKeywords,Copyright,SmtpServer,SmtpAccount,SmtpPassword,SmtpMailbox,SmtpPort,SmtpValidate,SmtpCode,DateFormat,MarkUnit,ShopStop," +
                "ShopStopWords,UseCache,CacheTime,LinkAllowApply,LinkLogoWidth,LinkLogoHeight,UploadType,MaxFileSize,ProductPageSize,BulletinSizeInIndex," +
                "NewProductSizeInIndex,HotProductSizeInIndex,CommendProductSizeInIndex,DiscountProductSizeInIndex,[Language],TemplateFolder,StatsToolName," +
                "StatsCode,StatsLoginUrl,DefaultHeadAD,StorageAlert,AliPaySettings,Settings,html,SCode,PhoneMessage,uKeyEnabled,UKeyCode,WatermarkText,MemberShowPrice,ShowSort,MeltaRoADType,MemberMaxAddressCount ";
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "StoredProcedureconfig", prams);
            // If no row matches, the object keeps its default field values and only Path is filled
            // in below.
            if (dr.HasRows)
            {
                dr.Read();
                // Ordinal 0 is not read; ConfigID is taken from the argument instead.
                config.ConfigID = configID;
                config.SiteName = dr.GetString(1);
                config.SiteUrl = dr.GetString(2);
                config.CompanyName = dr.GetString(3);
                config.Linkman = dr.GetString(4);
                config.Phone = dr.GetString(5);
                config.Mobile = dr.GetString(6);
                config.Email = dr.GetString(7);
                config.Postalcode = dr.GetString(8);
                config.Address = dr.GetString(9);
                config.SiteLogo = dr.GetString(10);
                config.SiteTitle = dr.GetString(11);
                config.MetaDescription = dr.GetString(12);
                config.MetaKeywords = dr.GetString(13);
                config.Copyright = dr.GetString(14);
                config.SmtpServer = dr.GetString(15);
                config.SmtpAccount = dr.GetString(16);
                config.SmtpPassword = dr.GetString(17);
                config.SmtpMailbox = dr.GetString(18);
                config.SmtpPort = dr.GetString(19);
                // Flag columns are read with GetValue and compared with the text "1", so their
                // column type does not matter. The typed getters such as GetString and GetInt32
                // throw on NULL or on a mismatched column type.
                config.SmtpValidate = dr.GetValue(20).ToString() == "1";
                config.SmtpCode = dr.GetString(21);
                config.DateFormat = dr.GetString(22);
                config.MarkUnit = dr.GetInt32(23);
                config.ShopStop = dr.GetValue(24).ToString() == "1";
                config.ShopStopWords = dr.GetString(25);
                config.UseCache = dr.GetValue(26).ToString() == "1";
                config.CacheTime = dr.GetInt32(27);
                config.LinkAllowApply = dr.GetValue(28).ToString() == "1";
                config.LinkLogoWidth = dr.GetInt32(29);
                config.LinkLogoHeight = dr.GetInt32(30);
                config.UploadType = dr.GetString(31);
                config.MaxFileSize = dr.GetInt32(32);
                config.ProductPageSize = dr.GetInt32(33);
                config.BulletinSizeInIndex = dr.GetInt32(34);
                config.NewProductSizeInIndex = dr.GetInt32(35);
                config.HotProductSizeInIndex = dr.GetInt32(36);
                config.CommendProductSizeInIndex = dr.GetInt32(37);
                config.DiscountProductSizeInIndex = dr.GetInt32(38);
                config.Language = dr.GetString(39);
                config.TemplateFolder = dr.GetString(40);
                config.StatsToolName = dr.GetString(41);
                config.StatsCode = dr.GetString(42);
                config.StatsLoginUrl = dr.GetString(43);
                config.DefaultHeadAD = dr.GetString(44);
                config.StorageAlert = dr.GetInt32(45);
                // AliPaySettings is "open|buttonImage". For example, "1|pay.gif" turns Alipay on
                // with image pay.gif, while a value without '|' leaves it off with an empty image;
                // parts past the second are ignored.
                string[] AliPaySettings = dr.GetString(46).Split('|');
                if (AliPaySettings.Length < 2)
                {//默认情况
                    config.AliPayOpen = false;
                    config.AliPayButtonImage = "";
                }
                else
                {
                    config.AliPayOpen = AliPaySettings[0].ToString() == "1";
                    config.AliPayButtonImage = AliPaySettings[1].ToString();
                }
                config.Settings = dr.GetString(47);
                config.html = dr.GetString(48);
                config.SCode = dr.GetString(49);
                config.PhoneMessage = dr.GetString(50);
                config.uKeyEnabled = dr.GetValue(51).ToString() == "1";
                // The UKeyCode column goes through LicxDecrypt, matching GetUKeyCode.
                config.UKeyCode = XpMD5.LicxDecrypt(dr.GetString(52));
                config.WatermarkText = dr.GetString(53);
                config.MemberShowPrice = dr.GetValue(54).ToString() == "1";
                config.ShowSort = dr.GetValue(55).ToString();
                config.MeltaRoADType = dr.GetInt32(56);
                config.MemberMaxAddressCount = dr.GetInt32(57);
            }
            dr.Close();
            // Path comes from the WritePath application setting, not from the database; if that
            // key is missing, ToString throws.
            config.Path = ConfigurationSettings.AppSettings["WritePath"].ToString();
            return config;
        }
        /// <summary>
        /// Replaces the whole AliPaySettings text of row 1, e.g. "1|pay.gif", through a parameter,
        /// and stores null as an empty string. Returns the affected row count, or -1 when the
        /// command throws. Cached config objects are not cleared here.
        /// </summary>
        public int UpdateAliPayConfig(string newSetting)
        {
            int result = 0;
            try
            {
                SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@AliPaySettings", newSetting ?? "") };
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "Update Config Set AliPaySettings = @AliPaySettings WHERE ConfigID = 1", prams);
            }
            catch
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 更新二实体.
        /// </summary>		
        public int UpdateConfig(int configID, string siteName, string siteUrl, string companyName, string linkman, string phone, string mobile, string email,
            string postalcode, string address, string siteLogo, string siteTitle, string metaDescription, string metaKeywords, string copyright, string smtpServer,
            string smtpAccount, string smtpPassword, string smtpMailbox, string smtpPort, bool smtpValidate, string smtpCode, string dateFormat, int markUnit,
            bool shopStop, string shopStopWords, bool useCache, int cacheTime, bool linkAllowApply, int linkLogoWidth, int linkLogoHeight, string uploadType,
            int maxFileSize, int productPageSize, int bulletinSizeInIndex, int newProductSizeInIndex, int hotProductSizeInIndex, int commendProductSizeInIndex,
            int discountProductSizeInIndex, string language, string templateFolder, string defaultHeadAD, int storageAlert, string settings, string html,
            string scode, string phoneMessage, bool uKeyEnabled, string watermarkText, bool memberShowPrice, string showSort, int memberMaxAddressCount)
        {
            // String fields are quote-doubled and spliced into one UPDATE text, while numbers and
            // flags (written as 1 or 0) go in unquoted. Only watermarkText accepts null, through
            // ?? "". A null in any other string argument throws before the query runs and before
            // the cache is cleared.
            siteName = siteName.Replace("'", "''");
            siteUrl = siteUrl.Replace("'", "''");
            companyName = companyName.Replace("'", "''");
            string strSql = @"UPDATE Config SET	SiteName = '" + siteName + "',SiteUrl = '" + siteUrl + "',CompanyName = '" + companyName + "',Linkman = '" + linkman.Replace("'", "''") + "',Phone = '" + phone.Replace("'", "''")
                + "',Mobile = '" + mobile.Replace("'", "''") + "',Email = '" + email.Replace("'", "''") + "',Postalcode = '" + postalcode.Replace("'", "''") + "',Address = '" + address.Replace("'", "''")
                + "',SiteLogo = '" + siteLogo.Replace("'", "''") + "',SiteTitle = '" + siteTitle.Replace("'", "''") + "',MetaDescription = '" + metaDescription.Replace("'", "''")
                + "',MetaKeywords = '" + metaKeywords.Replace("'", "''") + "',Copyright = '" + copyright.Replace("'", "''") 
				+ "',SmtpServer = '" + smtpServer.Replace("'", "''") + "',SmtpAccount = '" + smtpAccount.Replace("'", "''") + "',SmtpPassword = '" + smtpPassword.Replace("'", "''")
                + "',SmtpMailbox = '" + smtpMailbox.Replace("'", "''") + "',SmtpPort = '" + smtpPort.Replace("'", "''") + "',SmtpValidate = " + (smtpValidate ? "1" : "0") 
				+ ",SmtpCode = '" + smtpCode.Replace("'", "''") + "',DateFormat = '" + dateFormat.Replace("'", "''") + "',MarkUnit = " + markUnit 
				+ ",ShopStop = " + (shopStop ? "1" : "0") + ",ShopStopWords = '" + shopStopWords.Replace("'", "''") + "',UseCache = " + (useCache ? "1" : "0")
                + ",CacheTime = " + cacheTime + ",LinkAllowApply = " + (linkAllowApply ? "1" : "0") + ",LinkLogoWidth = " + linkLogoWidth + ",LinkLogoHeight = " + linkLogoHeight
                + ",UploadType = '" + uploadType.Replace("'", "''") + "',MaxFileSize = " + maxFileSize + ",ProductPageSize = " + productPageSize
                + ",BulletinSizeInIndex = " + bulletinSizeInIndex + ",NewProductSizeInIndex = " + newProductSizeInIndex + ",HotProductSizeInIndex = " + hotProductSizeInIndex
                + ",CommendProductSizeInIndex = " + commendProductSizeInIndex + ",DiscountProductSizeInIndex = " + discountProductSizeInIndex + ",[Language] = '" + language.Replace("'", "''")
                + "',TemplateFolder = '" + templateFolder.Replace("'", "''") + "',DefaultHeadAD = '" + defaultHeadAD.Replace("'", "''")
				+ "',StorageAlert = " + storageAlert + ",Settings = '" + settings.Replace("'", "''") + "',html='" + html.Replace("'", "''") + "',SCode='" + scode.Replace("'", "''") + "',PhoneMessage='" + phoneMessage.Replace("'", "''")+ "',uKeyEnabled = " +(uKeyEnabled?"1":"0")
                + ",WatermarkText = '" + (watermarkText ?? "").Replace("'", "''") + "',MemberShowPrice = " + (memberShowPrice ? "1" : "0") 
                + ",ShowSort = '" + showSort.Replace("'", "''") + "',MemberMaxAddressCount = " + memberMaxAddressCount 
                + " WHERE ConfigID =" + configID;
            // result becomes the affected row count, or -1 when the command throws.
            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }
            // The cache is cleared whether or not the update succeeded, so the next
            // GetSystemConfig or GetSystemConfig2 call reloads the row.
            HttpContext.Current.Cache.Remove("SystemConfig");
            HttpContext.Current.Cache.Remove("ShopConfig");
            // Matching keys are gathered first and removed afterwards, so the cache is not changed
            // while its enumerator is walking it.
            ArrayList pageKeys = new ArrayList();
            IDictionaryEnumerator cacheEnum = HttpContext.Current.Cache.GetEnumerator();
            while (cacheEnum.MoveNext())
            {
                string cacheKey = cacheEnum.Key as string;
                // Ordinal StartsWith matches the exact "SystemConfig-" prefix used by
                // GetSystemConfig2, e.g. "SystemConfig-index"; the plain "SystemConfig" key was
                // removed above.
                if (cacheKey != null && cacheKey.StartsWith("SystemConfig-", StringComparison.Ordinal))
                    pageKeys.Add(cacheKey);
            }
            foreach (string pageKey in pageKeys)
                HttpContext.Current.Cache.Remove(pageKey);
            return result;
        }
        public void UpdateCacheFile(string filename)
        {
        }
        /// <summary>
        /// 更新Config模板文件夹路径
        /// </summary>
        public void UpdateConfigTemplate(string folderName)
        {
            // Writes only TemplateFolder of row 1 through a parameter, with null stored as an
            // empty string. Cached config objects keep the old folder until their entries expire
            // or UpdateConfig clears them.
            SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@TemplateFolder", folderName ?? "") };
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET TemplateFolder = @TemplateFolder WHERE ConfigID=1", prams);
        }
        /// <summary>
        /// 更新网站统计工具信息.
        /// </summary>		
        public void UpdateConfig(int configID, string statsToolName, string statsCode, string statsLoginUrl)
        {
            // Only configID, an int, is concatenated; the three text values go in as parameters,
            // with null stored as an empty string. This overload does not clear the config cache.
            string strSql = @"UPDATE Config SET StatsToolName = @StatsToolName,StatsCode=@StatsCode,StatsLoginUrl=@StatsLoginUrl WHERE ConfigID=" + configID;
            SqlParameter[] prams = new SqlParameter[]{
                new SqlParameter("@StatsToolName", statsToolName ?? ""),
                new SqlParameter("@StatsCode", statsCode ?? ""),
                new SqlParameter("@StatsLoginUrl", statsLoginUrl ?? "")};
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, prams);
        }
        /// <summary>
        /// Builds a LicxDetails from the third '|'-part of the Settings column. That part goes
        /// through LicxDecrypt and is split on ';' into domain list, expiry date, user name,
        /// product count, database type and modules, at indexes 0 to 5. The result is licensed only
        /// when the request host matches a listed domain, the current time is before the expiry
        /// date, and the DbType application setting equals the stored type, ignoring case.
        /// </summary>
        public LicxDetails ValidateLicense(string url)//验证授权认证文件,返回实体
        {
            MeltaRoMD5.MeltaRoMD5 xpMD5 = new MeltaRoMD5.MeltaRoMD5();
            ConfigDB config = new ConfigDB();
            LicxDetails licx = null;
            // When a "Licenses" cache entry exists, it is returned as is without reading Settings.
            if (HttpContext.Current.Cache["Licenses"] != null)
            {
                licx = (LicxDetails)HttpContext.Current.Cache["Licenses"];
            }
            else
            {
                licx = new LicxDetails();
                // This goes to the database through GetConfigDetails, not through the cached
                // GetSystemConfig object.
                string SettingsA = config.GetConfigDetails(1).Settings;
                string[] split = SettingsA.Split('|');
                // With fewer than three parts there is no license part, and the else branch sets
                // the unlicensed defaults.
                if (split.Length > 2)
                {
                    try
                    {
                            string Settins3 = xpMD5.LicxDecrypt(split[2]);
                            string[] LicxConfig = Settins3.Split(';');
                            licx.Domain = LicxConfig[0].Trim();
                            licx.ExpireDate = LicxConfig[1].Trim();
                            licx.UserName = LicxConfig[2].Trim();
                            // These are the values returned when the license decodes but nothing
                            // matches: 200 products, empty modules and Licensed false.
                            licx.ProductNum = 200;
                            licx.SQLType = LicxConfig[4].Trim();
                            licx.Modules = "";
                            licx.Licensed = false;

                            string tempDomain = url.ToLower().Replace("http://", "").Replace("https://", "");
                            string tempDomain2 = tempDomain.Split('/')[0];
                            string tempDomain3 = tempDomain2.Split(':')[0];//第三个为域名    
                            // The domain field may list several hosts separated by '|'; each is
                            // trimmed and lower-cased before the comparison.
                            string[] multiproductLicx = licx.Domain.Split('|');//多域名


                            for (int i = 0; i < multiproductLicx.Length; i++)
                            {
                                // DateTime.Parse on the expiry date, or a missing DbType setting,
                                // can throw here, and the catch below then resets every field to
                                // the defaults.
                                if (tempDomain3.ToLower().Trim() == multiproductLicx[i].ToLower().Trim() && DateTime.Now < DateTime.Parse(licx.ExpireDate) && ConfigurationSettings.AppSettings["DbType"].Trim().ToLower() == licx.SQLType.ToLower())
                                {
                                    // Indexes 3 and 5 are read only on a match, so a non-numeric
                                    // count or a missing modules field also lands in the catch.
                                    licx.ProductNum = Int32.Parse(LicxConfig[3].Trim());
                                    licx.Modules = LicxConfig[5].Trim();
                                    licx.Licensed = true;
                                }
                            }
                    }
                    catch
                    {
                        // Any failure while decoding or parsing gives the unlicensed defaults: 150
                        // products and the "ACCESS" type.
                        licx.Domain = "";
                        licx.ExpireDate = "";
                        licx.UserName = "";
                        licx.ProductNum = 150;
                        licx.SQLType = "ACCESS";
                        licx.Modules = "";
                        licx.Licensed = false;
                    }
                }
                else
                {
                    licx.Domain = "";
                    licx.ExpireDate = "";
                    licx.UserName = "";
                    licx.ProductNum = 150;
                    licx.SQLType = "ACCESS";
                    licx.Modules = "";
                    licx.Licensed = false;
                }
            }
            return licx;
        }

        /// <summary>
        /// Copies the first line of licenses.licx, found under the application base directory plus
        /// the VirtualDir setting, into the third '|'-part of Settings and saves it. If the file is
        /// missing, that part becomes an empty string.
        /// </summary>
        public void UpdateLicense()
        {
            ConfigDB config = new ConfigDB();
            string licensePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "licenses.licx";
            string Settins2 = "";
            string SettingsA = "";

            if (System.IO.File.Exists(licensePath))
            {
                using (System.IO.StreamReader thisReader = new System.IO.StreamReader(licensePath))
                {
                    Settins2 = thisReader.ReadLine();
                }
            }

            string SettingsR = config.GetConfigDetails(1).Settings;
            // For example, Settings "1|c|old|x" with the file line "new" is rebuilt as
            // "1|c|new|x"; every other part keeps its place.
            string[] split = SettingsR.Split('|');
            // This assignment needs at least three parts; with fewer, an IndexOutOfRangeException
            // is thrown before anything is written.
            split[2] = Settins2;
            for (int i = 0; i < split.Length; i++)
            {
                SettingsA = SettingsA + split[i] + "|";
            }
            // The rebuild leaves a trailing '|', which is stripped; empty trailing parts stay.
            if (SettingsA.Length > 0 && SettingsA[SettingsA.Length - 1] == '|')
            {
                // Trim also drops spaces at the end of the last part.
                SettingsA = SettingsA.Remove(SettingsA.Length - 1, 1).Trim();
            }            
            SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@Settings", SettingsA) };
            // Only the database is written; cached config objects keep the old Settings until
            // their entries are removed.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET Settings = @Settings WHERE ConfigID=1", prams);
        }
        public void UpdateCopyright()
        {
            ConfigDB config = new ConfigDB();
            string copyrightPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Admin/copyright.licx";
            string SettingsR = config.GetConfigDetails(1).Settings;
            string[] split = SettingsR.Split('|');
            string Settins2 = "";
            string SettingsA = "";
            if (System.IO.File.Exists(copyrightPath))
            {
                using (System.IO.StreamReader thisReader = new System.IO.StreamReader(copyrightPath))//版权
                {
                    Settins2 = thisReader.ReadLine();
                }
            }
            split[1] = Settins2;
            for (int i = 0; i < split.Length; i++)
            {
                SettingsA = SettingsA + split[i] + "|";
            }
            if (SettingsA.Length > 0 && SettingsA[SettingsA.Length - 1] == '|')
            {
                SettingsA = SettingsA.Remove(SettingsA.Length - 1, 1).Trim();
            }
            SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@Settings", SettingsA) };
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET Settings = @Settings WHERE ConfigID=1", prams);
        }
        /// <summary>
        /// Returns the second '|'-part of Settings passed through LicxDecrypt. If that part is
        /// missing or blank, the default text is returned; if decryption throws, the raw part is
        /// returned. It reads the cached GetSystemConfig object, so a value saved by
        /// UpdateCopyright shows only after the "ShopConfig" entry expires or is removed.
        /// </summary>
        public string GetCopyright()//获取版权
        {
            MeltaRoMD5.MeltaRoMD5 xpMD5 = new MeltaRoMD5.MeltaRoMD5();
            string strRtn = "Powered By 网络商城系统";
            string Settins3 = GetSystemConfig().Settings;
            string[] split = Settins3.Split('|');
            if (split.Length > 1)
            {
                if (split[1].Trim() != "")
                {
                    strRtn = split[1].ToString();
                    try
                    {
                        return xpMD5.LicxDecrypt(strRtn);
                    }
                    catch
                    {
                        return strRtn;
                    }
                 }
                else
                    return strRtn;
            }
            else
                return strRtn;

        }
        public void UpdateSettings()
        {
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET Settings = '1||||' WHERE ConfigID=1", null);
        }

        /// <summary>
        /// Replaces SCode of row 1 through a parameter; null is stored as an empty string.
        /// </summary>
        public void UpdateSafeCode(string str)
        {
            SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@SCode", str ?? "") };
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET SCode = @SCode WHERE ConfigID=1", prams);
        }

        public string GetCopyRight()
        {
            string copyrightPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Admin/copyright.licx";
            string settins2 = "";

            if (System.IO.File.Exists(copyrightPath))
            {
                using (System.IO.StreamReader thisReader = new System.IO.StreamReader(copyrightPath))//版权
                {
                    settins2 = thisReader.ReadLine();
                }
            }
            return settins2;
        }
        /// <summary>
        /// Same as GetCopyRight, but for licenses.licx, the file UpdateLicense copies into
        /// Settings.
        /// </summary>
        public string GetLicense()
        {
            string licensePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "licenses.licx";
            string settins2 = "";
            if (System.IO.File.Exists(licensePath))
            {
                using (System.IO.StreamReader thisReader = new System.IO.StreamReader(licensePath))
                {
                    settins2 = thisReader.ReadLine();
                }
            }
            return settins2;
        }

        /// <summary>
        /// 获取支付宝设置
        /// </summary>
        public string GetAlipayType()
        {
            // Returns the raw "open|buttonImage" text that GetConfigDetails splits into AliPayOpen
            // and AliPayButtonImage.
            string alipayType = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT AliPaySettings FROM Config WHERE ConfigID = 1", null).ToString();
            return alipayType;
        }

        /// <summary>
        /// 更新水印文字
        /// </summary>
        public bool UpdateWatermarkText(string watermarkText)
        {
            // Returns true when the command runs without throwing, even if no row matched; any
            // exception gives false.
            try
            {
                SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@WatermarkText", watermarkText ?? "") };
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET WatermarkText = @WatermarkText WHERE ConfigID=1", prams);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public void UpdateMeltaRoADType(int type)
        {
            // The int is concatenated into the statement, so only a number enters the SQL text.
            // Exceptions reach the caller.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET MeltaRoADType = " + type + " WHERE ConfigID=1", null);
        }
        public int GetMeltaRoADType()
        {
            // Reads straight from the database, unlike the MeltaRoADType field of a cached
            // ConfigDetails.
            int result = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT MeltaRoADType FROM Config WHERE ConfigID = 1", null).ToString());
            return result;
        }
        /// <summary>
        /// 前台模板目录名
        /// </summary>
        public string GetTemplateFolder()
        {
            // Reads the current value, so it reflects UpdateConfigTemplate at once, while cached
            // ConfigDetails objects may still hold the old folder.
            string TemplateFolder = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT TemplateFolder FROM Config WHERE ConfigID = 1", null).ToString();
            return TemplateFolder;
        }
        /// <summary>
        /// 最大地址簿个数
        /// </summary>
        public int GetMemmberMaxAddressCount()
        {
            string sql;
            sql = "SELECT MemberMaxAddressCount FROM Config WHERE ConfigID = 1";
            // The scalar's text is parsed as an integer; a non-numeric value throws
            // FormatException.
            int count = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, null).ToString());
            return count;
        }
        #endregion
    }
}
