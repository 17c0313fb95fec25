/*
 * Converts an XML node to a JSON string by streaming the node through a StartTagBuffer into a
 * JSONReceiver and then reading the text that the receiver has built up. The two entry points,
 * evaluateItem and call, run the same pipeline. evaluateItem evaluates its argument expressions
 * against the context, while call takes the first item of each argument sequence it is handed.
 * Both read the boolean "indent" entry from an optional options map and pass it to the receiver
 * before any events are sent.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.functions.json
{
	/// <summary>
	/// Implementing Callable lets the engine invoke the function either through evaluateItem with
	/// unevaluated argument expressions or through call with argument sequences that are already
	/// evaluated.
	/// </summary>
	[Implements(new String[] {
		"net.sf.saxon.expr.Callable"})]
	public class XMLToJsonFn : net.sf.saxon.functions.SystemFunctionCall, net.sf.saxon.expr.Callable
	{

		public static void ddy()
		{
		}

		[LineNumberTable(new byte[] {
			44, 148, 105, 150, 135, 127, 26, 159, 2, 127, 
			26, 158, 109, 105, 105, 105, 115, 105, 103, 106, 
			103})]
		[Throws(new String[] {"net.sf.saxon.trans.XPathException"})]
		public virtual net.sf.saxon.value.StringValue evaluateItem(net.sf.saxon.expr.XPathContext context)
		{
			// The first argument must yield a node, because the cast to NodeInfo fails on an
			// atomic item.
			net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)argument[0].evaluateItem(context);
			com.weldelia.functions.map.MapItem options;
			// With one argument an empty HashTrieMap stands in for the options. Every lookup in it
			// then finds nothing, so each option takes its default.
			if (getNumberOfArguments() == 2)
			{
				options = (com.weldelia.functions.map.MapItem)argument[1].evaluateItem(context);
			}
			else
			{
				options = new com.weldelia.functions.map.HashTrieMap(context);
			}
			object text = "indent";
			java.lang.CharSequence charSequence;
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;

			net.sf.saxon.value.AtomicValue atomicValue = new net.sf.saxon.value.StringValue(charSequence);
			net.sf.saxon.om.Sequence sequence = options.@get(atomicValue);
			bool indent;
			// Indenting is on only when the "indent" key exists, holds an xs:boolean and that
			// boolean is true. For example, the string "true" or the integer 1 both leave indent
			// false.
			if (sequence == null || !(sequence is net.sf.saxon.value.BooleanValue) || !((net.sf.saxon.value.BooleanValue)sequence).getBooleanValue())
			{
				indent = false;
			}
			else
			{
				indent = true;
			}
			text = "indent-spaces";
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;

			atomicValue = new net.sf.saxon.value.StringValue(charSequence);
			sequence = options.@get(atomicValue);
			long indentSpaces;
			if (sequence != null && sequence is net.sf.saxon.value.Int64Value)
			{
				indentSpaces = ((net.sf.saxon.value.Int64Value)sequence).longValue();
			}
			else
			{
				indentSpaces = -1L;
			}

			// The receiver and the buffer share one pipeline configuration, built from the current
			// controller.
			net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = context.getController().makePipelineConfiguration();
			com.weldelia.serialize.JSONReceiver receiver = new com.weldelia.serialize.JSONReceiver(pipelineConfiguration);
			receiver.setIndenting(indent);
			// The StartTagBuffer sits in front of the receiver and is registered in the
			// configuration under its Java class name. It is given the configuration before it is
			// opened.
			net.sf.saxon.@event.StartTagBuffer startTagBuffer = new net.sf.saxon.@event.StartTagBuffer(receiver);
			pipelineConfiguration.setComponent(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.StartTagBuffer>.Value.getName(), startTagBuffer);
			startTagBuffer.setPipelineConfiguration(pipelineConfiguration);
			// The buffer is opened, then the whole node is copied into it as events, and then it
			// is closed. The JSON text is read from the receiver only after this sequence has
			// finished.
			startTagBuffer.open();
			nodeInfo.copy(startTagBuffer, 0, 0);
			startTagBuffer.close();
			net.sf.saxon.value.StringValue.fzp();
			text = receiver.getJsonString();
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;

			return new net.sf.saxon.value.StringValue(charSequence);
		}

		[LineNumberTable(25)]
		public XMLToJsonFn()
		{
		}

		[LineNumberTable(new byte[] {
			159, 180, 104, 103})]
		[Throws(new String[] {"net.sf.saxon.trans.XPathException"})]
		private void error(string msg, string errorCode)
		{
			net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException(msg, errorCode);
			ex.setLocator((javax.xml.transform.SourceLocator)this);
			throw ex;
		}

		[LineNumberTable(new byte[] {
			159, 187, 142, 105, 144, 135, 127, 26, 159, 2, 
			109, 105, 105, 105, 115, 105, 103, 106, 103})]
		[Throws(new String[] {"net.sf.saxon.trans.XPathException"})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// Unlike evaluateItem, this path does not evaluate expressions; it takes the first
			// item of each argument sequence.
			net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)arguments[0].head();
			com.weldelia.functions.map.MapItem options;
			if (getNumberOfArguments() == 2)
			{
				options = (com.weldelia.functions.map.MapItem)arguments[1].head();
			}
			else
			{
				options = new com.weldelia.functions.map.HashTrieMap(context);
			}
			object text = "indent";
			java.lang.CharSequence cs;
			cs.__n419d09ce27d40ccf8a2fb2a7 = text;

			net.sf.saxon.value.AtomicValue atomicValue = new net.sf.saxon.value.StringValue(cs);
			net.sf.saxon.om.Sequence sequence = options.@get(atomicValue);
			bool indent;
			if (sequence == null || !(sequence is net.sf.saxon.value.BooleanValue) || !((net.sf.saxon.value.BooleanValue)sequence).getBooleanValue())
			{
				indent = false;
			}
			else
			{
				indent = true;
			}
			net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = context.getController().makePipelineConfiguration();
			com.weldelia.serialize.JSONReceiver receiver = new com.weldelia.serialize.JSONReceiver(pipelineConfiguration);
			receiver.setIndenting(indent);
			net.sf.saxon.@event.StartTagBuffer startTagBuffer = new net.sf.saxon.@event.StartTagBuffer(receiver);
			pipelineConfiguration.setComponent(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.StartTagBuffer>.Value.getName(), startTagBuffer);
			startTagBuffer.setPipelineConfiguration(pipelineConfiguration);
			startTagBuffer.open();
			nodeInfo.copy(startTagBuffer, 0, 0);
			startTagBuffer.close();
			net.sf.saxon.value.StringValue.fzp();
			text = receiver.getJsonString();
			cs.__n419d09ce27d40ccf8a2fb2a7 = text;

			return new net.sf.saxon.value.StringValue(cs);
		}

		// Returning this unchanged keeps the call from being evaluated early at compile time, even
		// when its arguments are constants.
		public override net.sf.saxon.expr.Expression preEvaluate(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			return this;
		}

		[HideFromJava]
		static XMLToJsonFn()
		{
			net.sf.saxon.functions.SystemFunctionCall.enc();
		}
	}
}
