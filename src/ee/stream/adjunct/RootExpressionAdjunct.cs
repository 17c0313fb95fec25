/*
 * Supplies the streaming behaviour for an expression that selects the root of the context item. It
 * gives a pattern that matches document nodes, and it derives the posture and sweep from the
 * context item's posture and type. Any caller that asks this expression for a watch maker gets an
 * error, so the root can be analysed for streamability but cannot be evaluated through watches.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using global::System.Runtime.CompilerServices;
	using global::com.weldelia.ee.trans;
	using global::com.weldelia.ee.stream.watch;
	using global::IKVM.Attributes;
	using global::java.util;
	using global::net.sf.saxon;
	using global::net.sf.saxon.pattern;
	using global::net.sf.saxon.trans;
	using global::net.sf.saxon.type;
	using global::java.lang;

	public class RootExpressionAdjunct : StreamingAdjunct
	{
		[HideFromJava]
		static RootExpressionAdjunct() => StreamingAdjunct.__clinit();

		[LineNumberTable(22)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RootExpressionAdjunct()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(34)]
		public override Pattern toStreamingPattern(Configuration config)
		{
			NodeTestPattern.__clinit();
			// The pattern tests only for the document node kind, so any document node matches it,
			// whatever its contents.
			return new NodeTestPattern(NodeKindTest.DOCUMENT);
		}

		[LineNumberTable(new byte[]
		{
			159,
			190,
			103,
			104,
			134,
			119,
			147,
			99,
			159,
			22
		})]
		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
		{
			// The posture is read once and reused by both early returns below.
			Posture contextItemPosture = contextInfo.getContextItemPosture();
			// When the context item posture is GROUNDED, the root is reported as GROUNDED_AND_MOTIONLESS without checking
			// the item type.
			if (contextItemPosture == Posture.GROUNDED)
			{
				return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
			}
			// A context item of type DOCUMENT lets the root be reached with sweep MOTIONLESS under the same
			// posture as the context item.
			if (contextInfo.getItemType().getUType().equals(UType.DOCUMENT))
			{
				PostureAndSweep.__clinit();
				return new PostureAndSweep(contextItemPosture, Sweep.MOTIONLESS);
			}
			// A null list means the caller wants only the result, so the explanation is skipped
			// and the same result is still returned.
			if (reasons != null)
			{
				reasons.add(new StringBuilder().append("Expression ").append(getExpression().toShortString()).append(" is free-ranging").toString());
			}
			// Reached when the context item is not grounded and its type is not exactly a
			// document, for example element or node; the root is then classed as climbing and
			// motionless.
			return PostureAndSweep.CLIMBING_AND_MOTIONLESS;
		}

		[LineNumberTable(new byte[]
		{
			24,
			127,
			11,
			107,
			113
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			// Always thrown, whatever the value of forGrouping; the message includes the
			// expression's short form, and the error code and source location are attached before
			// throwing.
			XPathException ex = new XPathException(new StringBuilder().append("Streaming is not supported for expression ").append(getExpression().toShortString()).toString());
			ex.setErrorCode("SXST0060");
			ex.setLocation(getExpression().getLocation());
			throw ex;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(66)]
		public static void __clinit()
		{
		}
	}
}
