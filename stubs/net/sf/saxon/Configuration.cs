// Stand-in for the base engine's Configuration. newConfiguration creates the class named
// com.weldelia.config.EnterpriseConfiguration where the build holds it, as the engine looks it up
// by name, else this plain configuration, which has no licence to report. A new configuration
// initializes the platform with itself first, as the engine does.
namespace net.sf.saxon
{
	public class Configuration : java.lang.Object
	{
		public Configuration()
		{
			getPlatform().initialize(this);
		}

		public static Configuration newConfiguration()
		{
			global::System.Type type = typeof(Configuration).Assembly.GetType("com.weldelia.config.EnterpriseConfiguration");
			if (type == null)
			{
				return new Configuration();
			}
			try
			{
				return (Configuration)global::System.Activator.CreateInstance(type);
			}
			catch (global::System.Reflection.TargetInvocationException e)
			{
				global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		public virtual void displayLicenseMessage()
		{
		}

		public virtual java.io.PrintStream getStandardErrorOutput()
		{
			return java.lang.System.err;
		}

		public static readonly java.util.Set booleanFeatures = new java.util.HashSet();

		public net.sf.saxon.functions.FunctionLibraryList builtInExtensionLibraryList;

		public net.sf.saxon.type.TypeHierarchy typeHierarchy;

		public net.sf.saxon.type.TypeHierarchy TypeHierarchy;

		public const int XML_SCHEMA = 52;

		public const int XPATH = 2;

		public const int XQUERY = 51;

		public const int XSD10 = 10;

		public const int XSD11 = 11;

		public const int XSLT = 50;

		public virtual net.sf.saxon.trans.packages.IPackageLoader makePackageLoaderBridge()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makePackageLoaderBridge is not available in the engine stand-in");
		}

		public virtual void addExtensionBinders(net.sf.saxon.functions.FunctionLibraryList list)
		{
		}

		public virtual void addSchemaForBuiltInNamespace(string @namespace)
		{
		}

		public virtual void addSchemaSource(global::javax.xml.transform.Source schemaSource, global::javax.xml.transform.ErrorListener errorListener)
		{
		}

		public virtual net.sf.saxon.om.DocumentInfo buildDocument(global::javax.xml.transform.Source source0)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.buildDocument is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.TreeInfo buildDocumentTree(global::javax.xml.transform.stream.StreamSource streamSource0)
		{
			return buildDocumentTree(streamSource0, new net.sf.saxon.lib.ParseOptions());
		}

		public virtual void checkLicensedFeature(int feature, string name, int localLicenseId)
		{
			throw new net.sf.saxon.trans.LicenseException("Requested feature (" + name + ") requires a licensed configuration", 6);
		}

		public virtual void checkLicensedFeature(int arg0, string arg1)
		{
			checkLicensedFeature(arg0, arg1, -1);
		}

		public virtual void checkStrictStreamability(net.sf.saxon.style.XSLTemplate template, net.sf.saxon.expr.Expression body)
		{
		}

		public virtual void checkTypeDerivationIsOK(net.sf.saxon.type.SchemaType derived, net.sf.saxon.type.SchemaType @base, int block)
		{
		}

		public virtual void clearSchemaCache()
		{
		}

		public virtual net.sf.saxon.regex.RegularExpression compileRegularExpression(global::java.lang.CharSequence regex, string flags, string hostLanguage, global::java.util.List warnings)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.compileRegularExpression is not available in the engine stand-in");
		}

		public virtual void createByteCodeReport(string fileName)
		{
		}

		public virtual net.sf.saxon.lib.InvalidityReportGenerator createValidityReporter()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.createValidityReporter is not available in the engine stand-in");
		}

		public virtual void disableLicensing()
		{
		}

		public virtual void exportComponents(net.sf.saxon.@event.Receiver @out)
		{
		}

