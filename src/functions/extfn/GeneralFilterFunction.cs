/*
 * Serves as the shared base for extension functions that take a sequence and an optional
 * one-argument function, and return a result typed like the first argument. The definition allows
 * one or two arguments and publishes one static argument-type array built in the static
 * constructor. The nested call class records compile-time state in supplyStaticContext: the
 * default collation name and, for the one-argument form, the fn:data function item that stands in
 * for the missing second argument. copyLocalData passes that state to a copied call, so subclass
 * call methods can read both fields at run time.
 */
namespace com.weldelia.functions.extfn {
    using ikvm.@internal;
    using IKVM.Attributes;
    using net.sf.saxon.expr;
    using net.sf.saxon.functions;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.type;
    using net.sf.saxon.value;
    using System.Runtime.CompilerServices;
    
    
    public abstract class GeneralFilterFunction : net.sf.saxon.lib.ExtensionFunctionDefinition {
        
        /// <summary>
        /// Shared by every subclass and returned as-is from getArgumentTypes; the static
        /// constructor fills it once with two entries, one per possible argument.
        /// </summary>
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.value.SequenceType[] argumentTypes;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal static void __clinit() {
        }
        
        [LineNumberTable(27)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GeneralFilterFunction() {
        }
        
        public override int getMinimumNumberOfArguments() {
            return 1;
        }
        
        public override int getMaximumNumberOfArguments() {
            return 2;
        }
        
        public override net.sf.saxon.value.SequenceType[] getArgumentTypes() {
            return argumentTypes;
        }
        
        [LineNumberTable(80)]
        public override net.sf.saxon.value.SequenceType getResultType(net.sf.saxon.value.SequenceType[] suppliedArgumentTypes) {
            // The declared result type is the type of the caller's first argument, so the output
            // keeps the input's static type; index 0 is there because at least one argument is
            // required.
            return suppliedArgumentTypes[0];
        }
        
        [LineNumberTable(new byte[] {
            12, 159, 19, 11})]
        static GeneralFilterFunction() {
            net.sf.saxon.value.SequenceType[] types = new net.sf.saxon.value.SequenceType[2];
            types[0] = net.sf.saxon.value.SequenceType.hxe;
            net.sf.saxon.value.SequenceType[] target = types;
            int index = 1;
            net.sf.saxon.type.SpecificFunctionType.__clinit();
            // The second parameter must be exactly one function item that takes a single argument.
            target[index] = net.sf.saxon.value.SequenceType.makeSequenceType(new net.sf.saxon.type.SpecificFunctionType(new net.sf.saxon.value.SequenceType[] {
                        net.sf.saxon.value.SequenceType.hxf}, (net.sf.saxon.value.SequenceType)net.sf.saxon.value.SequenceType.hxh), net.sf.saxon.expr.StaticProperty.EXACTLY_ONE);
            argumentTypes = types;
        }
        
        [SourceFile("GeneralFilterFunction.java")]
        [InnerClass(null, Modifiers.Public | Modifiers.Static | Modifiers.Abstract)]
        public abstract class GeneralFilterFunctionCall : net.sf.saxon.lib.ExtensionFunctionCall {
            
            /// <summary>
            /// Collation name taken from the static context at compile time, not read from the
            /// dynamic context at run time.
            /// </summary>
            protected internal string defaultCollation;
            
            /// <summary>
            /// Set only for the one-argument form and left null when a second argument is supplied,
            /// so a call method must use the supplied function in that case.
            /// </summary>
            protected internal net.sf.saxon.om.Function atomizer;
            
            [LineNumberTable(83)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public GeneralFilterFunctionCall() {
            }
            
            [LineNumberTable(new byte[] {
                61, 104, 58, 133, 108, 101, 103, 127, 1, 142})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Throws(new string[] {
                    "net.sf.saxon.trans.XPathException"})]
            public override void supplyStaticContext(net.sf.saxon.expr.StaticContext env, int locationId, net.sf.saxon.expr.Expression[] arguments) {
                // The licence check runs first, using the function's display name and the
                // package's local licence id, so no state is recorded if it throws.
                env.getConfiguration().checkLicensedFeature(8, getDefinition().getFunctionQName().getDisplayName(), env.getPackageData().getLocalLicenseId());
                this.defaultCollation = env.getDefaultCollationName();
                // With no second argument, the call falls back to fn:data with arity 1, so items
                // are atomized in place of a user-supplied function.
                if (arguments.Length == 1) {
                    net.sf.saxon.functions.FunctionLibrary library = env.getFunctionLibrary();
                    net.sf.saxon.trans.SymbolicName name = new net.sf.saxon.trans.SymbolicName(158, 
                        new net.sf.saxon.om.StructuredQName("fn", "http://www.w3.org/2005/xpath-functions", "data"), 1);
                    this.atomizer = library.getFunctionItem(name, env);
                }
            }
            
            [LineNumberTable(new byte[] {
                81, 113, 113})]
            public override void copyLocalData(net.sf.saxon.lib.ExtensionFunctionCall destination) {
                ((GeneralFilterFunctionCall)destination).defaultCollation = this.defaultCollation;
                ((GeneralFilterFunctionCall)destination).atomizer = this.atomizer;
            }
        }
    }
}
