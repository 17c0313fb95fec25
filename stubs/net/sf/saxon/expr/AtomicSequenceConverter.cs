// Stand-in for the base engine's AtomicSequenceConverter: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class AtomicSequenceConverter : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression baseExpression;

		public AtomicSequenceConverter()
		{
		}

		public AtomicSequenceConverter(net.sf.saxon.expr.Expression expression0, net.sf.saxon.type.PlainType plainType1)
		{
			this.baseExpression = expression0;
			this.requiredItemType = plainType1;
		}

		private net.sf.saxon.type.PlainType requiredItemType;

		public class AtomicSequenceMappingFunction : java.lang.Object, net.sf.saxon.expr.ItemMappingFunction
		{
			public virtual net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item item)
			{
				return converter.convert((net.sf.saxon.value.AtomicValue)item).asAtomic();
			}

			public object requiredPrimitiveType;

			public net.sf.saxon.lib.ConversionRules rules;

		private net.sf.saxon.type.Converter converter;

			public virtual void setConverter(net.sf.saxon.type.Converter converter0)
			{
			this.converter = converter0;
		}
		}

		public class ToStringMappingFunction : java.lang.Object
		{
		}

		public virtual net.sf.saxon.type.Converter allocateConverter(net.sf.saxon.Configuration configuration0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicSequenceConverter.allocateConverter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		/// <summary>
		/// Throws in this stub. Saxon returns the converter this expression holds.
		/// </summary>
		public virtual net.sf.saxon.type.Converter getConverter()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicSequenceConverter.getConverter is not available in the engine stand-in");
		}
	}
}
