namespace MeltaRo.Utility
{
	/// <summary>
	/// ShippingExpression 的摘要说明
	/// </summary>
	public class ShippingExpressionDetails
	{
		/// <summary>
		/// ID
		/// </summary>
		public int ShippingExpressionID;		
		/// <summary>
		/// 表达式名称
		/// </summary>
		public string Name;
		/// <summary>
		/// 表达式
		/// </summary>
		public string Expression;
	}
}
