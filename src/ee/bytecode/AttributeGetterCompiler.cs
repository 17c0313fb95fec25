/*
 * Generates bytecode that reads one named attribute of the context item, in two forms.
 * compileToPrimitive leaves the raw attribute string on the stack and lets the caller's OnEmpty
 * strategy handle the absent case. compileToItem wraps a found string in an UntypedAtomicValue and
 * leaves null when the attribute is absent. Both methods emit the same branching: a fast path for
 * TinyElementImpl that looks the attribute up by its integer fingerprint, then a general NodeInfo
 * path that checks the node kind and looks the attribute up by namespace URI and local part. The
 * emitted branches are arranged to reach the endAttGet label with a single value on the stack, so
 * the code after that label can treat them alike.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
  public class AttributeGetterCompiler : ToItemCompiler
  {

    [LineNumberTable((ushort)17)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AttributeGetterCompiler()
    {
    }

    /// <exception cref="CannotCompileException"/>
    [LineNumberTable(new byte[] { 159, 163, 108, 103, 103, 104, 107, 102, 150, 108, 237, 77, 109, 134, 141, 107, 108, 158, 135, 136, 105, 134, 109, 141, 127, 28, 102, 102, 135, 168, 134, 107, 150, 109, 103, 146, 102, 102, 135, 136, 108, 108, 191, 7, 135, 102, 109, 141, 102, 104, 106 })]
    [ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
    {
      // The expression must be an AttributeGetter; any other expression type makes this cast throw
      // an InvalidCastException while compiling.
      FingerprintedQName an = ((AttributeGetter)expression).getAttributeName();
      Generator generator = compiler.getCurrentGenerator();
      GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
      ExpressionCompiler.visitLineNumber(compiler, generator, expression);
      ExpressionCompiler.visitAnnotation(compiler, "AttGetterCompiler - primitive");
      // Pushes the current XPathContext, and the next call replaces it with its context item;
      // every later branch inspects that item.
      compiler.generateGetContext();
      generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
      LabelInfo endAttGet = generatedMethodInfo.newLabel("endAttGet");
      int requiredChecks = ((AttributeGetter)expression).getRequiredChecks();
      LabelInfo notTiny = generatedMethodInfo.newLabel("notTiny");
      // The dup keeps the item beneath the copy that the instance test consumes, so the item is
      // still on the stack on both outcomes.
      generator.dup();
      generator.ifNotInstance(ClassLiteral<TinyElementImpl>.Value, notTiny);
      generator.checkClass(ClassLiteral<TinyElementImpl>.Value);
      // On a tiny-tree element the lookup takes the name's integer fingerprint instead of its URI
      // and local part, and yields the attribute string or null.
      generator.push(an.getFingerprint());
      generator.invokeInstanceMethod(ClassLiteral<TinyElementImpl>.Value, "getAttributeValue", new Class[1]
      {
        Integer.TYPE
      });
      generator.goTo(endAttGet);
      generatedMethodInfo.placeLabel(notTiny);
      // Bit 2 of the required checks decides whether a node check is emitted. For example,
      // requiredChecks of 3 gives 3 & 2 = 2 and adds the check, while 1 gives 0 and skips it, so a
      // non-node then goes straight to the NodeInfo cast below.
      if ((requiredChecks & 2) != 0)
      {
        generator.dup();
        LabelInfo isNode = generatedMethodInfo.newLabel("isNode");
        generator.ifInstance(ClassLiteral<NodeInfo>.Value, isNode);
        compiler.generateDynamicError(
            new StringBuilder().append("The context item for @").append(an.getDisplayName()).append(" is not a node").toString(),
            "XPDY0002",
            expression.getLocation(),
            false);
        // After the error call the item is swapped for null, so this branch reaches endAttGet with
        // the same stack shape as the other branches.
        generator.pop();
        generator.pushNull();
        generator.goTo(endAttGet);
        generatedMethodInfo.placeLabel(isNode);
      }
      // The stack here is item, item. getNodeKind turns the copy into an int, and the comparison
      // below consumes that int together with the pushed ELEMENT constant, leaving only the node.
      generator.dup();
      generator.checkClass(ClassLiteral<NodeInfo>.Value);
      generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getNodeKind", new Class[0]);
      LabelInfo isElement = generatedMethodInfo.newLabel("isElement");
      // The EQ comparison jumps when the two ints are
      // equal, so only elements go on to the attribute lookup.
      generator.push(net.sf.saxon.type.Type.ELEMENT);
      generator.ifICmp(GeneratorAdapter.EQ, isElement.label());
      // A non-element node, such as a text or document node, drops the node and leaves null, the
      // same result as a missing attribute.
      generator.pop();
      generator.pushNull();
      generator.goTo(endAttGet);
      generatedMethodInfo.placeLabel(isElement);
      generator.push(an.getURI());
      generator.push(an.getLocalPart());
      generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getAttributeValue", new Class[2]
      {
        ClassLiteral<java.lang.String>.Value,
        ClassLiteral<java.lang.String>.Value
      });
      // All paths meet here with a string or null. A non-null string stays as the result, while
      // null is popped and OnEmpty emits whatever the caller asked for in the empty case.
      generatedMethodInfo.placeLabel(endAttGet);
      generator.dup();
      LabelInfo exists = generatedMethodInfo.newLabel("exists");
      generator.ifNonNull(exists.label());
      generator.pop();
      onEmpty.generate(generator);
      generatedMethodInfo.placeLabel(exists);
    }

    /// <summary>
    /// Uses the same branching as compileToPrimitive, but a found string is wrapped in an
    /// UntypedAtomicValue, and an absent attribute leaves null instead of invoking an OnEmpty
    /// strategy.
    /// </summary>
    [LineNumberTable(new byte[] { 53, 108, 103, 103, 104, 107, 102, 150, 108, 237, 77, 109, 134, 141, 107, 108, 158, 134, 140, 139, 134, 134, 153, 135, 104, 137, 134, 109, 141, 127, 28, 102, 102, 135, 168, 134, 107, 150, 109, 103, 146, 102, 102, 135, 136, 108, 108, 159, 7, 134, 140, 139, 134, 134, 153, 135, 105 })]
    [ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void compileToItem(CompilerService compiler, Expression expression)
    {
      FingerprintedQName an = ((AttributeGetter)expression).getAttributeName();
      Generator generator = compiler.getCurrentGenerator();
      GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
      ExpressionCompiler.visitLineNumber(compiler, generator, expression);
      ExpressionCompiler.visitAnnotation(compiler, "AttGetterCompiler - item");
      compiler.generateGetContext();
      generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
      LabelInfo endAttGet = generatedMethodInfo.newLabel("endAttGet");
      int requiredChecks = ((AttributeGetter)expression).getRequiredChecks();
      LabelInfo notTiny = generatedMethodInfo.newLabel("notTiny");
      generator.dup();
      generator.ifNotInstance(ClassLiteral<TinyElementImpl>.Value, notTiny);
      generator.checkClass(ClassLiteral<TinyElementImpl>.Value);
      generator.push(an.getFingerprint());
      generator.invokeInstanceMethod(ClassLiteral<TinyElementImpl>.Value, "getAttributeValue", new Class[1]
      {
        Integer.TYPE
      });
      // Trace with string s on the stack: dup gives s, s, and ifNull consumes one copy and jumps
      // with null left if s is null. Otherwise newInstance gives s, obj; dupX1 gives obj, s, obj;
      // swap gives obj, obj, s; and the constructor consumes obj and s, leaving one initialized
      // UntypedAtomicValue.
      generator.dup();
      generator.ifNull(endAttGet.label());
      generator.newInstance(ClassLiteral<UntypedAtomicValue>.Value);
      generator.dupX1();
      generator.swap();
      generator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[1]
      {
        ClassLiteral<CharSequence>.Value
      });
      generator.goTo(endAttGet);
      generatedMethodInfo.placeLabel(notTiny);
      if ((requiredChecks & 2) != 0)
      {
        generator.dup();
        LabelInfo isNode = generatedMethodInfo.newLabel("isNode");
        generator.ifInstance(ClassLiteral<NodeInfo>.Value, isNode);
        compiler.generateDynamicError(
            new StringBuilder().append("The context item for @").append(an.getDisplayName()).append(" is not a node").toString(),
            "XPDY0002",
            expression.getLocation(),
            false);
        generator.pop();
        generator.pushNull();
        generator.goTo(endAttGet);
        generatedMethodInfo.placeLabel(isNode);
      }
      generator.dup();
      generator.checkClass(ClassLiteral<NodeInfo>.Value);
      generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getNodeKind", new Class[0]);
      LabelInfo isElement = generatedMethodInfo.newLabel("isElement");
      generator.push(net.sf.saxon.type.Type.ELEMENT);
      generator.ifICmp(GeneratorAdapter.EQ, isElement.label());
      generator.pop();
      generator.pushNull();
      generator.goTo(endAttGet);
      generatedMethodInfo.placeLabel(isElement);
      generator.push(an.getURI());
      generator.push(an.getLocalPart());
      generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getAttributeValue", new Class[2]
      {
        ClassLiteral<java.lang.String>.Value,
        ClassLiteral<java.lang.String>.Value
      });
      // This repeats the fast path's null test and wrapping, so both lookups leave an
      // UntypedAtomicValue or null at endAttGet.
      generator.dup();
      generator.ifNull(endAttGet.label());
      generator.newInstance(ClassLiteral<UntypedAtomicValue>.Value);
      generator.dupX1();
      generator.swap();
      generator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[1]
      {
        ClassLiteral<CharSequence>.Value
      });
      generator.goTo(endAttGet);
      generatedMethodInfo.placeLabel(endAttGet);
    }
  }
}
