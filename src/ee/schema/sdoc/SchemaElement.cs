#pragma warning disable 109
namespace com.weldelia.ee.schema.sdoc
{
	using System;
	using System.Runtime.CompilerServices;
	
	
	using StringBuilder = java.lang.StringBuilder;
	
	using Arrays = java.util.Arrays;
	
	using StringTokenizer = java.util.StringTokenizer;
	
	using UnfailingErrorListener = net.sf.saxon.lib.UnfailingErrorListener;
	
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	
	using AxisInfo = net.sf.saxon.om.AxisInfo;
	
	using NameChecker = net.sf.saxon.om.NameChecker;
	
	using QNameException = net.sf.saxon.om.QNameException;
	
	using InscopeNamespaceResolver = net.sf.saxon.om.InscopeNamespaceResolver;
	
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	
	using NodeName = net.sf.saxon.om.NodeName;
	
	using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
	
	using NamePool = net.sf.saxon.om.NamePool;
	
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	
	using NameTest = net.sf.saxon.pattern.NameTest;
	
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	
	using ElementImpl = net.sf.saxon.tree.linked.ElementImpl;
	
	using NodeImpl = net.sf.saxon.tree.linked.NodeImpl;
	
	using ConstructorFunctionLibrary = net.sf.saxon.functions.registry.ConstructorFunctionLibrary;
	
	using XPath20FunctionSet = net.sf.saxon.functions.registry.XPath20FunctionSet;
	
	using Configuration = net.sf.saxon.Configuration;
	
	using Executable = net.sf.saxon.expr.instruct.Executable;
	
	using IndependentContext = net.sf.saxon.sxpath.IndependentContext;
	
	using ConversionResult = net.sf.saxon.type.ConversionResult;
	
	using SchemaException = net.sf.saxon.type.SchemaException;
	
	using UserComplexType = com.weldelia.ee.schema.UserComplexType;
	
	using ValidationFailure = net.sf.saxon.type.ValidationFailure;
	
	using Err = net.sf.saxon.trans.Err;
	
	using XPathException = net.sf.saxon.trans.XPathException;
	
	using IntegerValue = net.sf.saxon.value.IntegerValue;
	
	using Whitespace = net.sf.saxon.value.Whitespace;
	
	/// <summary>This class represents a schema element</summary>
	public abstract class SchemaElement:ElementImpl
	{
		private SchemaNodeFactory factory;
		
		public const int USE_DEFAULT_NS = 0;
		public const int REQUIRE_TARGET_NS = 1;
		public const int REQUIRE_NULL_NS = 2;
		public const int USE_DEFAULT_NS_WITHOUT_IMPORT = 3;
		
		protected internal const System.String NAMESPACE_ANY = "##any";
		protected internal const System.String NAMESPACE_LOCAL = "##local";
		protected internal const System.String NAMESPACE_OTHER = "##other";
		protected internal const System.String NAMESPACE_TARGET = "##targetNamespace";
		
		// Static set-up hook that subclasses call from their static constructors; this class has none.
		public static void __clinit()
		{
		}
		
		public SchemaElement()
		{
		}
		
		public virtual SchemaNodeFactory getSchemaNodeFactory()
		{
			return factory;
		}
		
		public virtual void setSchemaNodeFactory(SchemaNodeFactory factory)
		{
			this.factory = factory;
		}
		
		/// <summary>Prepare and verify the attributes of the element declaration</summary>
		/// <throws>SchemaException if any attribute is invalid</throws>
		public abstract void  prepareAttributes() ;
		
		/// <summary>Get the SingleNamespaceSchema</summary>
		/// <throws>SchemaException if there is no xs:schema ancestor</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual SingleNamespaceSchema getSchema() 
		{
			return getXSDSchema().getSchema();
		}
		
		/// <summary>Get the containing xs:schema element</summary>
		/// <returns>the first ancestor node that is an xs:schema element</returns>
		/// <throws>SchemaException if there is no xs:schema ancestor</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual XSDSchema getXSDSchema() 
		{
			// Climbs the parent chain starting with this node, so an xs:schema element returns
			// itself.
			System.Object current = this;
		    do
			{
				if (current is XSDSchema)
				{
					return (XSDSchema) current;
				}
				current = ((NodeInfo) current).getParent();
			}
		    while (current != null);
		    System.String message = "Node does not have an xs:schema ancestor";
			throw new SchemaException(message);
		}
		
		/// <summary>Do the (type-independent) processing of all attributes: and all the children and initiate validation</summary>
		/// <throws>SchemaException if validation fails</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  processAllAttributes() 
		{
			prepareAttributes();
			AxisIterator axis = iterateAxis(AxisInfo.CHILD);
			NodeInfo child;
			while ((child = axis.next()) != null)
			{
				if (child is SchemaElement)
				{
					((SchemaElement) child).processAllAttributes();
				}
			}
		}

		/// <summary>Static context for XPath expressions appearing in a schema document</summary>
		public class XPathStaticContext : IndependentContext
		{
		    internal SchemaElement outerInstance;

		    [MethodImpl(MethodImplOptions.NoInlining)]
		    public XPathStaticContext(SchemaElement outerInstance, Configuration config)
		        : base(config)
		    {
                this.outerInstance = outerInstance;
				// Schema XPath is compiled schema-aware at XPath 2.0 level with the standard,
				// built-in extension, constructor and integrated functions, plus any configured
				// binders.
				getPackageData().setSchemaAware(true);
				net.sf.saxon.functions.FunctionLibraryList lib = new net.sf.saxon.functions.FunctionLibraryList();
				lib.addFunctionLibrary(XPath20FunctionSet.getInstance());
				lib.addFunctionLibrary(getConfiguration().getBuiltInExtensionLibraryList());
				lib.addFunctionLibrary(new ConstructorFunctionLibrary(getConfiguration()));
				lib.addFunctionLibrary(config.getIntegratedFunctionLibrary());
				config.addExtensionBinders(lib);
				setFunctionLibrary(lib);
				setXPathLanguageLevel(20);
			}
			
