using com.weldelia.stream.feed;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.stream.adjunct
{
    /**
 * Streaming adjunct for the element constructor instruction (xsl:element, literal result elemnt)
 */
    public class ElementInstrAdjunct : StreamingAdjunct
    {
        /// <summary>
        /// Mirrors the Java assertion status; when assertions are disabled, the controller check
        /// below is skipped.
        /// </summary>
        internal static bool AssertionsDisabled = !ikvm.@internal.ClassLiteral<ElementInstrAdjunct>.Value.desiredAssertionStatus();

        /**
         * Start the output of the constructed element
         *
         * @param instr        The instruction being executed
         * @param contextStack A reference to the context stack in use
         * @param state        A stack in which to put the state object, which must be passed
         *                     to processRight(), in case we have nested elements
         * @param copiedNode   The node being copied, used as the source of the element name
         * @throws XPathException for dynamic errors 
         */
        public static void processLeft(net.sf.saxon.expr.instruct.ElementCreator instr, Stack contextStack, Stack state, NodeInfo copiedNode)
        {
            XPathContext context = (XPathContext)contextStack.peek();
            try
            {
                NodeName elemName = instr.getElementName(context, copiedNode);
                SchemaType schemaType;
                // PRESERVE annotates the start tag as xs:anyType; every other validation action
                // gives xs:untyped.
                if (instr.getValidationAction() == Validation.PRESERVE)
                {
                    schemaType = net.sf.saxon.type.AnyType.getInstance();
                }
                else
                {
                    schemaType = net.sf.saxon.type.Untyped.getInstance();
                }

                SequenceReceiver output = context.getReceiver();
                // The receiver current on entry is saved before any wrapping. processRight pops
                // it, ends the element on the current context receiver and makes the popped one
                // the context receiver again.
                state.push(output);
                SequenceReceiver newReceiver = output;
                if (!instr.isPreservingTypes())
                {
                    Controller controller = context.getController();
                    if (!(ElementInstrAdjunct.AssertionsDisabled || controller != null))
                    {
                        throw new AssertionError();
                    }
                    ParseOptions options = new ParseOptions(instr.getValidationOptions());
                    options.setTopLevelElement(elemName);
                    SequenceReceiver validator = context.getConfiguration().getElementValidator(output, options, instr.getLocationId());
                    // Reference comparison: the validator is wrapped and installed only when it is
                    // a different object from the current receiver.
                    if (validator != output)
                    {
                        output =  new net.sf.saxon.@event.TreeReceiver(validator);
                        context.setReceiver((TreeReceiver)output);
                    }
                    newReceiver = output;
                }
                // The on-empty handler wraps the validated receiver, so element events reach it
                // first.
                if (instr.getOnEmpty() != null)
                {
                    OnEmptyHandler oeh = new OnEmptyHandler(output, instr.getOnEmpty(), context);
                    context.setReceiver(oeh);
                    newReceiver = oeh;
                }
                // A system ID already set on the receiver is kept.
                if (newReceiver.getSystemId() == null)
                {
                    newReceiver.setSystemId(instr.getNewBaseURI(context, copiedNode));
                }
                int properties = instr.isInheritNamespaces() ? 0 : 128;
                newReceiver.startElement(elemName, (SchemaType)schemaType, instr.getLocationId(), properties);
                // Namespace nodes follow the start tag and come before any content.
                instr.outputNamespaceNodes(context, newReceiver, elemName, copiedNode);
            }
            catch (XPathException ex)
            {
                ex.maybeSetLocation(instr);
                ex.maybeSetContext(context);
                // Rethrows with the original stack; location and context are added to the
                // exception where absent.
                throw;
            }
        }

        public static void processRight(net.sf.saxon.expr.instruct.ElementCreator instr, Stack contextStack, Stack state)
        {
            XPathContext context = (XPathContext)contextStack.peek();
            SequenceReceiver output = (SequenceReceiver)state.pop();
            context.getReceiver().endElement();
            context.setReceiver(output);
        }

        public ElementInstrAdjunct()
        {
        }

        public override com.weldelia.stream.feed.FeedMaker getFeedMaker(Expression expression, int arg2)
        {
            return new ElementInstrEventFeedMaker(this, expression);
        }
    }
}
