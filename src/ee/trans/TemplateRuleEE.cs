/*
 * Extends a template rule with streaming support and deferred compilation. isActuallyStreamable
 * decides streamability from the match pattern and the body's posture. initialize runs a
 * TemplateRuleInitializer once, if prepareInitializer supplied one, and then drops it. The
 * inversion of the body is built lazily and cached, and copy either copies the compiled rule or,
 * if the body or pattern is still missing, records the new rule in slaveCopies.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using net.sf.saxon;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.type;

#pragma warning disable 1591

namespace com.weldelia.ee.trans
{
	public partial class TemplateRuleEE : net.sf.saxon.expr.instruct.TemplateRule
	{
		[LineNumberTable(new byte[] { 159, 170, 232, 58, 231, 71 })]
		public TemplateRuleEE() : base()
		{
			// A null initializer means nothing is left to compile. initialize does nothing in that
			// case.
			initializer = null;
		}

		[Signature("(Ljava/util/List<Ljava/lang/String;>;)Z")]
		[LineNumberTable(new byte[]
		{ 68, 104, 99, 140, 130, 109, 99, 140, 130, 104, 99, 140, 130, 102, 156, 124,
			200, 230, 69, 110
		})]
		public override bool isActuallyStreamable(java.util.List reasons)
		{
			// The checks run in order, and the first failure returns false after adding at most
			// one reason. Callers pass null when they want only the answer.
			if (matchPattern == null)
			{
				if (reasons != null)
				{
					reasons.add("There is no match pattern");
				}

				return false;
			}
			else if (!matchPattern.isMotionless())
			{
				if (reasons != null)
				{
					reasons.add("The match pattern is not motionless");
				}

				return false;
			}
			else if (body == null)
			{
				if (reasons != null)
				{
					reasons.add("The template has no body");
				}

				return false;
			}
			else
			{
				// The context posture follows the match pattern's item type. A type that can match
				// any node is treated as striding, and a purely atomic or function type as
				// grounded.
				ContextItemStaticInfoEE info = (ContextItemStaticInfoEE) body.getConfiguration().makeContextItemStaticInfo(matchPattern.getItemType(), false);
				if (matchPattern.getItemType().getUType().overlaps(UType.ANY_NODE))
				{
					info.setContextPostureStriding();
				}
				else
				{
					info.setContextPostureGrounded();
				}

				// Only the posture of the result is tested here. The initializer checks the sweep
				// separately to decide whether an inversion is needed.
				PostureAndSweep change = Streamability.getStreamability(body, info, reasons);
				return (object) change.getPosture() == (object) Posture.GROUNDED;
			}
		}

		[LineNumberTable(new byte[] { 33, 127, 3, 104, 107, 135 })]
		[MethodImpl(MethodImplOptions.Synchronized)]
		public override void initialize()
		{
			// With assertions enabled, calling this with neither a body nor an initializer fails
			// at once instead of leaving the rule uncompiled.
			if (!assertionsDisabled && body == null && initializer == null)
			{
				throw new java.lang.AssertionError();
			}

			if (initializer != null)
			{
				// The initializer is cleared after it runs, so later or concurrent calls, which
				// are serialised by the lock, do not compile twice.
				initializer.init();
				initializer = null;
			}
		}

		[LineNumberTable(new byte[] { 127, 104, 134 })]
		public virtual ComponentInversion getInversion()
		{
			if (inversion == null)
			{
				makeInversion();
			}

			return inversion;
		}

		[LineNumberTable(new byte[] { 112, 232, 69, 108, 108, 109, 135 })]
		public virtual void makeInversion()
		{
			if (inversion == null)
			{
				ComponentInversion inverter = new ComponentInversion(getBody());
				inverter.setStackFrame(getStackFrameMap());
				// Passing null skips collecting reasons. The inversion is built either way, with
				// the streamability result as its argument.
				inverter.invert(isActuallyStreamable(null));
				inversion = inverter;
			}
		}

		public override bool isDeclaredStreamable()
		{
			return declaredStreamable;
		}

		public virtual TemplateRuleInitializer getInitializer()
		{
			return initializer;
		}

		public virtual void setInitializer(TemplateRuleInitializer initializer)
		{
			this.initializer = initializer;
		}

		public override void setDeclaredStreamable(bool streamable)
		{
            declaredStreamable = streamable;
        }

		[LineNumberTable(new byte[] { 22, 104, 144 })]
		public override void prepareInitializer(Compilation compilation, ComponentDeclaration decl, StructuredQName modeName)
		{
			// An existing initializer is kept, so repeated preparation for other modes does not
			// replace the first one.
			if (getInitializer() == null)
			{
				setInitializer(new TemplateRuleInitializer(compilation, decl, modeName));
			}
		}

		[LineNumberTable(new byte[] { 49, 102, 112, 143, 135 })]
		public override TemplateRule copy()
		{
			TemplateRuleEE copy = new TemplateRuleEE();
			// A rule without a body or match pattern cannot be copied yet, so the empty copy is
			// recorded in slaveCopies instead of being filled by copyTo.
			if (body == null || matchPattern == null)
			{
				slaveCopies.add(copy);
			}
			else
			{
				copyTo(copy);
			}

			return copy;
		}

		[LineNumberTable(19)]
		static TemplateRuleEE()
		{
            // Set from the class's desired assertion status, and read by initialize to decide
            // whether to check its precondition.
            assertionsDisabled = !ikvm.@internal.ClassLiteral<TemplateRuleEE>.Value.desiredAssertionStatus();
		}
		internal static bool assertionsDisabled;

		private bool declaredStreamable;
		private TemplateRuleInitializer initializer;
		private ComponentInversion inversion;
	}
}
