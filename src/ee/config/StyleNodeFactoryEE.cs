/*
 * Stylesheet node factory that keeps the inherited behaviour but substitutes its own subclasses at
 * two points: AccumulatorRegistryEE as the accumulator manager and PrincipalStylesheetModuleEE as
 * the principal module for a package node.
 */
using System.Runtime.CompilerServices;
using com.weldelia.config;
using com.weldelia.config.pe;
using com.weldelia.ee.stream;
using com.weldelia.ee.trans;
using ikvm.@internal;
using ikvm.runtime;
using IKVM.Attributes;
using java.lang.reflect;
using net.sf.saxon;
using net.sf.saxon.expr.accum;
using net.sf.saxon.style;
using net.sf.saxon.trans;
namespace com.weldelia.ee.config
{
	public class StyleNodeFactoryEE : StyleNodeFactoryPE
	{
		// Methods
		[LineNumberTable(new byte[] { 159, 168, 106 }), MethodImpl(MethodImplOptions.NoInlining)]
		public StyleNodeFactoryEE(Configuration config, Compilation compilation) : base(config, compilation) {
		}
		
		[LineNumberTable(0x1f), MethodImpl(MethodImplOptions.NoInlining)]
		public override AccumulatorRegistry makeAccumulatorManager() {
			// A fresh registry is created on each call, and nothing is cached here.
			return new AccumulatorRegistryEE();
		}
		
		[LineNumberTable(36), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override PrincipalStylesheetModule newPrincipalModule(XSLPackage node) {
			// The package node is passed through unchanged.
			return new PrincipalStylesheetModuleEE(node);
		}
	}
}
