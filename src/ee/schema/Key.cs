/*
 * Identity constraint that reports its category as "key" and adds no state.
 */
namespace com.weldelia.ee.schema
{
	using System.Runtime.CompilerServices;

	public class Key : IdentityConstraint
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Key()
		{
		}

		public override string getConstraintCategory()
		{
			return "key";
		}
	}
}
