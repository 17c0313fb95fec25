using System;
using com.weldelia.functions.xslt3;

using Expression = net.sf.saxon.expr.Expression;
using XPathContext = net.sf.saxon.expr.XPathContext;
using PreparedStylesheet = net.sf.saxon.PreparedStylesheet;
using SequenceIterator = net.sf.saxon.om.SequenceIterator;
using NodeInfo = net.sf.saxon.om.NodeInfo;
using DocumentInfo = net.sf.saxon.om.DocumentInfo;
using AccumulatorData = com.weldelia.xslt3.instruct.AccumulatorData;
using Item = net.sf.saxon.om.Item;

namespace com.weldelia.stream
{
	
	[Serializable]
	public class AccumulatorFunctionCallEE:AccumulatorFunctionCallPE
	{
		
		/// <summary> Evaluate the accumulator function call, returning the accumulator value for the context node.</summary>
		/// <exception cref="net.sf.saxon.trans.XPathException">if an error is found</exception>
		[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override SequenceIterator  iterate(XPathContext context)
		{
			
			// If the context item is a FleetingNode, then the accumulator value can be found in the
			// FleetingDocumentInfo accumulator cache. Otherwise, by default we assume it's a tree, and
			// navigate up to the root to get the DocumentInfo.
			
			Item c = context.getContextItem();
			// A missing context item also fails this test, because null is not a NodeInfo.
			if (!(c is NodeInfo))
			{
				net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("Context item for evaluation of accumulator function must be a node");
				e.setLocator((Expression)this);
				e.setXPathContext(context);
				throw e;
			}
			// Streamed nodes have no tree to navigate. Their values come from the watch registered
			// on the fleeting document root for this accumulator.
			if (c is com.weldelia.stream.om.FleetingNode)
			{
				com.weldelia.stream.om.FleetingDocumentNode docInfo = (com.weldelia.stream.om.FleetingDocumentNode) ((com.weldelia.stream.om.FleetingNode) c).getDocumentRoot();
				com.weldelia.stream.watch.AccumulatorWatch watch = (com.weldelia.stream.watch.AccumulatorWatch)docInfo.getAccumulatorWatchMap().get(accumulator);
				net.sf.saxon.om.Sequence val;
				// Calling by the accumulator's first name gives the value before descendants. Any
				// other name gives the value after them.
				if (accumulator.getFirstName().equals(getFunctionName()))
				{
					val = watch.getPreDescentValue();
				}
				else
				{
					val = watch.getPostDescentValue();
				}
				return val.iterate();
			}
			else
			{
				DocumentInfo docInfo = ((NodeInfo) c).getDocumentRoot();
				// A parentless element or other non-document root has no accumulator data.
				if (docInfo == null)
				{
					net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("Context item for evaluation of accumulator function must be a node in a tree whose root is a document node");
					e.setLocator((Expression)this);
					e.setXPathContext(context);
					throw e;
				}
				AccumulatorManagerEE manager = (AccumulatorManagerEE) ((PreparedStylesheet) context.getController().getExecutable()).getAccumulatorManager();
				AccumulatorData data = manager.getAccumulatorData(docInfo, accumulator, context);
				// false selects the pre-descent value and true the post-descent value, the same
				// mapping as in the streamed branch.
				net.sf.saxon.om.Sequence val = data.getValue((NodeInfo) c, accumulator.getFirstName().equals(getFunctionName())?false:true);
				return val.iterate();
			}
		}
	}
}
