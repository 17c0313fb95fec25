/*
 * Runs apply-templates on items as they are pushed in, one item at a time. Each appended item
 * becomes the current item of a manual iterator, and a rule is looked up in the instruction's
 * mode. Either the matching template or the mode's built-in rules then run, with output sent to an
 * ApplyTemplatesReceiver. The minor context and the iterator are created once, from the context on
 * top of the stack at construction time, and are reused for every item.
 */
namespace com.weldelia.stream.feed {
  using System.Collections;
  using java = global::java;
  using System.Collections.Generic;
using net.sf.saxon.expr.instruct;

  public class ApplyTemplatesFeed : ItemFeed {

    internal net.sf.saxon.expr.XPathContext localContext;
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ApplyTemplatesFeed(net.sf.saxon.expr.instruct.ApplyTemplates expr, Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
      // The context is taken from the stack when the feed is built, so later pushes and pops on
      // the stack do not change it.
      this.localContext = ((net.sf.saxon.expr.XPathContext)contextStack.peek()).newMinorContext();
      this.manual = new net.sf.saxon.tree.iter.ManualIterator();
      this.localContext.setCurrentIterator(this.manual);
    }

    internal net.sf.saxon.tree.iter.ManualIterator manual;

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void append(net.sf.saxon.om.Item item) {
      manual.setContextItem(item);
      manual.incrementPosition();
      net.sf.saxon.expr.instruct.ApplyTemplates at = (net.sf.saxon.expr.instruct.ApplyTemplates) this.getExpression();
      net.sf.saxon.trans.Mode mode = at.getMode();
      net.sf.saxon.expr.instruct.ParameterSet paramSet = new net.sf.saxon.expr.instruct.ParameterSet();
      net.sf.saxon.expr.instruct.ParameterSet tunnelParamSet = new net.sf.saxon.expr.instruct.ParameterSet();
      // Each item gets a new major context that shares the same manual iterator. The current
      // template rule set below therefore belongs to this item's context only.
      net.sf.saxon.expr.XPathContextMajor c2 = localContext.newContext();
      c2.setCurrentIterator(this.manual);
      ApplyTemplatesReceiver receiver = new ApplyTemplatesReceiver(this, this.getPipelineConfiguration());
      c2.setReceiver(receiver);
      net.sf.saxon.trans.Rule rule = mode.getRule(item, c2);
      if(rule == null) {
        // With no matching rule, the built-in rules run with empty ordinary and tunnel parameter
        // sets.
        mode.getBuiltInRuleSet().process(item, paramSet, tunnelParamSet, c2, 0);
      }
      else {
        // The rule's action is cast to TemplateInversion to reach the original template, and that
        // template is the one applied.
        net.sf.saxon.expr.instruct.Template t = ((TemplateInversion)rule.getAction()).getOriginalTemplate();
        c2.setCurrentTemplateRule(rule);
        t.apply(c2);
      }
    }
  }
}
