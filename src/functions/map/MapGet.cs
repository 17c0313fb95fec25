/*
 * Defines the two-argument extension function get in the XPath map namespace for Saxon. As in
 * MapEntry, the static constructor fixes the name and argument types, and each override simply
 * returns them. Saxon checks calls against them and then takes the object that runs each call from
 * makeCallExpression. The first argument must match HashTrieMap.dee, the type MapEntry declares as
 * its result. The second must match fxc, the type MapEntry takes as its first argument.
 */
#pragma warning disable 109, 1591
namespace com.weldelia.functions.map
{
  [global::IKVM.Attributes.Signature("Lnet/sf/saxon/lib/ExtensionFunctionDefinition;")]
  public partial class MapGet : global::net.sf.saxon.lib.ExtensionFunctionDefinition
  {
    /// <summary>
    /// Built with an empty prefix, so only the namespace URI and the local name "get" identify the
    /// function.
    /// </summary>
    [global::IKVM.Attributes.Signature("Lnet/sf/saxon/om/StructuredQName;")]
[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
    private static global::net.sf.saxon.om.StructuredQName name;
    
    /// <summary>
    /// The first element constrains the map operand and the second the lookup value; the order
    /// matters because Saxon checks each argument against the element at the same position.
    /// </summary>
    [global::IKVM.Attributes.Signature("[Lnet/sf/saxon/value/SequenceType;")]
[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
    private static global::net.sf.saxon.value.SequenceType[] ARG_TYPES;
    
    
    
    
    
    
    [global::IKVM.Attributes.LineNumberTable(19), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::System.Runtime.CompilerServices.SpecialName]
    public static void dfb() {}
    
    [global::IKVM.Attributes.LineNumberTable(18), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public MapGet() {}
    
    /// <summary>
    /// Runs once before first use, so name and ARG_TYPES are set before any override reads them.
    /// </summary>
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 162, 121 }), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static MapGet() {
      name = new net.sf.saxon.om.StructuredQName("", "http://www.w3.org/2005/xpath-functions/map", "get");
      ARG_TYPES = new global::net.sf.saxon.value.SequenceType[] {global::com.weldelia.functions.map.HashTrieMap.dee, global::net.sf.saxon.value.SequenceType.fxc};
    }
    
    [global::IKVM.Attributes.LineNumberTable(55), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.om.StructuredQName getFunctionQName() {
      return name;
    }
    
    [global::IKVM.Attributes.LineNumberTable(66), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int getMinimumNumberOfArguments() {
      // Together with the two-element ARG_TYPES, any call with fewer than two arguments fails
      // Saxon's check.
      return 2;
    }
    
    [global::IKVM.Attributes.LineNumberTable(76), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.value.SequenceType[] getArgumentTypes() {
      // The shared array is returned directly, so changing it would alter the signature for every
      // caller.
      return ARG_TYPES;
    }
    
    [global::IKVM.Attributes.LineNumberTable(72), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.value.SequenceType getResultType(global::net.sf.saxon.value.SequenceType[] suppliedArgumentTypes) {
      // The declared result, fwz, does not depend on suppliedArgumentTypes. It is the same type
      // MapEntry accepts as its second argument.
      return global::net.sf.saxon.value.SequenceType.fwz;
    }
    
    [global::IKVM.Attributes.LineNumberTable(75), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool trustResultType() {
      // Saxon skips its run-time check of results against fwz, which leaves the correctness of
      // each returned value to the call object.
      return true;
    }
    
    [global::IKVM.Attributes.LineNumberTable(97), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression() {
      // Each request yields a new call object that holds a reference to this definition.
      return new global::com.weldelia.functions.map.od(this);
    }
  }
}
#pragma warning restore 109, 1591
