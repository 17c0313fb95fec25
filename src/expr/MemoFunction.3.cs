/*
 * A user function that caches its results for each controller, keyed by a string built from the
 * argument values. A call first looks up the key in a map stored as controller user data. On a
 * miss it runs the normal function body, stores the result and returns it.
 */
using System;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.expr
{
	public class MemoFunction : UserFunction
	{
		private static string getCombinedKey(Sequence[] @params)
		{
			FastStringBuffer fastStringBuffer = new FastStringBuffer(256); 
			for (int i = 0; i < @params.Length; i++)
			{
				Sequence sequence = @params[i]; 
				SequenceIterator sequenceIterator = sequence.iterate(); 
				Item item;
				while ((item = sequenceIterator.next()) != null)
				{
					if (item is net.sf.saxon.om.NodeInfo)
					{
						net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)item; 
						nodeInfo.generateId(fastStringBuffer);
					}
					else
					{
						if (item is QNameValue)
						{
							fastStringBuffer.append(string.Concat("", net.sf.saxon.type.Type.displayTypeName(item))); 
							fastStringBuffer.append('/'); 
							fastStringBuffer.append(((QNameValue)item).getClarkName());
						}
						else
						{
							if (item is AtomicValue)
							{
								fastStringBuffer.append(string.Concat("", net.sf.saxon.type.Type.displayTypeName(item))); 
								fastStringBuffer.append('/'); 
								fastStringBuffer.append(item.getStringValueCS());
							}
							else
							{
								if (item is net.sf.saxon.om.Function)
								{
									fastStringBuffer.append(ikvm.runtime.Util.getClassFromObject(item).getName() + "@" + java.lang.System.identityHashCode(item));
								}
							}
						}
					}
					fastStringBuffer.append('\u0001');
				}
				fastStringBuffer.append('\u0002'); 
			}
			return fastStringBuffer.toString();
		}

		public MemoFunction()
		{
		}

		public override void computeEvaluationMode()
		{
			this.evaluationMode = ExpressionTool.eagerEvaluationMode(this.getBody());
		}

		public override bool isMemoFunction()
		{
			return true;
		}

		public override Sequence call(XPathContext context, Sequence[] actualArgs)
		{
			string combinedKey = MemoFunction.getCombinedKey(actualArgs); 
			net.sf.saxon.Controller controller = context.getController();
			// The cache belongs to this function and this controller, so separate transformations
			// never share entries.
			HashMap cache = (HashMap)controller.getUserData(this, "memo-function-cache");
			Sequence sequence = cache != null ? (Sequence)cache.get(combinedKey) : null;
			if (sequence != null)
			{
				return sequence;
			}
			sequence = base.call(context, actualArgs);
			// The map is created only on the first miss and is then registered, so later calls
			// find it.
			if (cache == null)
			{
				cache = new HashMap(32);
				controller.setUserData(this, "memo-function-cache", cache);
			}
			cache.put(combinedKey, sequence);
			return sequence;
		}
	}
}
