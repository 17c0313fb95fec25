using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Object=System.Object;



namespace com.weldelia.ee.stream{
    ///
    /// An expression in the form
    ///
    /// ss:snapshot(copy-of(NodeSetExpr) select Filter?)
    /// 
    /// <p>We don't do any optimization at present, because the outer copy-of() is implicit
    /// and therefore can't be eliminated by any optimization of this kind.</p>
    ///

    /*@NotNull*/ 
    public class StreamingCopy : Expression
    {
        /// <summary>
        /// The document-supplying expression; process() only ever streams from it as a Doc or a
        /// DocumentFn, so any other kind fails with a cast exception at run time.
        /// </summary>
        private Expression documentExp; 
        private Pattern selectPattern; 
        private Expression filter;

        /// <summary>
        /// The filter is expected never to be null: computeDependencies and copy dereference it
        /// without a check, and a constant true filter is how "no filter" is expressed.
        /// </summary>
        public StreamingCopy(/*@NotNull*/ Expression documentExp, /*@NotNull*/ Pattern selectPattern, /*@NotNull*/ Expression filter) {
            this.documentExp = documentExp;
            this.selectPattern = selectPattern;
            this.filter = filter;
            adoptChildExpression(documentExp);
            adoptChildExpression(filter);
        }

        ///
        /// Determine the static cardinality of this expression
        ///
        // @Override
        protected internal override int computeCardinality(){
            return StaticProperty.ALLOWS_ZERO_OR_MORE;
        }

        ///
        /// Perform optimisation of an expression and its subexpressions.
        ///
        public override Expression optimize(/*@NotNull*/ ExpressionVisitor visitor, /*@NotNull*/ ContextItemStaticInfo contextItemType) {
            documentExp = visitor.optimize(documentExp, contextItemType);
            // The pattern is optimized against the item type of the already optimized document
            // expression, so documentExp must be optimized first.
            visitor.optimize(new PatternSponsor(selectPattern), new ContextItemStaticInfo(documentExp.getItemType(), false));
            // The filter is evaluated with each selected node as its focus, so its context item
            // type is the type the select pattern matches.
            filter = visitor.optimize(filter, new ContextItemStaticInfo(selectPattern.getItemType(), false));
            return this;
        }

        ///
        /// Perform type checking of an expression and its subexpressions. This is the second phase of
        /// static optimization.
        ///
        public override Expression typeCheck(/*@NotNull*/ ExpressionVisitor visitor, /*@NotNull*/ ContextItemStaticInfo contextInfo) {
            // Same ordering rule as optimize: the document expression is type-checked before its
            // item type is used as the pattern's context.
            documentExp = visitor.typeCheck(documentExp, contextInfo);
            visitor.typeCheck(new PatternSponsor(selectPattern), new ContextItemStaticInfo(documentExp.getItemType(), false));
            filter = visitor.typeCheck(filter, new ContextItemStaticInfo(selectPattern.getItemType(), false));
            return this;
        }

        ///
        /// Copy an expression. This makes a deep copy.
        ///
        /// @return the copy of the original expression
        ///
        // @Override
        public override Expression copy() {
            // The pattern is shared rather than copied; only the two child expressions are
            // deep-copied.
            StreamingCopy copy = new StreamingCopy(documentExp.copy(), selectPattern, filter.copy());
            ExpressionTool.copyLocationInfo(this, copy);
            return copy;
        }

        ///
        /// Suggest a method for promoting this subexpression.
        ///
        /// @param offer details of the method of promotion that is offered
        /// @param parent
        /// @return the promoted expression, if promotion was possible. If the argument is a FOR
        /// expression, the promotion offer will have been modified as a result of recursive promotions
        /// within the body of the FOR expression.
        /// @throws net.sf.saxon.trans.XPathException
        ///
        public override Expression promote(PromotionOffer offer, Expression parent) {
            // A null result from the offer means the promotion was declined, and this expression
            // is kept unchanged.
            Expression exp = offer.accept(parent, this);
            if (exp != null) {
                return exp;
            }
            return this;
        }

        /// 
        /// Display this expression as an XML tree
        /// 
        public override void explain(ExpressionPresenter @out) {
            @out.startElement("streamingCopy");
            @out.startElement("document");
            documentExp.explain(@out);
            @out.endElement();
            @out.startElement("selection");
            @out.emitAttribute("select", selectPattern.toString());
            @out.endElement();
            if (filter != null) {
                @out.startElement("filter");
                filter.explain(@out);
                @out.endElement();
            }
            @out.endElement();
        }

        ///
        /// Determine the type of item returned by this expression
        /// @return the item type matched by the select pattern
        ///
        /*@NotNull*/ 
        public override ItemType getItemType(){
            return selectPattern.getItemType();
	    }

        /// <summary>
        /// Compute the dependencies of an expression, as the union of the
        /// dependencies of its subexpressions. (This is overridden for path expressions
        /// and filter expressions, where the dependencies of a subexpression are not all
        /// propogated). This method should be called only once, to compute the dependencies;
        /// after that, getDependencies should be used.
        /// </summary>
        /// <returns>the depencies, as a bit-mask</returns>
        public override int computeDependencies(){
            // first compute all dependencies on things in the outer focus
		    int dependencies = (documentExp.getDependencies() |
                    (filter.getDependencies() & ~StaticProperty.DEPENDS_ON_FOCUS));

            // Focus dependencies of the filter are masked out because its focus is supplied by the
            // selected nodes, not by the outer context.
            return dependencies;
	    }

