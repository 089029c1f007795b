/*
 * Holds one CouponsUsedItems row as public fields, filled by
 * CouponsUsedItemsDB.GetCouponsUsedItemsDetails.
 */
using System;

namespace MeltaRo.Utility
{
    public class CouponsUsedItemsDetails
    {
        public int CouponsUsedItemsID;
        public int OrderID;
        public string OrderNo;
        public int CouponsID;
        public string CouponsName;
        public string CouponsCode;
        public int Type;
        public DateTime UseTime;
    }
}
