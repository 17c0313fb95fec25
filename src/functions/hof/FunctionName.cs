/*
 * Returns the name of the function item passed as the argument, as a QName value. It returns an
 * empty sequence when the function has no name, or when its name is in the anonymous-type
 * namespace that call tests for.
 */
namespace com.weldelia.functions.hof
{
	
	public partial class FunctionName : net.sf.saxon.functions.SystemFunction
	{
		
		[global::IKVM.Attributes.LineNumberTable(18)]
		static FunctionName()
		{
			// assertionsDisabled is true when assertions are off for this class, which turns the null check in
			// call into a no-op.
			assertionsDisabled = !global::ikvm.@internal.ClassLiteral<FunctionName>.Value.desiredAssertionStatus();
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}
		
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        159, 172, 110, 117, 103, 99, 104, 141, 136, 108})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/ZeroOrOn" +
			"e<Lnet/sf/saxon/value/QNameValue;>;")]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			net.sf.saxon.om.Function f = (net.sf.saxon.om.Function) arguments[0].head();
			// With assertions enabled, an empty argument stops here with an AssertionError.
			if (!assertionsDisabled && f == null)
			{
				throw new global::java.lang.AssertionError();
			}
			net.sf.saxon.om.StructuredQName qName = f.getFunctionName();
			// A function with no name gives an empty result rather than an error.
			if (qName == null)
			{
				return net.sf.saxon.om.ZeroOrOne.empty();
			}
			// Names in this namespace are treated as no name at all, so these functions also
			// return an empty sequence.
			if (qName.hasURI("http://ns.weldelia.com/anonymous-type"))
			{
				return net.sf.saxon.om.ZeroOrOne.empty();
			}
			// The name is wrapped as a QName value of the built-in type QNAME.
			net.sf.saxon.value.QNameValue value = new net.sf.saxon.value.QNameValue(qName, net.sf.saxon.type.BuiltInAtomicType.QNAME);
			// The result is a single-item sequence holding the QName.
			return new net.sf.saxon.om.ZeroOrOne(value);
		}
		
		[global::IKVM.Attributes.LineNumberTable(18)]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FunctionName() : 
				base()
		{
		}
	}
	
}