        protected internal override int computeSpecialProperties() {
            int p = 655360;
            // When the document expression yields at most one document, one more property bit is
            // added to the base set.
            if (!Cardinality.allowsMany(documentExp.getCardinality())) {
                p |= 8388608;
            }
            return p;
        }

        public override java.lang.Iterable operands() {
            return operandList(new Operand[] {
                    new Operand(documentExp, OperandRole.INSPECT),
                    new Operand(filter, OperandRole.FOCUS_CONTROLLED_ACTION)});
        }

        public override bool replaceOperand(Expression original, Expression replacement) {
            bool found = false;
            if (documentExp == original) {
                documentExp = replacement;
                found = true;
            }
            if (filter == original) {
                filter = replacement;
                found = true;
            }
            return found;
        }


        ///
        /// Determine the preferred way of evaluating this expression.
        ///
        ///@return the implementation method
        // @Override
	    public override int getImplementationMethod(){
            return Expression.ITERATE_METHOD;
        }

        ///
        /// Iterate over the result of the expression
        /// @param context
        /// @return the results
        /// @throws net.sf.saxon.trans.XPathException
        ///
        /*@NotNull*/ 
        public override SequenceIterator iterate(XPathContext context) {
            // Evaluation is pushed by a separate thread into the conduit, and the returned
            // consumer pulls items from it, turning the push-style process() into an iterator.
            Conduit conduit = new Conduit();
            PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
            // The new pipeline takes its host language from the container so that error and type
            // rules match the calling code.
            pipe.setHostLanguage(getContainer().getHostLanguage());
            SequenceExchanger.EvaluationThread evaluationThread = new SequenceExchanger.EvaluationThread(this, pipe, context, conduit);
            SequenceExchanger.Consumer iter = new SequenceExchanger.Consumer(conduit, evaluationThread);
            java.lang.Thread thread = new java.lang.Thread(evaluationThread);
            // The thread starts before the iterator is returned; the consumer may block until the
            // producer writes to the conduit.
            thread.start();
            return iter;
        }

        ///
        /// Process this expression as an independent unit. The method is called for expressions that
        /// have no dependencies on their context; consequently any instructions or constructs that
        /// create trees or perform streamed operations are eligible to be processed this way
        ///
        /// @param context
        /// @throws net.sf.saxon.trans.XPathException
        ///
        // @Override
        public override void process(XPathContext context) {
            SequenceReceiver receiver = context.getReceiver();
            PipelineConfiguration pipe = receiver.getPipelineConfiguration();
            // A SequenceFilter needs a SequenceWriter, so any other receiver is wrapped first and
            // given the same pipeline.
            if (!(receiver is SequenceWriter)) {
                receiver = new SequenceTransmitter(receiver);
                ((SequenceTransmitter) receiver).setPipelineConfiguration(pipe);
            }
            // A filter that is the literal true would pass every item, so the filtering stage is
            // skipped.
            if (!Literal.isConstantBoolean(filter, true)) {
                receiver = new SequenceFilter((SequenceWriter) receiver, context, filter);
            }
            WatchManager watchManager = new WatchManager(pipe);
            watchManager.setXPathContext(context);
            // When feeding the pull-side conduit of iterate(), a document-start trigger is
            // registered so the consumer side is signalled once parsing reaches the document node.
            if (context.getReceiver() is SequenceExchanger.SequencePusher) {
                Conduit conduit = ((SequenceExchanger.SequencePusher) context.getReceiver()).getConduit();
                NodeTestPattern documentPattern = new NodeTestPattern(NodeKindTest.DOCUMENT);
                DocumentStartAction action = new DocumentStartAction(this, new Sink(pipe), conduit);
                watchManager.addWatch(new Trigger(documentPattern, action, context), true);
            }
            // Start tags are buffered so that watches can be matched against a complete start tag,
            // including its attributes and namespaces, before events are passed on.
            StartTagBuffer startTagBuffer = new StartTagBuffer(watchManager);
            watchManager.setStartTagBuffer(startTagBuffer);
            DecomposingFeed decomposingFeed = new DecomposingFeed(receiver);
            Trigger trigger = SnapshotFeed.getWatch(decomposingFeed, selectPattern, watchManager, context);
            watchManager.addWatch(trigger, true);
            // Patterns are anchored at the streamed document node, so the select pattern is
            // matched relative to that root.
            trigger.setAnchorNode(watchManager.getDocumentNode());
            // The buffer forwards to the watch manager, completing the chain parser -> start-tag
            // buffer -> watch manager -> snapshot feed -> receiver.
            startTagBuffer.setUnderlyingReceiver(watchManager);
            if (documentExp is Doc) {
                ((Doc) documentExp).sendDocument(context, startTagBuffer);
            } else {
                ((DocumentFn) documentExp).sendDocuments(context, startTagBuffer);
            }
        }

        public override ExpressionCompiler getExpressionCompiler() {
            return new InterpretedExpressionCompiler();
        }
    }
}
