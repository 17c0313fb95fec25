/*
 * Wraps a single expression as one Condition, with an integer index that setIndex assigns and that
 * indexFor, getIndexes and export then report. add replaces the held expression rather than
 * accumulating, so this condition holds at most one expression.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.trace;

namespace com.weldelia.ee.pattern.preconditions
{
  [Implements(new string[] { "com.weldelia.ee.pattern.preconditions.Condition" })]
  public class ExpressionCondition : Object, Condition
  {
    internal Expression expression;
    internal int index;
    
    [LineNumberTable(new byte[] { 159, 159, 104, 103 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal ExpressionCondition(Expression expression)
      : base()
    {
      this.expression = expression;
    }
    
    [LineNumberTable(new byte[] { 159, 164, 108, 127, 11, 118, 108, 103 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
    public virtual void export(ExpressionPresenter @out)
    {
      @out.startElement("c.Exp");
      // The index is written as a decimal string, built by appending it to an empty string.
      @out.emitAttribute("index", new StringBuilder().append("").append(index).toString());
      @out.emitAttribute("exp", expression.toString());
      expression.export(@out);
      @out.endElement();
    }
    
    // Stores the incoming counter as this condition's index and returns the counter advanced by
    // one. For example, a call with 5 sets index to 5 and returns 6 for the next condition.
    public virtual int setIndex(int nextIndex)
    {
      int current = nextIndex;
      nextIndex++;
      index = current;
      return nextIndex;
    }
    
    // Ignores its argument and returns the one index, since only one expression is held.
    public virtual int indexFor(Expression e) =>
        index;
    
    public virtual void add(Expression e)
    {
      // Overwrites any earlier expression while keeping the index already assigned.
      expression = e;
    }
    
    [LineNumberTable(new byte[] { 159, 185, 102, 109 })]
    [Signature("()Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual List getConditionExpressions()
    {
      ArrayList list = new ArrayList();
        ((List)list).add(expression);
      return list;
    }
    
    [LineNumberTable(new byte[] { 159, 191, 102, 120 })]
    [Signature("()Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Map getIndexes()
    {
      // The map has exactly one entry, from the held expression to its boxed index.
      HashMap map = new HashMap();
        ((Map)map).put(expression, Integer.valueOf(index));
      return map;
    }
  }
}
