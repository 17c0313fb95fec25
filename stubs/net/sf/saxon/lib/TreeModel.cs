// Stand-in for the base engine's TreeModel: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class TreeModel : java.lang.Object
	{
		public static readonly TreeModel LINKED_TREE = new TreeModel(1);

		public static readonly TreeModel TINY_TREE = new TreeModel(0);

		private readonly int symbolicValue;

		protected internal TreeModel(int symbolicValue)
		{
			this.symbolicValue = symbolicValue;
		}

		public virtual int getSymbolicValue()
		{
			return symbolicValue;
		}
	}
}
