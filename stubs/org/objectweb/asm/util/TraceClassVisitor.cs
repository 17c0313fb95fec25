// Stand-in for the bytecode library's TraceClassVisitor: passes the class on and prints a listing
// of the class, its fields and its methods' instructions (as opcode numbers) to the writer.
namespace org.objectweb.asm.util
{
	public class TraceClassVisitor : org.objectweb.asm.ClassVisitor
	{
		private readonly java.io.PrintWriter pw;

		public TraceClassVisitor(org.objectweb.asm.ClassVisitor cv, java.io.PrintWriter pw) : base(org.objectweb.asm.Opcodes.ASM5, cv)
		{
			this.pw = pw;
		}

		public override void visit(int version, int access, string name, string signature, string superName, string[] interfaces)
		{
			pw.println("class " + name + " extends " + superName + " // version " + version + ", access " + access);
			base.visit(version, access, name, signature, superName, interfaces);
		}

		public override org.objectweb.asm.FieldVisitor visitField(int access, string name, string descriptor, string signature, object value)
		{
			pw.println("  field " + name + " " + descriptor);
			return base.visitField(access, name, descriptor, signature, value);
		}

		public override org.objectweb.asm.MethodVisitor visitMethod(int access, string name, string descriptor, string signature, string[] exceptions)
		{
			pw.println("  method " + name + descriptor);
			return new TraceMethod(pw, base.visitMethod(access, name, descriptor, signature, exceptions));
		}

		public override void visitEnd()
		{
			pw.flush();
			base.visitEnd();
		}

		/// <summary>
		/// Instructions it does not override, such as visitIincInsn or visitLineNumber, pass on
		/// unprinted; the library's listing shows every visit.
		/// </summary>
		private sealed class TraceMethod : org.objectweb.asm.MethodVisitor
		{
			private readonly java.io.PrintWriter pw;

			internal TraceMethod(java.io.PrintWriter pw, org.objectweb.asm.MethodVisitor mv) : base(org.objectweb.asm.Opcodes.ASM5, mv)
			{
				this.pw = pw;
			}

			public override void visitInsn(int opcode)
			{
				pw.println("    " + opcode);
				base.visitInsn(opcode);
			}

			public override void visitIntInsn(int opcode, int operand)
			{
				pw.println("    " + opcode + " " + operand);
				base.visitIntInsn(opcode, operand);
			}

			public override void visitVarInsn(int opcode, int var)
			{
				pw.println("    " + opcode + " " + var);
				base.visitVarInsn(opcode, var);
			}

			public override void visitTypeInsn(int opcode, string type)
			{
				pw.println("    " + opcode + " " + type);
				base.visitTypeInsn(opcode, type);
			}

			public override void visitFieldInsn(int opcode, string owner, string name, string descriptor)
			{
				pw.println("    " + opcode + " " + owner + "." + name + " " + descriptor);
				base.visitFieldInsn(opcode, owner, name, descriptor);
			}

			public override void visitMethodInsn(int opcode, string owner, string name, string descriptor, bool isInterface)
			{
				pw.println("    " + opcode + " " + owner + "." + name + descriptor);
				base.visitMethodInsn(opcode, owner, name, descriptor, isInterface);
			}

			public override void visitJumpInsn(int opcode, org.objectweb.asm.Label label)
			{
				pw.println("    " + opcode + " " + label);
				base.visitJumpInsn(opcode, label);
			}

			public override void visitLabel(org.objectweb.asm.Label label)
			{
				pw.println("   " + label + ":");
				base.visitLabel(label);
			}

			public override void visitLdcInsn(object value)
			{
				pw.println("    ldc " + value);
				base.visitLdcInsn(value);
			}
		}
	}
}
