// Stand-in for the base engine's AnyFunctionType: function(*), the type of every function item.
namespace net.sf.saxon.type
{
	public class AnyFunctionType : java.lang.Object, net.sf.saxon.type.FunctionItemType
	{
		private static readonly AnyFunctionType theInstance = new AnyFunctionType();

		/// <summary>
		/// Left null here; in Saxon it holds the sequence type of exactly one function item.
		/// </summary>
		public static net.sf.saxon.value.SequenceType SINGLE_FUNCTION;

		public static AnyFunctionType getInstance()
		{
			return theInstance;
		}

		// function(*) takes any arguments: it has no list of argument types.
		public virtual net.sf.saxon.value.SequenceType[] getArgumentTypes()
		{
			return null;
		}

		public virtual net.sf.saxon.value.SequenceType getResultType()
		{
			return net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
		}

		public virtual net.sf.saxon.type.ItemType getSuperType(net.sf.saxon.type.TypeHierarchy th)
		{
			return net.sf.saxon.type.AnyItemType.getInstance();
		}

		public virtual bool isMapType()
		{
			return false;
		}

		public virtual bool isArrayType()
		{
			return false;
		}

		public virtual bool isAtomicType()
		{
			return false;
		}

		public virtual bool isPlainType()
		{
			return false;
		}

		public virtual int getPrimitiveType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyFunctionType.getPrimitiveType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getPrimitiveItemType()
		{
			return this;
		}

		public virtual net.sf.saxon.type.PlainType getAtomizedItemType()
		{
			return null;
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyFunctionType.getUType is not available in the engine stand-in");
		}

		public virtual string getAlphaCode()
		{
			return "F";
		}

		public virtual net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules rules)
		{
			return null;
		}

		public virtual net.sf.saxon.value.SequenceType oneOrMore()
		{
			return net.sf.saxon.value.SequenceType.makeSequenceType(this, net.sf.saxon.expr.StaticProperty.ALLOWS_ONE_OR_MORE);
		}

		public virtual net.sf.saxon.om.Sequence getComponentAsFunction()
		{
			return null;
		}

		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			return item is net.sf.saxon.om.Function;
		}

		public virtual bool matchesItem(net.sf.saxon.om.Item item, bool allowURIPromotion, net.sf.saxon.Configuration config)
		{
			return item is net.sf.saxon.om.Function;
		}

		// Every function type is a subtype of function(*).
		public virtual int relationship(net.sf.saxon.type.FunctionItemType other, net.sf.saxon.type.TypeHierarchy th)
		{
			return other is AnyFunctionType && other.GetType() == typeof(AnyFunctionType) ? net.sf.saxon.type.TypeHierarchy.SAME_TYPE : net.sf.saxon.type.TypeHierarchy.SUBSUMES;
		}

		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor visitor)
		{
		}

		public override string toString()
		{
			return "function(*)";
		}
	}
}
