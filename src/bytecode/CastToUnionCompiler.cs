/*
 * Emits bytecode for casts to a union type, in two forms: one that leaves a single item and one
 * that leaves an iterator. Both forms compile the operand to one item and check that it is an
 * AtomicValue. Both then route a null operand to either an empty result or an XPTY0004 error,
 * depending on whether the cast accepts empty input. A non-null value is passed, together with the
 * union type, namespace resolver and conversion rules, to the static CastToUnion.cast. The forms
 * differ only in how an empty operand is represented and in whether the resulting sequence is
 * reduced to its head or iterated.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java = global::java;
using javax = global::javax;
using net = global::net;

namespace com.weldelia.bytecode
{
    
    
    /// <summary>
    /// Each compile method emits code into the compiler's current method and generator. Each leaves
    /// exactly one result value on the operand stack where its end label is placed.
    /// </summary>
    public class CastToUnionCompiler : com.weldelia.bytecode.ToIteratorCompiler
    {
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable((ushort)18)]
        public CastToUnionCompiler() : 
                base()
        {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
                159, 174, 103, 108, 103, 103, 107, 141, 103, 139, 
                112, 109, 102, 141, 104, 138, 102, 114, 136, 168, 
                108, 108, 113, 159, 23, 104})]
        [Throws(new string[] {
            "com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToItem(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            net.sf.saxon.expr.CastToUnion castExpression = (net.sf.saxon.expr.CastToUnion)expression;
            net.sf.saxon.expr.Expression child = ((net.sf.saxon.expr.CastToUnion)expression).getBaseExpression();
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "CastToUnion-Item");
            // This is the join point for the empty-operand paths and the conversion path. All
            // paths arrive here with one item reference, which may be null, on the stack.
            com.weldelia.bytecode.util.LabelInfo done = method.newLabel("end-CastUnion");
            compiler.compileToItem(child);
            // The check is made on the operand before the null test. A null passes the class
            // check, so empty operands still reach the branch below.
            gen.checkClass(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
            bool? qAllowEmpty = new bool?(net.sf.saxon.value.Cardinality.allowsZero(child.getCardinality()));
            // The null test is only generated when the operand's cardinality allows zero items.
            if (qAllowEmpty.HasValue ? (bool)qAllowEmpty : false)
            {
                com.weldelia.bytecode.util.LabelInfo @NotNull = method.newLabel("NotNull-CastUnion");
                gen.dup();
                gen.ifNonNull(@NotNull.label());
                // In item form, null already means empty, so the duplicated original is left on
                // the stack and used as the result unchanged.
                if (castExpression.isAllowEmpty())
                {
                    gen.goTo(done);
                }
                else
                {
                    // The null is removed before the error is emitted. The goTo that follows keeps
                    // a single join point at done.
                    gen.pop();
                    ExpressionCompiler.throwXPathException(compiler, "Cast does not allow an empty sequence", "XPTY0004", (javax.xml.transform.SourceLocator)castExpression, false);
                    gen.goTo(done);
                }
                method.placeLabel(@NotNull);
            }
            // These three pushes follow the AtomicValue already on the stack. That gives cast its
            // four arguments in parameter order: value, union type, resolver, rules.
            ExpressionCompiler.allocateStatic(compiler, castExpression.getTargetType());
            ExpressionCompiler.allocateStatic(compiler, castExpression.getNamespaceResolver());
            ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
            gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.expr.CastToUnion>.Value, "cast", new java.lang.Class[]
                    {
                        ClassLiteral<net.sf.saxon.value.AtomicValue>.Value,
                        ClassLiteral<net.sf.saxon.type.UnionType>.Value,
                        ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value,
                        ClassLiteral<net.sf.saxon.lib.ConversionRules>.Value
                    });
            // cast returns an AtomicSequence. Taking its head reduces the sequence to the single
            // item that this form must leave.
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.AtomicSequence>.Value, "head", new java.lang.Class[0]);
            method.placeLabel(done);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
                17, 103, 108, 103, 103, 139, 141, 103, 107, 112, 
                109, 102, 109, 102, 104, 118, 138, 114, 136, 168, 
                108, 108, 113, 159, 23, 118, 104})]
        [Throws(new string[] {
            "com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            net.sf.saxon.expr.CastToUnion castExpression = (net.sf.saxon.expr.CastToUnion)expression;
            net.sf.saxon.expr.Expression child = ((net.sf.saxon.expr.CastToUnion)expression).getBaseExpression();
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "CastToUnion-Iterator");
            // As in the item form, all paths join here. In this form, the empty path arrives with
            // an iterator, not with null.
            com.weldelia.bytecode.util.LabelInfo done = method.newLabel("end-CastUnion");
            compiler.compileToItem(child);
            gen.checkClass(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
            // The condition is the operand's cardinality, not the cast's. An operand that can
            // never be empty gets no null-test code.
            bool? qAllowEmpty = new bool?(net.sf.saxon.value.Cardinality.allowsZero(child.getCardinality()));
            if (qAllowEmpty.HasValue ? (bool)qAllowEmpty : false)
            {
                com.weldelia.bytecode.util.LabelInfo @NotNull = method.newLabel("NotNull-CastUnion");
                gen.dup();
                gen.ifNonNull(@NotNull.label());
                // Unlike the item form, this form drops the null, because the caller expects an
                // iterator rather than an item.
                gen.pop();
                if (castExpression.isAllowEmpty())
                {
                    // The empty iterator takes the place of the iterator that would have been
                    // built from the cast result.
                    gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.tree.iter.EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
                    gen.goTo(done);
                }
                else
                {
                    ExpressionCompiler.throwXPathException(compiler, "Cast does not allow an empty sequence", "XPTY0004", (javax.xml.transform.SourceLocator)castExpression, false);
                    gen.goTo(done);
                }
                method.placeLabel(@NotNull);
            }
            // The stack now holds value, union type, resolver and rules, ready for the static cast
            // call below.
            ExpressionCompiler.allocateStatic(compiler, castExpression.getTargetType());
            ExpressionCompiler.allocateStatic(compiler, castExpression.getNamespaceResolver());
            ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
            gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.expr.CastToUnion>.Value, "cast", new java.lang.Class[]
                    {
                        ClassLiteral<net.sf.saxon.value.AtomicValue>.Value,
                        ClassLiteral<net.sf.saxon.type.UnionType>.Value,
                        ClassLiteral<net.sf.saxon.om.NamespaceResolver>.Value,
                        ClassLiteral<net.sf.saxon.lib.ConversionRules>.Value
                    });
            // This iterates the sequence returned by cast, so the result matches the iterator
            // pushed on the empty path.
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.AtomicSequence>.Value, "iterate", new java.lang.Class[0]);
            method.placeLabel(done);
        }
    }
}
