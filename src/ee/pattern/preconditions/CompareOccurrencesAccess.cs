namespace com.weldelia.ee.pattern.preconditions
{
	/// <summary>
	/// Marks the compiler-made constructor by which RealPreconditions reaches the private
	/// constructor of its nested comparator.
	/// </summary>
	internal sealed class CompareOccurrencesAccess : java.lang.Object
	{
	}
}
