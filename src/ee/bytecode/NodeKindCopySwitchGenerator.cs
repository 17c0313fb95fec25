using com.weldelia.ee.bytecode.util;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using org.objectweb.asm;
using org.objectweb.asm.commons;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Emits one case of the runtime node-kind switch for a copy-of whose item type is not known
	/// statically. Each case ends with a jump to caseEnd so control does not fall into the next case.
	/// </summary>
	internal class NodeKindCopySwitchGenerator : java.lang.Object, TableSwitchGenerator
	{
		internal CopyOfCompiler copyOfCompiler;

		internal CompilerService compiler;

		internal CopyOf copyOf;

		internal int selectedItemVar;

		internal Generator generator;

		internal List errors;

		internal LabelInfo endLabel;

		internal NodeKindCopySwitchGenerator(CopyOfCompiler copyOfCompiler, CompilerService compiler, CopyOf copyOf, int selectedItemVar, Generator generator, List errors, LabelInfo endLabel)
		{
			this.copyOfCompiler = copyOfCompiler;
			this.compiler = compiler;
			this.copyOf = copyOf;
			this.selectedItemVar = selectedItemVar;
			this.generator = generator;
			this.errors = errors;
			this.endLabel = endLabel;
		}

		public virtual void generateCase(int nodeKind, Label caseEnd)
		{
			try
			{
				switch (nodeKind)
				{
				case net.sf.saxon.type.Type.DOCUMENT:
					copyOfCompiler.compileCopyDocument(compiler, copyOf, selectedItemVar);
					break;
				case net.sf.saxon.type.Type.ELEMENT:
					copyOfCompiler.compileCopyElement(compiler, copyOf, selectedItemVar);
					break;
				case net.sf.saxon.type.Type.ATTRIBUTE:
					CopyCompiler.compileCopyAttribute(compiler, copyOf, selectedItemVar, copyOf.getValidationAction() == 3);
					break;
				case net.sf.saxon.type.Type.TEXT:
					CopyCompiler.compileCopyText(compiler, copyOf, selectedItemVar);
					break;
				case net.sf.saxon.type.Type.COMMENT:
					CopyCompiler.compileCopyComment(compiler, copyOf, selectedItemVar);
					break;
				case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:
					CopyCompiler.compileCopyProcessingInstruction(compiler, copyOf, selectedItemVar);
					break;
				case net.sf.saxon.type.Type.NAMESPACE:
					CopyCompiler.compileCopyNamespace(compiler, copyOf, selectedItemVar);
					break;
				}
				generator.goTo(caseEnd);
			}
			catch (CannotCompileException ex)
			{
				// Errors cannot escape this callback, so they are recorded in the shared list
				// that compileToPush inspects after the switch.
				errors.add(ex);
			}
		}

		public virtual void generateDefault()
		{
			// Node kinds not listed in the switch keys produce no output.
			generator.goTo(endLabel);
		}
	}
}
