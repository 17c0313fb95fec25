/*
 * Acts as a one-argument function item that converts its argument to a fixed atomic type. The
 * constructor fixes the target type and a namespace resolver. call looks up a converter in the
 * configuration's conversion rules and applies it. The name, description, signature and export
 * form are all taken from the target type.
 */
namespace com.weldelia.functions.hof
{
	
	public partial class AtomicConstructorFunction : net.sf.saxon.functions.AbstractFunction
	{
		/// <summary>
		/// The type that every call converts to; its type name also serves as the function's name.
		/// </summary>
		private net.sf.saxon.type.AtomicType targetType;

		/// <summary>
		/// Handed to each converter so that prefixes in namespace-sensitive conversions resolve
		/// against it.
		/// </summary>
		private net.sf.saxon.om.NamespaceResolver nsResolver;

		
		
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        159, 178, 104, 103, 103})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AtomicConstructorFunction(net.sf.saxon.type.AtomicType targetType, net.sf.saxon.om.NamespaceResolver resolver)
		{
			this.targetType = targetType;
			nsResolver = resolver;
		}

		[global::IKVM.Attributes.LineNumberTable(58)]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.StructuredQName getFunctionName()
		{
			return targetType.getTypeName();
		}
		
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        41, 110, 99, 136, 103, 120, 99, 127, 32, 
        103, 135, 109})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/ZeroOrOn" +
			"e<Lnet/sf/saxon/value/AtomicValue;>;")]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
		{
			net.sf.saxon.value.AtomicValue arg = (net.sf.saxon.value.AtomicValue) args[0].head();
			// An empty argument yields an empty result, and no converter is looked up.
			if (arg == null)
			{
				return net.sf.saxon.om.ZeroOrOne.empty();
			}
			net.sf.saxon.Configuration config = context.getConfiguration();
			net.sf.saxon.type.Converter converter = config.getConversionRules().getConverter(arg.getItemType(), targetType);
			// A null converter means the conversion rules give no path between the two types, so
			// the call fails with type error XPTY0004, whose message names both types.
			if (converter == null)
			{
				net.sf.saxon.trans.XPathException cause = new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append("Cannot convert ").append(arg.getItemType()).append(" to ").append(targetType).toString(), "XPTY0004");
				cause.setIsTypeError(true);
				throw cause;
			}
			// setNamespaceResolver returns the converter that carries the resolver, which is why
			// the result is assigned back rather than discarded.
			converter = converter.setNamespaceResolver(nsResolver);
			net.sf.saxon.om.ZeroOrOne.__clinit();
			// The converted value, taken as an atomic value, is returned as a single-item
			// sequence.
			return new net.sf.saxon.om.ZeroOrOne(converter.convert(arg).asAtomic());
		}
		
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        159, 189, 158, 12})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override net.sf.saxon.type.FunctionItemType getFunctionItemType()
		{
			net.sf.saxon.type.SpecificFunctionType.__clinit();
			// One argument of type OPTIONAL_ATOMIC; the result is the target type with occurrence
			// flags 24576.
			return new net.sf.saxon.type.SpecificFunctionType(new net.sf.saxon.value.SequenceType[]{net.sf.saxon.value.SequenceType.OPTIONAL_ATOMIC}, net.sf.saxon.value.SequenceType.makeSequenceType(targetType, net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE));
		}
		
		[global::IKVM.Attributes.LineNumberTable(69)]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string getDescription()
		{
			return getFunctionName().getDisplayName();
		}
		
		public override int getArity()
		{
			return 1;
		}
		
		[global::IKVM.Attributes.LineNumberTable(new byte[] {
        58, 108, 118, 103})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute("net.sf.saxon.trans.XPathException")]
		public override void export(net.sf.saxon.trace.ExpressionPresenter @out)
		{
			@out.startElement("acFnRef");
			// Only the target type's name is written out; the resolver is not part of the exported
			// form.
			@out.emitAttribute("name", targetType.getTypeName());
			@out.endElement();
		}
		
		public override bool isTrustedResultType()
		{
			// Declares that results are trusted to conform to the result type given by
			// getFunctionItemType.
			return true;
		}
	}
}
