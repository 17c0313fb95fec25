/*
 * Compiles the xpath attribute of a field or selector element into a Selection. It uses a static
 * context that resolves prefixes through this element, and wraps the result in an IdentityField or
 * an IdentitySelector depending on whether the local name is field. Callers read the result
 * through the getter that matches the kind; the other getter returns null.
 */
namespace com.weldelia.sdoc
{
	using System.Runtime.Serialization;
	using global::com.weldelia.schema;
	using global::com.weldelia.stream;
	using global::net.sf.saxon;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.pattern;
	using global::net.sf.saxon.sxpath;
	using global::net.sf.saxon.trans;

	public class XSDFieldOrSelector : AnnotationParent
	{
		private SchemaStructure fieldOrSelector;

		public XSDFieldOrSelector()
		{
			fieldOrSelector = null;
		}

		public override void prepareAttributes()
		{
			bool isField = getLocalPart().Equals("field");
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[2];
			allowed[0] = "id";
			allowed[1] = "xpath";
			allowAttributes(attributeList, allowed);
			string text = attributeList.getValue("", "xpath");
			// A missing xpath is reported and "." is parsed instead, so a component object is
			// still built.
			if (text == null)
			{
				missingAttribute("xpath");
				text = ".";
			}
			XSDFieldOrSelector.XPathStaticContext staticContext = new XSDFieldOrSelector.XPathStaticContext(this, getConfiguration());
			Selection selection;
			try
			{
				selection = new SelectionParser().parseSelector(text, staticContext, isField);
			}
			catch (XPathException ex)
			{
				// On a parse error the message is reported and a PathSelection with no node tests
				// is used, so the field or selector still receives a selection.
				error(ex.getMessage());
				NodeTest[] emptyArray = new NodeTest[0];
				selection = new PathSelection(emptyArray, 3, null, Literal.makeEmptySequence());
			}
			processId();
			if (isField)
			{
				this.fieldOrSelector = new IdentityField(text);
				IdentityField identityField = (IdentityField)this.fieldOrSelector;
				identityField.setSelection(selection);
				((IdentityField)this.fieldOrSelector).setNamespaceContext(makeNamespaceContext());
				return;
			}
			this.fieldOrSelector = new IdentitySelector(text);
			IdentitySelector identitySelector = (IdentitySelector)this.fieldOrSelector;
			identitySelector.setSelection(selection);
			((IdentitySelector)this.fieldOrSelector).setNamespaceContext(makeNamespaceContext());
		}

		/// <summary>
		/// Returns null for a selector, or before prepareAttributes has run.
		/// </summary>
		public virtual IdentityField getIdentityField()
		{
			if (this.fieldOrSelector is IdentityField)
			{
				return (IdentityField)this.fieldOrSelector;
			}
			return null;
		}

		public virtual IdentitySelector getIdentitySelector()
		{
			if (this.fieldOrSelector is IdentitySelector)
			{
				return (IdentitySelector)this.fieldOrSelector;
			}
			return null;
		}

		/// <summary>
		/// Static context whose prefix lookup goes through the owning schema element, so prefixes
		/// declared around that element are visible to the XPath.
		/// </summary>
		[System.Serializable]
		internal sealed class XPathStaticContext : IndependentContext
		{
			internal XSDFieldOrSelector owner;

			public XPathStaticContext(XSDFieldOrSelector owner, Configuration conf) : base(conf)
			{
				this.owner = owner;
			}

			public override string getURIForPrefix(string prefix)
			{
				// An undeclared prefix throws an XPathException; during parseSelector in
				// prepareAttributes this is caught and reported.
				string text = this.owner.getURIForPrefix(prefix, true);
				if (text == null)
				{
					string message = "Prefix " + prefix + " has not been declared";
					throw new XPathException(message);
				}
				return text;
			}

			/// <summary>
			/// Deserialization constructor required by the Serializable attribute; it does not
			/// restore owner.
			/// </summary>
			private XPathStaticContext(SerializationInfo info, StreamingContext context) : base(info, context)
			{
			}
		}
	}
}
