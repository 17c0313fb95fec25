/*
 * Emits bytecode that casts a float operand to a boolean. The primitive form compiles the operand
 * to a float and compares it with 0f. The comparison's fall-through path yields false, and its
 * jump target yields false for NaN and true for every other value. The item form calls the
 * primitive form and then wraps the boolean in a BooleanValue. When the cast can be empty, the
 * item form passes an UnwindAndJump handler whose target pushes null, so an empty operand produces
 * a null item.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java = global::java;
using javax = global::javax;
using net = global::net;

namespace com.weldelia.bytecode.converter
{
    
    
    public class FloatToBooleanCompiler : com.weldelia.bytecode.ConverterCompiler
    {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort)17)]
        public FloatToBooleanCompiler() : 
                base()
        {
        }
        
        /// <summary>
        /// Empty-operand handling is delegated to onEmpty when the child is compiled. The code
        /// emitted here only sees a float that is present.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [Throws(new string[] {
            "com.weldelia.bytecode.util.CannotCompileException"})]
        [LineNumberTable(new byte[] {
                159, 189, 103, 103, 103, 103, 103, 103, 109, 110, 
                109, 107, 109, 139, 110, 109, 109, 109, 102, 107, 
                119, 134, 103, 104, 104, 126, 136, 103, 104, 104, 
                103, 136})]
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
            ExpressionCompiler.visitAnnotation(compiler, "FloatToBooleanConverter-Primitive");
            // This guard runs during compilation. A cast that permits an empty operand must come
            // with an UnwindAndJump handler, and otherwise code generation stops with an
            // IllegalArgumentException.
            if ((qAllowEmpty.HasValue ? (bool)qAllowEmpty : false) && !(onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))
            {
                throw new global::java.lang.IllegalArgumentException();
            }
            // After this, the operand stack holds one float. A float takes a single slot, so dup
            // and pop are used below rather than dup2 and pop2.
            compiler.compileToPrimitive(child, java.lang.Float.TYPE, onEmpty);
            com.weldelia.bytecode.util.LabelInfo checkForNaN = method.newLabel("checkForNaN");
            com.weldelia.bytecode.util.LabelInfo isTrue_cast = method.newLabel("isTrue_cast");
            com.weldelia.bytecode.util.LabelInfo castEnd = method.newLabel("castEnd");
            // The copy and the pushed 0f are consumed by the comparison. The original float stays
            // for whichever path is taken.
            gen.dup();
            gen.push(0f);
            // The comparison either jumps to the NaN test or falls through. The fall-through path
            // discards the remaining float and pushes false.
            gen.ifCmp(global::org.objectweb.asm.Type.FLOAT_TYPE, 154, checkForNaN.label());
            gen.pop();
            gen.push(false);
            gen.goTo(castEnd);
            method.placeLabel(checkForNaN);
            // Float.isNaN consumes the remaining float. For example, NaN returns true, ifFalse
            // falls through, and false is pushed. A value such as 1.5f returns false, so the jump
            // pushes true.
            gen.invokeStaticMethod(ClassLiteral<java.lang.Float>.Value, "isNaN", new java.lang.Class[]
                    {
                        java.lang.Float.TYPE
                    });
            gen.ifFalse(isTrue_cast);
            gen.push(false);
            gen.goTo(castEnd);
            method.placeLabel(isTrue_cast);
            gen.push(true);
            // All three paths arrive here with one boolean on the stack.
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
            ExpressionCompiler.visitAnnotation(compiler, "FloatToBooleanConverter-Item");
            // An empty result needs its own label only when the cast's cardinality allows zero
            // items.
            if (qAllowEmpty.HasValue ? (bool)qAllowEmpty : false)
            {
                com.weldelia.bytecode.util.LabelInfo returnEmpty = method.newLabel("returnEmpty");
                com.weldelia.bytecode.util.LabelInfo end = method.newLabel("end");
                // On an empty operand, control reaches returnEmpty with no boolean on the stack.
                // That path pushes null in place of a BooleanValue.
                compileToPrimitive(compiler, expression, java.lang.Float.TYPE, new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(returnEmpty));
                // The boolean primitive is converted to the shared BooleanValue item that is
                // returned.
                gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", new java.lang.Class[] {
                            java.lang.Boolean.TYPE});
                gen.goTo(end);
                method.placeLabel(returnEmpty);
                gen.pushNull();
                method.placeLabel(end);
            }
            else
            {
                // With a cast that cannot be empty, the guard in compileToPrimitive accepts
                // RETURN_NULL as the handler.
                compileToPrimitive(compiler, expression, java.lang.Float.TYPE, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
                gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", new java.lang.Class[] {
                            java.lang.Boolean.TYPE});
            }
        }
    }
}
