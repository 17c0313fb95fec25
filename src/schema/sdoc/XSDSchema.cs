/*
 * Represents the top-level schema element of a schema document while it is compiled: it reads and
 * checks the root attributes, validates the children, and then registers each global component in
 * the owning SingleNamespaceSchema. setSchema and setReferrer must be called before
 * prepareAttributes, because that method writes the target namespace into the schema and reads the
 * referrer's namespace. validate then checks placement, language version and the order of children
 * against the static state tables. postValidate copies each declaration, and each included,
 * imported or redefined schema, into the schema. Defaults read from the attributes are kept in
 * fields and exposed through getters, and a map holds global parameters keyed by qualified name.
 */
namespace com.weldelia.schema.sdoc
{
	using LineNumberTable = IKVM.Attributes.LineNumberTableAttribute;
	using Signature = IKVM.Attributes.SignatureAttribute;
	using Throws = IKVM.Attributes.ThrowsAttribute;
	using Err = net.sf.saxon.trans.Err;
	using Axis = net.sf.saxon.om.Axis;
	using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
	using Collection = java.util.Collection;
	using HashMap = java.util.HashMap;
	using HashSet = java.util.HashSet;
	using Set = java.util.Set;
	using StringTokenizer = java.util.StringTokenizer;
	using Configuration = net.sf.saxon.Configuration;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;

	using GlobalParam = net.sf.saxon.expr.instruct.GlobalParam;
	using Executable = net.sf.saxon.expr.instruct.Executable;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using SchemaException = net.sf.saxon.type.SchemaException;

	using ElementImpl = net.sf.saxon.tree.linked.ElementImpl;

	/// <summary>
	/// <para>The XSDSchema element. This corresponds to a top-level xs:schema
	/// element in a schema document.</para>
	/// </summary>
	public class XSDSchema : SchemaElement
	{

		/// <summary>
		/// Target of setTargetNamespace in prepareAttributes and of every component registration in
		/// postValidate, so it must be set before either runs.
		/// </summary>
		private SingleNamespaceSchema schema;
		private SchemaCompiler compiler;
		/// <summary>
		/// Counts errors on this document only, through incrementErrorCount; postValidate tests the
		/// compiler's own count instead.
		/// </summary>
		private int errorCount = 0;
		private Executable executable;
		[Signature("Ljava/util/HashMap<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/expr/instruct/GlobalParam;>;")]
		private HashMap @params = new HashMap();
		/// <summary>
		/// The include, redefine or override element that pulled this document in, or null for a
		/// top-level document; prepareAttributes uses it to decide chameleon handling.
		/// </summary>
		private SchemaElement referrer;

		private string attributeFormDefault = null;
		private int blockDefault = 0;
		private string elementFormDefault = null;
		private int finalDefault = 0;
		private string targetNamespace;
		/// <summary>
		/// True only when an included, redefined or overridden document has no targetNamespace and
		/// takes its namespace from the including document.
		/// </summary>
		private bool chameleon = false; // set if the schema is a chameleon
		/// <summary>
		/// Stays null until the first isImportedNamespace call fills it from the child import
		/// elements.
		/// </summary>
		private Set importedNamespaces = null;
		private Wildcard openContentWildcard;
		private string openContentMode;
		private bool openContentAppliesToEmpty = false;
		private string xpathDefaultNamespace = NAMESPACE_LOCAL;
		/// <summary>
		/// -1 means no defaultAttributes attribute was resolved; otherwise it holds the low 20 bits
		/// of the name code.
		/// </summary>
		private int defaultAttributeGroup = -1;
		private AttributeGroupReference defaultAttributeGroupReference = null;
		[Signature("Ljava/util/Set<Ljava/lang/String;>;")]
		private Set saxonExtensionEnabled = new HashSet();

