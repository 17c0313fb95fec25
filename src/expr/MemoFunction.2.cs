/*
 * Caches a user function's results per controller, keyed by a string built from the argument
 * values. call looks that key up in a map kept as controller user data; on a miss it runs the
 * function through the base class and records the result. getCombinedKey gives equal keys to
 * argument lists with the same items in the same order.
 */
using ikvm.@internal;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.expr
{
	public partial class MemoFunction : UserFunction
	{
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			39, 139, 115, 137, 111, 105, 105, 104, 110, 127,
			7, 104, 119, 105, 127, 7, 104, 127, 11, 105,
			159, 24, 140, 231, 44, 233, 86
		})]
		private static string getCombinedKey(Sequence[] args)
		{
			FastStringBuffer cb = new FastStringBuffer(256);
			Sequence[] array = args;
			for (int i = 0; i < array.Length; i++)
			{
				Sequence val = array[i];
				global::net.sf.saxon.om.SequenceIterator iterator = val.iterate();
				for (;;)
				{
					global::net.sf.saxon.om.Item item;
					if ((item = iterator.next()) != null)
					{
						// Nodes are keyed by generated id, so separate nodes with identical
						// content stay distinct.
						if (item is NodeInfo)
						{
							NodeInfo node = (NodeInfo)item;
							node.generateId(cb);
						}
						else if (item is QNameValue)
						{
							// QNames are tested before the general atomic case, so they are keyed
							// by type name and Clark name rather than by string value.
							cb.append(new StringBuilder().append("").append(Type.displayTypeName(item)).toString());
							cb.append('/');
							cb.append(((QNameValue)item).getClarkName());
						}
						else if (item is AtomicValue)
						{
							cb.append(new StringBuilder().append("").append(Type.displayTypeName(item)).toString());
							cb.append('/');
							cb.append(item.getStringValueCS());
						}
						else if (item is global::net.sf.saxon.om.Function)
						{
							// Function items are keyed by class name and identity hash rather than
							// by content.
							cb.append(new StringBuilder().append(((global::java.lang.Object)item).getClass().getName()).append("@").append(global::java.lang.System.identityHashCode(item)).toString());
						}
						cb.append('\u0001');
						continue;
					}
					break;
				}
				cb.append('\u0002');
			}
			return cb.toString();
		}

		[LineNumberTable(new byte[]
		{
			159, 170, 113
		})]
		public override void computeEvaluationMode()
		{
			this.evaluationMode = ExpressionTool.eagerEvaluationMode(this.getBody());
		}

		public override bool isMemoFunction()
		{
			return true;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			9, 103, 103, 114, 115, 99, 162, 169, 99, 104,
			141, 137
		})]
		public override Sequence call(XPathContext context, Sequence[] actualArgs)
		{
			string combinedKey = MemoFunction.getCombinedKey(actualArgs);
			global::net.sf.saxon.Controller controller = context.getController();
			// The map is per controller and per function, and it is created below on the first
			// miss.
			HashMap hashMap = (HashMap)controller.getUserData(this, "memo-function-cache");
			Sequence val = (hashMap != null) ? ((Sequence)hashMap.get(combinedKey)) : null;
			if (val != null)
			{
				return val;
			}
			val = base.call(context, actualArgs);
			if (hashMap == null)
			{
				hashMap = new HashMap(32);
				controller.setUserData(this, "memo-function-cache", hashMap);
			}
			hashMap.put(combinedKey, val);
			return val;
		}

		[LineNumberTable(21)]
		public MemoFunction()
		{
		}
	}
}
