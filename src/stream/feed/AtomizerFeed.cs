/*
 * Atomizes each incoming item and forwards the result downstream. A node is replaced by the items
 * of its atomized value, which may be zero, one or several items. Any other item is passed on
 * unchanged.
 */
namespace com.weldelia.stream.feed {
    using com.weldelia.stream.feed;
using net.sf.saxon.om;

  public class AtomizerFeed : ItemFeed {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public AtomizerFeed(net.sf.saxon.expr.Expression expr, Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void append(net.sf.saxon.om.Item item) {
      com.weldelia.stream.feed.Feed rec = this.getResult();
      if(item is net.sf.saxon.om.NodeInfo) {
        net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo) item;
        // A node whose atomized value is empty forwards nothing.
        net.sf.saxon.om.SequenceIterator iter = node.atomize().iterate();
        while(true) {
          net.sf.saxon.om.Item it;
          if((it = iter.next()) == null) {
            break;
          }
          else {
            rec.append(it);
          }
        }
      }
      else {
        rec.append(item);
      }
    }
  }
}
