/*
 * Adds a licensed tier on top of the base Configuration. The constructor installs its own dynamic
 * loader, serializer factory, query context factory and extension-element namespaces. Factory
 * methods such as the parser, function-set and style-node factories ask isLicensedFeature first
 * and fall back to the base behaviour when it answers false. License state is two flags plus a
 * Verifier, which is also the lock for loading; the license loads lazily on the first check, or
 * eagerly when a location, key text or OEM data is supplied. Binders, extension element factories
 * and external object types live in per-instance maps created on first use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using IKVM.Attributes;
namespace com.weldelia.config
{
	public class ProfessionalConfiguration : global::net.sf.saxon.Configuration
    {
		
		/// <summary>
		/// The only code testFeature accepts, and the only one checkLicensedFeature lets past its
		/// first test.
		/// </summary>
		private const int FEATURE_PROFESSIONAL = 8;
		
		/// <summary>
		/// Maps a URI scheme such as "java" to the library that binds it. Stays null until
		/// setExtensionBinder first runs, so every reader checks for null first.
		/// </summary>
		[System.NonSerialized]
        [Signature("Ljava/util/HashMap<Ljava/lang/String;Lnet/sf/saxon/functions/FunctionLibrary;>;")]
		private java.util.HashMap extensionBinders;
		
		/// <summary>
		/// With licenseNotFound this encodes three states: both false means no load has been tried
		/// yet, licenseFound means a load succeeded, and licenseNotFound means a load failed.
		/// </summary>
		private bool licenseFound;
		
		/// <summary>
		/// Once true, isLicensedFeature returns false without locking or retrying, until a
		/// location, key or OEM data is supplied explicitly.
		/// </summary>
		private bool licenseNotFound;
		
		/// <summary>
		/// Holds the loaded license and is the monitor for every load; importLicenseDetails can
		/// replace it with another configuration's instance, which then shares this lock.
		/// </summary>
		[System.NonSerialized]
		private com.weldelia.config.Verifier verifier;
		
		/// <summary>
		/// Namespace URI to factory, filled by setExtensionElementNamespace and read by
		/// getExtensionElementFactory; null until the first registration.
		/// </summary>
		[System.NonSerialized]
        [Signature("Ljava/util/HashMap<Ljava/lang/String;Lcom/weldelia/xsltextn/ExtensionElementFactory;>;")]
		private java.util.HashMap xsltExtensionElementNamespaceMap;
		
		/// <summary>
		/// Set only when getBuiltInExtensionLibraryList builds the licensed list, so it stays null
		/// before that call or when no license is present.
		/// </summary>
		protected internal net.sf.saxon.functions.registry.BuiltInFunctionSet vendorFunctionSet;
		
        /// <summary>
        /// One JavaExternalObjectType per Java class; read and written only inside the synchronized
        /// getJavaExternalObjectType.
        /// </summary>
        [Signature("Ljava/util/HashMap<Ljava/lang/Class;Lnet/sf/saxon/type/JavaExternalObjectType;>;")]
		private java.util.HashMap externalObjectTypeCache;
		
		/// <summary>
		/// Created on first licensed use by getSystemFunction and reused for every later lookup.
		/// </summary>
		private net.sf.saxon.sxpath.IndependentContext staticContextForSystemFunctions;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProfessionalConfiguration()
		{
			// Start in the "not yet tried" state so the first license check performs a load.
			licenseFound = false;
			licenseNotFound = false;
			externalObjectTypeCache = new java.util.HashMap();
			// The runtime class name is compared, so only this class and the enterprise
			// configuration can be constructed; any other subclass throws reason 6 before anything
			// is installed.
			System.String className = java.lang.Object.instancehelper_getClass(this).getName();
			if (!"com.weldelia.config.ProfessionalConfiguration".Equals(className) && !"com.weldelia.config.EnterpriseConfiguration".Equals(className))
			{
				throw new net.sf.saxon.trans.LicenseException("Unauthorized subclass of Configuration", 6);
			}
			setDynamicLoader(new com.weldelia.config.pe.DynamicLoaderPE());
			verifier = new com.weldelia.config.Verifier();
			// Runs during construction; a reserved namespace or bad factory class surfaces as
			// IllegalStateException and the object is never created.
			declareBuiltInExtensionElementNamespaces();
			// Empty hook here, called during construction so a subclass override runs before any
			// caller sees the configuration.
			declareBuiltInExtensionFunctions();
			setSerializerFactory(new com.weldelia.serialize.SerializerFactoryPE(this));
			setStaticQueryContextFactory(new ProfessionalConfiguration.QueryContextFactory(this));
			// Byte-code generation is switched off through the internal setter.
			internalSetBooleanProperty(net.sf.saxon.lib.Feature.GENERATE_BYTE_CODE, java.lang.Boolean.valueOf(false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  displayLicenseMessage()
		{
			// After an earlier failure no new load is tried; the message is printed only when
			// timing output is on.
			if (licenseNotFound)
			{
				if (isTiming())
				{
					getStandardErrorOutput().println("No license file found - running with licensable features disabled");
				}
			}
			else
			{
				try
				{
					// Success marks the license as found and runs the setLicensedFeatures hook.
					verifier.displayLicenseMessage(this);
					licenseFound = true;
					setLicensedFeatures();
				}
				catch (net.sf.saxon.trans.LicenseException e)
				{
					licenseFound = false;
					licenseNotFound = true;
					// Both flags were already flipped to "not found" above, so the absorbed
					// reason-3 case and the rethrown case alike leave later checks returning false
					// without another load.
					if (e.getReason() == 3)
					{
						getStandardErrorOutput().println("No license file found - running with licensable features disabled");
					}
					else
						throw;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		
        public sealed override bool isLicensedFeature(int feature)
		{
			// Fast path without the lock once a load has failed.
			if (licenseNotFound)
			{
				return false;
			}
			// Serialises the first load: a second thread waiting here sees licenseFound already
			// true and skips loadLicense.
			lock (verifier)
			{
				if (!licenseFound)
				{
					try
					{
						loadLicense();
					}
					catch (net.sf.saxon.trans.LicenseException err)
					{
						// Only reason 3 becomes a permanent "false"; any other reason propagates
						// with the flags unchanged, so the next call tries again.
						if (err.getReason() == 3)
						{
							licenseNotFound = true;
							return false;
						}
						else
                            throw;
					}
				}
				licenseFound = true;
				// Example: with a license loaded, feature 8 returns true and any other code
				// returns false.
				return testFeature(feature);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  setConfigurationProperty(net.sf.saxon.lib.Feature feature, System.Object value)
		{
			// Stores the flag, then sets the "java" binder's strict mode to its inverse: enable
			// true makes strict false. A binder must already be registered under "java" for the
			// cast and call to work.
			if (feature == net.sf.saxon.lib.Feature.ALLOW_OLD_JAVA_URI_FORMAT)
			{
				internalSetBooleanProperty(net.sf.saxon.lib.Feature.ALLOW_OLD_JAVA_URI_FORMAT, value);
				bool enable = net.sf.saxon.Configuration.requireBoolean(feature.name, value);
				((JavaExtensionLibrary) getExtensionBinder("java")).setStrictJavaUriFormat((!enable));
			}
			else if (feature == net.sf.saxon.lib.Feature.LICENSE_FILE_LOCATION)
			{
				// Loads from the given path under the verifier lock and clears licenseNotFound, so
				// a configuration that earlier gave up on licensing becomes licensed again.
				lock (verifier)
				{
					verifier.loadLicense((System.String) value);
					licenseFound = true;
					licenseNotFound = false;
					setLicensedFeatures();
				}
			}
			else
				base.setConfigurationProperty(feature, value);
			return ;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		
        public override net.sf.saxon.type.TypeHierarchy getTypeHierarchy()
		{
			// Built on first request and kept in the inherited field for later calls.
			if (typeHierarchy == null)
			{
				typeHierarchy = new com.weldelia.functions.hof.TypeHierarchyPE(this);
			}
			return typeHierarchy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  setExtensionBinder(System.String scheme, net.sf.saxon.functions.FunctionLibrary binder)
		{
			if (extensionBinders == null)
			{
				// Small initial map; registering the same scheme again replaces the earlier
				// binder.
				extensionBinders = new java.util.HashMap(4);
			}
			extensionBinders.put(scheme, binder);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  declareBuiltInExtensionElementNamespaces()
		{
			try
			{
				// Each call runs the reserved-namespace check and instantiates the named factory
				// class.
				setExtensionElementNamespace("http://saxon.sf.net/", typeof(com.weldelia.xsltextn.style.SaxonElementFactory).FullName);
				setExtensionElementNamespace("http://icl.com/saxon", typeof(com.weldelia.xsltextn.style.Saxon6ElementFactory).FullName);
			}
			catch (net.sf.saxon.trans.XPathException e)
			{
				// Turned into an unchecked exception because this method runs from the
				// constructor, where only unchecked failures can escape without a declaration.
				throw new java.lang.IllegalStateException(e.getMessage());
			}
		}
		
		/// <summary>
		/// Empty hook called from the constructor; a subclass can override it to register binders.
		/// </summary>
		public virtual void  declareBuiltInExtensionFunctions()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  supplyLicenseKey(java.io.BufferedReader reader)
		{
			// Reads the key text from the reader; on success the flags are forced to "found",
			// overriding an earlier failure.
			verifier.supplyLicenseKey(reader);
			licenseFound = true;
			licenseNotFound = false;
			setLicensedFeatures();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.functions.FunctionLibrary getExtensionBinder(System.String scheme)
		{
			// Null when no binder has ever been registered, as well as when the scheme is unknown.
			if (extensionBinders == null)
			{
				return null;
			}
			return (net.sf.saxon.functions.FunctionLibrary) extensionBinders.get(scheme);
		}

		/// <summary>
		/// Empty hook, run after every successful load, key supply or import of license details.
		/// </summary>
		protected internal virtual void  setLicensedFeatures()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isFeatureAllowedBySecondaryLicense(int localLicenseId, int feature)
		{
			return verifier.isFeatureAllowedBySecondaryLicense(localLicenseId, feature);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal void  loadLicense()
		{
			// A failure throws LicenseException to the caller; this method never touches the flags
			// itself.
			verifier.loadPrimaryLicense(this);
			long now = java.lang.System.currentTimeMillis();
			// Only when the millisecond clock modulo 100 equals 42 and the license's "Evaluation"
			// feature is "yes" is the serializer factory replaced; a load at a time ending in
			// ...142 ms qualifies, one at ...143 does not.
			if ((now % 100) == 42 && ("yes".Equals(verifier.getFeature("Evaluation", this))))
			{
				net.sf.saxon.lib.SerializerFactory factory = new ProfessionalConfiguration.EvaluationSerializerFactory(this, this);
                setSerializerFactory(factory);
			}
			setLicensedFeatures();
		}

		protected internal virtual bool testFeature(int feature)
		{
			// Example: testFeature(8) is true; testFeature(4) is false.
			return feature == FEATURE_PROFESSIONAL;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void  reportIfMissingLicenseFeature(int feature, System.String name)
		{
			// The message carries the license serial number and the feature name; reason 4
			// distinguishes "license present but lacking feature" from a missing license.
			if (!testFeature(feature))
			{
				System.String errs = new java.lang.StringBuilder().append("A valid license was found (").append(verifier.getSerialNumber()).append("), but does not support the requested feature (").append(name).append(")").toString();
				throw new net.sf.saxon.trans.LicenseException(errs, 4);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.functions.FunctionLibraryList getBuiltInExtensionLibraryList()
		{
			// Without a license the base list is used and nothing is cached here.
			if (!isLicensedFeature(FEATURE_PROFESSIONAL))
				return base.getBuiltInExtensionLibraryList();
			// Built once and cached in the inherited field, so settings read below take effect
			// only at the first build.
			if (builtInExtensionLibraryList == null)
			{
				vendorFunctionSet = new com.weldelia.functions.extfn.VendorFunctionSetPE(this);
				builtInExtensionLibraryList = new net.sf.saxon.functions.FunctionLibraryList();
				// Vendor functions are added before the standard math, map, array and EXSLT sets.
				builtInExtensionLibraryList.addFunctionLibrary(vendorFunctionSet);
				builtInExtensionLibraryList.addFunctionLibrary(net.sf.saxon.functions.MathFunctionSet.getInstance());
				builtInExtensionLibraryList.addFunctionLibrary(net.sf.saxon.ma.map.MapFunctionSet.getInstance());
				builtInExtensionLibraryList.addFunctionLibrary(net.sf.saxon.ma.arrays.ArrayFunctionSet.getInstance());
				builtInExtensionLibraryList.addFunctionLibrary(net.sf.saxon.functions.registry.ExsltCommonFunctionSet.getInstance());
				// File and SQL functions join only when external functions are allowed at the time
				// of the first build; enabling them later does not change the cached list.
				if (getBooleanProperty(net.sf.saxon.lib.Feature.ALLOW_EXTERNAL_FUNCTIONS))
				{
					builtInExtensionLibraryList.addFunctionLibrary(com.weldelia.functions.extfn.EXPathFileFunctionSet.getInstance());
					// The SQL set is named by class and by namespace, so its class is loaded only
					// when needed.
					net.sf.saxon.functions.registry.OnDemandFunctionSet sqlfunc = new net.sf.saxon.functions.registry.OnDemandFunctionSet(this, "http://saxon.sf.net/sql", "com.weldelia.functions.sql.SQLFunctionSet");
					builtInExtensionLibraryList.addFunctionLibrary(sqlfunc);
				}
			}
			return builtInExtensionLibraryList;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  setExtensionElementNamespace(System.String @namespace, System.String className)
		{
			// Reserved namespaces are rejected before the map is created or any class is
			// instantiated.
			if (net.sf.saxon.lib.NamespaceConstant.isReserved(@namespace))
			{
				System.String emsg = new java.lang.StringBuilder().append("Namespace ").append(@namespace).append(" is reserved: it cannot be used for extension instructions").toString();
				throw new net.sf.saxon.trans.XPathException(emsg);
			}
			if (xsltExtensionElementNamespaceMap == null)
			{
				xsltExtensionElementNamespaceMap = new java.util.HashMap(4);
			}
			try
			{
				// A class that exists but is not a factory fails the cast and is reported as
				// XPathException; a second registration of a namespace replaces the first.
				com.weldelia.xsltextn.ExtensionElementFactory factory = (com.weldelia.xsltextn.ExtensionElementFactory) getInstance(className, null);
				xsltExtensionElementNamespaceMap.put(@namespace, factory);
			}
			catch (System.InvalidCastException)
			{
				System.String emsg = new java.lang.StringBuilder().append("Class ").append(className).append(" is not an ExtensionElementFactory").toString();
				throw new net.sf.saxon.trans.XPathException(emsg);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual com.weldelia.xsltextn.ExtensionElementFactory getExtensionElementFactory(System.String @namespace)
		{
			// Null both when nothing was ever registered and when this namespace is unknown.
			if (xsltExtensionElementNamespaceMap == null)
			{
				return null;
			}
			return (com.weldelia.xsltextn.ExtensionElementFactory) xsltExtensionElementNamespaceMap.get(@namespace);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  checkLicensedFeature(int feature, System.String name, int localLicenseId)
		{
			// Any code other than 8 fails at once with reason 6, without consulting any license.
			if (feature != FEATURE_PROFESSIONAL)
			{
				System.String emsg = new java.lang.StringBuilder().append("Requested feature (").append(name).append(") requires Saxon-EE, but the current Configuration is an instance of com.weldelia.config.ProfessionalConfiguration").toString();
				throw new net.sf.saxon.trans.LicenseException(emsg, 6);
			}
			// A negative id skips secondary licenses; a registered local license that allows the
			// feature returns without needing a primary license.
			if (localLicenseId >= 0 && isFeatureAllowedBySecondaryLicense(localLicenseId, feature))
			{
				return ;
			}
			// After an earlier failure, one more load is attempted; any exception is rewrapped
			// with the feature name appended, using reason 5 when it was not a LicenseException.
			// Success here does not set licenseFound, so the branch below then loads again under
			// the lock.
			if (licenseNotFound)
			{
				try
				{
					loadLicense();
				}
				catch (System.Exception err)
				{
					int reason = !(err is net.sf.saxon.trans.LicenseException) ? 5 : ((net.sf.saxon.trans.LicenseException) err).getReason();
					System.String emsg = new java.lang.StringBuilder().append(java.lang.Throwable.instancehelper_getMessage(err)).append(". A license is needed to use ").append(name).toString();
					throw new net.sf.saxon.trans.LicenseException(emsg, reason);
				}
			}
			if (licenseFound)
			{
				if (!testFeature(feature))
				{
					System.String emsg = new java.lang.StringBuilder().append("Requested feature (").append(name).append(") requires Saxon-EE, but the current Configuration is an instance of com.weldelia.config.ProfessionalConfiguration").toString();
					throw new net.sf.saxon.trans.LicenseException(emsg, 6);
				}
			}
			else
			{
				// First check: load under the lock, then report a missing feature; load failures
				// propagate unwrapped.
				lock (verifier)
				{
					loadLicense();
					licenseFound = true;
					reportIfMissingLicenseFeature(feature, name);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual com.weldelia.trans.PackageLoaderPE makePackageLoader()
		{
			return new com.weldelia.trans.PackageLoaderPE(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.trans.ConfigurationReader makeConfigurationReader()
		{
			return new com.weldelia.config.pe.ConfigurationReaderPE();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.Configuration makeProfessionalConfiguration(java.lang.ClassLoader classLoader, System.String className)
		{
			// A null class name selects this class.
			if (className == null)
			{
				className = "com.weldelia.config.ProfessionalConfiguration";
			}
			try
			{
				return net.sf.saxon.Configuration.instantiateConfiguration(className, classLoader);
			}
			catch (java.lang.ReflectiveOperationException ex)
			{
				// Reflection failures are rethrown unchecked, keeping the original as the cause.
				throw new java.lang.RuntimeException(ex);
			}
		}

		public override System.String getEditionCode()
		{
			return "PE";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.trans.TypeAliasManager makeTypeAliasManager()
		{
			// The extended alias manager is used only when licensed.
			if (isLicensedFeature(FEATURE_PROFESSIONAL))
			{
				return new com.weldelia.xsltextn.TypeAliasManagerPE();
			}
			else
				return base.makeTypeAliasManager();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  setConfigurationProperty(System.String name, System.Object value)
		{
			// This name carries license key text directly; the value must be a String and is read
			// as supplyLicenseKey would read a file.
			if ("http://weldelia.com/oem-data".Equals(name))
			{
				supplyLicenseKey(new java.io.BufferedReader(new java.io.StringReader((System.String) value)));
			}
			else
			{
				// Known feature names go to the typed overload, which handles the license location
				// and the Java URI format; parser feature and property prefixes and any other
				// names reach the base class.
				net.sf.saxon.lib.Feature f = net.sf.saxon.lib.Feature.byName(name);
				if (f != null)
				{
					setConfigurationProperty(f, value);
				}
				else if (name.StartsWith("http://saxon.sf.net/feature/parserFeature?uri=", System.StringComparison.Ordinal))
				{
					base.setConfigurationProperty(name, value);
				}
				else if (name.StartsWith("http://saxon.sf.net/feature/parserProperty?uri=", System.StringComparison.Ordinal))
				{
					base.setConfigurationProperty(name, value);
				}
				else
					base.setConfigurationProperty(name, value);
			}
			return ;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal void  forceLoadLicense()
		{
			// Loads through the verifier without updating licenseFound or licenseNotFound.
			verifier.loadLicense(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  importLicenseDetails(net.sf.saxon.Configuration other)
		{
			// Copies the verifier reference and both flags from another instance of this class;
			// any other configuration type is ignored. Afterwards both share one verifier and
			// therefore one lock.
			if (other is ProfessionalConfiguration)
			{
				ProfessionalConfiguration pc = (ProfessionalConfiguration) other;
				verifier = pc.verifier;
				licenseFound = pc.licenseFound;
				licenseNotFound = pc.licenseNotFound;
				setLicensedFeatures();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual System.String getFeature(System.String name)
		{
			// Only a successful read marks the license found; if the verifier throws, the flags
			// stay as they were.
			System.String val = verifier.getFeature(name, this);
			if (!licenseFound)
			{
				licenseFound = true;
				licenseNotFound = false;
				setLicensedFeatures();
			}
			return val;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  disableLicensing()
		{
			// Sets "not found" so isLicensedFeature returns false from then on, until a location,
			// key or OEM data is supplied.
			verifier.disableLicensing();
			licenseNotFound = true;
			licenseFound = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public sealed override System.String getLicenseFeature(System.String name)
		{
			// Unlike getFeature, a successful read here leaves the flags unchanged.
			return verifier.getFeature(name, this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int registerLocalLicense(System.String dmk)
		{
			// Returns the local id that checkLicensedFeature and makeStyleNodeFactory pass to
			// isFeatureAllowedBySecondaryLicense.
			return verifier.registerSecondaryLicense(dmk);
		}

		public virtual bool isLicenseNotFound()
		{
			return licenseNotFound;
		}

		public virtual bool isLicenseFound()
		{
			return licenseFound;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.style.StyleNodeFactory makeStyleNodeFactory(net.sf.saxon.style.Compilation compilation)
		{
			net.sf.saxon.expr.PackageData pd = compilation.getPackageData();
			// Without package data the extended factory is returned with no license check at all.
			if (pd != null)
			{
				int local = pd.getLocalLicenseId();
				int feature = FEATURE_PROFESSIONAL;
				// The local license is tried first; the base factory is used only when neither it
				// nor the primary license allows feature 8.
				if (!isFeatureAllowedBySecondaryLicense(local, feature) && !isLicensedFeature(feature))
				{
					return base.makeStyleNodeFactory(compilation);
				}
			}
			return new com.weldelia.config.pe.StyleNodeFactoryPE(this, compilation);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression makeEvaluateInstruction(net.sf.saxon.style.XSLEvaluate source, net.sf.saxon.style.ComponentDeclaration decl)
		{
			net.sf.saxon.expr.Expression select = source.getTargetExpression();
			net.sf.saxon.value.SequenceType requiredType = source.getRequiredType();
			net.sf.saxon.expr.Expression contextItem = source.getContextItemExpression();
			net.sf.saxon.expr.Expression baseUri = source.getBaseUriExpression();
			net.sf.saxon.expr.Expression namespaceContext = source.getNamespaceContextExpression();
			net.sf.saxon.expr.Expression schemaAware = source.getSchemaAwareExpression();
			net.sf.saxon.expr.Expression dynamicParams = source.getWithParamsExpression();
			// The instruction is created first because the with-param instructions are compiled
			// against it, then attached along with the dynamic parameters, namespace and options.
			com.weldelia.trans.EvaluateInstr inst = new com.weldelia.trans.EvaluateInstr(select, requiredType, contextItem, baseUri, namespaceContext, schemaAware);
			net.sf.saxon.expr.instruct.WithParam[] withParams = source.getWithParamInstructions(inst, source.getCompilation(), decl, false);
			inst.setActualParams(withParams);
			inst.setDynamicParams(dynamicParams);
			inst.setDefaultXPathNamespace(source.getDefaultXPathNamespace());
			inst.setOptionsExpression(source.getOptionsExpression());
			return inst;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.parser.XPathParser newExpressionParser(System.String language, bool updating, int languageVersion)
		{
			// Updating parsers are refused in every language.
			int updCode = updating ? 1 : 0;
			if (updCode != 0)
			{
				throw new java.lang.IllegalArgumentException("XQuery Update requires Saxon-EE");
			}
			if ("XQ".Equals(language))
			{
				// Versions 31, 30 and 10 are accepted and receive the same setLanguage call; any
				// other version throws.
				if (languageVersion == 31 || languageVersion == 30 || languageVersion == 10)
				{
					net.sf.saxon.query.XQueryParser qp = new net.sf.saxon.query.XQueryParser();
					qp.setLanguage(3, 31);
					if (isLicensedFeature(FEATURE_PROFESSIONAL))
					{
						qp.setParserExtension(new com.weldelia.expr.XQueryParserExtensionPE());
					}
					return qp;
				}
				else
				{
					throw new java.lang.IllegalArgumentException("Unknown XQuery version " + languageVersion);
				}
			}
			else if ("XP".Equals(language))
			{
				// updating is false by this point, so the base parser is always requested as
				// non-updating.
				net.sf.saxon.expr.parser.XPathParser xpathCompiler = base.newExpressionParser(language, updating && false, languageVersion);
				// The higher-order extension is added only above version 20 and only when
				// licensed: version 31 qualifies, version 20 does not.
				if (languageVersion > 20 && isLicensedFeature(FEATURE_PROFESSIONAL))
				{
					xpathCompiler.setParserExtension(new com.weldelia.expr.HofParserExtension());
				}
				return xpathCompiler;
			}
			else if ("PATTERN".Equals(language))
			{
				net.sf.saxon.pattern.PatternParser30 parser = new net.sf.saxon.pattern.PatternParser30();
				if (isLicensedFeature(FEATURE_PROFESSIONAL))
				{
					parser.setParserExtension(new com.weldelia.expr.HofParserExtension());
				}
				return parser;
			}
			else
			{
				// Languages other than XQ, XP and PATTERN are handed to the base class.
				return base.newExpressionParser(language, updating && false, languageVersion);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression makeFunctionSequenceCoercer(net.sf.saxon.type.SpecificFunctionType type, net.sf.saxon.expr.Expression exp, net.sf.saxon.expr.parser.RoleDiagnostic role)
		{
			// Always the extended coercer, regardless of license.
			return new com.weldelia.functions.hof.FunctionSequenceCoercer(exp, type, role);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.functions.registry.BuiltInFunctionSet getXSLT30FunctionSet()
		{
			// When licensed, the higher-order variant of the set is returned; otherwise the
			// standard one. The next three methods follow the same rule.
			if (isLicensedFeature(FEATURE_PROFESSIONAL))
			{
				return com.weldelia.functions.registry.XSLT30HOFunctionSet.getInstance();
			}
			else
				return net.sf.saxon.functions.registry.XSLT30FunctionSet.getInstance();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.functions.registry.BuiltInFunctionSet getUseWhenFunctionSet()
		{
			if (isLicensedFeature(FEATURE_PROFESSIONAL))
			{
				return com.weldelia.functions.registry.UseWhen30HOFunctionSet.getInstance();
			}
			else
				return net.sf.saxon.functions.registry.UseWhen30FunctionSet.getInstance();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.functions.registry.BuiltInFunctionSet getXPath30FunctionSet()
		{
			if (isLicensedFeature(FEATURE_PROFESSIONAL))
			{
				return com.weldelia.functions.registry.XPath30HOFunctionSet.getInstance();
			}
			else
				return net.sf.saxon.functions.registry.XPath30FunctionSet.getInstance();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.functions.registry.BuiltInFunctionSet getXPath31FunctionSet()
		{
			if (isLicensedFeature(FEATURE_PROFESSIONAL))
			{
				return com.weldelia.functions.registry.XPath31HOFunctionSet.getInstance();
			}
			else
				return net.sf.saxon.functions.registry.XPath31FunctionSet.getInstance();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.functions.registry.BuiltInFunctionSet getXQueryUpdateFunctionSet()
		{
			// Returned whether or not a license is present.
			return com.weldelia.functions.registry.XQUpdate10FunctionSet.getInstance();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  addExtensionBinders(net.sf.saxon.functions.FunctionLibraryList list)
		{
			// Binders join the list only when external functions are allowed; the order among them
			// follows HashMap iteration, which is unspecified.
			if (getBooleanProperty(net.sf.saxon.lib.Feature.ALLOW_EXTERNAL_FUNCTIONS) && extensionBinders != null)
			{
				java.util.Iterator iter = extensionBinders.values().iterator();
				while (iter.hasNext())
				{
					net.sf.saxon.functions.FunctionLibrary binder = (net.sf.saxon.functions.FunctionLibrary) iter.next();
					list.addFunctionLibrary(binder);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Function getSystemFunction(net.sf.saxon.om.StructuredQName name, int arity)
		{
			if (isLicensedFeature(FEATURE_PROFESSIONAL))
			{
				try
				{
					if (staticContextForSystemFunctions == null)
					{
						staticContextForSystemFunctions = new net.sf.saxon.sxpath.IndependentContext(this);
					}
					// A fresh list is built on each call, in this order: XPath 3.1, built-in
					// extensions, constructors, integrated functions, then the "java" binder.
					net.sf.saxon.functions.FunctionLibraryList libList = new net.sf.saxon.functions.FunctionLibraryList();
				    libList.addFunctionLibrary(net.sf.saxon.functions.registry.XPath31FunctionSet.getInstance());
					libList.addFunctionLibrary(getBuiltInExtensionLibraryList());
					libList.addFunctionLibrary(new net.sf.saxon.functions.registry.ConstructorFunctionLibrary(this));
					libList.addFunctionLibrary(getIntegratedFunctionLibrary());
					libList.addFunctionLibrary(getExtensionBinder("java"));
					net.sf.saxon.trans.SymbolicName.F sName = new net.sf.saxon.trans.SymbolicName.F(name, arity);
					return libList.getFunctionItem(sName, staticContextForSystemFunctions);
				}
				catch (net.sf.saxon.trans.XPathException)
				{
					// Any lookup error is reported as null rather than thrown.
					return null;
				}
			}
			else
			{
				// Without a license every call throws.
				throw new net.sf.saxon.trans.XPathException("Dynamic function calls require a licensed Saxon Configuration");
			}
		}
		
		public virtual net.sf.saxon.functions.registry.BuiltInFunctionSet getVendorFunctionSet()
		{
			// Null until getBuiltInExtensionLibraryList has built the licensed list.
			return vendorFunctionSet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.instruct.UserFunction newUserFunction(bool memoFunction, net.sf.saxon.trans.FunctionStreamability streamability)
		{
			// The streamability argument is ignored; only the memo flag chooses the class.
			if (memoFunction)
			{
				return new com.weldelia.expr.MemoFunction();
			}
			else
				return new net.sf.saxon.expr.instruct.UserFunction();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isExtensionElementAvailable(net.sf.saxon.om.StructuredQName qName)
		{
			com.weldelia.xsltextn.ExtensionElementFactory factory = getExtensionElementFactory(qName.getURI());
			// True only when a factory is registered for the URI and it supplies a class for the
			// local name.
			return factory != null && factory.getExtensionClass(qName.getLocalPart()) != null;
		}

		/// <summary>
		/// Synchronized so two threads cannot create two types for the same class.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized | MethodImplOptions.NoInlining)]
		public override net.sf.saxon.type.JavaExternalObjectType getJavaExternalObjectType(java.lang.Class theClass)
		{
			net.sf.saxon.type.JavaExternalObjectType type = (net.sf.saxon.type.JavaExternalObjectType) externalObjectTypeCache.get(theClass);
			if (type == null)
			{
				type = new net.sf.saxon.type.JavaExternalObjectType(this, theClass);
				externalObjectTypeCache.put(theClass, type);
			}
			return type;
		}

		[Signature("(Ljava/lang/Class;Ljava/lang/String;)Ljava/util/Map<Ljava/lang/String;Lnet/sf/saxon/om/Function;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override java.util.Map makeMethodMap(java.lang.Class javaClass, System.String required)
		{
			return com.weldelia.functions.extfn.ObjectMap.makeMethodMap(this, javaClass, required);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.ma.map.MapItem externalObjectAsMap(net.sf.saxon.value.ObjectValue value, System.String required)
		{
			return com.weldelia.functions.extfn.ObjectMap.toMap(this, value, required);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression makeObjectLookupExpression(net.sf.saxon.expr.Expression lhs, net.sf.saxon.expr.Expression rhs)
		{
			return new com.weldelia.expr.ObjectLookupExpression(lhs, rhs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override javax.xml.transform.Source resolveSource(javax.xml.transform.Source source, net.sf.saxon.Configuration config)
		{
            // The base class gets the first chance; any non-null result it gives is returned
            // unchanged.
            var interimResult = base.resolveSource(source, config);
			if (interimResult != null)
				return interimResult;
			if (source is com.weldelia.ptree.PTreeSource)
			{
				// PTree sources need the license, then are loaded and their root node is returned
				// in place of the source.
				checkLicensedFeature(FEATURE_PROFESSIONAL, "PTree", -1);
				return ((com.weldelia.ptree.PTreeSource) source).load(this).getRootNode();
			}
			else if (source is net.sf.saxon.pull.PullProvider)
			{
				// Pull providers pass through unchanged once the license check succeeds.
				checkLicensedFeature(FEATURE_PROFESSIONAL, "pull processing", -1);
				return source;
			}
			else
				return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.trans.SimpleMode makeMode(net.sf.saxon.om.StructuredQName modeName, net.sf.saxon.trans.CompilerInfo compilerInfo)
		{
			// The compiler info is not used; every mode is the extended kind.
			return new com.weldelia.trans.ModePE(modeName);
		}

		/// <summary>
		/// Installed by the constructor so every static query context is the extended kind bound to
		/// this configuration.
		/// </summary>
		internal class QueryContextFactory : net.sf.saxon.lib.StaticQueryContextFactory
		{
			internal ProfessionalConfiguration enclosing;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal QueryContextFactory(ProfessionalConfiguration enclosing)
			{
				this.enclosing = enclosing;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override net.sf.saxon.query.StaticQueryContext newStaticQueryContext(net.sf.saxon.Configuration config, bool copyLocals)
			{
				int copyLocalsCode = (copyLocals ? 1 : 0);
				// The flag is carried through unchanged; the config argument is ignored in favour
				// of the enclosing configuration.
				return (new com.weldelia.expr.StaticQueryContextPE(enclosing, copyLocalsCode == 1));
			}
		}

		/// <summary>
		/// Installed by loadLicense only in the evaluation case; every receiver it returns is
		/// wrapped.
		/// </summary>
		internal class EvaluationSerializerFactory : com.weldelia.serialize.SerializerFactoryPE
		{
			internal ProfessionalConfiguration enclosing;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal EvaluationSerializerFactory(ProfessionalConfiguration enclosing, ProfessionalConfiguration config) : base(config)
			{
				this.enclosing = enclosing;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override net.sf.saxon.@event.Receiver getReceiver(javax.xml.transform.Result result, net.sf.saxon.serialize.SerializationProperties props, net.sf.saxon.@event.PipelineConfiguration pipe)
			{
				net.sf.saxon.@event.Receiver target = base.getReceiver(result, props, pipe);
				// A receiver already wrapped is returned as is, so wrapping is never doubled.
				if (target is EvaluationNuisance)
				{
					return target;
				}
				return new EvaluationNuisance(target);
			}
		}
	}
}
