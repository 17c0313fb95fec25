// Stand-in for the bytecode library's GeneratorAdapter: helpers that write typed instructions
// (push, load, store, arithmetic, casts, comparisons, calls, switches) to the method visitor.
namespace org.objectweb.asm.commons
{
	public class GeneratorAdapter : LocalVariablesSorter
	{
		public const int ADD = 96;
		public const int SUB = 100;
		public const int MUL = 104;
		public const int DIV = 108;
		public const int REM = 112;
		public const int NEG = 116;
		public const int SHL = 120;
		public const int SHR = 122;
		public const int USHR = 124;
		public const int AND = 126;
		public const int OR = 128;
		public const int XOR = 130;
		public const int EQ = 153;
		public const int NE = 154;
		public const int LT = 155;
		public const int GE = 156;
		public const int GT = 157;
		public const int LE = 158;

		private readonly int access;

		private readonly org.objectweb.asm.Type returnType;

		private readonly org.objectweb.asm.Type[] argumentTypes;

		public GeneratorAdapter(org.objectweb.asm.MethodVisitor mv, int access, string name, string descriptor) : base(org.objectweb.asm.Opcodes.ASM5, access, descriptor, mv)
		{
			this.access = access;
			returnType = org.objectweb.asm.Type.getReturnType(descriptor);
			argumentTypes = org.objectweb.asm.Type.getArgumentTypes(descriptor);
		}

		public GeneratorAdapter(int access, Method method, org.objectweb.asm.MethodVisitor mv) : this(mv, access, method.getName(), method.getDescriptor())
		{
		}

		public GeneratorAdapter(int access, Method method, string signature, org.objectweb.asm.Type[] exceptions, org.objectweb.asm.ClassVisitor cv) : this(access, method, cv.visitMethod(access, method.getName(), method.getDescriptor(), signature, internalNames(exceptions)))
		{
		}

		private static string[] internalNames(org.objectweb.asm.Type[] types)
		{
			if (types == null)
			{
				return null;
			}
			string[] names = new string[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				names[i] = types[i].getInternalName();
			}
			return names;
		}

		public virtual void push(bool value)
		{
			push(value ? 1 : 0);
		}

		public virtual void push(int value)
		{
			if (value >= -1 && value <= 5)
			{
				mv.visitInsn(3 + value);
			}
			else if (value >= sbyte.MinValue && value <= sbyte.MaxValue)
			{
				mv.visitIntInsn(16, value);
			}
			else if (value >= short.MinValue && value <= short.MaxValue)
			{
				mv.visitIntInsn(17, value);
			}
			else
			{
				mv.visitLdcInsn(value);
			}
		}

		public virtual void push(long value)
		{
			if (value == 0L || value == 1L)
			{
				mv.visitInsn(9 + (int)value);
			}
			else
			{
				mv.visitLdcInsn(value);
			}
		}

		public virtual void push(float value)
		{
			if (global::System.BitConverter.SingleToInt32Bits(value) == 0 || value == 1f || value == 2f)
			{
				mv.visitInsn(11 + (int)value);
			}
			else
			{
				mv.visitLdcInsn(value);
			}
		}

		public virtual void push(double value)
		{
			if (global::System.BitConverter.DoubleToInt64Bits(value) == 0L || value == 1d)
			{
				mv.visitInsn(14 + (int)value);
			}
			else
			{
				mv.visitLdcInsn(value);
			}
		}

		public virtual void push(string value)
		{
			if (value == null)
			{
				mv.visitInsn(1);
			}
			else
			{
				mv.visitLdcInsn(value);
			}
		}

		public virtual void push(org.objectweb.asm.Type value)
		{
			if (value == null)
			{
				mv.visitInsn(1);
			}
			else
			{
				// Every non-null type is pushed with LDC here, whereas for a primitive type such
				// as int the library reads the TYPE field of the wrapper class.
				mv.visitLdcInsn(value);
			}
		}

		private int argIndex(int arg)
		{
			int index = (access & org.objectweb.asm.Opcodes.ACC_STATIC) == 0 ? 1 : 0;
			for (int i = 0; i < arg; i++)
			{
				index += argumentTypes[i].getSize();
			}
			return index;
		}

		public virtual void loadThis()
		{
			if ((access & org.objectweb.asm.Opcodes.ACC_STATIC) != 0)
			{
				throw new java.lang.IllegalStateException("no 'this' pointer within static method");
			}
			mv.visitVarInsn(25, 0);
		}

		public virtual void loadArg(int arg)
		{
			mv.visitVarInsn(argumentTypes[arg].getOpcode(21), argIndex(arg));
		}

