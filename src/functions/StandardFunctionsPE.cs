/*
 * Registers a set of XPath 3 and XSLT 3 functions in Saxon's StandardFunction table, resolves
 * schema locations for an EnterpriseConfiguration, and adds one class-name mapping to a dynamic
 * class loader. In init, each register call gives a function name, its implementing class, three
 * integers, a result type and further integers, and the chained arg calls then describe the
 * parameters by index. The schema resolver keeps one configuration, supplied through its
 * constructor or setConfiguration, and on each resolve call tries the configuration's own
 * URIResolver before falling back to the system resolver. The loader subclass adds its mapping
 * after the base class has filled knownClasses.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using java = global::java;
using ikvm.@internal;
using javax.xml.transform;
using javax.xml.transform.sax;
using javax.xml.transform.stream;
using org.xml.sax;
using net.sf.saxon;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.config.pe;
using com.weldelia.functions.hof;

namespace com.weldelia.functions
{
  /// <summary>
  /// Holds no state; its only job is the static init method, which adds entries to the shared
  /// StandardFunction registry.
  /// </summary>
  public class StandardFunctionsPE : java.lang.Object
  {
    public StandardFunctionsPE()
      {
      }

    /// <summary>
    /// Each statement is one registration. The second and third integers bound the arity; for
    /// example, analyze-string passes 2 and 3 and chains arg calls for indexes 0 to 2, so its third
    /// argument is optional.
    /// </summary>
    public static void init()
    {
      StandardFunction.register("analyze-string", ClassLiteral<xpath3.AnalyzeStringFn>.Value, 0, 2, 3, NodeKindTest.ELEMENT, 16384, 16, 0).arg(0, BuiltInAtomicType.STRING, 24576, 
      null).arg(1, BuiltInAtomicType.STRING, 16384, 
      null).arg(2, BuiltInAtomicType.STRING, 16384, 
      null);
      StandardFunction.register("available-environment-variables", ClassLiteral<xpath3.AvailableEnvironmentVariables>.Value, 0, 0, 0, BuiltInAtomicType.STRING, 57344, 20, 0);
      StandardFunction.register("environment-variable", ClassLiteral<xpath3.EnvironmentVariable>.Value, 0, 1, 1, BuiltInAtomicType.STRING, 24576, 20, 0).arg(0, BuiltInAtomicType.STRING, 16384, 
      null);
      // copy-of accepts zero or one argument. Like snapshot, filter and the for-each forms, it
      // passes StandardFunction.EMPTY as the final arg value, where most other parameters pass
      // null.
      StandardFunction.register("copy-of", ClassLiteral<xslt3.CopyOfFn>.Value, 0, 0, 1, AnyNodeTest.getInstance(), 24576, 64, 0).arg(0, AnyNodeTest.getInstance(), 24576, StandardFunction.EMPTY);
      // Signature of the callback that filter takes: one item in, one boolean out. This local is
      // reassigned before each later higher-order function, so each register call captures
      // whatever instance the local holds at that moment.
      SpecificFunctionType specificFunctionType = new SpecificFunctionType(new SequenceType[1]
        {
            SequenceType.SINGLE_ITEM
        }, SequenceType.SINGLE_BOOLEAN);
      StandardFunction.register("filter", ClassLiteral<hof.FilterFn>.Value, 0, 2, 2, AnyItemType.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(1, specificFunctionType, 16384, 
      null);
      // fold-left callback type: the accumulated sequence comes first and the current item second,
      // returning the new accumulator.
      specificFunctionType = new SpecificFunctionType(new SequenceType[2]
        {
            SequenceType.ANY_SEQUENCE,
            SequenceType.SINGLE_ITEM
        }, SequenceType.ANY_SEQUENCE);
      StandardFunction.register("fold-left", ClassLiteral<hof.FoldLeftFn>.Value, 0, 3, 3, AnyItemType.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 57344, 
      null).arg(1, AnyItemType.getInstance(), 57344, 
      null).arg(2, specificFunctionType, 16384, 
      null);
      // fold-right reverses the callback's argument order, putting the item first and the
      // accumulator second.
      specificFunctionType = new SpecificFunctionType(new SequenceType[2]
        {
            SequenceType.SINGLE_ITEM,
            SequenceType.ANY_SEQUENCE
        }, SequenceType.ANY_SEQUENCE);
      StandardFunction.register("fold-right", ClassLiteral<hof.FoldRightFn>.Value, 0, 3, 3, AnyItemType.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 57344, 
      null).arg(1, AnyItemType.getInstance(), 57344, 
      null).arg(2, specificFunctionType, 16384, 
      null);
      StandardFunction.register("format-integer", ClassLiteral<xpath3.FormatInteger>.Value, 0, 2, 3, AnyItemType.getInstance(), 16384, 16, 0).arg(0, BuiltInAtomicType.INTEGER, 24576, 
      null).arg(1, BuiltInAtomicType.STRING, 16384, 
      null).arg(2, BuiltInAtomicType.STRING, 24576, 
      null);
      StandardFunction.register("function-arity", ClassLiteral<xpath3.FunctionArity>.Value, 0, 1, 1, BuiltInAtomicType.INTEGER, 16384, 16, 0).arg(0, AnyFunctionType.getInstance(), 16384, 
      null);
      StandardFunction.register("function-lookup", ClassLiteral<hof.FunctionLookup>.Value, 0, 2, 2, AnyFunctionType.getInstance(), 24576, 16, 60).arg(0, BuiltInAtomicType.QNAME, 16384, 
      null).arg(1, BuiltInAtomicType.INTEGER, 16384, 
      null);
      StandardFunction.register("function-name", ClassLiteral<xpath3.FunctionName>.Value, 0, 1, 1, BuiltInAtomicType.QNAME, 24576, 16, 0).arg(0, AnyFunctionType.getInstance(), 16384, 
      null);
      // has-children is registered twice under names carrying an arity suffix: #0 takes no
      // arguments, while #1 takes one node argument with a different flag value.
      StandardFunction.register("has-children#0", ClassLiteral<xpath3.HasChildren>.Value, 0, 0, 0, BuiltInAtomicType.BOOLEAN, 16384, 16, 0);
      StandardFunction.register("has-children#1", ClassLiteral<xpath3.HasChildren>.Value, 0, 1, 1, BuiltInAtomicType.BOOLEAN, 24576, 16, 0).arg(0, AnyNodeTest.getInstance(), 33579008, 
      null);
      StandardFunction.register("head", ClassLiteral<xpath3.HeadFn>.Value, 0, 1, 1, AnyItemType.getInstance(), 24576, 16, 0).arg(0, AnyItemType.getInstance(), 67166208, 
      null);
      StandardFunction.register("innermost", ClassLiteral<xpath3.Innermost>.Value, 0, 1, 1, AnyNodeTest.getInstance(), 57344, 16, 0).arg(0, AnyNodeTest.getInstance(), 67166208, 
      null);
      // for-each callback type: one item in, any sequence out.
      specificFunctionType = new SpecificFunctionType(new SequenceType[1]
        {
            SequenceType.SINGLE_ITEM
        }, SequenceType.ANY_SEQUENCE);
      StandardFunction.register("for-each", ClassLiteral<hof.ForEachFn>.Value, 0, 2, 2, AnyItemType.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(1, specificFunctionType, 16384, 
      null);
      // for-each-pair callback type: one item from each input sequence, any sequence out.
      specificFunctionType = new SpecificFunctionType(new SequenceType[2]
        {
            SequenceType.SINGLE_ITEM,
            SequenceType.SINGLE_ITEM
        }, SequenceType.ANY_SEQUENCE);
      StandardFunction.register("for-each-pair", ClassLiteral<hof.ForEachPairFn>.Value, 0, 3, 3, AnyItemType.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(1, AnyItemType.getInstance(), 57344, StandardFunction.EMPTY).arg(2, specificFunctionType, 16384, 
      null);
      StandardFunction.register("outermost", ClassLiteral<xpath3.Outermost>.Value, 0, 1, 1, AnyNodeTest.getInstance(), 57344, 16, 0).arg(0, AnyNodeTest.getInstance(), 67166208, 
      null);
      // The optional second argument of parse-json and serialize-json is typed as any map.
      StandardFunction.register("parse-json", ClassLiteral<xpath3.ParseJsonFn>.Value, 0, 1, 2, AnyItemType.getInstance(), 24576, 16, 0).arg(0, BuiltInAtomicType.STRING, 16384, 
      null).arg(1, map.MapType.ANY_MAP_TYPE, 16384, 
      null);
      StandardFunction.register("parse-xml", ClassLiteral<xpath3.ParseXml>.Value, 0, 1, 1, NodeKindTest.DOCUMENT, 16384, 16, 0).arg(0, BuiltInAtomicType.STRING, 16384, 
      null);
      StandardFunction.register("parse-xml-fragment", ClassLiteral<xpath3.ParseXmlFragment>.Value, 0, 1, 1, NodeKindTest.DOCUMENT, 16384, 16, 0).arg(0, BuiltInAtomicType.STRING, 16384, 
      null);
      StandardFunction.register("path", ClassLiteral<xpath3.Path>.Value, 0, 0, 1, BuiltInAtomicType.STRING, 24576, 16, 0).arg(0, AnyNodeTest.getInstance(), 16801792, 
      null);
      StandardFunction.register("serialize", ClassLiteral<xpath3.Serialize>.Value, 0, 1, 2, BuiltInAtomicType.STRING, 16384, 16, 0).arg(0, AnyItemType.getInstance(), 57344, 
      null).arg(1, NodeKindTest.ELEMENT, 57344, 
      null);
      StandardFunction.register("serialize-json", ClassLiteral<xpath3.SerializeJsonFn>.Value, 0, 1, 2, BuiltInAtomicType.STRING, 16384, 16, 0).arg(0, AnyItemType.getInstance(), 57344, 
      null).arg(1, map.MapType.ANY_MAP_TYPE, 16384, 
      null);
      StandardFunction.register("snapshot", ClassLiteral<xslt3.SnapshotFn>.Value, 0, 0, 1, AnyNodeTest.getInstance(), 24576, 64, 0).arg(0, AnyNodeTest.getInstance(), 24576, StandardFunction.EMPTY);
      StandardFunction.register("tail", ClassLiteral<xpath3.TailFn>.Value, 0, 1, 1, AnyItemType.getInstance(), 57344, 16, 0).arg(0, AnyItemType.getInstance(), 67166208, 
      null);
      StandardFunction.register("unparsed-text-lines", ClassLiteral<xpath3.UnparsedTextLines>.Value, 0, 1, 2, BuiltInAtomicType.STRING, 57344, 16, 8).arg(0, BuiltInAtomicType.STRING, 24576, 
      null).arg(1, BuiltInAtomicType.STRING, 16384, 
      null);
      // Unlike most of the neighbouring entries, this implementation class comes from Saxon's own
      // functions package rather than the xpath3 package.
      StandardFunction.register("uri-collection", ClassLiteral<net.sf.saxon.functions.UriCollection>.Value, 0, 0, 1, BuiltInAtomicType.ANY_URI, 57344, 16, 0).arg(0, BuiltInAtomicType.STRING, 24576, 
      null);
    }
  }
}
namespace com.weldelia.config
{
  /// <summary>
  /// Schema URI resolver that is tied to one EnterpriseConfiguration and is serializable through
  /// the ikvm Serialization helper.
  /// </summary>
  [Serializable]
  public class StandardSchemaResolver : java.lang.Object
    , System.Runtime.Serialization.ISerializable
    , java.io.Serializable.__Interface
    , SchemaURIResolver
  {
    /// <summary>
    /// Stays null when the no-argument constructor is used and setConfiguration has not been
    /// called; resolve refuses to run in that state.
    /// </summary>
    private EnterpriseConfiguration config;

    /// <summary>
    /// Shared zero-length result that resolve returns when it decides no schema document needs
    /// loading.
    /// </summary>
    private static readonly StreamSource[] EMPTY_SOURCE_ARRAY;

    public StandardSchemaResolver(EnterpriseConfiguration config)
      {
        this.config = config;
      }

    public StandardSchemaResolver()
      {
      }

    /// <summary>
    /// The cast throws ClassCastException for any Configuration that is not an
    /// EnterpriseConfiguration.
    /// </summary>
    public virtual void setConfiguration(Configuration config)
    {
      this.config = (EnterpriseConfiguration) config;
    }

    /// <summary>
    /// Returns one Source for each entry in locations, in the same order, except in the xlink and
    /// already-loaded cases handled first.
    /// </summary>
    public virtual Source[] resolve(string targetNamespace, string baseURI, string[] locations)
    {
      // Fails fast with a descriptive message rather than failing later on a config call.
      if (this.config == null)
      {
        string str = "No configuration supplied to schema URI resolver";
        throw new java.lang.NullPointerException(str);
      }
      InputSource inputSource;
      // The XLink namespace is served from a bundled copy fetched through StandardEntityResolver.
      // This happens when no locations are given, or when the first location is the standard XLink
      // schema URL.
      if ("http://www.w3.org/1999/xlink".Equals(targetNamespace) && (locations == null || locations.Length == 0 || "http://www.w3.org/1999/xlink.xsd".Equals(locations[0])))
      {
        inputSource = StandardEntityResolver.fetch("w3c/xlink/xlink.xsd", (Configuration) this.config);
        return new Source[1] { (Source) new SAXSource(inputSource) };
      }
      try
      {
        // When a schema for the namespace is already loaded and the multipleSchemaImports property
        // is false, nothing is fetched again. The property value is cast to java.lang.Boolean, so
        // it must hold that type.
        if (this.config.isSchemaAvailable(targetNamespace) && !((java.lang.Boolean) this.config.getConfigurationProperty("http://saxon.sf.net/feature/multipleSchemaImports")).booleanValue())
          return StandardSchemaResolver.EMPTY_SOURCE_ARRAY;
        URIResolver uriResolver = this.config.getURIResolver();
        // The array is sized to the number of locations, and each slot is filled independently in
        // the loop.
        Source[] sourceArray1 = new Source[locations.Length];
        for (int index = 0; index < locations.Length; ++index)
        {
          // The user resolver gets the first chance at each location. A null result, or no user
          // resolver at all, sends that location to the system resolver.
          if (uriResolver != null)
            sourceArray1[index] = uriResolver.resolve(locations[index], baseURI);
          if (sourceArray1[index] == null)
            sourceArray1[index] = this.config.getSystemURIResolver().resolve(locations[index], baseURI);
        }
        return sourceArray1;
      }
      catch (TransformerException ex)
      {
        // Resolution errors are rethrown as XPathException, so callers deal with only one
        // exception type.
        throw XPathException.makeXPathException(ex);
      }
    }

    static StandardSchemaResolver()
    {
      StandardSchemaResolver.EMPTY_SOURCE_ARRAY = new StreamSource[0];
    }

    /// <summary>
    /// Writes the object's fields through the ikvm Serialization helper. The explicit interface
    /// method below forwards here, so subclasses can override this virtual method.
    /// </summary>
    [SecurityCritical]
    protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      Serialization.writeObject((object) this, info);
    }

    void ISerializable.GetObjectData(SerializationInfo p0, StreamingContext p1)
    {
      this.GetObjectData(p0, p1);
    }

    /// <summary>
    /// Deserialization constructor matching GetObjectData; it restores the fields through
    /// Serialization.readObject.
    /// </summary>
    protected StandardSchemaResolver(SerializationInfo info, StreamingContext context)
    {
      Serialization.readObject((object) this, info);
    }
  }
}
namespace com.weldelia.config.ee
{
  /// <summary>
  /// Class loader subclass that extends the known-class table inherited from DynamicLoaderPE.
  /// </summary>
  public class DynamicLoaderEE : DynamicLoaderPE
  {
    public DynamicLoaderEE()
      {
      }

    protected internal override void registerKnownClasses()
    {
      base.registerKnownClasses();
      // Calling the base method first keeps all the inherited mappings, and this put then maps the
      // EnterpriseConfiguration class name to its class literal.
      knownClasses.put((object) "com.weldelia.config.EnterpriseConfiguration", (object) ClassLiteral<EnterpriseConfiguration>.Value);
    }
  }
}
