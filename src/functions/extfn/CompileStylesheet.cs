/*
 * Compiles the node given as its first argument as a stylesheet into a single package and returns
 * the result wrapped in an ObjectValue. The compiler settings start from the configuration's
 * default XSLT compiler info and take the caller's error listener and URI resolver.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.functions.extfn;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public class CompileStylesheet : SystemFunction
	{
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/value/ExternalObject<Lnet/sf/saxon/PreparedStylesheet;>;")]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			176,
			110,
			103,
			108,
			108,
			108,
			105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// The first item must be a node; any other item fails on this cast.
			NodeInfo sourceNode = (NodeInfo)arguments[0].head();
			Configuration configuration = context.getConfiguration();
			CompilerInfo info = new CompilerInfo(configuration.getDefaultXsltCompilerInfo());
			// Compile errors are reported to the caller's error listener, and references in the
			// stylesheet are resolved with the caller's URI resolver.
			info.setErrorListener(context.getErrorListener());
			info.setURIResolver(context.getURIResolver());
			return new ObjectValue(Compilation.compileSingletonPackage(configuration, info, sourceNode));
		}

		[LineNumberTable((ushort)20)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CompileStylesheet()
		{
		}
	}
}
