using com.weldelia.xsltextn.style;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.xsltextn
{
	/// <summary>
	/// Resolves the type-alias declarations of a stylesheet. An alias may name another alias
	/// declared later, so declarations are collected first and then resolved in rounds.
	/// </summary>
	public class TypeAliasManagerPE : TypeAliasManager
	{
		private java.util.List unresolved = new java.util.ArrayList();

		public override void processDeclaration(ComponentDeclaration declaration)
		{
			unresolved.add(declaration);
		}

		public override void processAllDeclarations(java.util.List topLevel)
		{
			bool progress = true;
			while (progress && !unresolved.isEmpty())
			{
				progress = false;
				java.util.Iterator iter = new java.util.ArrayList(unresolved).iterator();
				while (iter.hasNext())
				{
					ComponentDeclaration decl = (ComponentDeclaration)iter.next();
					SaxonTypeAlias alias = (SaxonTypeAlias)decl.getSourceElement();
					ItemType type = alias.tryToResolve();
					if (type != null)
					{
						registerTypeAlias(alias.getObjectName(), type);
						unresolved.remove(decl);
						progress = true;
					}
				}
			}
			// What is left refers to itself or to an unknown alias: it becomes item().
			java.util.Iterator rest = unresolved.iterator();
			while (rest.hasNext())
			{
				SaxonTypeAlias alias = (SaxonTypeAlias)((ComponentDeclaration)rest.next()).getSourceElement();
				registerTypeAlias(alias.getObjectName(), AnyItemType.getInstance());
			}
			unresolved.clear();
		}
	}
}
