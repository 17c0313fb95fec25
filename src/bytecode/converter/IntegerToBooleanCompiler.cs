/*
 * Emits bytecode that casts an integer operand to a boolean. The primitive form obtains the
 * operand as a long, either directly when its range fits in a long or by compiling it as an item
 * and calling IntegerValue.longValue. It then widens the long to a double and compares it with
 * 0.0, leaving false on the fall-through path and true on the jump path. The item form wraps that
 * primitive in a BooleanValue. When the cast can be empty, the item form uses an UnwindAndJump
 * handler so that an empty operand yields a null item.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java = global::java;
using javax = global::javax;
using net = global::net;

namespace com.weldelia.bytecode.converter
{
    
    
    public class IntegerToBooleanCompiler : com.weldelia.bytecode.ConverterCompiler
    {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort)18)]
        public IntegerToBooleanCompiler() : 
                base()
        {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
                159, 190, 103, 103, 103, 103, 103, 103, 109, 110, 
                109, 107, 109, 139, 105, 144, 103, 107, 150, 109, 
                109, 112, 104, 103, 104, 104, 103, 136})]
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
            ExpressionCompiler.visitAnnotation(compiler, "IntegerToBooleanConverter-Primitive");
            // Compile-time guard: when the cast may be empty, the handler must be UnwindAndJump.
            // The item path below relies on this, because it casts onEmpty to that type.
            if ((qAllowEmpty.HasValue ? (bool)qAllowEmpty : false) && !(onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))
            {
                throw new global::java.lang.IllegalArgumentException();
            }
            // If the compiler reports that the child's values fit in a long, the child is compiled
            // straight to a long, and its own code deals with empty operands through onEmpty.
            if (compiler.isInRangeForLong(child))
            {
                compiler.compileToPrimitive(child, java.lang.Long.TYPE, onEmpty);
            }
            else
            {
                // Otherwise the child is compiled as an item. That item is null when the operand
                // is empty.
                compiler.compileToItem(child);
                // An empty operand is a null item, which leaves through onEmpty.
                if (qAllowEmpty.HasValue ? (bool)qAllowEmpty : false)
                {
                    // The empty check is only emitted when the cast allows empty input. In that
                    // case the guard at the top has already ensured that onEmpty is an
                    // UnwindAndJump.
                    com.weldelia.bytecode.util.LabelInfo notEmpty = method.newLabel("notEmpty");
                    // The dup lets the null test consume a copy. The original stays on the stack
                    // on both paths.
                    gen.dup();
                    gen.ifNonNull(notEmpty.label());
                    ((com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push(ClassLiteral<net.sf.saxon.value.IntegerValue>.Value);
                    // While the exit is generated, the unwind stack lists an IntegerValue slot for
                    // the null that is still on the operand stack. That entry is removed once
                    // notEmpty is placed, because on the non-empty path the value goes on to
                    // longValue.
                    onEmpty.generate(gen);
                    method.placeLabel(notEmpty);
                    ((com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
                }
                // The item is cast to IntegerValue and longValue reads it, leaving the same long
                // that the direct path leaves.
                gen.checkClass(ClassLiteral<net.sf.saxon.value.IntegerValue>.Value);
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.IntegerValue>.Value, "longValue", new java.lang.Class[0]);
            }
            com.weldelia.bytecode.util.LabelInfo isTrue = method.newLabel("isTrue");
            com.weldelia.bytecode.util.LabelInfo castBooleanEnd = method.newLabel("castBooleanEnd");
            // Widening to a double lets one comparison against 0.0 produce the result. For
            // example, 5 becomes 5.0 and the comparison takes the jump to push true.
            gen.cast(global::org.objectweb.asm.Type.LONG_TYPE, global::org.objectweb.asm.Type.DOUBLE_TYPE);
            gen.push(0.0);
            // No dup is made here, so the comparison consumes the widened value. Each path then
            // pushes only its boolean.
            gen.ifCmp(global::org.objectweb.asm.Type.DOUBLE_TYPE, 154, isTrue.label());
            gen.push(false);
            gen.goTo(castBooleanEnd);
            method.placeLabel(isTrue);
            gen.push(true);
            // Both paths arrive here with one boolean on the stack.
            method.placeLabel(castBooleanEnd);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
                159, 163, 103, 103, 103, 103, 103, 103, 109, 110, 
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
            ExpressionCompiler.visitAnnotation(compiler, "IntegerToBooleanConverter-Item");
            // Only a cast that can be empty needs the returnEmpty path, which pushes null in place
            // of a BooleanValue.
            if (qAllowEmpty.HasValue ? (bool)qAllowEmpty : false)
            {
                com.weldelia.bytecode.util.LabelInfo returnEmpty = method.newLabel("returnEmpty");
                com.weldelia.bytecode.util.LabelInfo end = method.newLabel("end");
                // With this handler, an empty operand jumps to returnEmpty without a boolean. A
                // present operand continues to the BooleanValue.get call that follows.
                compileToPrimitive(compiler, expression, java.lang.Long.TYPE, new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(returnEmpty));
                gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", new java.lang.Class[] {
                            java.lang.Boolean.TYPE});
                gen.goTo(end);
                method.placeLabel(returnEmpty);
                gen.pushNull();
                method.placeLabel(end);
            }
            else
            {
                // The cast cannot be empty here, so the guard in compileToPrimitive passes with
                // RETURN_NULL as the handler.
                compileToPrimitive(compiler, expression, java.lang.Float.TYPE, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
                // This wraps the boolean primitive in a BooleanValue, which is the item this form
                // returns.
                gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", new java.lang.Class[] {
                            java.lang.Boolean.TYPE});
            }
        }
    }
}
