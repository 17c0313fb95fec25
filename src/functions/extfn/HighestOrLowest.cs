/*
 * Returns the items of a sequence whose key is greatest, or least when the function's local name
 * is lowest, and keeps every tied item in input order. The key is the first item of the key
 * function's result, or of fn:data when only one argument is given. Keys are compared under the
 * default collation. Items whose key is empty or NaN are left out, and keys that are non-atomic,
 * unordered or mutually incomparable raise errors.
 */
namespace com.weldelia.functions.extfn
{
	using System.Runtime.CompilerServices;
	using IKVM.Attributes;
	using IKVM.Runtime;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.sort;
	using global::net.sf.saxon.functions;
	using global::net.sf.saxon.lib;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.trans;
	using global::net.sf.saxon.type;
	using global::net.sf.saxon.value;

	public class HighestOrLowest : net.sf.saxon.functions.SystemFunction
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(29)]
		public HighestOrLowest()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			1, 135, 101, 144, 141, 103, 98, 103, 115, 100,
			127, 12, 108, 136, 106, 119, 142, 138, 111, 101,
			127, 6, 105, 103, 105, 144, 191, 15, 110, 105,
			114, 159, 22, 105, 133, 111, 127, 18, 108, 104,
			104, 136, 99, 106, 200, 223, 29, 226, 61, 97,
			112, 159, 15, 101, 103, 106, 101, 100, 202, 101
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			global::net.sf.saxon.Configuration configuration = context.getConfiguration();
			// With one argument, fn:data with arity 1 is the key function. With two arguments, the
			// head of the second argument is used.
			global::net.sf.saxon.om.Function keyFunction = ((arguments.Length != 2) ? configuration.makeSystemFunction("data", 1) : ((global::net.sf.saxon.om.Function)(object)arguments[1].head()));
			// This single-slot argument array is reused for every call to the key function, and
			// each pass of the loop overwrites slot 0.
			global::net.sf.saxon.om.Sequence[] sequenceArray = new global::net.sf.saxon.om.Sequence[1];
			global::net.sf.saxon.value.AtomicValue bestKey = null;
			global::java.util.ArrayList arrayList = new global::java.util.ArrayList();
			// String keys are compared under the default collation of the static context. If the
			// configuration does not know that collation, FOCH0002 is raised before any item is
			// read.
			global::net.sf.saxon.lib.StringCollator collation = configuration.getCollation(getRetainedStaticContext().getDefaultCollationName());
			if (collation == null)
			{
				XPathException exception = new XPathException("Unknown collation " + getRetainedStaticContext().getDefaultCollationName());
				exception.setErrorCode("FOCH0002");
				throw ByteCodeHelper.MapException<XPathException>(exception, ByteCodeHelper.MapFlags.NoRemap);
			}
			AtomicComparer comparer = new GenericAtomicComparer(collation, context);
			if (getFunctionName().getLocalPart().Equals("lowest"))
			{
				// Reversing the comparer lets one loop serve both functions: comparison > 0 always
				// means the new key beats the current best, which is higher for highest and lower
				// for lowest.
				comparer = new DescendingComparer(comparer);
			}
			global::net.sf.saxon.om.SequenceIterator sequenceIterator = arguments[0].iterate();
			global::net.sf.saxon.om.Item item;
			while ((item = sequenceIterator.next()) != null)
			{
				sequenceArray[0] = item;
				global::net.sf.saxon.om.Sequence sequence = SystemFunction.dynamicCall(keyFunction, context, sequenceArray);
				global::net.sf.saxon.om.Item head = sequence.head();
				// Items whose key function returns an empty sequence are skipped, and any result
				// items after the first are ignored.
				if (head == null)
				{
					continue;
				}
				if (!(head is global::net.sf.saxon.value.AtomicValue))
				{
					string message = "Result of function supplied as second argument to " + getFunctionName().getDisplayName() + " must be an atomic value";
					string errorCode = "XPTY0004";
					java.lang.Throwable.suppressFillInStackTrace();
					throw new XPathException(message, errorCode);
				}
				global::net.sf.saxon.value.AtomicValue key = (global::net.sf.saxon.value.AtomicValue)(object)sequence.head();
				// Untyped keys, such as the result of data on unvalidated nodes, are converted to
				// xs:double with the configuration's string-to-double rules, so they are compared
				// as numbers rather than as strings.
				if (key is UntypedAtomicValue)
				{
					global::net.sf.saxon.type.StringToDouble stringToDoubleConverter = context.getConfiguration().getConversionRules().getStringToDoubleConverter();
					global::net.sf.saxon.value.DoubleValue.__clinit();
					key = new DoubleValue(stringToDoubleConverter.stringToNumber(key.getStringValueCS()));
				}
				// NaN keys are dropped rather than compared.
				if (key.isNaN())
				{
					continue;
				}
				// Keys of a type with no ordering cannot be ranked, so they raise FORG0006 as a
				// type error.
				if (!key.getPrimitiveType().isOrdered(false))
				{
					XPathException exception = new XPathException("Type " + key.getPrimitiveType() + " is not an ordered type");
					exception.setErrorCode("FORG0006");
					exception.setIsTypeError(true);
					exception.setXPathContext(context);
					throw ByteCodeHelper.MapException<XPathException>(exception, ByteCodeHelper.MapFlags.NoRemap);
				}
				// The first usable key becomes the best so far, and its item starts the result
				// list.
				if (bestKey == null)
				{
					arrayList.add(item);
					bestKey = key;
				}
				else
				{
					int comparison;
					try
					{
						comparison = comparer.compareAtomicValues(key, bestKey);
					}
					catch (System.Exception exception)
					{
						// Only a ClassCastException from the comparison is turned into FORG0006.
						// Any other exception is rethrown unchanged.
						if (ByteCodeHelper.MapException<global::java.lang.ClassCastException>(exception, ByteCodeHelper.MapFlags.Unused) == null)
						{
							throw;
						}
						string message = "Keys computed for " + getFunctionName().getDisplayName() + " are not comparable";
						string errorCode = "FORG0006";
						java.lang.Throwable.suppressFillInStackTrace();
						throw new XPathException(message, errorCode);
					}
					// Example for highest with keys 3, 5, 5, 2 on items a, b, c, d: after a the
					// list is [a], then 5 beats 3 and the list becomes [b]. The tie adds c, and 2
					// loses and is ignored, so the result is (b, c).
					if (comparison > 0)
					{
						arrayList.clear();
						arrayList.add(item);
						bestKey = key;
					}
					else if (comparison == 0)
					{
						arrayList.add(item);
					}
				}
			}
			// An empty input, or one in which every key was empty or NaN, gives an empty sequence.
			return new SequenceExtent(arrayList);
		}
	}
}
