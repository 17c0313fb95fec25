namespace com.weldelia.functions.hof
{
	/// <summary>
	/// Adds nothing to the base type hierarchy.
	/// </summary>
	public class TypeHierarchyPE : net.sf.saxon.type.TypeHierarchy
	{
		public TypeHierarchyPE(net.sf.saxon.Configuration config) : base(config)
		{
		}
	}
}
