/*
 * Emits bytecode that casts a double operand to a boolean. The primitive form compiles the operand
 * to a double and branches on a comparison with 0.0 and a NaN test. It leaves a boolean primitive:
 * a NaN reaching the NaN test yields false, any other value reaching it yields true, and the
 * comparison's fall-through path yields false. The item form wraps that primitive in a
 * BooleanValue. When the cast can be empty, the item form supplies an UnwindAndJump handler, so an
 * empty operand produces a null item instead of a boolean.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java = global::java;
using javax = global::javax;
using net = global::net;

namespace com.weldelia.bytecode.converter
{
    
    
    public class DoubleToBooleanCompiler : com.weldelia.bytecode.ConverterCompiler
    {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort)17)]
        public DoubleToBooleanCompiler() : 
                base()
        {
        }
        
        /// <summary>
        /// The operand's double is compiled with the caller's onEmpty handler. That handler decides
        /// where control goes when the operand is empty, so this method only emits the non-empty
        /// conversion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
                159, 189, 103, 103, 103, 103, 103, 103, 109, 110, 
                109, 107, 109, 139, 110, 109, 109, 109, 102, 107, 
                119, 134, 103, 104, 104, 126, 136, 103, 104, 104, 
                103, 104})]
        [Throws(new string[] {
            "com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
        {
            net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
            net.sf.saxon.expr.Expression child = castExpression.getBaseExpression();
            castExpression.getTargetType();
            castExpression.getConverter();
            com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            net.sf.saxon.@type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            net.sf.saxon.@type.AtomicType sourceType = (net.sf.saxon.@type.AtomicType)child.getItemType(th);
            bool? qAllowEmpty = new bool?(net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality()));
            ExpressionCompiler.visitAnnotation(compiler, "DoubleToBooleanConverter-Primitive");
            // The check is made at compile time. If the cast may be empty, only an UnwindAndJump
            // handler is accepted, and any other handler aborts code generation with an
            // IllegalArgumentException.
            if ((qAllowEmpty.HasValue ? (bool)qAllowEmpty : false) && !(onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))
            {
                throw new global::java.lang.IllegalArgumentException();
            }
            compiler.compileToPrimitive(child, java.lang.Double.TYPE, onEmpty);
            com.weldelia.bytecode.util.LabelInfo checkForNaN = method.newLabel("checkForNaN");
            com.weldelia.bytecode.util.LabelInfo isTrue_cast = method.newLabel("isTrue_cast");
            com.weldelia.bytecode.util.LabelInfo castEnd = method.newLabel("castEnd");
            // A double takes two stack slots, so dup2 copies the whole value. The comparison
            // consumes the copy and the 0.0, and the original stays for the NaN test or the pop2.
            gen.dup2();
            gen.push(0.0);
            // The comparison either jumps to the NaN test or falls through. The fall-through path
            // discards the remaining double and yields false.
            gen.ifCmp(global::org.objectweb.asm.Type.DOUBLE_TYPE, 154, checkForNaN.label());
            // pop2 removes both slots of the double kept by dup2, so that only the boolean
            // remains.
            gen.pop2();
            gen.push(false);
            gen.goTo(castEnd);
            method.placeLabel(checkForNaN);
            // isNaN consumes the double that is left. For example, NaN leaves true, and ifFalse
            // does not jump, so false is pushed. A value such as 2.5 leaves false, so the jump
            // goes to push true.
            gen.invokeStaticMethod(ClassLiteral<java.lang.Double>.Value, "isNaN", new java.lang.Class[]
                    {
                        java.lang.Double.TYPE
                    });
            gen.ifFalse(isTrue_cast);
            gen.push(false);
            gen.goTo(castEnd);
            method.placeLabel(isTrue_cast);
            gen.push(true);
            // Every path reaches this label with a single boolean on the stack and nothing else.
            method.placeLabel(castEnd);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
                159, 162, 103, 103, 103, 103, 103, 103, 109, 110, 
                109, 107, 103, 109, 109, 116, 126, 104, 104, 102, 
                104, 98, 114, 158})]
        [Throws(new string[] {
            "com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToItem(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
            net.sf.saxon.expr.Expression child = castExpression.getBaseExpression();
            castExpression.getTargetType();
            castExpression.getConverter();
            com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            net.sf.saxon.@type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            net.sf.saxon.@type.AtomicType sourceType = (net.sf.saxon.@type.AtomicType)child.getItemType(th);
            bool? qAllowEmpty = new bool?(net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality()));
            ExpressionCompiler.visitAnnotation(compiler, "DoubleToBooleanConverter-Item");
            // The branch depends on the cast's cardinality. Only casts that can be empty need a
            // separate label for the empty result.
            if (qAllowEmpty.HasValue ? (bool)qAllowEmpty : false)
            {
                com.weldelia.bytecode.util.LabelInfo returnEmpty = method.newLabel("returnEmpty");
                com.weldelia.bytecode.util.LabelInfo end = method.newLabel("end");
                // The empty operand exits through returnEmpty and bypasses the BooleanValue
                // wrapping. It arrives there without a boolean, so that path pushes null as the
                // item.
                compileToPrimitive(compiler, expression, java.lang.Float.TYPE, new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(returnEmpty));
                // BooleanValue.get turns the boolean primitive left by compileToPrimitive into the
                // item result.
                gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", new java.lang.Class[] {
                            java.lang.Boolean.TYPE});
                gen.goTo(end);
                method.placeLabel(returnEmpty);
                gen.pushNull();
                method.placeLabel(end);
            }
            else
            {
                // The cast cannot be empty here, so the check at the top of compileToPrimitive
                // passes with RETURN_NULL as the handler.
                compileToPrimitive(compiler, expression, java.lang.Float.TYPE, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
                gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", new java.lang.Class[] {
                            java.lang.Boolean.TYPE});
            }
        }
    }
}
