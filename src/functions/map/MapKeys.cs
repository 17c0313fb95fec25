/*
 * Defines the one-argument extension function keys in the XPath map namespace for Saxon, following
 * the same pattern as MapEntry and MapGet. The static constructor builds the name and argument
 * types, and the overrides return them unchanged. Its single argument must match HashTrieMap.dee,
 * the type MapEntry returns, so maps built by that function can be passed here. Its result is
 * declared as fxe.
 */
#pragma warning disable 109, 1591
namespace com.weldelia.functions.map
{
  [global::IKVM.Attributes.Signature("Lnet/sf/saxon/lib/ExtensionFunctionDefinition;")]
  public partial class MapKeys : global::net.sf.saxon.lib.ExtensionFunctionDefinition
  {
    /// <summary>
    /// The name has an empty prefix and the local part "keys"; it is created in the static
    /// constructor and returned by getFunctionQName.
    /// </summary>
    [global::IKVM.Attributes.Signature("Lnet/sf/saxon/om/StructuredQName;")]
[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
    private static global::net.sf.saxon.om.StructuredQName name;
    
    /// <summary>
    /// Holds a single type, which matches the minimum argument count of one.
    /// </summary>
    [global::IKVM.Attributes.Signature("[Lnet/sf/saxon/value/SequenceType;")]
[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
    private static global::net.sf.saxon.value.SequenceType[] ARG_TYPES;
    
    
    
    
    
    
    [global::IKVM.Attributes.LineNumberTable(18), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::System.Runtime.CompilerServices.SpecialName]
    public static void dfk() {}
    
    [global::IKVM.Attributes.LineNumberTable(17), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public MapKeys() {}
    
    /// <summary>
    /// Runs once before any member is used, so the name and argument types exist before Saxon
    /// queries the definition.
    /// </summary>
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 161, 121 }), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static MapKeys() {
      name = new net.sf.saxon.om.StructuredQName("", "http://www.w3.org/2005/xpath-functions/map", "keys");
      ARG_TYPES = new global::net.sf.saxon.value.SequenceType[] {global::com.weldelia.functions.map.HashTrieMap.dee};
    }
    
    [global::IKVM.Attributes.LineNumberTable(50), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.om.StructuredQName getFunctionQName() {
      return name;
    }
    
    [global::IKVM.Attributes.LineNumberTable(61), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int getMinimumNumberOfArguments() {
      // Saxon rejects a call with no arguments when it checks the call.
      return 1;
    }
    
    [global::IKVM.Attributes.LineNumberTable(71), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.value.SequenceType[] getArgumentTypes() {
      // Returns the shared array itself, which callers must not modify.
      return ARG_TYPES;
    }
    
    [global::IKVM.Attributes.LineNumberTable(69), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.value.SequenceType getResultType(global::net.sf.saxon.value.SequenceType[] suppliedArgumentTypes) {
      // The result type fxe is the same whatever types are supplied in suppliedArgumentTypes.
      return global::net.sf.saxon.value.SequenceType.fxe;
    }
    
    [global::IKVM.Attributes.LineNumberTable(75), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool trustResultType() {
      // Saxon does not check results against fxe at run time, so the call object must return
      // values of that type.
      return true;
    }
    
    [global::IKVM.Attributes.LineNumberTable(93), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression() {
      // Each request creates a new call object that is given this definition.
      return new global::com.weldelia.functions.map.oe(this);
    }
  }
}
#pragma warning restore 109, 1591
