using System;
namespace com.weldelia.functions.xslt3
{
	
	using Callable = net.sf.saxon.expr.Callable;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using ProxyReceiver = net.sf.saxon.@event.ProxyReceiver;
	using Sink = net.sf.saxon.@event.Sink;
	using DocumentFn = net.sf.saxon.functions.DocumentFn;
	using SystemFunction = net.sf.saxon.functions.SystemFunction;
	using NodeName = net.sf.saxon.om.NodeName;
	using Sequence = net.sf.saxon.om.Sequence;
	using Location = net.sf.saxon.expr.parser.Location;
	using ParseOptions = net.sf.saxon.lib.ParseOptions;
	using QuitParsingException = net.sf.saxon.trans.QuitParsingException;
	using XPathException = net.sf.saxon.trans.XPathException;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	
	
	
	/// <summary>
	/// This class implements the xslt:stream-available function. This is defined as a system function so as to be schema-aware
	/// </summary>

	public class StreamAvailable : SystemFunction, Callable
	{
		
		/// <exception cref="net.sf.saxon.trans.XPathException"> </exception>
		private bool isAvailable(String uri, XPathContext context)
		{
			try
			{
				// The tester discards everything it receives and aborts on the first start tag, so
				// only the document prologue is parsed.
				StreamTester tester = new StreamTester(context.getConfiguration().makePipelineConfiguration());
				// A successful return here means the whole document was parsed without a single
				// element being reached.
				DocumentFn.sendDoc(uri, getRetainedStaticContext().getStaticBaseUriString(), context, null, tester, new ParseOptions());
			}
			catch (QuitParsingException e)
			{
				// it's available but we finished parsing before the end of the document
				return true;
			}
			catch (XPathException e)
			{
				// it's unavailable because we couldn't parse it
				return false;
			}
			
			// it's unavailable because we managed to parse it all without finding any elements
			return false;
		}
		
		/// <exception cref="net.sf.saxon.trans.XPathException"> </exception>
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// Only the first item of the argument is used, and its string value is taken as the
			// URI, resolved against the static base URI.
			return BooleanValue.get(isAvailable(arguments[0].head().getStringValue(), context));
		}
		
		/// <summary>
		/// The explicit interface member forwards to call above so that callers holding a
		/// Callable receive the same BooleanValue.
		/// </summary>
		Sequence Callable.call(XPathContext context, Sequence[] arguments)
		{
			return call(context, arguments);
		}
		
		
		/// <summary>
		/// A Receiver that stops parsing as soon as the first element is reached
		/// </summary>
		internal sealed class StreamTester : ProxyReceiver
		{
			
			/// <param name="pipe">pipeline configuration
			/// </param>
			public StreamTester(PipelineConfiguration pipe) : base(new Sink(pipe))
			{
			}
			
			/// <exception cref="net.sf.saxon.trans.XPathException"> </exception>
			public override void  startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
			{
				// it's available but the test stopped before reaching the end of the document
				throw new QuitParsingException();
			}
		}
	}
}
