/*
 * Streaming watch for xsl:next-match. It reuses the apply-templates watch, but its selection is
 * the context item itself and its rule is the one that follows the current template rule.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using com.weldelia.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
namespace com.weldelia.stream.watch
{
	[JavaFlags(32)]
	public class NextMatchWatch : ApplyTemplatesWatch
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/Expression;Lnet/sf/saxon/event/SequenceReceiver;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
		[LineNumberTable(new byte[]
		{
			159, 167, 107, 102, 151, 104, 151, 103
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public NextMatchWatch(Expression expression, SequenceReceiver result, Stack contextStack)
			: base(expression, result, contextStack)
		{
			List list = new ArrayList();
			// Problems with the pattern are collected into the list. Only the first one is thrown
			// as an XPathException, and the rest are dropped.
			Pattern streamingPattern = StreamingPatternMaker.makeStreamingPattern(new ContextItemExpression(), getContext().getConfiguration(), list);
			if (!list.isEmpty())
			{
				string value = (string)list.get(0);
				throw new XPathException(value);
			}
			setSelection(streamingPattern);
		}

		[LineNumberTable(36)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		protected internal override Rule getRule(FleetingNode node)
		{
			// Rule lookup starts after the local context's current template rule, not from the
			// start of the mode.
			return getMode().getNextMatchRule(node, getLocalContext().getCurrentTemplateRule(), getContext());
		}
	}
}
