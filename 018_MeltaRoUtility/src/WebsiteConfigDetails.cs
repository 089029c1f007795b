/*
 * Carries the site's display, contact, cache, language and template settings as public fields with
 * no logic. Each field matches a field of the same name and type in ConfigDetails.
 */
namespace MeltaRo.Utility
{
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
}
