/*
 * Emits bytecode that evaluates an XPath position() expression inside a generated method, using
 * the compiler's current generator and method. If the context might be undefined, the code first
 * checks that the context item is non-null and otherwise throws a prebuilt XPDY0002 error. It then
 * leaves the current iterator's position on the stack as an int, widened to long when the caller
 * asks for primitive long. The item-producing form goes through the inherited int-to-item path.
 */
using com.weldelia.bytecode.util;
using ikvm.@internal;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using org.objectweb.asm;
using System.Runtime.CompilerServices;

namespace com.weldelia.bytecode
{
    public class PositionCompiler : ToItemCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(14)]
        public PositionCompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 159, 103, 103, 107, 104, 112, 102, 118, 108, 140, 112, 103, 103, 103, 102, 135, 102, 118, 118, 104, 144 })]
        public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
        {
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "PositionCompiler-Int");
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            // The null check is emitted only when the expression reports that the context may be
            // undefined; otherwise the position is read straight away.
            if (((Position)(object)expression).isContextPossiblyUndefined())
            {
                compiler.generateGetContext();
                currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
                LabelInfo labelInfo = currentMethod.newLabel("lab");
                currentGenerator.ifNonNull(labelInfo.label());
                // The exception is built at compile time and stored by allocateStatic, so the
                // generated code only loads and throws it when the context item is null.
                XPathException xPathException = new XPathException("Context position is absent", "XPDY0002");
                xPathException.setIsTypeError(false);
                xPathException.setLocator((javax.xml.transform.SourceLocator)(object)expression);
                ExpressionCompiler.allocateStatic(compiler, (object)xPathException);
                currentGenerator.throwException();
                currentMethod.placeLabel(labelInfo);
            }
            compiler.generateGetContext();
            currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getCurrentIterator", new Class[0]);
            // The call leaves an int on the operand stack.
            currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "position", new Class[0]);
            // Only primitive long triggers widening; every other requiredClass keeps the int.
            if ((object)requiredClass == (object)Long.TYPE)
            {
                currentGenerator.cast(Type.INT_TYPE, Type.LONG_TYPE);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 3, 104 })]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            compileItemFromInt(compiler, expression);
        }
    }
}
