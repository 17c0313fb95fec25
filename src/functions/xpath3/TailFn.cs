/*
 * Implements a function that returns every item of its single argument sequence except the first.
 * At compile time simplify replaces the call with a TailExpression starting at position 2. If the
 * call is instead evaluated at run time, call builds the same result with a TailIterator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using SpecialNameAttribute = System.Runtime.CompilerServices.SpecialNameAttribute;

namespace com.weldelia.functions.xpath3
{
    [Serializable]
    public class TailFn : CompileTimeFunction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void TriggerStaticInit()
        {
        }

        [LineNumberTable(18)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TailFn()
        {
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] {159, 169, 104, 100, 116, 103, 138})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Expression simplify(ExpressionVisitor visitor)
        {
            // If base simplification already produced a different expression, that result is
            // returned as is and not wrapped again.
            Expression expression = base.simplify(visitor);
            if (expression != this)
                return expression;
            // Position 2 is 1-based, so for (a, b, c) the result is (b, c). An empty or one-item
            // argument yields an empty sequence.
            var tailExpression=new TailExpression(this.argument[0], 2);
            // Copying location info keeps error reports pointing at the original call.
            ExpressionTool.copyLocationInfo(this, tailExpression);
            return visitor.simplify(tailExpression);
        }

        [LineNumberTable(46)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Sequence call(XPathContext context, Sequence[] arguments)
        {
            // Uses the same start position as simplify, so both paths give the same result.
            return SequenceTool.toLazySequence(TailIterator.make(arguments[0].iterate(), 2));
        }

        /// <summary>
        /// Deserialization constructor that passes the stored state to the base class.
        /// </summary>
        [HideFromJava]
        protected TailFn([In] SerializationInfo obj0, [In] StreamingContext obj1)
            : base(obj0, obj1)
        {
        }
    }
}
