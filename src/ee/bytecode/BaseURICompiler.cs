/*
 * Generates bytecode for a base-URI function call. The single argument is compiled to an item and
 * cast to NodeInfo, and the node's base URI is wrapped in an AnyURIValue. An empty argument, or a
 * node with no base URI, leaves null as the result instead.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
  public class BaseURICompiler : ToItemCompiler
  {

    [LineNumberTable((ushort)12)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BaseURICompiler()
    {
    }

    /// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException">if
    /// the compilation cannot be performed</exception>
    [LineNumberTable(new byte[] { 159, 158, 109, 103, 103, 103, 108, 109, 107, 102, 108, 118, 102, 108, 107, 102, 102, 121, 136, 103, 102, 108, 106 })]
    [ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void compileToItem(CompilerService compiler, Expression expression)
    {
      Expression arg = ((SystemFunctionCall)expression).getArg(0);
      compiler.compileToItem(arg);
      Generator generator = compiler.getCurrentGenerator();
      GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
      LabelInfo notnull_BaseURI = generatedMethodInfo.newLabel("notnull_BaseURI");
      LabelInfo end_BaseURI = generatedMethodInfo.newLabel("end_BaseURI");
      generator.checkClass(ClassLiteral<NodeInfo>.Value);
      // The dup lets ifNull test a copy: a null node jumps with the null still on the stack, and
      // otherwise getBaseURI replaces the node with its URI string.
      generator.dup();
      generator.ifNull(notnull_BaseURI.label());
      generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getBaseURI", new Class[0]);
      generator.dup();
      generator.ifNull(notnull_BaseURI.label());
      // newInstance, dupX1 and swap reorder the stack from uri, obj to obj, obj, uri, so the
      // constructor consumes one reference and the string and leaves the initialized AnyURIValue.
      generator.newInstance(ClassLiteral<AnyURIValue>.Value);
      generator.dupX1();
      generator.swap();
      generator.invokeConstructor(ClassLiteral<AnyURIValue>.Value, new Class[1]
      {
        ClassLiteral<CharSequence>.Value
      });
      generator.goTo(end_BaseURI);
      generatedMethodInfo.placeLabel(notnull_BaseURI);
      // Both null jumps arrive with a null on the stack, which is replaced by a null constant, so
      // the join at end_BaseURI sees one value on either path.
      generator.pop();
      generator.push((string)null);
      generatedMethodInfo.placeLabel(end_BaseURI);
    }
  }
}
