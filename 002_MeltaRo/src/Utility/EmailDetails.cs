namespace MeltaRo.Utility
{
	/// <summary>
	/// EmailDetails 的摘要说明。
	/// </summary>
	public class EmailDetails
	{
		/// <summary>
		/// Centent keeps the spelling of the Email table's column name.
		/// </summary>
		public int EmailID;
		public string Centent;
		public EmailDetails()
		{}
	}
}
