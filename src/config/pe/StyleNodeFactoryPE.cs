/*
 * Builds the element nodes of a stylesheet tree. Elements outside the XSLT namespace can be given
 * classes from an extension element factory registered for their namespace, when the flag read in
 * the constructor is set; other elements go to the base factory. makeElementNode creates and
 * initialises such an element and may replace it through substituteFor with an instance of another
 * class. isElementAvailable uses the same factory lookup and instantiates the class to test
 * whether it is an instruction. Both cast the configuration to ProfessionalConfiguration and pass
 * a lazily created shared CallerID to newInstance.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;


namespace com.weldelia.config.pe 
{
	[Implements(new string[] {
		"net.sf.saxon.tree.linked.NodeFactory"
	})]
	public class StyleNodeFactoryPE : net.sf.saxon.style.StyleNodeFactory, net.sf.saxon.tree.linked.NodeFactory
	{
		// Read once in the constructor; when false, both methods leave non-XSLT elements to the
		// base factory.
		protected internal bool allowExtensions;

		// Shared by all instances and filled on the first getCallerID call.
		private static CallerID callerID;

		[LineNumberTable(new byte[] {159, 188, 106, 113})]
		public StyleNodeFactoryPE(net.sf.saxon.Configuration config, net.sf.saxon.style.Compilation compilation) : base(config, compilation)
		{
			allowExtensions = config.getBooleanProperty(net.sf.saxon.lib.Feature.ejg);
		}

		[LineNumberTable(new byte[]
		{
			159, 125, 67, 106, 189, 215, 98, 103, 115, 100,
			104, 170, 99, 152, 105, 146, 227, 72, 98, 98,
			98, 105, 105, 169, 136, 131, 235, 69, 114, 191,
			16, 2, 98, 173, 103, 108, 111, 167, 107, 110,
			109, 204, 109, 209, 223, 20, 110, 231, 69, 112,
			169, byte.MaxValue, 22, 71, 226, 58, 98, 115, 122, 98,
			115, 154, 137
		})]
		public override net.sf.saxon.tree.linked.ElementImpl makeElementNode(net.sf.saxon.om.NodeInfo parent, net.sf.saxon.om.NodeName elementName, net.sf.saxon.type.SchemaType elementType, bool isNilled, net.sf.saxon.tree.util.AttributeCollectionImpl attlist, net.sf.saxon.om.NamespaceBinding[] namespaces, int namespacesUsed, net.sf.saxon.@event.PipelineConfiguration pipe, net.sf.saxon.expr.parser.Location location, int sequence)
		{
			// Set when the parent is a module root, so the element is the outermost element of a
			// stylesheet module; such elements skip the saxon namespace warning below.
			int isStylesheet = parent is net.sf.saxon.style.XSLModuleRoot ? 1 : 0;
			// XSLT elements and children of a DataElement parent always go to the base factory, as
			// does everything when extensions are off.
			if (!elementName.hasURI(net.sf.saxon.lib.NamespaceConstant.XSLT) && allowExtensions && !(parent is net.sf.saxon.style.DataElement))
			{
				java.lang.Class classLiteral = null;
				string? namespaceURI = elementName.getURI();
				var extensionElementFactory = ((ProfessionalConfiguration)(object)this.config).getExtensionElementFactory(namespaceURI);
				if (extensionElementFactory != null)
				{
					var localname = elementName.getLocalPart();
					classLiteral = extensionElementFactory.getExtensionClass(localname);
				}

				// The class is null when no factory is registered for the namespace or the factory
				// knows no class for the local name; the base factory then builds the element, and
				// a StyleElement result gets this factory's compilation.
				if (classLiteral == null)
				{
					var elementImpl = base.makeElementNode(parent, elementName, elementType, isNilled, attlist, namespaces, namespacesUsed, pipe, location, sequence);
					if (elementImpl is net.sf.saxon.style.StyleElement styleElement)
					{
						styleElement.setCompilation(getCompilation());
					}

					return elementImpl;
				}
				else
				{
					// Taken from the location before the element exists, so setLocation can apply
					// them after initialise.
					var systemId = location.getSystemId();
					var lineNumber = location.getLineNumber();
					var columnNumber = location.getColumnNumber();
					var localName = elementName.getLocalPart();
					// Starts as the factory's class; it may be replaced below, and a class that
					// differs from the built element's class causes a substitution.
					java.lang.Class extensionClass = classLiteral;
					net.sf.saxon.style.StyleElement element;
					if (allowExtensions)
					{
						try
						{
							element = (net.sf.saxon.style.StyleElement)(object)classLiteral.newInstance(getCallerID());
							element.setCompilation(getCompilation());
						}
						catch (java.lang.InstantiationException ex)
						{
							// Instantiation failures are rethrown as IllegalStateException with
							// the cause attached.
							throw new java.lang.IllegalStateException(ex);
						}
						catch (java.lang.IllegalAccessException ex)
						{
							throw new java.lang.IllegalStateException(ex);
						}
					}
					else
					{
						element = new net.sf.saxon.style.AbsentExtensionElement();
						((net.sf.saxon.style.AbsentExtensionElement)element).setValidationError(new net.sf.saxon.trans.XPathException("Extension instructions are disabled"), 3);
						extensionClass = ClassLiteral<net.sf.saxon.style.AbsentExtensionElement>.Value;
					}

					// The element is fully set up before the namespace check and the possible
					// substitution below read from it.
					element.setNamespaceDeclarations(namespaces, namespacesUsed);
					element.initialise(elementName, elementType, attlist, parent, sequence);
					element.setLocation(systemId, lineNumber, columnNumber);
					element.processStandardAttributes(net.sf.saxon.lib.NamespaceConstant.XSLT);
					if (java.lang.String.instancehelper_equals(namespaceURI, (object)"http://saxon.sf.net/"))
					{
						// For example, saxon:foo that is not at a module root, in a module that
						// does not list the saxon namespace as an extension namespace, raises
						// warning SXWN9008 and becomes a literal result element.
						if (isStylesheet == 0 && !element.isExtensionNamespace(net.sf.saxon.lib.NamespaceConstant.SAXON))
						{
							var warning = new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append("saxon:").append(localName).append(" is not being treated as an extension instruction because the namespace  http://saxon.sf.net/ has not been declared in extension-element-prefixes").toString(), "SXWN9008", (net.sf.saxon.expr.parser.Location)element);
							pipe.getErrorListener().warning(warning);
							extensionClass = ClassLiteral<net.sf.saxon.style.LiteralResultElement>.Value;
						}
					}

					net.sf.saxon.style.StyleElement element2;
					// The classes are equal when no downgrade happened, so the built element is
					// returned unchanged.
					if (java.lang.Object.instancehelper_equals((object)extensionClass, (object)java.lang.Object.instancehelper_getClass((object)element)))
					{
						element2 = element;
					}
					else
					{
						try
						{
							// A fresh instance of the replacement class takes over the initialised
							// element's state through substituteFor.
							element2 = (net.sf.saxon.style.StyleElement)(object)extensionClass.newInstance(getCallerID());
						}
						catch (java.lang.InstantiationException ex)
						{
							string msg = new java.lang.StringBuilder().append("Failed to create instance of ").append(extensionClass.getName()).toString();
							// Failures here become TransformerFactoryConfigurationError, unlike
							// the IllegalStateException thrown above.
							throw new javax.xml.transform.TransformerFactoryConfigurationError(ex, msg);
						}
						catch (java.lang.IllegalAccessException ex)
						{
							string msg = new java.lang.StringBuilder().append("Failed to access class ").append(extensionClass.getName()).toString();
							throw new javax.xml.transform.TransformerFactoryConfigurationError(ex, msg);
						}

						element2.substituteFor(element);
					}

					return element2;
				}
			}
			else
			{
				return base.makeElementNode(parent, elementName, elementType, isNilled, attlist, namespaces, namespacesUsed, pipe, location, sequence);
			}
		}

		[LineNumberTable(new byte[] {
			159, 98, 98, 106, 99, 130, 104, 130, 114, 99,
			162, 104, 114, 127, 13, 97
		})]
		public override bool isElementAvailable(string? uri, string? localName, bool instructionsOnly)
		{
			// The base answer takes priority; the extension lookup runs only when it is false.
			bool isElementAvailable = base.isElementAvailable(uri, localName, instructionsOnly);
			if (isElementAvailable)
			{
				return true;
			}

			if (!allowExtensions)
			{
				return false;
			}

			var extensionElementFactory = ((ProfessionalConfiguration)(object)this.config).getExtensionElementFactory(uri);
			if (extensionElementFactory == null)
			{
				return false;
			}

			// Any exception that maps to java.lang.Exception, including a failed instantiation,
			// makes the element count as unavailable.
			try
			{
				var extensionClass = extensionElementFactory.getExtensionClass(localName);
				var element = (net.sf.saxon.style.StyleElement)(object)extensionClass.newInstance(getCallerID());
				// When only instructions count, the instantiated element must report itself as
				// one.
				if (instructionsOnly && !element.isInstruction())
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			catch (System.Exception ex) when (ByteCodeHelper.MapException<java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) != null)
			{
				return false;
			}
		}

		[LineNumberTable(198)]
		public override net.sf.saxon.expr.accum.AccumulatorRegistry makeAccumulatorManager()
		{
			// Each call returns a new, separate registry.
			return new net.sf.saxon.expr.accum.AccumulatorRegistry();
		}

		// Creates the shared CallerID on the first call and returns the same object afterwards.
		internal static CallerID getCallerID()
		{
			if (callerID == null)
			{
				callerID = new CallerIDImpl();
			}

			return callerID;
		}

		// An empty subclass whose instance is passed to newInstance.
		private sealed class CallerIDImpl : CallerID
		{
			internal CallerIDImpl()
			{
			}
		}
	}
}
