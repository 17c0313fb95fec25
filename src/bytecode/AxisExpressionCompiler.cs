/*
 * Emits bytecode that evaluates an axis step starting from the dynamic context item.
 * compileToIterator pushes the context item, optionally guards against it being absent, casts it
 * to NodeInfo and then calls iterate, which emits the iterateAxis call that matches the node test.
 * The cast and call are wrapped in a ClassCastException handler unless the static context type is
 * known to be a node. The resulting axis iterator is left on the operand stack.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using org.objectweb.asm;
using System.Runtime.CompilerServices;

namespace com.weldelia.bytecode
{
    public class AxisExpressionCompiler : ToIteratorCompiler
    {
        /// <summary>
        /// Expects a NodeInfo on the operand stack and replaces it with the iterator returned by
        /// iterateAxis. The form of the call depends on the test: a null test or AnyNodeTest uses
        /// the one-argument form with only the axis, a NodeKindTest reuses a shared static
        /// instance, and any other test is passed through allocateStatic.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
			{
				40, 135, 107, 107, 103, 159, 4, 107, 103, 103, 
				159, 34, 117, 133, 117, 133, 117, 133, 117, 130, 117, 
				130, 117, 130, 117, 130, 139, 159, 7, 130, 103, 103, 
				108, 127, 7, 140
			})]
        public static void iterate(
            com.weldelia.bytecode.util.CompilerService compiler,
            ExpressionCompiler ec,
            NodeTest test,
            int axis)
        {
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            visitAnnotation(compiler, "AxisExpressionCompiler - static method: iterate");
            if ((NodeTest)null == test ||
                (object)test == AnyNodeTest.getInstance())
            {
                generator.push(axis);
                generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "iterateAxis", new Class[] { Byte.TYPE });
            }
            else if (test is NodeKindTest)
            {
                // Each supported primitive type code maps to the NodeKindTest static field named
                // in its case; any other code is treated as impossible and raises AssertionError
                // during compilation.
                int type = test.getPrimitiveType();
                generator.push(axis);
                switch (type)
                {
                    case 9:
                        generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "DOCUMENT", ClassLiteral<NodeKindTest>.Value);
                        break;
                    case 1:
                        generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "ELEMENT", ClassLiteral<NodeKindTest>.Value);
                        break;
                    case 2:
                        generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "ATTRIBUTE", ClassLiteral<NodeKindTest>.Value);
                        break;
                    case 3:
                        generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "TEXT", ClassLiteral<NodeKindTest>.Value);
                        break;
                    case 8:
                        generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "COMMENT", ClassLiteral<NodeKindTest>.Value);
                        break;
                    case 7:
                        generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "PROCESSING_INSTRUCTION", ClassLiteral<NodeKindTest>.Value);
                        break;
                    case 13:
                        generator.getStaticField(ClassLiteral<NodeKindTest>.Value, "NAMESPACE", ClassLiteral<NodeKindTest>.Value);
                        break;
                    default:
                        throw new AssertionError();
                }
                generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "iterateAxis", new Class[] { Byte.TYPE, ClassLiteral<NodeTest>.Value });
            }
            else
            {
                // Any other test is an object built at compile time, so the test instance itself
                // is made available through allocateStatic; showMessage calls are emitted before
                // and after the call.
                generator.push(axis);
                allocateStatic(compiler, test);
                generator.showMessage(compiler, "calling iterateAxis");
                generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "iterateAxis", new Class[] { Byte.TYPE, ClassLiteral<NodeTest>.Value });
                generator.showMessage(compiler, "returning axis iterator");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(20)]
        public AxisExpressionCompiler()
        {
        }

        /// <summary>
        /// Leaves on the stack an axis iterator for this step, taken over the current context item.
        /// </summary>
        [LineNumberTable(new byte[]
			{
				159, 166, 109, 140, 103, 103, 104, 107, 102, 118, 
				99, 112, 109, 109, 102, 141, 127, 18, 108, 104, 104, 
				104, 102, 104, 136, 109, 109, 127, 1, 109, 109, 109, 
				109, 145, 104, 107, 105, 104, 141, 104, 107, 159, 23, 
				104, 98, 107, 137, 100, 136
			})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToIterator(
            com.weldelia.bytecode.util.CompilerService compiler,
            net.sf.saxon.expr.Expression expression)
        {
            int axis = (int)((AxisExpression)expression).getAxis();
            NodeTest test = ((AxisExpression)expression).getNodeTest();
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
            visitLineNumber(compiler, generator, expression);
            visitAnnotation(compiler, "AxisExpressionCompiler - iterate");
            compiler.generateGetContext();
            generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
            com.weldelia.bytecode.util.LabelInfo endLabel = null;
            // When the context may be absent, a null context item throws the prebuilt XPDY0002
            // error, whose message names the axis through AxisInfo.axisName.
            if (((AxisExpression)expression).isContextPossiblyUndefined())
            {
                com.weldelia.bytecode.util.LabelInfo notUndefined = generatedMethodInfo.newLabel("lab");
                endLabel = generatedMethodInfo.newLabel("endAxis");
                generator.dup();
                generator.ifNonNull(notUndefined.label());
                net.sf.saxon.trans.XPathException error = new net.sf.saxon.trans.XPathException("Context item for " + AxisInfo.axisName[axis] + " axis step is absent");
                error.setErrorCode("XPDY0002");
                error.setIsTypeError(false);
                error.setLocator((javax.xml.transform.SourceLocator)expression);
                allocateStatic(compiler, error);
                generator.throwException();
                generator.goTo(endLabel);
                generatedMethodInfo.placeLabel(notUndefined);
            }
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            net.sf.saxon.type.ItemType contextItemType = ((AxisExpression)expression).getContextItemType();
            // If the static context type is unknown or not provably a node, the cast can fail at
            // runtime. A try block covering the cast and the iteration then catches
            // ClassCastException and raises XPTY0004 naming this expression. A null type is
            // checked first so that isSubType is never called with it.
            if (contextItemType == null || !th.isSubType(((AxisExpression)expression).getContextItemType(), AnyNodeTest.getInstance()))
            {
                com.weldelia.bytecode.util.LabelInfo endAxisLabel = generatedMethodInfo.newLabel("endTryAxisExpr");
                com.weldelia.bytecode.util.LabelInfo L0 = generatedMethodInfo.newLabel("L0");
                com.weldelia.bytecode.util.LabelInfo L1 = generatedMethodInfo.newLabel("L1");
                com.weldelia.bytecode.util.LabelInfo L2 = generatedMethodInfo.newLabel("L2");
                // The protected range runs from L0 to L1 with the handler at L2; the success path
                // jumps past the handler to endAxisLabel.
                generator.visitTryCatchBlock(L0, L1, L2, "java/lang/ClassCastException");
                generatedMethodInfo.placeLabel(L0);
                generator.checkClass(ClassLiteral<NodeInfo>.Value);
                iterate(compiler, this, test, axis);
                generatedMethodInfo.placeLabel(L1);
                generator.goTo(endAxisLabel.label());
                generatedMethodInfo.placeLabel(L2);
                visitAnnotation(compiler, "Catch");
                throwXPathException(compiler, "The context item for axis step " + expression.toString() + " is not a node", "XPTY0004", (javax.xml.transform.SourceLocator)expression, true);
                generatedMethodInfo.placeLabel(endAxisLabel);
            }
            else
            {
                // The context is statically known to be a node, so a plain cast is used with no
                // handler.
                generator.checkClass(ClassLiteral<NodeInfo>.Value);
                iterate(compiler, this, test, axis);
            }
            // endLabel exists only when the absent-context guard was emitted.
            if (endLabel != null)
            {
                generatedMethodInfo.placeLabel(endLabel);
            }
        }
    }
}
