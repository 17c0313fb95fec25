// Stand-in for the base engine's OptimizerOptions: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class OptimizerOptions : java.lang.Object
	{
		// Every option bit set: the enterprise configuration narrows its options to these.
		public static readonly OptimizerOptions FULL_EE_OPTIMIZATION = new OptimizerOptions(-1);

		private readonly int options;

		public OptimizerOptions()
		{
		}

		public OptimizerOptions(int options)
		{
			this.options = options;
		}

		public virtual int getOptions()
		{
			return options;
		}

		public virtual bool isSet(int option)
		{
			return (options & option) != 0;
		}

		public virtual OptimizerOptions intersect(OptimizerOptions other)
		{
			return new OptimizerOptions(options & other.options);
		}

		public override bool equals(object obj)
		{
			return obj is OptimizerOptions other && options == other.options;
		}

		public override int hashCode()
		{
			return options;
		}
	}
}
