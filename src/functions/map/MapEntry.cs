/*
 * Defines the extension function map:entry for the Saxon processor. The static constructor builds
 * its qualified name and argument types once, and each override returns them unchanged. Saxon
 * reads the name, the arity of two and the argument types to check calls, then asks
 * makeCallExpression for the object that runs each call. The declared result type is
 * HashTrieMap.dee, which is also the type MapGet and MapKeys require for their first argument, so
 * a value produced here can be passed straight to them.
 */
#pragma warning disable 109, 1591
namespace com.weldelia.functions.map
{
  [global::IKVM.Attributes.Signature("Lnet/sf/saxon/lib/ExtensionFunctionDefinition;")]
  public partial class MapEntry : global::net.sf.saxon.lib.ExtensionFunctionDefinition
  {
    /// <summary>
    /// The function's qualified name, created once in the static constructor; getFunctionQName and
    /// FUNCTION_NAME both return this same instance.
    /// </summary>
    internal static readonly global::net.sf.saxon.om.StructuredQName des;

    /// <summary>
    /// Argument types in call order: the first argument is checked against fxc and the second
    /// against fwz, and the two elements match the minimum argument count of two.
    /// </summary>
    [global::IKVM.Attributes.Signature("[Lnet/sf/saxon/value/SequenceType;")]
[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
    private static global::net.sf.saxon.value.SequenceType[] ARG_TYPES;
    
    
    
    
    
    
    [global::IKVM.Attributes.LineNumberTable(20), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::System.Runtime.CompilerServices.SpecialName]
    public static void det() {}
    
    [global::IKVM.Attributes.LineNumberTable(19), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public MapEntry() {}
    
    /// <summary>
    /// Runs once before any member is used, so both statics are set before Saxon queries the
    /// definition.
    /// </summary>
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 163, 121 }), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static MapEntry() {
      // Unlike MapGet and MapKeys, which pass an empty prefix, this name carries the prefix "map";
      // the namespace URI and the local name "entry" are what a call is matched on.
      des = new net.sf.saxon.om.StructuredQName("map", "http://www.w3.org/2005/xpath-functions/map", "entry");
      ARG_TYPES = new global::net.sf.saxon.value.SequenceType[] {global::net.sf.saxon.value.SequenceType.fxc, global::net.sf.saxon.value.SequenceType.fwz};
    }
    
    [global::IKVM.Attributes.LineNumberTable(49), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.om.StructuredQName getFunctionQName() {
      return des;
    }
    
    [global::IKVM.Attributes.LineNumberTable(59), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int getMinimumNumberOfArguments() {
      // Saxon rejects calls with fewer than two arguments when it checks them.
      return 2;
    }
    
    [global::IKVM.Attributes.LineNumberTable(69), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.value.SequenceType[] getArgumentTypes() {
      // Returns the shared static array itself, so callers must not change its elements or every
      // later use of this definition would see the change.
      return ARG_TYPES;
    }
    
    [global::IKVM.Attributes.LineNumberTable(72), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.value.SequenceType getResultType(global::net.sf.saxon.value.SequenceType[] suppliedArgumentTypes) {
      // Ignores suppliedArgumentTypes, so the result type is the same whatever static types the
      // arguments have.
      return global::com.weldelia.functions.map.HashTrieMap.dee;
    }
    
    [global::IKVM.Attributes.LineNumberTable(75), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool trustResultType() {
      // Returning true tells Saxon not to check each result against HashTrieMap.dee at run time,
      // so the call object itself must return a value of that type.
      return true;
    }
    
    [global::IKVM.Attributes.LineNumberTable(96), global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override global::net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression() {
      // Makes a new call object on each request and hands it this definition.
      return new global::com.weldelia.functions.map.ob(this);
    }
    
    /// <summary>
    /// Static access to the same name object that getFunctionQName returns, for code that needs the
    /// name without an instance.
    /// </summary>
    [global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final), global::IKVM.Attributes.Signature("()Lnet/sf/saxon/om/StructuredQName;")]
    public static global::net.sf.saxon.om.StructuredQName FUNCTION_NAME {
      [global::IKVM.Attributes.HideFromJava]
      get {
        return des;
      }
    }
  }
}
#pragma warning restore 109, 1591
