// Stand-in for the bytecode library's MethodWriter: writes the code of one method into its class
// file, patches jumps to labels bound later, and computes max stack by following every path.
using System.Collections.Generic;

namespace org.objectweb.asm
{
	internal sealed class MethodWriter : MethodVisitor
	{
		private sealed class Insn
		{
			internal int position;
			internal int delta;
			internal bool stops;
			internal Label[] targets;
		}

		private readonly ClassWriter cw;

		private readonly int access;

		private readonly int name;

		private readonly int descriptor;

		private readonly int[] exceptions;

		private readonly bool compute;

		private readonly ClassWriter.Bytes code = new ClassWriter.Bytes();

		private readonly List<Insn> insns = new List<Insn>();

		private readonly Dictionary<Label, int> boundAt = new Dictionary<Label, int>();

		private readonly List<object[]> handlers = new List<object[]>();

		private readonly List<object[]> lines = new List<object[]>();

		private int maxStack;

		private int maxLocals;

		internal MethodWriter(ClassWriter cw, int access, string name, string descriptor, string[] exceptions, bool compute) : base(Opcodes.ASM5)
		{
			this.cw = cw;
			this.access = access;
			this.name = cw.newUTF8(name);
			this.descriptor = cw.newUTF8(descriptor);
			this.compute = compute;
			if (exceptions != null)
			{
				this.exceptions = new int[exceptions.Length];
				for (int i = 0; i < exceptions.Length; i++)
				{
					this.exceptions[i] = cw.newClass(exceptions[i]);
				}
			}
			maxLocals = (access & Opcodes.ACC_STATIC) != 0 ? 0 : 1;
			foreach (Type t in Type.getArgumentTypes(descriptor))
			{
				maxLocals += t.getSize();
			}
		}

		private void add(int position, int delta, bool stops, params Label[] targets)
		{
			insns.Add(new Insn { position = position, delta = delta, stops = stops, targets = targets });
		}

		private void useLocal(int var, int size)
		{
			maxLocals = global::System.Math.Max(maxLocals, var + size);
		}

		private static int size(string descriptor)
		{
			return (descriptor[0] == 'J' || descriptor[0] == 'D') ? 2 : descriptor[0] == 'V' ? 0 : 1;
		}

		/// <summary>The change in stack height made by an instruction without operands.</summary>
		private static int delta(int opcode)
		{
			if (opcode == 0) return 0;
			if (opcode <= 8) return 1;
			if (opcode <= 10) return 2;
			if (opcode <= 13) return 1;
			if (opcode <= 15) return 2;
			if (opcode >= 46 && opcode <= 53) return (opcode == 47 || opcode == 49) ? 0 : -1;
			if (opcode >= 79 && opcode <= 86) return (opcode == 80 || opcode == 82) ? -4 : -3;
			switch (opcode)
			{
				case 87: return -1;
				case 88: return -2;
				case 89: case 90: case 91: return 1;
				case 92: case 93: case 94: return 2;
				case 95: return 0;
			}
			if (opcode >= 96 && opcode <= 115) return (opcode % 2 == 0) ? -1 : -2;
			if (opcode >= 116 && opcode <= 119) return 0;
			if (opcode >= 120 && opcode <= 125) return -1;
			if (opcode >= 126 && opcode <= 131) return (opcode % 2 == 0) ? -1 : -2;
			switch (opcode)
			{
				case 133: case 135: case 140: case 141: return 1;
				case 136: case 137: case 142: case 144: return -1;
				case 148: case 151: case 152: return -3;
				case 149: case 150: return -1;
				case 172: case 174: case 176: case 191: case 194: case 195: return -1;
				case 173: case 175: return -2;
			}
			return 0;
		}

		public override void visitInsn(int opcode)
		{
			add(code.length, delta(opcode), (opcode >= 172 && opcode <= 177) || opcode == 191);
			code.u1(opcode);
		}

		public override void visitIntInsn(int opcode, int operand)
		{
			add(code.length, opcode == 188 ? 0 : 1, false);
			if (opcode == 17)
			{
				code.u1(opcode).u2(operand);
			}
			else
			{
				code.u1(opcode).u1(operand);
			}
		}

