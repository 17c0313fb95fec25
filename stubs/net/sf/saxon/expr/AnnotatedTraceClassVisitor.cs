// Stand-in for the base engine's AnnotatedTraceClassVisitor: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class AnnotatedTraceClassVisitor : java.lang.Object
	{
		public AnnotatedTraceClassVisitor()
		{
		}

		public AnnotatedTraceClassVisitor(global::org.objectweb.asm.ClassWriter classWriter0, global::java.io.PrintWriter printWriter1)
		{
		}
	}
}
