/*
 * Holds one ShippingFree row, as filled by ShippingFreeDB.GetShippingFreeDetails.
 */
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 实体类:ShippingFreeDetails
	/// </summary>
	public class ShippingFreeDetails
	{
        public int ShippingFreeID;

        public int FreeType;

        public Decimal LeastMoney;
    }
}