		public virtual net.sf.saxon.ma.map.MapItem externalObjectAsMap(net.sf.saxon.value.ObjectValue value, string required)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.externalObjectAsMap is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.Receiver getAnnotationStripper(net.sf.saxon.@event.Receiver destination)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getAnnotationStripper is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaDeclaration getAttributeDeclaration(net.sf.saxon.om.StructuredQName attributeName)
		{
			return null;
		}

		public virtual net.sf.saxon.type.SchemaDeclaration getAttributeDeclaration(int fingerprint)
		{
			return null;
		}

		private bool allowStreamabilityExtensions;

		public virtual bool isAllowStreamabilityExtensions()
		{
			return allowStreamabilityExtensions;
		}

		public virtual void setAllowStreamabilityExtensions(bool allow)
		{
			allowStreamabilityExtensions = allow;
		}

		public virtual bool getBooleanProperty(object feature0)
		{
			object value = properties.containsKey(feature0) ? properties.get(feature0) : (feature0 as net.sf.saxon.lib.Feature)?.defaultValue;
			return value is java.lang.Boolean b && b.booleanValue();
		}

		public virtual net.sf.saxon.functions.FunctionLibraryList getBuiltInExtensionLibraryList()
		{
			if (builtInExtensionLibraryList == null)
			{
				builtInExtensionLibraryList = new net.sf.saxon.functions.FunctionLibraryList();
			}
			return builtInExtensionLibraryList;
		}

		// The codepoint collation; other collations are not known here (null).
		public virtual net.sf.saxon.lib.StringCollator getCollation(string arg0)
		{
			return arg0 == null || arg0 == net.sf.saxon.lib.NamespaceConstant.CODEPOINT_COLLATION_URI ? net.sf.saxon.expr.sort.CodepointCollator.getInstance() : null;
		}

		public virtual net.sf.saxon.lib.StringCollator getCollation(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getCollation is not available in the engine stand-in");
		}

		public virtual object getConfigurationProperty(net.sf.saxon.lib.Feature feature)
		{
			return properties.containsKey(feature) ? properties.get(feature) : feature.defaultValue;
		}

		public virtual net.sf.saxon.expr.XPathContext getConversionContext()
		{
			return new net.sf.saxon.expr.parser.EarlyEvaluationContext(this);
		}

		private net.sf.saxon.lib.ConversionRules conversionRules;

		public virtual net.sf.saxon.lib.ConversionRules getConversionRules()
		{
			if (conversionRules == null)
			{
				conversionRules = new net.sf.saxon.lib.ConversionRules();
			}
			return conversionRules;
		}

