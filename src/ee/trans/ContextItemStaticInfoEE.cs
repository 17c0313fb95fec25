/*
 * Adds streaming information to static context-item data: an explicit posture, a flag for strict
 * streamability rules, the owning actor and an accumulator phase. getContextItemPosture resolves
 * the posture in order: an explicit value first, then the posture of the context-setting
 * expression, then a test on an attribute-set container, and finally ROAMING. The static
 * constructor builds three shared instances, all with STRIDING posture. DEFAULT uses any item
 * type, while ABSENT and DEFAULT_ABSENT_STRICT use the error type, and only the last has strict
 * rules switched on. Because these are shared objects, a setter called on one changes it for every
 * holder.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream;
using Streamability = com.weldelia.ee.stream.Streamability;
using com.weldelia.ee.trans;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.type;

namespace com.weldelia.ee.trans
{
	public partial class ContextItemStaticInfoEE : ContextItemStaticInfo
	{
		internal static void __clinit()
		{
		}

		/// <summary>
		/// With no posture argument, explicitPosture stays null, so the posture is worked out each
		/// time getContextItemPosture is called.
		/// </summary>
		public ContextItemStaticInfoEE(ItemType itemType, bool maybeUndefined) : base(itemType, maybeUndefined)
		{
		}

		public ContextItemStaticInfoEE(ItemType itemType, bool maybeUndefined, Posture contextItemPosture) : base(itemType, maybeUndefined)
		{
			this.explicitPosture = contextItemPosture;
		}

		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static ContextItemStaticInfoEE DEFAULT
		{
			[HideFromJava]
			get
			{
				return ContextItemStaticInfoEE.defaultInfo;
			}
		}

		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static ContextItemStaticInfoEE ABSENT
		{
			[HideFromJava]
			get
			{
				return ContextItemStaticInfoEE.absentInfo;
			}
		}

		/// <summary>
		/// The absent context item, analysed under the strict (W3C) streamability rules.
		/// </summary>
		public static ContextItemStaticInfoEE DEFAULT_ABSENT_STRICT
		{
			get
			{
				return ContextItemStaticInfoEE.absentStrictInfo;
			}
		}

		/// <summary>
		/// Sets the explicit posture, which takes precedence over the expression and container
		/// checks in getContextItemPosture.
		/// </summary>
		[LineNumberTable(new byte[] { 1, 107 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setContextPostureStriding()
		{
			this.explicitPosture = Posture.STRIDING;
		}

		/// <summary>
		/// The flag defaults to false; isStrictStreamabilityRules reads it back.
		/// </summary>
		public virtual void setStrictStreamabilityRules(bool strictStreamabilityRules)
		{
			this.strictStreamabilityRules = strictStreamabilityRules;
		}

		[LineNumberTable(new byte[] { 5, 107 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setContextPostureGrounded()
		{
			this.explicitPosture = Posture.GROUNDED;
		}

		[LineNumberTable(new byte[]
		{
			24, 104, 103, 99, 137, 103, 104, 154,
			230, 69
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Posture getContextItemPosture()
		{
			// An explicit posture always wins, whether it came from a constructor or a setter.
			if (this.explicitPosture != null)
			{
				return this.explicitPosture;
			}
			Expression contextSettingExpression = base.getContextSettingExpression();
			if (contextSettingExpression != null)
			{
				// With no explicit posture, the posture comes from analysing the context-setting
				// expression.
				return Streamability.getPosture(contextSettingExpression);
			}
			Actor container = this.getContainer();
			if (container is AttributeSet)
			{
				// An attribute set declared streamable gives STRIDING; any other attribute set
				// gives ROAMING.
				return !((AttributeSet)container).isDeclaredStreamable() ? Posture.ROAMING : Posture.STRIDING;
			}
			// Reached when there is no explicit posture, no context-setting expression, and no
			// attribute-set container, including a null container.
			return Posture.ROAMING;
		}

		public override bool isStrictStreamabilityRules()
		{
			return this.strictStreamabilityRules;
		}

		public virtual AccumulatorFn.Phase getAccumulatorPhase()
		{
			return this.accumulatorPhase;
		}

		public virtual Actor getContainer()
		{
			return this.container;
		}

		public virtual void setContainer(Actor container)
		{
			this.container = container;
		}

		public virtual void setAccumulatorPhase(AccumulatorFn.Phase phase)
		{
			this.accumulatorPhase = phase;
		}

		[LineNumberTable(new byte[]
		{
			159, 114, 133, 181, 53
		})]
		static ContextItemStaticInfoEE()
		{
			ContextItemStaticInfoEE.defaultInfo = new ContextItemStaticInfoEE(AnyItemType.getInstance(), true, Posture.STRIDING);
			ContextItemStaticInfoEE.absentInfo = new ContextItemStaticInfoEE(ErrorType.getInstance(), true, Posture.STRIDING);
			ContextItemStaticInfoEE.absentStrictInfo = new ContextItemStaticInfoEE(ErrorType.getInstance(), true, Posture.STRIDING);
			// This is the only one of the three shared instances with strict rules enabled.
			ContextItemStaticInfoEE.absentStrictInfo.setStrictStreamabilityRules(true);
		}

		internal static ContextItemStaticInfoEE absentStrictInfo;

		internal static ContextItemStaticInfoEE defaultInfo;

		internal static ContextItemStaticInfoEE absentInfo;

		/// <summary>
		/// Null unless a posture constructor or a posture setter has run.
		/// </summary>
		private Posture explicitPosture;

		private bool strictStreamabilityRules;

		private Actor container;

		/// <summary>
		/// Only stored and returned here; nothing in this class reads the value.
		/// </summary>
		private AccumulatorFn.Phase accumulatorPhase;
	}
}
