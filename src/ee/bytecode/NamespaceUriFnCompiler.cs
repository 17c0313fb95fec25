/*
 * Emits bytecode for a one-argument namespace-uri call: the argument node's URI is returned as an
 * AnyURIValue item. When the argument's cardinality allows it to be empty, an empty argument gives
 * AnyURIValue.EMPTY_URI instead.
 */
using System;

namespace com.weldelia.ee.bytecode
{


	public class NamespaceUriFnCompiler : ToItemCompiler
	{
		public NamespaceUriFnCompiler() : base()
		{
		}

		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			net.sf.saxon.expr.SystemFunctionCall fn = (net.sf.saxon.expr.SystemFunctionCall) expression;
			com.weldelia.ee.bytecode.util.LabelInfo end;
			end = methodInfo.newLabel("namespaceUriReturn");
			net.sf.saxon.functions.NamespaceUri_1 nsFn = (net.sf.saxon.functions.NamespaceUri_1) fn.getTargetFunction();
			compiler.compileToItem(fn.getArg(0));
			com.weldelia.ee.bytecode.util.LabelInfo notNull;
			if (net.sf.saxon.value.Cardinality.allowsZero(fn.getArg(0).getCardinality()))
			{
				notNull = methodInfo.newLabel("namespaceNotNull");
				gen.dup();
				gen.ifNonNull(notNull.label());
				gen.pop();
				gen.getStaticField(typeof(net.sf.saxon.value.AnyURIValue), "EMPTY_URI", typeof(net.sf.saxon.value.AnyURIValue));
				gen.goTo(end);
				methodInfo.placeLabel(notNull);
			}
			gen.checkClass(typeof(net.sf.saxon.om.NodeInfo));
			gen.invokeInstanceMethod(typeof(net.sf.saxon.om.NodeInfo), "getURI");
			int stringStore;
			// The URI string is parked in a temporary local because JVM object creation needs new
			// and dup on the stack before the constructor argument, so the string cannot stay
			// underneath them.
			stringStore = methodInfo.allocateLocal(typeof(string));
			gen.storeLocal(stringStore);
			gen.newInstance(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.value.AnyURIValue)));
			gen.dup();
			gen.loadLocal(stringStore);
			gen.invokeConstructor(typeof(net.sf.saxon.value.AnyURIValue), new java.lang.Class[]{typeof(java.lang.CharSequence)});
			methodInfo.placeLabel(end);
			// The local is released after the merge label; the EMPTY_URI branch never uses it.
			methodInfo.releaseLocal(stringStore);
		}
	}

}
