/*
 * Runs an already compiled XQuery, passed in as an external object, and returns its result as a
 * lazy sequence. `call` builds a dynamic context for the query from the optional second argument,
 * or from the caller's context item. It then turns nodes from the optional third argument into
 * external parameters, using each node's name as the parameter name and its atomized typed value
 * as the parameter value.
 */
using System;
using System.Runtime.CompilerServices;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	public class QueryFn : net.sf.saxon.functions.SystemFunction
	{
		[LineNumberTable(18), MethodImpl(MethodImplOptions.NoInlining)]
		public QueryFn() : base()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 184, 110, 99, 130,
			108, 140, 101, 105, 99,
			199, 98, 103, 99, 204,
			104, 138, 111, 108, 191,
			9, 105, 121, 133, 148,
			105, 100, 133, 105, 116,
			162, 240, 69, 208
		}), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;"), MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			ExternalObject externalObject = (ExternalObject)arguments[0].head();
			if (externalObject == null)
			{
				// An empty first argument gives a null result and no query is run.
				return null;
			}
			XQueryExpression xqueryExpression = (XQueryExpression)externalObject.getObject();
			DynamicQueryContext dynamicQueryContext = new DynamicQueryContext(context.getConfiguration());
			// With two or more arguments, the second argument alone decides the context item. If
			// it is empty, the query runs with no context item, even when the caller has one.
			if (arguments.Length >= 2)
			{
				net.sf.saxon.om.Item item = arguments[1].head();
				if (item != null)
				{
					dynamicQueryContext.setContextItem(item);
				}
			}
			else
			{
				// With only one argument, the caller's context item, if any, is passed through to
				// the query.
				net.sf.saxon.om.Item contextItem = context.getContextItem();
				if (contextItem != null)
				{
					dynamicQueryContext.setContextItem(context.getContextItem());
				}
			}
			if (arguments.Length == 3)
			{
				net.sf.saxon.om.SequenceIterator sequenceIterator = arguments[2].iterate();
				net.sf.saxon.om.Item param;
				while ((param = sequenceIterator.next()) != null)
				{
					if (!(param is NodeInfo))
					{
						throw new XPathException("Parameters passed to saxon:query() must be nodes");
					}
					int nodeKind = ((NodeInfo)param).getNodeKind();
					// Element and attribute nodes each become one parameter. For example, an
					// attribute `limit="5"` sets parameter `limit` to its typed value.
					if (nodeKind == net.sf.saxon.type.Type.ELEMENT || nodeKind == net.sf.saxon.type.Type.ATTRIBUTE)
					{
						AtomicSequence typedValue = param.atomize();
						dynamicQueryContext.setParameter(NameOfNode.makeName((NodeInfo)param).getStructuredQName(), typedValue);
					}
					else if (nodeKind == net.sf.saxon.type.Type.DOCUMENT)
					{
						// A document node is unpacked one level: each element child becomes a
						// parameter, while deeper descendants and text children are ignored.
						net.sf.saxon.tree.iter.AxisIterator axisIterator = ((NodeInfo)param).iterateAxis(AxisInfo.CHILD, NodeKindTest.ELEMENT);
						for (NodeInfo nodeInfo = axisIterator.next(); nodeInfo != null; nodeInfo = axisIterator.next())
						{
							AtomicSequence atomicSequence = nodeInfo.atomize();
							dynamicQueryContext.setParameter(NameOfNode.makeName(nodeInfo).getStructuredQName(), atomicSequence);
						}
					}
					else
					{
						// Other node kinds, such as text or comments, abort the call with this
						// error.
						throw new XPathException("Parameters passed to saxon:query() must be element, attribute, or document nodes");
					}
				}
			}
			// The query runs lazily as the result is iterated, not at this point.
			return net.sf.saxon.om.SequenceTool.toLazySequence(xqueryExpression.iterator(dynamicQueryContext));
		}
	}
}
