// Stand-in for the base engine's OperandRole: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class OperandRole : java.lang.Object
	{
		// The properties say whether the operand is evaluated with a new focus or more than once.
		public const int SETS_NEW_FOCUS = 1;

		public const int USES_NEW_FOCUS = 2;

		public const int HIGHER_ORDER = 4;

		public const int IN_CHOICE_GROUP = 8;

		public const int CONSTRAINED_CLASS = 16;

		public const int SINGLETON = 32;

		private readonly int properties;

		private readonly net.sf.saxon.expr.OperandUsage usage;

		private readonly net.sf.saxon.value.SequenceType requiredType;

		public OperandRole()
		{
		}

		public OperandRole(int properties, net.sf.saxon.expr.OperandUsage usage)
		{
			this.properties = properties;
			this.usage = usage;
		}

		public OperandRole(int properties, object usage, object requiredType)
		{
			this.properties = properties;
			this.usage = usage as net.sf.saxon.expr.OperandUsage;
			this.requiredType = requiredType as net.sf.saxon.value.SequenceType;
		}

		public static readonly OperandRole ABSORB = new OperandRole(0, net.sf.saxon.expr.OperandUsage.ABSORPTION);

		/// <summary>
		/// Unlike in Saxon, this role carries no required type, so getRequiredType gives null.
		/// </summary>
		public static readonly OperandRole ATOMIC_SEQUENCE = new OperandRole(0, net.sf.saxon.expr.OperandUsage.ABSORPTION);

		public static readonly OperandRole FILTER = new OperandRole(HIGHER_ORDER | USES_NEW_FOCUS, net.sf.saxon.expr.OperandUsage.INSPECTION);

		public static readonly OperandRole FOCUS_CONTROLLING_SELECT = new OperandRole(SETS_NEW_FOCUS, net.sf.saxon.expr.OperandUsage.INSPECTION);

		public static readonly OperandRole FOCUS_CONTROLLED_ACTION = new OperandRole(HIGHER_ORDER | USES_NEW_FOCUS, net.sf.saxon.expr.OperandUsage.TRANSMISSION);

		public static readonly OperandRole INSPECT = new OperandRole(0, net.sf.saxon.expr.OperandUsage.INSPECTION);

		public static readonly OperandRole NAVIGATE = new OperandRole(0, net.sf.saxon.expr.OperandUsage.NAVIGATION);

		public static readonly OperandRole SAME_FOCUS_ACTION = new OperandRole(0, net.sf.saxon.expr.OperandUsage.TRANSMISSION);

		public static readonly OperandRole SINGLE_INSPECT = new OperandRole(SINGLETON, net.sf.saxon.expr.OperandUsage.INSPECTION);

		public virtual net.sf.saxon.expr.OperandUsage getUsage()
		{
			return usage;
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return requiredType;
		}



		public static net.sf.saxon.expr.OperandRole cps;

		public static net.sf.saxon.expr.OperandRole dkc;

		public static net.sf.saxon.expr.OperandRole dki;






		/// <summary>
		/// Never assigned here, so it is null; in Saxon SINGLE_ATOMIC is a real role.
		/// </summary>
		public static net.sf.saxon.expr.OperandRole SINGLE_ATOMIC;


		public static void __clinit()
		{
		}

		public virtual int getProperties()
		{
			return properties;
		}

		public virtual bool isConstrainedClass()
		{
			return (properties & CONSTRAINED_CLASS) != 0;
		}
	}
}