            [MethodImpl(MethodImplOptions.NoInlining)]
			public override NamespaceResolver getNamespaceResolver()
			{
				return new InscopeNamespaceResolver(outerInstance);
			}
			
            [MethodImpl(MethodImplOptions.NoInlining)]
			public override Executable getExecutable()
			{
				try
				{
					return outerInstance.getXSDSchema().getExecutable();
				}
				catch (SchemaException)
				{
					return null;
				}
			}
		}
		
		/// <summary>Report a schema validity error</summary>
		/// <param name="err">Error message</param>
		/// <throws>SchemaException if error listener doesn't handle it</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  error(System.String err)
		{
			SchemaException se = new SchemaException(err, this);
			error(se);
		}
		
		/// <summary>Report a missing required attribute</summary>
		/// <param name="name">the name of the missing attribute</param>
		/// <throws>SchemaException if error listener doesn't handle it</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  missingAttribute(System.String name) 
		{
			System.String message = new StringBuilder().append("The required attribute ").append(Err.wrap(name, Err.ATTRIBUTE)).append(" is missing from the ").append(Err.wrap(getDisplayName(), Err.ELEMENT)).append(" element").ToString();
			error(message);
		}
		
		/// <summary>Check that a schema element contains no "naked text"</summary>
		/// <throws>SchemaException</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void  checkNoTextNodes() 
		{
			// Text errors are reported against the most recent element child before the text, or
			// against this element when the text comes first, so the reported location is near the
			// text.
			AxisIterator kids = iterateAxis(AxisInfo.CHILD);
			SchemaElement container = this;
			NodeInfo child;
			while ((child = kids.next()) != null)
			{
				if (child is SchemaElement)
				{
					container = (SchemaElement) child;
				}
				if (child.getNodeKind() == net.sf.saxon.type.Type.TEXT)
				{
					container.error("Character data is not allowed as a child of " + Err.wrap(getDisplayName()));
				}
			}
		}
		
		/// <summary>Perform first validation of the schema element.</summary>
		/// <param name="compiler">compiler</param>
		/// <throws>SchemaException if any validation fails</throws>
		public virtual void  validate(SchemaCompiler compiler) 
		{
		}
		
		/// <summary>Perform validation on the subtree rooted at each child schema element.</summary>
		/// <param name="compiler">the schema compiler</param>
		/// <throws>SchemaException if validation fails</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  validateChildren(SchemaCompiler compiler) 
		{
			AxisIterator kids = iterateAxis(AxisInfo.CHILD);
			NodeInfo child;
			while ((child = kids.next()) != null)
			{
				if (child is SchemaElement)
				{
					((SchemaElement) child).validateSubtree(compiler);
				}
			}
		}
		
		/// <summary>Post-process the element after validation of this node and all its descendants</summary>
		/// <throws>SchemaException if validation fails</throws>
		public virtual void  postValidate(SchemaCompiler compiler) 
		{
		}

        /// <summary>Perform validation on a complete subtree.</summary>
        /// <param name="compiler">the SchemaCompiler</param>
        /// <throws>SchemaException if any validation fails</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  validateSubtree(SchemaCompiler compiler) 
		{
			// Order matters: text is checked first, then this element, then its descendants, and
			// postValidate runs last so it can rely on all child results.
			checkNoTextNodes();
			validate(compiler);
			validateChildren(compiler);
			postValidate(compiler);
		}
		
		/// <summary>Report a schema validity warning</summary>
		/// <param name="err">Warning message</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  warning(System.String err)
		{
			SchemaException se = new SchemaException(err, this);
			UnfailingErrorListener el = getSchemaNodeFactory().getPipelineConfiguration().getErrorListener();
			try
			{
				el.warning(se);
			}
			catch (javax.xml.transform.TransformerException)
			{
				// no action
			}
		}
		
		/// <summary>Report an invalid attribute value</summary>
		/// <param name="name">the attribute name</param>
		/// <param name="value">the invalid value</param>
		/// <param name="message">additional explanation, or null</param>
		/// <throws>SchemaException if error listener doesn't handle it</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  invalidAttributeValue(System.String name, System.String value, System.String message) 
		{
			System.String toDisplay = new StringBuilder().append("The value ").append(Err.wrap(value, Err.VALUE)).append(" is not valid for the ").append(Err.wrap(name, Err.ATTRIBUTE)).append(" attribute of ").append(Err.wrap(getDisplayName(), Err.ELEMENT)).ToString();
			if (message != null)
			{
				toDisplay = new StringBuilder().append(toDisplay).append(". ").append(message).ToString();
			}
			error(toDisplay);
		}
		
		/// <summary> Report a schema error. The error count of the containing schema document is
		/// incremented, and the registered ErrorListener is called, which may quit the compilation
		/// by throwing SchemaException
		/// </summary>
		/// <param name="exception">the schema error detected. This is the standard SchemaException used throughout
		/// Saxon, which may contain information about the failure location within the schema document
		/// </param>
		/// <throws>SchemaException if the error listener does not recover from the error</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  error(SchemaException exception) 
		{
			UnfailingErrorListener el = getSchemaNodeFactory().getPipelineConfiguration().getErrorListener();
			// The following is needed to handle the case where the error
			// arises before or outside the xs:schema element.
			try
			{
				// The error count is raised before the listener is called, so it is counted even
				// when the listener throws.
				XSDSchema schemaDocument = getXSDSchema();
				schemaDocument.incrementErrorCount();
			}
			catch (SchemaException)
			{
				// Reporting requires an xs:schema ancestor; without one this is a programming
				// error, not a schema error.
				throw new java.lang.IllegalStateException("Schema document contains no xs:schema element. " + "Problem occurred while reporting error: " + exception.Message);
			}
			if (el != null)
			{
				try
				{
					el.error(exception);
				}
				catch (javax.xml.transform.TransformerException err)
				{
					// Listener exceptions come back as SchemaException, wrapped if needed, so
					// callers handle a single type.
					if (err is SchemaException)
					{
						throw (SchemaException) err;
					}
					throw new SchemaException(err);
				}
			}
			else
			{
				// With no listener every error is fatal.
				throw exception;
			}
		}
		
