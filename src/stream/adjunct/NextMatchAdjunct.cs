/*
 * Builds the streaming watch maker for a NextMatch expression. It first checks the ordinary and
 * the tunnel parameters with the same check that apply-templates uses, so next-match streams only
 * when its parameters would pass for apply-templates.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.stream.adjunct
{
	[JavaFlags(32)]
	public class NextMatchAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(23)]
		public NextMatchAdjunct()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/Expression;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/stream/watch/WatchMaker;")]
		[LineNumberTable(new byte[]
		{
			159, 168, 108, 140, 102, 134
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override WatchMaker getWatchMaker(Expression expression, List reasonsForFailure)
		{
			// Both parameter lists are validated before any watch maker is created. This method
			// never writes to reasonsForFailure, so the shown code reports no failures through
			// that list.
			WithParam[] actualParams = ((NextMatch)expression).getActualParams();
			WithParam[] @params = ((NextMatch)expression).getTunnelParams();
			ApplyTemplatesAdjunct.checkParams(actualParams);
			ApplyTemplatesAdjunct.checkParams(@params);
			return new NextMatchWatchMaker(this, expression);
		}
	}
}