		public virtual void loadArgs()
		{
			for (int i = 0; i < argumentTypes.Length; i++)
			{
				loadArg(i);
			}
		}

		public virtual void storeArg(int arg)
		{
			mv.visitVarInsn(argumentTypes[arg].getOpcode(54), argIndex(arg));
		}

		public virtual org.objectweb.asm.Type getLocalType(int local)
		{
			return localType(local);
		}

		public virtual void loadLocal(int local)
		{
			mv.visitVarInsn(getLocalType(local).getOpcode(21), local);
		}

		public virtual void loadLocal(int local, org.objectweb.asm.Type type)
		{
			setLocalType(local, type);
			mv.visitVarInsn(type.getOpcode(21), local);
		}

		public virtual void storeLocal(int local)
		{
			mv.visitVarInsn(getLocalType(local).getOpcode(54), local);
		}

		public virtual void storeLocal(int local, org.objectweb.asm.Type type)
		{
			setLocalType(local, type);
			mv.visitVarInsn(type.getOpcode(54), local);
		}

		public virtual void arrayLoad(org.objectweb.asm.Type type)
		{
			mv.visitInsn(type.getOpcode(46));
		}

		public virtual void arrayStore(org.objectweb.asm.Type type)
		{
			mv.visitInsn(type.getOpcode(79));
		}

		public virtual void pop()
		{
			mv.visitInsn(87);
		}

		public virtual void pop2()
		{
			mv.visitInsn(88);
		}

		public virtual void dup()
		{
			mv.visitInsn(89);
		}

		public virtual void dup2()
		{
			mv.visitInsn(92);
		}

		public virtual void dupX1()
		{
			mv.visitInsn(90);
		}

		public virtual void dupX2()
		{
			mv.visitInsn(91);
		}

		public virtual void dup2X1()
		{
			mv.visitInsn(93);
		}

		public virtual void dup2X2()
		{
			mv.visitInsn(94);
		}

		public virtual void swap()
		{
			mv.visitInsn(95);
		}

		public virtual void math(int op, org.objectweb.asm.Type type)
		{
			mv.visitInsn(type.getOpcode(op));
		}

		public virtual void not()
		{
			mv.visitInsn(4);
			mv.visitInsn(130);
		}

		public virtual void iinc(int local, int amount)
		{
			mv.visitIincInsn(local, amount);
		}

		/// <summary>Converts the value on top of the stack between two primitive types.</summary>
		public virtual void cast(org.objectweb.asm.Type from, org.objectweb.asm.Type to)
		{
			if (from.equals(to))
			{
				return;
			}
			int f = from.getSort();
			int t = to.getSort();
			if (f == org.objectweb.asm.Type.DOUBLE)
			{
				mv.visitInsn(t == org.objectweb.asm.Type.FLOAT ? 144 : t == org.objectweb.asm.Type.LONG ? 143 : 142);
				if (t != org.objectweb.asm.Type.FLOAT && t != org.objectweb.asm.Type.LONG)
				{
					cast(org.objectweb.asm.Type.INT_TYPE, to);
				}
			}
			else if (f == org.objectweb.asm.Type.FLOAT)
			{
				mv.visitInsn(t == org.objectweb.asm.Type.DOUBLE ? 141 : t == org.objectweb.asm.Type.LONG ? 140 : 139);
				if (t != org.objectweb.asm.Type.DOUBLE && t != org.objectweb.asm.Type.LONG)
				{
					cast(org.objectweb.asm.Type.INT_TYPE, to);
				}
			}
			else if (f == org.objectweb.asm.Type.LONG)
			{
				mv.visitInsn(t == org.objectweb.asm.Type.DOUBLE ? 138 : t == org.objectweb.asm.Type.FLOAT ? 137 : 136);
				if (t != org.objectweb.asm.Type.DOUBLE && t != org.objectweb.asm.Type.FLOAT)
				{
					cast(org.objectweb.asm.Type.INT_TYPE, to);
				}
			}
			else
			{
				switch (t)
				{
					case org.objectweb.asm.Type.BYTE: mv.visitInsn(145); break;
					case org.objectweb.asm.Type.CHAR: mv.visitInsn(146); break;
					case org.objectweb.asm.Type.DOUBLE: mv.visitInsn(135); break;
					case org.objectweb.asm.Type.FLOAT: mv.visitInsn(134); break;
					case org.objectweb.asm.Type.LONG: mv.visitInsn(133); break;
					case org.objectweb.asm.Type.SHORT: mv.visitInsn(147); break;
				}
			}
		}

