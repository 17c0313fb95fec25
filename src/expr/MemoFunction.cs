using IKVM.Attributes;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;

namespace com.weldelia.expr
{
	/// <summary>A memo function is a function that caches the result of evaluation.</summary>
	/// <remarks>
	/// A memo function is a function that caches the result of evaluation. The cache
	/// may be local to a query, global to a process, or somewhere in between. In this release of
	/// Saxon, we make no guarantees about how long cached results will be retained, for example there
	/// is no bound on how much memory will be consumed.
	/// <p>The choice to make a function a memo function has no effect on the result of evaluating the function:
	/// the user-visible semantics is the same either way. But extensive use of memo-functions can be expected
	/// to deliver better performance in some cases, especially when the functions are doing database lookups.</p>
	/// <p>The default implementation of the cache is to use a simple <code>HashMap</code>, associating with each <code>Sequence</code>
	/// of actual parameter values a corresponding result sequence. This relies on the implementation of <code>hashCode()</code>
	/// and <code>equals()</code> for the list of values in the <code>Sequence</code>, which is not guaranteed to be perfect for
	/// all kinds of value. In effect subset of the rules for <code>fn:distinct-values</code>.</p>
	/// </remarks>
	public class MemoFunction : UserFunction
	{
		public override void computeEvaluationMode()
		{
			// Eager evaluation makes the body's result a fully evaluated value before it is stored
			// in the cache and handed to later callers.
			evaluator = ExpressionTool.eagerEvaluator(getBody());
		}

		public override bool isMemoFunction()
		{
			return true;
		}

		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")
		]
		/// <exception cref="XPathException"/>
		/// <summary>Call the function.</summary>
		/// <remarks>
		/// Call the function. If the function returns a document node, this must be copied, because of the rule that newly
		/// constructed nodes must not get into the stack frame of the caller. This is done by wrapping the function call in a
		/// <code>DocumentInstr</code> instruction.
		/// <p>
		/// Extra rule for memo-functions: the returned result may be retrieved from a cache rather than being computed
		/// afresh.
		/// </p>
		/// </remarks>
		/// <param name="context">The execution context of the calling function</param>
		/// <param name="actualArgs">The values to be supplied as parameters</param>
		/// <returns>The result of the function evaluation</returns>
		/// <exception cref="XPathException">if a dynamic evaluation error occurs during the function execution</exception>
		public override Sequence call(XPathContext context, Sequence[] actualArgs)
		{
			// Arguments are encoded as a string so that calls with equal argument values map to
			// the same cache entry.
			string key = getCombinedKey(actualArgs);
			// see whether the result is already cached
			Controller controller = context.getController();
			// The cache belongs to the Controller, so results are kept for one run only; it is
			// created on the first miss.
			HashMap cache = (HashMap)controller.getUserData(this, "memo-function-cache");
			Sequence result = cache != null ? (Sequence)cache.get(key) : null;
			if (result != null) {
				return result;
			}
			else {
				// no cached value was found, compute one afresh
				result = base.call(context, actualArgs);
				// and save it for next time
				if (cache == null) {
					cache = new HashMap(32);
					controller.setUserData(this, "memo-function-cache", cache);
				}
				cache.put(key, result);
				return result;
			}
		}

		/// <exception cref="XPathException"/>
		private static string getCombinedKey(Sequence[] sequences)
		{
			FastStringBuffer fsb = new FastStringBuffer(256);
			foreach (Sequence seq in sequences)
			{
				SequenceIterator iter = seq.iterate();
				Item item;
				while ((item = iter.next()) != null)
				{
					if (item is NodeInfo)
					{
						NodeInfo node = (NodeInfo)item;
						// Nodes are keyed by their generated id, so only the same node matches,
						// not an equal copy.
						node.generateId(fsb);
					}
					else
					{
						if (item is QNameValue)
						{
							// The type name keeps values apart whose strings agree, such as the
							// string "1" and the integer 1.
							fsb.append(Type.displayTypeName(item));
							fsb.append('/');
							// The Clark name holds the namespace URI and local name, so QNames
							// differing only in prefix share a key.
							fsb.append(((QNameValue)item).getClarkName());
						}
						else
						{
							if (item is AtomicValue)
							{
								fsb.append(Type.displayTypeName(item));
								fsb.append('/');
								fsb.append(item.getStringValueCS());
							}
							else
							{
								if (item is Function)
								{
									// Function items are keyed by class and identity hash, so only
									// the same instance matches.
									fsb.append(item.GetType().FullName + "@" + java.lang.System.identityHashCode(item));
								}
							}
						}
					}
					// Separators mark where each item and each argument ends, so the arguments
					// (1),() and (),(1) give different keys.
					fsb.append('\u0001');
				}
				fsb.append('\u0002');
			}
			return fsb.toString();
		}
	}
}
