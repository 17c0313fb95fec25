// Stand-in for the bytecode library's LocalVariablesSorter: hands out new local variable slots
// after the arguments and keeps their types. Slots are used as given, without renumbering.
namespace org.objectweb.asm.commons
{
	public class LocalVariablesSorter : org.objectweb.asm.MethodVisitor
	{
		protected internal readonly int firstLocal;

		protected internal int nextLocal;

		private readonly global::System.Collections.Generic.Dictionary<int, org.objectweb.asm.Type> localTypes = new global::System.Collections.Generic.Dictionary<int, org.objectweb.asm.Type>();

		public LocalVariablesSorter(int access, string descriptor, org.objectweb.asm.MethodVisitor mv) : this(org.objectweb.asm.Opcodes.ASM5, access, descriptor, mv)
		{
		}

		protected internal LocalVariablesSorter(int api, int access, string descriptor, org.objectweb.asm.MethodVisitor mv) : base(api, mv)
		{
			nextLocal = (access & org.objectweb.asm.Opcodes.ACC_STATIC) != 0 ? 0 : 1;
			foreach (org.objectweb.asm.Type t in org.objectweb.asm.Type.getArgumentTypes(descriptor))
			{
				nextLocal += t.getSize();
			}
			firstLocal = nextLocal;
		}

		public virtual int newLocal(org.objectweb.asm.Type type)
		{
			int local = nextLocal;
			nextLocal += type.getSize();
			setLocalType(local, type);
			return local;
		}

		/// <summary>
		/// Stores the type for localType; in the library setLocalType is an empty hook for
		/// subclasses to override.
		/// </summary>
		protected internal virtual void setLocalType(int local, org.objectweb.asm.Type type)
		{
			localTypes[local] = type;
		}

		internal org.objectweb.asm.Type localType(int local)
		{
			org.objectweb.asm.Type type;
			if (!localTypes.TryGetValue(local, out type))
			{
				throw new java.lang.IllegalArgumentException("local (" + local + ") was not allocated by newLocal");
			}
			return type;
		}
	}
}
