// Stand-in for the bytecode library's MethodVisitor: receives the instructions of a method and
// passes them on to the visitor it wraps, if any.
namespace org.objectweb.asm
{
	public abstract class MethodVisitor : java.lang.Object
	{
		protected internal readonly int api;

		protected internal MethodVisitor mv;

		public MethodVisitor(int api) : this(api, null)
		{
		}

		public MethodVisitor(int api, MethodVisitor mv)
		{
			// The api value is stored without any check, whereas the library's constructor throws
			// IllegalArgumentException for an api version it does not support.
			this.api = api;
			this.mv = mv;
		}

		public virtual void visitCode()
		{
			mv?.visitCode();
		}

		public virtual void visitInsn(int opcode)
		{
			mv?.visitInsn(opcode);
		}

		public virtual void visitIntInsn(int opcode, int operand)
		{
			mv?.visitIntInsn(opcode, operand);
		}

		public virtual void visitVarInsn(int opcode, int var)
		{
			mv?.visitVarInsn(opcode, var);
		}

		public virtual void visitTypeInsn(int opcode, string type)
		{
			mv?.visitTypeInsn(opcode, type);
		}

		public virtual void visitFieldInsn(int opcode, string owner, string name, string descriptor)
		{
			mv?.visitFieldInsn(opcode, owner, name, descriptor);
		}

		public virtual void visitMethodInsn(int opcode, string owner, string name, string descriptor)
		{
			visitMethodInsn(opcode, owner, name, descriptor, opcode == 185);
		}

		public virtual void visitMethodInsn(int opcode, string owner, string name, string descriptor, bool isInterface)
		{
			mv?.visitMethodInsn(opcode, owner, name, descriptor, isInterface);
		}

		public virtual void visitJumpInsn(int opcode, Label label)
		{
			mv?.visitJumpInsn(opcode, label);
		}

		public virtual void visitLabel(Label label)
		{
			mv?.visitLabel(label);
		}

		public virtual void visitLdcInsn(object value)
		{
			mv?.visitLdcInsn(value);
		}

		public virtual void visitIincInsn(int var, int increment)
		{
			mv?.visitIincInsn(var, increment);
		}

		public virtual void visitTableSwitchInsn(int min, int max, Label dflt, params Label[] labels)
		{
			mv?.visitTableSwitchInsn(min, max, dflt, labels);
		}

		public virtual void visitLookupSwitchInsn(Label dflt, int[] keys, Label[] labels)
		{
			mv?.visitLookupSwitchInsn(dflt, keys, labels);
		}

		public virtual void visitMultiANewArrayInsn(string descriptor, int numDimensions)
		{
			mv?.visitMultiANewArrayInsn(descriptor, numDimensions);
		}

		public virtual void visitTryCatchBlock(Label start, Label end, Label handler, string type)
		{
			mv?.visitTryCatchBlock(start, end, handler, type);
		}

		public virtual void visitLocalVariable(string name, string descriptor, string signature, Label start, Label end, int index)
		{
			mv?.visitLocalVariable(name, descriptor, signature, start, end, index);
		}

		public virtual void visitLineNumber(int line, Label start)
		{
			mv?.visitLineNumber(line, start);
		}

		public virtual void visitMaxs(int maxStack, int maxLocals)
		{
			mv?.visitMaxs(maxStack, maxLocals);
		}

		public virtual void visitEnd()
		{
			mv?.visitEnd();
		}
	}
}
