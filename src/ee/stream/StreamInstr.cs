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
			Configuration b = getConfiguration();
			int c;
			// At level zero, the body is reported unstreamable without any analysis.
			if (streamability == 0)
			{
				reasons.add((object)"Streaming is disabled for this Saxon Configuration");
				c = 0;
			}
			else
			{
				ContextItemStaticInfoEE d = new ContextItemStaticInfoEE((ItemType)(net.sf.saxon.type.AnyItemType.getInstance()), true, Posture.STRIDING);
				d.setStrictStreamabilityRules(strict);
				PostureAndSweep e = Streamability.getStreamability(getBody(), d, reasons);
				// Only the posture Posture.GROUNDED counts as streamable; every other posture leads to
				// a warning with fallback, or to an error.
				c = ((e.getPosture() != Posture.GROUNDED) ? 0 : 1);
				// This ensures the message carries at least one reason when the analysis gave
				// none.
				if (c == 0 && reasons.isEmpty() && e.getPosture().isIncremental())
				{
					reasons.add((object)"The instruction returns nodes from the streamed input document.");
				}
			}
			if (c == 0)
			{
				// When Feature.STREAMING_FALLBACK is set, the failure becomes a warning and an unstreamed
				// instruction is returned; otherwise XTSE3430 is thrown.
				int a2 = (b.getBooleanProperty(Feature.STREAMING_FALLBACK) ? 1 : 0);
				if (a2 != 0)
				{
					reasons.add((object)"Falling back to non-streaming implementation");
				}
				// With two reasons, the message is the header followed by "\n  *  A" and "\n  *
				// B", one reason per line.
				java.lang.StringBuilder f = new java.lang.StringBuilder("The body of the xsl:source-document instruction is not streamable");
				java.util.Iterator g = reasons.iterator();
				while (true)
				{
					if (!g.hasNext())
					{
						break;
					}
					string h = (string)(object)g.next();
					f.append("\n  *  ").append(h);
				}
				XPathException i = new XPathException(f.toString(), "XTSE3430", getLocation());
				// Marked static so the failure is reported as a compile-time error rather than at
				// run time.
				i.setIsStaticError(true);
				if (a2 != 0)
				{
					b.getErrorListener().warning(i);
					// The substitute keeps the same href, body and parse options but is a plain
					// SourceDocument, so it runs without streaming.
					return new global::net.sf.saxon.expr.instruct.SourceDocument(getHref(), getBody(), parseOptions);
				}
				else
				{
					throw i;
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
			return (Expression)this;
		}

		public override Expression optimize(ExpressionVisitor visitor, ContextItemStaticInfo contextItemType)
		{
			// The body sees the streamed document through a striding context item, while href is
			// optimized against the caller's context item.
			ContextItemStaticInfo a = getConfiguration().makeContextItemStaticInfo((ItemType)(net.sf.saxon.pattern.NodeKindTest.DOCUMENT), false);
			a.setContextPostureStriding();
			hrefOp.optimize(visitor, contextItemType);
			// The streaming flag is saved and restored so that it applies to the body only,
			// leaving the visitor's state unchanged for surrounding expressions.
			int b = (visitor.isOptimizeForStreaming() ? 1 : 0);
			visitor.setOptimizeForStreaming(true);
			bodyOp.optimize(visitor, a);
			visitor.setOptimizeForStreaming(b != 0);
			return (Expression)this;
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
			int a = 0;
			a |= getHref().getDependencies();
			a |= (getBody().getDependencies() & -31);
			return a;
		}

		protected internal override int computeSpecialProperties()
		{
			Expression a = getBody();
			if (a.hasSpecialProperty(4194304))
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
			StreamInstr a = new StreamInstr(getHref().copy(rebindings), getBody().copy(rebindings), parseOptions);
			a.setRetainedStaticContext(getRetainedStaticContext());
			ExpressionTool.copyLocationInfo((Expression)this, (Expression)a);
			// A copy is prepared only if this instance already was; a failure at this point is
			// raised as an assertion error rather than a static error.
			if (action != null)
			{
				try
				{
					a.prepareForStreaming(getPackageData());
				}
				catch (XPathException)
				{
					throw new java.lang.AssertionError((object)"Failure while preparing copy of xsl:stream instruction for streaming");
				}
			}
			return (Expression)a;
		}

		/// <summary>
		/// Actual execution of the source-document instruction, which is performed
		/// if the input document is already known to be streamable.
		/// </summary>
		public override void push(XPathContext context)
		{
			PackageData a = getPackageData();
			// With fallback enabled for the package, the inherited push handles everything and
			// none of the streaming pipeline is built.
			if (a is StylesheetPackage && ((StylesheetPackage)(object)a).isFallbackToNonStreaming())
			{
				base.push(context);
				return;
			}
			Controller b = context.getController();
			XPathContextMajor c = context.newContext();
			c.setCurrentTemplateRule(null);
			PipelineConfiguration d = b.makePipelineConfiguration();
			WatchManager e = new WatchManager(d);
			e.setXPathContext(context);
			AccumulatorRegistryEE f = (AccumulatorRegistryEE)(object)getRetainedStaticContext().getPackageData().getAccumulatorRegistry();
			if (f != null && accumulators != null)
			{
				AccumulatorRegistryEE.registerSelectedAccumulators(e, accumulators);
			}
			// Events flow from the optional annotation stripper to ContentDetector, then to
			// StartTagBuffer, then to WatchManager. The buffer must be registered with the manager
			// before parsing starts.
			StartTagBuffer g = new StartTagBuffer(e);
			e.setStartTagBuffer(g);
			g.setUnderlyingReceiver((Receiver)e);
			Receiver h = (Receiver)(object)new ContentDetector(g);
			if (getPackageData() is StylesheetPackage && ((StylesheetPackage)(object)getPackageData()).isStripsTypeAnnotations())
			{
				h = getConfiguration().getAnnotationStripper((Receiver)h);
			}
			// Compiled here if not already done at compile time, so the watch receives the action
			// before parsing begins.
			if (action == null)
			{
				prepareForStreaming(getPackageData());
			}
			e.addWatch(new StreamWatch(action, e, c), true);
			// href is evaluated in the caller's context, not in the new major context.
			AtomicValue i = (AtomicValue)(object)getHref().evaluateItem((XPathContext)context);
			string j = i.getStringValue();
			bool k = b.getConfiguration().isTiming();
			if (k)
			{
				try
				{
					// The absolute URI is logged when it can be resolved; on URISyntaxException
					// the raw href is logged instead.
					b.getConfiguration().getLogger().info("Streaming " + ResolveURI.makeAbsolute(j, getStaticBaseURIString()));
				}
				catch (java.net.URISyntaxException)
				{
					b.getConfiguration().getLogger().info("Streaming " + j);
				}
			}
			try
			{
				DocumentFn.sendDoc(j, getStaticBaseURIString(), context, getLocation(), h, parseOptions);
			}
			catch (QuitParsingException t)
			{
				if (k)
				{
					b.getConfiguration().getLogger().info("Streaming " + j + " : early exit ");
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
			return new PushToPull((PushToPull.Pusher)this, (XPathContext)context).getIterator();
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
