/*
 * Base feed that holds an expression, an optional downstream result feed and a shared stack of
 * XPath contexts. It passes open and close on to the result when there is one. Its default append
 * does not use the result feed: it writes the item to the receiver of the context on top of the
 * stack. The pipeline configuration is copied from the result at construction and can be replaced
 * later.
 */
namespace com.weldelia.stream.feed {
  using System;
  using java = global::java;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.@event;

  public abstract class EventFeed : java.lang.Object, Feed {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual net.sf.saxon.expr.XPathContext getContext() {
      // The stack is read on every call, so the context returned follows whatever other code has
      // pushed or popped. Calling this on an empty stack makes peek throw.
      return (net.sf.saxon.expr.XPathContext)this.contextStack.peek();
    }
    private net.sf.saxon.expr.Expression expression;

    /// <summary>Deliverer of the result sequence</summary>
    /// 
    private com.weldelia.stream.feed.Feed result;

    /// <summary>A stack containing the XPathContext for each of the current expressions. The head of
    /// the stack is used when evaluating the atomic values in the data model.</summary>
    /// 
    private java.util.Stack contextStack;

    /// <summary>
    /// Stays null when the feed has no result, until setPipelineConfiguration is called.
    /// </summary>
    private net.sf.saxon.@event.PipelineConfiguration pipe;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public EventFeed(net.sf.saxon.expr.Expression exp, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) {
      this.expression = exp;
      this.result = result;
      this.contextStack = contextStack;
      // A null result is allowed, and open and close then do nothing.
      if(result != null) {
        this.pipe = result.getPipelineConfiguration();
      }
    }

    public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe) {
      this.pipe = pipe;
    }

    public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration() {
      return pipe;
    }

    public virtual com.weldelia.stream.feed.Feed getResult() {
      return result;
    }

    public virtual net.sf.saxon.expr.Expression getExpression() {
      return expression;
    }

    public virtual java.util.Stack getContextStack() {
      return contextStack;
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void open() {
      if(result != null) {
        result.open();
      }
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void append(net.sf.saxon.om.Item item) {
      // The item goes to the current context's receiver, not to the result feed.
      net.sf.saxon.expr.XPathContext c = this.getContext();
      c.getReceiver().append(item);
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void close() {
      if(result != null) {
        result.close();
      }
    }
  }
}
