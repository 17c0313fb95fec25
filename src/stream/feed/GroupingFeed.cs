/*
 * Splits a stream of items into groups for a for-each-group. open must come first: it builds a
 * private context with a manual iterator, pushes it on the context stack and opens the outer feed.
 * Each appended item becomes that context's item, and the subclass decides whether it starts a new
 * group. close ends the last group and then closes the outer feed, which must have been set
 * beforehand.
 */
using System.Runtime.CompilerServices;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;
using javax.xml.transform;
using java.lang;
using java.util;

namespace com.weldelia.stream.feed
{
	public abstract class GroupingFeed : ItemFeed
	{
		/// <summary>
		/// Null until open creates it.
		/// </summary>
		private XPathContext localContext;

		private ForEachGroup controllingExpression;

		private Feed outerFeed;

		/// <summary>
		/// True while a group is open on the result feed.
		/// </summary>
		private bool started;

		protected internal abstract bool isStartOfNewGroup(bool isFirst, XPathContext context);

		protected internal virtual XPathContext getLocalContext()
		{
			return localContext;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GroupingFeed(GroupVariableReference expression, Feed result, Stack contextStack)
			: base(expression, result, contextStack)
		{
			started = false;
		}

		public virtual void setOuterFeed(Feed @out)
		{
			outerFeed = @out;
		}

		public virtual void setControllingExpression(ForEachGroup controllingExpression)
		{
			this.controllingExpression = controllingExpression;
		}

		public virtual ForEachGroup getControllingExpression()
		{
			return controllingExpression;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void append(Item item)
		{
			XPathContext localContext = getLocalContext();
			ManualIterator iterator = (ManualIterator)localContext.getCurrentIterator();
			iterator.setContextItem(item);
			// For items a, b and c where only b starts a group: a opens a group, b closes it and
			// opens another, and c is appended to b's group.
			if (isStartOfNewGroup(!started, localContext))
			{
				if (started)
				{
					// The previous group is closed before the next opens, so each group reaches
					// the result as its own open/close pair.
					getResult().close();
				}
				getResult().open();
			}
			started = true;
			getResult().append(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			if (started)
			{
				getResult().close();
				// Resetting lets a later append treat its item as the first again.
				started = false;
			}
			outerFeed.close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void open()
		{
			localContext = getContext().newContext();
			ManualIterator iterator = new ManualIterator();
			localContext.setCurrentIterator(iterator);
			getContextStack().push((object)localContext);
			outerFeed.open();
		}
	}
}
