/*
 * Wraps a map or array item so that it carries pedigree. call takes the first argument's single
 * item, makeRootWithPedigree picks a wrapper by the item's kind, and any other item is returned
 * unchanged.
 */
namespace com.weldelia.functions.extfn
{
	
	public class WithPedigree : net.sf.saxon.functions.SystemFunction
	{
		
		
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        159, 173, 104, 110, 104, 142})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static net.sf.saxon.om.Function makeRootWithPedigree(net.sf.saxon.om.Item root)
		{
			// Maps are tested first. An item that is neither a map nor an array, including null,
			// falls through to the null return.
			if (root is net.sf.saxon.ma.map.MapItem)
			{
				return new com.weldelia.xsltextn.pedigree.PedigreeMapItem((net.sf.saxon.ma.map.MapItem) root);
			}
			if (root is net.sf.saxon.ma.arrays.ArrayItem)
			{
				return new com.weldelia.xsltextn.pedigree.PedigreeArrayItem((net.sf.saxon.ma.arrays.ArrayItem) root);
			}
			return null;
		}
		
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        159, 167, 105, 103})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			net.sf.saxon.om.Item theRoot = arguments[0].head();
			net.sf.saxon.om.Function wrapped = makeRootWithPedigree(theRoot);
			// A null wrapper means no pedigree applies, so the result is the original item, or
			// null for an empty argument.
			net.sf.saxon.om.Item result = wrapped != null ? wrapped : theRoot;
			return result;
		}
		
		[global::IKVM.Attributes.LineNumberTable(22)]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public WithPedigree() : 
				base()
		{
		}
	}
	
}
