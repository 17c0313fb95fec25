/*
 * Compiles an assignment to a global variable. validate resolves the named variable, creates an
 * Assign instruction, registers it as a reference to that variable, and reports compile errors
 * when the variable is undeclared, not global or not marked assignable. It warns when
 * multithreading is allowed. compile then gives the instruction its new value. validate must run
 * before compile, because compile fills in the instruction that validate creates.
 */
using com.weldelia.xsltextn.instruct;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.xsltextn.style
{
	public class SaxonAssign : XSLGeneralVariable
	{
		private Assign instruction;

		private SequenceType requiredType;

		private const int allowedAttributes = 128;

		public SaxonAssign()
		{
			this.sourceBinding = new SourceBinding(this);
		}

		protected override internal void prepareAttributes()
		{
			this.sourceBinding.prepareAttributes(128);
		}

		public override bool isInstruction()
		{
			return true;
		}

		public override void validate(ComponentDeclaration decl)
		{
			base.validate(decl);
			// The empty-sequence select given here is only a placeholder that compile replaces.
			this.instruction = new Assign(this.makeExpression("()", -1));
			base.getConfiguration().checkLicensedFeature(8, "saxon:assign", getPackageData().getLocalLicenseId());
			bool booleanProperty = base.getConfiguration().getBooleanProperty(Feature.ALLOW_MULTITHREADING);
			if (booleanProperty)
			{
				base.compileWarning("saxon:assign should not be used in a configuration that allows multi-threading: see FeatureKeys.ALLOW_MULTITHREADING", "SXWN9016");
			}
			StructuredQName variableQName = this.getSourceBinding().getVariableQName();
			SourceBinding sourceBinding;
			try
			{
				sourceBinding = base.bindVariable(variableQName);
				if (sourceBinding == null)
				{
					XPathException ex = new XPathException("Variable " + variableQName.getDisplayName() + " has not been declared");
					ex.setErrorCode("XPST0008");
					ex.setIsStaticError(true);
					throw ex;
				}
				sourceBinding.registerReference(this.instruction);
				this.requiredType = sourceBinding.getDeclaredType();
			}
			catch (XPathException ex)
			{
				this.compileError(ex.getMessage());
				// Returning here stops the later checks, which need a resolved binding. The
				// instruction keeps its placeholder select.
				return;
			}
			// A not-global error skips both the assignable check and the fixup.
			if (!sourceBinding.hasProperty(2))
			{
				this.compileError("Variable " + variableQName.getDisplayName() + " is not global");
			}
			else
			{
				// A not-assignable error is reported, but the fixup below still runs.
				if (!sourceBinding.hasProperty(64))
				{
					this.compileError("Variable " + variableQName.getDisplayName() + " is not marked as assignable");
				}
				XSLGlobalVariable xSLGlobalVariable = sourceBinding.getSourceElement();
				GlobalVariable compiledVariable = xSLGlobalVariable.getCompiledVariable();
				// Fixup happens only when the global variable has already been compiled; otherwise
				// the instruction is left unfixed here.
				if (compiledVariable != null)
				{
					this.instruction.fixup(xSLGlobalVariable.getCompiledVariable());
				}
			}
		}

		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			// A select attribute takes precedence; the contained sequence constructor is compiled
			// only when it is absent.
			if (this.sourceBinding.getSelectExpression() != null)
			{
				this.instruction.setSelectExpr(this.sourceBinding.getSelectExpression());
			}
			else
			{
				this.instruction.setSelectExpr(this.compileSequenceConstructor(exec, decl, false));
			}
			return this.instruction;
		}
	}
}
