// Stand-in for the base engine's CopyOf: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class CopyOf : net.sf.saxon.expr.Expression, ValidatingInstruction
	{
		private net.sf.saxon.expr.Expression selectExpression;

		public CopyOf()
		{
		}

		/// <summary>
		/// The last argument is ignored in this stub, so nothing it sets in Saxon takes effect.
		/// </summary>
		public CopyOf(net.sf.saxon.expr.Expression expression0, bool arg1, int arg2, object arg3, bool arg4)
		{
			this.selectExpression = expression0;
			this.copyNamespaces = arg1;
			this.validation = arg2;
			this.schemaType = (net.sf.saxon.type.SchemaType)arg3;
		}

		private bool copyNamespaces;

		private int validation;

		private net.sf.saxon.type.SchemaType schemaType;

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			return schemaType;
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return selectExpression;
		}

		public virtual int getValidationAction()
		{
			return validation;
		}

		public virtual bool isCopyAccumulators()
		{
			throw new net.sf.saxon.trans.XPathException("CopyOf.isCopyAccumulators is not available in the engine stand-in");
		}

		public virtual bool isCopyForUpdate()
		{
			return copyForUpdate;
		}

		public virtual bool isCopyNamespaces()
		{
			return copyNamespaces;
		}

		public virtual bool isValidating()
		{
			throw new net.sf.saxon.trans.XPathException("CopyOf.isValidating is not available in the engine stand-in");
		}

		private bool copyForUpdate;

		public virtual void setCopyForUpdate(bool arg0)
		{
			this.copyForUpdate = arg0;
		}

		private bool readOnce;

		public virtual void setReadOnce(bool arg0)
		{
			this.readOnce = arg0;
		}

		public static net.sf.saxon.type.SimpleType validateAttribute(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.type.SimpleType simpleType1, int arg2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
			throw new net.sf.saxon.trans.XPathException("CopyOf.validateAttribute is not available in the engine stand-in");
		}
	}
}
