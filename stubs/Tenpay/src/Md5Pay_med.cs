// Stand-in for Tenpay's (财付通) tenpaymd5_med.Md5Pay_med, the escrow ("中介担保") pay request (not on NuGet; a billing service): builds the signed pay URL for the browser; it pays nothing.
using System.Globalization;

namespace tenpaymd5_med
{
    public class Md5Pay_med
    {
        /// <summary>Address of the gateway's escrow pay page the browser is sent to.</summary>
        public const string MedPayGateUrl = "https://www.tenpay.com/cgi-bin/med/show_opentrans.cgi";

        public string Attach = string.Empty;
        public string Chnid = string.Empty;
        public int Cmdno;
        public int Encode_type;
        public string Mch_desc = string.Empty;
        public string Mch_name = string.Empty;
        public int Mch_price;
        public int Mch_type;
        public int Need_buyerinfo;
        public string Seller = string.Empty;
        public string Transport_desc = string.Empty;
        public string Version = string.Empty;
        public int Total_fee;
        public int Trade_price;
        public int Transport_fee;
        public string Mch_vno = string.Empty;
        public string Key = string.Empty;
        public string mch_Returl = string.Empty;

        /// <summary>
        /// The gateway address with the order's fields and their MD5 sign (fields in order, then key=Key).
        /// False when the seller, key or amount is missing.
        /// </summary>
        public bool GetPayUrl(out string payUrl)
        {
            payUrl = string.Empty;
            if (string.IsNullOrEmpty(Seller) || string.IsNullOrEmpty(Key) || Total_fee <= 0)
                return false;
            string fields = "attach=" + Attach
                + "&chnid=" + Chnid
                + "&cmdno=" + Cmdno.ToString(CultureInfo.InvariantCulture)
                + "&encode_type=" + Encode_type.ToString(CultureInfo.InvariantCulture)
                + "&mch_desc=" + Mch_desc
                + "&mch_name=" + Mch_name
                + "&mch_price=" + Mch_price.ToString(CultureInfo.InvariantCulture)
                + "&mch_returl=" + mch_Returl
                + "&mch_type=" + Mch_type.ToString(CultureInfo.InvariantCulture)
                + "&mch_vno=" + Mch_vno
                + "&need_buyerinfo=" + Need_buyerinfo.ToString(CultureInfo.InvariantCulture)
                + "&seller=" + Seller
                + "&total_fee=" + Total_fee.ToString(CultureInfo.InvariantCulture)
                + "&trade_price=" + Trade_price.ToString(CultureInfo.InvariantCulture)
                + "&transport_desc=" + Transport_desc
                + "&transport_fee=" + Transport_fee.ToString(CultureInfo.InvariantCulture)
                + "&version=" + Version;
            string sign = tenpaymd5.Md5Pay.Md5Hex(fields + "&key=" + Key);
            payUrl = MedPayGateUrl + "?" + tenpaymd5.Md5Pay.EncodeValues(fields) + "&sign=" + sign;
            return true;
        }
    }
}
