using System.Runtime;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using AtomicValue = net.sf.saxon.value.AtomicValue;

namespace com.weldelia.ee.stream
{
	/// <summary>A source-document instruction causes a source document to be read in streaming mode</summary>
	public class StreamInstr : net.sf.saxon.expr.instruct.SourceDocument, PushToPull.Pusher
	{
		/// <summary>
		/// Compiled form of the body used by the stream watch; it stays null until the
		/// streamability check passes in prepareForStreaming.
		/// </summary>
		private Inversion action;

		public StreamInstr(Expression hrefExp, Expression body, ParseOptions options)
			: base(hrefExp, body, options)
		{
		}

		/// <summary>Test whether this expression is streaming-capable</summary>
		/// <param name="reasons">if the expression is not streamable, the method may add information
		/// explaining why not to a supplied list</param>
		/// <param name="streamability">the level of streamabilty to be tested; the value is
		/// one of <seealso cref="net.sf.saxon.Configuration.STREAM_READ_ONCE"/>,
		/// <seealso cref="net.sf.saxon.Configuration.STREAM_PROCESS_UNORDERED"/>, or
		/// <seealso cref="net.sf.saxon.Configuration.STREAM_PROCESS_ASCENDING"/></param>
		/// <param name="strict">true if the onus of proof is on the expression to demonstrate that it is
		/// streamable; false if the expression should be assumed to be streamable in the absence of evidence
		/// to the contrary</param>
		/// <returns>null if the expression is streamable; otherwise, a substitute expression that implements
		/// the unstreamed version of the logic, or this expression, modified to record information about
		/// why it is not streamable, to be used when generating an error message</returns>
		/// <throws>XPathException if an error is detected (specifically, if an error is known to occur</throws>
		/// <exception cref="XPathException">where execution is attempted, not if it is just considered unstreamable)</exception>
		public virtual Expression checkStreamability(java.util.List reasons, int streamability, bool strict)
		{
			Configuration config = getConfiguration();
			int streamable;
			// At level zero, the body is reported unstreamable without any analysis.
			if (streamability == 0)
			{
				reasons.add("Streaming is disabled for this Saxon Configuration");
				streamable = 0;
			}
			else
			{
				ContextItemStaticInfoEE contextInfo = new ContextItemStaticInfoEE(net.sf.saxon.type.AnyItemType.getInstance(), true, Posture.STRIDING);
				contextInfo.setStrictStreamabilityRules(strict);
				PostureAndSweep postureAndSweep = Streamability.getStreamability(getBody(), contextInfo, reasons);
				// Only the posture Posture.GROUNDED counts as streamable; every other posture leads to
				// a warning with fallback, or to an error.
				streamable = ((postureAndSweep.getPosture() != Posture.GROUNDED) ? 0 : 1);
				// This ensures the message carries at least one reason when the analysis gave
				// none.
				if (streamable == 0 && reasons.isEmpty() && postureAndSweep.getPosture().isIncremental())
				{
					reasons.add("The instruction returns nodes from the streamed input document.");
				}
			}
			if (streamable == 0)
			{
				// When Feature.STREAMING_FALLBACK is set, the failure becomes a warning and an unstreamed
				// instruction is returned; otherwise XTSE3430 is thrown.
				int fallback = (config.getBooleanProperty(Feature.STREAMING_FALLBACK) ? 1 : 0);
				if (fallback != 0)
				{
					reasons.add("Falling back to non-streaming implementation");
				}
				// With two reasons, the message is the header followed by "\n  *  A" and "\n  *
				// B", one reason per line.
				java.lang.StringBuilder message = new java.lang.StringBuilder("The body of the xsl:source-document instruction is not streamable");
				java.util.Iterator iterator = reasons.iterator();
				while (true)
				{
					if (!iterator.hasNext())
					{
						break;
					}
					string reason = (string)iterator.next();
					message.append("\n  *  ").append(reason);
				}
				XPathException err = new XPathException(message.toString(), "XTSE3430", getLocation());
				// Marked static so the failure is reported as a compile-time error rather than at
				// run time.
				err.setIsStaticError(true);
				if (fallback != 0)
				{
					config.getErrorListener().warning(err);
					// The substitute keeps the same href, body and parse options but is a plain
					// SourceDocument, so it runs without streaming.
					return new global::net.sf.saxon.expr.instruct.SourceDocument(getHref(), getBody(), parseOptions);
				}
				else
				{
					throw err;
				}
			}
			return null;
		}

