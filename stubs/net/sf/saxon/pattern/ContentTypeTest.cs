// Stand-in for the base engine's ContentTypeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class ContentTypeTest : java.lang.Object, net.sf.saxon.type.ItemType
	{
		private int primitiveType;

		public ContentTypeTest()
		{
		}

		public ContentTypeTest(int arg0, net.sf.saxon.type.SchemaType schemaType1, net.sf.saxon.Configuration configuration2, bool arg3)
		{
			this.primitiveType = arg0;
			this.schemaType = schemaType1;
			this.config = configuration2;
			this.nillable = arg3;
		}

		private net.sf.saxon.type.SchemaType schemaType;

		private net.sf.saxon.Configuration config;

		private bool nillable;

		public virtual string getAlphaCode()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.getAlphaCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.PlainType getAtomizedItemType()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.getAtomizedItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence getComponentAsFunction()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.getComponentAsFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getPrimitiveItemType()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.getPrimitiveItemType is not available in the engine stand-in");
		}

		public virtual int getPrimitiveType()
		{
			return primitiveType;
		}

		public virtual net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules conversionRules0)
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.getStringConverter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.getUType is not available in the engine stand-in");
		}

		public virtual bool isAtomicType()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.isAtomicType is not available in the engine stand-in");
		}

		public virtual bool isPlainType()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.isPlainType is not available in the engine stand-in");
		}

		/// <summary>
		/// Always throws here. Saxon matches a node of the given kind whose type annotation is the
		/// schema type or derived from it.
		/// </summary>
		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.matches is not available in the engine stand-in");
		}

		public virtual bool matchesItem(net.sf.saxon.om.Item item0, bool arg1, net.sf.saxon.Configuration configuration2)
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.matchesItem is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType oneOrMore()
		{
			throw new net.sf.saxon.trans.XPathException("ContentTypeTest.oneOrMore is not available in the engine stand-in");
		}

		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor schemaComponentVisitor0)
		{
		}
	}
}
