/*
 * Streams the distinct atomic values of a sequence: for operand 0 the adjunct acts as its own feed
 * maker and builds a feed that passes each incoming item downstream only the first time its
 * comparison key is seen. The feed records the context's implicit timezone when it is constructed,
 * and also the collator if the target function is DistinctValues. Otherwise open looks up the
 * collator by name. open also creates the set of seen keys and opens the downstream feed, so it
 * must run before any item is processed.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.trans;
using System.Runtime.CompilerServices;

using Console = System.Console;
namespace com.weldelia.ee.stream.adjunct{
  [Implements(new string[] {
    "com.weldelia.ee.stream.feed.FeedMaker"})]public class DistinctValuesStreamer : StreamingAdjunct, com.weldelia.ee.stream.feed.FeedMaker{
    [LineNumberTable(new byte[] {0, 26})]
    public DistinctValuesStreamer() {
    }
    
    [LineNumberTable(new byte[] {162, 53, 104})]
    public  override com.weldelia.ee.stream.feed.FeedMaker getFeedMaker(int arg) {
      com.weldelia.ee.stream.feed.FeedMaker feedMaker;
      // Only operand 0 gets this class's distinct-values feed; every other operand gets the
      // default feed maker.
      if (arg != 0) {
        feedMaker = getDefaultFeedMaker(arg);
      }
      else {
        feedMaker = this;
      }
      return feedMaker;
    }
    
    [LineNumberTable(new byte[] {164, 110, 104})]
    public  virtual com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context) {
      return new DistinctValuesStreamer.DistinctValuesFeed(getExpression(), @out, context);
    }
    
    [InnerClass(null, Modifiers.Private | Modifiers.Static)]
    internal class DistinctValuesFeed : com.weldelia.ee.stream.feed.ItemFeed{
      
      private net.sf.saxon.lib.StringCollator collator;
      
      [Signature("Ljava/util/HashSet<Lnet/sf/saxon/expr/sort/AtomicMatchKey;>;")]
      private java.util.HashSet lookup;
      
      internal int implicitTimezone;
      [LineNumberTable(new byte[] {159, 186, 107, 108, 103, 103, 104, 145})]
      public DistinctValuesFeed(net.sf.saxon.expr.Expression e, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context): base(e, @out, context) {
        this.implicitTimezone = context.getImplicitTimezone();
        var call = (net.sf.saxon.expr.SystemFunctionCall)e;
        net.sf.saxon.functions.SystemFunction fn = call.getTargetFunction();
        if (fn is net.sf.saxon.functions.DistinctValues) {
          this.collator = ((net.sf.saxon.functions.DistinctValues)((object)fn)).getStringCollator();
        }
      }
      [LineNumberTable(new byte[] {4, 109, 107, 108, 111, 127, 7, 120, 104, 191, 12, 110})]
      public override void open(com.weldelia.ee.stream.watch.Terminator term) {
        // A new set on each open means the values seen before do not carry over to the next use;
        // 40 is only the initial capacity.
        this.lookup = new java.util.HashSet(40);
        if (this.collator == null) {
          var call = (net.sf.saxon.expr.SystemFunctionCall)getExpression();
          // The collation name comes from the last argument: with arity 2, that is argument 1.
          net.sf.saxon.expr.Expression arg = call.getArg(call.getArity() - 1);
          string cName = arg.evaluateAsString(getContext()).toString();
          this.collator = getContext().getConfiguration().getCollation(cName);
          if (this.collator == null) {
            dynamicError(new XPathException("Unknown collation " + cName, "FOCH0002"));
          }
        }
        getResult().open(term);
      }
      
      [LineNumberTable(new byte[] {26, 104, 103, 116, 142, 174})]
      [Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
      public override void processItem(net.sf.saxon.om.Item item) {
        // After a failure, incoming items are dropped without being forwarded.
        if (!hasFailed()) {
          net.sf.saxon.value.AtomicValue key = (net.sf.saxon.value.AtomicValue)item;
          // The key depends on the collator and timezone, so values that are equal under them
          // share one key.
          net.sf.saxon.expr.sort.AtomicMatchKey cKey = key.getXPathComparable(false, this.collator, this.implicitTimezone);
          // The set's add returns false for a key already present, so inputs 1, 2, 1 forward only
          // 1 and 2.
          if (this.lookup.add(cKey)) {
            getResult().processItem(item);
          }
        }
      }
    }
  }
}
