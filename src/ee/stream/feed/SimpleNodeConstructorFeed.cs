/*
 * Concatenates the string values of incoming items and, at close, turns them into one parentless
 * node that is sent to the result feed. The node's kind comes from the expression's item type, its
 * name from evaluating the expression in this feed's context, and its value from the collected
 * text. Once the feed has failed, incoming items are ignored and close does nothing.
 */
namespace com.weldelia.ee.stream.feed{
    using com.weldelia.ee.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.instruct;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.tree.util;
    using net.sf.saxon.value;

    /// <summary>
    /// Pipe processor for xsl:comment, xsl:processing-instruction and xsl:attribute - instructions
    /// that take their content from the content of child elements.
    /// </summary>
    public class SimpleNodeConstructorFeed : ItemFeed
    {
        private FastStringBuffer buffer;
        private bool disableOutputEscaping;
   
        public SimpleNodeConstructorFeed(Expression expr, Feed result, XPathContext context) : base(expr, result, context)
        {
            this.buffer = new FastStringBuffer(100);
            // Only a ValueOf expression can set disable-output-escaping; for any other expression
            // the flag stays false.
            this.disableOutputEscaping = expr is ValueOf && ((ValueOf) expr).isDisableOutputEscaping();
        }
    
        public override void open(Terminator terminator)
        {
            base.open(terminator);
        }
    
        public override void processItem(Item item)
        {
            if (!this.hasFailed())
            {
                FastStringBuffer expr = this.buffer;
                java.lang.CharSequence s = item.getStringValueCS();
                expr.append(s);
            }
        }
    
        public override void close()
        {
            if (!this.hasFailed())
            {
                SimpleNodeConstructor expr = (SimpleNodeConstructor) this.getExpression();
                NodeName name;
                try
                {
                    name = expr.evaluateNodeName(this.getContext());
                }
                catch (XPathException ex)
                {
                    // A name evaluation error is reported through dynamicError and close returns
                    // at once, so no node is emitted and base.close is skipped.
                    this.dynamicError(ex);
                    return;
                }
                Orphan keep = new Orphan(this.getContext().getConfiguration());
                keep.setNodeKind((short) expr.getItemType().getPrimitiveType());
                keep.setNodeName(name);
                keep.setStringValue(this.buffer);
                if (this.disableOutputEscaping)
                {
                    keep.setDisableOutputEscaping(true);
                }
                // A new buffer replaces the old one rather than clearing it, so later appends
                // leave the buffer passed to setStringValue unchanged.
                this.buffer = new FastStringBuffer(100);
                this.getResult().processItem(keep);
                base.close();
            }
        }
    }
}
