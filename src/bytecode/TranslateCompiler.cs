/*
 * Emits bytecode for a translate function call that leaves the translated string on the operand
 * stack. When the expression carries a precomputed static character map, only the first argument
 * is compiled, and it is passed with that map to Translate.translateUsingMap. Otherwise all three
 * arguments are compiled as items, each is cast to StringValue, and they are passed to the
 * three-argument Translate.translate. In both paths the result is converted with toString only
 * when a java.lang.String is requested.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;


namespace com.weldelia.bytecode
{    
    public class TranslateCompiler:ToStringCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(12)]
        public TranslateCompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
            159, 159, 108, 103, 103, 139, 140, 109, 100, 115, 
            104, 159, 12, 105, 109, 107, 105, 107, 105, 107, 
            159, 15, 104, 182, 103
        })]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
        {
            // Both the argument list and the static map come from casting the expression to
            // Translate, so only Translate expressions may be passed here.
            net.sf.saxon.expr.Expression[] operands = ((net.sf.saxon.functions.Translate)expression).getArguments();
            com.weldelia.bytecode.util.Generator ga = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "Translate-str");
            // This label is placed after the optional toString, so a jump to it from the
            // empty-input check skips both the remaining arguments and the conversion.
            com.weldelia.bytecode.util.LabelInfo translate_return = method.newLabel("translateReturn");
            net.sf.saxon.z.IntToIntMap convMap = ((net.sf.saxon.functions.Translate)expression).getStaticMap();
            // A non-null map means the characters to replace were fixed in advance, so the second
            // and third arguments are never compiled on this path.
            if (convMap != null)
            {
                compiler.compileToPrimitive(operands[0], ClassLiteral<java.lang.CharSequence>.Value, com.weldelia.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
                // The map is loaded as the second stack argument, after the CharSequence pushed by
                // the previous line, to match translateUsingMap(CharSequence, IntToIntMap).
                ExpressionCompiler.allocateStatic(compiler, convMap);
                ga.invokeStaticMethod(ClassLiteral<net.sf.saxon.functions.Translate>.Value, "translateUsingMap", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value, ClassLiteral<net.sf.saxon.z.IntToIntMap>.Value});
            }
            else
            {
                compiler.compileToItem(operands[0]);
                // The end label is passed here, so any branch this check emits for an empty first
                // operand leaves the rest of this method's code unexecuted.
                returnZeroLengthStringIfNull(operands[0], ga, method, translate_return, 0);
                // Each compiled item is cast straight after it is pushed, so all three arguments
                // match the StringValue signature of translate in stack order.
                ga.checkClass(ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                compiler.compileToItem(operands[1]);
                ga.checkClass(ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                compiler.compileToItem(operands[2]);
                ga.checkClass(ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                ga.invokeStaticMethod(ClassLiteral<net.sf.saxon.functions.Translate>.Value, "translate", new java.lang.Class[]{ClassLiteral<net.sf.saxon.value.StringValue>.Value, ClassLiteral<net.sf.saxon.value.StringValue>.Value, ClassLiteral<net.sf.saxon.value.StringValue>.Value});
            }
            // The classes are compared by reference. A request for any class other than String
            // gets the CharSequence result with no conversion.
            if ((object)requiredClass == (object)ClassLiteral<java.lang.String>.Value)
                ga.invokeInstanceMethod(ClassLiteral<java.lang.CharSequence>.Value, "toString");
            method.placeLabel(translate_return);
        }
    }
}
