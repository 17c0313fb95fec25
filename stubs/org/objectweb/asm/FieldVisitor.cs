// Stand-in for the bytecode library's FieldVisitor: receives the end of a field declaration.
namespace org.objectweb.asm
{
	public abstract class FieldVisitor : java.lang.Object
	{
		protected internal readonly int api;

		protected internal FieldVisitor fv;

		public FieldVisitor(int api) : this(api, null)
		{
		}

		public FieldVisitor(int api, FieldVisitor fv)
		{
			this.api = api;
			this.fv = fv;
		}

		public virtual void visitEnd()
		{
			fv?.visitEnd();
		}
	}
}
