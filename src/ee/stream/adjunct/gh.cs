/*
 * An item feed that runs a user function once for each node or item it receives and passes every
 * result on to a target feed. Each call puts the incoming value into slot 0 of a shared argument
 * array, derives a clean major context from the caller's context and sets the stored component as
 * current. The other argument slots stay as they were at construction. Parent-node results go to
 * the target's startSelectedParentNode, and all other results go to its processItem.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using Location = net.sf.saxon.expr.parser.Location;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using UserFunction = net.sf.saxon.expr.instruct.UserFunction;
	using Receiver = net.sf.saxon.@event.Receiver;
	using Component = net.sf.saxon.expr.Component;
	using Item = net.sf.saxon.om.Item;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using XPathException = net.sf.saxon.trans.XPathException;
	using FleetingParentNode = com.weldelia.ee.stream.om.FleetingParentNode;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;

	using System.Runtime.CompilerServices;

	using IKVM.Attributes;


	[InnerClass(null, 0)]
	[EnclosingMethod("com.weldelia.ee.stream.adjunct.FilterFunctionCallAdjunct", "makeItemFeed", "(Lcom.weldelia.ee.stream.watch.WatchManager;Lcom.weldelia.ee.stream.feed.Feed;Lnet.sf.saxon.expr.XPathContext;)Lcom.weldelia.ee.stream.feed.Feed;")]
	[SourceFile("FilterFunctionCallAdjunct.java")]
	[Modifiers(Modifiers.Super)]
	internal sealed partial class gh : ItemFeed
	{
		/// <summary>
		/// Stores the caller's argument array itself, so each later call overwrites its slot 0 in
		/// place.
		/// </summary>
		[LineNumberTable((ushort)61)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal gh(FilterFunctionCallAdjunct outer, Feed feed, XPathContext feedContext, Sequence[] arguments, XPathContext callerContext, Component component, Feed target, UserFunction function) : base(feed, feedContext)
		{
			this.@boo = outer;
			this.@boj = arguments;
			this.@bok = callerContext;
			this.@bol = component;
			this.@bom = target;
			this.@bon = function;
		}
		[Throws(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]{15, 105, 108, 108, 125, 135, 106, 104, 149, 174})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Receiver startSelectedParentNode(FleetingParentNode node, Location location)
		{
			this.@boj[0] = node;
			// A new context is built on every call, so no call reuses the context of an earlier
			// one.
			XPathContextMajor context = this.@bok.newCleanContext();
			context.setCurrentComponent(this.@bol);
			// Takes the function from the component's actor, while processItem calls the stored
			// function directly.
			Sequence result = ((UserFunction)this.@bol.getActor()).call(context, this.@boj);
			SequenceIterator iterator = result.iterate();
			while (true)
			{
				Item item;
				// A null from next marks the end of the results.
				if ((item = iterator.next()) == null)
				{
					break;
				}
				if (((object)item) is FleetingParentNode)
				{
					this.@bom.startSelectedParentNode((FleetingParentNode)(object)item, location);
				}
				else
				{
					this.@bom.processItem(item);
				}
			}
			// Returns null rather than a receiver.
			return null;
		}
		[Throws(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]{33, 105, 108, 115, 115})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void processItem(Item item)
		{
			this.@boj[0] = item;
			XPathContextMajor context = this.@bok.newCleanContext();
			context.setCurrentComponent(this.@bol);
			Sequence result = this.@bon.call(context, this.@boj);
			// Hands the whole result iterator and the target feed to the inherited processItems.
			processItems(result.iterate(), this.@bom);
		}
	}
}
