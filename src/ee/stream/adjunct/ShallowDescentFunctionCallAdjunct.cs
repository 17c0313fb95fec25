/*
 * Streams a call to a user function whose first argument supplies the streamed nodes or items,
 * while any later arguments are evaluated up front. computeStreamability applies the rules: the
 * first argument must be striding or grounded, the rest grounded, at most one side consuming and
 * neither free-ranging. The result's sweep widens to CONSUMING when a striding first argument may
 * carry document or element nodes. At run time ShallowDescentFunctionCallAction's open sets up the
 * target function's inversion and a new context holding the evaluated arguments. Each selected
 * node or item is then bound to local slot 0 and passed to an inner watch, which is created lazily
 * by start. getWatchMaker wraps that action in a Trigger keyed by a pattern made from the first
 * argument, and makeItemFeed returns the action directly.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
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
namespace com.weldelia.ee.stream.adjunct
{
	public class ShallowDescentFunctionCallAdjunct : TransmissionAdjunct
	{
		[IKVM.Attributes.LineNumberTable(30)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ShallowDescentFunctionCallAdjunct()
		{
		}

		[IKVM.Attributes.Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			159, 134, 130, 104, 166, 108,
			231, 70, 191, 3, 104, 114,
			127, 4, 198, 103, 113, 103,
			116, 99, 106, 108, 126, 110,
			131, 238, 58, 235, 72, 135,
			105, 111, 109, 118, 118, 117,
			112, 234, 59, 235, 71, 255,
			1, 69, 110, 127, 4, 198,
			123, 127, 4, 166, 123, 127,
			4, 198, 105, 223, 5, 123,
			37, 106, 103, 213, 123, 37,
			106, 103, 213
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			// Callers may pass null for reasons, so a private list takes the messages; in that
			// case they are simply dropped after the call.
			java.util.List reasonList = reasons;
			if (reasonList == null)
			{
				reasonList = new java.util.ArrayList();
			}
			UserFunctionCall userFunctionCall = (UserFunctionCall)getExpression();
			net.sf.saxon.expr.instruct.UserFunction function = userFunctionCall.getFunction();
			PostureAndSweep streamability = Streamability.getStreamability(userFunctionCall.getArg(0), contextInfo, reasonList);
			Posture posture = streamability.getPosture();
			// The first argument must have posture STRIDING or GROUNDED. Any other posture makes the whole
			// call ROAMING_AND_FREE_RANGING.
			if (posture != Posture.STRIDING && posture != Posture.GROUNDED)
			{
				reasonList.add("Posture of first argument to a shallow-descent function must be striding or grounded");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// With only one argument this stays GROUNDED_AND_MOTIONLESS, so the checks below compare the first
			// argument against that default.
			PostureAndSweep two = PostureAndSweep.GROUNDED_AND_MOTIONLESS;
			// Example: a call with three operands gives two copies, for arguments 1 and 2, stored
			// at argCopies indexes 0 and 1.
			if (userFunctionCall.getOperanda().getNumberOfOperands() > 1)
			{
				RebindingMap rebindingMap = new RebindingMap();
				Expression[] argCopies = new Expression[userFunctionCall.getOperanda().getNumberOfOperands() - 1];
				bool needsGeneralRules = false;
				for (int i = 0; i < argCopies.Length; i++)
				{
					Expression arg = userFunctionCall.getArg(i + 1);
					// If any extra argument is not exactly GROUNDED_AND_MOTIONLESS on its own, the general rules are
					// run over all the extra arguments together.
					if (!Streamability.getStreamability(arg, contextInfo, reasonList).equals(PostureAndSweep.GROUNDED_AND_MOTIONLESS))
					{
						needsGeneralRules = true;
					}
					// The copies, not the call's own argument expressions, are what later go into
					// the Block; one rebinding map is shared across all of them.
					argCopies[i] = arg.copy(rebindingMap);
				}
				if (needsGeneralRules)
				{
					// Gathering the copies under one Block gives the general rules a single parent
					// to judge them against as one group.
					Block parent = new Block(argCopies);
					java.util.ArrayList operands = new java.util.ArrayList(argCopies.Length);
					for (int j = 0; j < argCopies.Length; j++)
					{
						// Each operand keeps the properties of the call's original operand role,
						// but its usage comes from the declared type of the matching parameter at
						// index j + 1.
						OperandRole operandRole = userFunctionCall.getOperanda().getOperand(j + 1).getOperandRole();
						OperandUsage usage = Operand.typeDeterminedUsage(function.getArgumentType(j + 1).getPrimaryType());
						OperandRole.__clinit();
						OperandRole typedRole = new OperandRole(operandRole.getProperties(), usage);
						Operand operand = new Operand(argCopies[j], parent, typedRole);
						operands.add(operand);
					}
					two = Streamability.generalStreamabilityRules(parent, operands, contextInfo, reasonList);
				}
			}
			// The extra arguments must end with posture GROUNDED, whether this value is the default or
			// comes from the general rules.
			if (two.getPosture() != Posture.GROUNDED)
			{
				reasonList.add("Arguments after the first must be grounded");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// Sweep CONSUMING is allowed on the first argument or on the extra arguments, not on both.
			if (streamability.getSweep() == Sweep.CONSUMING && two.getSweep() == Sweep.CONSUMING)
			{
				reasonList.add("More than one argument is consuming");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// A FREE_RANGING sweep on either side makes the call unstreamable, even when the
			// earlier checks have passed.
			if (streamability.getSweep() == Sweep.FREE_RANGING || two.getSweep() == Sweep.FREE_RANGING)
			{
				reasonList.add("All arguments must be streamable");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// For a GROUNDED first argument, the result takes the wider of the two sweeps.
			if (posture == Posture.GROUNDED)
			{
				PostureAndSweep.__clinit();
				return new PostureAndSweep(Posture.GROUNDED, Sweep.wider(streamability.getSweep(), two.getSweep()));
			}
			// When the first parameter's declared type cannot hold document or element nodes, the
			// first argument's posture and sweep are returned unchanged.
			if (function.getArgumentType(0).getPrimaryType().getUType().intersection(UType.DOCUMENT.union(UType.ELEMENT)).equals(UType.VOID))
			{
				PostureAndSweep.__clinit();
				return new PostureAndSweep(posture, streamability.getSweep());
			}
			// The same pass-through applies when the static item type of the actual first argument
			// cannot be a document or element.
			if (userFunctionCall.getArg(0).getItemType().getUType().intersection(UType.DOCUMENT.union(UType.ELEMENT)).equals(UType.VOID))
			{
				PostureAndSweep.__clinit();
				return new PostureAndSweep(posture, streamability.getSweep());
			}
			// Otherwise a STRIDING first argument that may supply documents or elements gives a
			// CONSUMING result; for example, STRIDING with MOTIONLESS becomes STRIDING with
			// CONSUMING.
			PostureAndSweep.__clinit();
			return new PostureAndSweep(posture, Sweep.CONSUMING);
		}

		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			73, 108, 136, 142, 99, 234,
			73
		})]
		[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			UserFunctionCall userFunctionCall = (UserFunctionCall)getExpression();
			Expression arg = userFunctionCall.getArg(0);
			// The pattern is derived from the first argument only; when no pattern can be made,
			// the method returns null and no watch maker is offered.
			Pattern pattern = StreamingPatternMaker.makeStreamingPattern(arg, getConfiguration(), null);
			if (pattern != null)
			{
				return new ShallowDescentFunctionCallAdjunct.ShallowDescentWatchMaker(this, pattern);
			}
			return null;
		}

		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			160, 138, 110, 103
		})]
		[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// Unlike makeWatch, this action is handed back as a plain feed, with no Trigger around
			// it.
			ShallowDescentFunctionCallAdjunct.ShallowDescentFunctionCallAction shallowDescentFunctionCallAction = new ShallowDescentFunctionCallAdjunct.ShallowDescentFunctionCallAction(getExpression(), @out, context);
			shallowDescentFunctionCallAction.setWatchManager(watchManager);
			return shallowDescentFunctionCallAction;
		}

		[IKVM.Attributes.HideFromJava]
		static ShallowDescentFunctionCallAdjunct()
		{
			StreamingAdjunct.__clinit();
		}

		[IKVM.Attributes.EnclosingMethod(null, "getWatchMaker", "(Z)Lcom.weldelia.ee.stream.watch.WatchMaker;")]
		internal class ShallowDescentWatchMaker : object, WatchMaker
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal net.sf.saxon.pattern.Pattern pattern;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal ShallowDescentFunctionCallAdjunct adjunct;

			[IKVM.Attributes.LineNumberTable(129)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ShallowDescentWatchMaker(ShallowDescentFunctionCallAdjunct adjunct, net.sf.saxon.pattern.Pattern pattern)
			{
				this.adjunct = adjunct;
				this.pattern = pattern;
			}

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				82, 115, 103
			})]
			[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Trigger makeWatch(WatchManager watchManager, Feed output, XPathContext context)
			{
				// Each call to makeWatch builds a new action, so every watch has its own context
				// and inner watch state.
				ShallowDescentFunctionCallAdjunct.ShallowDescentFunctionCallAction shallowDescentFunctionCallAction = new ShallowDescentFunctionCallAdjunct.ShallowDescentFunctionCallAction(this.adjunct.getExpression(), output, context);
				shallowDescentFunctionCallAction.setWatchManager(watchManager);
				return new Trigger(this.pattern, shallowDescentFunctionCallAction, context);
			}
		}

		[IKVM.Attributes.InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class ShallowDescentFunctionCallAction : ItemFeed
		{
			/// <summary>
			/// A new context created in open; it holds the target component and the stack frame
			/// filled with the evaluated arguments.
			/// </summary>
			private XPathContextMajor localContext;
			private WatchManager watchManager;
			/// <summary>
			/// Created by start from the target function's inversion, then added to and removed
			/// from the watch manager as each parent node begins and ends.
			/// </summary>
			private Watch innerWatch;
			/// <summary>
			/// Makes start run its setup only once for each open, however many nodes or items
			/// arrive.
			/// </summary>
			private bool started;
			private StreamableUserFunction targetFunction;

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				100, 107
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ShallowDescentFunctionCallAction(Expression expression, Feed output, XPathContext context) : base(expression, output, context)
			{
			}

			public virtual void setWatchManager(WatchManager manager)
			{
				this.watchManager = manager;
			}

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				160, 87, 104, 103, 108, 126,
				146
			})]
			[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void start()
			{
				// start depends on open having set targetFunction and localContext, and on
				// watchManager having been set beforehand.
				if (!this.started)
				{
					this.started = true;
					ComponentInversion inversion = this.targetFunction.getInversion();
					this.innerWatch = inversion.getWatch(this.watchManager, this.getResult(), this.localContext);
					// The inner watch is opened with a fresh Terminator, not the one passed to
					// this action's open.
					this.innerWatch.open(new Terminator());
				}
			}

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				104, 103, 108, 109, 113, 107,
				113, 140, 110, 119, 135
			})]
			[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void open(Terminator terminator)
			{
				base.open(terminator);
				UserFunctionCall userFunctionCall = (UserFunctionCall)this.getExpression();
				Component targetComponent = userFunctionCall.getTargetComponent(this.getContext());
				// makeInversion has to run here, before start asks for the inversion through
				// getInversion.
				this.targetFunction = (StreamableUserFunction)targetComponent.getActor();
				this.targetFunction.makeInversion();
				this.localContext = this.getContext().newContext();
				this.localContext.setCurrentComponent(targetComponent);
				// Arguments are evaluated against the outer context and then installed as the new
				// context's stack frame.
				Sequence[] arguments = userFunctionCall.evaluateArguments(this.getContext(), true);
				this.localContext.setStackFrame(this.targetFunction.getStackFrameMap(), arguments);
				// Resetting the flag means a later open builds a new inner watch instead of
				// reusing the previous one.
				this.started = false;
			}

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				160, 74, 103, 136, 134, 108,
				146
			})]
			[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override Receiver startSelectedParentNode(FleetingParentNode node, Location location)
			{
				XPathContextMajor xpathContextMajor = this.localContext;
				// The value in local slot 0 is replaced by the current node, so the function body
				// sees that node where its first argument would be.
				xpathContextMajor.setLocalVariable(0, node);
				this.start();
				// The anchor is set before the watch is registered, so matching is tied to this
				// node; returning null passes no receiver back for the node's content.
				this.innerWatch.setAnchorNode(node);
				this.watchManager.addWatch(this.innerWatch, false);
				return null;
			}

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				160, 104, 104, 103, 136, 134,
				152
			})]
			[IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void processItem(Item item)
			{
				// Once this feed has failed, further items are ignored.
				if (!this.hasFailed())
				{
					XPathContextMajor xpathContextMajor = this.localContext;
					xpathContextMajor.setLocalVariable(0, item);
					// After the item is bound to slot 0 and the inner watch exists, the item is
					// passed straight to the action of that inner watch, which is cast to Trigger.
					this.start();
					((Trigger)this.innerWatch).getAction().processItem(item);
				}
			}

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				160, 124, 115
			})]
			[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void endSelectedParentNode(net.sf.saxon.expr.parser.Location location)
			{
				// Each selected parent node registers the inner watch again in
				// startSelectedParentNode, so it is removed here when that node ends.
				this.watchManager.removeWatch(this.innerWatch);
			}

			[IKVM.Attributes.LineNumberTable(new byte[]
			{
				160, 128, 102, 107, 104
			})]
			[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void close()
			{
				// Calling start first means the inner watch exists even when no node or item ever
				// arrived, so closing it cannot hit a null watch.
				this.start();
				this.innerWatch.close();
				// The inner watch is closed before the base feed, so its output is complete before
				// this feed's own close runs.
				base.close();
			}
		}
	}
}
