/*
 * Returns, as an integer value, the arity of the function item passed as the only argument.
 */
namespace com.weldelia.functions.hof
{
	public class FunctionArity : net.sf.saxon.functions.SystemFunction
	{
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        159, 189, 110})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute("net.sf.saxon.trans.XPathException")]
		public override global::net.sf.saxon.om.Sequence call(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.om.Sequence[] arguments)
		{
			// The first item of the argument is cast to a function item, and its declared number
			// of parameters becomes the result.
			net.sf.saxon.om.Function f = (net.sf.saxon.om.Function) arguments[0].head();
			return net.sf.saxon.value.Int64Value.makeIntegerValue(f.getArity());
		}
		
		[global::IKVM.Attributes.LineNumberTable(16)]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FunctionArity() : 
				base()
		{
		}
		
		[global::IKVM.Attributes.LineNumberTable(34)]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override net.sf.saxon.value.IntegerValue[] getIntegerBounds()
		{
			// Reports to the caller that the result always lies between 0 and 65535 inclusive,
			// with 0 as the lower bound.
			return new net.sf.saxon.value.IntegerValue[]{net.sf.saxon.value.Int64Value.ZERO, net.sf.saxon.value.Int64Value.makeIntegerValue(65535L)};
		}
	}
	
}