		/// <summary>
		/// Each stateNterms array lists the child fingerprints allowed in state N, and the matching
		/// stateNtargets entry gives the state entered after that child.
		/// </summary>
		private static int[] state0terms;
		private static int[] state0targets;
		private static int[] state1terms;
		private static int[] state1targets;
		private static int[] state2terms;
		private static int[] state2targets;
		private static int[] state3terms;
		private static int[] state3targets;
		private static int[] state4terms;
		private static int[] state4targets;
		private static int[] state5terms;
		private static int[] state5targets;
		/// <summary>
		/// Indexed by state number 0 to 5 and passed to checkContentModel in validate.
		/// </summary>
		private static int[][] stateTerms;
		private static int[][] stateTargets;

		[LineNumberTable(new byte[] {162, 17, 136, 113, 145})]
		public virtual string getTargetNamespace()
		{
			// Caches the result, so an absent attribute yields "" and later calls skip the
			// attribute lookup; prepareAttributes may already have filled the field.
			if (targetNamespace == null)
			{
				string ns = getAttributeValue("", "targetNamespace");
				targetNamespace = ns != null ? ns : "";
			}
			return targetNamespace;
		}

		[LineNumberTable((ushort)851), Signature("()Ljava/util/Collection<Lnet/sf/saxon/expr/instruct/GlobalParam;>;")]
		public virtual Collection getGlobalParams()
		{
			return @params.values();
		}

		public virtual int getErrorCount()
		{
			return errorCount;
		}

		[LineNumberTable(new byte[] {162, 193, 110})]
		public virtual void incrementErrorCount()
		{
			this.errorCount++;
		}

		public virtual bool isChameleon()
		{
			return chameleon;
		}

		[LineNumberTable(new byte[] {160, 239, 104, 109, 136, 103, 99, 130, 104, 108, 141, 130})]
		public virtual bool isImportedNamespace(string uri)
		{
			// The set is built once, so import children added after the first call are never seen.
			if (importedNamespaces == null)
			{
				importedNamespaces = new HashSet(10);
				AxisIterator iter = iterateAxis(Axis.CHILD);
				while (true)
				{
					NodeInfo excluded = iter.next();
					if (excluded == null)
					{
						break;
					}
					if (excluded is XSDImport)
					{
						// Collects the import's target namespace, not the namespace of the import
						// element itself.
						string ns = ((XSDImport)excluded).getTargetNamespace();
						importedNamespaces.add(ns);
					}
				}
			}
			return importedNamespaces.contains(uri);
		}

