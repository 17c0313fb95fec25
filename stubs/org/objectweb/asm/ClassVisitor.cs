// Stand-in for the bytecode library's ClassVisitor: receives the parts of a class and passes them
// on to the visitor it wraps, if any.
namespace org.objectweb.asm
{
	public abstract class ClassVisitor : java.lang.Object
	{
		protected internal readonly int api;

		protected internal ClassVisitor cv;

		public ClassVisitor(int api) : this(api, null)
		{
		}

		public ClassVisitor(int api, ClassVisitor cv)
		{
			this.api = api;
			this.cv = cv;
		}

		public virtual void visit(int version, int access, string name, string signature, string superName, string[] interfaces)
		{
			cv?.visit(version, access, name, signature, superName, interfaces);
		}

		public virtual void visitSource(string source, string debug)
		{
			cv?.visitSource(source, debug);
		}

		public virtual FieldVisitor visitField(int access, string name, string descriptor, string signature, object value)
		{
			return cv?.visitField(access, name, descriptor, signature, value);
		}

		public virtual MethodVisitor visitMethod(int access, string name, string descriptor, string signature, string[] exceptions)
		{
			return cv?.visitMethod(access, name, descriptor, signature, exceptions);
		}

		public virtual void visitEnd()
		{
			cv?.visitEnd();
		}
	}
}
