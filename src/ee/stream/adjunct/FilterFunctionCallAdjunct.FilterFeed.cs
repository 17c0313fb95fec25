using IKVM.Attributes;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{
 public partial class FilterFunctionCallAdjunct : TransmissionAdjunct
 {

 internal partial class FilterFeed : ItemFeed
 {
 private FilterFunctionCallAdjunct adjunct;
 private Sequence[] arguments;
 private net.sf.saxon.expr.XPathContext callerContext;
 private net.sf.saxon.expr.Component component;
 private com.weldelia.ee.stream.feed.Feed resultFeed;
 private UserFunction function;

 /// <summary>
 /// Parent nodes are routed to startSelectedParentNode so the downstream feed can handle their
 /// subtree, and every other item goes through processItem.
 /// </summary>
 [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
 [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
 [LineNumberTable(new byte[] { 18, 104, 144, 137 })]
 private static void dispatchItem(com.weldelia.ee.stream.feed.Feed feed, Location locationInfo, net.sf.saxon.om.Item item)
 {
     if (item is FleetingParentNode)
     {
         feed.startSelectedParentNode((FleetingParentNode) item, locationInfo);
     }
     else
     {
         feed.processItem(item);
     }
 }

 [LineNumberTable(58)]
 internal FilterFeed(FilterFunctionCallAdjunct adjunct, com.weldelia.ee.stream.feed.Feed parent, net.sf.saxon.expr.XPathContext context, Sequence[] arguments, net.sf.saxon.expr.XPathContext callerContext, net.sf.saxon.expr.Component component, com.weldelia.ee.stream.feed.Feed resultFeed, UserFunction function) : base(parent, context)
 {
        this.adjunct = adjunct;
       this.arguments = arguments;
       this.callerContext = callerContext;
       this.component = component;
       this.resultFeed = resultFeed;
       this.function = function;
 }

 [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
 [LineNumberTable(new byte[] { 12, 105, 108, 108, 102, 119, 252, 71 })]
 public override net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingParentNode node, Location locationInfo)
   {
     // The node replaces the first argument in the shared array, so each call overwrites the value
     // left by the previous node.
     this.arguments[0] = node;

     // A fresh clean context per node keeps local variables from one call out of the next, and the
     // current component is set so calls inside the function resolve against it.
     XPathContextMajor cleanContext = this.callerContext.newCleanContext();
     cleanContext.setCurrentComponent(this.component);
     Sequence results = ((UserFunction) (this.component.getActor())).call(cleanContext, this.arguments);
     SequenceIterator iter = results.iterate();

     // Results are dispatched one by one as they come out of the iterator; a failure from any item
     // stops the rest.
     iter.forEachOrFail(new FilterFunctionCallAdjunct.FilterFeed.ResultItemConsumer(this.resultFeed, locationInfo));

     // Null tells the caller there is no receiver for the node's subtree, since the function call
     // has already consumed the whole node.
     return null;
}

/**
* Process one item as "context item" for the purpose of updating the state machine. This method
* is not needed at run-time, because the filter function processes the whole subtree of a selected
* element node. However, the function might be called in contexts where constructing the context item would be inefficient,
* for example when it is called from the optimizer. It can also be called if the function is called with no arguments,
* and it is used in a filter context from which the context item flows into the function. Hence this method.
* <p>
* The method makes a synthetic call on the function.
* <p>
* Cost: prohibitive at run time, because it constructs a feed pipeline for each item.
*
* @param item the item to be processed (this should be a root node).
* @throws XPathException if any failure occurs
*/
[Throws(new string[] {"net.sf.saxon.trans.XPathException"} )]
[LineNumberTable(new byte[] {29, 105, 108, 115, 115})]
public override  void processItem(net.sf.saxon.om.Item item)
{
    // Unlike startSelectedParentNode, this calls the function object directly.
    this.arguments[0] = item;
    XPathContextMajor cleanContext = this.callerContext.newCleanContext();
    cleanContext.setCurrentComponent(this.component);
    Sequence result = this.function.call(cleanContext, this.arguments);
    ItemFeed.processItems(result.iterate(), this.resultFeed);
}

 internal sealed partial class ResultItemConsumer : ItemConsumer
 {
     private com.weldelia.ee.stream.feed.Feed feed;
     private Location locationInfo;

     internal ResultItemConsumer(com.weldelia.ee.stream.feed.Feed feed, Location locationInfo)
     {
         this.feed = feed;
         this.locationInfo = locationInfo;
     }

     public void accept(net.sf.saxon.om.Item item)
     {
         FilterFunctionCallAdjunct.FilterFeed.dispatchItem(this.feed, this.locationInfo, item);
     }
 }

 }

 }
}
