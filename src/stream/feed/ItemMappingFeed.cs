/*
 * Applies an item mapping function to each incoming item and forwards any non-null result
 * downstream, so the function can drop an item by returning null. setItemMappingFunction must be
 * called before the first append, because append uses the function without checking it.
 */
namespace com.weldelia.stream.feed {
  using java = global::java;
  using System.Collections.Generic;
  using System.Collections;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

  public class ItemMappingFeed : ItemFeed {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ItemMappingFeed(net.sf.saxon.expr.Expression expr, Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
    }

    public virtual void setItemMappingFunction(net.sf.saxon.expr.ItemMappingFunction function) {
      this.function = function;
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void append(net.sf.saxon.om.Item item) {
      net.sf.saxon.om.Item newitem;
      newitem = function.mapItem(item);
      // Example: a function that returns null for odd numbers turns 1, 2, 3, 4 into 2, 4.
      if(newitem != null) {
        this.getResult().append(newitem);
      }
    }

    private net.sf.saxon.expr.ItemMappingFunction function;
  }
}
