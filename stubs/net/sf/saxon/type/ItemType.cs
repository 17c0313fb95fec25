// Stand-in for the base engine's ItemType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface ItemType
	{
		bool isAtomicType();

		bool isPlainType();

		int getPrimitiveType();

		ItemType getPrimitiveItemType();

		PlainType getAtomizedItemType();

		UType getUType();

		bool matches(net.sf.saxon.om.Item item, TypeHierarchy th);

		public static class __DefaultMethods
		{
			public static bool isTrueItemType(ItemType type)
			{
				return true;
			}
		}



		// Default bodies: not every item type of the layer above has these members.
		string getAlphaCode()
		{
			throw new net.sf.saxon.trans.XPathException("ItemType.getAlphaCode is not available in the engine stand-in");
		}

		net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules conversionRules0)
		{
			throw new net.sf.saxon.trans.XPathException("ItemType.getStringConverter is not available in the engine stand-in");
		}

		net.sf.saxon.value.SequenceType oneOrMore()
		{
			return net.sf.saxon.value.SequenceType.makeSequenceType(this, net.sf.saxon.expr.StaticProperty.ALLOWS_ONE_OR_MORE);
		}

		void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor schemaComponentVisitor0)
		{
		}

		net.sf.saxon.om.Sequence getComponentAsFunction()
		{
			throw new net.sf.saxon.trans.XPathException("ItemType.getComponentAsFunction is not available in the engine stand-in");
		}

		bool matchesItem(net.sf.saxon.om.Item item0, bool arg1, net.sf.saxon.Configuration configuration2)
		{
			// The flag is ignored in this stub; in Saxon, setting it also lets xs:anyURI match
			// xs:string.
			return matches(item0, configuration2.getTypeHierarchy());
		}
	}
}
