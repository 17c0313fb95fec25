/*
 * Extends the professional configuration with schema processing, document and element validation,
 * streaming, bytecode, optimizer and multithreading options, each gated by license bits held in
 * licensedFeatures. Schemas arriving by any route (addSchemaSource, importComponents, readSchema,
 * the built-in namespaces) are merged into one shared superSchema, and namespaceStatus records a
 * status code per namespace that decides whether a namespace still needs to be read. Declaration
 * and component lookups are answered from superSchema. Properties are read and written by feature
 * code, and codes not handled here go to the base class. The type hierarchy, optimizer, extension
 * library list, streamability and bytecode monitor are created or resolved on first request and
 * then reused.
 */
using IKVM.Attributes;
#pragma warning disable 109
namespace com.weldelia.config
{
	public sealed class EnterpriseConfiguration : global::com.weldelia.config.ProfessionalConfiguration
	{
		/// <summary>
		/// Inverse of the class's desired assertion status, set once in the static constructor;
		/// when it is false, getElementValidator checks that a by-type validation produced a
		/// content validator and throws AssertionError if not.
		/// </summary>
		internal static bool assertionsDisabled;
		
		/// <summary>
		/// Bit set of licensed capabilities, filled by setLicensedFeatures and tested with a
		/// bitwise AND in testFeature; it stays 0 from the constructor until setLicensedFeatures
		/// runs, so every bit tests false before then.
		/// </summary>
		private int licensedFeatures;
		
		/// <summary>
		/// Maps a namespace URI to its status code. Code 1 is never stored, because
		/// setNamespaceStatus removes the entry instead, so a missing key reads back as 1 and the
		/// key set lists exactly the namespaces with some other status.
		/// </summary>
		[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Ljava/lang/String;Ljava/lang/Integer;>;")]
		private global::java.util.HashMap namespaceStatus;
		
		/// <summary>
		/// Two-element array {minimum, maximum}, defaulting to {100, 250}; setOccurrenceLimits
		/// replaces the whole array rather than writing into it, and getOccurrenceLimits hands out
		/// the stored array itself.
		/// </summary>
		private int[] occurrenceLimits;
		
		/// <summary>
		/// Resolver supplied by the caller; while it is null, getSchemaURIResolver falls back to
		/// standardSchemaResolver.
		/// </summary>
		private global::net.sf.saxon.lib.SchemaURIResolver schemaURIResolver;
		
		/// <summary>
		/// Fallback resolver built once in the constructor and bound to this configuration; it is
		/// never reassigned, which is why getSchemaURIResolver can always return a resolver.
		/// </summary>
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Private)]
		private global::net.sf.saxon.lib.SchemaURIResolver standardSchemaResolver;
		
		/// <summary>
		/// Receives the components of every schema added through addSchema and answers the element,
		/// attribute, notation, group and type lookups made here; clearSchemaCache swaps in a fresh
		/// empty one. It is left out of serialization.
		/// </summary>
		[global::System.NonSerialized]
		private global::com.weldelia.ee.schema.PreparedSchema superSchema;
		
		/// <summary>
		/// Directory name read and written through feature code 16; starts as the relative name
		/// given in the constructor.
		/// </summary>
		private string debugByteCodeDirectory;
		
		/// <summary>
		/// Value read and written through feature code 56 and returned by
		/// getResultDocumentThreadsLimit; starts at the processor count the runtime reports, e.g. 8
		/// on an eight-core machine.
		/// </summary>
		private int resultDocumentThreadsLimit;
		
		/// <summary>
		/// Integer stored for feature code 76, default 100; this class only stores and reports it.
		/// </summary>
		private int thresholdForCompilingTypes;
		
		/// <summary>
		/// Integer stored for feature code 122, default 100; this class only stores and reports it.
		/// </summary>
		private int thresholdForInliningFunctions;
		
		/// <summary>
		/// Integer stored for feature code 40, default 10000.
		/// </summary>
		private int maxCompiledClasses;
		
		/// <summary>
		/// -1 means not yet decided; getStreamability resolves it from the license on first call,
		/// and setStreamability stores only 0 or 1.
		/// </summary>
		private int streamability;
		
		/// <summary>
		/// Compiled regular expressions keyed by host language, flags, '=' and pattern text;
		/// consulted only while optimizer option bit 4096 is set, and emptied when
		/// compileRegularExpression turns that bit off.
		/// </summary>
		[global::IKVM.Attributes.Signature("Ljava/util/concurrent/ConcurrentHashMap<Ljava/lang/String;Lnet/sf/saxon/regex/RegularExpression;>;")]
		private global::java.util.concurrent.ConcurrentHashMap regexCache;
		
		/// <summary>
		/// Counts compileRegularExpression calls made while caching was on; compared with 5000 when
		/// the cache first reaches 1000 entries.
		/// </summary>
		private long regexAttempts;
		
		/// <summary>
		/// Supplies multithreaded iterators and thread managers; replaceable through
		/// setMultithreadingFactory.
		/// </summary>
		private global::com.weldelia.ee.config.MultithreadingFactory multithreadingFactory;
		
		/// <summary>
		/// Created lazily by obtainByteCodeMonitor; createByteCodeReport writes a placeholder
		/// element while it is still null.
		/// </summary>
		private global::com.weldelia.ee.bytecode.ByteCodeMonitor byteCodeMonitor;
		
