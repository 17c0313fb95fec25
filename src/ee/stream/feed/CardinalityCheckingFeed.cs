/*
 * Enforces a required cardinality on the items passing from one feed to the next. Each top-level
 * item is counted, and a type error is raised once the count breaks the limit. An item can arrive
 * whole through processItem, as a streamed parent node, or as events through the receiver that
 * getReceiver returns. The required cardinality and the role used in messages come from either a
 * CardinalityChecker expression or a call on TreatFn. The nested receiver shares the same counter
 * but counts only events at nesting level zero, and an empty sequence can only be judged at close.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.ee.stream.feed
{
	public class CardinalityCheckingFeed : ItemFeed
	{
		/// <summary>
		/// Top-level items seen so far. checkCount stops raising it after it reaches 3, since
		/// errors fire only at counts 1 and 2.
		/// </summary>
		private int count;

		/// <summary>
		/// A StaticProperty cardinality code, tested with StaticProperty.EMPTY,
		/// Cardinality.allowsMany and Cardinality.allowsZero.
		/// </summary>
		private int requiredCardinality;

		/// <summary>
		/// Supplies the wording and error code for every message raised by this feed.
		/// </summary>
		private net.sf.saxon.expr.parser.RoleDiagnostic role;

		[LineNumberTable(new byte[]{159, 179, 235, 59, 231, 70, 104, 113, 115, 109, 113, 108, 108, 98, 139})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CardinalityCheckingFeed(net.sf.saxon.expr.Expression checker, Feed result, net.sf.saxon.expr.XPathContext context)
					: base(checker, result, context)
		{
			count = 0;
			// A CardinalityChecker exposes its cardinality and role directly, and a TreatFn call
			// gets them from its target function. Any other expression is rejected with
			// IllegalArgumentException.
			if (checker is net.sf.saxon.expr.CardinalityChecker)
			{
				requiredCardinality = ((net.sf.saxon.expr.CardinalityChecker)checker).getRequiredCardinality();
				role = ((net.sf.saxon.expr.CardinalityChecker)checker).getRoleLocator();
			}
			else if (checker.isCallOn(ikvm.@internal.ClassLiteral<net.sf.saxon.functions.TreatFn>.Value))
			{
				net.sf.saxon.functions.TreatFn treat = (net.sf.saxon.functions.TreatFn)((net.sf.saxon.expr.SystemFunctionCall)checker).getTargetFunction();
				requiredCardinality = treat.getRequiredCardinality();
				role = treat.makeRoleDiagnostic();
			}
			else
			{
				throw new java.lang.IllegalArgumentException();
			}
		}

		[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(30)]
		[Modifiers(Modifiers.Static | Modifiers.Synthetic)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void accessCheckCount(CardinalityCheckingFeed feed)
		{
			// Lets the nested CountingReceiver run the private checkCount on its enclosing feed.
			feed.checkCount();
		}

		[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[]{32, 119, 110, 118, 118, 63, 5, 135, 118, 127, 12, 37, 199})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkCount()
		{
			// Once the feed has failed, nothing more is counted. Example: with exactly-one
			// required, the first item makes count 1 and passes, and the second makes count 2 and
			// raises the error.
			if (!hasFailed() && count <= 2)
			{
				count++;
				// A required cardinality of StaticProperty.EMPTY means that only an empty
				// sequence is allowed. The first item counted is therefore already an error.
				if (count == 1 && requiredCardinality == net.sf.saxon.expr.StaticProperty.EMPTY)
				{
					typeError(new java.lang.StringBuilder().append("The only value allowed for the ").append(role.getMessage()).append(" is an empty sequence").toString(), role.getErrorCode());
				}
				else if (count == 2 && !net.sf.saxon.value.Cardinality.allowsMany(requiredCardinality))
				{
					// Reached at the second item when the cardinality allows at most one item, as
					// with exactly-one or zero-or-one.
					typeError(new java.lang.StringBuilder().append("A sequence of more than one item is not allowed as the ").append(role.getMessage()).toString(), role.getErrorCode());
				}
			}
		}

		[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[]{63, 115, 116, 105})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void typeError(string message, string errorCode)
		{
			// The error carries the location of the checking expression. It is flagged as a type
			// error only when that expression is a CardinalityChecker, not when it is a TreatFn
			// call.
			net.sf.saxon.trans.XPathException exp = new net.sf.saxon.trans.XPathException(message, errorCode, getExpression().getLocation());
			exp.setIsTypeError(getExpression() is net.sf.saxon.expr.CardinalityChecker);
			dynamicError(exp);
		}

		[LineNumberTable(new byte[]{74, 108})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.@event.SequenceReceiver getReceiver()
		{
			// Events written to the returned receiver reach the downstream receiver unchanged, but
			// each top-level item among them is counted on the way.
			net.sf.saxon.@event.Receiver presenter = getResult().getReceiver();
			return new CardinalityCheckingFeed.CountingReceiver(this, presenter);
		}

		[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[]{2, 104, 102, 144})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId)
		{
			// A streamed parent node counts as one item, and its content goes to the downstream
			// receiver that is returned. After a failure, null is returned and no receiver is
			// offered.
			if (!hasFailed())
			{
				checkCount();
				return getResult().startSelectedParentNode(node, locationId);
			}
			else
			{
				return null;
			}
		}

		[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[]{11, 104, 142})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId)
		{
			// The node was already counted when it started, so ending it changes no count.
			if (!hasFailed())
			{
				getResult().endSelectedParentNode(locationId);
			}
		}

		[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
		[LineNumberTable(new byte[]{25, 104, 102, 142})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void processItem(net.sf.saxon.om.Item item)
		{
			if (!hasFailed())
			{
				// A whole item counts once, whatever it contains.
				checkCount();
				getResult().processItem(item);
			}
		}

		[LineNumberTable(new byte[]{52, 104, 117, 118, 58, 135, 129, 141})]
		[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			if (!hasFailed())
			{
				// Only at close can a missing item be detected. Example: with one-or-more required
				// and nothing seen, count is 0 and the error is raised, and in that branch the
				// downstream feed is not closed.
				if (count == 0 && !net.sf.saxon.value.Cardinality.allowsZero(requiredCardinality))
				{
					typeError(new java.lang.StringBuilder().append("An empty sequence is not allowed as the ").append(role.getMessage()).toString(), role.getErrorCode());
				}
				else
				{
					getResult().close();
				}
			}
		}

		[LineNumberTable(30)]
		[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.@event.Receiver getReceiverBridge()
		{
			return getReceiver();
		}

		[EnclosingMethod(null, "getReceiver", "()Lnet.sf.saxon.event.SequenceReceiver;")]
		[SpecialName]
		internal class CountingReceiver : net.sf.saxon.@event.ProxyReceiver
		{
			/// <summary>
			/// Nesting depth of open document and element events. Zero means the next event begins
			/// a new top-level item.
			/// </summary>
			internal int level;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal CardinalityCheckingFeed outerThis;

			[LineNumberTable(new byte[]{75, 112})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal CountingReceiver(CardinalityCheckingFeed feed, net.sf.saxon.@event.Receiver next)
					: base(next)
			{
				outerThis = feed;
				level = 0;
			}

			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(new byte[]{79, 117, 139, 105})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void startDocument(int properties)
			{
				// Only an outermost document start counts, while nested ones just deepen the
				// level. Unlike startElement, this runs and forwards even after a failure.
				if (level++ == 0)
				{
					CardinalityCheckingFeed.accessCheckCount(outerThis);
				}
				base.startDocument(properties);
			}

			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(new byte[]{87, 109, 117, 139, 141})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType type, net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (!outerThis.hasFailed())
				{
					// Example: a top-level element with two child elements moves level from 0 to 1
					// and counts once. The children move it from 1 to 2 and back without counting.
					if (level++ == 0)
					{
						CardinalityCheckingFeed.accessCheckCount(outerThis);
					}
					base.startElement(elemName, type, location, properties);
				}
			}

			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(new byte[]{97, 109, 110, 136})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void endElement()
			{
				if (!outerThis.hasFailed())
				{
					// Returning to level 0 makes the next top-level event count as a new item.
					level--;
					base.endElement();
				}
			}

			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(new byte[]{105, 110, 104})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void endDocument()
			{
				// Decrements even after a failure, matching startDocument, which raises the level
				// regardless of failure.
				level--;
				base.endDocument();
			}

			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(new byte[]{111, 104, 171, 106})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
			{
				// At level 0, a namespace, attribute, text node, processing instruction, comment
				// or appended item stands alone in the sequence and counts as one item. Inside a
				// document or element it is content and is not counted.
				if (level == 0)
				{
					CardinalityCheckingFeed.accessCheckCount(outerThis);
				}
				base.@namespace(namespaceBindings, properties);
			}

			[LineNumberTable(new byte[]{159, 100, 138, 104, 139, 127, 6})]
			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void attribute(net.sf.saxon.om.NodeName attName, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (level == 0)
				{
					// Same rule as for namespaces: a parentless attribute is one item of the
					// sequence.
					CardinalityCheckingFeed.accessCheckCount(outerThis);
				}
				base.attribute(attName, typeCode, value, location, properties);
			}

			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(new byte[]{159, 98, 138, 104, 139, 127, 2})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void characters(java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (level == 0)
				{
					// Top-level text is a separate text item, so each such call adds one to the
					// count.
					CardinalityCheckingFeed.accessCheckCount(outerThis);
				}
				base.characters(chars, location, properties);
			}

			[LineNumberTable(new byte[]{159, 96, 138, 104, 139, 127, 4})]
			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void processingInstruction(string target, java.lang.CharSequence data, net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (level == 0)
				{
					// A top-level processing instruction is counted as one item before it is
					// forwarded.
					CardinalityCheckingFeed.accessCheckCount(outerThis);
				}
				base.processingInstruction(target, data, location, properties);
			}

			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(new byte[]{159, 94, 138, 104, 139, 127, 2})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void comment(java.lang.CharSequence content, net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (level == 0)
				{
					// A top-level comment is counted as one item before it is forwarded.
					CardinalityCheckingFeed.accessCheckCount(outerThis);
				}
				base.comment(content, location, properties);
			}

			[LineNumberTable(new byte[]{160, 88, 104, 139, 107})]
			[IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location location, int copyNamespaces)
			{
				if (level == 0)
				{
					// An appended item at the top level counts once, however much content it
					// carries when forwarded.
					CardinalityCheckingFeed.accessCheckCount(outerThis);
				}
				base.append(item, location, copyNamespaces);
			}
		}
	}
}
