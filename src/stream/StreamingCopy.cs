/*
 * Copies the nodes of a streamed document that match a pattern into the result, optionally passing
 * them through a filter. process sends the document produced by documentExp, which must be a Doc
 * or a DocumentFn, through a StartTagBuffer into a WatchManager, where a CopyOfWatch copies each
 * subtree that matches selectPattern into the receiver. iterate instead hands this expression to
 * an evaluation thread started on a new Java thread and returns a consumer that reads the results
 * through a Conduit. The compile-time methods treat documentExp and filter as child expressions
 * and reach the pattern separately through a PatternSponsor.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using com.weldelia.bytecode;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.type;
using net.sf.saxon.value;
using java.lang;
using java.util;
using Console = System.Console;
using ArithmeticException = java.lang.ArithmeticException;
using Boolean = java.lang.Boolean;
using Runnable = java.lang.Runnable;
namespace com.weldelia.stream
{
    
    [Serializable()]
    public class StreamingCopy : Expression
    {
        /// <summary>
        /// Supplies the document to stream; process casts it to Doc or DocumentFn, so any other
        /// expression type fails at run time.
        /// </summary>
        private Expression documentExp;
        
        /// <summary>
        /// Decides which nodes are copied; it is not a child expression, so the generic
        /// subexpression walk never visits it.
        /// </summary>
        private Pattern selectPattern;
        
        /// <summary>
        /// Evaluated against each selected node; a literal constant true means nothing is wrapped
        /// around the receiver.
        /// </summary>
        private Expression filter;
        
        [LineNumberTable(new byte[] {
                12, 104, 103, 103, 103, 103, 
                103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreamingCopy(Expression documentExp, Pattern selectPattern, Expression filter)
        {
            this.documentExp = documentExp;
            this.selectPattern = selectPattern;
            this.filter = filter;
            // Only the two expressions are adopted as children; the pattern stays outside the
            // expression tree.
            this.adoptChildExpression((Expression)documentExp);
            this.adoptChildExpression(filter);
        }
        
        protected internal override int computeCardinality()
        {
            return 57344;
        }
        
        [LineNumberTable(new byte[] {
                42, 115, 159, 20, 127, 4})]
        [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
        {
            // The document is optimized first because its item type becomes the context item type
            // for the pattern on the next line.
            this.documentExp = visitor.optimize(this.documentExp, contextItemType);
            {
                // The optimized result is discarded, so the pattern object itself is kept.
                visitor.optimize(new PatternSponsor(selectPattern), new ExpressionVisitor.ContextItemType(this.documentExp.getItemType(visitor.getConfiguration().getTypeHierarchy()), false));
            }
            ;
            // The filter is optimized with the pattern's item type as its context item type.
            filter = visitor.optimize(filter, new ExpressionVisitor.ContextItemType(selectPattern.getItemType(), false));
            return this;
        }
        
        [LineNumberTable(new byte[] {
                75, 115, 159, 20, 127, 4})]
        [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
        {
            this.documentExp = visitor.typeCheck(this.documentExp, contextItemType);
            {
                // This mirrors optimize, type-checking the document first so that its item type is
                // available as the context for the pattern.
                visitor.typeCheck(
new PatternSponsor(selectPattern), new ExpressionVisitor.ContextItemType(this.documentExp.getItemType(visitor.getConfiguration().getTypeHierarchy()), false));
            }
            ;
            filter = visitor.typeCheck(filter, new ExpressionVisitor.ContextItemType(selectPattern.getItemType(), false));
            return this;
        }
        
        [LineNumberTable(new byte[] {
                91, 127, 3, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Expression copy()
        {
            // The document and filter expressions are deep-copied, but both instances hold the
            // same selectPattern reference.
            StreamingCopy copy = new StreamingCopy(this.documentExp.copy(), selectPattern, filter.copy());
            ExpressionTool.copyLocationInfo((Expression)this, (Expression)copy);
            return copy;
        }
        
        [LineNumberTable(new byte[] {
                116, 105, 99, 226, 69, 148, 115, 
                147})]
        [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Expression promote(PromotionOffer offer, Expression parent)
        {
            // A non-null result from the offer replaces this whole expression, so no further work
            // is done here.
            Expression exp = offer.accept(parent, (Expression)this);
            if (exp != null)
                return exp;
            else
            if (offer.action == 12 || offer.action == 14)
            {
                // Only for action codes 12 and 14 is the offer pushed down into the document and
                // filter expressions.
                this.documentExp = this.documentExp.promote(offer, (Expression)this);
                filter = filter.promote(offer, (Expression)this);
            }
            return this;
        }
        
        [LineNumberTable(new byte[] {
                160, 74, 108, 108, 108, 103, 108, 
                118, 103, 104, 108, 108, 135, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void explain(ExpressionPresenter @out)
        {
            @out.startElement("streamingCopy");
            @out.startElement("document");
            this.documentExp.explain(@out);
            @out.endElement();
            @out.startElement("selection");
            @out.emitAttribute("select", selectPattern.toString());
            @out.endElement();
            // The filter element is written only when a filter exists.
            if (filter != null)
            {
                @out.startElement("filter");
                filter.explain(@out);
                @out.endElement();
            }
            @out.endElement();
        }
        
        [LineNumberTable(219)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ItemType getItemType(TypeHierarchy th)
        {
            // The item type comes only from the pattern, whatever type of document is streamed.
            return selectPattern.getItemType();
        }
        
        [LineNumberTable(239)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int computeDependencies()
        {
            // Because & binds tighter than |, the -31 mask clears only bits 2, 4, 8 and 16 of the
            // filter's dependencies, while all of the document's dependency bits are kept.
            return this.documentExp.getDependencies() | 
                filter.getDependencies() & -31;
        }
        
        [LineNumberTable(new byte[] {
                160, 130, 102, 114, 136})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override int computeSpecialProperties()
        {
            int p = 655360;
            // The extra property bit is added only when the document expression cannot yield more
            // than one item.
            if (!Cardinality.allowsMany(this.documentExp.getCardinality()))
                p |= 8388608;
            return p;
        }
        
        [LineNumberTable(261)]
        [Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Iterator iterateSubExpressions()
        {
            // The pattern is absent here, which is why optimize and typeCheck handle it
            // explicitly.
            return (Iterator)new PairIterator((Expression)this.documentExp, (Expression)this.filter);
        }
        
        public override bool replaceSubExpression(Expression original, Expression replacement)
        {
            bool found = false;
            // Both tests always run, so if the same object is both the document and the filter,
            // both fields are replaced.
            if (documentExp == original)
            {
                documentExp = (Expression)replacement;
                found = true;
            }
            if (filter == original)
            {
                filter = replacement;
                found = true;
            }
            return found;
        }
        
        public override int getImplementationMethod()
        {
            return 2;
        }
        
        [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[] {
                160, 197, 102, 108, 113, 170, 104, 
                104, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SequenceIterator iterate(XPathContext context)
        {
            Conduit conduit = new Conduit();
            PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
            pipe.setHostLanguage(this.getContainer().getHostLanguage());
            // The thread receives this expression, the pipeline and the conduit, and the consumer
            // reads from the same conduit.
            SequenceExchanger.EvaluationThread t2 = new SequenceExchanger.EvaluationThread((Expression)this, pipe, context, conduit);
            SequenceExchanger.Consumer iter = new SequenceExchanger.Consumer(conduit, t2);
            java.lang.Thread t = new java.lang.Thread((Runnable)t2);
            // The thread is started before the iterator is returned, so evaluation runs while the
            // caller pulls items.
            t.start();
            return (SequenceIterator)iter;
        }
        
        [LineNumberTable(new byte[] {
                160, 217, 103, 103, 151, 104, 103, 
                172, 110, 211, 108, 135, 163, 108, 233, 81, 
                105, 168, 104, 104, 104, 104, 103, 106, 104, 
                107, 109, 104, 109, 104, 109, 149, 147})]
        [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void process(XPathContext context)
        {
            SequenceReceiver seq = context.getReceiver();
            PipelineConfiguration pipe = seq.getPipelineConfiguration();
            // The conduit is found only when the receiver is a SequencePusher, which is what links
            // this push path to the thread started by iterate.
            Conduit conduit = seq is SequenceExchanger.SequencePusher ? ((SequenceExchanger.SequencePusher)seq).getConduit() : null;
            if (!(seq is SequenceWriter))
            {
                // A receiver that is not already a SequenceWriter is wrapped so that the
                // SequenceFilter cast below succeeds.
                seq = new SequenceTransmitter(seq);
                ((SequenceTransmitter)seq).setPipelineConfiguration(pipe);
            }
            if (!Literal.isConstantBoolean(filter, true))
                seq = new SequenceFilter((SequenceWriter)seq, context, filter);                      
            // The WatchManager receives the parsed events and dispatches them to its registered
            // watches.
            WatchManager watchManager = new WatchManager(new Sink(pipe));
            watchManager.setXPathContext(context);
            if (conduit != null)
            {
                // With a conduit present, every element is also watched by a ConduitWatch.
                ItemTypePattern elementPattern = new ItemTypePattern((ItemType)NodeKindTest.ELEMENT);
                Watch watch = new ConduitWatch(this, conduit);
                watch.setSelection(elementPattern);
                watchManager.addWatch(watch);
            }
            StartTagBuffer startTagBuffer = new StartTagBuffer(watchManager);
            // The manager and buffer reference each other; the buffer's underlying receiver is set
            // only after the watches are registered.
            watchManager.setStartTagBuffer(startTagBuffer);
            XPathContextMajor newContext = context.newContext();
            newContext.setReceiver(watchManager);
            Stack anchorStack = new Stack();
            // The copy watch starts from this new context, whose receiver is the watch manager.
            anchorStack.push(newContext);
            // Matched subtrees reach the possibly filtered output receiver through this feed.
            DecomposingFeed decomposingFeed = new DecomposingFeed(seq);
            CopyOfWatch watchForCopy = new CopyOfWatch(decomposingFeed, anchorStack);
            watchForCopy.setSelection(selectPattern);
            watchManager.addWatch(watchForCopy);
            // The anchor is the manager's document node, so the pattern is matched relative to the
            // streamed document root.
            watchForCopy.setAnchorNode(watchManager.getDocumentNode());
            startTagBuffer.setUnderlyingReceiver(watchManager);
            // Events enter through the start tag buffer rather than straight into the manager.
            if (documentExp is Doc)
            {
                ((Doc)this.documentExp).sendDocument(context, (Receiver)startTagBuffer);
            }
            else
            {
                ((DocumentFn)this.documentExp).sendDocuments(context, (Receiver)startTagBuffer);
            }
        }
        
        [LineNumberTable(400)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ExpressionCompiler getExpressionCompiler()
        {
            // A fresh interpreted compiler is created on each call.
            return (ExpressionCompiler)new InterpretedExpressionCompiler();
        }
    }
}
