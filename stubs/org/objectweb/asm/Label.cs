// Stand-in for the bytecode library's Label: a position in a method's code, bound when it is
// visited; jumps written before that are patched then.
namespace org.objectweb.asm
{
	public class Label : java.lang.Object
	{
		public object info;

		internal int position = -1;

		// Each entry: offset of the jump instruction, offset of its branch field, and the field's
		// width in bytes (2 or 4).
		internal global::System.Collections.Generic.List<int[]> forwardReferences = new global::System.Collections.Generic.List<int[]>();

		public virtual int getOffset()
		{
			if (position < 0)
			{
				throw new global::java.lang.IllegalStateException("Label offset position has not been resolved yet");
			}
			return position;
		}

		public override string toString()
		{
			return "L" + global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
	}
}
