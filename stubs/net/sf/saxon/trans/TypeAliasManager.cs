// Stand-in for the base engine's TypeAliasManager: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class TypeAliasManager : java.lang.Object
	{
		public virtual void processDeclaration(net.sf.saxon.style.ComponentDeclaration componentDeclaration0)
		{
		}

		private readonly java.util.HashMap aliases = new java.util.HashMap();

		public virtual void processAllDeclarations(java.util.List topLevel)
		{
		}

		public virtual void registerTypeAlias(net.sf.saxon.om.StructuredQName name, net.sf.saxon.type.ItemType type)
		{
			aliases.put(name, type);
		}

		public virtual net.sf.saxon.type.ItemType getItemType(net.sf.saxon.om.StructuredQName name)
		{
			return (net.sf.saxon.type.ItemType)aliases.get(name);
		}
	}
}
