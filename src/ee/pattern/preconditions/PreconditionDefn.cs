/*
 * Defines a precondition read from XML attributes: a pattern that must unify with a given pattern,
 * and a "to" expression that is produced when it does. The constructor sets the export name and
 * applies the attributes through setProperty. init then requires both the pattern and the to
 * attribute before it parses the to expression. unify allocates slots, unifies the patterns and
 * checks the when condition, then returns the to expression with its variables filled in and
 * type-checked. It returns null if unification or the when check fails.
 */
using Modifiers = IKVM.Attributes.Modifiers;
using LineNumberTableAttribute = IKVM.Attributes.LineNumberTableAttribute;
using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.pattern.preconditions
{

    public class PreconditionDefn : UnifyingDefn
    {
        [LineNumberTable(new byte[] { 6, 107, 115, 99, 104, 130, 146, 191, 5, 2, 97, 134, 130 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual net.sf.saxon.expr.Expression unify(PatternADJ p)
        {
            context.allocateSlots();
            net.sf.saxon.pattern.Pattern unified = patternADJ.unify(p, context);

            if (unified != null)
            {
                if (!checkWhen())
                {
                    return null;
                }

                net.sf.saxon.expr.Expression to = toADJ.interpolateVariables(context);

                try
                {
                    to = to.typeCheck(ev, com.weldelia.ee.expr.ExpressionADJ.ci);
                }
                catch (net.sf.saxon.trans.XPathException e)
                {
                    e.printStackTrace();
                }

                return to;
            }

            return null;
        }
        
        [LineNumberTable(new byte[] { 159, 160, 106, 107, 103, 104 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreconditionDefn(net.sf.saxon.Configuration config, org.xml.sax.Attributes atts) : base(config, atts)
        {
            // Set before setProperties and init so that the missing-attribute error names this
            // kind of definition.
            exportName = "preCon";
            setProperties(atts);
            init();
        }
        
        [LineNumberTable(new byte[] { 159, 167, 112, 159, 11, 231, 70, 124 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void init()
        {
            if (patternS == null || toS == null)
            {
                throw new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append(exportName).append(" must have @pattern,@to attributes").toString());
            }

            base.init(true);
            toADJ = parse("to", toS, com.weldelia.ee.expr.ExpressionADJ.ci);
        }
        
        [LineNumberTable(new byte[] { 159, 181, 136, 118, 217, 2, 97, 137 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void setProperty(string name, string value)
        {
            base.setProperty(name, value);

            try
            {
                if ("to".Equals((object)name) && value.Length > 0)
                {
                    toS = value;
                }
            }
            catch (java.lang.IllegalArgumentException e)
            {
                propertyError(name, value, e);
            }
        }

        [LineNumberTable(new byte[] { 1, 103, 115 })]
        [ThrowsAttribute(new string[] { "javax.xml.stream.XMLStreamException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void writeAttributes(javax.xml.stream.XMLStreamWriter @out)
        {
            base.writeAttributes(@out);
            // Writes the stored to text, not the parsed expression.
            @out.writeAttribute("to", toS);
        }
    }

}
