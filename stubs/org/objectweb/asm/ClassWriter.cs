// Stand-in for the bytecode library's ClassWriter: builds a real class file (constant pool,
// fields, methods with their Code, Exceptions and LineNumberTable attributes, SourceFile) from the
// visits it gets. It computes max stack and max locals; it writes no stack-map frames, which class
// files of version 49 do not need.
using System.Collections.Generic;

namespace org.objectweb.asm
{
	public class ClassWriter : ClassVisitor
	{
		public const int COMPUTE_MAXS = 1;

		public const int COMPUTE_FRAMES = 2;

		private readonly int flags;

		private int version;

		private int access;

		private int thisClass;

		private int superClass;

		private int[] interfaces = new int[0];

		private int sourceFile;

		private readonly Dictionary<string, int> constants = new Dictionary<string, int>();

		private readonly Bytes pool = new Bytes();

		private int poolCount = 1;

		private readonly List<Bytes> fields = new List<Bytes>();

		private readonly List<MethodWriter> methods = new List<MethodWriter>();

		public static void __clinit()
		{
		}

		public ClassWriter(int flags) : base(Opcodes.ASM5)
		{
			this.flags = flags;
		}

		/// <summary>
		/// The signature is dropped, while ASM writes it as a Signature attribute.
		/// </summary>
		public override void visit(int version, int access, string name, string signature, string superName, string[] interfaces)
		{
			this.version = version;
			this.access = access;
			thisClass = newClass(name);
			superClass = superName == null ? 0 : newClass(superName);
			if (interfaces != null)
			{
				this.interfaces = new int[interfaces.Length];
				for (int i = 0; i < interfaces.Length; i++)
				{
					this.interfaces[i] = newClass(interfaces[i]);
				}
			}
		}

		/// <summary>
		/// The debug string is ignored, while ASM writes it as a SourceDebugExtension attribute.
		/// </summary>
		public override void visitSource(string source, string debug)
		{
			if (source != null)
			{
				sourceFile = newUTF8(source);
			}
		}

		public override FieldVisitor visitField(int access, string name, string descriptor, string signature, object value)
		{
			Bytes f = new Bytes();
			f.u2(access).u2(newUTF8(name)).u2(newUTF8(descriptor));
			if (value != null)
			{
				f.u2(1).u2(newUTF8("ConstantValue")).u4(2).u2(newConst(value));
			}
			else
			{
				f.u2(0);
			}
			fields.Add(f);
			return new FieldWriter();
		}

		public override MethodVisitor visitMethod(int access, string name, string descriptor, string signature, string[] exceptions)
		{
			MethodWriter m = new MethodWriter(this, access, name, descriptor, exceptions, flags != 0);
			methods.Add(m);
			return m;
		}

		public override void visitEnd()
		{
		}

		public virtual byte[] toByteArray()
		{
			// The body is built first, since writing it adds constants to the pool.
			Bytes body = new Bytes();
			body.u2(access).u2(thisClass).u2(superClass).u2(interfaces.Length);
			foreach (int i in interfaces)
			{
				body.u2(i);
			}
			body.u2(fields.Count);
			foreach (Bytes f in fields)
			{
				body.append(f);
			}
			body.u2(methods.Count);
			foreach (MethodWriter m in methods)
			{
				m.write(body);
			}
			if (sourceFile != 0)
			{
				body.u2(1).u2(newUTF8("SourceFile")).u4(2).u2(sourceFile);
			}
			else
			{
				body.u2(0);
			}
			Bytes b = new Bytes();
			b.u4(unchecked((int)0xCAFEBABE)).u2(version >> 16).u2(version & 0xFFFF);
			return b.u2(poolCount).append(pool).append(body).toArray();
		}

		private int entry(string key, int slots, global::System.Action<Bytes> write)
		{
			int index;
			if (!constants.TryGetValue(key, out index))
			{
				index = poolCount;
				write(pool);
				poolCount += slots;
				constants[key] = index;
			}
			return index;
		}

		public virtual int newUTF8(string value)
		{
			return entry("1|" + value, 1, p => p.u1(1).utf8(value));
		}

		public virtual int newClass(string internalName)
		{
			int name = newUTF8(internalName);
			return entry("7|" + internalName, 1, p => p.u1(7).u2(name));
		}

