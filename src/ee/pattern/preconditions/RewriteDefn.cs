/*
 * Defines a rewrite rule that matches an expression against a pattern. When both the match and the
 * when-check succeed, it produces a replacement built from a "to" template. Construction stores
 * attributes through setProperty, then init requires both pattern and to and parses the template.
 * unify later fills the template's variables from the context that the match populated.
 */
#pragma warning disable 109

namespace com.weldelia.ee.pattern.preconditions {using System;
	using System.Runtime.CompilerServices;
	using IKVM.Attributes;


public class RewriteDefn : com.weldelia.ee.pattern.preconditions.UnifyingDefn
    {
        /// <summary>
        /// Allocates context slots, unifies p with the pattern, and on a match that also passes
        /// checkWhen returns the interpolated and type-checked replacement. It returns null when
        /// there is no match or the when-check fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {3, 107, 115, 107, 146, 191, 5, 2, 97, 134, 130})]
        public override net.sf.saxon.expr.Expression unify(com.weldelia.ee.expr.ExpressionADJ p)
        {
            context.allocateSlots();
            net.sf.saxon.expr.Expression env = expressionADJ.unify(p, context);
            if ((object)env != null && checkWhen())
            {
                net.sf.saxon.expr.Expression result = toADJ.interpolateVariables(context);
                try
                {
                    // If type checking throws, the stack trace is printed and the unchecked result
                    // is still returned.
                    result = result.typeCheck(ev, com.weldelia.ee.expr.ExpressionADJ.ci);
                }
                catch (net.sf.saxon.trans.XPathException e)
                {
                    e.printStackTrace();
                }
                return result;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[] {159, 159, 106, 107, 103, 104})]
        public RewriteDefn(net.sf.saxon.Configuration config, org.xml.sax.Attributes atts) : base(config, atts)
        {
            exportName = "rewrite";
            setProperties(atts);
            init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[] {159, 166, 112, 159, 11, 231, 69, 124})]
        public virtual new void init()
        {
            // An empty to attribute never sets toS, so it also raises this error, whose message
            // reads "rewrite must have @pattern,@to attributes".
            if (patternS == null || toS == null)
                throw new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append(exportName).append(" must have @pattern,@to attributes").toString());
            init(false);
            toADJ = parse("to", toS, com.weldelia.ee.expr.ExpressionADJ.ci);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[] {159, 179, 136, 118, 217, 2, 97, 137})]
        public override void setProperty(string name, string value)
        {
            base.setProperty(name, value);
            try
            {
                // Only a non-empty to value is stored here; other names are handled by the base
                // class.
                if ("to".Equals(name) && java.lang.String.instancehelper_length(value) > 0)
                {
                    toS = value;
                }
            }
            catch (java.lang.IllegalArgumentException e)
            {
                propertyError(name, value, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {"javax.xml.stream.XMLStreamException"})]
        [LineNumberTable(new byte[] {159, 191, 103, 115})]
        public override void writeAttributes(javax.xml.stream.XMLStreamWriter @out)
        {
            base.writeAttributes(@out);
            @out.writeAttribute("to", toS);
        }
    }
}
