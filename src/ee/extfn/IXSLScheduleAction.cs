/*
 * Compiles an extension instruction that takes a required wait attribute and a body of child
 * instructions, and turns both into a call to the two-argument function ixsl:schedule-action. The
 * wait expression is parsed in prepareAttributes, type-checked in validate and passed as the first
 * argument in compile, with the compiled body as the second. The wait field carries the expression
 * between these steps, so compile relies on the earlier two having run.
 */
namespace com.weldelia.ee.extfn {
    public class IXSLScheduleAction : net.sf.saxon.style.StyleElement {
        
        /// <summary>
        /// Holds the wait expression; it is null until prepareAttributes runs and is replaced by
        /// its type-checked form in validate.
        /// </summary>
        private net.sf.saxon.expr.Expression wait;
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public static void cwd() {
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)21)]
        public IXSLScheduleAction() {
        }
        
        public override bool isInstruction() {
            return true;
        }
        
        /// <summary>
        /// Allowing a sequence constructor lets the element hold child instructions, which compile
        /// turns into the actions argument.
        /// </summary>
        protected internal override bool mayContainSequenceConstructor() {
            return true;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 188, 120, 104, 141})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        protected internal override void prepareAttributes() {
            this.wait = this.makeExpression(this.getAttributeValue("wait"), 0);
            // A null expression is treated as a missing wait attribute and reported as absent.
            if (this.wait == null) {
                this.reportAbsence("wait");
            }
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {3, 188, 119})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        public override void validate(net.sf.saxon.style.ComponentDeclaration decl) {
            // Calls the configuration's licensed-feature check with the package's local license id
            // before the wait expression is type-checked.
            this.getConfiguration().checkLicensedFeature(8, "saxon:validate", this.getPackageData().getLocalLicenseId());
            this.wait = this.typeCheck("wait", this.wait);
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {10, 106, 99, 134, 159, 0})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        public override net.sf.saxon.expr.Expression compile(net.sf.saxon.style.Compilation exec, net.sf.saxon.style.ComponentDeclaration decl) {
            net.sf.saxon.expr.Expression actions = this.compileSequenceConstructor(exec, decl, true);
            // An empty body, as in <ixsl:schedule-action wait="100"/>, compiles to null; it is
            // replaced by an empty-sequence literal so the function still receives two arguments,
            // here wait and ().
            if (actions == null) {
                actions = net.sf.saxon.expr.Literal.makeEmptySequence();
            }
            net.sf.saxon.trans.SymbolicName fname = new net.sf.saxon.trans.SymbolicName(158, new net.sf.saxon.om.StructuredQName("ixsl", "http://weldelia.com/ns/interactiveXSLT", "schedule-action"));
            // Binding through the static context's function library turns the element into an
            // ordinary function call, with the arguments in the order wait, then actions.
            return this.getStaticContext().getFunctionLibrary().bind(fname, new net.sf.saxon.expr.Expression[] {
                        this.wait,
                        actions}, this.getStaticContext());
        }
        
        [IKVM.Attributes.HideFromJavaAttribute()]
        static IXSLScheduleAction() {
            net.sf.saxon.style.StyleElement.gec();
        }
    }
}
