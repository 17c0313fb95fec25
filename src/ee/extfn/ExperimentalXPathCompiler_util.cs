/*
 * SEFStaticContext is the static context for every compilation. Namespace bindings come from a
 * space-separated prefix=uri attribute, parsed lazily and shared through the compiler's cache.
 * Collation, element namespace, base URI and backwards-compatible mode come from attributes of the
 * SEF element. Variables resolve first to the local variable map, then to the globals, and
 * otherwise raise an error. Functions come from the compiler's shared library, no schemas are
 * imported, and the language level is XPath 3.1.
 */
using System;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
    public partial class ExperimentalXPathCompiler
    {
        // The static context for XPath expressions held in a SEF file. Namespace bindings,
        // default namespaces and collation are taken from the SEF element; local variables
        // from the supplied map.
        internal class SEFStaticContext : java.lang.Object, StaticContext, NamespaceResolver
        {
            private NodeInfo sefElement;

            private RetainedStaticContext retainedStaticContext;

            /// <summary>
            /// A prefix-to-URI map that stays null until makeNamespaceBindings first runs; it may
            /// be the same map object as a cache entry shared with other contexts.
            /// </summary>
            private Map staticNamespaceBindings;

            private PackageData packageData;

            /// <summary>
            /// Maps a variable's EQName to the sequence (declaration node, slot, declared type); it
            /// is replaced through setLocalVariableMap when a uniform context is reused.
            /// </summary>
            private MapItem localVariableMap;

            private NodeInfo nsAttribute;

            private DecimalFormatManager decimalFormatManager;

            /// <summary>
            /// Set once in the static constructor; when true, the assertion checks in this class
            /// are skipped.
            /// </summary>
            internal static bool assertionsDisabled;

            internal ExperimentalXPathCompiler outer;

            // Create a SEF static context
            public SEFStaticContext(
                ExperimentalXPathCompiler outer, NodeInfo sefElement, MapItem localVariableMap, NodeInfo nsAttribute)
            {
                this.outer = outer;
                this.sefElement = sefElement;
                this.localVariableMap = localVariableMap;
                this.nsAttribute = nsAttribute;
                // The host language is marked as XPath and schema awareness is turned off.
                PackageData packageData = new PackageData(outer.config);
                packageData.setHostLanguage(Configuration.XPATH);
                packageData.setSchemaAware(false);
                this.packageData = packageData;
            }

            public virtual void setLocalVariableMap(MapItem newMap)
            {
                localVariableMap = newMap;
            }

            // Get the configuration
            public virtual Configuration getConfiguration()
            {
                // The configuration comes from the SEF element's tree, not from the compiler's
                // config field.
                return sefElement.getConfiguration();
            }

            // Make the static namespace bindings
            private void makeNamespaceBindings()
            {
                // Bindings are computed once per context, and later calls return at once.
                if (staticNamespaceBindings == null) {
                    if (!assertionsDisabled && nsAttribute == null) {
                        throw new java.lang.AssertionError();
                    }
                    // If this is the same attribute node that any context of this compiler parsed
                    // last, its bindings are reused without reading the text.
                    if (outer.mostRecentNsAttribute != null && nsAttribute.isSameNodeInfo(outer.mostRecentNsAttribute)) {
                        staticNamespaceBindings = outer.mostRecentNsBindings;
                    } else {
                        outer.mostRecentNsAttribute = nsAttribute;
                        // Otherwise the attribute text is the cache key, so different nodes with
                        // identical text share one map.
                        string bindingsText = nsAttribute.getStringValue();
                        Map cached = (Map) outer.namespaceBindingsCache.get(bindingsText);

                        if (cached != null) {
                            outer.mostRecentNsBindings = cached;
                            staticNamespaceBindings = cached;
                            return;
                        }

                        // The new map is recorded as most recent before it is filled, and it is
                        // filled in place below.
                        outer.mostRecentNsBindings = new HashMap();
                        staticNamespaceBindings = outer.mostRecentNsBindings;


                        // The text is a space-separated list of prefix=uri tokens; for example,
                        // the tokens p=U and xs=~ bind p to U and xs to its conventional URI.
                        string[] bindings =
                            bindingsText.Split(' ');

                        foreach (var next in bindings) {
                            // The split is at the first '=', so the URI part may itself contain
                            // '='; an empty prefix is stored under the empty-string key.
                            int pos = next.IndexOf('=');
                            if (!assertionsDisabled && pos < 0) {
                                throw new java.lang.AssertionError();
                            }

                            string prefix = next.Substring(0, pos);
                            string uri = next.Substring(pos + 1);
                            // A URI of ~ stands for the conventional namespace of that prefix;
                            // with assertions on, a prefix with no conventional URI fails.
                            if ("~".Equals(uri)) {
                                uri = NamespaceConstant.getUriForConventionalPrefix(prefix);
                                if (!assertionsDisabled && uri == null) {
                                    throw new java.lang.AssertionError();
                                }
                            }

                            staticNamespaceBindings.put(prefix, uri);
                        }

                        outer.namespaceBindingsCache.put(bindingsText, staticNamespaceBindings);
                    }
                }
            }

            public virtual PackageData getPackageData()
            {
                return packageData;
            }

            // Create an expression evaluation context
            public virtual XPathContext makeEarlyEvaluationContext()
            {
                return new EarlyEvaluationContext(getConfiguration());
            }

            // Create a RetainedStaticContext object representing these static properties
            public virtual RetainedStaticContext makeRetainedStaticContext()
            {
                // The retained context is built once and returned on every later call, so all
                // expressions compiled through this context share it.
                if (retainedStaticContext == null) {
                    retainedStaticContext = new RetainedStaticContext(this);
                }
                return retainedStaticContext;
            }

            // Get the container location
            public virtual Location getContainingLocation()
            {
                return sefElement;
            }

            // Issue a warning
            public virtual void issueWarning(String message, Location location)
            {
                // Warnings go to standard error with a WARNING prefix, and the location is not
                // used.
                Console.Error.WriteLine("WARNING: " + message);
            }

            // Get the system ID
            public virtual string getSystemId()
            {
                return sefElement.getSystemId();
            }

            // Get the static baseURI
            public virtual String getStaticBaseURI()
            {
                // The base URI is taken from the nearest baseUri attribute on this element or an
                // ancestor.
                return Navigator.getInheritedAttributeValue(sefElement, "", "baseUri");
            }

            // Bind a variable
            public virtual Expression bindVariable(StructuredQName name)
            {
                // The local map is keyed by the EQName string; for example, a variable x in no
                // namespace is looked up as Q{}x.
                String eqName = name.getEQName();
                java.lang.CharSequence key = eqName;
                StringValue keyValue = new StringValue(key);
                GroundedValue varMap = localVariableMap.get(keyValue);
                if (varMap != null) {
                    // SEF files specify local variables in the form
                    // name => (declaration, slot, declaredType)
                    NumericValue slotNo = (NumericValue) varMap.itemAt(1);
                    SEFLocalVariableReference ref1 = new SEFLocalVariableReference(name);
                    ref1.setSlotNumber((int) slotNo.longValue());
                    StringValue declaredType = (StringValue) varMap.itemAt(2);

                    ref1.setDeclaredType(declaredType.getStringValue());
                    NodeInfo supplyVariableDeclaration = (NodeInfo) varMap.itemAt(0);
                    // All three conditions must hold: the declaration is an accRule element in the
                    // export namespace, and the variable is value in no namespace.
                    if (supplyVariableDeclaration.getLocalPart().Equals("accRule") &&
                        supplyVariableDeclaration.getURI().Equals("http://ns.weldelia.com/xslt/export") &&
                        "Q{}value".Equals(eqName)) {
                        // This is an XSLT [xsl:]accumulator-rule/@new-value
                        ref1.setSuppliedParameter(true);
                    }

                    return ref1;
                }

                // A global is only checked by name here; the reference is not tied to a value at
                // this point.
                if (outer.globalVariables.containsKey(name)) {
                    return new GlobalVariableReference(name);
                }

                String message = "Variable " + name.getDisplayName() + " has not been declared";
                throw new XPathException(message);
            }

            // Get the function library containing all the in-scope functions available in this static context
            public virtual FunctionLibrary getFunctionLibrary()
            {
                return outer.globalFunctionLibrary;
            }

            // Get the default collation name
            public virtual String getDefaultCollationName()
            {
                // When the attribute is missing, the Unicode codepoint collation is used.
                var defaultCollation = sefElement.getAttributeValue("", "default-collation");
                if (defaultCollation == null)
                    return NamespaceConstant.CODEPOINT_COLLATION_URI;
                return defaultCollation;
            }

            // Get the default XPath namespace for elements and types
            public virtual String getDefaultElementNamespace()
            {
                String defaultNamespace = sefElement.getAttributeValue("", "xpath-default-namespace");
                if (defaultNamespace == null) {
                    return "";
                }
                return defaultNamespace;
            }

            // Get the default function namespace
            public virtual String getDefaultFunctionNamespace()
            {
                return NamespaceConstant.FN;
            }

            // Test whether backwards compatible mode is in force
            public virtual bool isInBackwardsCompatibleMode()
            {
                // Any BC attribute, whatever its value, turns backwards-compatible mode on.
                return sefElement.getAttributeValue("", "BC") != null;
            }

            // Test whether a schema for a given target namespace has been imported.
            public virtual bool isImportedSchema(String targetNamespace)
            {
                // No schema is ever reported as imported, consistent with the package data not
                // being schema-aware.
                return false;
            }

            // Get the set of imported schemas
            public virtual java.util.Set getImportedSchemaNamespaces()
            {
                return java.util.Collections.emptySet();
            }

            public virtual NamespaceResolver getNamespaceResolver()
            {
                return this;
            }

            public virtual String getURIForPrefix(String prefix, bool useDefault)
            {
                makeNamespaceBindings();
                // An unknown prefix gives null from the map lookup.
                return (String) staticNamespaceBindings.get(prefix);
            }

            public virtual Iterator iteratePrefixes()
            {
                makeNamespaceBindings();
                return staticNamespaceBindings.keySet().iterator();
            }

            // Get the static type of the context item
            public virtual ItemType getRequiredContextItemType()
            {
                return AnyItemType.getInstance();
            }

            // Get the decimal format manager
            public virtual DecimalFormatManager getDecimalFormatManager()
            {
                if (decimalFormatManager == null) {
                    // Created on first request, for XSLT 3.0.
                    decimalFormatManager = new DecimalFormatManager(Configuration.XSLT, 30);
                }

                return decimalFormatManager;
            }

            // Get the XPath language level
            public virtual int getXPathVersion()
            {
                return 31;
            }

            // Get the Key Manager containing key definitions
            public virtual KeyManager getKeyManager()
            {
                // Key definitions and type aliases are not available in this context, so both
                // lookups return null.
                return null;
            }

            // Resolve a type alias
            public virtual ItemType resolveTypeAlias(StructuredQName name)
            {
                return null;
            }

            static SEFStaticContext()
            {
                assertionsDisabled = !ikvm.@internal.ClassLiteral<ExperimentalXPathCompiler>.Value.desiredAssertionStatus();
            }

            // Get the Optimizer options in use.
            public virtual OptimizerOptions getOptimizerOptions()
            {
                return net.sf.saxon.expr.StaticContext.dov(this);
            }
        }

        internal static bool assertionsDisabled;

        static ExperimentalXPathCompiler()
        {
            // desiredAssertionStatus tells whether Java assertions are enabled for this class; the
            // negation makes the checks run only when they are.
            assertionsDisabled = !ikvm.@internal.ClassLiteral<ExperimentalXPathCompiler>.Value.desiredAssertionStatus();
            CURRENT_FN = new SymbolicName.F(Current.FN_CURRENT, 0);
            parseTime = 0L;
            sefTime = 0L;
        }

        private static SymbolicName.F CURRENT_FN;

        private static long parseTime;

        private static long sefTime;
    }
}
