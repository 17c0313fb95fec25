// Stand-in for the base engine's SequenceType: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class SequenceType : java.lang.Object
	{
		public SequenceType()
		{
		}

		public SequenceType(net.sf.saxon.type.AtomicType atomicType0, object arg1)
		{
		}

		public static net.sf.saxon.value.SequenceType ANY_ATOMIC_VALUE;

		public static net.sf.saxon.value.SequenceType ANY_SEQUENCE;

		public static net.sf.saxon.value.SequenceType ATOMIC_SEQUENCE;

		public static net.sf.saxon.value.SequenceType EMPTY_SEQUENCE;

		public static net.sf.saxon.value.SequenceType fwz;

		public static net.sf.saxon.value.SequenceType fxc;

		public static net.sf.saxon.value.SequenceType fxe;

		public static net.sf.saxon.value.SequenceType fza;

		public static net.sf.saxon.value.SequenceType gya;

		public static net.sf.saxon.value.SequenceType gyb;

		public static object gyc;

		public static object gyd;

		public static net.sf.saxon.value.SequenceType gye;

		public static object gyf;

		public static net.sf.saxon.value.SequenceType gyg;

		public static net.sf.saxon.value.SequenceType gyj;

		public static net.sf.saxon.value.SequenceType gyl;

		public static net.sf.saxon.value.SequenceType gym;

		public static net.sf.saxon.value.SequenceType gys;

		public static net.sf.saxon.value.SequenceType gyu;

		public static object gzj;

		public static net.sf.saxon.value.SequenceType gzr;

		public static net.sf.saxon.value.SequenceType hav;

		public static net.sf.saxon.value.SequenceType haw;

		public static net.sf.saxon.value.SequenceType hax;

		public static net.sf.saxon.value.SequenceType hbb;

		public static net.sf.saxon.value.SequenceType hbd;

		public static net.sf.saxon.value.SequenceType hbg;

		public static net.sf.saxon.value.SequenceType hxe;

		public static net.sf.saxon.value.SequenceType hxf;

		public static object hxh;

		public static net.sf.saxon.value.SequenceType hxm;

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

		public const int STRING_SEQUENCE = 3;

		public virtual int getCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.getCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getPrimaryType()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.getPrimaryType is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.SequenceType makeSequenceType(object arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.makeSequenceType is not available in the engine stand-in");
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

		public virtual bool matches(object arg0, net.sf.saxon.Configuration configuration1)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.matches is not available in the engine stand-in");
		}

		public virtual string toExportString()
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.toExportString is not available in the engine stand-in");
		}

		public virtual bool isSameType(object arg0, net.sf.saxon.type.TypeHierarchy typeHierarchy1)
		{
			throw new net.sf.saxon.trans.XPathException("SequenceType.isSameType is not available in the engine stand-in");
		}
	}
}