		public virtual org.objectweb.asm.Label newLabel()
		{
			return new org.objectweb.asm.Label();
		}

		public virtual void mark(org.objectweb.asm.Label label)
		{
			mv.visitLabel(label);
		}

		public virtual org.objectweb.asm.Label mark()
		{
			org.objectweb.asm.Label label = new org.objectweb.asm.Label();
			mv.visitLabel(label);
			return label;
		}

		/// <summary>Compares the two values of the given type on top of the stack and jumps if the
		/// comparison (EQ, NE, LT, GE, GT, LE) holds.</summary>
		public virtual void ifCmp(org.objectweb.asm.Type type, int mode, org.objectweb.asm.Label label)
		{
			switch (type.getSort())
			{
				case org.objectweb.asm.Type.LONG:
					mv.visitInsn(148);
					break;
				case org.objectweb.asm.Type.DOUBLE:
					mv.visitInsn(mode == GE || mode == GT ? 151 : 152);
					break;
				case org.objectweb.asm.Type.FLOAT:
					mv.visitInsn(mode == GE || mode == GT ? 149 : 150);
					break;
				case org.objectweb.asm.Type.ARRAY:
				case org.objectweb.asm.Type.OBJECT:
					if (mode == EQ)
					{
						mv.visitJumpInsn(165, label);
						return;
					}
					if (mode == NE)
					{
						mv.visitJumpInsn(166, label);
						return;
					}
					throw new java.lang.IllegalArgumentException("Bad comparison for type " + type);
				default:
					mv.visitJumpInsn(mode - EQ + 159, label);
					return;
			}
			mv.visitJumpInsn(mode, label);
		}

		public virtual void ifICmp(int mode, org.objectweb.asm.Label label)
		{
			ifCmp(org.objectweb.asm.Type.INT_TYPE, mode, label);
		}

		public virtual void ifZCmp(int mode, org.objectweb.asm.Label label)
		{
			mv.visitJumpInsn(mode, label);
		}

		public virtual void ifNull(org.objectweb.asm.Label label)
		{
			mv.visitJumpInsn(198, label);
		}

		public virtual void ifNonNull(org.objectweb.asm.Label label)
		{
			mv.visitJumpInsn(199, label);
		}

		public virtual void goTo(org.objectweb.asm.Label label)
		{
			mv.visitJumpInsn(167, label);
		}

		public virtual void tableSwitch(int[] keys, TableSwitchGenerator generator)
		{
			float density = keys.Length == 0 ? 0 : (float)keys.Length / (keys[keys.Length - 1] - keys[0] + 1);
			tableSwitch(keys, generator, density >= 0.5f);
		}

		/// <summary>Writes a switch on the int on top of the stack over the sorted keys; each case
		/// and the default are written by the generator, cases ending at a shared end label.</summary>
		public virtual void tableSwitch(int[] keys, TableSwitchGenerator generator, bool useTable)
		{
			org.objectweb.asm.Label defaultLabel = newLabel();
			org.objectweb.asm.Label endLabel = newLabel();
			// Unsorted keys are accepted here without a check, whereas the library throws
			// IllegalArgumentException when the keys are not in ascending order.
			if (keys.Length > 0)
			{
				int count = keys.Length;
				if (useTable)
				{
					int min = keys[0];
					int max = keys[count - 1];
					org.objectweb.asm.Label[] labels = new org.objectweb.asm.Label[max - min + 1];
					for (int i = 0; i < labels.Length; i++)
					{
						labels[i] = defaultLabel;
					}
					for (int i = 0; i < count; i++)
					{
						labels[keys[i] - min] = newLabel();
					}
					mv.visitTableSwitchInsn(min, max, defaultLabel, labels);
					for (int i = 0; i < labels.Length; i++)
					{
						if (labels[i] != defaultLabel)
						{
							mark(labels[i]);
							generator.generateCase(i + min, endLabel);
						}
					}
				}
				else
				{
					org.objectweb.asm.Label[] labels = new org.objectweb.asm.Label[count];
					for (int i = 0; i < count; i++)
					{
						labels[i] = newLabel();
					}
					mv.visitLookupSwitchInsn(defaultLabel, keys, labels);
					for (int i = 0; i < count; i++)
					{
						mark(labels[i]);
						generator.generateCase(keys[i], endLabel);
					}
				}
			}
			mark(defaultLabel);
			generator.generateDefault();
			mark(endLabel);
		}

		public virtual void returnValue()
		{
			mv.visitInsn(returnType.getOpcode(172));
		}

