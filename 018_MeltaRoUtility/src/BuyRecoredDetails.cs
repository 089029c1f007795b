/*
 * Holds the details of one buy record as public fields, with no logic of its own, so whatever code
 * fills it sets every value and decides what they mean.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    public class BuyRecoredDetails
    {
        public int BuyRecoredID;
        public int OrderID;
        public int PdtID;
        public string PdtName;
        public int Quantity;
        public int MemberID;
        public string MemberName;
        public string BuyerName;
        public string Address;
        public string Phone;
        public DateTime BuyTime;
        public Boolean Type;
        public int Status;
    }
}