		public virtual int newNameType(string name, string descriptor)
		{
			int n = newUTF8(name);
			int d = newUTF8(descriptor);
			return entry("12|" + name + "|" + descriptor, 1, p => p.u1(12).u2(n).u2(d));
		}

		public virtual int newField(string owner, string name, string descriptor)
		{
			int c = newClass(owner);
			int nt = newNameType(name, descriptor);
			return entry("9|" + owner + "|" + name + "|" + descriptor, 1, p => p.u1(9).u2(c).u2(nt));
		}

		public virtual int newMethod(string owner, string name, string descriptor, bool isInterface)
		{
			int c = newClass(owner);
			int nt = newNameType(name, descriptor);
			int tag = isInterface ? 11 : 10;
			return entry(tag + "|" + owner + "|" + name + "|" + descriptor, 1, p => p.u1(tag).u2(c).u2(nt));
		}

		/// <summary>Adds an Integer, Float, Long, Double, String or Type constant.</summary>
		public virtual int newConst(object value)
		{
			switch (value)
			{
				case int i:
					return entry("3|" + i, 1, p => p.u1(3).u4(i));
				case bool z:
					return newConst(z ? 1 : 0);
				case char c:
					return newConst((int)c);
				case short s:
					return newConst((int)s);
				case byte y:
					return newConst((int)y);
				case float f:
					int fb = global::System.BitConverter.SingleToInt32Bits(f);
					return entry("4|" + fb, 1, p => p.u1(4).u4(fb));
				case long l:
					return entry("5|" + l, 2, p => p.u1(5).u4((int)(l >> 32)).u4((int)l));
				case double d:
					long db = global::System.BitConverter.DoubleToInt64Bits(d);
					return entry("6|" + db, 2, p => p.u1(6).u4((int)(db >> 32)).u4((int)db));
				case string str:
					int u = newUTF8(str);
					return entry("8|" + str, 1, p => p.u1(8).u2(u));
				case Type t:
					// A method type becomes a class constant here, while ASM writes a MethodType
					// constant.
					return newClass(t.getSort() == Type.OBJECT ? t.getInternalName() : t.getDescriptor());
				default:
					throw new global::java.lang.IllegalArgumentException("value " + value);
			}
		}

		/// <summary>A growing array of bytes, written big-endian as class files are.</summary>
		internal sealed class Bytes
		{
			private byte[] data = new byte[64];

			internal int length;

			private void ensure(int n)
			{
				if (length + n > data.Length)
				{
					global::System.Array.Resize(ref data, global::System.Math.Max(data.Length * 2, length + n));
				}
			}

			internal Bytes u1(int v)
			{
				ensure(1);
				data[length++] = (byte)v;
				return this;
			}

			internal Bytes u2(int v)
			{
				return u1(v >> 8).u1(v);
			}

			internal Bytes u4(int v)
			{
				return u2(v >> 16).u2(v);
			}

			internal void put2(int at, int v)
			{
				data[at] = (byte)(v >> 8);
				data[at + 1] = (byte)v;
			}

			internal void put4(int at, int v)
			{
				put2(at, v >> 16);
				put2(at + 2, v);
			}

			internal Bytes append(Bytes b)
			{
				ensure(b.length);
				global::System.Array.Copy(b.data, 0, data, length, b.length);
				length += b.length;
				return this;
			}

			/// <summary>Writes a string in the modified UTF-8 of class files, after its length.</summary>
			internal Bytes utf8(string s)
			{
				Bytes b = new Bytes();
				foreach (char c in s)
				{
					if (c >= 1 && c <= 0x7F)
					{
						b.u1(c);
					}
					else if (c <= 0x7FF)
					{
						b.u1(0xC0 | (c >> 6)).u1(0x80 | (c & 0x3F));
					}
					else
					{
						b.u1(0xE0 | (c >> 12)).u1(0x80 | ((c >> 6) & 0x3F)).u1(0x80 | (c & 0x3F));
					}
				}
				// A string longer than 65535 bytes is not rejected here, unlike ASM, which throws.
				return u2(b.length).append(b);
			}

			internal byte[] toArray()
			{
				byte[] result = new byte[length];
				global::System.Array.Copy(data, result, length);
				return result;
			}
		}

		private sealed class FieldWriter : FieldVisitor
		{
			internal FieldWriter() : base(Opcodes.ASM5)
			{
			}
		}
	}
}