		public virtual void getStatic(org.objectweb.asm.Type owner, string name, org.objectweb.asm.Type type)
		{
			mv.visitFieldInsn(178, owner.getInternalName(), name, type.getDescriptor());
		}

		public virtual void putStatic(org.objectweb.asm.Type owner, string name, org.objectweb.asm.Type type)
		{
			mv.visitFieldInsn(179, owner.getInternalName(), name, type.getDescriptor());
		}

		public virtual void getField(org.objectweb.asm.Type owner, string name, org.objectweb.asm.Type type)
		{
			mv.visitFieldInsn(180, owner.getInternalName(), name, type.getDescriptor());
		}

		public virtual void putField(org.objectweb.asm.Type owner, string name, org.objectweb.asm.Type type)
		{
			mv.visitFieldInsn(181, owner.getInternalName(), name, type.getDescriptor());
		}

		private void invokeInsn(int opcode, org.objectweb.asm.Type type, Method method, bool isInterface)
		{
			string owner = type.getSort() == org.objectweb.asm.Type.ARRAY ? type.getDescriptor() : type.getInternalName();
			mv.visitMethodInsn(opcode, owner, method.getName(), method.getDescriptor(), isInterface);
		}

		public virtual void invokeVirtual(org.objectweb.asm.Type owner, Method method)
		{
			invokeInsn(182, owner, method, false);
		}

		public virtual void invokeConstructor(org.objectweb.asm.Type type, Method method)
		{
			invokeInsn(183, type, method, false);
		}

		public virtual void invokeStatic(org.objectweb.asm.Type owner, Method method)
		{
			invokeInsn(184, owner, method, false);
		}

		public virtual void invokeInterface(org.objectweb.asm.Type owner, Method method)
		{
			invokeInsn(185, owner, method, true);
		}

		public virtual void newInstance(org.objectweb.asm.Type type)
		{
			mv.visitTypeInsn(187, type.getInternalName());
		}

		public virtual void newArray(org.objectweb.asm.Type type)
		{
			switch (type.getSort())
			{
				case org.objectweb.asm.Type.BOOLEAN: mv.visitIntInsn(188, 4); break;
				case org.objectweb.asm.Type.CHAR: mv.visitIntInsn(188, 5); break;
				case org.objectweb.asm.Type.FLOAT: mv.visitIntInsn(188, 6); break;
				case org.objectweb.asm.Type.DOUBLE: mv.visitIntInsn(188, 7); break;
				case org.objectweb.asm.Type.BYTE: mv.visitIntInsn(188, 8); break;
				case org.objectweb.asm.Type.SHORT: mv.visitIntInsn(188, 9); break;
				case org.objectweb.asm.Type.INT: mv.visitIntInsn(188, 10); break;
				case org.objectweb.asm.Type.LONG: mv.visitIntInsn(188, 11); break;
				default: mv.visitTypeInsn(189, type.getInternalName()); break;
			}
		}

		public virtual void arrayLength()
		{
			mv.visitInsn(190);
		}

		public virtual void throwException()
		{
			mv.visitInsn(191);
		}

		public virtual void throwException(org.objectweb.asm.Type type, string message)
		{
			newInstance(type);
			dup();
			push(message);
			invokeConstructor(type, Method.getMethod("void <init> (String)"));
			throwException();
		}

		public virtual void checkCast(org.objectweb.asm.Type type)
		{
			if (!type.equals(org.objectweb.asm.Type.getObjectType("java/lang/Object")))
			{
				mv.visitTypeInsn(192, type.getSort() == org.objectweb.asm.Type.ARRAY ? type.getDescriptor() : type.getInternalName());
			}
		}

		public virtual void instanceOf(org.objectweb.asm.Type type)
		{
			mv.visitTypeInsn(193, type.getSort() == org.objectweb.asm.Type.ARRAY ? type.getDescriptor() : type.getInternalName());
		}

		public virtual void catchException(org.objectweb.asm.Label start, org.objectweb.asm.Label end, org.objectweb.asm.Type exception)
		{
			// The handler label is placed before visitTryCatchBlock is called, whereas the library
			// visits the try-catch block first and marks the handler after it.
			org.objectweb.asm.Label handler = mark();
			mv.visitTryCatchBlock(start, end, handler, exception == null ? null : exception.getInternalName());
		}

		public virtual void endMethod()
		{
			if ((access & org.objectweb.asm.Opcodes.ACC_ABSTRACT) == 0)
			{
				mv.visitMaxs(0, 0);
			}
			mv.visitEnd();
		}
	}
}
