/*
 * Holds the full set of site settings as public fields with no logic of its own: site identity and
 * contact data, page meta text, SMTP mail settings, shop switches, cache, upload and listing
 * sizes, template and language, statistics, payment, watermark and member score values.
 */
namespace MeltaRo.Utility
{
    public class ConfigDetails
    {
        /// <summary>
        /// Integer key of the settings record. Every other field is a setting value.
        /// </summary>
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
        /// The SMTP port is kept as text rather than a number, so it has to be parsed before it can
        /// serve as a numeric port.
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
        /// This field and the *SizeInIndex fields below are integer counts, but nothing here checks
        /// their ranges.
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
        public bool Static;
        public string SCode;
        public string PhoneMessage;
        public bool uKeyEnabled;
        public string UKeyCode;
        public string WatermarkText;
        public bool MemberShowPrice;
        public string ShowSort;
        public int MeltaRoADType;
        public int MemberMaxAddressCount;
        public int ProductReviewScore;
        /// <summary>
        /// The tax rate is stored as a string, while ScoreRate below is a decimal.
        /// </summary>
        public string TaxRate;
        public int RegScore;
        public int CardScore;
        public decimal ScoreRate;
        public bool CnzzStatus;
        public string CnzzAccount;
        public bool PicWatermark;
        /// <summary>
        /// The watermark position is a single byte and the transparency is a float. No range is
        /// enforced for either.
        /// </summary>
        public byte PicWatermarkPosition;
        public float PicWatermarkTransparent;
    }
}