		/// <summary>
		/// Check whether the body is streamable and, if so, compile it into the streaming action.
		/// If it is not streamable, return the substitute expression produced by the streamability check.
		/// </summary>
		public virtual Expression prepareForStreaming(PackageData pack)
		{
			Configuration a = pack.getConfiguration();
			pack.getLocalLicenseId();
			java.util.ArrayList b = new java.util.ArrayList();
			int c = a.getStreamability();
			// Non-strict: the body is assumed streamable unless the analysis shows otherwise.
			Expression d = checkStreamability(b, c, false);
			if (d != null)
			{
				return d;
			}
			// The body is inverted only when the check returned null, so action is set only for an
			// instruction that will stream.
			action = Inversion.invertExpression(getBody(), false);
			return this;
		}

		public override Expression optimize(ExpressionVisitor visitor, ContextItemStaticInfo contextItemType)
		{
			// The body sees the streamed document through a striding context item, while href is
			// optimized against the caller's context item.
			ContextItemStaticInfo bodyContextInfo = getConfiguration().makeContextItemStaticInfo(net.sf.saxon.pattern.NodeKindTest.DOCUMENT, false);
			bodyContextInfo.setContextPostureStriding();
			hrefOp.optimize(visitor, contextItemType);
			// The streaming flag is saved and restored so that it applies to the body only,
			// leaving the visitor's state unchanged for surrounding expressions.
			int wasOptimizingForStreaming = (visitor.isOptimizeForStreaming() ? 1 : 0);
			visitor.setOptimizeForStreaming(true);
			bodyOp.optimize(visitor, bodyContextInfo);
			visitor.setOptimizeForStreaming(wasOptimizingForStreaming != 0);
			return this;
		}

		/// <summary>
		/// Prepare the instruction for streaming, unless this has already been done.
		/// </summary>
		public override void prepareForStreaming()
		{
			// Repeated calls keep the existing action and do not redo the check.
			if (action == null)
			{
				prepareForStreaming(getPackageData());
			}
		}

		/// <summary>
		/// Determine whether this expression can potentially create new nodes.<br />
		/// This differs from the implementation for <seealso cref="net.sf.saxon.expr.instruct.ParentNodeConstructor"/> in
		/// that in streamable stylesheets a source-document instruction is a no-op if the <b>body</b>
		/// of the instruction is free of node constructors.
		/// </summary>
		public override bool mayCreateNewNodes()
		{
			return !getBody().hasSpecialProperty(8388608);
		}

		/// <summary>Get the dependencies of the <seealso cref="net.sf.saxon.expr.instruct.SourceDocument"/>, excluding the part corresponding
		/// to local variables declared within the body of the instruction.</summary>
		public override int computeDependencies()
		{
			int dependencies = 0;
			dependencies |= getHref().getDependencies();
			dependencies |= (getBody().getDependencies() & -31);
			return dependencies;
		}

		protected internal override int computeSpecialProperties()
		{
			Expression body = getBody();
			if (body.hasSpecialProperty(4194304))
			{
				return 655360;
			}
			return base.computeSpecialProperties();
		}

		public virtual Inversion getAction()
		{
			return action;
		}

		/// <summary>
		/// Make a copy of this expression. This is required for stylesheet functions and global variables,
		/// which must be compiled to be reusable. The optimizer can attempt to re-use
		/// a single copy of the code when a function or variable is called from several places
		/// </summary>
		public override Expression copy(RebindingMap rebindings)
		{
			StreamInstr result = new StreamInstr(getHref().copy(rebindings), getBody().copy(rebindings), parseOptions);
			result.setRetainedStaticContext(getRetainedStaticContext());
			ExpressionTool.copyLocationInfo(this, result);
			// A copy is prepared only if this instance already was; a failure at this point is
			// raised as an assertion error rather than a static error.
			if (action != null)
			{
				try
				{
					result.prepareForStreaming(getPackageData());
				}
				catch (XPathException)
				{
					throw new java.lang.AssertionError((object)"Failure while preparing copy of xsl:stream instruction for streaming");
				}
			}
			return result;
		}

