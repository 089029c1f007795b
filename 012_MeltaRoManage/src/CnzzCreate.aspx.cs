/*
 * Toggles site statistics on or off with one button whose label follows config.CnzzStatus. Turning
 * off only clears the status flag. Turning on reuses the stored account when it belongs to the
 * current site URL; otherwise it asks the remote service for a new account through GetAccount and
 * stores it. Either way the "ShopConfig" cache entry is removed so that config is read again on a
 * later request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Net;
using System.IO;

namespace MeltaRo.Manage
{
    public partial class CnzzCreate : AdminBase
    {
           protected void Page_Load(object sender, EventArgs e)
            {   
                //进入页面判断按钮显示
                if (config.CnzzStatus == true)
                {
                    btnCreate.Text = "关闭CNZZ统计";
                }
                else
                {
                    btnCreate.Text = "开启CNZZ统计";
                }
            }
            protected void btnCreate_Click(object sender, EventArgs e)
            {
                if (config.CnzzStatus == true)
                {
                    ConfigDB.UpdateCnzzStaus((byte)0, 1);
                    btnCreate.Text = "开启CNZZ统计";
                }
                else
                {
                    string CnzzAccount = config.CnzzAccount;
                    // CnzzAccount is stored as the site URL, then "@", then the account, for
                    // example "siteA@123". If SiteUrl is now "siteB", Array[0] differs and a new
                    // account is fetched.
                    string[] Array = CnzzAccount.Split('@');
                    if (config.CnzzAccount.Equals("") || Array[0] != config.SiteUrl)
                    {
                        string Account;
                        Account = GetAccount();
                        // GetAccount returns "" on any exception, which shows the failure message
                        // and stores nothing.
                        if (Account.Equals(""))
                        {
                            Response.Write(Utils.ShowMsg("开启失败"));
                        }
                        else
                        {
                            Account = config.SiteUrl + "@" + Account;
                            ConfigDB.AddCnzzAcount(Account, (byte)1, 1);
                            btnCreate.Text = "关闭CNZZ统计";
                        }
                    }
                    else
                    {
                        ConfigDB.UpdateCnzzStaus((byte)1, 1);
                        btnCreate.Text = "关闭CNZZ统计";
                    }
                }
                // This entry is removed even when enabling failed.
                HttpContext.Current.Cache.Remove("ShopConfig");
            }
            private string GetAccount()
            {
                try
                {
                    string url = @"http://intf.cnzz.com/user/companion/meltaro.php" + "?domain=" + config.SiteUrl;
                    // The key is the site URL joined with a fixed string, then passed through
                    // Utils.EncryptionString with 32.
                    string skeys = config.SiteUrl + @"YOUR_CNZZ_PARTNER_KEY";
                    skeys = Utils.EncryptionString(skeys, 32);

                    url = url + "&key=" + skeys + "&cms=http://intf.cnzz.com/user/companion/meltaro.php";
                    WebRequest wReq = WebRequest.Create(url);
                    WebResponse wResp = wReq.GetResponse();
                    // The whole response body, decoded as gb2312, is taken as the account.
                    StreamReader sr = new StreamReader(wResp.GetResponseStream(), System.Text.Encoding.GetEncoding("gb2312"));
                    string s = sr.ReadToEnd();
                    sr.Close();
                    wResp.Close();
                    return s;
                }
                catch (Exception ex)
                {
                    MeltaRo.Logger.MeltaRoLogger.AddTGLoginLogger(ex.Message);
                    return "";
                }
            }
    }
}
