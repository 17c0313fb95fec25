/*
 * Provides a PreconditionSet that holds no conditions. Adding, clearing, exporting and processing
 * do nothing, and the two queries return fresh empty collections. Rule search for a mode falls
 * back to a plain Matcher built from that mode alone.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.trace;
using net.sf.saxon.trans;

namespace com.weldelia.ee.pattern.preconditions {

  [Implements(new string[] {"com.weldelia.ee.pattern.preconditions.PreconditionSet"})]
  public class EmptyPreconditions : Object, PreconditionSet
  {
    
    [LineNumberTable(14)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EmptyPreconditions()
      : base()
    {
    }
    
    [Signature("(Ljava/util/Collection<Lnet/sf/saxon/expr/Expression;>;)V")]
    public virtual void addAll(Collection expressions)
    {
    }
    
    public virtual void clear()
    {
    }
    
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
    public virtual void export(ExpressionPresenter @out)
    {
    }
    
    // Returns a new empty list on each call, so a caller may modify it without affecting later
    // calls.
    [Signature("()Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
    [LineNumberTable(23)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual List getSortedConditions() =>
        new ArrayList();
    
    [LineNumberTable(28)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Signature("()Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
    public virtual Map getIndexes() =>
        new HashMap();
    
    // With no preconditions there is nothing to index, so the search state is a basic Matcher
    // built only from the mode.
    [LineNumberTable(31)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Matcher makeRuleSearchState(SimpleMode mode) =>
        new Matcher(mode);

    public virtual void process()
    {
    }
  }
}