		/// <summary>
		/// Actual execution of the source-document instruction, which is performed
		/// if the input document is already known to be streamable.
		/// </summary>
		public override void push(XPathContext context)
		{
			PackageData packageData = getPackageData();
			// With fallback enabled for the package, the inherited push handles everything and
			// none of the streaming pipeline is built.
			if (packageData is StylesheetPackage && ((StylesheetPackage)(object)packageData).isFallbackToNonStreaming())
			{
				base.push(context);
				return;
			}
			Controller controller = context.getController();
			XPathContextMajor majorContext = context.newContext();
			majorContext.setCurrentTemplateRule(null);
			PipelineConfiguration pipe = controller.makePipelineConfiguration();
			WatchManager watchManager = new WatchManager(pipe);
			watchManager.setXPathContext(context);
			AccumulatorRegistryEE registry = (AccumulatorRegistryEE)(object)getRetainedStaticContext().getPackageData().getAccumulatorRegistry();
			if (registry != null && accumulators != null)
			{
				AccumulatorRegistryEE.registerSelectedAccumulators(watchManager, accumulators);
			}
			// Events flow from the optional annotation stripper to ContentDetector, then to
			// StartTagBuffer, then to WatchManager. The buffer must be registered with the manager
			// before parsing starts.
			StartTagBuffer startTagBuffer = new StartTagBuffer(watchManager);
			watchManager.setStartTagBuffer(startTagBuffer);
			startTagBuffer.setUnderlyingReceiver(watchManager);
			Receiver receiver = (Receiver)(object)new ContentDetector(startTagBuffer);
			if (getPackageData() is StylesheetPackage && ((StylesheetPackage)(object)getPackageData()).isStripsTypeAnnotations())
			{
				receiver = getConfiguration().getAnnotationStripper(receiver);
			}
			// Compiled here if not already done at compile time, so the watch receives the action
			// before parsing begins.
			if (action == null)
			{
				prepareForStreaming(getPackageData());
			}
			watchManager.addWatch(new StreamWatch(action, watchManager, majorContext), true);
			// href is evaluated in the caller's context, not in the new major context.
			AtomicValue hrefValue = (AtomicValue)(object)getHref().evaluateItem(context);
			string href = hrefValue.getStringValue();
			bool timing = controller.getConfiguration().isTiming();
			if (timing)
			{
				try
				{
					// The absolute URI is logged when it can be resolved; on URISyntaxException
					// the raw href is logged instead.
					controller.getConfiguration().getLogger().info("Streaming " + ResolveURI.makeAbsolute(href, getStaticBaseURIString()));
				}
				catch (java.net.URISyntaxException)
				{
					controller.getConfiguration().getLogger().info("Streaming " + href);
				}
			}
			try
			{
				DocumentFn.sendDoc(href, getStaticBaseURIString(), context, getLocation(), receiver, parseOptions);
			}
			catch (QuitParsingException t)
			{
				if (timing)
				{
					controller.getConfiguration().getLogger().info("Streaming " + href + " : early exit ");
				}
				// Rethrown so that callers, including the PushToPull producer, can tell an early
				// exit from a normal end.
				throw t;
			}
		}

		/// <summary>Evaluate an expression in pull mode.</summary>
		/// <param name="context"></param>
		public override SequenceIterator iterate(XPathContext context)
		{
			// Each call starts a new producer thread, which runs push and parses the document
			// again.
			return new PushToPull(this, context).getIterator();
		}

		/// <summary>To be overridden where necessary in subclasses, this is called when the containing package
		/// is exported. For a saved stylesheet, the function should write a serialized representation of the
		/// instruction to the supplied output, and the corresponding XML format will be read using the
		/// <seealso cref="net.sf.saxon.style.StyleNodeFactory"/>.</summary>
		public override string getExportTag()
		{
			return "stream";
		}
	}
}
