namespace com.weldelia.ee.schema
{
	/// <summary>
	/// The term of a particle: an element declaration, a wildcard or a model group.
	/// </summary>
	public interface Term
	{
	}
}
