// Stand-in for the base engine's UType: the members that the files call or override.
namespace net.sf.saxon.type
{
	// A set of primitive kinds of item, held as a bit mask.
	public class UType : java.lang.Object
	{
		private readonly int bits;

		public UType(int bits)
		{
			this.bits = bits;
		}

		public static readonly net.sf.saxon.type.UType DOCUMENT = new UType(1 << 0);

		public static readonly net.sf.saxon.type.UType ELEMENT = new UType(1 << 1);

		public static net.sf.saxon.type.UType ATTRIBUTE = new UType(1 << 2);

		public static readonly net.sf.saxon.type.UType TEXT = new UType(1 << 3);

		public static readonly net.sf.saxon.type.UType ANY_NODE = new UType((1 << 7) - 1);

		public static readonly net.sf.saxon.type.UType PARENT_NODES = new UType(DOCUMENT.bits | ELEMENT.bits);

		public static readonly net.sf.saxon.type.UType FUNCTION = new UType(1 << 7);

		public static net.sf.saxon.type.UType VOID = new UType(0);

		public static net.sf.saxon.type.UType NUMERIC = new UType(7 << 9);

		public static readonly net.sf.saxon.type.UType UNTYPED_ATOMIC = new UType(1 << 8);

		public static bool isGenerallyComparable(object arg0, object arg1)
		{
			// Throws here for any arguments, unlike Saxon, which returns whether the two types can
			// be compared.
			throw new net.sf.saxon.trans.XPathException("UType.isGenerallyComparable is not available in the engine stand-in");
		}

		public static bool isPossiblyComparable(net.sf.saxon.type.UType uType0, net.sf.saxon.type.UType uType1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("UType.isPossiblyComparable is not available in the engine stand-in");
		}

		public virtual bool overlaps(object arg0)
		{
			return (bits & ((UType)arg0).bits) != 0;
		}

		public virtual bool subsumes(object arg0)
		{
			return (((UType)arg0).bits & ~bits) == 0;
		}

		public virtual net.sf.saxon.type.BuiltInAtomicType toItemType()
		{
			throw new net.sf.saxon.trans.XPathException("UType.toItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UType union(net.sf.saxon.type.UType uType0)
		{
			return new UType(bits | uType0.bits);
		}

		public virtual net.sf.saxon.type.UType intersection(object arg0)
		{
			return new UType(bits & ((UType)arg0).bits);
		}

		public override bool equals(object obj)
		{
			return obj is UType && ((UType)obj).bits == bits;
		}

		public override int hashCode()
		{
			return bits;
		}
	}
}
