/*
 * Declares an internal class with only an empty constructor and no other members.
 */
namespace MeltaRo.Utility
{
	internal class HashtableCategory
	{
		public HashtableCategory(){}
	}
}
