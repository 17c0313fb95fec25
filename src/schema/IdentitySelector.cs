using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.tree.util;
using StackTraceElement = java.lang.StackTraceElement;
namespace com.weldelia.schema
{
	/// <summary>An IdentitySelector is the sgraph of a Selector or Field parsed from an xs:unique, xs:key, or xs:keyref declaration.
	/// It contains the XPath expressed as a string, plus the details
	/// of the namespace context that will be used to evaluate it.</summary>
	[Serializable]
	public class IdentitySelector : SchemaStructure
	{
		/// <summary>
		/// The XPath text is stored exactly as supplied. The compiled selection pattern is set
		/// separately, and nothing in this class keeps the two in step.
		/// </summary>
		private string xpath;

		private Pattern selection;

		/// <summary>
		/// The prefix bindings and the default element namespace below are what give meaning to the
		/// prefixes and unprefixed names in xpath.
		/// </summary>
		private NamespaceResolver namespaceContext;

		private string xpathDefaultNamespace;

		/// <summary>Get the XPath expression used for the Selector</summary>
		/// <returns>the XPath expression</returns>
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

		/// <summary>Get the default namespace for element name</summary>
		/// <returns>the default namespace for element names within the XPath expression</returns>
		public virtual string getXPathDefaultNamespace()
		{
			return this.xpathDefaultNamespace;
		}

		/// <exception cref="SchemaException">SchemaException</exception>
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void setXPath(string xpath)
		{
			// This only stores the string. Nothing here parses it, so the selection pattern must
			// be supplied through setSelection.
			this.xpath = xpath;
		}

		[LineNumberTable(new byte[] { 159, 184, 104, 103 })]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IdentitySelector(string xpath)
		{
			// Only the XPath is set here. The namespace context, default namespace and selection
			// remain null until their setters are called.
			this.setXPath(xpath);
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
		protected IdentitySelector(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