		/// <summary>
		/// Sets every field to its default and then changes several inherited settings: a new
		/// dynamic loader, multithreading and bytecode generation switched on, a query context
		/// factory for this class, and full EE optimization. The schema resolver and superSchema
		/// receive this instance while the inherited settings are still being changed.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			70, 232, 41, 103, 107, 121, 103, 108, 
			108, 107, 112, 104, 104, 107, 103, 107, 
			104, 236, 74, 107, 113, 113, 236, 69, 
			107, 115
		})]
		public EnterpriseConfiguration() : base()
		{
			this.licensedFeatures = 0;
			this.namespaceStatus = new global::java.util.HashMap();
			this.occurrenceLimits = new int[]{100, 250};
			this.schemaURIResolver = null;
			this.standardSchemaResolver = new global::com.weldelia.ee.config.StandardSchemaResolver(this);
			this.superSchema = new global::com.weldelia.ee.schema.PreparedSchema(this);
			this.debugByteCodeDirectory = "Saxon-bytecode";
			// Sampled once here; later changes in the processor count are not picked up unless
			// feature code 56 is set.
			this.resultDocumentThreadsLimit = global::java.lang.Runtime.getRuntime().availableProcessors();
			this.thresholdForCompilingTypes = 100;
			this.thresholdForInliningFunctions = 100;
			this.maxCompiledClasses = 10000;
			this.streamability = -1;
			this.regexCache = new global::java.util.concurrent.ConcurrentHashMap();
			this.regexAttempts = 0L;
			this.multithreadingFactory = new global::com.weldelia.ee.config.MultithreadingFactory(this);
			this.setDynamicLoader(new global::com.weldelia.ee.config.DynamicLoaderEE());
			// Multithreading and bytecode generation start switched on; feature codes 33 and 123
			// in setConfigurationProperty can later switch GENERATE_BYTE_CODE off.
			this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.ALLOW_MULTITHREADING, global::java.lang.Boolean.valueOf(true));
			this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, global::java.lang.Boolean.valueOf(true));
			// Query contexts made through this factory are StaticQueryContextEE instances tied to
			// this configuration.
			this.setStaticQueryContextFactory(new global::com.weldelia.config.EnterpriseConfiguration.EnterpriseStaticQueryContextFactory(this));
			// The same options are copied into defaultXsltCompilerInfo, so XSLT compilers built
			// from the default info start with the full option set too; getOptimizerOptions later
			// masks the field with the same constant.
			this.optimizerOptions = global::net.sf.saxon.expr.parser.OptimizerOptions.FULL_EE_OPTIMIZATION;
			this.defaultXsltCompilerInfo.setOptimizerOptions(this.optimizerOptions);
		}

		/// <summary>
		/// Accepts only 1 &lt;= minimum &lt; maximum: (0, 10) and (5, 5) both throw
		/// IllegalArgumentException, while (5, 6) is stored. A new array is assigned, so an array
		/// obtained earlier from getOccurrenceLimits keeps the old values.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 186, 104, 144, 116
		})]
		public void setOccurrenceLimits(int minimum, int maximum)
		{
			if (minimum < 1 || minimum >= maximum)
			{
				throw new global::java.lang.IllegalArgumentException("Invalid occurrence limits: min<1 or max<min");
			}
			this.occurrenceLimits = new int[]{minimum, maximum};
		}

		/// <summary>
		/// Stores the resolver and binds it back to this configuration; from then on it takes
		/// precedence over standardSchemaResolver in getSchemaURIResolver and in every pipeline
		/// made by makePipelineConfiguration.
		/// </summary>
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 143, 103, 105
		})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void setSchemaURIResolver(global::net.sf.saxon.lib.SchemaURIResolver resolver)
		{
			this.schemaURIResolver = resolver;
			resolver.setConfiguration(this);
		}

		/// <summary>
		/// For any non-zero value the license check for bit 2 runs before the range check, so an
		/// unlicensed call with 1 fails inside checkLicensedFeature. Only 0 and 1 are then stored;
		/// any other value, e.g. 2, throws IllegalArgumentException. Passing 0 needs no license.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			166, 172, 99, 141, 103, 144, 103
		})]
		public void setStreamability(int streamability)
		{
			if (streamability != 0)
			{
				this.checkLicensedFeature(2, "streaming", -1);
			}

			if (streamability != 1 && streamability != 0)
			{
				throw new global::java.lang.IllegalArgumentException("The optional streamability='extended' is no longer recognized");
			}
			this.streamability = streamability;
		}
		
		/// <summary>
		/// Returns the caller's resolver when one is set, otherwise the standard resolver made in
		/// the constructor, so the result is never null.
		/// </summary>
		public global::net.sf.saxon.lib.SchemaURIResolver getSchemaURIResolver()
		{
			global::net.sf.saxon.lib.SchemaURIResolver result = this.schemaURIResolver;
			if (this.schemaURIResolver == null)
			{
				result = this.standardSchemaResolver;
			}
			return result;
		}
		
		/// <summary>
		/// Synchronized with the other status methods. A namespace with no entry reports 1, which
		/// isSchemaAvailable, readSchema and addSchemaForBuiltInNamespace treat as not yet
		/// available.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 197, 114, 99, 130
		})]
		public int getNamespaceStatus(string @namespace)
		{
			global::java.lang.Integer status = (global::java.lang.Integer)this.namespaceStatus.get(@namespace);
			int result;
			if (status == null)
			{
				result = 1;
			}
			else
			{
				result = status.intValue();
			}
			return result;
		}
		
		/// <summary>
		/// Boolean features are answered through getBooleanProperty first; the remaining codes
		/// handled here read this class's fields, and all others fall to the base class. Code 58
		/// returns the effective resolver object and code 59 only its class name.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("<T:Ljava/lang/Object;>(Lnet/sf/saxon/lib/Feature<TT;>;)TT;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160, 174, 109, 143, 191, 68, 167, 159, 
			18, 142, 142, 174, 142, 137, 147, 151, 
			134, 134, 166
		})]
		public override object getConfigurationProperty(global::net.sf.saxon.lib.Feature feature)
		{
			if (global::net.sf.saxon.Configuration.booleanFeatures.contains(feature))
			{
				return global::java.lang.Boolean.valueOf(this.getBooleanProperty(feature));
			}
			switch (feature.code)
			{
			case 16:
				return this.debugByteCodeDirectory;
			case 40:
				return global::java.lang.Integer.valueOf(this.maxCompiledClasses);
			case 47:
				// Joins the limits as "min,max", e.g. "100,250" for the defaults; feature code 47
				// in setConfigurationProperty parses the same form.
				return new global::java.lang.StringBuilder().append(this.occurrenceLimits[0]).append(",").append(this.occurrenceLimits[1]).toString();
			case 56:
				return global::java.lang.Integer.valueOf(this.resultDocumentThreadsLimit);
			case 58:
				return this.getSchemaURIResolver();
			case 59:
				return global::java.lang.Object.instancehelper_getClass(this.getSchemaURIResolver()).getName();
			case 68:
				// Reads the field directly, without the resolution done in getStreamability, so
				// the unresolved value -1 is reported as "standard".
				return (this.streamability == 0) ? "off" : "standard";
			case 76:
				return global::java.lang.Integer.valueOf(this.thresholdForCompilingTypes);
			case 122:
				return global::java.lang.Integer.valueOf(this.thresholdForInliningFunctions);
			default:
				return base.getConfigurationProperty(feature);
			}
		}
		
		/// <summary>
		/// Each call makes a fresh compiler bound to this configuration and set to the configured
		/// xsdVersion; addSchema and importComponents make a new one for every copy into
		/// superSchema.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 169, 103, 108
		})]
		public global::com.weldelia.ee.schema.SchemaCompiler newSchemaCompiler()
		{
			global::com.weldelia.ee.schema.SchemaCompiler schemaCompiler = new global::com.weldelia.ee.schema.SchemaCompiler(this);
			schemaCompiler.setLanguageVersion(this.xsdVersion);
			return schemaCompiler;
		}

		/// <summary>
		/// Adds the effective schema resolver to the pipeline built by the base class, so schema
		/// reads inside that pipeline use the caller's resolver when one is set.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			166, 85, 103, 108
		})]
		public override global::net.sf.saxon.@event.PipelineConfiguration makePipelineConfiguration()
		{
			global::net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = base.makePipelineConfiguration();
			pipelineConfiguration.setSchemaURIResolver(this.getSchemaURIResolver());
			return pipelineConfiguration;
		}

		/// <summary>
		/// Loads a schema model from source, registers it through addSchema and records each of its
		/// target namespaces with status 3. A SchemaException from loading or registering reaches
		/// the caller wrapped in an XPathException.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 79, 103, 104, 103, 114, 127, 1,
			104, 180, 2, 98, 141
		})]
		public override void importComponents(global::javax.xml.transform.Source source)
		{
			try
			{
				global::com.weldelia.ee.schema.SchemaModelLoader schemaModelLoader = new global::com.weldelia.ee.schema.SchemaModelLoader(this);
				global::com.weldelia.ee.schema.PreparedSchema preparedSchema = schemaModelLoader.@load(source);
				this.addSchema(preparedSchema);
				preparedSchema.copyTo(this.superSchema, this.newSchemaCompiler());
				global::java.util.Iterator iterator = preparedSchema.getTargetNamespaces().iterator();
				while (iterator.hasNext())
				{
					string text = (string)iterator.next();
					this.setNamespaceStatus(text, 3);
				}
			}
			catch (global::net.sf.saxon.type.SchemaException ex)
			{
				throw new global::net.sf.saxon.trans.XPathException(ex);
			}
		}

		/// <summary>
		/// Status 1 is represented by removing the entry, so setting 1 undoes any earlier status;
		/// for example a namespace sealed with 4 is read again by readSchema afterwards. Any other
		/// value is stored boxed.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 214, 100, 143, 147
		})]
		public void setNamespaceStatus(string @namespace, int status)
		{
			if (status == 1)
			{
				this.namespaceStatus.remove(@namespace);
			}
			else
			{
				this.namespaceStatus.put(@namespace, global::java.lang.Integer.valueOf(status));
			}
		}

		/// <summary>
		/// A caller with a non-negative local license id that the secondary license accepts for
		/// this feature skips every check. Otherwise the main license is loaded if it has not been
		/// found yet, and reportIfMissingLicenseFeature then rules on the feature bit; a -1 id
		/// always takes this path.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.LicenseException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160, 222, 110, 129, 139, 253, 69, 226,
			60, 97, 119, 127, 7, 173, 104, 134,
			104
		})]
		public override void checkLicensedFeature(int feature, string name, int localLicenseId)
		{
			if (localLicenseId < 0 || !this.isFeatureAllowedBySecondaryLicense(localLicenseId, feature))
			{
				if (this.isLicenseNotFound())
				{
					try
					{
						this.forceLoadLicense();
					}
					catch (global::System.Exception ex)
					{
						// Exceptions that do not map to a Java exception are rethrown unchanged.
						global::java.lang.Exception exception = global::IKVM.Runtime.ByteCodeHelper.MapException<global::java.lang.Exception>(ex, global::IKVM.Runtime.ByteCodeHelper.MapFlags.NoRemapping);
						if (exception == null)
						{
							throw;
						}

						// The reason code is kept from a LicenseException and is 5 for any other
						// failure; the message gains the feature name, ending e.g. ". A license is
						// needed to use streaming".
						int reason = (!(exception is global::net.sf.saxon.trans.LicenseException)) ? 5 : ((global::net.sf.saxon.trans.LicenseException)exception).getReason();
						string text = new global::java.lang.StringBuilder().append(global::java.lang.Throwable.instancehelper_getMessage(exception)).append(". A license is needed to use ").append(name).toString();
						throw new global::net.sf.saxon.trans.LicenseException(text, reason);
					}
				}

				// Also runs after forceLoadLicense; if that already found the license, loadLicense
				// is skipped.
				if (!this.isLicenseFound())
				{
					this.loadLicense();
				}
				this.reportIfMissingLicenseFeature(feature, name);
			}
		}
		
		/// <summary>
		/// Synchronized and rechecks the status, so concurrent callers build the XML namespace
		/// schema at most once, and status 3 afterwards stops later builds. A SchemaException
		/// becomes AssertionError, treating a failure of this built-in schema as an internal error
		/// rather than a schema error.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 160, 142, 190, 2, 97, 140, 140
		})]
		private void addSchemaForXmlNamespace()
		{
			if (this.getNamespaceStatus("http://www.w3.org/XML/1998/namespace") == 1)
			{
				try
				{
					this.addSchema(global::com.weldelia.ee.schema.sdoc.XMLNamespaceSchema.buildSchema(this));
				}
				catch (global::net.sf.saxon.type.SchemaException ex)
				{
					throw new global::java.lang.AssertionError(ex);
				}
				this.setNamespaceStatus("http://www.w3.org/XML/1998/namespace", 3);
			}
		}
		
		/// <summary>
		/// Same pattern as addSchemaForXmlNamespace for the XSI namespace: built at most once under
		/// the lock, failure becomes AssertionError, and status 3 is recorded only after the schema
		/// was added.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 171, 142, 190, 2, 97, 140, 140
		})]
		private void addSchemaForXsiNamespace()
		{
			if (this.getNamespaceStatus("http://www.w3.org/2001/XMLSchema-instance") == 1)
			{
				try
				{
					this.addSchema(global::com.weldelia.ee.schema.sdoc.XSINamespaceSchema.buildSchema(this));
				}
				catch (global::net.sf.saxon.type.SchemaException ex)
				{
					throw new global::java.lang.AssertionError(ex);
				}
				this.setNamespaceStatus("http://www.w3.org/2001/XMLSchema-instance", 3);
			}
		}
		
		/// <summary>
		/// Reads one schema document and either imports it as a compiled schema model or validates
		/// it with a fresh SchemaCompiler, marking its target namespace with status 3. A non-null
		/// errorListener serves both the compiler and the reading pipeline; with null, the pipeline
		/// uses the configuration's listener and the compiler keeps its own.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 38, 181, 140, 103, 99, 135, 103,
			127, 6, 168, 252, 73, 226, 56, 130,
			105, 105, 141, 173, 136, 191, 1, 2,
			98, 173, 104, 141
		})]
		public override void addSchemaSource(global::javax.xml.transform.Source schemaSource, global::javax.xml.transform.ErrorListener errorListener)
		{
			// With IGNORE_SAX_SOURCE_PARSER on, the parser carried by a SAXSource is discarded
			// before reading, so the caller's XMLReader is not used.
			if (schemaSource is global::javax.xml.transform.sax.SAXSource && this.getBooleanProperty(global::net.sf.saxon.lib.Feature.IGNORE_SAX_SOURCE_PARSER))
			{
				((global::javax.xml.transform.sax.SAXSource)schemaSource).setXMLReader(null);
			}
			global::com.weldelia.ee.schema.SchemaCompiler schemaCompiler = this.newSchemaCompiler();

			if (errorListener != null)
			{
				schemaCompiler.setErrorListener(errorListener);
			}
			global::net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = this.makePipelineConfiguration();
			global::javax.xml.transform.ErrorListener pipelineErrorListener = (errorListener != null) ? errorListener : this.getErrorListener();
			pipelineConfiguration.setErrorListener(pipelineErrorListener);
			pipelineConfiguration.setHostLanguage(52);
			global::com.weldelia.ee.schema.sdoc.SchemaDocument schemaDocument;
			try
			{
				schemaDocument = global::com.weldelia.ee.schema.sdoc.SchemaReader.read(schemaSource, schemaCompiler, pipelineConfiguration, null);
			}
			catch (global::net.sf.saxon.trans.UncheckedXPathException ex)
			{
				global::net.sf.saxon.trans.XPathException xpathException = ex.getXPathException();
				if (xpathException is global::net.sf.saxon.type.SchemaException)
				{
					throw (global::net.sf.saxon.type.SchemaException)xpathException;
				}
				throw new global::net.sf.saxon.type.SchemaException(xpathException);
			}
			// A document that is itself a compiled schema model goes to importComponents, and its
			// XPathException is wrapped back into SchemaException.
			if (schemaDocument.isCompiledSchemaDocument())
			{
				try
				{
					this.importComponents((global::javax.xml.transform.Source)schemaDocument.getDocument());
				}
				catch (global::net.sf.saxon.trans.XPathException ex)
				{
					throw new global::net.sf.saxon.type.SchemaException(ex);
				}
			}
			else
			{
				// The target namespace is marked 3 only after validate returns; if validate
				// throws, the status stays as it was.
				schemaCompiler.validate(schemaDocument);
				this.setNamespaceStatus(schemaDocument.getTargetNamespace(), 3);
			}
		}
		
		/// <summary>
		/// Synchronized merge of a prepared schema into superSchema. The license check uses the
		/// schema's own local license id, so a schema covered by a secondary license passes without
		/// the main license. Passing superSchema itself stops after the check, which keeps it from
		/// being copied into itself. Afterwards superSchema carries the local license id of the
		/// schema added last.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 83, 114, 105, 129, 104, 236, 77,
			104, 98, 127, 1, 104, 130, 114, 147
		})]
		public void addSchema(global::com.weldelia.ee.schema.PreparedSchema pschema)
		{
			this.checkLicensedFeature(1, "schema processing", pschema.getLocalLicenseId());
			if (pschema != this.superSchema)
			{
				// A single-namespace schema marks just its own namespace; any other schema marks
				// every namespace it lists, all before the components are copied.
				if (pschema is global::com.weldelia.ee.schema.SingleNamespaceSchema)
				{
					string targetNamespace = ((global::com.weldelia.ee.schema.SingleNamespaceSchema)pschema).getTargetNamespace();
					this.setNamespaceStatus(targetNamespace, 3);
				}
				else
				{
					global::java.util.Iterator iterator = pschema.getTargetNamespaces().iterator();
					while (iterator.hasNext())
					{
						string text = (string)iterator.next();
						this.setNamespaceStatus(text, 3);
					}
				}
				pschema.copyTo(this.superSchema, this.newSchemaCompiler());
				this.superSchema.setLocalLicenseId(pschema.getLocalLicenseId());
			}
		}
		
		/// <summary>
		/// Returns the live merged schema, not a copy; after clearSchemaCache a caller still
		/// holding the old instance sees the old components.
		/// </summary>
		public global::com.weldelia.ee.schema.PreparedSchema getSuperSchema()
		{
			return this.superSchema;
		}
		
		/// <summary>
		/// Names in the XML Schema namespace are first matched against the built-in types by local
		/// name; a name there that matches no built-in, and every other name, is looked up in
		/// superSchema.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			164, 72, 109, 108, 99, 226, 70
		})]
		public override global::net.sf.saxon.type.SchemaType getSchemaType(global::net.sf.saxon.om.StructuredQName name)
		{
			if (name.hasURI("http://www.w3.org/2001/XMLSchema"))
			{
				global::net.sf.saxon.type.SchemaType schemaTypeByLocalName = global::net.sf.saxon.type.BuiltInType.getSchemaTypeByLocalName(name.getLocalPart());
				if (schemaTypeByLocalName != null)
				{
					return schemaTypeByLocalName;
				}
			}
			return this.superSchema.getType(name);
		}
		
		/// <summary>
		/// Attribute declarations by structured name come only from superSchema; callers such as
		/// validateAttribute and getSchemaComponentAsFunctionItem test the result for null.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1195)]
		public override global::net.sf.saxon.type.SchemaDeclaration getAttributeDeclaration(global::net.sf.saxon.om.StructuredQName attributeName)
		{
			return this.superSchema.getAttributeDecl(attributeName);
		}
		
		/// <summary>
		/// Element declarations by structured name come only from superSchema.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1167)]
		public override global::net.sf.saxon.type.SchemaDeclaration getElementDeclaration(global::net.sf.saxon.om.StructuredQName qName)
		{
			return this.superSchema.getElementDecl(qName);
		}
		
		/// <summary>
		/// Picks the invalidity handler for the context in this order: the handler in options; else
		/// a wrapper around the options' error listener; else the controller's listener when the
		/// context has a controller; else the configuration's own listener. A new wrapper is built
		/// for each validation.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			165, 34, 104, 103, 99, 103, 99, 137,
			167, 108, 98, 142
		})]
		private void allocateInvalidityHandler(global::net.sf.saxon.lib.ParseOptions options, global::com.weldelia.ee.validate.ValidationContext context)
		{
			if (options.getInvalidityHandler() == null)
			{
				global::net.sf.saxon.lib.UnfailingErrorListener unfailingErrorListener = options.getErrorListener();

				if (unfailingErrorListener == null)
				{
					global::net.sf.saxon.Controller controller = context.getController();
					if (controller != null)
					{
						unfailingErrorListener = controller.getErrorListener();
					}
					else
					{
						unfailingErrorListener = base.getErrorListener();
					}
				}
				context.setInvalidityHandler(new global::net.sf.saxon.lib.InvalidityHandlerWrappingErrorListener(unfailingErrorListener));
			}
			else
			{
				context.setInvalidityHandler(options.getInvalidityHandler());
			}
		}
		
		/// <summary>
		/// Only when xsdVersion is 11 is an AssertionTreeBuilder placed in front of r; otherwise r
		/// comes back unchanged and the context gets no assertion builder. The builder reads
		/// ASSERTIONS_CAN_SEE_COMMENTS at this moment and is registered both in the pipeline under
		/// its class name and in the context.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			158, 6, 98, 106, 108, 109, 103, 113,
			98, 135
		})]
		private global::net.sf.saxon.@event.Receiver allocateAssertionTreeBuilder(global::net.sf.saxon.@event.Receiver r, global::net.sf.saxon.@event.PipelineConfiguration pipe, global::com.weldelia.ee.validate.ValidationContext context)
		{
			global::net.sf.saxon.@event.Receiver receiver = r;
			if (this.xsdVersion == 11)
			{
				bool retainComments = this.getBooleanProperty(global::net.sf.saxon.lib.Feature.ASSERTIONS_CAN_SEE_COMMENTS);
				global::com.weldelia.ee.validate.AssertionTreeBuilder assertionTreeBuilder = new global::com.weldelia.ee.validate.AssertionTreeBuilder(receiver, retainComments);
				assertionTreeBuilder.setPipelineConfiguration(pipe);
				pipe.setComponent(global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.validate.AssertionTreeBuilder>.Value.getName(), assertionTreeBuilder);
				receiver = assertionTreeBuilder;
				context.setAssertionTreeBuilder(assertionTreeBuilder);
			}
			return receiver;
		}
		
		/// <summary>
		/// Requires license bit 4; the returned factory puts a Projector driven by map in front of
		/// each receiver it is given.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			166, 109, 109
		})]
		public override global::net.sf.saxon.@event.FilterFactory makeDocumentProjector(global::net.sf.saxon.expr.parser.PathMap.PathMapRoot map)
		{
			this.checkLicensedFeature(4, "document projection", -1);
			return new global::com.weldelia.config.EnterpriseConfiguration.ProjectorFilterFactory(map);
		}
		
		/// <summary>
		/// Resolves -1 on first call: 1 when license bit 2 or 4 is present, else 0. The result is
		/// stored in the field, so a license loaded later does not change it unless
		/// setStreamability is called.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			166, 189, 137, 114, 137, 167
		})]
		public override int getStreamability()
		{
			if (this.streamability == -1)
			{
				if (this.isLicensedFeature(2) || this.isLicensedFeature(4))
				{
					this.streamability = 1;
				}
				else
				{
					this.streamability = 0;
				}
			}
			return this.streamability;
		}
		
		/// <summary>
		/// With license bit 2 or 4, returns the EE variant carrying the STRICT_STREAMABILITY
		/// setting read at this moment; checkStrictStreamability casts to that variant. Without
		/// those bits the base class builds the result.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			157, 84, 130, 114, 104, 113, 130
		})]
		public override global::net.sf.saxon.expr.parser.ContextItemStaticInfo makeContextItemStaticInfo(global::net.sf.saxon.type.ItemType itemType, bool maybeUndefined)
		{
			if (this.isLicensedFeature(2) || this.isLicensedFeature(4))
			{
				global::com.weldelia.ee.trans.ContextItemStaticInfoEE contextItemStaticInfoEE = new global::com.weldelia.ee.trans.ContextItemStaticInfoEE(itemType, maybeUndefined);
				contextItemStaticInfoEE.setStrictStreamabilityRules(this.getBooleanProperty(global::net.sf.saxon.lib.Feature.STRICT_STREAMABILITY));
				return contextItemStaticInfoEE;
			}
			return base.makeContextItemStaticInfo(itemType, maybeUndefined);
		}
		
		/// <summary>
		/// Each call returns a new package loader bound to this configuration.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(525)]
		public global::com.weldelia.ee.trans.PackageLoaderEE makePackageLoader()
		{
			return new global::com.weldelia.ee.trans.PackageLoaderEE(this);
		}
		
		/// <summary>
		/// Each call returns a new compiler service for the given host language code.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(2372)]
		public global::com.weldelia.ee.bytecode.util.CompilerService makeCompilerService(int hostLanguage)
		{
			return new global::com.weldelia.ee.bytecode.util.CompilerService(this, hostLanguage);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(2329)]
		public global::com.weldelia.ee.trans.TemplateRuleEE makeTemplateRule()
		{
			return new global::com.weldelia.ee.trans.TemplateRuleEE();
		}
		
		/// <summary>
		/// Each call returns a new report generator bound to this configuration.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(519)]
		public global::com.weldelia.ee.validate.InvalidityReportGeneratorEE createValidityReporter()
		{
			return new global::com.weldelia.ee.validate.InvalidityReportGeneratorEE(this);
		}
		
		/// <summary>
		/// Builds an anonymous union over memberTypes in two passes over the list: the first turns
		/// each member into a TypeReference by fingerprint, the second joins the member names with
		/// "-" into the local part of the union's name in the anonymous-type namespace, e.g.
		/// members named A and B give "A-B". Member order is kept in both the references and the
		/// name.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("(Ljava/util/List<Lnet/sf/saxon/type/AtomicType;>;)Lcom/weldelia/ee/schema/UserUnionType;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			164, 92, 113, 123, 114, 104, 98, 104,
			108, 103, 127, 0, 105, 103, 110, 98,
			120, 127, 3, 104
		})]
		public global::com.weldelia.ee.schema.UserUnionType makeUserUnionType(global::java.util.List memberTypes)
		{
			global::java.util.ArrayList arrayList = new global::java.util.ArrayList(memberTypes.size());
			global::java.util.Iterator iterator = memberTypes.iterator();
			while (iterator.hasNext())
			{
				global::net.sf.saxon.type.AtomicType atomicType = (global::net.sf.saxon.type.AtomicType)iterator.next();
				global::com.weldelia.ee.schema.TypeReference reference = new global::com.weldelia.ee.schema.TypeReference(atomicType.getFingerprint(), this, global::net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
				arrayList.add(reference);
			}

			global::com.weldelia.ee.schema.UserUnionType userUnionType = new global::com.weldelia.ee.schema.UserUnionType(this);
			global::net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new global::net.sf.saxon.tree.util.FastStringBuffer(256);
			// Empty before the first name and "-" after, so the joined name has no leading or
			// trailing dash.
			string separator = "";
			global::java.util.Iterator memberIterator = memberTypes.iterator();
			while (memberIterator.hasNext())
			{
				global::net.sf.saxon.type.AtomicType memberType = (global::net.sf.saxon.type.AtomicType)memberIterator.next();
				fastStringBuffer.append(separator);
				separator = "-";
				fastStringBuffer.append(memberType.getName());
			}
			global::net.sf.saxon.om.StructuredQName structuredQName = new global::net.sf.saxon.om.StructuredQName("anon", "http://ns.weldelia.com/anonymous-type", fastStringBuffer.toString());
			// A fingerprint for the new name is allocated in the name pool before the member
			// references are attached.
			userUnionType.setTypeName(structuredQName, base.getNamePool().allocateFingerprint(structuredQName.getURI(), structuredQName.getLocalPart()));
			userUnionType.setMemberTypeReferences(arrayList);
			return userUnionType;
		}

		/// <summary>
		/// Backs the function item from getSchemaAsFunctionItem. The first argument's string picks
		/// a plural component kind, and the function form of every matching component in
		/// superSchema is collected into one sequence. "class" returns the string "Schema", and an
		/// unrecognised kind returns the empty sequence rather than an error; matching is exact, so
		/// "type definition" without the s gives the empty sequence.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Synthetic | global::IKVM.Attributes.Modifiers.Private)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 128, 110, 159, 160, 219, 157, 103,
			109, 105, 155, 170, 103, 109, 105, 155,
			202, 103, 109, 105, 155, 170, 103, 109,
			105, 155, 202, 103, 109, 105, 155, 202,
			103, 109, 105, 155, 202, 103, 109, 105,
			155, 202
		})]
		private global::net.sf.saxon.om.Sequence listSchemaComponents(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.om.Sequence[] arguments)
		{
			string text = arguments[0].head().getStringValue();
			global::java.util.ArrayList arrayList = new global::java.util.ArrayList();
			global::java.util.Iterator iterator;
			switch (text)
			{
			case "class":
				return new global::net.sf.saxon.value.StringValue("Schema");
			case "type definitions":
				iterator = this.getSuperSchema().iterateTypes();
				while (iterator.hasNext())
				{
					arrayList.add(((global::net.sf.saxon.type.SchemaType)iterator.next()).getComponentAsFunction());
				}
				break;
			case "attribute declarations":
				iterator = this.getSuperSchema().iterateAttributeDeclarations();
				while (iterator.hasNext())
				{
					arrayList.add(((global::com.weldelia.ee.schema.AttributeDecl)iterator.next()).getComponentAsFunction());
				}
				break;
			case "element declarations":
				iterator = this.getSuperSchema().iterateElementDeclarations();
				while (iterator.hasNext())
				{
					arrayList.add(((global::com.weldelia.ee.schema.ElementDecl)iterator.next()).getComponentAsFunction());
				}
				break;
			case "attribute group definitions":
				iterator = this.getSuperSchema().iterateAttributeGroups();
				while (iterator.hasNext())
				{
					arrayList.add(((global::com.weldelia.ee.schema.AttributeGroupDecl)iterator.next()).getComponentAsFunction());
				}
				break;
			case "model group definitions":
				iterator = this.getSuperSchema().iterateModelGroups();
				while (iterator.hasNext())
				{
					arrayList.add(((global::com.weldelia.ee.schema.ModelGroupDefinition)iterator.next()).getComponentAsFunction());
				}
				break;
			case "notation declarations":
				iterator = this.getSuperSchema().iterateNotations();
				while (iterator.hasNext())
				{
					arrayList.add(((global::com.weldelia.ee.schema.Notation)iterator.next()).getComponentAsFunction());
				}
				break;
			case "identity-constraint definitions":
				iterator = this.getSuperSchema().iterateIdentityConstraints();
				while (iterator.hasNext())
				{
					arrayList.add(((global::com.weldelia.ee.schema.IdentityConstraint)iterator.next()).getComponentAsFunction());
				}
				break;
			default:
				return global::net.sf.saxon.value.EmptySequence.getInstance();
			}
			return global::net.sf.saxon.value.SequenceExtent.makeSequenceExtent((global::java.util.List)arrayList);
		}

		/// <summary>
		/// Used by ProjectorFilterFactory.makeFilter to put a Projector for map in front of r.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Synthetic | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Private)]
		[global::IKVM.Attributes.LineNumberTable(1760)]
		private static global::net.sf.saxon.@event.Receiver makeProjector(global::net.sf.saxon.expr.parser.PathMap.PathMapRoot map, global::net.sf.saxon.@event.Receiver r)
		{
			return new global::com.weldelia.ee.stream.Projector(map, r);
		}

		/// <summary>
		/// Runs one result-document instruction and reports the result as a value instead of by
		/// throwing: an Outcome holding true on success, or one holding the Java exception that
		/// stopped it. Exceptions without a Java mapping are still rethrown.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"java.lang.Exception"
		})]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Synthetic | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Private)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 8, 104, 127, 7, 129
		})]
		private static global::com.weldelia.ee.trans.Outcome processResultDocument(global::net.sf.saxon.expr.instruct.ResultDocument ie, global::net.sf.saxon.expr.Expression fo, global::net.sf.saxon.expr.XPathContextMajor xpc)
		{
			try
			{
				ie.processInstruction(fo, xpc);
				return new global::com.weldelia.ee.trans.Outcome(global::java.lang.Boolean.valueOf(true));
			}
			catch (global::System.Exception ex)
			{
				global::java.lang.Exception exception = global::IKVM.Runtime.ByteCodeHelper.MapException<global::java.lang.Exception>(ex, global::IKVM.Runtime.ByteCodeHelper.MapFlags.NoRemapping);
				if (exception == null)
				{
					throw;
				}
				return new global::com.weldelia.ee.trans.Outcome(exception);
			}
		}
		
		/// <summary>
		/// When a default static query context exists, its schema-awareness flag is copied onto the
		/// context built by the base class.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159, 109, 130, 104, 104, 145
		})]
		protected internal override global::net.sf.saxon.query.StaticQueryContext makeStaticQueryContext(bool copyFromDefault)
		{
			global::net.sf.saxon.query.StaticQueryContext staticQueryContext = base.makeStaticQueryContext(copyFromDefault);
			if (this.defaultStaticQueryContext != null)
			{
				staticQueryContext.setSchemaAware(this.defaultStaticQueryContext.isSchemaAware());
			}
			return staticQueryContext;
		}
		
		/// <summary>
		/// Edition code reported by this configuration.
		/// </summary>
		public override string getEditionCode()
		{
			return "EE";
		}
		
		/// <summary>
		/// Handles the feature codes whose values this class stores and passes every other code to
		/// the base class; unlike getConfigurationProperty there is no separate branch for boolean
		/// features.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("<T:Ljava/lang/Object;>(Lnet/sf/saxon/lib/Feature<TT;>;TT;)V")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			116, 159, 102, 104, 113, 127, 21, 112,
			108, 127, 21, 117, 104, 112, 150, 144,
			188, 5, 97, 255, 21, 71, 110, 100,
			149, 112, 135, 165, 108, 133, 103, 105,
			100, 176, 110, 112, 105, 133, 115, 133,
			104, 176, 108, 133, 110, 42, 133, 133,
			143, 159, 95, 99, 130, 99, 130, 144,
			223, 16, 104, 162, 115, 130, 115, 130,
			115, 130, 200
		})]
		public override void setConfigurationProperty(global::net.sf.saxon.lib.Feature feature, object value)
		{
			
			switch (feature.code)
			{
			case 16:
				this.debugByteCodeDirectory = global::java.lang.Object.instancehelper_toString(value);
				break;
			// The value may be a Boolean, text or an Integer. A Boolean sets the switch and leaves
			// byteCodeThreshold alone; the words true, on, yes or 1 enable it with threshold 0;
			// false, off, no or 0 disable it; an Integer enables it with that threshold; other
			// text is parsed, e.g. "7" gives threshold 7 and "maybe" throws
			// IllegalArgumentException.
			case 33:
				if (value is global::java.lang.Boolean)
				{
					this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, value);
				}
				else if (global::java.lang.String.instancehelper_equals("true", value) || global::java.lang.String.instancehelper_equals("on", value) || global::java.lang.String.instancehelper_equals("yes", value) || global::java.lang.String.instancehelper_equals("1", value))
				{
					this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, global::java.lang.Boolean.TRUE);
					this.byteCodeThreshold = 0;
				}
				else if (global::java.lang.String.instancehelper_equals("false", value) || global::java.lang.String.instancehelper_equals("off", value) || global::java.lang.String.instancehelper_equals("no", value) || global::java.lang.String.instancehelper_equals("0", value))
				{
					this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, global::java.lang.Boolean.FALSE);
				}
				else if (value is global::java.lang.Integer)
				{
					this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, global::java.lang.Boolean.TRUE);
					this.byteCodeThreshold = ((global::java.lang.Integer)value).intValue();
				}
				else
				{
					this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, global::java.lang.Boolean.TRUE);
					try
					{
						this.byteCodeThreshold = global::java.lang.Integer.parseInt(global::java.lang.Object.instancehelper_toString(value));
					}
					catch (global::java.lang.NumberFormatException)
					{
						throw new global::java.lang.IllegalArgumentException("Value of " + feature.name + " must be a boolean or an integer");
					}
				}
				break;
			case 40:
				this.maxCompiledClasses = this.requireInteger(feature.name, value);
				break;
			// Parses text such as "10,20": the first comma, at index 2, splits it into 10 and 20,
			// and setOccurrenceLimits then validates the pair. No comma (index -1) or a leading
			// comma (index 0) fails early; parts that are not plain integers, including ones with
			// spaces, make parseInt throw NumberFormatException.
			case 47:
			{
				string limits = global::java.lang.Object.instancehelper_toString(value);
				int comma = global::java.lang.String.instancehelper_indexOf(limits, 44);
				if (comma < 1)
				{
					throw new global::java.lang.IllegalArgumentException("Value of http://saxon.sf.net/feature/occurrenceLimits must be two integers, comma-separated");
				}
				int minimum = global::java.lang.Integer.parseInt(global::java.lang.String.instancehelper_substring(limits, 0, comma));
				int maximum = global::java.lang.Integer.parseInt(global::java.lang.String.instancehelper_substring(limits, comma + 1));
				this.setOccurrenceLimits(minimum, maximum);
				break;
			}

			case 56:
				this.resultDocumentThreadsLimit = this.requireInteger(feature.name, value);
				break;
			// Accepts only a resolver object; anything else is rejected, while code 59 passes the
			// value to instantiateClassName and installs the resulting resolver.
			case 58:
			{
				if (!(value is global::net.sf.saxon.lib.SchemaURIResolver))
				{
					throw new global::java.lang.IllegalArgumentException("SCHEMA_URI_RESOLVER value must be an instance of net.sf.saxon.lib.SchemaURIResolver");
				}
				this.setSchemaURIResolver((global::net.sf.saxon.lib.SchemaURIResolver)value);
				break;
			}

			case 59:
				this.setSchemaURIResolver((global::net.sf.saxon.lib.SchemaURIResolver)this.instantiateClassName(feature.name, value, global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.lib.SchemaURIResolver>.Value));
				break;
			// Accepts "off" and "standard", mapped to 0 and 1 through setStreamability, which
			// checks the license for "standard"; "extended" and any other text throw
			// IllegalArgumentException.
			case 68:
			{
				string mode = this.requireString(feature.name, value);
				switch (mode)
				{
				case "off":
					this.setStreamability(0);
					break;
				case "standard":
					this.setStreamability(1);
					break;
				case "extended":
				{
					throw new global::java.lang.IllegalArgumentException("The value STREAMABILITY = 'extended' is no longer recognized");
				}
				default:
				{
					throw new global::java.lang.IllegalArgumentException("Unrecognized value STREAMABILITY = '" + value + "': must be 'off' or 'standard'");
				}
				}
				break;
			}

			case 76:
				this.thresholdForCompilingTypes = this.requireInteger(feature.name, value);
				break;
			case 122:
				this.thresholdForInliningFunctions = this.requireInteger(feature.name, value);
				break;
			// A threshold of 0 or less switches bytecode generation off and leaves
			// byteCodeThreshold unchanged; a positive value, e.g. 50, switches it on and stores
			// 50.
			case 123:
			{
				int threshold = this.requireInteger(feature.name, value);
				if (threshold <= 0)
				{
					this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, global::java.lang.Boolean.FALSE);
				}
				else
				{
					this.internalSetBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, global::java.lang.Boolean.TRUE);
					this.byteCodeThreshold = threshold;
				}
				break;
			}
			default:
				base.setConfigurationProperty(feature, value);
				break;
			}
		}

		/// <summary>
		/// Configuration files are read with ConfigurationReaderPE, and the configuration that
		/// reader makes is returned; this instance is not changed.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(272)]
		protected internal override global::net.sf.saxon.Configuration readConfigurationFile(global::javax.xml.transform.Source source)
		{
			return new global::com.weldelia.config.pe.ConfigurationReaderPE().makeConfiguration(source);
		}
		
		/// <summary>
		/// Starts from bit 8, granted every time, and ORs in 1, 4 and 2 for the entries SAV, SAQ
		/// and SAT when they equal "yes". Example: SAV and SAT set gives 8|1|2 = 11, so
		/// testFeature(4) is false. The comparison is exact, so "YES" leaves a bit clear.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			160, 243, 103, 119, 142, 119, 142, 119,
			142
		})]
		protected internal override void setLicensedFeatures()
		{
			this.licensedFeatures = 8;
			if (global::java.lang.String.instancehelper_equals("yes", this.getFeature("SAV")))
			{
				this.licensedFeatures |= 1;
			}
			if (global::java.lang.String.instancehelper_equals("yes", this.getFeature("SAQ")))
			{
				this.licensedFeatures |= 4;
			}
			if (global::java.lang.String.instancehelper_equals("yes", this.getFeature("SAT")))
			{
				this.licensedFeatures |= 2;
			}
		}
		
		/// <summary>
		/// True when any bit of feature is set; a combined mask such as 6 succeeds if either bit 2
		/// or bit 4 is present.
		/// </summary>
		protected internal override bool testFeature(int feature)
		{
			return (this.licensedFeatures & feature) != 0;
		}
		
		/// <summary>
		/// Always throws UnsupportedOperationException and never returns normally.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(390)]
		protected internal override void needEnterpriseEdition()
		{
			string text = "This operation requires a valid Saxon-EE license file";
			throw new global::java.lang.UnsupportedOperationException(text);
		}
		
		/// <summary>
		/// Uses the EE node factory unless the compilation has package data and neither its
		/// secondary license nor the main license grants bit 1; without package data the EE factory
		/// is returned with no license check at all.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 34, 103, 99, 103, 98, 115, 170
		})]
		public override global::net.sf.saxon.style.StyleNodeFactory makeStyleNodeFactory(global::net.sf.saxon.style.Compilation compilation)
		{
			global::net.sf.saxon.expr.PackageData packageData = compilation.getPackageData();
			if (packageData != null)
			{
				int localLicenseId = packageData.getLocalLicenseId();
				int num = 1;
				if (!this.isFeatureAllowedBySecondaryLicense(localLicenseId, num) && !this.isLicensedFeature(num))
				{
					return base.makeStyleNodeFactory(compilation);
				}
			}
			return new global::com.weldelia.ee.config.StyleNodeFactoryEE(this, compilation);
		}
		
		/// <summary>
		/// License bit 2 selects StylesheetPackageEE; without it the plain package is built.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(423)]
		public override global::net.sf.saxon.style.StylesheetPackage makeStylesheetPackage()
		{
			return (!this.isLicensedFeature(2)) ? new global::net.sf.saxon.style.StylesheetPackage(this) : new global::com.weldelia.ee.trans.StylesheetPackageEE(this);
		}
		
		/// <summary>
		/// Always the EE registry whatever the license; makeStreamingTransformer casts the
		/// top-level package's registry to this type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(435)]
		public override global::net.sf.saxon.expr.accum.AccumulatorRegistry makeAccumulatorRegistry()
		{
			return new global::com.weldelia.ee.stream.AccumulatorRegistryEE();
		}
		
		/// <summary>
		/// Without license bit 1 the base list is returned. With it, the list is built once, cached
		/// in the inherited field and reused; vendorFunctionSet is replaced at the same time.
		/// ALLOW_EXTERNAL_FUNCTIONS is read only during that first build, so changing it afterwards
		/// neither adds nor removes the file and SQL libraries.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 70, 105, 137, 107, 108, 107, 114,
			113, 113, 113, 113, 109, 113, 113, 173
		})]
		public override global::net.sf.saxon.functions.FunctionLibraryList getBuiltInExtensionLibraryList()
		{
			if (!this.isLicensedFeature(1))
			{
				return base.getBuiltInExtensionLibraryList();
			}
			if (this.builtInExtensionLibraryList == null)
			{
				this.vendorFunctionSet = new global::com.weldelia.ee.extfn.VendorFunctionSetEE(this);
				this.builtInExtensionLibraryList = new global::net.sf.saxon.functions.FunctionLibraryList();
				this.builtInExtensionLibraryList.addFunctionLibrary(this.vendorFunctionSet);
				this.builtInExtensionLibraryList.addFunctionLibrary(global::net.sf.saxon.functions.MathFunctionSet.getInstance());
				this.builtInExtensionLibraryList.addFunctionLibrary(global::net.sf.saxon.ma.map.MapFunctionSet.getInstance());
				this.builtInExtensionLibraryList.addFunctionLibrary(global::net.sf.saxon.ma.arrays.ArrayFunctionSet.getInstance());
				this.builtInExtensionLibraryList.addFunctionLibrary(global::net.sf.saxon.functions.registry.ExsltCommonFunctionSet.getInstance());
				if (this.getBooleanProperty(global::net.sf.saxon.lib.Feature.ALLOW_EXTERNAL_FUNCTIONS))
				{
					this.builtInExtensionLibraryList.addFunctionLibrary(global::com.weldelia.functions.extfn.EXPathFileFunctionSet.getInstance());
					// The SQL library is registered by namespace and class name rather than as an
					// instance.
					global::net.sf.saxon.functions.registry.OnDemandFunctionSet addFunctionLibrary = new global::net.sf.saxon.functions.registry.OnDemandFunctionSet(this, "http://saxon.sf.net/sql", "com.weldelia.functions.sql.SQLFunctionSet");
					this.builtInExtensionLibraryList.addFunctionLibrary(addFunctionLibrary);
				}
			}
			return this.builtInExtensionLibraryList;
		}
		
		/// <summary>
		/// A memo function takes priority over streamability, so a memo function with a
		/// streamability class still becomes MemoFunction; any other streamability than
		/// UNCLASSIFIED gives StreamableUserFunction.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159, 25, 130, 99, 104, 104, 136
		})]
		public override global::net.sf.saxon.expr.instruct.UserFunction newUserFunction(bool memoFunction, global::net.sf.saxon.trans.FunctionStreamability streamability)
		{
			if (memoFunction)
			{
				return new global::com.weldelia.expr.MemoFunction();
			}
			if (streamability != global::net.sf.saxon.trans.FunctionStreamability.UNCLASSIFIED)
			{
				return new global::com.weldelia.ee.stream.StreamableUserFunction();
			}
			return new global::net.sf.saxon.expr.instruct.UserFunction();
		}
		
		/// <summary>
		/// Built on first request and reused afterwards.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 117, 104, 140
		})]
		public override global::net.sf.saxon.type.TypeHierarchy getTypeHierarchy()
		{
			if (this.typeHierarchy == null)
			{
				this.typeHierarchy = new global::com.weldelia.ee.config.TypeHierarchyEE(this);
			}
			return this.typeHierarchy;
		}
		
		/// <summary>
		/// Installs a new PTreeURIResolver as the configuration's URI resolver, replacing any
		/// resolver set before.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 131, 102, 105
		})]
		public override void setParameterizedURIResolver()
		{
			global::com.weldelia.ptree.PTreeURIResolver uRIResolver = new global::com.weldelia.ptree.PTreeURIResolver();
			base.setURIResolver(uRIResolver);
		}
		
		/// <summary>
		/// Returns the stored array itself, with the minimum at index 0 and the maximum at index 1.
		/// </summary>
		public int[] getOccurrenceLimits()
		{
			return this.occurrenceLimits;
		}
		
		/// <summary>
		/// The decision and the read happen under the superSchema lock, serialising concurrent
		/// calls. A namespace is read when its status is 1, or when it is 3 and
		/// MULTIPLE_SCHEMA_IMPORTS is on; status 2 or 4, or 3 with that feature off, returns
		/// expected without reading. The pipeline's error listener, when present, replaces the
		/// compiler's.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			161, 234, 109, 105, 127, 0, 103, 104,
			140, 148, 142
		})]
		public override string readSchema(global::net.sf.saxon.@event.PipelineConfiguration pipe, string baseURI, string schemaLocation, string expected)
		{
			lock (this.superSchema)
			{
				int namespaceStatus = this.getNamespaceStatus(expected);
				
				if (namespaceStatus == 1 || (namespaceStatus == 3 && ((global::java.lang.Boolean)this.getConfigurationProperty(global::net.sf.saxon.lib.Feature.MULTIPLE_SCHEMA_IMPORTS)).booleanValue()))
				{
					global::com.weldelia.ee.schema.SchemaCompiler schemaCompiler = this.newSchemaCompiler();
					if (pipe.getErrorListener() != null)
					{
						schemaCompiler.setErrorListener(pipe.getErrorListener());
					}
					return schemaCompiler.readSchema(pipe, baseURI, schemaLocation, expected);
				}
				return expected;
			}
		}

		/// <summary>
		/// Delegates to a fresh compiler without the status check made in readSchema and without
		/// taking the superSchema lock.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/event/PipelineConfiguration;Ljava/lang/String;Ljava/util/Collection<Ljava/lang/String;>;Ljava/lang/String;)V")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 5, 114
		})]
		public override void readMultipleSchemas(global::net.sf.saxon.@event.PipelineConfiguration pipe, string baseURI, global::java.util.Collection schemaLocations, string expected)
		{
			this.newSchemaCompiler().readMultipleSchemas(pipe, baseURI, schemaLocations, expected);
		}
		
		/// <summary>
		/// Delegates to a fresh compiler, passing errorListener through unchanged.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[global::IKVM.Attributes.LineNumberTable(648)]
		public override string readInlineSchema(global::net.sf.saxon.om.NodeInfo root, string expected, global::javax.xml.transform.ErrorListener errorListener)
		{
			return this.newSchemaCompiler().readInlineSchema(root, expected, errorListener);
		}
		
		/// <summary>
		/// Requires license bit 1, then marks the namespace 2 without loading any components, so
		/// isSchemaAvailable reports true for it and readSchema skips it.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 121, 109, 106
		})]
		public void addSurrogateSchema(string @namespace)
		{
			this.checkLicensedFeature(1, "schema processing", -1);
			this.setNamespaceStatus(@namespace, 2);
		}
		
		/// <summary>
		/// Does nothing when the namespace has any status other than 1. Otherwise the XML and XSI
		/// namespace schemas are built in memory, the functions namespace is loaded from a bundled
		/// schema resource, and any other namespace throws IllegalArgumentException with the
		/// namespace as its message.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 133, 106, 129, 159, 87, 102, 133,
			102, 133, 108, 99, 176, 191, 3, 2,
			97, 208, 140
		})]
		public override void addSchemaForBuiltInNamespace(string @namespace)
		{
			if (this.getNamespaceStatus(@namespace) == 1)
			{
				switch (@namespace)
				{
				case "http://www.w3.org/XML/1998/namespace":
					this.addSchemaForXmlNamespace();
					break;
				case "http://www.w3.org/2001/XMLSchema-instance":
					this.addSchemaForXsiNamespace();
					break;
				case "http://www.w3.org/2005/xpath-functions":
				{
					// A missing resource and a failure to load it both end as
					// IllegalStateException rather than as a schema error.
					global::org.xml.sax.InputSource inputSource = global::net.sf.saxon.lib.StandardEntityResolver.fetch("xpath-functions.scm", this);
					if (inputSource == null)
					{
						throw new global::java.lang.IllegalStateException("Failed to read internal copy of xpath-functions.scm");
					}
					try
					{
						this.addSchemaSource(new global::javax.xml.transform.stream.StreamSource(inputSource.getByteStream()), this.getErrorListener());
					}
					catch (global::net.sf.saxon.type.SchemaException)
					{
						throw new global::java.lang.IllegalStateException("Failed to load internal copy of xpath-functions.scm");
					}
					break;
				}
				default:
				{
					throw new global::java.lang.IllegalArgumentException(@namespace);
				}
				}
			}
		}
		
		/// <summary>
		/// True for any stored status, which covers loaded, surrogate and sealed namespaces; false
		/// only when the namespace has no entry.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(857)]
		public override bool isSchemaAvailable(string targetNamespace)
		{
			return this.getNamespaceStatus(targetNamespace) != 1;
		}
		
		/// <summary>
		/// Drops the status entry so the namespace reads as 1 again; components already merged into
		/// superSchema stay there.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			162, 244, 109
		})]
		public void removeSchema(string @namespace)
		{
			this.namespaceStatus.remove(@namespace);
		}
		
		/// <summary>
		/// Returns the map's live key set, which reflects later status changes; access through it
		/// is not covered by this method's lock once it has returned.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized | global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("()Ljava/util/Set<Ljava/lang/String;>;")]
		[global::IKVM.Attributes.LineNumberTable(879)]
		public override global::java.util.Set getImportedNamespaces()
		{
			return this.namespaceStatus.keySet();
		}
		
		/// <summary>
		/// Marks the namespace 4, except for the anonymous-type namespace used by
		/// makeUserUnionType, which is never sealed here.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 22, 109, 138
		})]
		public override void sealNamespace(string @namespace)
		{
			if (!global::java.lang.String.instancehelper_equals(@namespace, "http://ns.weldelia.com/anonymous-type"))
			{
				this.setNamespaceStatus(@namespace, 4);
			}
		}
		
		/// <summary>
		/// True only for status 4, as set by sealNamespace.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(919)]
		public bool isSealedNamespace(string @namespace)
		{
			return this.getNamespaceStatus(@namespace) == 4;
		}
		
		/// <summary>
		/// Global parameters declared by the merged schema.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("()Ljava/util/Collection<Lnet/sf/saxon/expr/instruct/GlobalParam;>;")]
		[global::IKVM.Attributes.LineNumberTable(930)]
		public override global::java.util.Collection getDeclaredSchemaParameters()
		{
			return this.getSuperSchema().getGlobalParams();
		}
		
		/// <summary>
		/// A user-defined type lists its own extensions; for any other type superSchema is asked by
		/// the type's fingerprint.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/type/SchemaType;)Ljava/util/Iterator<+Lnet/sf/saxon/type/SchemaType;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 61, 104, 147
		})]
		public override global::java.util.Iterator getExtensionsOfType(global::net.sf.saxon.type.SchemaType type)
		{
			if (type is global::com.weldelia.ee.schema.UserDefinedType)
			{
				return ((global::com.weldelia.ee.schema.UserDefinedType)type).getExtensionTypes().iterator();
			}
			return this.getSuperSchema().getExtensionsOfBuiltInType(type.getFingerprint()).iterator();
		}
		
		/// <summary>
		/// Serializes this configuration's schema components as events sent to out.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 101, 104, 104
		})]
		public override void exportComponents(global::net.sf.saxon.@event.Receiver @out)
		{
			global::com.weldelia.ee.schema.SchemaModelSerializer schemaModelSerializer = new global::com.weldelia.ee.schema.SchemaModelSerializer(this, @out);
			schemaModelSerializer.serialize();
		}
		
		/// <summary>
		/// Replaces superSchema and the status map with new empty ones rather than clearing them,
		/// so code still holding the previous superSchema or key set keeps the old contents.
		/// Built-in namespaces lose status 3 as well, so addSchemaForBuiltInNamespace builds them
		/// again when next asked.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 114, 108, 107
		})]
		public override void clearSchemaCache()
		{
			this.superSchema = new global::com.weldelia.ee.schema.PreparedSchema(this);
			this.namespaceStatus = new global::java.util.HashMap();
		}
		
		/// <summary>
		/// Wraps listSchemaComponents as a one-argument function item of the schema-component
		/// function type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 127, 236, 160, 71
		})]
		public override global::net.sf.saxon.om.Function getSchemaAsFunctionItem()
		{
			global::net.sf.saxon.expr.Callable callable = new global::com.weldelia.config.EnterpriseConfiguration.SchemaFunctionCallable(this);
			return new global::net.sf.saxon.functions.CallableFunction(1, callable, global::net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}
		
		/// <summary>
		/// Singular counterpart of listSchemaComponents: kind names one component type and name
		/// picks the component. Type definitions go through getSchemaType, so built-in types are
		/// found too; the other kinds look only in superSchema. A name with no component yields
		/// null, while an unknown kind throws XPathException.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			163, 214, 109, 109, 175, 103, 159, 160,
			137, 110, 209, 110, 209, 110, 209, 110,
			209, 110, 209, 110, 209
		})]
		public override global::net.sf.saxon.om.Function getSchemaComponentAsFunctionItem(string kind, global::net.sf.saxon.value.QNameValue name)
		{
			if (global::java.lang.String.instancehelper_equals(kind, "type definition"))
			{
				global::net.sf.saxon.type.SchemaType schemaType = this.getSchemaType(name.getStructuredQName());
				return (schemaType != null) ? schemaType.getComponentAsFunction() : null;
			}
			global::net.sf.saxon.om.StructuredQName structuredQName = name.getStructuredQName();
			switch (kind)
			{
			case "attribute declaration":
			{
				global::com.weldelia.ee.schema.AttributeDecl attributeDecl = (global::com.weldelia.ee.schema.AttributeDecl)this.getAttributeDeclaration(structuredQName);
				return (attributeDecl != null) ? attributeDecl.getComponentAsFunction() : null;
			}
			case "element declaration":
			{
				global::com.weldelia.ee.schema.ElementDecl elementDecl = (global::com.weldelia.ee.schema.ElementDecl)this.getElementDeclaration(structuredQName);
				return (elementDecl != null) ? elementDecl.getComponentAsFunction() : null;
			}
			case "attribute group definition":
			{
				global::com.weldelia.ee.schema.AttributeGroupDecl attributeGroup = this.getSuperSchema().getAttributeGroup(structuredQName);
				return (attributeGroup != null) ? attributeGroup.getComponentAsFunction() : null;
			}
			case "model group definition":
			{
				global::com.weldelia.ee.schema.ModelGroupDefinition group = this.getSuperSchema().getGroup(structuredQName);
				return (group != null) ? group.getComponentAsFunction() : null;
			}
			case "notation declaration":
			{
				global::com.weldelia.ee.schema.Notation notation = this.getSuperSchema().getNotation(structuredQName);
				return (notation != null) ? notation.getComponentAsFunction() : null;
			}
			case "identity-constraint definition":
			{
				global::com.weldelia.ee.schema.IdentityConstraint identityConstraint = this.getSuperSchema().getIdentityConstraint(structuredQName);
				return (identityConstraint != null) ? identityConstraint.getComponentAsFunction() : null;
			}
			default:
			{
				throw new global::net.sf.saxon.trans.XPathException("Unknown component kind " + kind);
			}
			}
		}
		
		/// <summary>
		/// Element declarations by fingerprint come only from superSchema.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1151)]
		public override global::net.sf.saxon.type.SchemaDeclaration getElementDeclaration(int fingerprint)
		{
			return this.superSchema.getElementDecl(fingerprint);
		}
		
		/// <summary>
		/// Attribute declarations by fingerprint come only from superSchema.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1181)]
		public override global::net.sf.saxon.type.SchemaDeclaration getAttributeDeclaration(int fingerprint)
		{
			return this.superSchema.getAttributeDecl(fingerprint);
		}
		
		/// <summary>
		/// Looks up a notation with this URI and local name in superSchema, using an empty prefix.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1260)]
		public override bool isDeclaredNotation(string uri, string local)
		{
			return this.superSchema.getNotation(new global::net.sf.saxon.om.StructuredQName("", uri, local)) != null;
		}
		
		/// <summary>
		/// Simple types return a message on failure, which is thrown here as SchemaException, and
		/// null when the derivation is allowed; complex types throw from checkTypeDerivation
		/// themselves.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			164, 139, 104, 110, 99, 140, 98, 143
		})]
		public override void checkTypeDerivationIsOK(global::net.sf.saxon.type.SchemaType derived, global::net.sf.saxon.type.SchemaType @base, int block)
		{
			if (derived.isSimpleType())
			{
				string text = global::com.weldelia.ee.schema.UserSimpleType.isTypeDerivationOK((global::net.sf.saxon.type.SimpleType)derived, @base, block);
				if (text != null)
				{
					throw new global::net.sf.saxon.type.SchemaException(text);
				}
			}
			else
			{
				global::com.weldelia.ee.schema.UserComplexType.checkTypeDerivation((global::net.sf.saxon.type.ComplexType)derived, @base, block);
			}
		}
		
		public override void prepareValidationReporting(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.lib.ParseOptions options)
		{
		}
		
		/// <summary>
		/// Builds the chain that validates a whole document before it reaches receiver. Events
		/// enter the returned DocumentValidator and pass PathMaintainer, StartTagBufferEE,
		/// XSIAttributeHandler, ValidationStack and the optional AssertionTreeBuilder into a tee;
		/// one branch checks identity constraints, the other runs through IdValidator, an optional
		/// EntityValidator and an optional space stripper to receiver. All stages share one
		/// ValidationContext. STRIP mode returns a SkipValidator instead, and any other mode
		/// without a top-level type returns receiver unchanged.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			164, 185, 135, 103, 103, 103, 136, 104,
			110, 99, 99, 140, 104, 175, 114, 105,
			109, 105, 109, 146, 110, 137, 104, 124,
			105, 164, 137, 124, 105, 105, 137, 171,
			174, 107, 105, 137, 105, 99, 99, 102,
			102, 234, 61, 229, 69, 105, 102, 99,
			110, 100, 142, 142, 102, 110, 102, 168,
			105, 136, 105, 105, 105, 137, 105, 147,
			155, 104, 147, 136, 163, 100, 104, 114,
			105, 104, 131
		})]
		public override global::net.sf.saxon.@event.Receiver getDocumentValidator(global::net.sf.saxon.@event.Receiver receiver, string systemId, global::net.sf.saxon.lib.ParseOptions validationOptions, global::net.sf.saxon.expr.parser.Location initiatingLocation)
		{
			int schemaValidationMode = validationOptions.getSchemaValidationMode();
			global::net.sf.saxon.om.SpaceStrippingRule spaceStrippingRule = validationOptions.getSpaceStrippingRule();
			global::net.sf.saxon.type.SchemaType topLevelType = validationOptions.getTopLevelType();
			global::net.sf.saxon.om.StructuredQName topLevelElement = validationOptions.getTopLevelElement();
			global::net.sf.saxon.type.ValidationParams validationParams = validationOptions.getValidationParams();
			global::net.sf.saxon.@event.PipelineConfiguration pipe = receiver.getPipelineConfiguration();
			
			// A top-level type forces full validation even when the mode is neither strict nor
			// lax.
			if (schemaValidationMode == global::net.sf.saxon.lib.Validation.STRICT || schemaValidationMode == global::net.sf.saxon.lib.Validation.LAX || topLevelType != null)
			{
				global::net.sf.saxon.@event.Receiver next = receiver;
				// A missing rule falls back to the configuration's parse options; only the
				// ignorable-whitespace rule instance adds a stripper, and no other rule is applied
				// here.
				if (spaceStrippingRule == null)
				{
					spaceStrippingRule = base.getParseOptions().getSpaceStrippingRule();
				}
				if (spaceStrippingRule == global::net.sf.saxon.om.IgnorableSpaceStrippingRule.getInstance())
				{
					next = spaceStrippingRule.makeStripper(next);
				}
				global::com.weldelia.ee.validate.ValidationContext context = new global::com.weldelia.ee.validate.ValidationContext(base.getConversionRules());
				context.setInitiatingLocation(initiatingLocation);
				context.setErrorLimit(validationOptions.getValidationErrorLimit());

				// Validation needs a controller; when the pipeline has none, a new one for this
				// configuration is attached, marked schema-aware, and left on the pipe afterwards.
				if (pipe.getController() == null)
				{
					pipe.setController(new global::net.sf.saxon.Controller(this));
					pipe.getController().getExecutable().setSchemaAware(true);
				}
				context.setController(pipe.getController());
				context.setValidationParams(validationParams);
				if (validationOptions.isCheckEntityReferences())
				{
					global::com.weldelia.ee.validate.EntityValidator entityValidator = new global::com.weldelia.ee.validate.EntityValidator(next);
					entityValidator.setValidationContext(context);
					next = entityValidator;
				}
				// Runs after the context has its controller, since the handler choice may take the
				// controller's error listener.
				this.allocateInvalidityHandler(validationOptions, context);
				global::com.weldelia.ee.validate.IdValidator idValidator = new global::com.weldelia.ee.validate.IdValidator(next);
				idValidator.setValidationContext(context);
				global::com.weldelia.ee.validate.ConstraintChecker constraintChecker = new global::com.weldelia.ee.validate.ConstraintChecker(pipe);
				constraintChecker.setValidationContext(context);
				// Every event reaches both the ID validation path and the constraint checker.
				global::net.sf.saxon.@event.TeeOutputter teeOutputter = new global::net.sf.saxon.@event.TeeOutputter(idValidator, constraintChecker);
				global::net.sf.saxon.@event.Receiver receiver5 = this.allocateAssertionTreeBuilder(teeOutputter, pipe, context);
				global::com.weldelia.ee.validate.ValidationStack validationStack = new global::com.weldelia.ee.validate.ValidationStack(receiver5, schemaValidationMode, topLevelType);
				validationStack.setPipelineConfiguration(pipe);
				validationStack.setValidationContext(context);
				context.setConstraintChecker(constraintChecker);
				if (topLevelElement != null)
				{
					validationStack.setTopLevelElement(new global::net.sf.saxon.om.FingerprintedQName(topLevelElement.getPrefix(), topLevelElement.getURI(), topLevelElement.getLocalPart()));
				}
				int hostLanguage = pipe.getHostLanguage();
				// The error code depends on host language and mode: XSLT with a top-level type
				// reports XTTE1540 whatever the mode, XSLT strict without a type XTTE1510, and
				// XSLT lax XTTE1515. A host language other than the three listed leaves the
				// context's code unchanged.
				switch (hostLanguage)
				{
				case global::net.sf.saxon.Configuration.XSLT:
					if (topLevelType != null)
					{
						context.setErrorCode("XTTE1540");
					}
					else if (schemaValidationMode == global::net.sf.saxon.lib.Validation.STRICT)
					{
						context.setErrorCode("XTTE1510");
					}
					else
					{
						context.setErrorCode("XTTE1515");
					}
					break;
				case global::net.sf.saxon.Configuration.XQUERY:
					context.setErrorCode("XQDY0027");
					break;
				case global::net.sf.saxon.Configuration.XML_SCHEMA:
					context.setErrorCode(null);
					break;
				}
				global::com.weldelia.ee.validate.XSIAttributeHandler xsiattributeHandler = new global::com.weldelia.ee.validate.XSIAttributeHandler(validationStack);
				xsiattributeHandler.setSystemId(systemId);
				global::com.weldelia.ee.validate.StartTagBufferEE startTagBufferEE = new global::com.weldelia.ee.validate.StartTagBufferEE(xsiattributeHandler);
				context.setStartTagBuffer(startTagBufferEE);
				xsiattributeHandler.setValidationContext(context);
				constraintChecker.setStartTagBuffer(startTagBufferEE);
				global::net.sf.saxon.@event.PathMaintainer pathMaintainer = new global::net.sf.saxon.@event.PathMaintainer(startTagBufferEE);
				// The PathMaintainer is registered in the pipe under its class name, and the
				// LocationCopier below under the CopyInformee name.
				pipe.setComponent(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.@event.PathMaintainer>.Value.getName(), pathMaintainer);
				// The document-level error code is XTTE1550 for XSLT and XQDY0061 for every other
				// host language, schema processing included.
				global::net.sf.saxon.@event.DocumentValidator result = new global::net.sf.saxon.@event.DocumentValidator(pathMaintainer, (hostLanguage == global::net.sf.saxon.Configuration.XSLT) ? "XTTE1550" : "XQDY0061");
				global::net.sf.saxon.@event.LocationCopier locationCopier = new global::net.sf.saxon.@event.LocationCopier(true);
				pipe.setComponent(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.@event.CopyInformee>.Value.getName(), locationCopier);
				// Started only after every stage is wired and the error code chosen.
				context.startValidation(systemId);
				return result;
			}
			// STRIP mode gets a SkipValidator with its own fresh context; no controller or
			// invalidity handler is set up.
			if (schemaValidationMode == global::net.sf.saxon.lib.Validation.STRIP)
			{
				global::com.weldelia.ee.validate.SkipValidator skipValidator = new global::com.weldelia.ee.validate.SkipValidator(receiver);
				global::com.weldelia.ee.validate.ValidationContext context = new global::com.weldelia.ee.validate.ValidationContext(base.getConversionRules());
				skipValidator.setValidationContext(context);
				skipValidator.setSystemId(systemId);
				return skipValidator;
			}
			return receiver;
		}
		
		/// <summary>
		/// Builds a chain that validates one element subtree and returns its head, a
		/// StartTagBufferEE. Events pass XSIAttributeHandler and a ValidationStack to an optional
		/// AssertionTreeBuilder and a tee feeding both receiver and the constraint checker. The
		/// expected content comes from an initial ContentValidator chosen by type in BY_TYPE mode
		/// or by element declaration in the other modes except PRESERVE. Unlike
		/// getDocumentValidator there is no ID, entity or document-level stage.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			165, 74, 103, 103, 135, 100, 104, 137,
			194, 130, 104, 155, 114, 109, 110, 109,
			104, 169, 105, 105, 106, 201, 205, 99,
			103, 104, 110, 105, 152, 118, 110, 137,
			108, 98, 99, 144, 110, 109, 104, 212,
			105, 248, 69, 106, 105, 105, 105, 102,
			100, 110, 100, 142, 142, 102, 110, 102,
			168, 100, 169, 105, 137, 105, 137, 137,
			100, 109
		})]
		public override global::net.sf.saxon.@event.Receiver getElementValidator(global::net.sf.saxon.@event.Receiver receiver, global::net.sf.saxon.lib.ParseOptions options, global::net.sf.saxon.expr.parser.Location location)
		{
			int schemaValidationMode = options.getSchemaValidationMode();
			global::net.sf.saxon.type.SchemaType topLevelType = options.getTopLevelType();
			global::net.sf.saxon.om.StructuredQName topLevelElement = options.getTopLevelElement();
			// STRIP adds a SkipValidator only when the receiver uses type annotations; otherwise
			// receiver is returned as it is.
			if (schemaValidationMode == global::net.sf.saxon.lib.Validation.STRIP)
			{
				if (receiver.usesTypeAnnotations())
				{
					return new global::com.weldelia.ee.validate.SkipValidator(receiver);
				}
				return receiver;
			}
			global::net.sf.saxon.@event.Receiver receiver2 = receiver;
			global::net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = receiver.getPipelineConfiguration();
			// Recovery is switched on when either the configuration's validation-warnings setting
			// or the options ask to continue after errors, and the flag is written to the pipeline
			// shared with receiver.
			bool recoverFromValidationErrors = base.isValidationWarnings() || options.isContinueAfterValidationErrors();

			pipelineConfiguration.setRecoverFromValidationErrors(recoverFromValidationErrors);
			global::com.weldelia.ee.validate.ValidationContext context = new global::com.weldelia.ee.validate.ValidationContext(base.getConversionRules());
			context.setErrorLimit(options.getValidationErrorLimit());
			context.setController(pipelineConfiguration.getController());
			context.setValidationParams(options.getValidationParams());
			context.setInitiatingLocation(location);
			this.allocateInvalidityHandler(options, context);
			global::com.weldelia.ee.validate.ConstraintChecker constraintChecker = new global::com.weldelia.ee.validate.ConstraintChecker(pipelineConfiguration);
			constraintChecker.setValidationContext(context);
			global::net.sf.saxon.@event.TeeOutputter teeOutputter = new global::net.sf.saxon.@event.TeeOutputter(receiver2, constraintChecker);
			context.setConstraintChecker(constraintChecker);
			receiver2 = this.allocateAssertionTreeBuilder(teeOutputter, pipelineConfiguration, context);
			global::com.weldelia.ee.validate.ContentValidator contentValidator = null;
			// In BY_TYPE mode the validator for topLevelType is made first, and the first failure
			// collected in the list is thrown as a validation exception.
			if (schemaValidationMode == global::net.sf.saxon.lib.Validation.BY_TYPE)
			{
				global::java.util.ArrayList arrayList = new global::java.util.ArrayList(1);
				contentValidator = global::com.weldelia.ee.validate.ContentValidator.makeValidatorForType(null, topLevelType, pipelineConfiguration, receiver2, arrayList);
				if (!arrayList.isEmpty())
				{
					throw ((global::net.sf.saxon.type.ValidationFailure)arrayList.get(0)).makeException();
				}
				if (!global::com.weldelia.config.EnterpriseConfiguration.assertionsDisabled && contentValidator == null)
				{
					throw new global::java.lang.AssertionError();
				}
				contentValidator.setContainingElement(options.getTopLevelElement(), location);
				contentValidator.setValidationContext(context);
			}
			else if (schemaValidationMode != global::net.sf.saxon.lib.Validation.PRESERVE)
			{
				// In the other modes except PRESERVE an element name is required. When its
				// declaration is missing or has no type alternatives a validator is made here;
				// with type alternatives, and in PRESERVE mode, the ValidationStack starts without
				// an initial validator.
				if (topLevelElement == null)
				{
					throw new global::java.lang.IllegalArgumentException("When validating an element, either a type or an element name must be supplied");
				}
				global::com.weldelia.ee.schema.ElementDecl elementDecl = (global::com.weldelia.ee.schema.ElementDecl)this.getElementDeclaration(topLevelElement);
				if (elementDecl == null || !elementDecl.hasTypeAlternatives())
				{
					global::java.util.ArrayList arrayList = new global::java.util.ArrayList(1);
					contentValidator = global::com.weldelia.ee.validate.ContentValidator.makeValidator(elementDecl, topLevelElement, location, context, topLevelType, schemaValidationMode, pipelineConfiguration, receiver2, arrayList);
					if (!arrayList.isEmpty())
					{
						throw ((global::net.sf.saxon.type.ValidationFailure)arrayList.get(0)).makeException();
					}
				}
			}
			// The stack is always strict with no top-level type; the caller's mode acts only
			// through the initial validator and the error code.
			global::com.weldelia.ee.validate.ValidationStack validationStack = new global::com.weldelia.ee.validate.ValidationStack(receiver2, global::net.sf.saxon.lib.Validation.STRICT, null);
			validationStack.setValidationContext(context);
			validationStack.setPipelineConfiguration(pipelineConfiguration);
			int hostLanguage = pipelineConfiguration.getHostLanguage();
			// Same choice as in getDocumentValidator, except that for XSLT the BY_TYPE mode, not
			// the presence of a top-level type, selects XTTE1540.
			switch (hostLanguage)
			{
			case global::net.sf.saxon.Configuration.XSLT:
				if (schemaValidationMode == global::net.sf.saxon.lib.Validation.BY_TYPE)
				{
					context.setErrorCode("XTTE1540");
				}
				else if (schemaValidationMode == global::net.sf.saxon.lib.Validation.STRICT)
				{
					context.setErrorCode("XTTE1510");
				}
				else
				{
					context.setErrorCode("XTTE1515");
				}
				break;
			case global::net.sf.saxon.Configuration.XQUERY:
				context.setErrorCode("XQDY0027");
				break;
			case global::net.sf.saxon.Configuration.XML_SCHEMA:
				context.setErrorCode(null);
				break;
			}
			if (contentValidator != null)
			{
				validationStack.setInitialValidator(contentValidator);
			}
			global::com.weldelia.ee.validate.XSIAttributeHandler xsiattributeHandler = new global::com.weldelia.ee.validate.XSIAttributeHandler(validationStack);
			global::com.weldelia.ee.validate.StartTagBufferEE startTagBufferEE = new global::com.weldelia.ee.validate.StartTagBufferEE(xsiattributeHandler);
			context.setStartTagBuffer(startTagBufferEE);
			xsiattributeHandler.setValidationContext(context);
			constraintChecker.setStartTagBuffer(startTagBufferEE);
			global::com.weldelia.ee.validate.StartTagBufferEE result = startTagBufferEE;
			// location must be non-null here, since its system id starts the validation, which
			// happens only after the chain is complete.
			context.startValidation(location.getSystemId());
			return result;
		}
		
		/// <summary>
		/// Validates a parentless attribute value against its global declaration. Without a license
		/// it accepts anything and returns ANY_ATOMIC. With no declaration, validation value 1
		/// throws XTTE1512 and any other value returns UNTYPED_ATOMIC. Namespace-sensitive types
		/// are rejected with XTTE1545, as there is no parent to resolve prefixes; other values are
		/// checked with a dummy namespace resolver and fail with XTTE1510 for validation 1 or
		/// XTTE1515 otherwise.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.type.ValidationException",
			"net.sf.saxon.type.MissingComponentException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			158, 0, 106, 104, 134, 109, 99, 100,
			144, 117, 107, 172, 166, 104, 105, 140,
			105, 108, 141, 127, 16, 100, 105, 119,
			141
		})]
		public override global::net.sf.saxon.type.SimpleType validateAttribute(global::net.sf.saxon.om.StructuredQName nodeName, global::java.lang.CharSequence value, int validation)
		{
			if (base.isLicenseNotFound())
			{
				return global::net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
			}
			global::com.weldelia.ee.schema.AttributeDecl attributeDecl = (global::com.weldelia.ee.schema.AttributeDecl)this.getAttributeDeclaration(nodeName);
			if (attributeDecl == null)
			{
				if (validation == 1)
				{
					global::net.sf.saxon.type.ValidationFailure validationFailure = new global::net.sf.saxon.type.ValidationFailure("No global attribute declaration found for attribute " + nodeName.getDisplayName());
					validationFailure.setErrorCode("XTTE1512");
					throw validationFailure.makeException();
				}
				return global::net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC;
			}
			else
			{
				global::net.sf.saxon.type.SimpleType simpleType = attributeDecl.getSimpleType();
				global::net.sf.saxon.type.ValidationFailure validationFailure;
				if (simpleType.isNamespaceSensitive())
				{
					validationFailure = new global::net.sf.saxon.type.ValidationFailure("Cannot create a parentless attribute whose type is namespace-sensitive (such as xs:QName)");
					validationFailure.setSchemaType(simpleType);
					validationFailure.setErrorCode("XTTE1545");
					throw validationFailure.makeException();
				}
				validationFailure = simpleType.validateContent(value, global::net.sf.saxon.expr.instruct.DummyNamespaceResolver.getInstance(), base.getConversionRules());
				if (validationFailure != null)
				{
					validationFailure.setSchemaType(simpleType);
					validationFailure.setErrorCode((validation == 1) ? "XTTE1510" : "XTTE1515");
					throw validationFailure.makeException();
				}
				return simpleType;
			}
		}
		
		/// <summary>
		/// Removes type annotations by passing events through a SkipValidator to destination.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1634)]
		public override global::net.sf.saxon.@event.Receiver getAnnotationStripper(global::net.sf.saxon.@event.Receiver destination)
		{
			return new global::com.weldelia.ee.validate.SkipValidator(destination);
		}
		
		/// <summary>
		/// Update syntax needs license bit 4 in every language. XQuery accepts only versions 31, 30
		/// and 10, so e.g. 20 throws IllegalArgumentException, and gets the EE parser extension
		/// with bit 4, else the PE extension with bit 8, else none. Other languages use the base
		/// parser, plus a QuickXPathParser accelerator when languageVersion is 30 or more.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			157, 241, 98, 108, 144, 112, 111, 102,
			105, 110, 105, 139, 130, 191, 6, 106,
			101, 139
		})]
		public override global::net.sf.saxon.expr.parser.XPathParser newExpressionParser(string language, bool updating, int languageVersion)
		{
			if (updating && !this.isLicensedFeature(4))
			{
				string text = "XQuery Update requires a Saxon-EE license";
				throw new global::java.lang.IllegalArgumentException(text);
			}
			if (global::java.lang.String.instancehelper_equals("XQ", language))
			{
				if (languageVersion == 31 || languageVersion == 30 || languageVersion == 10)
				{
					global::net.sf.saxon.query.XQueryParser xqueryParser = new global::net.sf.saxon.query.XQueryParser();
					if (this.isLicensedFeature(4))
					{
						xqueryParser.setParserExtension(new global::com.weldelia.ee.update.XQueryParserExtensionEE(updating));
					}
					else if (this.isLicensedFeature(8))
					{
						xqueryParser.setParserExtension(new global::com.weldelia.expr.XQueryParserExtensionPE());
					}

					return xqueryParser;
				}
				string text2 = "Unknown XQuery version " + languageVersion;
				throw new global::java.lang.IllegalArgumentException(text2);
			}
			global::net.sf.saxon.expr.parser.XPathParser xpathParser = base.newExpressionParser(language, updating, languageVersion);
			if (languageVersion >= 30)
			{
				xpathParser.setAccelerator(new global::com.weldelia.ee.optim.QuickXPathParser());
			}
			return xpathParser;
		}
		
		/// <summary>
		/// Requires license bit 2 and builds a presenter whose options carry rootPackage. "JS" and
		/// "JS2" both set target "JS": version 1 writes to the stream directly, version 2 sends
		/// output through a JSON emitter. Any other target string is kept as given with version 1.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			166, 39, 105, 144, 102, 102, 103, 103,
			159, 57, 107, 103, 110, 130, 107, 103,
			104, 116, 113, 130, 103, 103, 174
		})]
		public override global::net.sf.saxon.trace.ExpressionPresenter newExpressionExporter(string target, global::java.io.OutputStream destination, global::net.sf.saxon.style.StylesheetPackage rootPackage)
		{
			if (!this.isLicensedFeature(2))
			{
				string text = "Stylesheet export requires a Saxon-EE license";
				throw new global::net.sf.saxon.trans.XPathException(text);
			}
			global::net.sf.saxon.trace.ExpressionPresenter expressionPresenter = new global::net.sf.saxon.trace.ExpressionPresenter();
			global::net.sf.saxon.trace.ExpressionPresenter.ExportOptions exportOptions = new global::net.sf.saxon.trace.ExpressionPresenter.ExportOptions();
			exportOptions.rootPackage = rootPackage;
			expressionPresenter.setOptions(exportOptions);
			switch (target)
			{
			case "JS":
				exportOptions.target = "JS";
				exportOptions.targetVersion = 1;
				expressionPresenter.init(this, new global::javax.xml.transform.stream.StreamResult(destination), true);
				break;
			case "JS2":
			{
				exportOptions.target = "JS";
				exportOptions.targetVersion = 2;
				global::net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = this.makePipelineConfiguration();
				global::net.sf.saxon.serialize.JSONEmitter jsonemitter = new global::net.sf.saxon.serialize.JSONEmitter(pipelineConfiguration, new global::javax.xml.transform.stream.StreamResult(destination), new global::java.util.Properties());
				expressionPresenter.init(this, new global::com.weldelia.ee.trans.ExpressionPresenterToJson(jsonemitter, pipelineConfiguration), true);
				break;
			}
			default:
				exportOptions.target = target;
				exportOptions.targetVersion = 1;
				expressionPresenter.init(this, new global::javax.xml.transform.stream.StreamResult(destination), true);
				break;
			}
			
			return expressionPresenter;
		}
		
		/// <summary>
		/// Each call returns a new pending update list bound to this configuration.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1724)]
		public override global::net.sf.saxon.expr.PendingUpdateList newPendingUpdateList()
		{
			return new global::com.weldelia.ee.update.PendingUpdateListImpl(this);
		}
		
		/// <summary>
		/// Builds a new standard schema resolver around the given URI resolver; it is returned, not
		/// installed.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1741)]
		public override global::net.sf.saxon.lib.SchemaURIResolver makeSchemaURIResolver(global::javax.xml.transform.URIResolver resolver)
		{
			return new global::com.weldelia.ee.config.StandardSchemaResolver(this, resolver);
		}
		
		/// <summary>
		/// Projection needs an EE query whose path map has a context-document root with no unknown
		/// dependencies; any other expression, a missing root, or a root with unknown dependencies
		/// gives null, meaning no projector. When one is made, the license check of the other
		/// overload applies.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			166, 126, 104, 108, 103, 99, 104, 202
		})]
		public override global::net.sf.saxon.@event.FilterFactory makeDocumentProjector(global::net.sf.saxon.query.XQueryExpression exp)
		{
			if (exp is global::com.weldelia.ee.optim.XQueryExpressionEE)
			{
				global::net.sf.saxon.expr.parser.PathMap pathMap = ((global::com.weldelia.ee.optim.XQueryExpressionEE)exp).getPathMap();
				global::net.sf.saxon.expr.parser.PathMap.PathMapRoot contextDocumentRoot = pathMap.getContextDocumentRoot();
				if (contextDocumentRoot != null && !contextDocumentRoot.hasUnknownDependencies())
				{
					return this.makeDocumentProjector(contextDocumentRoot);
				}
			}
			return null;
		}
		
		/// <summary>
		/// The multithreaded tracker is chosen when the caller asks for it, or when multithreading
		/// is allowed, the executable creates secondary results and license bit 2 is present.
		/// Example: multithreaded false, multithreading allowed but no secondary result, gives the
		/// plain tracker.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/instruct/Executable;Z)Ljava/util/function/Function<Lnet/sf/saxon/om/SequenceIterator<*>;Lnet/sf/saxon/om/FocusTrackingIterator<*>;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			157, 203, 66, 113, 105, 103, 139
		})]
		public override global::java.util.function.Function getFocusTrackerFactory(global::net.sf.saxon.expr.instruct.Executable exec, bool multithreaded)
		{
			if (multithreaded || (this.getBooleanProperty(global::net.sf.saxon.lib.Feature.ALLOW_MULTITHREADING) && exec.createsSecondaryResult() && this.isLicensedFeature(2)))
			{
				return new global::com.weldelia.config.EnterpriseConfiguration.MultithreadedFocusTrackerFactory();
			}
			return new global::com.weldelia.config.EnterpriseConfiguration.FocusTrackerFactory();
		}
		
		/// <summary>
		/// Returns a receiver that applies templates in mode to a streamed input document. Events
		/// flow ContentDetector, StartTagBuffer, WatchManager; a watch triggered by the document
		/// node runs ApplyTemplatesAction, whose output goes through a DecomposingFeed to the
		/// context's current receiver. The mode's accumulators, or an empty set when the mode has
		/// none or is not a ModeEE, are registered only when the package has an accumulator
		/// registry.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			166, 213, 109, 140, 97, 191, 0, 130,
			104, 108, 99, 162, 99, 166, 104, 136,
			99, 168, 105, 169, 136, 105, 107, 109,
			105, 104, 137, 121, 106, 137
		})]
		public override global::net.sf.saxon.@event.Receiver makeStreamingTransformer(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.trans.Mode mode, global::net.sf.saxon.expr.instruct.ParameterSet ordinaryParams, global::net.sf.saxon.expr.instruct.ParameterSet tunnelParams)
		{
			this.checkLicensedFeature(2, "streaming", -1);
			global::net.sf.saxon.@event.PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
			// The controller's executable must be a PreparedStylesheet and its registry an
			// AccumulatorRegistryEE, the type makeAccumulatorRegistry always builds.
			global::com.weldelia.ee.stream.AccumulatorRegistryEE accumulatorRegistry = (global::com.weldelia.ee.stream.AccumulatorRegistryEE)((global::net.sf.saxon.PreparedStylesheet)context.getController().getExecutable()).getTopLevelPackage().getAccumulatorRegistry();
			global::java.util.Set accumulators = null;
			if (mode is global::com.weldelia.ee.trans.ModeEE)
			{
				global::java.util.Set modeAccumulators = ((global::com.weldelia.ee.trans.ModeEE)mode).getAccumulators();
				if (modeAccumulators != null)
				{
					accumulators = modeAccumulators;
				}
			}
			if (accumulators == null)
			{
				accumulators = global::java.util.Collections.emptySet();
			}
			global::com.weldelia.ee.stream.watch.WatchManager watchManager = new global::com.weldelia.ee.stream.watch.WatchManager(pipe);
			watchManager.setXPathContext(context);
			if (accumulatorRegistry != null)
			{
				global::com.weldelia.ee.stream.AccumulatorRegistryEE.registerSelectedAccumulators(watchManager, accumulators);
			}
			global::net.sf.saxon.@event.StartTagBuffer startTagBuffer = new global::net.sf.saxon.@event.StartTagBuffer(watchManager);
			watchManager.setStartTagBuffer(startTagBuffer);
			global::net.sf.saxon.@event.Receiver output = context.getReceiver();
			global::com.weldelia.ee.stream.feed.DecomposingFeed feed = new global::com.weldelia.ee.stream.feed.DecomposingFeed(output);
			global::com.weldelia.ee.stream.watch.ApplyTemplatesAction action = new global::com.weldelia.ee.stream.watch.ApplyTemplatesAction(null, feed, context);
			action.setMode(mode.getDeclaringComponent());
			action.setWatchManager(watchManager);
			action.setActualParams(ordinaryParams);
			action.setTunnelParams(tunnelParams);
			global::com.weldelia.ee.stream.watch.Trigger trigger = new global::com.weldelia.ee.stream.watch.Trigger(new global::net.sf.saxon.pattern.NodeTestPattern(global::net.sf.saxon.pattern.NodeKindTest.DOCUMENT), action, context);
			watchManager.addWatch(trigger, true);
			startTagBuffer.setUnderlyingReceiver(watchManager);
			return new global::com.weldelia.ee.stream.ContentDetector(startTagBuffer);
		}
		
		/// <summary>
		/// Streaming with license bit 2 gives a StreamInstr; every other case, non-streaming
		/// included, is handled by the base class. Under STRICT_STREAMABILITY the instruction is
		/// checked at once and the analysis data the check leaves behind is cleared. With package
		/// data the instruction is returned prepared for streaming.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			157, 177, 162, 111, 106, 104, 104, 109,
			102, 111, 134, 132, 139, 130
		})]
		public override global::net.sf.saxon.expr.Expression makeStreamInstruction(global::net.sf.saxon.expr.Expression hrefExp, global::net.sf.saxon.expr.Expression body, bool streaming, global::net.sf.saxon.lib.ParseOptions options, global::net.sf.saxon.expr.PackageData packageData, global::net.sf.saxon.expr.parser.Location location, global::net.sf.saxon.expr.parser.RetainedStaticContext rsc)
		{
			if (streaming && this.isLicensedFeature(2))
			{
				global::com.weldelia.ee.stream.StreamInstr streamInstr = new global::com.weldelia.ee.stream.StreamInstr(hrefExp, body, options);
				streamInstr.setLocation(location);
				streamInstr.setRetainedStaticContext(rsc);
				if (this.getBooleanProperty(global::net.sf.saxon.lib.Feature.STRICT_STREAMABILITY))
				{
					global::java.util.ArrayList reasons = new global::java.util.ArrayList();
					streamInstr.checkStreamability(reasons, this.getStreamability(), true);
					global::net.sf.saxon.expr.parser.ExpressionTool.clearStreamabilityData(streamInstr);
				}
				if (packageData != null)
				{
					return streamInstr.prepareForStreaming(packageData);
				}
				return streamInstr;
			}
			return base.makeStreamInstruction(hrefExp, body, streaming, options, packageData, location, rsc);
		}
		
		/// <summary>
		/// Analyses the template body with a striding context item of the match pattern's type; a
		/// posture other than GROUNDED is reported as compile error XTSE3430 listing each reason on
		/// its own bulleted line. The cast needs makeContextItemStaticInfo to return the EE
		/// variant, which it does only with license bit 2 or 4.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			167, 29, 120, 134, 102, 105, 109, 107,
			127, 0, 115, 98, 177, 104
		})]
		public override void checkStrictStreamability(global::net.sf.saxon.style.XSLTemplate template, global::net.sf.saxon.expr.Expression body)
		{
			global::com.weldelia.ee.trans.ContextItemStaticInfoEE contextItemStaticInfo = (global::com.weldelia.ee.trans.ContextItemStaticInfoEE)this.makeContextItemStaticInfo(template.getMatch().getItemType(), false);
			contextItemStaticInfo.setContextPostureStriding();
			global::java.util.ArrayList reasons = new global::java.util.ArrayList();
			global::com.weldelia.ee.stream.PostureAndSweep postureAndSweep = global::com.weldelia.ee.stream.Streamability.getStreamability(body, contextItemStaticInfo, reasons);
			if (postureAndSweep.getPosture() != global::com.weldelia.ee.stream.Posture.GROUNDED)
			{
				global::java.lang.StringBuilder message = new global::java.lang.StringBuilder("Template rule is not guaranteed-streamable");
				global::java.util.Iterator iterator = reasons.iterator();
				while (iterator.hasNext())
				{
					string reason = (string)iterator.next();
					message.append("\n  *  ").append(reason);
				}
				template.compileError(message.toString(), "XTSE3430");
			}
			// Clears the data left by the analysis once the check is done.
			global::net.sf.saxon.expr.parser.ExpressionTool.clearStreamabilityData(body);
		}
		
		/// <summary>
		/// Only FleetingNode instances count as streamed nodes.
		/// </summary>
		[global::IKVM.Attributes.LineNumberTable(1959)]
		public override bool isStreamedNode(global::net.sf.saxon.om.NodeInfo node)
		{
			return node is global::com.weldelia.ee.stream.om.FleetingNode;
		}
		
		/// <summary>
		/// Reports the stored options masked by the full EE set, so a bit outside that set never
		/// appears even if stored.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(1969)]
		public override global::net.sf.saxon.expr.parser.OptimizerOptions getOptimizerOptions()
		{
			return this.optimizerOptions.intersect(global::net.sf.saxon.expr.parser.OptimizerOptions.FULL_EE_OPTIMIZATION);
		}
		
		/// <summary>
		/// Without license bit 1 the base optimizer is used. Otherwise one OptimizerEE is created
		/// on first call with the masked options and returned on every later call.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			167, 73, 105, 137, 104, 108, 113, 37,
			165
		})]
		public override global::net.sf.saxon.expr.parser.Optimizer obtainOptimizer()
		{
			if (!this.isLicensedFeature(1))
			{
				return base.obtainOptimizer();
			}
			if (this.optimizer == null)
			{
				this.optimizer = new global::com.weldelia.ee.optim.OptimizerEE(this);
				this.optimizer.setOptimizerOptions(this.optimizerOptions.intersect(global::net.sf.saxon.expr.parser.OptimizerOptions.FULL_EE_OPTIMIZATION));
			}
			return this.optimizer;
		}
		
		/// <summary>
		/// Makes a new optimizer on every call with the given options masked by the full EE set;
		/// nothing is cached.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			167, 95, 105, 138, 103, 103, 37, 133
		})]
		public override global::net.sf.saxon.expr.parser.Optimizer obtainOptimizer(global::net.sf.saxon.expr.parser.OptimizerOptions options)
		{
			if (!this.isLicensedFeature(1))
			{
				return base.obtainOptimizer(options);
			}
			global::com.weldelia.ee.optim.OptimizerEE optimizerEE = new global::com.weldelia.ee.optim.OptimizerEE(this);
			optimizerEE.setOptimizerOptions(options.intersect(global::net.sf.saxon.expr.parser.OptimizerOptions.FULL_EE_OPTIMIZATION));
			return optimizerEE;
		}
		
		/// <summary>
		/// Needs GENERATE_BYTE_CODE on and a license bit that depends on the host language: bit 2
		/// for code 50, bit 4 for any other code.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			167, 118, 119, 43
		})]
		public override bool isGenerateByteCode(int hostLanguage)
		{
			return this.getBooleanProperty(global::net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE) && this.isLicensedFeature((hostLanguage == 50) ? 2 : 4);
		}
		
		/// <summary>
		/// True when byteCodeThreshold is positive, with the same license rule as
		/// isGenerateByteCode; threshold 0, as set by the text "true" in feature code 33, gives
		/// false.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			167, 135, 115, 43
		})]
		public override bool isDeferredByteCode(int hostLanguage)
		{
			return this.byteCodeThreshold > 0 && this.isLicensedFeature((hostLanguage == 50) ? 2 : 4);
		}
		
		/// <summary>
		/// Requires optimizer option bit 1024 and license bit 2.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(2048)]
		public override bool isJITEnabled()
		{
			return this.optimizerOptions.isSet(1024) && this.isLicensedFeature(2);
		}
		
		/// <summary>
		/// Always builds the EE expression, which makeDocumentProjector(XQueryExpression) needs in
		/// order to find a path map.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTable(2058)]
		public override global::net.sf.saxon.query.XQueryExpression makeXQueryExpression(global::net.sf.saxon.expr.Expression exp, global::net.sf.saxon.query.QueryModule mainModule, bool streaming)
		{
			return new global::com.weldelia.ee.optim.XQueryExpressionEE(exp, mainModule, streaming);
		}
		
		/// <summary>
		/// While optimizer bit 4096 is set, compiled expressions are cached by host language, flags
		/// and pattern. If the cache reaches exactly 1000 entries before 5000 attempts, e.g. 1000
		/// distinct patterns among the first 1200 calls, the bit is cleared and the cache emptied,
		/// so every later call compiles directly. If 5000 attempts pass first, the cache keeps
		/// growing past 1000.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.Signature("(Ljava/lang/CharSequence;Ljava/lang/String;Ljava/lang/String;Ljava/util/List<Ljava/lang/String;>;)Lnet/sf/saxon/regex/RegularExpression;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			157, 139, 170, 117, 111, 127, 9, 104,
			104, 105, 120, 105, 116, 103, 127, 10,
			112, 159, 1, 127, 2, 203, 131
		})]
		public override global::net.sf.saxon.regex.RegularExpression compileRegularExpression(global::java.lang.CharSequence regex, string flags, string hostLanguage, global::java.util.List warnings)
		{
			if (this.optimizerOptions.isSet(4096))
			{
				this.regexAttempts++;
				// The key is host language, flags, '=' and pattern in that order, e.g. host "X",
				// flags "i" and pattern "a+" give "Xi=a+".
				global::net.sf.saxon.tree.util.FastStringBuffer keyBuffer = new global::net.sf.saxon.tree.util.FastStringBuffer(regex.length() + flags.Length + hostLanguage.Length + 1);
				keyBuffer.append(hostLanguage);
				keyBuffer.append(flags);
				keyBuffer.append('=');
				keyBuffer.append(regex);
				string key = keyBuffer.toString();
				global::net.sf.saxon.regex.RegularExpression regularExpression = (global::net.sf.saxon.regex.RegularExpression)this.regexCache.get(key);
				if (regularExpression == null)
				{
					regularExpression = base.compileRegularExpression(regex, flags, hostLanguage, warnings);
					this.regexCache.put(key, regularExpression);
					// The equality test fires only on the put that brings the size to exactly
					// 1000.
					if (this.regexCache.size() == 1000 && this.regexAttempts < 5000L)
					{
						this.optimizerOptions = new global::net.sf.saxon.expr.parser.OptimizerOptions(this.optimizerOptions.getOptions() & ~4096);
						this.regexCache.clear();
					}
				}
				return regularExpression;
			}
			return base.compileRegularExpression(regex, flags, hostLanguage, warnings);
		}
		
		/// <summary>
		/// An active debugger forces the base slot manager; otherwise license bit 1 selects
		/// SlotManagerEE and its absence the plain SlotManager.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			167, 184, 104, 105, 105, 136
		})]
		public override global::net.sf.saxon.expr.instruct.SlotManager makeSlotManager()
		{
			if (base.getDebugger() != null)
			{
				return base.makeSlotManager();
			}
			if (this.isLicensedFeature(1))
			{
				return new global::com.weldelia.ee.config.SlotManagerEE();
			}
			return new global::net.sf.saxon.expr.instruct.SlotManager();
		}
		
		/// <summary>
		/// Current value of the limit set through feature code 56.
		/// </summary>
		public int getResultDocumentThreadsLimit()
		{
			return this.resultDocumentThreadsLimit;
		}
		
		public global::com.weldelia.ee.config.MultithreadingFactory getMultithreadingFactory()
		{
			return this.multithreadingFactory;
		}
		
		/// <summary>
		/// Replaces the factory used by getMultithreadedItemMappingIterator and makeThreadManager
		/// from then on.
		/// </summary>
		public void setMultithreadingFactory(global::com.weldelia.ee.config.MultithreadingFactory factory)
		{
			this.multithreadingFactory = factory;
		}
		
		/// <summary>
		/// Uses the multithreading factory only with license bit 1 and ALLOW_MULTITHREADING on;
		/// otherwise the base class builds the iterator.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.Signature("<F::Lnet/sf/saxon/om/Item<*>;T::Lnet/sf/saxon/om/Item<*>;>(Lnet/sf/saxon/om/SequenceIterator<TF;>;Lnet/sf/saxon/expr/ItemMappingFunction<TF;TT;>;)Lnet/sf/saxon/om/SequenceIterator<TT;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 56, 118, 144
		})]
		public override global::net.sf.saxon.om.SequenceIterator getMultithreadedItemMappingIterator(global::net.sf.saxon.om.SequenceIterator @base, global::net.sf.saxon.expr.ItemMappingFunction action)
		{
			if (this.isLicensedFeature(1) && this.getBooleanProperty(global::net.sf.saxon.lib.Feature.ALLOW_MULTITHREADING))
			{
				return this.multithreadingFactory.makeMultithreadedItemMappingIterator(@base, action);
			}
			return base.getMultithreadedItemMappingIterator(@base, action);
		}
		
		/// <summary>
		/// A ref value of 10000 asks for a searchable value built from the evaluated iterator; any
		/// other value uses the base closure.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/Expression;ILnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/Sequence<*>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 69, 104, 143
		})]
		public override global::net.sf.saxon.om.Sequence makeClosure(global::net.sf.saxon.expr.Expression expression, int @ref, global::net.sf.saxon.expr.XPathContext context)
		{
			if (@ref == 10000)
			{
				return global::com.weldelia.ee.optim.SearchableValue.makeSearchableValue(expression.iterate(context));
			}
			return base.makeClosure(expression, @ref, context);
		}
		
		/// <summary>
		/// Same special ref value 10000; otherwise the expression is evaluated and materialized
		/// here instead of through the base class.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/Expression;ILnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/GroundedValue<*>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 87, 104, 143
		})]
		public override global::net.sf.saxon.om.GroundedValue makeSequenceExtent(global::net.sf.saxon.expr.Expression expression, int @ref, global::net.sf.saxon.expr.XPathContext context)
		{
			if (@ref == 10000)
			{
				return global::com.weldelia.ee.optim.SearchableValue.makeSearchableValue(expression.iterate(context));
			}
			return expression.iterate(context).materialize();
		}
		
		/// <summary>
		/// Registers three extension-element namespaces with their factory class names; a failure
		/// to register becomes IllegalStateException carrying only the message.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 101, 117, 117, 223, 8, 2, 97,
			145
		})]
		public override void declareBuiltInExtensionElementNamespaces()
		{
			try
			{
				base.setExtensionElementNamespace("http://saxon.sf.net/", global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.trans.SaxonElementFactoryEE>.Value.getName());
				base.setExtensionElementNamespace("http://icl.com/saxon", global::ikvm.@internal.ClassLiteral<global::com.weldelia.xsltextn.style.Saxon6ElementFactory>.Value.getName());
				base.setExtensionElementNamespace("http://weldelia.com/ns/interactiveXSLT", global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.extfn.js.IXSLElementFactory>.Value.getName());
			}
			catch (global::net.sf.saxon.trans.XPathException ex)
			{
				throw new global::java.lang.IllegalStateException(ex.getMessage());
			}
		}
		
		/// <summary>
		/// Returns a shared constant, the same instance on every call.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(2299)]
		public override global::net.sf.saxon.expr.parser.ContextItemStaticInfo getDefaultContextItemStaticInfo()
		{
			return global::com.weldelia.ee.trans.ContextItemStaticInfoEE.DEFAULT_ABSENT_STRICT;
		}
		
		/// <summary>
		/// License bit 2 gives ModeEE with compilerInfo; otherwise ModePE is made from the name
		/// alone.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 149, 233, 69, 138
		})]
		public override global::net.sf.saxon.trans.SimpleMode makeMode(global::net.sf.saxon.om.StructuredQName modeName, global::net.sf.saxon.trans.CompilerInfo compilerInfo)
		{
			if (this.isLicensedFeature(2))
			{
				return new global::com.weldelia.ee.trans.ModeEE(modeName, compilerInfo);
			}
			return new global::com.weldelia.trans.ModePE(modeName);
		}
		
		/// <summary>
		/// Returns null when multithreading is not allowed, so callers must handle a missing thread
		/// manager.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 178, 109, 142
		})]
		public override global::net.sf.saxon.expr.XPathContextMajor.ThreadManager makeThreadManager()
		{
			if (this.getBooleanProperty(global::net.sf.saxon.lib.Feature.ALLOW_MULTITHREADING))
			{
				return this.multithreadingFactory.makeThreadManager();
			}
			return null;
		}
		
		/// <summary>
		/// Returns the base class's compiler info unchanged.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(2360)]
		public override global::net.sf.saxon.trans.CompilerInfo makeCompilerInfo()
		{
			global::net.sf.saxon.trans.CompilerInfo compilerInfo = base.makeCompilerInfo();
			return compilerInfo;
		}
		
		/// <summary>
		/// Created on first request and reused, so every caller shares one monitor.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 220, 104, 139
		})]
		public global::com.weldelia.ee.bytecode.ByteCodeMonitor obtainByteCodeMonitor()
		{
			if (this.byteCodeMonitor == null)
			{
				this.byteCodeMonitor = new global::com.weldelia.ee.bytecode.ByteCodeMonitor();
			}
			return this.byteCodeMonitor;
		}
		
		/// <summary>
		/// Writes the monitor's report to fileName, or a single placeholder element when no monitor
		/// was ever obtained. A file that cannot be opened is reported on standard error instead of
		/// being thrown.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			168, 234, 108, 104, 142, 139, 184, 2,
			97, 159, 10
		})]
		public override void createByteCodeReport(string fileName)
		{
			try
			{
				global::java.io.PrintWriter pw = new global::java.io.PrintWriter(new global::java.io.File(fileName));
				if (this.byteCodeMonitor != null)
				{
					this.byteCodeMonitor.report(pw);
				}
				else
				{
					pw.println("<no-hot-spot-byte-code-generated/>");
				}
				pw.close();
			}
			catch (global::java.io.FileNotFoundException ex)
			{
				global::java.lang.System.err.println("Unable to produce bytecode monitoring report: " + ex.getMessage());
			}
		}
		
		/// <summary>
		/// Exposes makeCompilerService under the ICompilerService return type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Bridge | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::IKVM.Attributes.LineNumberTable(95)]
		public global::net.sf.saxon.expr.parser.ICompilerService makeCompilerServiceBridge(int hostLanguage)
		{
			return this.makeCompilerService(hostLanguage);
		}
		
		/// <summary>
		/// Exposes makeTemplateRule under the TemplateRule return type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Bridge | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::IKVM.Attributes.LineNumberTable(95)]
		public global::net.sf.saxon.expr.instruct.TemplateRule makeTemplateRuleBridge()
		{
			return this.makeTemplateRule();
		}
		
		/// <summary>
		/// Exposes createValidityReporter under the InvalidityReportGenerator return type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Bridge | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::IKVM.Attributes.LineNumberTable(95)]
		public global::net.sf.saxon.lib.InvalidityReportGenerator createValidityReporterBridge()
		{
			return this.createValidityReporter();
		}
		
		/// <summary>
		/// Exposes makePackageLoader under the IPackageLoader return type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Bridge | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::IKVM.Attributes.LineNumberTable(95)]
		public override global::net.sf.saxon.trans.packages.IPackageLoader makePackageLoaderBridge()
		{
			return this.makePackageLoader();
		}
		
		/// <summary>
		/// Exposes makeUserUnionType under the ItemType return type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Bridge | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::IKVM.Attributes.LineNumberTable(95)]
		public global::net.sf.saxon.type.ItemType makeUserUnionTypeBridge(global::java.util.List memberTypes)
		{
			return this.makeUserUnionType(memberTypes);
		}
		
		/// <summary>
		/// Reads the class's desired assertion status once; assertionsDisabled holds its inverse.
		/// </summary>
		[global::IKVM.Attributes.LineNumberTable(95)]
		static EnterpriseConfiguration()
		{
			global::com.weldelia.config.EnterpriseConfiguration.assertionsDisabled = !global::ikvm.@internal.ClassLiteral<global::com.weldelia.config.EnterpriseConfiguration>.Value.desiredAssertionStatus();
		}
		
		/// <summary>
		/// Ignores the config argument of newStaticQueryContext and always builds the context for
		/// the configuration captured at construction.
		/// </summary>
		[global::IKVM.Attributes.EnclosingMethod(null, "<init>", "()V")]
		[global::System.Runtime.CompilerServices.SpecialName]
		internal class EnterpriseStaticQueryContextFactory : global::net.sf.saxon.lib.StaticQueryContextFactory
		{
			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
			internal global::com.weldelia.config.EnterpriseConfiguration configuration;
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(124)]
			internal EnterpriseStaticQueryContextFactory(global::com.weldelia.config.EnterpriseConfiguration configuration)
			{
				this.configuration = configuration;
			}
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(126)]
			public override global::net.sf.saxon.query.StaticQueryContext newStaticQueryContext(global::net.sf.saxon.Configuration config, bool copyFromDefault)
			{
				return new global::com.weldelia.ee.optim.StaticQueryContextEE(this.configuration, copyFromDefault);
			}
		}

		/// <summary>
		/// Forwards each call of the schema function item to listSchemaComponents on the captured
		/// configuration.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private sealed class SchemaFunctionCallable : global::net.sf.saxon.expr.Callable
		{
			private readonly global::com.weldelia.config.EnterpriseConfiguration configuration;
			
			internal SchemaFunctionCallable(global::com.weldelia.config.EnterpriseConfiguration configuration)
			{
				this.configuration = configuration;
			}
			
			public global::net.sf.saxon.om.Sequence call(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.om.Sequence[] arguments)
			{
				return this.configuration.listSchemaComponents(context, arguments);
			}
		}

		/// <summary>
		/// Holds one path map and puts a Projector for it in front of every receiver passed to
		/// makeFilter.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private sealed class ProjectorFilterFactory : global::net.sf.saxon.@event.FilterFactory
		{
			private readonly global::net.sf.saxon.expr.parser.PathMap.PathMapRoot map;
			
			internal ProjectorFilterFactory(global::net.sf.saxon.expr.parser.PathMap.PathMapRoot map)
			{
				this.map = map;
			}
			
			public global::net.sf.saxon.@event.Receiver makeFilter(global::net.sf.saxon.@event.Receiver r)
			{
				return global::com.weldelia.config.EnterpriseConfiguration.makeProjector(this.map, r);
			}
		}

		/// <summary>
		/// Function that wraps a SequenceIterator in a MultithreadedFocusTrackingIterator; compose
		/// and andThen use the interface defaults.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private sealed class MultithreadedFocusTrackerFactory : global::java.util.function.Function
		{
			internal MultithreadedFocusTrackerFactory()
			{
			}
			
			public object apply(object xiter)
			{
				return new global::com.weldelia.ee.optim.MultithreadedFocusTrackingIterator((global::net.sf.saxon.om.SequenceIterator)xiter);
			}
			
			[global::System.Runtime.CompilerServices.SpecialName]
			public global::java.util.function.Function compose(global::java.util.function.Function before)
			{
				return global::java.util.function.Function.defaultCompose(this, before);
			}
			
			[global::System.Runtime.CompilerServices.SpecialName]
			public global::java.util.function.Function andThen(global::java.util.function.Function after)
			{
				return global::java.util.function.Function.defaultAndThen(this, after);
			}
		}

		/// <summary>
		/// Function that wraps a SequenceIterator in a plain FocusTrackingIterator; compose and
		/// andThen use the interface defaults.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private sealed class FocusTrackerFactory : global::java.util.function.Function
		{
			internal FocusTrackerFactory()
			{
			}
			
			public object apply(object xiter)
			{
				return new global::net.sf.saxon.om.FocusTrackingIterator((global::net.sf.saxon.om.SequenceIterator)xiter);
			}
			
			[global::System.Runtime.CompilerServices.SpecialName]
			public global::java.util.function.Function compose(global::java.util.function.Function before)
			{
				return global::java.util.function.Function.defaultCompose(this, before);
			}
			
			[global::System.Runtime.CompilerServices.SpecialName]
			public global::java.util.function.Function andThen(global::java.util.function.Function after)
			{
				return global::java.util.function.Function.defaultAndThen(this, after);
			}
		}

		/// <summary>
		/// Reports the context's last position as the length.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private sealed class ContextLastPositionFinder : global::net.sf.saxon.expr.LastPositionFinder
		{
			private readonly global::net.sf.saxon.expr.XPathContext context;
			
			internal ContextLastPositionFinder(global::net.sf.saxon.expr.XPathContext context)
			{
				this.context = context;
			}
			
			public int getLength()
			{
				return this.context.getLast();
			}
		}

		/// <summary>
		/// Callable that runs one result-document instruction through processResultDocument, so the
		/// caller receives an Outcome instead of an exception.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private sealed class ResultDocumentTask : global::java.util.concurrent.Callable
		{
			private readonly global::net.sf.saxon.expr.instruct.ResultDocument ie;
			private readonly global::net.sf.saxon.expr.Expression fo;
			private readonly global::net.sf.saxon.expr.XPathContextMajor xpc;
			
			internal ResultDocumentTask(global::net.sf.saxon.expr.instruct.ResultDocument ie, global::net.sf.saxon.expr.Expression fo, global::net.sf.saxon.expr.XPathContextMajor xpc)
			{
				this.ie = ie;
				this.fo = fo;
				this.xpc = xpc;
			}
			
			public object call()
			{
				return global::com.weldelia.config.EnterpriseConfiguration.processResultDocument(this.ie, this.fo, this.xpc);
			}
		}
	}
}