		[LineNumberTable(new byte[] {162, 203, 120, 99, 159, 11}), Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		public virtual void addGlobalParam(GlobalParam param)
		{
			// put replaces any earlier entry before the duplicate is reported, so the map keeps
			// the later parameter.
			GlobalParam inUse = (GlobalParam)@params.put(param.getVariableQName(), param);
			if (inUse != null)
			{
				error("Duplicate declaration of parameter " + param.getVariableQName().getClarkName());
			}
		}

		public virtual string getXPathDefaultNamespace()
		{
			return xpathDefaultNamespace;
		}

		public virtual Executable getExecutable()
		{
			return executable;
		}

		[LineNumberTable(new byte[] {77, 232, 159, 153, 135, 231, 70, 235, 75, 231, 69, 231, 70, 231, 69, 231, 77, 231, 71, 231, 82, 231, 70, 235, 70, 231, 70, 231, 70, 235, 71})]
		public XSDSchema()
		{
			schema = null;
			errorCount = 0;
			@params = new HashMap();
			attributeFormDefault = null;
			blockDefault = 0;
			elementFormDefault = null;
			finalDefault = 0;
			chameleon = false;
			importedNamespaces = null;
			openContentAppliesToEmpty = false;
			xpathDefaultNamespace = NAMESPACE_LOCAL;
			defaultAttributeGroup = -1;
			defaultAttributeGroupReference = null;
			saxonExtensionEnabled = new HashSet();
		}

		public virtual void setSchema(SingleNamespaceSchema schema)
		{
			this.schema = schema;
		}

		public virtual void setSchemaCompiler(SchemaCompiler manager)
		{
			this.compiler = manager;
		}

		public virtual void setReferrer(SchemaElement referrer)
		{
			this.referrer = referrer;
		}

		protected internal override SingleNamespaceSchema getSchema()
		{
			return schema;
		}

		public virtual SchemaCompiler getSchemaCompiler()
		{
			return compiler;
		}

		public virtual string getAttributeFormDefault()
		{
			return attributeFormDefault;
		}

		public virtual int getBlockDefault()
		{
			return blockDefault;
		}

		public virtual int getFinalDefault()
		{
			return finalDefault;
		}

		[LineNumberTable(new byte[] {162, 168, 104, 135, 105, 130, 156})]
		public virtual AttributeGroupReference getDefaultAttributeGroupReference()
		{
			// Memoized: the reference is built once from the resolved name code and reused.
			if (defaultAttributeGroupReference != null)
			{
				return defaultAttributeGroupReference;
			}
			// The -1 sentinel means the schema has no default attribute group, so callers get
			// null.
			if (defaultAttributeGroup == -1)
			{
				return null;
			}
			return (defaultAttributeGroupReference = new AttributeGroupReference((EnterpriseConfiguration)
				getConfiguration(), defaultAttributeGroup));
		}

		public virtual Wildcard getDefaultOpenContentWildcard()
		{
			return openContentWildcard;
		}

		public virtual string getDefaultOpenContentMode()
		{
			return openContentMode;
		}

		public virtual bool defaultOpenContentAppliesToEmpty()
		{
			return openContentAppliesToEmpty;
		}

		public virtual void setDefaultOpenContent(Wildcard wildcard, string mode, bool appliesToEmpty)
		{
			this.openContentWildcard = wildcard;
			this.openContentMode = mode;
			this.openContentAppliesToEmpty = appliesToEmpty;
		}

		public virtual string getElementFormDefault()
		{
			return elementFormDefault;
		}

		[Signature("()Ljava/util/Set<Ljava/lang/String;>;")]
		public virtual Set getAllowedExtensions()
		{
			return saxonExtensionEnabled;
		}

		public virtual void setAttributeFormDefault(string attributeFormDefault)
		{
			this.attributeFormDefault = attributeFormDefault;
		}

		public virtual void setElementFormDefault(string elementFormDefault)
		{
			this.elementFormDefault = elementFormDefault;
		}

		public virtual void setBlockDefault(int value)
		{
			this.blockDefault = value;
		}

		public virtual void setFinalDefault(int value)
		{
			this.finalDefault = value;
		}

		[LineNumberTable(new byte[] {160, 98, 108, 140, 103, 159, 49, 136, 113, 107, 107, 130, 198, 122, 114, 106, 107, 161, 108, 108, 137, 191, 8, 118, 137, 107, 240, 72, 114, 100, 110, 105, 245, 69, 230, 71, 114, 100, 124, 138, 242, 71, 114, 196, 191, 10, 2, 98, 237, 69, 114, 100, 124, 138, 242, 71, 114, 100, 241, 69, 200, 114, 100, 241, 71, 232, 74, 114, 100, 168}), Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		public override void prepareAttributes()
		{
			// A new Executable is created on each call and replaces any earlier one.
			Configuration config = ((NodeInfo)getDocumentRoot()).getConfiguration();
			executable = new Executable(config);
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			string[] allowed = new string[] {"attributeFormDefault", "blockDefault", "defaultAttributes", "elementFormDefault", "finalDefault", "id", "targetNamespace", "version", "xpathDefaultNamespace"};
			allowAttributes(atts, allowed);
			string targetNS = atts.getValue("", "targetNamespace");
			// An empty targetNamespace is reported and then treated as absent, so it can fall into
			// the chameleon branch below.
			if (targetNS != null && targetNS.Length == 0)
			{
				error("The zero-length string is not a legal namespace URI");
				targetNS = null;
			}
			if (targetNS != null)
			{
				// An included, redefined or overridden document that declares a namespace must
				// match the including document's namespace exactly; for example, "urn:a" under
				// "urn:b" is an error.
				if (referrer is XSDInclude || referrer is XSDRedefine || referrer is XSDOverride)
				{
					string parentNS = referrer.getXSDSchema().getTargetNamespace();
					if (!parentNS.Equals(targetNS))
					{
						error("The target namespace of the included schema must be the same as the target namespace of the including schema");
						// The early return skips all remaining attributes, including the id and
						// the form, block and final defaults.
						return;
					}
				}
				// The namespace is registered both with the schema and as a surrogate schema in
				// the configuration, which must be an EnterpriseConfiguration or the cast fails.
				schema.setTargetNamespace(targetNS);
				((EnterpriseConfiguration)config).addSurrogateSchema(targetNS);
				this.targetNamespace = targetNS;
			}
			else
			{
				// No namespace under include, redefine or override: the document is a chameleon
				// and takes the includer's namespace.
				if (referrer is XSDInclude || referrer is XSDRedefine || referrer is XSDOverride)
				{
					targetNamespace = referrer.getXSDSchema().getTargetNamespace();
					chameleon = true;
				}
				else
				{
					// A top-level document without a namespace gets the empty namespace and is
					// registered as such.
					targetNamespace = "";
					((EnterpriseConfiguration)config).addSurrogateSchema("");
				}
			}
			string extensions = atts.getValue("http://saxon.sf.net/", "extensions");
			if (extensions != null)
			{
				// Splits on space, tab, newline and carriage return; for example, "a  b" adds "a"
				// and "b", and a repeated token is stored once because the target is a set.
				StringTokenizer tok = new StringTokenizer(extensions, " \t\n\r");
				while (tok.hasMoreTokens())
				{
					saxonExtensionEnabled.add(tok.nextToken());
				}
			}
			// process the id attribute, if any
			processId();
			// get the attributeFormDefault
			string aftemp = atts.getValue("", "attributeFormDefault");
			if (aftemp != null)
			{
				// Only the exact strings "qualified" and "unqualified" are accepted; any other
				// value is reported and the field stays null.
				if (aftemp.Equals("qualified") || aftemp.Equals("unqualified"))
				{
					setAttributeFormDefault(aftemp);
				}
				else
				{
					invalidAttributeValue("attributeFormDefault", aftemp, "Must be 'qualified' or 'unqualified'");
				}
			}
			aftemp = atts.getValue("", "defaultAttributes");
			if (aftemp != null)
			{
				try
				{
					// The name is resolved once here so validate can tell the attribute was
					// present; the mask keeps the low 20 bits of the code.
					defaultAttributeGroup = getNameCode(aftemp, 3) & 0xfffff;
				}
				catch (SchemaException err)
				{
					// A name that cannot be resolved is reported and leaves defaultAttributeGroup
					// at -1.
					error(err.getMessage());
				}
			}
			// get the elementFormDefault
			aftemp = atts.getValue("", "elementFormDefault");
			if (aftemp != null)
			{
				if (aftemp.Equals("qualified") || aftemp.Equals("unqualified"))
				{
					setElementFormDefault(aftemp);
				}
				else
				{
					invalidAttributeValue("elementFormDefault", aftemp, "Must be 'qualified' or 'unqualified'");
				}
			}
			// get the blockDefault and finalDefault
			aftemp = atts.getValue("", "blockDefault");
			if (aftemp != null)
			{
				// Parsing and reporting of bad tokens happen in parseFinalOrBlock; the value
				// stored is whatever it returns.
				int block = parseFinalOrBlock("blockDefault", aftemp, 19);
				setBlockDefault(block);
			}
			aftemp = atts.getValue("", "finalDefault");
			if (aftemp != null)
			{
				int final_Renamed = parseFinalOrBlock("finalDefault", aftemp, 15);
				setFinalDefault(final_Renamed);
			}
			aftemp = atts.getValue("", "xpathDefaultNamespace");
			if (aftemp != null)
			{
				// Stored as written, with no check here; validate rejects any value other than the
				// default under XSD 1.0.
				xpathDefaultNamespace = aftemp;
			}
		}

		[LineNumberTable(new byte[] {161, 8, 111, 127, 30, 161, 106, 114, 139, 105, 203, 145, 137, 145, 191, 9, 2, 98, 205}), Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		public override void validate(SchemaCompiler compiler)
		{
			// Reports and stops if the parent is anything other than the document node, so nothing
			// else is checked for a nested schema element.
			if (getParent().getNodeKind() != net.sf.saxon.type.Type.DOCUMENT)
			{
				error(Err.wrap(java.lang.CharSequence.Cast(getDisplayName()), 1) + " must be the outermost element in a schema document");
				return;
			}
			// XSD 1.1 constructs for xpathDefaultNamespace and defaultAttributeGroup must not be accepted under XSD 1.0
			if (compiler.getLanguageVersion() == 10)
			{
				// These errors do not return, so the content model is still checked under XSD 1.0.
				if (!xpathDefaultNamespace.Equals(NAMESPACE_LOCAL))
				{
					error("The xpathDefaultNamespace attribute requires XSD 1.1 to be enabled");
				}
				if (defaultAttributeGroup != -1)
				{
					error("The defaultAttributes attribute requires XSD 1.1 to be enabled");
				}
			}
			// Checks the sequence of children against the state tables. For example, import (597)
			// moves state 0 to 2, defaultOpenContent (589) moves 2 to 3, and element (591) moves 3
			// to 1. From state 1 only the declaration terms are listed, so a later include (598)
			// has no transition.
			checkContentModel(stateTerms, stateTargets, false);
			if (defaultAttributeGroup != -1)
			{
				// Resolves the name again from the raw attribute value, this time with a different
				// second argument, and overwrites the value set in prepareAttributes.
				string name = ((ElementImpl)this).getAttributeValue("", "defaultAttributes");
				try
				{
					defaultAttributeGroup = getNameCode(name, 0) & 0xfffff;
				}
				catch (SchemaException err)
				{
					error(err.getMessage());
				}
			}
		}

		[LineNumberTable(new byte[] {161, 47, 136, 103, 99, 130, 104, 140, 98, 136, 103, 99, 130, 112, 140, 98}), Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		protected internal override void validateChildren(SchemaCompiler compiler)
		{
			// validate any xs:defaultOpenContent child first, then all the other children
			AxisIterator iter = iterateAxis(Axis.CHILD);
			NodeInfo node;
			// First pass: only the defaultOpenContent child, so its subtree is validated before
			// any sibling, whatever their document order.
			while (true)
			{
				node = iter.next();
				if (node == null)
				{
					break;
				}
				if (node is XSDDefaultOpenContent)
				{
					((SchemaElement)node).validateSubtree(compiler);
				}
			}
			iter = iterateAxis(Axis.CHILD);
			while (true)
			{
				node = iter.next();
				if (node == null)
				{
					break;
				}
				// Second pass: every other schema element; children that are not SchemaElement
				// instances are skipped.
				if (node is SchemaElement && !(node is XSDDefaultOpenContent))
				{
					((SchemaElement)node).validateSubtree(compiler);
				}
			}
		}

		protected internal override bool isFinalState(int state)
		{
			// All six states of the tables are accepting, so a schema element with no children
			// passes the content model check.
			return state == 0 || state == 1 || state == 2 || state == 3 || state == 4 || state == 5;
		}

		[LineNumberTable(new byte[] {161, 124, 136, 103, 99, 133, 135, 159, 160, 74, 108, 131, 133, 115, 145, 108, 165, 109, 132, 133, 105, 111, 151, 141, 165, 109, 105, 120, 151, 141, 165, 229, 69, 223, 2, 226, 61, 98, 109, 129, 105, 120, 157, 141, 165, 109, 105, 116, 141, 109, 165, 141, 105, 169, 116, 146, 205, 165, 109, 116, 159, 3, 141, 197, 109, 137, 105, 213, 110, 108, 245, 71, 109, 135, 110, 105, 242, 71, 109, 100, 110, 105, 240, 70, 101}), Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		public override void postValidate(SchemaCompiler compiler)
		{
			AxisIterator iter = iterateAxis(Axis.CHILD);
			while (true)
			{
				NodeInfo node = iter.next();
				if (node == null)
				{
					break;
				}
				// Dispatch uses the child's fingerprint; fingerprints not listed below are passed
				// over with no action.
				int fingerprint = node.getFingerprint();
				switch (fingerprint)
				{
				case 584:
				{
					// xs:attribute
					AttributeDecl att = ((XSDAttribute)node).getAttributeDeclaration();
					if (att == null)
					{
						break;
					}
					// A duplicate attribute declaration is reported but still added, unlike
					// attribute groups, which are added only when new.
					if (schema.getAttributeDecl(att.getFingerprint()) != null)
					{
						duplicate("attribute declaration", att.getDisplayName());
					}
					schema.addAttributeDecl(att);
					break;
				}

				case 585:
				{
					// xs:attributeGroup
					AttributeGroupDecl atg = ((XSDAttributeGroup)node).getAttributeGroupDecl();
					if (atg == null)
					{
						break;
					}
					int fp = atg.getFingerprint();
					if (schema.getAttributeGroup(fp) != null)
					{
						duplicate("attribute group", atg.getDisplayName());
					}
					else
					{
						schema.addAttributeGroup(atg);
					}
					break;
				}

				case 588:
				{
					// xs:complexType
					UserComplexType type = ((XSDComplexType)node).getComplexType();
					int fp = type.getFingerprint();
					// A duplicate is reported only when the fingerprint is above 1023; an existing
					// type with a lower fingerprint is added again without error.
					if (schema.getSchemaType(fp) != null && fp > 1023)
					{
						duplicate("complex type", type.getName());
					}
					else
					{
						schema.addType(type);
					}
					break;
				}

				case 589:
				{
					// xs:defaultOpenContent
					break;
				}

				case 591:
				{
					// xs:element
					ElementDecl decl = ((XSDElement)node).getElementDeclaration();
					string name = decl.getName();
					if (schema.getElementDecl(decl.getFingerprint()) != null)
					{
						duplicate("element declaration", name);
					}
					// As with attributes, a duplicate element declaration is reported and then
					// added anyway.
					schema.addElementDecl(decl);
					break;
				}

				case 596:
				{
					// xs:group
					ModelGroupDefinition gp = ((XSDGroup)node).getGroupDeclaration();
					string name = gp.getName();
					if (name == null)
					{
						// Inside the switch, continue moves straight to the next child, so unnamed
						// groups are never registered.
						continue;
					}
					if (schema.getGroup(gp.getFingerprint()) != null)
					{
						duplicate("group", name);
					}
					else
					{
						schema.addGroup(gp);
					}
					break;
				}

				case 611:
				{
					// xs:notation
					Notation not = ((XSDNotation)node).getNotation();
					if (schema.getNotation(not.getFingerprint()) != null)
					{
						duplicate("notation", getNamePool().getDisplayName(not.getFingerprint()));
					}
					else
					{
						schema.addNotation(not);
					}
					break;
				}

				case 615:
				{
					// xs:redefine
					SingleNamespaceSchema included = ((XSDRedefine)node).getRedefinedSchema();
					if (included != null)
					{
						// The redefined schema is copied first; the compiler's error count covers
						// all earlier errors too, so any prior error also triggers this message.
						included.copyTo(schema, compiler);
						if (compiler.getErrorCount() > 0)
						{
							((XSDRedefine)node).error("The redefined schema document resulted in conflicting components");
						}
					}
					break;
				}

				case 598:
				{
					// xs:include
					PreparedSchema included = ((XSDInclude)node).getIncludedSchema();
					if (included == null)
					{
						break;
					}
					// If the compiler already holds errors, the included schema is not copied at
					// all, only reported.
					if (compiler.getErrorCount() > 0)
					{
						((XSDInclude)node).error("Errors were found in the included schema document");
					}
					else
					{
						included.copyTo(schema, compiler);
						if (compiler.getErrorCount() > 0)
						{
							((XSDInclude)node).error("The included schema document resulted in conflicting components");
						}
					}
					break;
				}

				case 597:
				{
					// xs:import
					PreparedSchema included = ((XSDImport)node).getImportedSchema();
					if (included != null)
					{
						// Same copy-then-check sequence as redefine, reported on the import
						// element.
						included.copyTo(schema, compiler);
						if (compiler.getErrorCount() > 0)
						{
							((XSDImport)node).error("The imported schema document resulted in conflicting components");
						}
					}
					break;
				}

				case 621:
				{
					// xs:simpleType
					SimpleTypeDefinition type;
					try
					{
						type = ((XSDSimpleType)node).getSimpleTypeDefinition();
					}
					catch (SchemaException err)
					{
						error(err.getMessage());
						// A failure here returns from postValidate, so children after this simple
						// type are not registered.
						return;
					}
					int fp = type.getFingerprint();
					// Same threshold as for complex types: the duplicate check applies only to
					// fingerprints above 1023.
					if (schema.getSchemaType(fp) != null && fp > 1023)
					{
						duplicate("simple type", getNamePool().getDisplayName(fp));
					}
					else
					{
						schema.addType(type);
					}
					break;
				}
				}
			}
		}

		[LineNumberTable((ushort)842)]
		public virtual GlobalParam getGlobalParam(StructuredQName name)
		{
			// Returns null when no parameter with that name was added.
			return (GlobalParam)@params.get(name);
		}

		[LineNumberTable(new byte[] {159, 31, 101, 255, 89, 69, 159, 37, 191, 44, 159, 12, 255, 89, 69, 159, 37, 191, 44, 159, 12, 191, 44, 159, 12, 191, 44, 159, 12, 159, 28})]
		static XSDSchema()
		{
			// States 0 and 2 accept the full list, including 613, 597, 598 and 615, which lead to
			// state 2, and 589, which leads to state 3; declarations lead to state 1.
			state0terms = new int[] {613, 597, 589, 621, 578, 585, 588, 598, 611, 591, 584, 596, 615};
			state0targets = new int[] {2, 2, 3, 1, 2, 1, 1, 2, 1, 1, 1, 1, 2};
			state1terms = new int[] {591, 596, 621, 588, 611, 585, 584, 578};
			// From states 1 and 4, term 578 leads to state 4, and from states 3 and 5 it leads to
			// state 5; 589 and the import, include and redefine terms are absent from these four
			// states.
			state1targets = new int[] {1, 1, 1, 1, 1, 1, 1, 4};
			state2terms = new int[] {613, 597, 589, 621, 578, 585, 588, 598, 611, 591, 584, 596, 615};
			state2targets = new int[] {2, 2, 3, 1, 2, 1, 1, 2, 1, 1, 1, 1, 2};
			state3terms = new int[] {591, 596, 621, 588, 611, 585, 584, 578};
			state3targets = new int[] {1, 1, 1, 1, 1, 1, 1, 5};
			state4terms = new int[] {591, 596, 621, 588, 611, 585, 584, 578};
			state4targets = new int[] {1, 1, 1, 1, 1, 1, 1, 4};
			state5terms = new int[] {591, 596, 621, 588, 611, 585, 584, 578};
			state5targets = new int[] {1, 1, 1, 1, 1, 1, 1, 5};
			// Array position equals the state number used by the target arrays.
			stateTerms = new int[][] {state0terms, state1terms, state2terms, state3terms, state4terms, state5terms};
			stateTargets = new int[][] {state0targets, state1targets, state2targets, state3targets, state4targets, state5targets};
		}
	}

}