		public virtual object getDebugger()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getDebugger is not available in the engine stand-in");
		}

		public virtual global::java.util.Collection getDeclaredSchemaParameters()
		{
			return new java.util.ArrayList();
		}

		public virtual string getDefaultCollationName()
		{
			return net.sf.saxon.lib.NamespaceConstant.CODEPOINT_COLLATION_URI;
		}

		public virtual net.sf.saxon.expr.parser.ContextItemStaticInfo getDefaultContextItemStaticInfo()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getDefaultContextItemStaticInfo is not available in the engine stand-in");
		}

		public virtual string getDefaultCountry()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getDefaultCountry is not available in the engine stand-in");
		}

		public virtual string getDefaultLanguage()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getDefaultLanguage is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.CompilerInfo getDefaultXsltCompilerInfo()
		{
			return defaultXsltCompilerInfo;
		}

		private readonly net.sf.saxon.tree.util.DocumentNumberAllocator documentNumberAllocator = new net.sf.saxon.tree.util.DocumentNumberAllocator();

		public virtual net.sf.saxon.tree.util.DocumentNumberAllocator getDocumentNumberAllocator()
		{
			return documentNumberAllocator;
		}

		public virtual net.sf.saxon.@event.Receiver getDocumentValidator(net.sf.saxon.@event.Receiver receiver, string systemId, net.sf.saxon.lib.ParseOptions validationOptions, net.sf.saxon.expr.parser.Location initiatingLocation)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getDocumentValidator is not available in the engine stand-in");
		}

		public virtual string getEditionCode()
		{
			return "HE";
		}

		public virtual net.sf.saxon.type.SchemaDeclaration getElementDeclaration(net.sf.saxon.om.StructuredQName qName)
		{
			return null;
		}

		public virtual net.sf.saxon.type.SchemaDeclaration getElementDeclaration(int fingerprint)
		{
			return null;
		}

		public virtual net.sf.saxon.@event.Receiver getElementValidator(net.sf.saxon.@event.Receiver receiver, net.sf.saxon.lib.ParseOptions options, net.sf.saxon.expr.parser.Location location)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getElementValidator is not available in the engine stand-in");
		}

		/// <summary>
		/// This is null until setErrorListener stores an UnfailingErrorListener, whereas Saxon
		/// always has a standard listener in place.
		/// </summary>
		public virtual net.sf.saxon.lib.UnfailingErrorListener getErrorListener()
		{
			return errorListener;
		}

		public virtual global::java.util.Iterator getExtensionsOfType(net.sf.saxon.type.SchemaType type)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getExtensionsOfType is not available in the engine stand-in");
		}

		private readonly global::java.util.List externalObjectModels = new global::java.util.ArrayList();

		public virtual global::java.lang.Iterable getExternalObjectModels()
		{
			return externalObjectModels;
		}

		public virtual global::java.util.function.Function getFocusTrackerFactory(net.sf.saxon.expr.instruct.Executable exec, bool multithreaded)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getFocusTrackerFactory is not available in the engine stand-in");
		}

		public virtual global::java.util.Set getImportedNamespaces()
		{
			return new java.util.HashSet();
		}

		public virtual object getInstance(string arg0, object arg1)
		{
			// The second argument is ignored and the class is found by name alone. Saxon loads it
			// through its dynamic loader and uses that argument as the class loader when it is not
			// null.
			return java.lang.Class.forName(arg0).newInstance();
		}

		public virtual net.sf.saxon.functions.IntegratedFunctionLibrary getIntegratedFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getIntegratedFunctionLibrary is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.JavaExternalObjectType getJavaExternalObjectType(global::java.lang.Class theClass)
		{
			return new net.sf.saxon.type.JavaExternalObjectType(this, theClass);
		}

		public virtual string getLicenseFeature(string name)
		{
			return null;
		}

		public virtual net.sf.saxon.lib.Logger getLogger()
		{
			return logger;
		}

		public virtual net.sf.saxon.om.SequenceIterator getMultithreadedItemMappingIterator(net.sf.saxon.om.SequenceIterator @base, net.sf.saxon.expr.ItemMappingFunction action)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getMultithreadedItemMappingIterator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NameChecker getNameChecker()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getNameChecker is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			return namePool;
		}

		public virtual net.sf.saxon.expr.parser.OptimizerOptions getOptimizerOptions()
		{
			return optimizerOptions;
		}

		public virtual net.sf.saxon.lib.ParseOptions getParseOptions()
		{
			return parseOptions;
		}

		public static net.sf.saxon.Platform getPlatform()
		{
			return net.sf.saxon.Version.platform;
		}

		public virtual net.sf.saxon.s9api.Processor getProcessor()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getProcessor is not available in the engine stand-in");
		}

		public virtual string getProductTitle()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getProductTitle is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Function getSchemaAsFunctionItem()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getSchemaAsFunctionItem is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Function getSchemaComponentAsFunctionItem(string kind, net.sf.saxon.value.QNameValue name)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getSchemaComponentAsFunctionItem is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType(net.sf.saxon.om.StructuredQName name)
		{
			// Without a schema, only the built-in types have names.
			return name.getURI() == "http://www.w3.org/2001/XMLSchema" ? net.sf.saxon.type.BuiltInType.getSchemaTypeByLocalName(name.getLocalPart()) : null;
		}

		public virtual net.sf.saxon.lib.SerializerFactory getSerializerFactory()
		{
			// Every configuration has a serializer factory; the plain one serves until another is set.
			if (serializerFactory == null)
			{
				serializerFactory = new net.sf.saxon.lib.SerializerFactory(this);
			}
			return serializerFactory;
		}

		public virtual int getStreamability()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getStreamability is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Function getSystemFunction(net.sf.saxon.om.StructuredQName name, int arity)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getSystemFunction is not available in the engine stand-in");
		}

		public virtual global::javax.xml.transform.URIResolver getSystemURIResolver()
		{
			return new net.sf.saxon.lib.StandardURIResolver(this);
		}

		public virtual net.sf.saxon.tree.tiny.TreeStatistics getTreeStatistics()
		{
			return treeStatistics;
		}

		public virtual net.sf.saxon.expr.parser.TypeChecker getTypeChecker(bool arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getTypeChecker is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.TypeHierarchy getTypeHierarchy()
		{
			if (typeHierarchy == null)
			{
				typeHierarchy = new net.sf.saxon.type.TypeHierarchy(this);
			}
			return typeHierarchy;
		}

		public virtual global::javax.xml.transform.URIResolver getURIResolver()
		{
			return uRIResolver;
		}

		public virtual net.sf.saxon.functions.registry.BuiltInFunctionSet getUseWhenFunctionSet()
		{
			return net.sf.saxon.functions.registry.UseWhen30FunctionSet.getInstance();
		}

		public virtual global::java.util.function.IntPredicate getValidCharacterChecker()
		{
			// The XML 1.0 character test.
			return new global::java.util.function.IntPredicate.__Lambda(c => c == 0x9 || c == 0xA || c == 0xD || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD) || (c >= 0x10000 && c <= 0x10FFFF));
		}

		public virtual net.sf.saxon.functions.VendorFunctionLibrary getVendorFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getVendorFunctionLibrary is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.registry.BuiltInFunctionSet getXPath30FunctionSet()
		{
			return net.sf.saxon.functions.registry.XPath30FunctionSet.getInstance();
		}

		public virtual net.sf.saxon.functions.registry.BuiltInFunctionSet getXPath31FunctionSet()
		{
			return net.sf.saxon.functions.registry.XPath31FunctionSet.getInstance();
		}

		public virtual net.sf.saxon.functions.registry.BuiltInFunctionSet getXQueryUpdateFunctionSet()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.getXQueryUpdateFunctionSet is not available in the engine stand-in");
		}

		public virtual int getXsdVersion()
		{
			return xsdVersion;
		}

		public virtual net.sf.saxon.functions.registry.BuiltInFunctionSet getXSLT30FunctionSet()
		{
			return net.sf.saxon.functions.registry.XSLT30FunctionSet.getInstance();
		}

		public virtual void importComponents(global::javax.xml.transform.Source source)
		{
		}

		public virtual void importLicenseDetails(net.sf.saxon.Configuration other)
		{
		}

		public static net.sf.saxon.Configuration instantiateConfiguration(string arg0, global::java.lang.ClassLoader classLoader1)
		{
			// The class loader argument is ignored here, whereas Saxon loads the class through it
			// when one is given.
			return (net.sf.saxon.Configuration)java.lang.Class.forName(arg0).newInstance();
		}

		public virtual void internalSetBooleanProperty(net.sf.saxon.lib.Feature feature0, object arg1)
		{
			properties.put(feature0, arg1);
		}

		public virtual bool isDeclaredNotation(string uri, string local)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.isDeclaredNotation is not available in the engine stand-in");
		}

		public virtual bool isDeferredByteCode(int hostLanguage)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.isDeferredByteCode is not available in the engine stand-in");
		}

		public virtual bool isExtensionElementAvailable(net.sf.saxon.om.StructuredQName qName)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.isExtensionElementAvailable is not available in the engine stand-in");
		}

		public virtual bool isFeatureAllowedBySecondaryLicense(int localLicenseId, int feature)
		{
			return false;
		}

		public virtual bool isGenerateByteCode(int hostLanguage)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.isGenerateByteCode is not available in the engine stand-in");
		}

		public virtual bool isJITEnabled()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.isJITEnabled is not available in the engine stand-in");
		}

		public virtual bool isLicensedFeature(int feature)
		{
			return false;
		}

		public virtual bool isLineNumbering()
		{
			return parseOptions.isLineNumbering();
		}

		public virtual void setLineNumbering(bool lineNumbering)
		{
			parseOptions.setLineNumbering(lineNumbering);
		}

		public virtual bool isSchemaAvailable(string targetNamespace)
		{
			return false;
		}

		public virtual bool isStreamedNode(net.sf.saxon.om.NodeInfo node)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.isStreamedNode is not available in the engine stand-in");
		}

		public virtual bool isTiming()
		{
			return timing || java.lang.Boolean.TRUE.equals(getConfigurationProperty(net.sf.saxon.lib.Feature.TIMING));
		}

		public virtual bool isValidationWarnings()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.isValidationWarnings is not available in the engine stand-in");
		}

		public static global::java.io.InputStream locateResource(string arg0, global::java.util.ArrayList arrayList1, global::java.util.ArrayList arrayList2)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.locateResource is not available in the engine stand-in");
		}

		public static global::javax.xml.transform.stream.StreamSource locateResourceSource(string arg0, global::java.util.ArrayList arrayList1, global::java.util.ArrayList arrayList2)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.locateResourceSource is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.accum.AccumulatorRegistry makeAccumulatorRegistry()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeAccumulatorRegistry is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence makeClosure(net.sf.saxon.expr.Expression expression, int @ref, net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeClosure is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.CompilerInfo makeCompilerInfo()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeCompilerInfo is not available in the engine stand-in");
		}

		// The base engine has no bytecode compiler; a configuration that has one overrides this.
		public virtual net.sf.saxon.expr.parser.ICompilerService makeCompilerService(int hostLanguage)
		{
			return null;
		}

		protected internal virtual net.sf.saxon.trans.ConfigurationReader makeConfigurationReader()
		{
			return new net.sf.saxon.trans.ConfigurationReader();
		}

		public virtual net.sf.saxon.expr.parser.ContextItemStaticInfo makeContextItemStaticInfo(net.sf.saxon.type.ItemType itemType, bool maybeUndefined)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeContextItemStaticInfo is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.FilterFactory makeDocumentProjector(net.sf.saxon.expr.parser.PathMap.PathMapRoot map)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeDocumentProjector is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.FilterFactory makeDocumentProjector(net.sf.saxon.query.XQueryExpression exp)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeDocumentProjector is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeEvaluateInstruction(net.sf.saxon.style.XSLEvaluate source, net.sf.saxon.style.ComponentDeclaration decl)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeEvaluateInstruction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeFunctionSequenceCoercer(net.sf.saxon.type.SpecificFunctionType type, net.sf.saxon.expr.Expression exp, net.sf.saxon.expr.parser.RoleDiagnostic role)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeFunctionSequenceCoercer is not available in the engine stand-in");
		}

		public virtual global::java.util.Map makeMethodMap(global::java.lang.Class javaClass, string required)
		{
			return new java.util.HashMap();
		}

		public virtual net.sf.saxon.trans.SimpleMode makeMode(net.sf.saxon.om.StructuredQName modeName, net.sf.saxon.trans.CompilerInfo compilerInfo)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeMode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeObjectLookupExpression(net.sf.saxon.expr.Expression lhs, net.sf.saxon.expr.Expression rhs)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeObjectLookupExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.PipelineConfiguration makePipelineConfiguration()
		{
			return new net.sf.saxon.@event.PipelineConfiguration(this);
		}

		public virtual net.sf.saxon.lib.SchemaURIResolver makeSchemaURIResolver(global::javax.xml.transform.URIResolver resolver)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeSchemaURIResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue makeSequenceExtent(net.sf.saxon.expr.Expression expression, int @ref, net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeSequenceExtent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager makeSlotManager()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeSlotManager is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.query.StaticQueryContext makeStaticQueryContext(bool copyFromDefault)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeStaticQueryContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.Receiver makeStreamingTransformer(net.sf.saxon.expr.XPathContext context, net.sf.saxon.trans.Mode mode, net.sf.saxon.expr.instruct.ParameterSet ordinaryParams, net.sf.saxon.expr.instruct.ParameterSet tunnelParams)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeStreamingTransformer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeStreamInstruction(net.sf.saxon.expr.Expression hrefExp, net.sf.saxon.expr.Expression body, bool streaming, net.sf.saxon.lib.ParseOptions options, net.sf.saxon.expr.PackageData packageData, net.sf.saxon.expr.parser.Location location, net.sf.saxon.expr.parser.RetainedStaticContext rsc)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeStreamInstruction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.StyleNodeFactory makeStyleNodeFactory(net.sf.saxon.style.Compilation compilation)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeStyleNodeFactory is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.StylesheetPackage makeStylesheetPackage()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeStylesheetPackage is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Function makeSystemFunction(string arg0, int arg1)
		{
			net.sf.saxon.functions.SystemFunction f = net.sf.saxon.functions.registry.XPath31FunctionSet.getInstance().makeFunction(arg0, arg1);
			if (f != null)
			{
				f.setRetainedStaticContext(new net.sf.saxon.expr.parser.RetainedStaticContext(this));
			}
			return f;
		}

		public virtual net.sf.saxon.expr.XPathContextMajor.ThreadManager makeThreadManager()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeThreadManager is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.TypeAliasManager makeTypeAliasManager()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeTypeAliasManager is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType makeUserUnionType(global::java.util.ArrayList arrayList0)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeUserUnionType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.query.XQueryExpression makeXQueryExpression(net.sf.saxon.expr.Expression exp, net.sf.saxon.query.QueryModule mainModule, bool streaming)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.makeXQueryExpression is not available in the engine stand-in");
		}

		/// <summary>
		/// This is empty here, so callers carry on, whereas Saxon throws
		/// UnsupportedOperationException when an Enterprise configuration is needed.
		/// </summary>
		protected internal virtual void needEnterpriseEdition()
		{
		}

		public virtual net.sf.saxon.trace.ExpressionPresenter newExpressionExporter(string target, global::java.io.OutputStream destination, net.sf.saxon.style.StylesheetPackage rootPackage)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.newExpressionExporter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.XPathParser newExpressionParser(string language, bool updating, int languageVersion)
		{
			// The language version is ignored here and "XQ" throws, whereas Saxon also returns an
			// XQuery parser for a non-updating "XQ".
			if ("XP".Equals(language) && !updating)
			{
				return new net.sf.saxon.expr.parser.XPathParser();
			}
			throw new net.sf.saxon.trans.XPathException("Configuration.newExpressionParser for " + language + " is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PendingUpdateList newPendingUpdateList()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.newPendingUpdateList is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.query.StaticQueryContext newStaticQueryContext()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.newStaticQueryContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.UserFunction newUserFunction(bool memoFunction, net.sf.saxon.trans.FunctionStreamability streamability)
		{
			return new net.sf.saxon.expr.instruct.UserFunction();
		}

		public virtual net.sf.saxon.serialize.SerializationProperties obtainDefaultSerializationProperties()
		{
			return new net.sf.saxon.serialize.SerializationProperties(new global::java.util.Properties());
		}

		public virtual net.sf.saxon.expr.parser.Optimizer obtainOptimizer()
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.obtainOptimizer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Optimizer obtainOptimizer(net.sf.saxon.expr.parser.OptimizerOptions options)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.obtainOptimizer is not available in the engine stand-in");
		}

		public virtual void prepareValidationReporting(net.sf.saxon.expr.XPathContext context, net.sf.saxon.lib.ParseOptions options)
		{
		}

		public static net.sf.saxon.Configuration readConfiguration(global::javax.xml.transform.stream.StreamSource streamSource0)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.readConfiguration is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.Configuration readConfigurationFile(global::javax.xml.transform.Source source)
		{
			return makeConfigurationReader().makeConfiguration(source);
		}

		public virtual string readInlineSchema(net.sf.saxon.om.NodeInfo root, string expected, global::javax.xml.transform.ErrorListener errorListener)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.readInlineSchema is not available in the engine stand-in");
		}

		public virtual void readMultipleSchemas(net.sf.saxon.@event.PipelineConfiguration pipe, string baseURI, global::java.util.Collection schemaLocations, string expected)
		{
		}

		public virtual string readSchema(net.sf.saxon.@event.PipelineConfiguration pipe, string baseURI, string schemaLocation, string expected)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.readSchema is not available in the engine stand-in");
		}

		public virtual int registerLocalLicense(string dmk)
		{
			return -1;
		}

		public static bool requireBoolean(string arg0, object arg1)
		{
			if (arg1 is java.lang.Boolean b)
			{
				return b.booleanValue();
			}
			// Any non-Boolean value is read through ToString here, whereas Saxon accepts only a
			// Boolean or a string and rejects other types.
			string text = arg1 == null ? null : arg1.ToString().Trim();
			if (text == "true" || text == "yes" || text == "on" || text == "1")
			{
				return true;
			}
			if (text == "false" || text == "no" || text == "off" || text == "0")
			{
				return false;
			}
			throw new java.lang.IllegalArgumentException(arg0 + " must be a boolean");
		}

		public virtual global::javax.xml.transform.Source resolveSource(global::javax.xml.transform.Source source, net.sf.saxon.Configuration config)
		{
			return null;
		}

		public virtual void sealNamespace(string @namespace)
		{
		}

		/// <summary>
		/// The value is stored as given, with no type check and no side effect, so LINE_NUMBERING
		/// set here leaves isLineNumbering unchanged. Saxon checks the value and applies it.
		/// </summary>
		public virtual void setConfigurationProperty(net.sf.saxon.lib.Feature feature, object value)
		{
			properties.put(feature, value);
		}

		public virtual void setConfigurationProperty(string name, object value)
		{
			net.sf.saxon.lib.Feature feature = net.sf.saxon.lib.Feature.byName(name);
			if (feature == null)
			{
				throw new java.lang.IllegalArgumentException("Unknown configuration property " + name);
			}
			setConfigurationProperty(feature, value);
		}

		public virtual void setDynamicLoader(object arg0)
		{
			dynamicLoader = (net.sf.saxon.trans.DynamicLoader)arg0;
		}

		public virtual void setLocalizerFactory(net.sf.saxon.lib.LocalizerFactory localizerFactory0)
		{
			localizerFactory = localizerFactory0;
		}

		public virtual void setParameterizedURIResolver()
		{
		}

		public virtual void setSerializerFactory(net.sf.saxon.lib.SerializerFactory serializerFactory0)
		{
			serializerFactory = serializerFactory0;
		}

		private object staticQueryContextFactory;

		public virtual void setStaticQueryContextFactory(object arg0)
		{
			this.staticQueryContextFactory = arg0;
		}

		private net.sf.saxon.lib.StandardURIResolver uRIResolver;

		public virtual void setURIResolver(net.sf.saxon.lib.StandardURIResolver standardURIResolver0)
		{
			this.uRIResolver = standardURIResolver0;
		}

		private bool versionWarning;

		public virtual void setVersionWarning(bool arg0)
		{
			this.versionWarning = arg0;
		}

		public virtual net.sf.saxon.type.SimpleType validateAttribute(net.sf.saxon.om.StructuredQName nodeName, global::java.lang.CharSequence value, int validation)
		{
			throw new net.sf.saxon.trans.XPathException("Configuration.validateAttribute is not available in the engine stand-in");
		}

		// The codes of licensed features, as the configurations number them.
		public class LicenseFeature : java.lang.Object
		{
			public const int SCHEMA_VALIDATION = 1;

			public const int ENTERPRISE_XSLT = 2;

			public const int ENTERPRISE_XQUERY = 4;

			public const int PROFESSIONAL_EDITION = 8;
		}

		private readonly java.util.HashMap properties = new java.util.HashMap();

		private readonly net.sf.saxon.om.NamePool namePool = new net.sf.saxon.om.NamePool();

		private readonly net.sf.saxon.lib.ParseOptions parseOptions = new net.sf.saxon.lib.ParseOptions();

		private readonly net.sf.saxon.tree.tiny.TreeStatistics treeStatistics = new net.sf.saxon.tree.tiny.TreeStatistics();

		private net.sf.saxon.trans.DynamicLoader dynamicLoader = new net.sf.saxon.trans.DynamicLoader();

		private net.sf.saxon.lib.LocalizerFactory localizerFactory;

		private net.sf.saxon.lib.SerializerFactory serializerFactory;

		private net.sf.saxon.lib.Logger logger = new net.sf.saxon.lib.StandardLogger();

		public virtual void setLogger(net.sf.saxon.lib.Logger logger0)
		{
			this.logger = logger0;
		}

		private net.sf.saxon.lib.UnfailingErrorListener errorListener;

		private bool timing;

		protected internal net.sf.saxon.expr.parser.OptimizerOptions optimizerOptions;

		protected internal net.sf.saxon.expr.parser.Optimizer optimizer;

		protected internal net.sf.saxon.trans.CompilerInfo defaultXsltCompilerInfo = new net.sf.saxon.trans.CompilerInfo();

		protected internal net.sf.saxon.query.StaticQueryContext defaultStaticQueryContext;

		protected internal int byteCodeThreshold;

		protected internal int xsdVersion = 11;

		public virtual net.sf.saxon.trans.DynamicLoader getDynamicLoader()
		{
			return dynamicLoader;
		}

		public virtual void setErrorListener(javax.xml.transform.ErrorListener listener)
		{
			// A listener that is not an UnfailingErrorListener is dropped here and the field
			// becomes null, whereas Saxon wraps such a listener instead.
			errorListener = listener as net.sf.saxon.lib.UnfailingErrorListener;
		}

		protected internal virtual int requireInteger(string propertyName, object value)
		{
			if (value is java.lang.Integer i)
			{
				return i.intValue();
			}
			try
			{
				// A number outside the int range throws OverflowException, which escapes this
				// catch. Java's parseInt rejects it as a bad number, so Saxon gives
				// IllegalArgumentException.
				return int.Parse(value.ToString().Trim(), global::System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (global::System.FormatException)
			{
				throw new java.lang.IllegalArgumentException(propertyName + " must be an integer");
			}
		}

		protected internal virtual string requireString(string propertyName, object value)
		{
			if (value is string text)
			{
				return text;
			}
			throw new java.lang.IllegalArgumentException(propertyName + " must be a string");
		}

		protected internal virtual object instantiateClassName(string propertyName, object value, java.lang.Class requiredClass)
		{
			object instance = java.lang.Class.forName(requireString(propertyName, value)).newInstance();
			if (!requiredClass.isInstance(instance))
			{
				throw new java.lang.IllegalArgumentException(propertyName + ": class " + value + " is not a " + requiredClass.getName());
			}
			return instance;
		}

		public virtual void reportFatalError(net.sf.saxon.trans.XPathException err)
		{
			getStandardErrorOutput().println("Error: " + err.getMessage());
		}

		// The stand-in builds every document as a tiny tree.
		public virtual net.sf.saxon.om.TreeInfo buildDocumentTree(javax.xml.transform.Source source, net.sf.saxon.lib.ParseOptions options)
		{
			net.sf.saxon.tree.tiny.TinyBuilder builder = new net.sf.saxon.tree.tiny.TinyBuilder(makePipelineConfiguration());
			builder.setSystemId(source.getSystemId());
			net.sf.saxon.@event.Sender.send(source, builder, options);
			return builder.getTree();
		}

		public virtual net.sf.saxon.om.DocumentInfo buildDocument(javax.xml.transform.Source source, net.sf.saxon.lib.ParseOptions options)
		{
			return (net.sf.saxon.om.DocumentInfo)buildDocumentTree(source, options).getRootNode();
		}
	}
}
