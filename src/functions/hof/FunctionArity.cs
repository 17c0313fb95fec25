namespace com.weldelia.functions.hof
{
	/// <summary>
	/// Extension function that returns how many arguments the function item passed to it takes.
	/// </summary>
	public class FunctionArity : net.sf.saxon.functions.SystemFunction
	{
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        159, 189, 110})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute("net.sf.saxon.trans.XPathException")]
		public virtual global::net.sf.saxon.value.IntegerValue call(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.om.Sequence[] arguments)
		{
			// The cast means a non-function first item raises a cast exception rather than a typed
			// error.
			net.sf.saxon.om.Function f = (net.sf.saxon.om.Function) arguments[0].head();
			// A null first item would fail on getArity(), so this relies on the argument never
			// being empty.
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
			return new net.sf.saxon.value.IntegerValue[]{net.sf.saxon.value.Int64Value.ZERO, net.sf.saxon.value.Int64Value.makeIntegerValue(65535L)};
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		[global::IKVM.Attributes.LineNumberTable(16)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Bridge | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public virtual global::net.sf.saxon.om.Sequence __n2a6db8c5ae110059156facf4(net.sf.saxon.expr.XPathContext xpc, global::net.sf.saxon.om.Sequence[] sarr)
		{
			return this.call(xpc, sarr);
		}
	}
	
}
