/*
 * Streams xsl:copy in two halves around the processing of its content. processLeft evaluates the
 * instruction's select expression to get the node to copy, then opens output by node kind.
 * Elements are handed to ElementInstrAdjunct, documents get a startDocument call, and other kinds
 * are copied whole at once. processLeft then pushes the node kind onto the state stack, and
 * processRight pops it to close the matching output.
 */
using com.weldelia.stream.feed;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using Copy = net.sf.saxon.expr.instruct.Copy;
using Type = net.sf.saxon.type.Type;

namespace com.weldelia.stream.adjunct
{
   public class CopyAdjunct : StreamingAdjunct
   {
	public CopyAdjunct()
	{
	}

	public override FeedMaker getFeedMaker(Expression expression, int arg_2)
	{
		return new CopyEventFeedMaker(this, expression);
	}

	public static void processLeft(Copy instr, Stack contextStack, Stack state)
	{
		if (instr.isSelectSpecified())
		{
			throw new UnsupportedOperationException("Cannot yet handle xsl:copy with a select attribute in streaming mode");
		}
		XPathContext xPathContext = (XPathContext)contextStack.peek();
		NodeInfo nodeInfo = (NodeInfo)instr.getSelectExpression().evaluateItem(xPathContext);
		int nodeKind = nodeInfo.getNodeKind();
		switch (nodeKind)
		{
		case Type.ELEMENT:
			ElementInstrAdjunct.processLeft(instr, contextStack, state, nodeInfo);
			break;
		case Type.DOCUMENT:
		{
			SequenceReceiver receiver = xPathContext.getReceiver();
			// Saved so processRight can restore it after endDocument, which undoes any validator
			// wrapping set below.
			state.push(receiver);
			if (!instr.isPreservingTypes())
			{
				Controller controller = xPathContext.getController();
				Configuration configuration = controller.getConfiguration();
				ParseOptions parseOptions = new ParseOptions(instr.getValidationOptions());
				parseOptions.setStripSpace(0);
				Receiver documentValidator = configuration.getDocumentValidator(receiver, nodeInfo.getBaseURI(), parseOptions);
				// The context receiver is replaced only when the configuration returns a distinct
				// validator. Otherwise output goes straight to the saved receiver.
				if ((object)documentValidator != receiver)
				{
					TreeReceiver treeReceiver = new TreeReceiver(documentValidator);
					treeReceiver.setPipelineConfiguration(receiver.getPipelineConfiguration());
					xPathContext.setReceiver(treeReceiver);
					receiver = treeReceiver;
				}
			}
			receiver.startDocument(0);
			break;
		}
		default:
			try
			{
				TailCall tailCall = instr.processLeavingTail(xPathContext, nodeInfo);
				// Drains the tail calls so the whole copy is written before processLeft returns.
				// processRight has nothing to close for these kinds.
				while (tailCall != null)
				{
					tailCall = tailCall.processLeavingTail();
				}
			}
			catch (XPathException ex)
			{
				ex.maybeSetLocation(instr);
				throw;
			}
			break;
		}
		// Pushed last so it sits above whatever the element or document branch pushed, which means
		// processRight must pop it first.
		state.push(Integer.valueOf(nodeKind));
	}

	public static void processRight(Copy instr, Stack contextStack, Stack state)
	{
		XPathContext xPathContext = (XPathContext)contextStack.peek();
		int nodeKind = ((Integer)state.pop()).intValue();
		if (nodeKind == Type.ELEMENT)
		{
			ElementInstrAdjunct.processRight(instr, contextStack, state);
		}
		else if (nodeKind == Type.DOCUMENT)
		{
			SequenceReceiver sequenceReceiver = xPathContext.getReceiver();
			sequenceReceiver.endDocument();
			sequenceReceiver = (SequenceReceiver)state.pop();
			xPathContext.setReceiver(sequenceReceiver);
		}
	}
   }
}