		/// <summary>Get the structured QName corresponding to a given lexical QName</summary>
		/// <param name="name">the lexical QName. This may be expressed as an EQName, that is,
		/// in Clark notation as <code>"{uri}local"</code></param>
		/// <param name="option">set to USE_DEFAULT_NS if the name uses the default namespace (where there
		/// is one); USE_DEFAULT_NS_WITHOUT_IMPORT if no checking that the default namespace is imported is required;
		/// REQUIRE_TARGET_NS if the name must be unprefixed and uses the target namespace;
		/// REQUIRE_NULL_NS if the name must be unprefixed and in no namespace</param>
		/// <returns>the corresponding structured QName. Leading and trailing whitespace
		/// is stripped by this function. If the name is a lexical QName that includes a prefix,
		/// the prefix is retained.</returns>
		/// <throws>SchemaException if the lexical QName is invalid</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual StructuredQName getComponentName(System.String name, int option) 
		{
			try
			{
				XSDSchema schema = getXSDSchema();
				System.String[] parts = NameChecker.getQNameParts(Whitespace.trimWhitespace(name));
				System.String uri = null;
				// An empty prefix part means the name was unprefixed.
				if (parts[0].Length == 0)
				{
					// there is no prefix
					if (option == USE_DEFAULT_NS || option == USE_DEFAULT_NS_WITHOUT_IMPORT)
					{
						uri = getURIForPrefix("", true);
						// A chameleon schema with no default namespace takes the target namespace
						// of the schema including it.
						if ("".Equals(uri) && schema.isChameleon())
						{
							uri = schema.getTargetNamespace();
						}
					}
					else if (option == REQUIRE_TARGET_NS)
					{
						// A local targetNamespace attribute on this element takes precedence over
						// the schema's.
						uri = getAttributeValue("", "targetNamespace");
						if (uri == null)
						{
							uri = schema.getTargetNamespace();
						}
					}
					else if (option == REQUIRE_NULL_NS)
					{
						uri = "";
					}
				}
				else
				{
					if (option == REQUIRE_TARGET_NS || option == REQUIRE_NULL_NS)
					{
						throw new SchemaException("No namespace prefix is allowed in this name " + Err.wrap(name));
					}
					uri = getURIForPrefix(parts[0], true);
				}
				// A null URI here means the prefix, or the default namespace for an unprefixed
				// name, could not be resolved.
				if (uri == null)
				{
					throw new SchemaException("Undeclared namespace prefix in " + Err.wrap(name));
				}
				// With USE_DEFAULT_NS the namespace must be the target namespace, an imported one,
				// or the XSD or XSI namespace; the other options skip this check.
				if (option == USE_DEFAULT_NS &&
                    !schema.getTargetNamespace().Equals(uri) &&
					!schema.isImportedNamespace(uri) &&
					!uri.Equals("http://www.w3.org/2001/XMLSchema") &&
					!uri.Equals("http://www.w3.org/2001/XMLSchema-instance"))
				{
					throw new SchemaException("Cannot reference schema components in " + (uri.Equals("") ? "the null namespace" : "namespace " + uri) + " as it has not been imported");
				}
				return new StructuredQName(parts[0], uri, parts[1]);
			}
			catch (QNameException err)
			{
				throw new SchemaException(err.Message);
			}
		}
		
