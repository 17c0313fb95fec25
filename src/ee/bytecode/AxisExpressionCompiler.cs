/*
 * Generates bytecode that evaluates an XPath axis step against the context item and leaves the
 * resulting iterator on the stack. compileToIterator fetches the context item and, when the
 * context may be undefined, raises XPDY0002 for a null item. It then casts the item to NodeInfo
 * and calls the static iterate helper, which emits the NodeInfo.iterateAxis call. When the static
 * context type does not prove the item is a node, the cast and the call are wrapped in a
 * ClassCastException handler that raises XPTY0004 instead. iterate expects a NodeInfo already on
 * the stack.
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
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
  public class AxisExpressionCompiler : ToIteratorCompiler
  {

    /// <summary>
    /// Emits the call in one of three forms. It passes only the axis when there is no test or the
    /// test matches any node, and a shared NodeKindTest constant when the test only checks the node
    /// kind. Otherwise it passes the test object supplied by allocateStatic.
    /// </summary>
    [LineNumberTable(new byte[] { 30, 135, 107, 107, 103, 159, 4, 107, 103, 103, 159, 34, 117, 133, 117, 133, 117, 133, 117, 130, 117, 130, 117, 130, 117, 130, 139, 159, 7, 130, 103, 103, 108, 127, 7, 142 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void iterate(CompilerService compiler, int axis, NodeTest test)
    {
      Generator generator = compiler.getCurrentGenerator();
      ExpressionCompiler.visitAnnotation(compiler, "AxisExpressionCompiler - static method: iterate");
      if (test == null || test == AnyNodeTest.getInstance())
      {
        // The axis is pushed as an int constant although the parameter is a byte; the JVM carries
        // byte arguments as ints on the operand stack.
        generator.push(axis);
        generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "iterateAxis", new Class[1]
        {
          java.lang.Byte.TYPE
        });
      }
      else if (test is NodeKindTest)
      {
        int primitiveType = test.getPrimitiveType();
        generator.push(axis);
        // Each node kind maps to the matching static field on NodeKindTest, so no new test object
        // is stored; for example, a text() test loads NodeKindTest.TEXT.
        switch (primitiveType)
        {
          case net.sf.saxon.type.Type.DOCUMENT:
            generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "DOCUMENT", ClassLiteral<NodeKindTest>.Value);
            break;
          case net.sf.saxon.type.Type.ELEMENT:
            generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "ELEMENT", ClassLiteral<NodeKindTest>.Value);
            break;
          case net.sf.saxon.type.Type.ATTRIBUTE:
            generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "ATTRIBUTE", ClassLiteral<NodeKindTest>.Value);
            break;
          case net.sf.saxon.type.Type.TEXT:
            generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "TEXT", ClassLiteral<NodeKindTest>.Value);
            break;
          case net.sf.saxon.type.Type.COMMENT:
            generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "COMMENT", ClassLiteral<NodeKindTest>.Value);
            break;
          case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:
            generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "PROCESSING_INSTRUCTION", ClassLiteral<NodeKindTest>.Value);
            break;
          case net.sf.saxon.type.Type.NAMESPACE:
            generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "NAMESPACE", ClassLiteral<NodeKindTest>.Value);
            break;
          // A primitive type outside these seven kinds stops compilation with an AssertionError
          // rather than emitting a call.
          default:
            throw new AssertionError();
        }
        generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "iterateAxis", new Class[2]
        {
          java.lang.Byte.TYPE,
          ClassLiteral<NodeTest>.Value
        });
      }
      else
      {
        generator.push(axis);
        // Any other test, such as a name test, is supplied by allocateStatic as the NodeTest
        // argument.
        ExpressionCompiler.allocateStatic(compiler, test);
        generator.showMessage(compiler, "calling iterateAxis");
        generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "iterateAxis", new Class[2]
        {
          java.lang.Byte.TYPE,
          ClassLiteral<NodeTest>.Value
        });
        generator.showMessage(compiler, "returning axis iterator");
      }
    }

    [LineNumberTable((ushort)18)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AxisExpressionCompiler()
    {
    }

    [LineNumberTable(new byte[] { 159, 164, 109, 140, 103, 103, 104, 107, 102, 118, 99, 112, 109, 109, 102, 141, 127, 28, 136, 109, 109, 127, 1, 109, 109, 109, 109, 145, 104, 107, 104, 104, 141, 104, 107, 127, 28, 104, 98, 107, 136, 100, 138 })]
    [ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void compileToIterator(CompilerService compiler, Expression expression)
    {
      byte axis = ((AxisExpression)expression).getAxis();
      NodeTest nodeTest = ((AxisExpression)expression).getNodeTest();
      Generator generator = compiler.getCurrentGenerator();
      GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
      ExpressionCompiler.visitLineNumber(compiler, generator, expression);
      ExpressionCompiler.visitAnnotation(compiler, "AxisExpressionCompiler - iterate");
      compiler.generateGetContext();
      generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
      LabelInfo labelInfo = null;
      // The null check is emitted only when the context may be undefined. A null item makes the
      // code raise XPDY0002, and a non-null item jumps past the error to lab.
      if (((AxisExpression)expression).isContextPossiblyUndefined())
      {
        LabelInfo lab = generatedMethodInfo.newLabel("lab");
        labelInfo = generatedMethodInfo.newLabel("endAxis");
        generator.dup();
        generator.ifNonNull(lab.label());
        compiler.generateDynamicError(
            new StringBuilder().append("The context item for axis step ").append(expression.toString()).append(" is absent").toString(),
            "XPDY0002",
            expression.getLocation(),
            false);
        generatedMethodInfo.placeLabel(lab);
      }
      TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
      ItemType contextItemType = ((AxisExpression)expression).getContextItemType();
      // Example: a context type of element() is a subtype of node(), so the plain cast below is
      // enough. A type of item(), or an unknown null type, may hold atomic values, so a failing
      // cast has to become an XPath error.
      if (contextItemType == null || !typeHierarchy.isSubType(((AxisExpression)expression).getContextItemType(), AnyNodeTest.getInstance()))
      {
        LabelInfo endTryAxisExpr = generatedMethodInfo.newLabel("endTryAxisExpr");
        LabelInfo L0 = generatedMethodInfo.newLabel("L0");
        LabelInfo L1 = generatedMethodInfo.newLabel("L1");
        LabelInfo L2 = generatedMethodInfo.newLabel("L2");
        // The protected range runs from L0 to L1 and covers both the cast and the iterateAxis
        // call; a ClassCastException raised in that range transfers control to L2.
        generator.visitTryCatchBlock(L0, L1, L2, "java/lang/ClassCastException");
        generatedMethodInfo.placeLabel(L0);
        generator.checkClass(ClassLiteral<NodeInfo>.Value);
        iterate(compiler, axis, nodeTest);
        generatedMethodInfo.placeLabel(L1);
        // A successful step skips the handler and leaves the iterator on the stack.
        generator.goTo(endTryAxisExpr.label());
        generatedMethodInfo.placeLabel(L2);
        ExpressionCompiler.visitAnnotation(compiler, "Catch");
        compiler.generateDynamicError(
            new StringBuilder().append("The context item for axis step ").append(expression.toString()).append(" is not a node").toString(),
            "XPTY0004",
            expression.getLocation(),
            true);
        generatedMethodInfo.placeLabel(endTryAxisExpr);
      }
      else
      {
        generator.checkClass(ClassLiteral<NodeInfo>.Value);
        iterate(compiler, axis, nodeTest);
      }
      if (labelInfo != null)
      {
        generatedMethodInfo.placeLabel(labelInfo);
      }
    }
  }
}
