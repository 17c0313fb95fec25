/*
 * Abstract base that holds an XPath string, its compiled forms as a Pattern and an Expression, and
 * the namespace resolver and default namespace that interpret it. Each member is a plain getter or
 * setter, so nothing here parses, compiles or checks the XPath, and the compiled values stay null
 * until callers set them.
 */
namespace com.weldelia.ee.schema
{
	using System.Runtime.CompilerServices;
	using net.sf.saxon.expr;
	using net.sf.saxon.om;
	using net.sf.saxon.pattern;

	public abstract class FieldOrSelector : SchemaStructure
	{
		private string xpath;

		/// <summary>
		/// Unlike the other fields, subclasses and same-assembly code can assign this directly,
		/// without going through setSelectExpression.
		/// </summary>
		protected internal Expression selectExpression;

		private Pattern selection;

		private NamespaceResolver namespaceContext;

		private string xpathDefaultNamespace;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FieldOrSelector()
		{
			// namespaceContext is not assigned here, but as a reference field it also starts null.
			this.xpath = null;
			this.selection = null;
			this.xpathDefaultNamespace = null;
		}

		public virtual string getXPath()
		{
			return this.xpath;
		}

		public virtual Pattern getSelection()
		{
			return this.selection;
		}

		public virtual Expression getSelectExpression()
		{
			return this.selectExpression;
		}

		public virtual void setXPath(string xpath)
		{
			this.xpath = xpath;
		}

		public virtual void setSelection(Pattern selection)
		{
			this.selection = selection;
		}

		public virtual void setSelectExpression(Expression selectExpression)
		{
			this.selectExpression = selectExpression;
		}

		public virtual void setNamespaceContext(NamespaceResolver resolver)
		{
			this.namespaceContext = resolver;
		}

		public virtual NamespaceResolver getNamespaceContext()
		{
			return this.namespaceContext;
		}

		public virtual void setXPathDefaultNamespace(string uri)
		{
			this.xpathDefaultNamespace = uri;
		}

		public virtual string getXPathDefaultNamespace()
		{
			return this.xpathDefaultNamespace;
		}
	}
}
