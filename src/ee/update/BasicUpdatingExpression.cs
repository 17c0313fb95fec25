/*
 * Base for update expressions whose only effect is to add to a pending update list. Each one
 * reports itself as updating and as yielding exactly one item of any type. All three direct
 * evaluation routes throw UnsupportedOperationException.
 */
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.update
{
    public abstract class BasicUpdatingExpression : Expression
    {

        [LineNumberTable(15)]
        public BasicUpdatingExpression()
        {
        }

        /// <summary>
        /// Sealed so no subclass can stop being treated as updating.
        /// </summary>
        public sealed override bool isUpdatingExpression()
        {
            return true;
        }

        protected internal override int computeCardinality()
        {
            return StaticProperty.EXACTLY_ONE;
        }

        [LineNumberTable(57)]
        public override ItemType getItemType()
        {
            return AnyItemType.getInstance();
        }

        public override int getImplementationMethod()
        {
            return 64;
        }
        [LineNumberTable(92)]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        public override Item evaluateItem(XPathContext context)
        {

            // Such expressions are meant to be reached through pending-update evaluation instead,
            // as CopyModifyExpression does with its modify clause.
            throw new java.lang.UnsupportedOperationException("Cannot evaluate an updating expression");
        }


        [LineNumberTable(113)]
        [Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<*>;")]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]

        public override SequenceIterator iterate(XPathContext context)
        {
            throw new java.lang.UnsupportedOperationException("Cannot evaluate an updating expression");
        }

        [LineNumberTable(125)]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void process(XPathContext context)
        {
            throw new java.lang.UnsupportedOperationException("Cannot evaluate an updating expression");
        }
    }
}