		public override void visitVarInsn(int opcode, int var)
		{
			bool wide = opcode == 22 || opcode == 24 || opcode == 55 || opcode == 57;
			useLocal(var, wide ? 2 : 1);
			int d = opcode == 169 ? 0 : opcode < 54 ? (wide ? 2 : 1) : (wide ? -2 : -1);
			add(code.length, d, opcode == 169);
			if (var < 256)
			{
				code.u1(opcode).u1(var);
			}
			else
			{
				code.u1(196).u1(opcode).u2(var);
			}
		}

		public override void visitTypeInsn(int opcode, string type)
		{
			add(code.length, opcode == 187 ? 1 : 0, false);
			code.u1(opcode).u2(cw.newClass(type));
		}

		public override void visitFieldInsn(int opcode, string owner, string name, string descriptor)
		{
			int s = size(descriptor);
			int d = opcode == 178 ? s : opcode == 179 ? -s : opcode == 180 ? s - 1 : -s - 1;
			add(code.length, d, false);
			code.u1(opcode).u2(cw.newField(owner, name, descriptor));
		}

		public override void visitMethodInsn(int opcode, string owner, string name, string descriptor, bool isInterface)
		{
			int args = 0;
			foreach (Type t in Type.getArgumentTypes(descriptor))
			{
				args += t.getSize();
			}
			int receiver = opcode == 184 ? 0 : 1;
			add(code.length, Type.getReturnType(descriptor).getSize() - args - receiver, false);
			code.u1(opcode).u2(cw.newMethod(owner, name, descriptor, isInterface));
			if (opcode == 185)
			{
				code.u1(args + 1).u1(0);
			}
		}

		private void branch(int insnPosition, Label label, int width)
		{
			if (label.position >= 0 && boundAt.ContainsKey(label))
			{
				int offset = label.position - insnPosition;
				if (width == 2)
				{
					checkRange(offset);
					code.u2(offset);
				}
				else
				{
					code.u4(offset);
				}
			}
			else
			{
				label.forwardReferences.Add(new int[] { insnPosition, code.length, width });
				if (width == 2)
				{
					code.u2(0);
				}
				else
				{
					code.u4(0);
				}
			}
		}

		private static void checkRange(int offset)
		{
			// A jump whose offset does not fit in 16 bits throws here, whereas the library
			// rewrites such jumps to use 32-bit offsets.
			if (offset < short.MinValue || offset > short.MaxValue)
			{
				throw new global::java.lang.RuntimeException("Method code too large: jump offset " + offset);
			}
		}

		public override void visitJumpInsn(int opcode, Label label)
		{
			int d = opcode == 167 ? 0 : opcode == 168 ? 1 : (opcode >= 159 && opcode <= 166) ? -2 : -1;
			add(code.length, d, opcode == 167, label);
			int at = code.length;
			code.u1(opcode);
			branch(at, label, 2);
		}

		public override void visitLabel(Label label)
		{
			label.position = code.length;
			boundAt[label] = insns.Count;
			foreach (int[] reference in label.forwardReferences)
			{
				int offset = label.position - reference[0];
				if (reference[2] == 2)
				{
					checkRange(offset);
					code.put2(reference[1], offset);
				}
				else
				{
					code.put4(reference[1], offset);
				}
			}
			label.forwardReferences.Clear();
		}

		public override void visitLdcInsn(object value)
		{
			int index = cw.newConst(value);
			if (value is long || value is double)
			{
				add(code.length, 2, false);
				code.u1(20).u2(index);
			}
			else if (index < 256)
			{
				add(code.length, 1, false);
				code.u1(18).u1(index);
			}
			else
			{
				add(code.length, 1, false);
				code.u1(19).u2(index);
			}
		}

		public override void visitIincInsn(int var, int increment)
		{
			useLocal(var, 1);
			add(code.length, 0, false);
			if (var > 255 || increment > 127 || increment < -128)
			{
				code.u1(196).u1(132).u2(var).u2(increment);
			}
			else
			{
				code.u1(132).u1(var).u1(increment);
			}
		}

		private void padSwitch()
		{
			while (code.length % 4 != 0)
			{
				code.u1(0);
			}
		}

		public override void visitTableSwitchInsn(int min, int max, Label dflt, params Label[] labels)
		{
			List<Label> targets = new List<Label>(labels);
			targets.Add(dflt);
			int at = code.length;
			add(at, -1, true, targets.ToArray());
			code.u1(170);
			padSwitch();
			branch(at, dflt, 4);
			code.u4(min).u4(max);
			foreach (Label l in labels)
			{
				branch(at, l, 4);
			}
		}

