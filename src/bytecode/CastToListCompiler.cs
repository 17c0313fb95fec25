/*
 * Emits bytecode that evaluates a cast to a list type and leaves an iterator over the result on
 * the operand stack. The operand is compiled to a single item, where null stands for an empty
 * operand. An empty operand becomes either an empty iterator or an XPTY0004 error, depending on
 * whether the cast accepts empty input. Otherwise the item's string value is parsed by the target
 * list type into an atomic sequence, and that sequence's iterator is the result. Every path meets
 * at one shared end label.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java = global::java;
using javax = global::javax;
using net = global::net;

namespace com.weldelia.bytecode
{
    
    
    public class CastToListCompiler : com.weldelia.bytecode.ToIteratorCompiler
    {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort)19)]
        public CastToListCompiler() : 
                base()
        {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
                159, 175, 103, 108, 108, 103, 104, 139, 141, 141, 
                135, 112, 109, 103, 110, 103, 104, 119, 139, 114, 
                137, 168, 103, 103, 119, 108, 104, 127, 16, 119, 
                104})]
        [Throws(new string[] {
            "com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            // The typed reference is needed later, both for the allow-empty flag and as the source
            // locator that the emitted error reports.
            net.sf.saxon.expr.CastToList castExpression = (net.sf.saxon.expr.CastToList)expression;
            net.sf.saxon.expr.Expression child = ((net.sf.saxon.expr.CastToList)expression).getBaseExpression();
            net.sf.saxon.@type.ListType baseType = ((net.sf.saxon.expr.CastToList)expression).getTargetType();
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "CastToList-Iter");
            // The early-exit paths jump here, so any code that follows this cast sees exactly one
            // iterator on the stack, whichever path ran.
            com.weldelia.bytecode.util.LabelInfo conversionstop = method.newLabel("end-CastList");
            net.sf.saxon.lib.ConversionRules rules = compiler.getConfiguration().getConversionRules();
            // After this, the operand stack holds the operand item, or null when the operand is
            // empty.
            compiler.compileToItem(child);
            // The null test is only emitted when the operand's static cardinality permits zero
            // items. When it does not, the generated code goes straight to the conversion.
            bool? qAllowEmpty = new bool?(net.sf.saxon.value.Cardinality.allowsZero(child.getCardinality()));
            if (qAllowEmpty.HasValue ? (bool)qAllowEmpty : false)
            {
                com.weldelia.bytecode.util.LabelInfo @NotNull = method.newLabel("NotNull-CastList");
                // Duplicating the item lets the null test consume the copy. A non-null original
                // then continues at the NotNull label.
                gen.dup();
                gen.ifNonNull(@NotNull.label());
                // The null is discarded so that the stack holds nothing before the replacement
                // result is pushed.
                gen.pop();
                if (castExpression.isAllowEmpty())
                {
                    // For an empty operand that the cast accepts, the shared empty iterator stands
                    // in for the result of the conversion.
                    gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
                    gen.goTo(conversionstop);
                }
                else
                {
                    // The goTo that follows keeps the stack shape consistent at the end label,
                    // even though the emitted error exits this path.
                    ExpressionCompiler.throwXPathException(compiler, "Cast does not allow an empty sequence", "XPTY0004", (javax.xml.transform.SourceLocator)castExpression, false);
                    gen.goTo(conversionstop);
                }
                method.placeLabel(@NotNull);
            }
            // This pushes the target list type, and the swap puts the item back on top. The string
            // value is then taken from the item, which leaves the stack as type followed by
            // characters.
            ExpressionCompiler.allocateStatic(compiler, baseType);
            gen.swap();
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Item>.Value, "getStringValueCS", new java.lang.Class[0]);
            // The stack is now type, characters, resolver and rules. This matches the receiver and
            // the three-parameter signature called next.
            ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.expr.CastToList)expression).getNamespaceResolver());
            ExpressionCompiler.allocateStatic(compiler, rules);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.type.SimpleType>.Value, "getTypedValue", new java.lang.Class[]
                    {
                        ClassLiteral<java.lang.CharSequence>.Value,
                        ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value,
                        ClassLiteral<net.sf.saxon.lib.ConversionRules>.Value
                    });
            // getTypedValue leaves an AtomicSequence. Iterating it gives the same kind of result
            // as the empty-operand path.
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.AtomicSequence>.Value, "iterate", new java.lang.Class[0]);
            method.placeLabel(conversionstop);
        }
    }
}
