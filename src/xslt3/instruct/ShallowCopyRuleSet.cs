namespace com.weldelia.xslt3.instruct;

using System;

using java.lang;

using net.sf.saxon;

using net.sf.saxon.expr;

using net.sf.saxon.expr.instruct;

using net.sf.saxon.expr.parser;

using net.sf.saxon.om;

using net.sf.saxon.@event;

using net.sf.saxon.trans;

using net.sf.saxon.tree.iter;

using net.sf.saxon.tree.util;

using Type = net.sf.saxon.type.Type;




/// <summary>
/// A ShallowCopyRuleSet contains template rules that do a shallow copy; applying this
/// rule set is an alternative to applying the identity template.
/// </summary>
public class ShallowCopyRuleSet : java.lang.Object, BuiltInRuleSet, ContextOriginator
{

    /// <summary>
    /// The class has no fields, so this one shared instance can serve every caller.
    /// </summary>
    private static ShallowCopyRuleSet THE_INSTANCE = new ShallowCopyRuleSet();

    /// <summary>
    /// Get the singleton instance
    /// </summary>
    /// <returns> the singleton instance of ShallowCopyRuleSet</returns>

    public static ShallowCopyRuleSet getInstance()
    {
        return THE_INSTANCE;
    }

    /// <summary>
    /// Private constructor to ensure singleton usage
    /// </summary>
    private ShallowCopyRuleSet()
    {
    }

    /// <summary>
    /// Apply an item in accordance with this rule set </summary>
    /// <param name="item">   the item to be processed </param>
    /// <param name="parameters"> the parameters supplied to the template rule </param>
    /// <param name="tunnelParams"> parameters to be passed on to any template rules invoked during the processing </param>
    /// <param name="context"> the XPath evaluation context, where the item being processed is the context item </param>
    /// <exception cref="XPathException">if any dynamic error occurs </exception>
    /// <param name="locationId"> the location of the instruction that caused this rule set to be applied </param>

    public virtual void process(Item item, ParameterSet parameters, ParameterSet tunnelParams, XPathContext context, Location locationId)
    {
        // Check that the item is a node. It nearly always is in practice. If not, pass it to the
        // item to the output without any further processing.

        if (item is NodeInfo)
        {
            // do a shallow node copy

            NodeInfo node = (NodeInfo)item;
            SequenceReceiver output;
            FocusTrackingIterator iter;
            XPathContextMajor c2;

            int nodeKind = node.getNodeKind();
            switch (nodeKind)
            {

                case Type.DOCUMENT:

                    output = context.getReceiver();
                    output.startDocument(ReceiverOption.NONE);
                    iter = new FocusTrackingIterator(node.iterateAxis(AxisInfo.CHILD));
                    c2 = context.newContext();
                    c2.setOrigin(this);
                    c2.setCurrentIterator(iter);
                    // The mode itself becomes the current component, so the templates applied to
                    // the children run in the same mode with the same parameters.
                    c2.setCurrentComponent(c2.getCurrentMode());
                    Mode mode = context.getCurrentMode().getCode();
                    // The tail calls must be drained here, before endDocument, or the output of
                    // the last template would land after the document has been closed.
                    TailCall tc = mode.applyTemplates(parameters, tunnelParams, c2, locationId);
                    while (tc != null)
                    {
                        tc = tc.processLeavingTail();
                    }
                    output.endDocument();
                    break;

                case Type.ELEMENT:

                    output = context.getReceiver();
                    NodeName name = NameOfNode.makeName(node);
                    output.startElement(name, node.getSchemaType(), locationId, ReceiverOption.NONE);
                    // Namespaces must reach the receiver straight after startElement, before any
                    // attribute or child content.
                    NamespaceIterator.sendNamespaces(node, output);
                    c2 = context.newContext();
                    c2.setCurrentComponent(c2.getCurrentMode());
                    AxisIterator attributes = node.iterateAxis(AxisInfo.ATTRIBUTE);
                    // This reference check against the empty singleton skips applying templates
                    // when the element has no attributes. An empty iterator of another kind still
                    // passes through applyTemplates, which then does nothing.
                    if (!ReferenceEquals(attributes, EmptyIterator.OfNodes.THE_INSTANCE))
                    {
                        // Attributes are processed before children because the receiver needs
                        // attributes ahead of any child content.
                        iter = new FocusTrackingIterator(attributes);
                        c2.setOrigin(this);
                        c2.setCurrentIterator(iter);
                        tc = c2.getCurrentMode().getCode().applyTemplates(parameters, tunnelParams, c2, locationId);
                        while (tc != null)
                        {
                            tc = tc.processLeavingTail();
                        }
                    }
                    // The same context c2 is reused for the children, with its current iterator
                    // replaced.
                    if (node.hasChildNodes())
                    {
                        iter = new FocusTrackingIterator(node.iterateAxis(AxisInfo.CHILD));
                        c2.setCurrentIterator(iter);
                        tc = c2.getCurrentMode().getCode().applyTemplates(parameters, tunnelParams, c2, locationId);
                        while (tc != null)
                        {
                            tc = tc.processLeavingTail();
                        }
                    }
                    output.endElement();
                    break;

                case Type.TEXT:

                    // Text is written as plain characters, with no type annotation.
                    context.getReceiver().characters(item.getStringValueCS(), locationId, ReceiverOption.NONE);
                    break;

                case Type.ATTRIBUTE:
                case Type.COMMENT:
                case Type.NAMESPACE:
                case Type.PROCESSING_INSTRUCTION:
                    // These kinds have no children, so copying the whole node is the same as a
                    // shallow copy.
                    node.copy(context.getReceiver(), ReceiverOption.NONE, locationId);
                    break;

                // Any other node kind produces no output.
                default:
                    break;
            }
        }
        else
        {
            // A non-node item is appended to the output unchanged.
            context.getReceiver().append(item, locationId, ReceiverOption.NONE);
        }
    }

    public virtual int[] getActionForParentNodes(int nodeKind)
    {
        // The same three action codes are returned whatever nodeKind is.
        return new int[] { 5, 6, 7 };
    }

}
