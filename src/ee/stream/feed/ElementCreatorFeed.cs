/*
 * Streams an element constructor as a pair of events. Before the element's content is processed,
 * the start tag and its namespace nodes are written to a receiver. Afterwards the matching end tag
 * is written. generateElementStart may swap in a validator-wrapped receiver, and it stores the
 * chosen receiver on the feed so that generateElementEnd closes the element on that same receiver.
 * For this reason processLeft must run before processRight.
 */
namespace com.weldelia.ee.stream.feed {
    using ikvm.@internal;
    using IKVM.Attributes;
    using java.lang;
    using javax.xml.transform;
    using net.sf.saxon;
    using net.sf.saxon.@event;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.instruct;
    using net.sf.saxon.expr.parser;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.type;
    
    
    /// <summary>An ElementCreatorFeed hands off evaluation to the sequence feed returned by the contained instruction.
    /// The instruction should implement the NodeGeneratingFunction interface. The node is made available
    /// to the consuming feed by invoking startElement on the receiver for that feed.
    /// </summary>
    public class ElementCreatorFeed : ComplexNodeEventFeed {
        
        /// <summary>
        /// The parent feed is wrapped in a FeedToReceiver, so events written by this feed are
        /// passed on to it.
        /// </summary>
        public ElementCreatorFeed(Expression exp, Feed parentExpressionFeed, XPathContext context) : 
                base(exp, new FeedToReceiver(parentExpressionFeed, context), context) {
        }
        
        protected internal static void generateElementStart(ComplexNodeEventFeed feed, XPathContext context) {
            // The cast requires the feed's expression to be an ElementCreator; any other
            // expression throws a cast exception here.
            ElementCreator elementCreator = ((ElementCreator)(feed.getExpression()));
            try {
                NodeName elementName = elementCreator.getElementName(context, null);
                SchemaType resultType;
                // A validation action of 3 annotates the element with AnyType; any other value
                // annotates it as Untyped.
                if ((elementCreator.getValidationAction() == 3)) {
                    resultType = AnyType.getInstance();
                }
                else {
                    resultType = Untyped.getInstance();
                }
                Receiver receiver = feed.getReceiver();
                // When types are not preserved, the configuration may interpose an element
                // validator. Only if it returns a different receiver is that receiver wrapped in a
                // TreeReceiver and also installed on the context.
                if ((elementCreator.isPreservingTypes() == false)) {
                    Controller controller = context.getController();
                    global::System.Diagnostics.Debug.Assert(controller != null);
                    ParseOptions validationOptions = new ParseOptions(elementCreator.getValidationOptions());
                    validationOptions.setTopLevelElement(elementName.getStructuredQName());
                    Receiver outputter = context.getConfiguration().getElementValidator(receiver, validationOptions, elementCreator.getLocation());
                    if ((outputter != receiver)) {
                        receiver = new TreeReceiver(outputter);
                        context.setReceiver((TreeReceiver)receiver);
                    }
                }
                // The new base URI is applied only when the receiver has no system id yet, so an
                // existing one is kept.
                if ((receiver.getSystemId() == null)) {
                    receiver.setSystemId(elementCreator.getNewBaseURI(context, null));
                }
                // The double negation reduces to this: property bit 128 is passed when namespaces
                // are not inherited by children, otherwise 0.
                int properties = (((elementCreator.isInheritNamespacesToChildren() != false) 
                            == false) 
                            ? 128 
                            : 0);
                // A receiver that is not a SequenceReceiver is wrapped before being stored,
                // because generateElementEnd casts the stored receiver to SequenceReceiver.
                if ((receiver is SequenceReceiver != false)) {
                    feed.setReceiver((SequenceReceiver)receiver);
                }
                else {
                    feed.setReceiver(new TreeReceiver(receiver));
                }
                receiver.startElement(elementName, resultType, elementCreator.getLocation(), properties);
                elementCreator.outputNamespaceNodes(context, receiver, elementName, null);
            }
            catch (XPathException e) {
                // The creator's location and the context are added only if the exception lacks
                // them, and the same exception is then rethrown.
                e.maybeSetLocation(elementCreator.getLocation());
                e.maybeSetContext(context);
                throw;
            }
        }
        
        protected internal static void generateElementEnd(ComplexNodeEventFeed feed, XPathContext context) {
            try {
                ((SequenceReceiver)(feed.getReceiver())).endElement();
            }
            catch (XPathException e) {
                // Unlike the start step, a failure at the end is not rethrown here but reported
                // through the feed's dynamicError.
                feed.dynamicError(e);
            }
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal override void processLeft(XPathContext context) {
            generateElementStart(this, context);
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal override void processRight(XPathContext context) {
            generateElementEnd(this, context);
        }
        
        public override string toString() {
            // The feed is described by the short string form of its expression.
            return this.getExpression().toShortString();
        }
    }
}
