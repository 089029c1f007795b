/*
 * Plain record of one shipping method, filled by ShippingDB.GetShippingDetails; Price is kept as
 * text.
 */
namespace MeltaRo.Utility
{
    public class ShippingDetails
    {
        public int ShippingID;
        public string Name;
        public string Price;
        public string Description;
        public string QueryUrl;

        public ShippingDetails()
        {
        }
    }
}
