/*
 * Field-only holders: ShippingDetails mirrors the Shipping columns that ShippingDB reads and
 * writes, and ShippingAreaDetails carries area fields.
 */
namespace MeltaRo.Utility
{
	/// <summary>
	/// 配送方式细节类.
	/// </summary>
	public class ShippingDetails
	{
		public int ShippingID;
		public string Name;
		public string Price;
		public string Description;
	}

	/// <summary>
	/// 配送区域类.
	/// </summary>
	public class ShippingAreaDetails
	{
		public int ShippingAreaID;
		public string Name;
        public string Code;
        public int ParentID;
		public string Description;
		public int Sort;
		public decimal Least;
	}

}
