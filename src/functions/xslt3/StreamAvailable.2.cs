/*
 * Reports whether the document at a URI can be opened and parsed. It starts a parse into a
 * receiver that throws on the first element start, and treats that early stop as success. An XPath
 * error from loading or parsing counts as unavailable, and so does a parse that finishes without
 * starting any element. call exposes the answer as a boolean value, and the two sequence-returning
 * methods forward to it.
 */
#pragma warning disable 1717
namespace com.weldelia.functions.xslt3
{
	[IKVM.Attributes.Implements(new string[]{ "net.sf.saxon.expr.Callable"})]
	public class StreamAvailable : net.sf.saxon.functions.SystemFunction, net.sf.saxon.expr.Callable
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.LineNumberTable(new byte[]{13, 113, 255, 10, 70, 226, 59, 129, 98, 97, 130})]
		private bool isAvailable(System.String href, net.sf.saxon.expr.XPathContext context)
		{
			// The outer catch turns any XPath error into false.
			try
			{
				{
					// The inner catch sits inside the outer one, so the quit signal is handled
					// here before the general XPathException handler can see it.
					try
					{
						com.weldelia.functions.xslt3.StreamAvailable.StreamTester tester = new com.weldelia.functions.xslt3.StreamAvailable.StreamTester(context.getConfiguration().makePipelineConfiguration());
						
						// A relative href is resolved against the static base URI. The receiver
						// throws once the first element starts, so the rest of the document is not
						// read.
						net.sf.saxon.functions.DocumentFn.sendDoc(href, getRetainedStaticContext().getStaticBaseUriString(), context, null, tester, new net.sf.saxon.lib.ParseOptions());
					}
					catch (net.sf.saxon.trans.QuitParsingException)
					{
						
						// Reaching an element start means the resource was found and its parsing
						// began, which counts as available.
						return true;
					}
				}
			}
			catch (net.sf.saxon.trans.XPathException)
			{
				return false;
			}
			// The parse finished without ever starting an element, so the answer is false.
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{0, 117})]
		public virtual net.sf.saxon.value.BooleanValue call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// Only the string value of the first item of the first argument is used.
			int result = isAvailable(arguments[0].head().getStringValue(), context)?1:0;
			return net.sf.saxon.value.BooleanValue.get(result != 0);
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.LineNumberTable(new byte[]{159, 168, 232, 117})]
		public StreamAvailable():base()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Public | IKVM.Attributes.Modifiers.Bridge | IKVM.Attributes.Modifiers.Synthetic)][System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)][IKVM.Attributes.LineNumberTable((ushort) 26)]
		public virtual net.sf.saxon.om.Sequence callAsSequence(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// Returns the typed result as a plain Sequence.
			return call(context, arguments);
		}
		
		[IKVM.Attributes.HideFromJava]
		net.sf.saxon.om.Sequence net.sf.saxon.expr.Callable.call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// The untyped interface call goes through callAsSequence and so ends up at the typed
			// call above.
			return this.callAsSequence(context, arguments);
		}
		
		[IKVM.Attributes.InnerClass(null, IKVM.Attributes.Modifiers.Private | IKVM.Attributes.Modifiers.Static)][IKVM.Attributes.SourceFile("StreamAvailable.java")][IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
		internal sealed class StreamTester : net.sf.saxon.@event.ProxyReceiver
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.LineNumberTable(new byte[]{32, 110})]
			public StreamTester(net.sf.saxon.@event.PipelineConfiguration pipe):base(new net.sf.saxon.@event.Sink(pipe))
			{
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(87)]
			public override void  startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
			{
				// The first element start stops the parse; isAvailable reads this exception as
				// success.
				throw new net.sf.saxon.trans.QuitParsingException();
			}
		}
	}
}
