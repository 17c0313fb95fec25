// Stand-in for the base engine's SymbolicName: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class SymbolicName : java.lang.Object
	{
		private readonly int kind;

		private readonly net.sf.saxon.om.StructuredQName name;

		private readonly int arity;

		public SymbolicName(int kind, net.sf.saxon.om.StructuredQName name) : this(kind, name, -1)
		{
		}

		public SymbolicName(int kind, net.sf.saxon.om.StructuredQName name, int arity)
		{
			this.kind = kind;
			this.name = name;
			this.arity = arity;
		}

		public virtual int getComponentKind()
		{
			return kind;
		}

		public virtual net.sf.saxon.om.StructuredQName getComponentName()
		{
			return name;
		}

		public virtual int getArity()
		{
			return arity;
		}

		public override bool equals(object obj)
		{
			return obj is SymbolicName other && other.kind == kind && other.arity == arity && global::System.Object.Equals(other.name, name);
		}

		public override int hashCode()
		{
			return kind ^ arity ^ (name == null ? 0 : name.GetHashCode());
		}

		public class F : SymbolicName
		{
			public F(net.sf.saxon.om.StructuredQName name, int arity) : base(158, name, arity)
			{
			}
		}
	}
}
