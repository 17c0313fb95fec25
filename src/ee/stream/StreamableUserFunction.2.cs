using com.weldelia.ee.stream;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.trans;
using net.sf.saxon.om;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.stream
{
	/// <summary>It implements streamability rules so that it can be declared as streamable and can operate on streamed nodes.</summary>
	public partial class StreamableUserFunction : net.sf.saxon.expr.instruct.UserFunction
	{
		[LineNumberTable((ushort)14)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamableUserFunction()
		{
		}
		
		
		private ComponentInversion inversion;
		
		[LineNumberTable(new byte[]
			{
				159, 168, 104, 109, 182, 108, 108, 103, 
				135
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual void  makeInversion()
		{
			// The inversion is built at most once; later calls keep the first one even if the body
			// has changed since.
			if (inversion == null)
			{
				Expression body = this.getBody();
				// A traced body is wrapped in a TraceExpression, which the inversion cannot
				// handle, so compilation fails here instead.
				if (body is net.sf.saxon.expr.instruct.TraceExpression)
				{
					XPathException err = new XPathException("Saxon restriction: code that uses streaming cannot be compiled with tracing enabled", "SXST0065");
					err.setLocator(this);
					
					
					throw err;
				}
				ComponentInversion c = new ComponentInversion(body);
				c.setStackFrame(this.getStackFrameMap());
				// The stack frame must be set before invert runs, since the inverted code uses
				// this function's local variable slots.
				c.invert(true);
				this.inversion = c;
			}
		}
		
		/// <summary>Get the inversion of the function body.
		/// <para>
		/// The calls to makeInversion()
		/// is mandatory. This method should never return null.
		/// </para>
		/// </summary>
		/// <returns>the inverted expression
		/// @since 9.5</returns>
		
		public virtual ComponentInversion getInversion()
		{
			// Null until makeInversion has run, for example when the function was not declared
			// streaming.
			return this.inversion;
		}
		
		[LineNumberTable(new byte[]
			{
				159, 186, 109, 118, 
				136
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public override void  prepareForStreaming()
		{
			// Only functions declared streaming are analysed and inverted; others keep a null
			// inversion.
			if (this.getDeclaredStreamability().isStreaming())
			{
				// Streamability analysis runs first and its result is discarded here; the
				// inversion is then built from the analysed body.
				Streamability.getStreamability(this.getBody(), net.sf.saxon.expr.parser.ContextItemStaticInfo.cye, new java.util.ArrayList());
				this.makeInversion();
			}
		}
	}
}
