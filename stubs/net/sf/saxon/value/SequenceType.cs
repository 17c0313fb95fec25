// Stand-in for the base engine's SequenceType: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class SequenceType : java.lang.Object
	{
		public SequenceType()
		{
		}

		private readonly net.sf.saxon.type.ItemType primaryType;

		private readonly int cardinality;

		public SequenceType(net.sf.saxon.type.AtomicType atomicType0, object arg1)
		{
			this.primaryType = atomicType0;
			this.cardinality = arg1 is int c ? c : ((java.lang.Integer)arg1).intValue();
		}

		private SequenceType(int cardinality, net.sf.saxon.type.ItemType primaryType)
		{
			this.primaryType = primaryType;
			this.cardinality = cardinality;
		}

		// The named sequence types; ANY_SEQUENCE comes first, since the map type is made from it.
		static SequenceType()
		{
			net.sf.saxon.type.ItemType item = net.sf.saxon.type.AnyItemType.getInstance();
			net.sf.saxon.type.ItemType node = net.sf.saxon.pattern.AnyNodeTest.getInstance();
			net.sf.saxon.type.ItemType atomic = net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
			ANY_SEQUENCE = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE, item);
			SINGLE_ITEM = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, item);
			OPTIONAL_ITEM = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE, item);
			NON_EMPTY_SEQUENCE = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ONE_OR_MORE, item);
			EMPTY_SEQUENCE = new SequenceType(net.sf.saxon.expr.StaticProperty.EMPTY, item);
			SINGLE_NODE = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, node);
			OPTIONAL_NODE = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE, node);
			NODE_SEQUENCE = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE, node);
			ATOMIC_SEQUENCE = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE, atomic);
			ANY_ATOMIC_VALUE = ATOMIC_SEQUENCE;
			SINGLE_ATOMIC = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, atomic);
			OPTIONAL_ATOMIC = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE, atomic);
			SINGLE_STRING = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, net.sf.saxon.type.BuiltInAtomicType.STRING);
			OPTIONAL_STRING = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE, net.sf.saxon.type.BuiltInAtomicType.STRING);
			STRING_SEQUENCE = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE, net.sf.saxon.type.BuiltInAtomicType.STRING);
			SINGLE_BOOLEAN = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, net.sf.saxon.type.BuiltInAtomicType.BOOLEAN);
			SINGLE_INTEGER = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, net.sf.saxon.type.BuiltInAtomicType.INTEGER);
			SINGLE_DOUBLE = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, net.sf.saxon.type.BuiltInAtomicType.DOUBLE);
			OPTIONAL_DOUBLE = new SequenceType(net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE, net.sf.saxon.type.BuiltInAtomicType.DOUBLE);
			SINGLE_QNAME = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, net.sf.saxon.type.BuiltInAtomicType.QNAME);
			SINGLE_MAP = new SequenceType(net.sf.saxon.expr.StaticProperty.EXACTLY_ONE, net.sf.saxon.ma.map.MapType.ANY_MAP_TYPE);
		}

		public static net.sf.saxon.value.SequenceType ANY_ATOMIC_VALUE;

		public static net.sf.saxon.value.SequenceType ANY_SEQUENCE;

		public static net.sf.saxon.value.SequenceType ATOMIC_SEQUENCE;

		public static net.sf.saxon.value.SequenceType EMPTY_SEQUENCE;

		public static net.sf.saxon.value.SequenceType SINGLE_DECIMAL;

		public static net.sf.saxon.value.SequenceType SINGLE_FLOAT;

		public static net.sf.saxon.value.SequenceType hxe;

		public static net.sf.saxon.value.SequenceType hxf;

		public static object hxh;

		public static net.sf.saxon.value.SequenceType NODE_SEQUENCE;

		public static net.sf.saxon.value.SequenceType NON_EMPTY_SEQUENCE;

		public static net.sf.saxon.value.SequenceType OPTIONAL_ATOMIC;

		public static net.sf.saxon.value.SequenceType OPTIONAL_DOUBLE;

		public static net.sf.saxon.value.SequenceType OPTIONAL_ITEM;

		public static net.sf.saxon.value.SequenceType OPTIONAL_NODE;

		public static net.sf.saxon.value.SequenceType OPTIONAL_STRING;

		public static net.sf.saxon.value.SequenceType SINGLE_ATOMIC;

		public static net.sf.saxon.value.SequenceType SINGLE_BOOLEAN;

		public static net.sf.saxon.value.SequenceType SINGLE_DOUBLE;

		public static net.sf.saxon.value.SequenceType SINGLE_INTEGER;

		public static net.sf.saxon.value.SequenceType SINGLE_ITEM;

		public static net.sf.saxon.value.SequenceType SINGLE_MAP;

		public static net.sf.saxon.value.SequenceType SINGLE_NODE;

		public static net.sf.saxon.value.SequenceType SINGLE_QNAME;

		public static net.sf.saxon.value.SequenceType SINGLE_STRING;

		public static net.sf.saxon.value.SequenceType STRING_SEQUENCE;

		public virtual int getCardinality()
		{
			return cardinality;
		}

		public virtual net.sf.saxon.type.ItemType getPrimaryType()
		{
			return primaryType;
		}

		public static net.sf.saxon.value.SequenceType makeSequenceType(object arg0, int arg1)
		{
			return new SequenceType(arg1, (net.sf.saxon.type.ItemType)arg0);
		}

		// Whether the value has an allowed number of items, each of the primary type.
		public virtual bool matches(net.sf.saxon.om.Sequence value, net.sf.saxon.type.TypeHierarchy th)
		{
			net.sf.saxon.om.GroundedValue v = value.materialize();
			int n = v.getLength();
			int card = getCardinality();
			if ((n == 0 && (card & net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO) == 0)
				|| (n == 1 && (card & net.sf.saxon.expr.StaticProperty.ALLOWS_ONE) == 0)
				|| (n > 1 && (card & net.sf.saxon.expr.StaticProperty.ALLOWS_MANY) == 0))
			{
				return false;
			}
			for (int i = 0; i < n; i++)
			{
				if (!getPrimaryType().matches(v.itemAt(i), th))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Throws in this stub, unlike Saxon, which tests the value against the type.
		/// </summary>
		public virtual bool matches(object arg0, net.sf.saxon.Configuration configuration1)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.matches is not available in the engine stand-in");
		}

		public override bool equals(object obj)
		{
			return obj is SequenceType other && other.cardinality == cardinality && global::java.util.Objects.equals(other.primaryType, primaryType);
		}

		public override int hashCode()
		{
			return (primaryType == null ? 0 : primaryType.GetHashCode()) ^ cardinality;
		}

		public override string toString()
		{
			if (cardinality == net.sf.saxon.expr.StaticProperty.EMPTY)
			{
				return "empty-sequence()";
			}
			string occurrence = cardinality == net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE ? "?" : cardinality == net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE ? "*" : cardinality == net.sf.saxon.expr.StaticProperty.ALLOWS_ONE_OR_MORE ? "+" : "";
			return primaryType + occurrence;
		}

		public virtual string toExportString()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.toExportString is not available in the engine stand-in");
		}

		/// <summary>
		/// Compares with equals and ignores the type hierarchy, unlike Saxon, which compares the
		/// item types through the hierarchy.
		/// </summary>
		public virtual bool isSameType(object arg0, net.sf.saxon.type.TypeHierarchy typeHierarchy1)
		{
			return equals(arg0);
		}
	}
}
