/*
 * Compiles a saxon:while instruction. prepareAttributes reads the test attribute, and validate
 * checks the licensed feature and type-checks the test. compile then pairs that test with the
 * compiled element content in a While expression. The test field carries the expression across
 * these steps, so they must run in that order.
 */
using com.weldelia.xsltextn.instruct;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using Configuration = net.sf.saxon.Configuration;

namespace com.weldelia.xsltextn.style
{
    /// <summary>
    /// A saxon:while element in the stylesheet.
    /// </summary>

    public class SaxonWhile : StyleElement
    {

        private Expression test;

        /**
         * Determine whether this node is an instruction.
         *
         * @return true - it is an instruction
         */

        public override bool isInstruction()
        {
            return true;
        }

        protected internal override bool mayContainSequenceConstructor()
        {
            return true;
        }

        protected internal override void prepareAttributes()
        {
            test = XSLIf.prepareTestAttribute(this);
            if (test == null)
            {
                // A null test means no usable test attribute was found, which is reported as a
                // missing attribute.
                reportAbsence("test");
            }
        }

        public override void validate(ComponentDeclaration decl)
        {
            getConfiguration().checkLicensedFeature(Configuration.LicenseFeature.PROFESSIONAL_EDITION, "saxon:while", getPackageData().getLocalLicenseId());
            // The type-checked expression replaces the parsed one, so compile uses the checked
            // form.
            test = typeCheck("test", test);
        }

        public override Expression compile(Compilation exec, ComponentDeclaration decl)
        {
            Expression inst = compileSequenceConstructor(exec, decl, true);
            if (inst == null)
            {
                // An element with no content still yields a valid While, with the empty sequence
                // as its body.
                inst = Literal.makeEmptySequence();
            }

            return new While(test, inst);
        }
    }

}
