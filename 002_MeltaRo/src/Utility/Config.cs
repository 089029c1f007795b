/*
 * Declares three data-holder classes that have public fields and no behaviour: a full site and
 * shop configuration, a smaller website-only subset of it, and a record of license-style values.
 * Nothing here reads or writes the fields, so whatever fills them sets all values. Until then
 * strings are null, numbers are 0 and flags are false.
 */
using System.Data.SqlClient;
using System.IO;
using System.Net.Sockets;
using Entity=Discuz.Entity;
using Discuz.Common;
using Discuz.Forum;
using Discuz.Config;
using System.Web.Caching;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Holds contact, mail, display, paging, upload, statistics and payment settings side by side
    /// as public fields.
    /// </summary>
    public class ConfigDetails
    {
        /// <summary>
        /// The empty constructor leaves every field at its default value.
        /// </summary>
        public ConfigDetails()
        {
        }


        public int ConfigID;
        public string SiteName;
        public string SiteUrl;
        public string CompanyName;
        public string Linkman;
        public string Phone;
        public string Mobile;
        public string Email;
        public string Postalcode;
        public string Address;
        public string SiteLogo;
        public string SiteTitle;
        public string MetaDescription;
        public string MetaKeywords;
        public string Copyright;
        public string SmtpServer;
        public string SmtpAccount;
        public string SmtpPassword;
        public string SmtpMailbox;
        /// <summary>
        /// The port is kept as a string rather than an int.
        /// </summary>
        public string SmtpPort;
        public bool SmtpValidate;
        public string SmtpCode;
        public string DateFormat;
        public int MarkUnit;
        public bool ShopStop;
        public string ShopStopWords;
        public bool UseCache;
        public int CacheTime;
        public bool LinkAllowApply;
        public int LinkLogoWidth;
        public int LinkLogoHeight;
        public string UploadType;
        public int MaxFileSize;
        /// <summary>
        /// The product page size and the SizeInIndex fields are item counts kept as ints.
        /// </summary>
        public int ProductPageSize;
        public int BulletinSizeInIndex;
        public int NewProductSizeInIndex;
        public int HotProductSizeInIndex;
        public int CommendProductSizeInIndex;
        public int DiscountProductSizeInIndex;
        public string Language;
        public string TemplateFolder;
        public string StatsToolName;
        public string StatsCode;
        public string StatsLoginUrl;
        public string DefaultHeadAD;
        public int StorageAlert;
        public bool AliPayOpen;
        public string AliPayButtonImage;
        public string Settings;
        public string Path;
        public string html;
        public string SCode;
        public string PhoneMessage;
        public bool uKeyEnabled;
        public string UKeyCode;
        public string WatermarkText;
        public bool MemberShowPrice;
        public string ShowSort;
        public int MeltaRoADType;
        public int MemberMaxAddressCount;
    }


    /// <summary>
    /// Repeats a subset of ConfigDetails field names with the same types, but the two classes are
    /// separate and share no code.
    /// </summary>
    public class WebsiteConfigDetails
    {
        public string SiteName;
        public string SiteUrl;
        public string CompanyName;
        public string Linkman;
        public string Phone;
        public string Mobile;
        public string Email;
        public string Postalcode;
        public string Address;
        public string SiteLogo;
        public string SiteTitle;
        public string Copyright;
        public bool UseCache;
        public int CacheTime;
        public string Language;
        public string TemplateFolder;
        public string DefaultHeadAD;
    }


    /// <summary>
    /// ExpireDate is a string, not a DateTime, so any date comparison needs parsing first.
    /// </summary>
    public class LicxDetails
    {
        public string Domain;
        public string ExpireDate;
        public string UserName;
        public int ProductNum;
        public string SQLType;
        public string Modules;
        /// <summary>
        /// Licensed is false until something sets it.
        /// </summary>
        public bool Licensed;
    }
}
