// Stand-in for Bank of Communications' B2C client COM control (B2CCLIENTCOMCTRLLib, not on NuGet; a bank's billing service): reads the merchant settings file, makes no bank signature, and verifies a notice only when a test sets AcceptForTest.
using System;
using System.IO;
using System.Xml;

namespace B2CCLIENTCOMCTRLLib
{
    public class B2CClientCOM
    {
        /// <summary>Result code: done.</summary>
        public const int Ok = 0;
        /// <summary>Result code: the settings file is missing or unreadable.</summary>
        public const int SettingsError = -1;
        /// <summary>Result code: the stand-in cannot make or check the bank's signature.</summary>
        public const int NotVerified = -2;

        /// <summary>
        /// Off by default. Only a test's own code may set it: then Sign_detachverify accepts a non-empty signature.
        /// </summary>
        public static bool AcceptForTest;

        private string merchantId = string.Empty;
        private string orderReqUrl = string.Empty;
        private string lastError = string.Empty;

        /// <summary>
        /// Reads the merchant settings (B2CMerchant.xml): the merchant number and the order request address are taken
        /// from the first elements named merchantID and orderURL (any case). 0 when the file is read.
        /// </summary>
        public int Initialize(string settingsFile)
        {
            if (string.IsNullOrEmpty(settingsFile) || !File.Exists(settingsFile))
            {
                lastError = "B2C client stand-in: settings file not found: " + settingsFile;
                return SettingsError;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(settingsFile);
                merchantId = FindValue(doc, "merchantID");
                orderReqUrl = FindValue(doc, "orderURL");
                lastError = string.Empty;
                return Ok;
            }
            catch (XmlException ex)
            {
                lastError = "B2C client stand-in: settings file unreadable: " + ex.Message;
                return SettingsError;
            }
        }

        private static string FindValue(XmlDocument doc, string name)
        {
            foreach (XmlNode node in doc.SelectNodes("//*"))
            {
                if (string.Equals(node.LocalName, name, StringComparison.OrdinalIgnoreCase))
                    return node.InnerText.Trim();
            }
            return string.Empty;
        }

        public string GetMerchantID()
        {
            return merchantId;
        }

        public string GetOrderReqURL()
        {
            return orderReqUrl;
        }

        /// <summary>Detached signature of the data with the merchant's certificate: the stand-in has none to give.</summary>
        public string Sign_detachsign(string data)
        {
            lastError = "B2C client stand-in: no merchant certificate to sign with.";
            return string.Empty;
        }

        /// <summary>0 when the bank's detached signature on the data is verified; only when a test sets AcceptForTest.</summary>
        public int Sign_detachverify(string data, string signature)
        {
            if (AcceptForTest && !string.IsNullOrEmpty(signature))
            {
                lastError = string.Empty;
                return Ok;
            }
            lastError = "B2C client stand-in: the bank's signature cannot be verified.";
            return NotVerified;
        }

        public string GetLastErr()
        {
            return lastError;
        }

        public string GetErrorMessage()
        {
            return lastError;
        }
    }

    /// <summary>The COM class name under which the control is also created.</summary>
    public class B2CClientCOMClass : B2CClientCOM
    {
    }
}
