/*
 * Tests whether a node is an attribute matching one attribute declaration: kind, then name, then
 * type annotation. Names are compared by fingerprint when one is available, and otherwise by
 * namespace URI and local part. The declaration, its configuration and its declared type are
 * captured at construction and used by every test. Equality and hashing both rest on the
 * declaration. explainMismatch turns a failed match into a reason in words.
 */
#pragma warning disable 109, 1591

namespace com.weldelia.ee.validate
{
  [global::IKVM.Attributes.Implements("net.sf.saxon.pattern.SchemaNodeTest")]
  public partial class SchemaAttributeTest : global::net.sf.saxon.pattern.NodeTest, global::net.sf.saxon.pattern.SchemaNodeTest
  {
    /// <summary>
    /// config supplies the type hierarchy for annotation checks; requiredType is the declared type
    /// that every annotation is compared with.
    /// </summary>
    private global::net.sf.saxon.Configuration config;
    private global::com.weldelia.ee.schema.AttributeDecl declaration;
    private global::net.sf.saxon.type.SimpleType requiredType;
    
    /// <summary>
    /// Reads the declaration's configuration and type once; every matching method uses these
    /// captured values.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 188, 104, 108, 103, 108 })]
    [global::IKVM.Attributes.Throws(@"net.sf.saxon.type.MissingComponentException")]
    public SchemaAttributeTest(global::com.weldelia.ee.schema.AttributeDecl attributeDecl)
    {
      this.config = attributeDecl.getConfiguration();
      declaration = attributeDecl;
      requiredType = attributeDecl.getType();
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(59)]
    public override global::net.sf.saxon.type.UType getUType()
    {
      return global::net.sf.saxon.type.UType.ATTRIBUTE;
    }
    
    /// <summary>
    /// Rejects any node kind other than 2, the value getPrimitiveType returns, then checks the name
    /// and only then the annotation.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 29, 100, 130, 104, 115, 162, 127, 12, 162 })]
    public override bool matches(int nodeKind, global::net.sf.saxon.om.NodeName name, global::net.sf.saxon.type.SchemaType annotation)
    {
      bool result;
      if (nodeKind != 2)
      {
        return false;
      }
      // A name with a fingerprint is compared by number only, so its URI and local part are not
      // consulted.
      if (name.hasFingerprint())
      {
        if (name.getFingerprint() != declaration.getFingerprint())
        {
          return false;
        }
      }
      else if (!name.hasURI(declaration.getTargetNamespace()) || !global::java.lang.@String.instancehelper_equals(name.getLocalPart(), declaration.getName()))
      {
        return false;
      }
      result = global::com.weldelia.ee.validate.SchemaElementTest.matchesAnnotation(requiredType, annotation, config.getTypeHierarchy());
      return result;
    }
    