		/// <summary>Signal a duplicate element</summary>
		/// <param name="name">element name</param>
		/// <throws>SchemaException if the error listener does not recover from the error </throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  duplicateElement(System.String name) 
		{
			error("Only one " + Err.wrap(name, Err.ELEMENT) + " is allowed as a child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
		}
		
		/// <summary>Report an illegal child element</summary>
		/// <param name="child">the illegal child element</param>
		/// <throws>SchemaException when the error listener does not recover from the error</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  illegalElement(NodeInfo child) 
		{
			if (child.getNodeKind() == net.sf.saxon.type.Type.TEXT)
			{
				return ; // whitespace text node - checked elsewhere
			}
			if (child is XSDSchema)
			{
				error("Element " + Err.wrap(child.getDisplayName(), Err.ELEMENT) + " is not allowed as a child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
			}
			else if (child is SchemaElement)
			{
				((SchemaElement) child).error("Element " + Err.wrap(child.getDisplayName(), Err.ELEMENT) + " is not allowed as a child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
			}
			else
			{
				error("Element " + Err.wrap(child.getDisplayName(), Err.ELEMENT) + " is not allowed as a child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
			}
		}
		
		/// <summary> Get the indefinite article appropriate to a word</summary>
		/// <param name="word">the word</param>
		/// <param name="start">the article to which "n" is added where appropriate ("a" or "A")</param>
		/// <returns>the article, for example "a" (as in "a car") or "an" (as in "an aardvark")</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual System.String indefiniteArticle(System.String word, System.String start) 
		{
			System.String message = start;
			// Throws on an empty word because of the index 0 access.
			if ("aeiouAEIOU".IndexOf(word[0]) >= 0)
			{
				message += ("n");
			}
			else if (word.StartsWith("xs") || word.StartsWith("xml"))
			{
				message += ("n");
			}
			return message;
		}
		
		/// <summary>Signal a pair of mutually-exclusive attributes</summary>
		/// <param name="name1">one attribute name</param>
		/// <param name="name2">other attribute name</param>
		/// <throws>SchemaException if the error listener does not recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  mutuallyExclusiveAttributes(System.String name1, System.String name2) 
		{
			error("The " + Err.wrap(name1, Err.ATTRIBUTE) + " and " + Err.wrap(name2, Err.ATTRIBUTE) + " attributes must not both appear on the same " + Err.wrap(getDisplayName(), Err.ELEMENT) + " element");
		}

        /// <summary>Test whether this element is a top-level element (i.e. a child of xs:schema, xs:redefine or xs:override)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual bool isTopLevel()
		{
			NodeImpl parent = getParent();
			return (parent is XSDSchema ||
						parent is XSDRedefine ||
						parent is XSDOverride);
		}
		
		/// <summary>Determine whether a state of the content model is a final state</summary>
		/// <param name="state">the state number</param>
		/// <returns>true if final</returns>
		protected internal virtual bool isFinalState(int state) 
		{
			return false;
		}
		
		/// <summary>Get the fingerprint of a name, supplied in lexical form</summary>
		/// <param name="name">the name: either an EQName (URI in braces) or an NCName or QName.
		/// Leading and trailing whitespace is allowed (and ignored)
		/// </param>
		/// <param name="option">set to USE_DEFAULT_NS if the name used the default namespace
		/// set to REQUIRE_TARGET_NS (no default namespace allowed) if the name must be in the target namespace
		/// set to REQUIRE_NULL_NS if the name must be in the null namespace
		/// set to USE_DEFAULT_NS_WITHOUT_IMPORT if the default namespace need not be an imported one
		/// </param>
		/// <returns>the fingerprint identifying the qualified name in the form supplied</returns>
		/// <throws>SchemaException if the name is not a valid QName or if the name uses an undeclared prefix</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual int getFingerprint(System.String name, int option) 
		{
			StructuredQName qName = getComponentName(name, option);
			return getNamePool().allocateFingerprint(qName.getURI(), qName.getLocalPart());
		}
		
		/// <summary>Check that only the listed attributes appear without a namespace, and that no
		/// attribute is in the XML Schema namespace</summary>
		/// <param name="atts">the attributes of the element</param>
		/// <param name="allowed">the sorted names of the permitted no-namespace attributes</param>
		/// <throws>SchemaException if the error listener does not recover</throws>
		public virtual void allowAttributes(AttributeCollection atts, params System.String[] allowed)
		{
			for (int i = 0; i < atts.getLength(); i++)
			{
				if ("".Equals(atts.getURI(i)))
				{
					// Binary search requires the allowed array to be sorted by ordinal order, or
					// allowed names may be reported.
					if (Arrays.binarySearch(allowed, atts.getLocalName(i)) < 0)
					{
						error("Attribute " + Err.wrap(atts.getLocalName(i), Err.ATTRIBUTE) + " is not allowed on element " + Err.wrap(getDisplayName(), Err.ELEMENT));
					}
				}
				else if ("http://www.w3.org/2001/XMLSchema".Equals(atts.getURI(i)))
				{
					error("Attributes in the XML Schema namespace are not allowed");
				}
			}
		}
		
		/// <summary>Report an error if a required attribute is absent</summary>
		/// <param name="atts">the attributes of the element</param>
		/// <param name="required">the name of the required attribute</param>
		/// <throws>SchemaException if the error listener does not recover</throws>
		public virtual void requireAttribute(AttributeCollection atts, System.String required)
		{
			if (atts.getValue("", required) == null)
			{
				missingAttribute(required);
			}
		}
		
		/// <summary> Find the innermost containing ComplexType that this element is part of</summary>
		/// <returns>the containing complex type</returns>
		/// <throws>SchemaException if no containing complex type found</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual UserComplexType getContainingComplexType() 
		{
			System.Object parent = getParent();
			while (true)
			{
				if (parent is XSDComplexType)
				{
					return ((XSDComplexType) parent).getComplexType();
				}
				else if (parent == null)
				{
					throw new SchemaException("Found " + Err.wrap(getDisplayName(), Err.ELEMENT) + " with no xs:complexType ancestor");
				}
				else
				{
					parent = ((NodeInfo) parent).getParent();
				}
			}
		}
		
		/// <summary> Find the innermost containing SimpleType that this element is part of</summary>
		/// <returns>the containing simple type</returns>
		/// <throws>SchemaException if no containing simple type found</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual SimpleTypeDefinition getContainingSimpleType() 
		{
			System.Object parent = getParent();
			while (true)
			{
				if (parent is XSDSimpleType)
				{
					return ((XSDSimpleType) parent).getSimpleTypeDefinition();
				}
				else if (parent == null)
				{
					throw new SchemaException("Found " + Err.wrap(getDisplayName()) + " with no xs:simpleType ancestor");
				}
				else
				{
					parent = ((NodeInfo) parent).getParent();
				}
			}
		}
		
		/// <summary> Create a namespace context representing the in-scope namespaces containing this element</summary>
		/// <returns>a namespace context representing the in-scope namespaces</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual NamespaceResolver makeNamespaceContext() 
		{
			return getSchemaNodeFactory().getSchemaCompiler().makeNamespaceResolver(this);
		}
		
		/// <summary>Check whether use of a type with xsi:type is permitted</summary>
		/// <param name="fp">the fingerprint of the type name</param>
		/// <param name="name">the name of the type</param>
		/// <param name="role">the context in which it is to be used (e.g. xsi:type or cast as)</param>
		/// <throws>SchemaException if the type is not permitted for use in the specified context</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  checkPermittedType(int fp, System.String name, System.String role) 
		{
			// These fixed numbers are name pool fingerprints for built-in types, as the inline
			// comments name them; they must match the pool's constant allocation.
			if (fp == net.sf.saxon.om.StandardNames.XS_DAY_TIME_DURATION || fp == net.sf.saxon.om.StandardNames.XS_YEAR_MONTH_DURATION)
			{
				// xs:dayTimeDuration, xs:yearMonthDuration
				if (getConfiguration().getXsdVersion() == net.sf.saxon.Configuration.XSD10)
				{
					warning("Type " + name + " is recognized by Saxon but is not interoperable");
				}
			}
			else if (fp == net.sf.saxon.om.StandardNames.XS_DATE_TIME_STAMP)
			{
				// xs:dateTimeStamp
				if (getConfiguration().getXsdVersion() == net.sf.saxon.Configuration.XSD10)
				{
					error("Type xs:dateTimeStamp requires XSD 1.1 support to be enabled");
				}
			}
			else if (fp == net.sf.saxon.om.StandardNames.XS_UNTYPED_ATOMIC || fp == net.sf.saxon.om.StandardNames.XS_UNTYPED)
			{
				// xs:error, xs:untyped
				error("Type " + name + " cannot be used as " + role);
			}
			else if (fp == net.sf.saxon.om.StandardNames.XS_ANY_ATOMIC_TYPE && getConfiguration().getXsdVersion() == net.sf.saxon.Configuration.XSD10)
			{
				// xs:anyAtomicType
				error("Type xs:anyAtomicType requires XSD 1.1 support to be enabled");
			}
		}
		
		/// <summary>Parse a boolean attribute according to the XML Schema rules</summary>
		/// <param name="name">the attribute name</param>
		/// <param name="value">the value of the attribute</param>
		/// <returns>the attribute value translated to a boolean</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool parseBooleanAttribute(System.String name, System.String value) 
		{
			value = Whitespace.trim(value);
			if ("true".Equals(value) || "1".Equals(value))
			{
				return true;
			}
			else if ("false".Equals(value) || "0".Equals(value))
			{
				return false;
			}
			else
			{
				invalidAttributeValue(name, value, "Must be true(1) or false(0)");
				return false;
			}
		}
		
		/// <summary> Check that the only child element is an annotation element.</summary>
		/// <throws>SchemaException if the supplied node has any children other than an annotation element</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  checkOnlyChildIsAnnotation() 
		{
			int findings = 0;
			AxisIterator axis = iterateAxis(AxisInfo.CHILD);
			NodeImpl child;
			while ((child = (NodeImpl) axis.next()) != null)
			{
				int fp = child.getFingerprint();
				// 578 is the fingerprint for xs:annotation, as noted below.
				if (fp == net.sf.saxon.om.StandardNames.XS_ANNOTATION)
				{
					// xs:annotation
					if (findings != 0)
					{
						duplicateElement("annotation");
					}
					findings++;
				}
				else
				{
					illegalElement(child);
				}
			}
		}
		
		/// <summary>Report that another schema component of the same kind and name has already been
		/// defined within this schema document.
		/// </summary>
		/// <param name="category">The kind of schema component, for example "element" or "type"
		/// </param>
		/// <param name="name">the name of the schema component
		/// </param>
		/// <throws>SchemaException if the error listener does not recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  duplicate(System.String category, System.String name) 
		{
			error("The schema already contains " + indefiniteArticle(category, "a") + ' ' + category + " named " + Err.wrap(name));
		}
		
		/// <summary>Signal a pair of child elements that must not both appear (or a duplicated child
		/// element, if both names are the same).
		/// </summary>
		/// <param name="name1">the first element name</param>
		/// <param name="name2">the second element name</param>
		/// <throws>SchemaException if the error listener does not recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  mutuallyExclusive(System.String name1, System.String name2) 
		{
			// Identical names mean the same child occurred twice, which gets the duplicate
			// message.
			if (name1.Equals(name2))
			{
				duplicateElement(name1);
			}
			else
			{
				error("The " + Err.wrap(name1, Err.ELEMENT) + " and " + Err.wrap(name2, Err.ELEMENT) + " elements must not both appear as children of the same " + Err.wrap(getDisplayName(), Err.ELEMENT));
			}
		}
		
		/// <summary>Signal a pair of mutually-exclusive element and attribute</summary>
		/// <param name="elem">name of the element</param>
		/// <param name="att">name of the attribute</param>
		/// <throws>SchemaException if the error listener doesn't recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  mutuallyExclusiveElementAndAttribute(System.String elem, System.String att) 
		{
			error(indefiniteArticle(elem, "A") + ' ' + Err.wrap(elem, Err.ELEMENT) + " element must not appear as a child of " + indefiniteArticle(getDisplayName(), "a") + ' ' + Err.wrap(getDisplayName(), Err.ELEMENT) + " with " + indefiniteArticle(att, "a") + ' ' + Err.wrap(att, Err.ATTRIBUTE) + " attribute");
		}
		
		/// <summary>Report an error if this element has both of two mutually exclusive attributes.
		/// </summary>
		/// <throws>SchemaException if both attributes are present and the error listener does not recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  checkMutuallyExclusiveAttributes(System.String name1, System.String name2) 
		{
			AttributeCollection atts = getAttributeList();
			if (atts.getValue("", name1) != null && atts.getValue("", name2) != null)
			{
				mutuallyExclusiveAttributes(name1, name2);
			}
		}
		
		/// <summary>Signal that the element named name1 should precede the element named name2.</summary>
		/// <throws>SchemaException if the error listener does not recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  mustPrecede(System.String name1, System.String name2) 
		{
			error("The " + Err.wrap(name1, Err.ELEMENT) + " must come before the " + Err.wrap(name2, Err.ELEMENT) + " element");
		}
		
		/// <summary>Signal that the named element is allowed only as the first child of this element.</summary>
		/// <throws>SchemaException if the error listener does not recover.</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  mustBeFirstElement(System.String name) 
		{
			error(indefiniteArticle(name, "A") + ' ' + Err.wrap(name, Err.ELEMENT) + " element is allowed only as the first child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
		}
		
		/// <summary>Signal that the named element is allowed only as the last child of this element</summary>
		/// <throws>SchemaException if the error listener does not recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  mustBeLastElement(System.String name) 
		{
			error(indefiniteArticle(name, "A") + ' ' + Err.wrap(name, Err.ELEMENT) + " is allowed only as the last child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
		}
		
		/// <summary>Signal that a required child element is missing</summary>
		/// <param name="name">the displayable name of the element that should be present</param>
		/// <throws>SchemaException if the error listener does not recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  missingChildElement(System.String name) 
		{
			System.String message = "The " + Err.wrap(getDisplayName(), Err.ELEMENT) + " element must have a child " + Err.wrap(name, Err.ELEMENT) + " element";
			error(message);
		}
		
		/// <summary>Parse the value of the block and final attributes</summary>
		/// <param name="attrName">the name of the attribute</param>
		/// <param name="finalValue">the attribute value</param>
		/// <param name="allowed">identifies the values that are allowed in the context of this attribute</param>
		/// <returns>an integer whose bits identify the values that are present</returns>
		/// <throws>SchemaException if the value is invalid</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int parseFinalOrBlock(System.String attrName, System.String finalValue, int allowed) 
		{
			// "#all" returns every bit permitted by the caller, not every known value.
			if (Whitespace.trim(finalValue).Equals("#all"))
			{
				return allowed;
			}
			// Bits: restriction 1, extension 2, union 4, list 8, substitution 16; "restriction
			// list" gives 9.
			int block = 0;
			StringTokenizer st = new StringTokenizer(finalValue, " \t\n\r", false);
			while (st.hasMoreTokens())
			{
				System.String next = st.nextToken();
				int bit;
				if (next.Equals("union"))
				{
					bit = 4;
				}
				else if (next.Equals("list"))
				{
					bit = 8;
				}
				else if (next.Equals("restriction"))
				{
					bit = 1;
				}
				else if (next.Equals("extension"))
				{
					bit = 2;
				}
				else if (next.Equals("substitution"))
				{
					bit = 16;
				}
				else
				{
					error("Invalid " + Err.wrap(attrName, Err.ATTRIBUTE) + " value " + Err.wrap(next, Err.VALUE));
					// Any invalid or disallowed token makes the whole result 0, dropping tokens
					// already accepted.
					return 0;
				}
				// A bit outside the caller's mask means the keyword is valid in general but not
				// for this attribute.
				if ((bit &~ allowed) != 0)
				{
					error("The " + Err.wrap(attrName, Err.ATTRIBUTE) + " value " + Err.wrap(next, Err.VALUE) + " is not allowed here");
					return 0;
				}
				block |= bit;
			}
			return block;
		}
		
		/// <summary>Register the "id" attribute as an ID with the schema node factory</summary>
		/// <throws>SchemaException if the error handler doesn't recover</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  processId() 
		{
			System.String id = getAttributeList().getValue("", "id");
			if (id != null)
			{
				// The factory returns an error, for example for a duplicate ID, instead of
				// throwing; it is given this element's location before reporting.
				SchemaException err = getSchemaNodeFactory().registerId(id, this);
				if (err != null)
				{
					err.setLocation(this);
					error(err);
				}
			}
		}
		
		/// <summary> Allocate a name for an anonymous type defined by this element. The name is built
		/// from the name of the containing top-level component, the number of preceding elements,
		/// the line number and the name of the schema module.</summary>
		/// <returns>the allocated name, in the anonymous-type namespace</returns>
		protected internal virtual NodeName allocateAnonymousTypeCode() 
		{
			// The preceding-or-ancestor axis counts every element before this one in document
			// order, so the counter below records this element's position and keeps names distinct
			// when several anonymous types share one line.
			AxisIterator referees = iterateAxis(AxisInfo.PRECEDING_OR_ANCESTOR, NodeKindTest.ELEMENT);
			System.String moduleName = getSystemId();
			int i;
			// Repeatedly drop everything up to the first slash, or a trailing slash, until no
			// slash remains after position 0; "a/b/c.xsd" becomes "c.xsd" and "a/dir/" becomes
			// "dir".
			while (true)
			{
				i = moduleName.IndexOf('/');
				// A slash at position 0 also ends the loop, so a system ID that starts with a
				// slash is kept whole and is then usually replaced by the hash form below.
				if (i > 0)
				{
					if (i == (moduleName.Length - 1))
					{
						moduleName = moduleName.Substring(0, (i) - (0));
					}
					else
					{
						moduleName = moduleName.Substring(i + 1);
					}
				}
				else
				{
					break;
				}
			}
			// The module name becomes part of a local name, so anything that is not a valid
			// NMTOKEN is swapped for "module" plus its string hash code, which can be negative.
			if (!NameChecker.isValidNmtoken(moduleName))
			{
				moduleName = "module" + java.lang.String.instancehelper_hashCode(moduleName);
			}
			int lineNumber = 0;
			System.String componentName = "";
			SchemaElement e;
			AttributeCollection atts;
			while (true)
			{
				e = (SchemaElement) referees.next();
				// The counter is incremented before the null test, so it counts elements visited
				// plus one; when the axis runs out without a top-level ancestor it equals the
				// number of preceding or ancestor elements plus one.
				lineNumber++;
				if (e == null)
				{
					break;
				}
				// Stop at the first top-level element reached; an unnamed one yields an empty
				// component name rather than null.
				if (e.isTopLevel())
				{
					atts = e.getAttributeList();
					componentName = atts.getValue("", "name");
					if (componentName != null)
					{
						break;
					}
					componentName = "";
					break;
				}
			}
			int uniqueCount = 0;
			NamePool pool = getNamePool();
			// For example a component "po", count 3, line 17 and module "order.xsd" give
			// "po_anonymous_type_3_at_line_17_of_order.xsd".
			System.String candName = componentName + "_anonymous_type_" + lineNumber + "_at_line_" + getLineNumber() + "_of_" + moduleName;
			System.String prospectiveName = candName;
			// Probe the name pool until an unused name is found, appending _1, _2 and so on, so a
			// second schema load with the same names never reuses an existing fingerprint.
			while (true)
			{
				int fp = pool.getFingerprint("http://ns.weldelia.com/anonymous-type", prospectiveName);
				if (fp == - 1)
				{
					break;
				}
				else
				{
					uniqueCount++;
					prospectiveName = candName + '_' + uniqueCount;
				}
			}
			// The fingerprint is allocated only after probing, so the returned name is new to the
			// pool when the probe ends.
			int code = getNamePool().allocateFingerprint("http://ns.weldelia.com/anonymous-type", prospectiveName);
			return new net.sf.saxon.om.FingerprintedQName("anon", "http://ns.weldelia.com/anonymous-type", prospectiveName, code);
		}
		
		/// <summary>Process an attribute of type xsd:allNNI</summary>
		/// <param name="attValue">the string representation of the attribute value</param>
		/// <returns>the integer representation of the attribute value (-1 meaning unbounded)</returns>
		/// <throws>SchemaException if the value is invalid</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int processMaxOccurs(System.String attValue) 
		{
			attValue = Whitespace.trim(attValue);
			if (attValue.Equals("unbounded"))
			{
				// Unbounded is encoded as -1.
				return - 1;
			}
			try
			{
				ConversionResult result = IntegerValue.stringToInteger(attValue);
				if (result is ValidationFailure)
				{
					invalidAttributeValue("maxOccurs", attValue, "Must be numeric or 'unbounded'");
					// An invalid value is also returned as -1, so callers see it as unbounded if
					// the listener recovers.
					return - 1;
				}
				else
				{
					// Values above Int32.MaxValue are only warned about and treated as unbounded,
					// not rejected.
					if (((IntegerValue) result).compareTo((long) (System.Int32.MaxValue)) > 0)
					{
						warning("maxOccurs value exceeds Saxon limits: taken as unbounded");
						return - 1;
					}
					else if (((IntegerValue) result).compareTo(0L) < 0)
					{
						invalidAttributeValue("maxOccurs", attValue, "The value is negative");
					}
					else
					{
						return (int) ((IntegerValue) result).longValue();
					}
				}
			}
			catch (XPathException)
			{
                invalidAttributeValue("maxOccurs", attValue, "Must be numeric or 'unbounded'");
			}
			return - 1;
		}

        /// <summary>Process an attribute of type xsd:nonNegativeInteger</summary>
        /// <param name="attValue">the string representation of the attribute value</param>
        /// <returns>the integer representation of the attribute value</returns>
        /// <throws>SchemaException if the value is invalid</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int processMinOccurs(System.String attValue) 
		{
			attValue = Whitespace.trim(attValue);
			try
			{
				ConversionResult result = IntegerValue.stringToInteger(attValue);
				if (result is ValidationFailure)
				{
					invalidAttributeValue("minOccurs", attValue, "Must be numeric");
				}
				else
				{
					if (((IntegerValue) result).compareTo((long) (System.Int32.MaxValue)) > 0)
					{
						// An oversized minOccurs is clamped to Int32.MaxValue with a warning.
						warning("minOccurs value exceeds Saxon limits: taken as 2147483647");
						return System.Int32.MaxValue;
					}
					else if (((IntegerValue) result).compareTo(0L) < 0)
					{
						invalidAttributeValue("minOccurs", attValue, "The value is negative");
					}
					else
					{
						return (int) ((IntegerValue) result).longValue();
					}
				}
			}
			catch (XPathException)
			{
				invalidAttributeValue("minOccurs", attValue, "Must be numeric");
			}
			// -1 is returned only after an invalid or negative value was reported.
			return - 1;
		}

        /// <summary>Check a content model for Unique Particle Attribution</summary>
        /// <param name="stateTerms">an array indicating what terms are acceptable to a state</param>
        /// <param name="stateTargets">an array indicating what might appear after a given term</param>
        /// <param name="allowWildcards">true if components from other namespaces are allowed in the content model</param>
        /// <throws>SchemaException if the definition is incomplete</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  checkContentModel(int[][] stateTerms, int[][] stateTargets, bool allowWildcards) 
		{
			// Walk the children as a finite state machine: stateTerms[s] lists the fingerprints
			// accepted in state s and stateTargets[s] gives the next state for each, index for
			// index.
			bool wildcardsAllowed = allowWildcards;
			NamePool pool = getNamePool();
			int state = 0;
			AxisIterator children = iterateAxis(AxisInfo.CHILD);
			NodeImpl child;
			
			while ((child = (NodeImpl) children.next()) != null)
			{
				int fp = child.getFingerprint();
				// An unrecognised child leaves the state unchanged, so later children are still
				// checked against the same state and each bad child gets its own error.
				int[] terms = stateTerms[state];
				int[] targets = stateTargets[state];
				bool found = false;
				for (int i = 0; i < terms.Length; i++)
				{
					if (fp == terms[i])
					{
						state = targets[i];
						found = true;
						break;
					}
				}
				// A term of -1 stands for a wildcard; it is tried only after no exact match, and
				// never for children in the XML Schema namespace.
				if (!found && wildcardsAllowed && !"http://www.w3.org/2001/XMLSchema".Equals(child.getURI()))
				{
					for (int i = 0; i < terms.Length; i++)
					{
						if (terms[i] == - 1)
						{
							state = targets[i];
							found = true;
							break;
						}
					}
				}
				if (found)
				{
					continue;
				}
				FastStringBuffer message = new FastStringBuffer(64);
				if (child.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
				{
					message.append("Element " + Err.wrap(child.getDisplayName(), Err.ELEMENT) + " cannot appear here: expected ");
					if (terms.Length == 0)
					{
						message.append("no more child elements");
					}
					else if (terms.Length == 1)
					{
						// A -1 term is shown as "*" because it has no name in the pool.
						message.append(terms[0] != - 1 ? pool.getEQName(terms[0]) : "*");
					}
					else
					{
						message.append("one of {");
						for (int i = 0; i < terms.Length; i++)
						{
							message.append(terms[i] != - 1 ? pool.getEQName(terms[i]) : "*");
							message.append(i != terms.Length - 1 ? ", " : "}");
						}
					}
					// When the current state may also end the content, the message says that no
					// further child is acceptable too.
					if (isFinalState(state) && terms.Length > 0)
					{
						message.append(" or nothing");
					}
				}
				else
				{
					message.append("Text node '" + Err.wrap(child.getStringValueCS()) + "' cannot appear here");
				}
				// The error is reported against the offending child when possible, so its location
				// is the one shown.
				if (child is SchemaElement)
				{
					((SchemaElement) child).error(message.ToString());
				}
				else
				{
					error(message.ToString());
				}
			}
			// Reaching the end in a non-final state is thrown directly rather than passed to the
			// error listener, so it cannot be recovered from.
			if (!isFinalState(state))
			{
				throw new SchemaException("Content of element is incomplete");
			}
		}
		
		/// <summary> Process the "allowed namespaces" attribute of the xs:any or xs:anyAttribute
		/// element</summary>
		/// <param name="attValue">the attribute value</param>
		/// <param name="wildcard">the wildcard being defined</param>
		/// <throws>SchemaException if the attribute value is invalid</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  processAllowedNamespaces(System.String attValue, Wildcard wildcard) 
		{
			StringTokenizer st = new StringTokenizer(attValue, " \t\n\r", false);
			// The token count decides the special cases: an empty or all-whitespace value allows
			// no namespaces at all, and ##any or ##other are rejected when more than one token is
			// given.
			int i = st.countTokens();
			if (i == 0)
			{
				wildcard.setNoNamespacesAllowed();
			}
			else
			{
				while (st.hasMoreTokens())
				{
					System.String s = st.nextToken();
					if (i > 1)
					{
						if (s.Equals(NAMESPACE_ANY) || s.Equals(NAMESPACE_OTHER))
						{
							error(new StringBuilder().append(s).append(" is not valid when multiple namespaces are listed.").ToString());
							return ;
						}
					}
					if (s.Equals(NAMESPACE_TARGET))
					{
						wildcard.addAllowedNamespace(getXSDSchema().getTargetNamespace());
					}
					else if (s.Equals(NAMESPACE_LOCAL))
					{
						wildcard.addAllowedNamespace("");
					}
					else if (s.Equals(NAMESPACE_OTHER))
					{
						// ##other excludes both no namespace and the target namespace.
						wildcard.addDisallowedNamespace("");
						wildcard.addDisallowedNamespace(getXSDSchema().getTargetNamespace());
					}
					else
					{
						// A lone ##any adds no namespace, leaving the wildcard unchanged.
						if (s.Equals(NAMESPACE_ANY))
						{
							continue;
                        }
                        // Any other token containing "##" is an unknown keyword rather than a URI.
                        if (s.IndexOf("##") >= 0)
						{
							error("Invalid namespace URI " + Err.wrap(s));
						}
						else
						{
							wildcard.addAllowedNamespace(s);
						}
					}
				}
			}
		}
		
		/// <summary> Process the "disallowed namespaces" (notNamespace) attribute of the xs:any or
		/// xs:anyAttribute element</summary>
		/// <param name="attValue">the attribute value</param>
		/// <param name="wildcard">the wildcard being defined</param>
		/// <throws>SchemaException if the attribute value is invalid</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  processDisallowedNamespaces(System.String attValue, Wildcard wildcard) 
		{
			StringTokenizer st = new StringTokenizer(attValue, " \t\n\r", false);
			while (st.hasMoreTokens())
			{
				System.String next = st.nextToken();
				if (next.Equals(NAMESPACE_TARGET))
				{
					wildcard.addDisallowedNamespace(getXSDSchema().getTargetNamespace());
				}
				else if (next.Equals(NAMESPACE_LOCAL))
				{
					wildcard.addDisallowedNamespace("");
				}
				else if (next.IndexOf("##") >= 0)
				{
					error("Invalid namespace URI " + Err.wrap(next));
				}
				else
				{
					wildcard.addDisallowedNamespace(next);
				}
			}
		}
		
		/// <summary> Process the "disallowed names" attribute of the notQName attribute of xs:any or xs:anyAttribute</summary>
		/// <param name="attValue">the attribute value</param>
		/// <param name="wildcard">the wildcard being defined</param>
		/// <throws>SchemaException if the attribute value is invalid</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  processDisallowedQNames(System.String attValue, Wildcard wildcard) 
		{
			StringTokenizer st = new StringTokenizer(attValue, " \t\n\r", false);
			while (st.hasMoreTokens())
			{
				System.String next = st.nextToken();
				if (next.Equals("##defined"))
				{
					wildcard.setDisallowDefinedNames(true);
				}
				else if (next.Equals("##definedSibling"))
				{
					wildcard.setDisallowDefinedSiblings(true);
				}
				else
				{
					int fp;
					try
					{
						// Names in notQName need not come from an imported namespace, so the
						// import check is skipped.
						fp = getFingerprint(next, USE_DEFAULT_NS_WITHOUT_IMPORT);
					}
					catch (SchemaException e)
					{
					    // A bad name is reported and skipped so the remaining tokens are still
					    // processed.
					    error(e.Message);
					    continue;
					}
					System.String ns = getNamePool().getURI(fp);
					if (!wildcard.matches(ns))
					{
						error("QName " + Err.wrap(next, Err.GENERAL) + " is in a namespace that is not allowed by the wildcard");
					}
					// The name is added even after the namespace mismatch has been reported.
					wildcard.addDisallowedQName(fp);
				}
			}
		}
		
		/// <summary>Check the rules for a local targetNamespace attribute on xs:attribute
		/// (also on xs:element in XSD 1.1)
		/// </summary>
		/// <param name="elementOrAttribute">must be "element" or "attribute"
		/// </param>
		/// <throws>SchemaException if the targetNamespace attribute is disallowed</throws>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  checkLocalTargetNamespace(System.String elementOrAttribute) 
		{
			AxisIterator i;
			// ancestor xs:restriction
			i = iterateAxis(AxisInfo.ANCESTOR, new NameTest(net.sf.saxon.type.Type.ELEMENT, 616, getNamePool()));
			// The first check returns after its error, so the complex-type checks run only under
			// an ancestor restriction.
			if (i.next() == null)
			{
				error("A local targetNamespace is allowed only for an " + elementOrAttribute + " declared within an xs:restriction");
				return ;
			}
			// ancestor xs:complexType
			i = iterateAxis(AxisInfo.ANCESTOR, new NameTest(net.sf.saxon.type.Type.ELEMENT, 588, getNamePool()));
            NodeInfo parent = i.next();
			if (parent == null)
			{
				error("A local targetNamespace is allowed only within a complex type restriction");
			}
			else
			{
				UserComplexType parentType = ((XSDComplexType) parent).getComplexType();
				// 572: xs:anyType
				if (parentType != null && parentType.getBaseTypeFingerprint() == net.sf.saxon.om.StandardNames.XS_ANY_TYPE)
				{
					error("A local targetNamespace is not allowed on an " + elementOrAttribute + " within a restriction of xs:anyType");
				}
			}
		}
	}
}
