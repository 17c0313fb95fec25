/*
 * Decides whether a call to a user-defined function can be streamed by deep descent from its first
 * argument, and builds the runtime feeds that stream it. computeStreamability checks the first
 * argument, then every later argument, and inspects the function body only when the first argument
 * is striding. getWatchMaker turns the first argument into a streaming pattern and returns a watch
 * maker whose triggers wrap a DeepDescentFunctionCallAction; makeItemFeed builds that action
 * directly. The action needs setWatchManager and open before any node or item arrives, because
 * start uses the watch manager and open builds the function's stack frame. Each selected node or
 * item is placed in local variable slot 0 before it is passed on.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Sequence = net.sf.saxon.om.Sequence;
namespace com.weldelia.ee.stream.adjunct{
public partial class DeepDescentFunctionCallAdjunct : TransmissionAdjunct
{
	public static void __clinit()
	{
	}
	[LineNumberTable(30)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public DeepDescentFunctionCallAdjunct()
	{
	}
	[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
	[LineNumberTable(new byte[]
	{
		159, 134, 130, 104, 166, 108, 167, 108,
		109, 105, 59, 232, 70, 127, 4, 105,
		114, 127, 4, 198, 112, 106, 127, 4,
		127, 4, 230, 60, 235, 71, 105, 153,
		127, 3, 110, 127, 4, 134, 110, 127,
		4, 134, 109, 110, 105, 113, 110, 110,
		105, 113, 110, 104, 148
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
	{
		// A null list is replaced so reasons can be appended without checks; the caller never sees
		// reasons added to this local list.
		if (reasons == null)
		{
			reasons = new java.util.ArrayList();
		}
		// The cast requires the adjunct to be attached to a user function call, and argOperands[0]
		// below requires at least one argument.
		UserFunctionCall expression = (UserFunctionCall)getExpression();
		UserFunction targetFunction = expression.getFunction();
		Operand[] argOperands = expression.getOperanda().copy();
		// The first operand gets usage OperandUsage.TRANSMISSION; every later operand gets a usage derived
		// from the declared type of the parameter at the same position.
		argOperands[0].setUsage(OperandUsage.TRANSMISSION);
		for (int i = 1; i < argOperands.Length; i++)
		{
			argOperands[i].setUsage(Operand.typeDeterminedUsage(targetFunction.getArgumentType(i).getPrimaryType()));
		}
		Expression arg = expression.getArg(0);
		// This result is computed once and reused: its posture gates the call, its sweep is kept
		// in the grounded case, and the whole value is the final fallback.
		PostureAndSweep streamability = Streamability.getStreamability(arg, contextInfo, reasons);
		Posture firstArgPosture = streamability.getPosture();
		// Only Posture.STRIDING and Posture.GROUNDED pass. Because this test comes first, later arguments
		// are not analysed when the first argument fails.
		if (firstArgPosture != Posture.STRIDING && firstArgPosture != Posture.GROUNDED)
		{
			reasons.add(("Posture of first argument to a deep-descent function must be striding or grounded"));
			return PostureAndSweep.ROAMING_AND_FREE_RANGING;
		}
		for (int i = 1; i < expression.getArity(); i++)
		{
			Expression laterArg = expression.getArg(i);
			// Each later argument must come out exactly as PostureAndSweep.GROUNDED_AND_MOTIONLESS. The first one that
			// does not makes the whole call PostureAndSweep.ROAMING_AND_FREE_RANGING.
			if (Streamability.getStreamability(laterArg, contextInfo, reasons) != PostureAndSweep.GROUNDED_AND_MOTIONLESS)
			{
				reasons.add(("Posture of the second and subsequent arguments to a deep-descent function must (for now) be grounded and motionless"));
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
		}
		// With a Posture.GROUNDED first argument the function body is never analysed. The result keeps
		// that posture and the first argument's sweep.
		if (firstArgPosture == Posture.GROUNDED)
		{
			PostureAndSweep.__clinit();
			// Example: a grounded first argument with motionless sweep gives GROUNDED and
			// motionless, whatever the body contains.
			return new PostureAndSweep(Posture.GROUNDED, streamability.getSweep());
		}
		Expression body = targetFunction.getBody();
		// The body is analysed with the caller's contextInfo and the same reasons list, so
		// failures inside the body add their own reasons before the checks below.
		PostureAndSweep bodyStreamability = Streamability.getStreamability(body, contextInfo, reasons);
		// Analysing the body is reached only when the first argument has posture Posture.STRIDING.
		if (bodyStreamability.getPosture() != Posture.CRAWLING)
		{
			reasons.add(("The body of the deep-descent function must have crawling posture"));
			return PostureAndSweep.ROAMING_AND_FREE_RANGING;
		}
		if (bodyStreamability.getSweep() == Sweep.FREE_RANGING)
		{
			reasons.add(("The body of the deep-descent function must have motionless or consuming sweep"));
			return PostureAndSweep.ROAMING_AND_FREE_RANGING;
		}
		TypeHierarchy typeHierarchy = getConfiguration().getTypeHierarchy();
		ItemType primaryType = targetFunction.getArgumentType(0).getPrimaryType();
		// A type qualifies when its relationship to NodeKindTest.DOCUMENT or to NodeKindTest.ELEMENT is
		// anything other than 4. Both the declared parameter type and the static type of the
		// actual argument must qualify.
		bool declaredTypeQualifies = typeHierarchy.relationship(primaryType, NodeKindTest.DOCUMENT) != 4 || typeHierarchy.relationship(primaryType, NodeKindTest.ELEMENT) != 4;
		// Takes the static item type of the argument expression at the call site, as distinct from
		// the parameter's declared type above.
		ItemType itemType = expression.getArg(0).getItemType();
		bool actualTypeQualifies = typeHierarchy.relationship(itemType, NodeKindTest.DOCUMENT) != 4 || typeHierarchy.relationship(itemType, NodeKindTest.ELEMENT) != 4;
		if (declaredTypeQualifies && actualTypeQualifies)
		{
			PostureAndSweep.__clinit();
			// Example: a striding first argument, a crawling body with motionless sweep, and both
			// types qualifying give STRIDING with CONSUMING sweep.
			return new PostureAndSweep(firstArgPosture, Sweep.CONSUMING);
		}
		// If either type fails to qualify, the first argument's own posture and sweep are returned
		// unchanged.
		return streamability;
	}
	[Throws(new string[]
	{
		"net.sf.saxon.trans.XPathException"
	})]
	[LineNumberTable(new byte[]
	{
		47, 108, 136, 142, 99, 234, 73
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override WatchMaker getWatchMaker(bool forGrouping)
	{
		UserFunctionCall expression = (UserFunctionCall)getExpression();
		Expression arg = expression.getArg(0);
		// The pattern is built from the first argument only. A null pattern means no watch maker
		// is returned.
		Pattern pattern = StreamingPatternMaker.makeStreamingPattern(arg, getConfiguration(), null);
		if (pattern != null)
		{
			return new DeepDescentFunctionCallAdjunct.DeepDescentWatchMaker(this, pattern);
		}
		return null;
	}
	[Throws(new string[]
	{
		"net.sf.saxon.trans.XPathException"
	})]
	[LineNumberTable(new byte[]
	{
		160, 112, 110, 103
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
	{
		// The watch manager is set before the feed is returned because start later asks the
		// function's inversion for a watch registered with it.
		DeepDescentFunctionCallAdjunct.DeepDescentFunctionCallAction deepDescentFunctionCallAction = new DeepDescentFunctionCallAdjunct.DeepDescentFunctionCallAction(getExpression(), @out, context);
		deepDescentFunctionCallAction.setWatchManager(watchManager);
		return deepDescentFunctionCallAction;
	}
	[HideFromJava]
	static DeepDescentFunctionCallAdjunct()
	{
		StreamingAdjunct.__clinit();
	}

	[EnclosingMethod(null, "getWatchMaker", "(Z)Lcom.weldelia.ee.stream.watch.WatchMaker;")]
	internal class DeepDescentWatchMaker : java.lang.Object, WatchMaker
	{
		/// <summary>
		/// Pattern that the Trigger built in makeWatch matches.
		/// </summary>
		internal Pattern pattern;

		/// <summary>
		/// Supplies the function call expression to each new action.
		/// </summary>
		internal DeepDescentFunctionCallAdjunct adjunct;

		[LineNumberTable(103)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DeepDescentWatchMaker(DeepDescentFunctionCallAdjunct expr, Pattern pattern)
		{
			this.adjunct = expr;
			this.pattern = pattern;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			56, 115, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Trigger makeWatch(WatchManager watchManager, Feed innerFeed, XPathContext context)
		{
			// Each call builds a fresh action, so each trigger gets its own local context and
			// stack frame once the action is opened.
			DeepDescentFunctionCallAdjunct.DeepDescentFunctionCallAction deepDescentFunctionCallAction = new DeepDescentFunctionCallAdjunct.DeepDescentFunctionCallAction(adjunct.getExpression(), innerFeed, context);
			deepDescentFunctionCallAction.setWatchManager(watchManager);
			return new Trigger(pattern, deepDescentFunctionCallAction, context);
		}
	}

	[InnerClass(null, Modifiers.Private | Modifiers.Static)]
	internal partial class DeepDescentFunctionCallAction : ItemFeed
	{
		/// <summary>
		/// Context for the function body, holding the stack frame built in open; null until open
		/// runs.
		/// </summary>
		private XPathContextMajor localContext;

		private WatchManager watchManager;

		/// <summary>
		/// Watch obtained from the target function's inversion; null until start first runs.
		/// </summary>
		private Watch innerWatch;

		/// <summary>
		/// Ensures start creates and opens the inner watch at most once per open.
		/// </summary>
		private bool started;

		private StreamableUserFunction targetFunction;

		[LineNumberTable(new byte[]
		{
			74, 107
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DeepDescentFunctionCallAction(Expression expression, Feed outputFeed, XPathContext context) : base(expression, outputFeed, context)
		{
		}

		[LineNumberTable(new byte[]
		{
			78, 103, 108, 109, 113, 107, 113, 140,
			110, 119, 135
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void open(Terminator terminator)
		{
			base.open(terminator);
			UserFunctionCall userFunctionCall = (UserFunctionCall)getExpression();
			// The target is resolved from the dynamic context and cast to StreamableUserFunction.
			// makeInversion must run before start calls getInversion.
			Component targetComponent = userFunctionCall.getTargetComponent(getContext());
			this.targetFunction = (StreamableUserFunction)targetComponent.getActor();
			this.targetFunction.makeInversion();
			// A new major context keeps the function's stack frame and current component separate
			// from the caller's context.
			this.localContext = getContext().newContext();
			this.localContext.setCurrentComponent(targetComponent);
			// All arguments are evaluated here, at open; slot 0 is overwritten for each node or
			// item that arrives.
			Sequence[] args = userFunctionCall.evaluateArguments(getContext(), true);
			this.localContext.setStackFrame(this.targetFunction.getStackFrameMap(), args);
			// Resetting the flag lets a re-opened action obtain and open a new inner watch.
			this.started = false;
		}

		[LineNumberTable(new byte[]
		{
			125, 104, 103, 108, 126, 146
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void start()
		{
			if (this.started)
			{
				return;
			}
			this.started = true;
			ComponentInversion inversion = this.targetFunction.getInversion();
			// The inner watch writes to this feed's result, so the function body's output goes
			// straight to the downstream feed.
			this.innerWatch = inversion.getWatch(this.watchManager, getResult(), this.localContext);
			this.innerWatch.open(new Terminator());
		}

		public virtual void setWatchManager(WatchManager watchManager)
		{
			this.watchManager = watchManager;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			112, 103, 136, 134, 108, 146
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			// The selected node becomes the function's first parameter. The inner watch is then
			// anchored at it and registered with the watch manager. Returning null hands no
			// receiver back for the node's events.
			this.localContext.setLocalVariable(0, node);
			start();
			this.innerWatch.setAnchorNode(node);
			this.watchManager.addWatch(this.innerWatch, false);
			return null;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
		[LineNumberTable(new byte[]
		{
			160, 78, 104, 103, 136, 134, 152
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void processItem(Item item)
		{
			// After a failure, further items are ignored.
			if (hasFailed())
			{
				return;
			}
			this.localContext.setLocalVariable(0, item);
			start();
			((Trigger)this.innerWatch).getAction().processItem(item);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			160, 98, 115
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endSelectedParentNode(Location locationId)
		{
			// Undoes the addWatch from startSelectedParentNode, so the inner watch stops receiving
			// events once the selected node ends.
			this.watchManager.removeWatch(this.innerWatch);
		}

		[LineNumberTable(new byte[]
		{
			160, 102, 102, 107, 104
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			// Calling start here means the inner watch is opened and then closed even when no node
			// or item arrived.
			start();
			this.innerWatch.close();
			base.close();
		}
	}
}
}
