namespace MeltaRo.Utility
{
	/// <summary>
	/// 新奇号码明细
	/// </summary>
	public class NewNumberDetails
	{
		/// <summary>
		/// 新奇号码ID
		/// </summary>
		public int NewNumberID;
		/// <summary>
		/// 新奇号码
		/// </summary>
		public string NewNumber;
	} // end of NewNumberDetails
} // end of namespace MeltaRo.Utility
