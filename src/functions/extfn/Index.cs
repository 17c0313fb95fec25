/*
 * Builds an index map from a sequence. Each item is passed to the supplied function, the result is
 * atomized, and every atomic value it yields becomes a key that points back to that item. Items
 * that share a key are gathered under it in input order. The second argument must be a function
 * item, otherwise an XPathException is raised.
 */
namespace com.weldelia.functions.extfn
{
	using System.Runtime.CompilerServices;
	using java.util;
	using IKVM.Attributes;
	using IKVM.Runtime;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.functions;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.query;
	using global::net.sf.saxon.ma.map;
	using global::net.sf.saxon.trans;
	using global::net.sf.saxon.tree.iter;
	using global::net.sf.saxon.value;

	public class Index : net.sf.saxon.functions.SystemFunction
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 176, 105, 122, 112, 107, 103, 102, 103, 138,
			111, 101, 106, 142, 116, 106, 100, 109, 105, 144,
			103, 111, 111, 144, 101, 101, 130, 108, 104
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			global::net.sf.saxon.om.Item item = arguments[1].head();
			// An external object holding a prepared expression gets its own message, which says
			// that a function is expected instead.
			if (item is global::net.sf.saxon.value.ExternalObject && ((global::net.sf.saxon.value.ExternalObject)(object)item).getObject() is Evaluate.PreparedExpression)
			{
				string message = "The function saxon:index() has changed to expect a function as its second argument";
				java.lang.Throwable.suppressFillInStackTrace();
				throw new XPathException(message);
			}
			if (item is global::net.sf.saxon.om.Function)
			{
				global::net.sf.saxon.om.Function function = (global::net.sf.saxon.om.Function)(object)item;
				// The map is filled in place with initialPut while the index is built, and it is
				// then returned as the result.
				HashTrieMap hashTrieMap = new HashTrieMap();
				// This one-slot argument array is reused for every call, and slot 0 is overwritten
				// for each item.
				global::net.sf.saxon.om.Sequence[] args = SequenceTool.makeSequenceArray(1);
				global::net.sf.saxon.om.SequenceIterator sequenceIterator = arguments[0].iterate();
				global::net.sf.saxon.om.Item indexedItem;
				while ((indexedItem = sequenceIterator.next()) != null)
				{
					args[0] = indexedItem;
					// Because the function's result is atomized, a node result is indexed by its
					// typed value, and a result with several items indexes the same item under
					// each key.
					AtomizingIterator atomizingIterator = new AtomizingIterator(SystemFunction.dynamicCall(function, context, args).iterate());
					global::net.sf.saxon.value.AtomicValue key;
					while ((object)(key = (global::net.sf.saxon.value.AtomicValue)((SequenceIterator)atomizingIterator).next()) != null)
					{
						global::net.sf.saxon.om.GroundedValue existing = hashTrieMap.get(key);
						// The first item for a key is stored as it is, a second item turns the
						// entry into a Chain of both, and later items are appended. For example,
						// items a, b and c all keyed "x" end up as the chain (a, b, c). If one
						// item's result repeats a key, that item is added again under it.
						if (existing == null)
						{
							hashTrieMap.initialPut(key, indexedItem);
						}
						else if (existing is Chain)
						{
							((Chain)(object)existing).append(indexedItem);
						}
						else
						{
							ArrayList arrayList = new ArrayList();
							arrayList.add((object)((global::net.sf.saxon.om.Sequence)existing).materialize());
							arrayList.add((object)((GroundedValue)(object)indexedItem).materialize());
							hashTrieMap.initialPut(key, new Chain(arrayList));
						}
					}
				}
				return hashTrieMap;
			}
			// Reached whenever the head of the second argument is not a function, including when
			// the second argument is empty.
			XPathException exception = new XPathException("Second argument of saxon:index must be a function item");
			exception.setXPathContext(context);
			throw ByteCodeHelper.MapException<XPathException>(exception, ByteCodeHelper.MapFlags.NoRemap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(19)]
		public Index()
		{
		}
	}
}