		public override void visitLookupSwitchInsn(Label dflt, int[] keys, Label[] labels)
		{
			List<Label> targets = new List<Label>(labels);
			targets.Add(dflt);
			int at = code.length;
			add(at, -1, true, targets.ToArray());
			code.u1(171);
			padSwitch();
			branch(at, dflt, 4);
			code.u4(keys.Length);
			for (int i = 0; i < keys.Length; i++)
			{
				code.u4(keys[i]);
				branch(at, labels[i], 4);
			}
		}

		public override void visitMultiANewArrayInsn(string descriptor, int numDimensions)
		{
			add(code.length, 1 - numDimensions, false);
			code.u1(197).u2(cw.newClass(descriptor)).u1(numDimensions);
		}

		public override void visitTryCatchBlock(Label start, Label end, Label handler, string type)
		{
			handlers.Add(new object[] { start, end, handler, type });
		}

		public override void visitLineNumber(int line, Label start)
		{
			lines.Add(new object[] { line, start });
		}

		/// <summary>
		/// Local variable entries are dropped in this stub, so no LocalVariableTable is written,
		/// whereas the library records them in that attribute.
		/// </summary>
		public override void visitLocalVariable(string name, string descriptor, string signature, Label start, Label end, int index)
		{
		}

		public override void visitMaxs(int maxStack, int maxLocals)
		{
			if (!compute)
			{
				this.maxStack = maxStack;
				this.maxLocals = maxLocals;
				return;
			}
			int[] height = new int[insns.Count + 1];
			for (int i = 0; i < height.Length; i++)
			{
				height[i] = -1;
			}
			Stack<int> work = new Stack<int>();
			global::System.Action<int, int> reach = (i, h) =>
			{
				if (i < insns.Count && height[i] < h)
				{
					height[i] = h;
					work.Push(i);
				}
			};
			reach(0, 0);
			foreach (object[] h in handlers)
			{
				reach(boundAt[(Label)h[2]], 1);
			}
			int max = 1;
			while (work.Count > 0)
			{
				int i = work.Pop();
				Insn insn = insns[i];
				int after = height[i] + insn.delta;
				max = global::System.Math.Max(max, global::System.Math.Max(after, height[i]));
				if (!insn.stops)
				{
					reach(i + 1, after);
				}
				foreach (Label l in insn.targets)
				{
					reach(boundAt[l], after);
				}
			}
			this.maxStack = max;
		}

		private static int offset(Label l)
		{
			if (l.position < 0)
			{
				throw new global::java.lang.RuntimeException("Label " + l + " was used but never placed");
			}
			return l.position;
		}

		internal void write(ClassWriter.Bytes b)
		{
			int attributes = (code.length > 0 ? 1 : 0) + (exceptions != null && exceptions.Length > 0 ? 1 : 0);
			b.u2(access).u2(name).u2(descriptor).u2(attributes);
			if (code.length > 0)
			{
				ClassWriter.Bytes c = new ClassWriter.Bytes();
				c.u2(maxStack).u2(maxLocals).u4(code.length).append(code);
				c.u2(handlers.Count);
				foreach (object[] h in handlers)
				{
					c.u2(offset((Label)h[0])).u2(offset((Label)h[1])).u2(offset((Label)h[2])).u2(h[3] == null ? 0 : cw.newClass((string)h[3]));
				}
				if (lines.Count > 0)
				{
					c.u2(1).u2(cw.newUTF8("LineNumberTable")).u4(2 + 4 * lines.Count).u2(lines.Count);
					foreach (object[] l in lines)
					{
						c.u2(offset((Label)l[1])).u2((int)l[0]);
					}
				}
				else
				{
					c.u2(0);
				}
				b.u2(cw.newUTF8("Code")).u4(c.length).append(c);
			}
			if (exceptions != null && exceptions.Length > 0)
			{
				b.u2(cw.newUTF8("Exceptions")).u4(2 + 2 * exceptions.Length).u2(exceptions.Length);
				foreach (int e in exceptions)
				{
					b.u2(e);
				}
			}
		}
	}
}