    /// <summary>
    /// The returned predicate rejects every node of any tree; matches and matchesNode are the
    /// methods that test actual nodes.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(97)]
    public override global::java.util.function.IntPredicate getMatcher(global::net.sf.saxon.tree.tiny.NodeVectorTree tree)
    {
      return global::net.sf.saxon.z.IntSetPredicate.ALWAYS_FALSE;
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 60, 104, 106, 121, 27, 193, 106, 120, 126, 251, 61 })]
    public override bool matchesNode(global::net.sf.saxon.om.NodeInfo node)
    {
      // Same rule as matches applied to a node; the kind test leads each chain, so non-attribute
      // nodes never reach the annotation check.
      if (node.hasFingerprint())
      {
        return node.getNodeKind() == 2 && node.getFingerprint() == declaration.getFingerprint() && global::com.weldelia.ee.validate.SchemaElementTest.matchesAnnotation(requiredType, node.getSchemaType(), config.getTypeHierarchy());
      }
      return node.getNodeKind() == 2 && global::java.lang.@String.instancehelper_equals(node.getURI(), declaration.getTargetNamespace()) && global::java.lang.@String.instancehelper_equals(node.getLocalPart(), declaration.getName()) && global::com.weldelia.ee.validate.SchemaElementTest.matchesAnnotation(requiredType, node.getSchemaType(), config.getTypeHierarchy());
    }
    
    /// <summary>
    /// Fixed at 0 and sealed, so subclasses cannot change it.
    /// </summary>
    public sealed override double getDefaultPriority()
    {
      return 0f;
    }
    
    public override int getPrimitiveType()
    {
      return 2;
    }
    
    /// <summary>
    /// The set holds exactly one fingerprint, the declaration's.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Signature("()Ljava/util/Optional<Lnet/sf/saxon/z/IntSet;>;")]
    [global::IKVM.Attributes.LineNumberTable(149)]
    public override global::java.util.Optional getRequiredNodeNames()
    {
      return global::java.util.Optional.of(new global::net.sf.saxon.z.IntSingletonSet(declaration.getFingerprint()));
    }
    
    public override global::net.sf.saxon.type.SchemaType getContentType()
    {
      return requiredType;
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(162)]
    public override string toString()
    {
      return "schema-attribute(" + declaration.getComponentName().getEQName() + ")";
    }
    
    /// <summary>
    /// The declaration's fingerprint, consistent with equals below, since equal tests hold the same
    /// declaration.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(170)]
    public override int hashCode()
    {
      return declaration.getFingerprint();
    }
    
    /// <summary>
    /// Equal only when both tests hold the very same declaration object, compared by reference.
    /// </summary>
    [global::IKVM.Attributes.LineNumberTable(174)]
    public override bool equals(object other)
    {
      return other is global::com.weldelia.ee.validate.SchemaAttributeTest && (object)((global::com.weldelia.ee.validate.SchemaAttributeTest)other).declaration == (object)declaration;
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Throws(@"net.sf.saxon.trans.XPathException")]
    [global::IKVM.Attributes.LineNumberTable(191)]
    public override string generateJavaScriptItemTypeTest(global::net.sf.saxon.type.ItemType knownToBe, int targetVersion)
    {
      // Always throws, with error code SXJS0001.
      throw new global::net.sf.saxon.trans.XPathException("Cannot generate JS code for a SchemaAttributeTest", "SXJS0001");
    }
    
    /// <summary>
    /// Returns the base class's reason if it has one; otherwise checks the name and then the
    /// annotation, and returns empty only when both fit.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item;Lnet/sf/saxon/type/TypeHierarchy;)Ljava/util/Optional<" +
        "Ljava/lang/String;>;")]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 160, 91, 105, 104, 130, 103, 119, 115, 141, 126, 109, 141, 191, 23 })]
    public override global::java.util.Optional explainMismatch(global::net.sf.saxon.om.Item item, global::net.sf.saxon.type.TypeHierarchy th)
    {
      global::java.util.Optional result = base.explainMismatch(item, th);
      if (result.isPresent())
      {
        return result;
      }
      global::net.sf.saxon.om.NodeInfo nodeInfo = (global::net.sf.saxon.om.NodeInfo)item;
      // Rebuilds the node's name with an empty prefix so it can be compared with the declaration's
      // component name.
      global::net.sf.saxon.om.StructuredQName other = new global::net.sf.saxon.om.StructuredQName("", nodeInfo.getURI(), nodeInfo.getLocalPart());
      if (!declaration.getComponentName().equals(other))
      {
        return global::java.util.Optional.of("The supplied attribute has the wrong name");
      }
      if (!global::com.weldelia.ee.validate.SchemaElementTest.matchesAnnotation(requiredType, nodeInfo.getSchemaType(), config.getTypeHierarchy()))
      {
        // An UNTYPED_ATOMIC annotation produces a message saying the attribute was not validated;
        // any other mismatched annotation is named in the message.
        if (nodeInfo.getSchemaType() == global::net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC)
        {
          return global::java.util.Optional.of("The supplied attribute has not been schema-validated");
        }
        return global::java.util.Optional.of("The supplied attribute has a non-matching type annotation (" + nodeInfo.getSchemaType().getDisplayName() + ")");
      }
      return global::java.util.Optional.empty();
    }
  }
}
