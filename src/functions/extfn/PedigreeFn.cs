/*
 * Describes where a pedigree-tagged value came from, as a map of its container, position and key,
 * or as an empty sequence when the argument is not a PedigreeValue.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.xsltextn.pedigree;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	[SourceFile("PedigreeFn.java")]
	public class PedigreeFn : SystemFunction
	{
		[LineNumberTable(new byte[]
		{
			159, 176, 105, 107, 102, 108, 104, 150, 105, 153, 
			104, 145, 137
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/ZeroOrOne<Lnet/sf/saxon/ma/map/MapItem;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			Item item = arguments[0].head();
			if (item is PedigreeValue)
			{
				DictionaryMap dictionaryMap = new DictionaryMap();
				com.weldelia.xsltextn.pedigree.Pedigree pedigree = ((PedigreeValue)(object)item).getPedigree();
				// Each entry is added only when its value is present, so the map may be empty.
				if (pedigree.getContainer() != null)
				{
					dictionaryMap.initialPut("container", (Item)(object)pedigree.getContainer());
				}
				if (pedigree.getIndex() != -1)
				{
					// The stored index is zero-based, with -1 meaning none; the map reports it
					// one-based, so a stored 0 becomes 1.
					dictionaryMap.initialPut("index", Int64Value.makeIntegerValue((long)(pedigree.getIndex() + 1)));
				}
				if ((object)pedigree.getKey() != null)
				{
					dictionaryMap.initialPut("key", pedigree.getKey());
				}
				return new ZeroOrOne(dictionaryMap);
			}
			return ZeroOrOne.empty();
		}

		[LineNumberTable(31)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PedigreeFn()
		{
		}
	}
}
