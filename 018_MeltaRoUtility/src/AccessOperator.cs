/*
 * Declares an empty class that has only a parameterless constructor and holds no state.
 */
namespace MeltaRo.Utility
{
	/// <summary>
	/// Summary description for AccessOperator.
	/// </summary>
	public class AccessOperator
	{
		public AccessOperator()
		{
		}
	}
}
