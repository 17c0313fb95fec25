using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using StackTraceElement = java.lang.StackTraceElement;
namespace com.weldelia.schema
{
	/// <summary>An IdentityField is the graph of a Field parsed from an xs:unique,
	/// xs:key, or xs:keyref declaration.</summary>
	[Serializable]
	public class IdentityField : SchemaStructure
	{
		/// <summary>
		/// This is the field XPath as written in the schema. equivalentExpression is set separately
		/// and is the form actually analysed.
		/// </summary>
		private string xpath;

		/// <summary>
		/// This must be set through setEquivalentExpression before getCardinality is called,
		/// because that method dereferences it without a check.
		/// </summary>
		private Expression equivalentExpression;

		private Pattern selection;

		private NamespaceResolver namespaceContext;

		private string xpathDefaultNamespace;

		/// <summary>Get the XPath expression for the Field</summary>
		/// <returns>the XPath expression for the Field (as originally supplied)</returns>
		public virtual string getXPath()
		{
			return this.xpath;
		}

		/// <summary>Get the namespace context to be used while evaluating the XPath expression</summary>
		/// <returns>the namespace context. The type NamespaceResolver provides a simple
		/// interface for looking up the namespace URI corresponding to a prefix.</returns>
		public virtual NamespaceResolver getNamespaceContext()
		{
			return this.namespaceContext;
		}

		/// <summary>Get the selection pattern</summary>
		/// <returns>the selection pattern</returns>
		/// <remarks>Added 2011-01-06</remarks>
		public virtual Pattern getSelection()
		{
			return this.selection;
		}

		/// <summary>Get the cardinality of the field expression</summary>
		/// <param name="visitor">An expression visitor for expression tree rewriting. Used to typeCheck and optimize the equivalent expression.</param>
		/// <param name="contextItemType">The static type of the context item at the point where the field expression is being typecked and optimized.</param>
		/// <returns>the cardinality, as defined in class StaticProperty. Used
		/// to determine the result of the <code>isPresent()</code> method.</returns>
		/// <exception cref="XPathException">XPathException</exception>
		[LineNumberTable(new byte[] { 99, 191, 1 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int getCardinality(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			// The expression is rewritten in a fixed order: simplify, then type-check against the
			// given context item type, then optimize. The result replaces the stored expression,
			// so each call rewrites the output of the previous one.
			this.equivalentExpression = this.equivalentExpression.simplify(visitor).typeCheck(visitor, contextItemType).optimize(visitor, contextItemType);
			// The cardinality is read from the rewritten expression, so it reflects the type check
			// for this context item type, not the expression as first set.
			return this.equivalentExpression.getCardinality();
		}

		/// <summary>Get the default namespace for element name</summary>
		/// <returns>the default namespace for element names within the XPath expression</returns>
		public virtual string getXPathDefaultNamespace()
		{
			return this.xpathDefaultNamespace;
		}

		public virtual void setXPath(string xpath)
		{
			this.xpath = xpath;
		}

		[LineNumberTable(new byte[] { 159, 190, 104, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IdentityField(string xpath)
		{
			// Only the XPath is set. The equivalent expression, selection and namespace details
			// stay null until assigned.
			this.setXPath(xpath);
		}

		/// <summary>Set the equivalent expression</summary>
		/// <param name="exp">the equivalent expression (which has the Selector as the context node)</param>
		public virtual void setEquivalentExpression(Expression exp)
		{
			this.equivalentExpression = exp;
		}

		/// <summary>Set the selection pattern</summary>
		/// <param name="selection">the selection pattern</param>
		/// <remarks>Added 2011-01-06</remarks>
		public virtual void setSelection(Pattern selection)
		{
			this.selection = selection;
		}

		/// <summary>Set the namespace context to be used while evaluating the XPath expression</summary>
		/// <param name="resolver">the namespace context. The type NamespaceResolver provides a simple
		/// interface for looking up the namespace URI corresponding to a prefix.</param>
		public virtual void setNamespaceContext(NamespaceResolver resolver)
		{
			this.namespaceContext = resolver;
		}

		/// <summary>Set the default namespace for element names within the XPath expression</summary>
		/// <param name="uri">the default namespace for element names within the XPath expression</param>
		public virtual void setXPathDefaultNamespace(string uri)
		{
			this.xpathDefaultNamespace = uri;
		}

		[HideFromJava]
		protected IdentityField(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
