/*
 * Handles a cache-clearing request. When the action, key and sign query values all match, it
 * removes every entry from the ASP.NET cache except those whose keys start with "ISAPIWo" or
 * "System", ignoring case. It then writes the current time into allpages.txt under the configured
 * CachePath folder. If the parameters don't match, it writes an error message instead. Either way
 * the response is ended, so no page markup is sent.
 */
namespace MeltaRo.WebUI
{
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using System;
    using System.Collections;
    using System.Configuration;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class ClearCache : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Compares only the first 7 or 6 characters, ignoring case. For example, "systemKey" is
        /// kept in the cache, while "ProductList" is removed. A key shorter than the prefix never
        /// matches it.
        /// </summary>
        private bool IncludeInList(string text)
        {
            return ((string.Compare(text, 0, "ISAPIWo", 0, 7, true) != 0) && (string.Compare(text, 0, "System", 0, 6, true) != 0));
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Utils.ReqStrParams("action", "");
            string key = Utils.ReqStrParams("key", "");
            string sign = Utils.ReqStrParams("sign", "");
            if ((action == "clearcache") && (key == "all") && (sign == Utils.CacheSecurityKey))
            {
                foreach (DictionaryEntry entry in base.Cache)
                {
                    // Each removal failure is swallowed, so a single bad entry does not stop the
                    // remaining entries from being cleared.
                    try
                    {
                        if (this.IncludeInList(entry.Key.ToString()))
                        {
                            base.Cache.Remove(entry.Key.ToString());
                        }
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // The path is built by plain concatenation, so the CachePath setting must end
                    // with a directory separator.
                    string path = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                    FileStream output = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
                    BinaryWriter writer = new BinaryWriter(output);
                    // BinaryWriter writes the string with a length prefix, not as plain text.
                    writer.Write(DateTime.Now.ToString());
                    writer.Close();
                    output.Close();
                }
                catch
                {
                }
            }
            else
            {
                this.Response.Write("参数错误！");
            }
            this.Response.End();
        }
    }
}
