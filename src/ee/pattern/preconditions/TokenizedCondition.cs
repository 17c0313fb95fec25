/*
 * Keeps a set of general comparisons and numbers their right-hand operands so that each comparison
 * can be mapped to an integer index. Callers add expressions first; only GeneralComparison
 * instances are kept, and each one's right-hand operand goes into a set of tokens. setIndex then
 * gives each distinct token a consecutive number, starting from a supplied value. After that,
 * getIndexes and indexFor turn comparisons into those numbers, and export writes the collected
 * expression and the numbered tokens as a c.Tok element.
 */
namespace com.weldelia.ee.pattern.preconditions{
using Generated = global::com.weldelia.ee.pattern.preconditions;
using Packages = global::com.weldelia;
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::java.lang;
using global::net.sf.saxon.expr;



[global::IKVM.Attributes.ImplementsAttribute(new string[] {"com.weldelia.ee.pattern.preconditions.Condition"})]
public class TokenizedCondition : global::java.lang.Object
  , Condition
{
  
  
  // The expression given to the constructor; export writes it first inside the c.Tok element.
  internal global::net.sf.saxon.expr.Expression collect;
  
  // Every GeneralComparison accepted by add, in arrival order; being a list, it stores the same
  // comparison twice if it is added twice.
  [global::IKVM.Attributes.SignatureAttribute(@"Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
  internal global::java.util.List uses;
  
  // Right-hand operands of the accepted comparisons; being a set, operands that are equal by
  // equals collapse into one entry and so share one index.
  [global::IKVM.Attributes.SignatureAttribute(@"Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
  internal global::java.util.Set tokens;
  
  // Token-to-index map built by setIndex; it stays null until setIndex runs, and getIndexes reads
  // it without a null check, so setIndex must be called first.
  [global::IKVM.Attributes.SignatureAttribute(@"Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
  internal global::java.util.Map indicies;
  
  internal int tokenizerIndex;
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 163, 232, 58, 107, 235, 70, 103})]
  internal TokenizedCondition(global::net.sf.saxon.expr.Expression exp)
  {
    this.uses = new global::java.util.ArrayList();
    this.tokens = new global::java.util.HashSet();
    this.collect = exp;
  }
  
  public virtual void setTokenizerIndex(int tokenizerIndex)
  {
    this.tokenizerIndex = tokenizerIndex;
  }
  
  [global::IKVM.Attributes.SignatureAttribute(@"()Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
  public virtual global::java.util.List getConditionExpressions()
  {
    return this.uses;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 173, 104, 109, 151})]
  public virtual void add(global::net.sf.saxon.expr.Expression e)
  {
    // Expressions of any other kind are dropped without notice, so indexFor later answers -1 for
    // them.
    if (e is global::net.sf.saxon.expr.GeneralComparison)
    {
      this.uses.add(e);
      this.tokens.add((global::java.lang.Object)((global::net.sf.saxon.expr.GeneralComparison)e).getRhsExpression());
    }
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.SignatureAttribute(@"()Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {1, 102, 127, 1, 127, 4, 98})]
  public virtual global::java.util.Map getIndexes()
  {
    // The map is keyed by right-hand operands in setIndex, and this lookup uses the same operand,
    // so a comparison whose key is absent maps to null.
    global::java.util.HashMap hashMap = new global::java.util.HashMap();
    global::java.util.Iterator iterator = this.uses.iterator();
    while (iterator.hasNext())
    {
      global::net.sf.saxon.expr.Expression expression = (global::net.sf.saxon.expr.Expression) iterator.next();
      ((global::java.util.Map)hashMap).put(expression, (global::java.lang.Object)this.indicies.get((global::java.lang.Object)((global::net.sf.saxon.expr.GeneralComparison)expression).getRhsExpression()));
    }
    return hashMap;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 184, 104, 139, 127, 1, 120, 98})]
  public virtual int setIndex(int nextIndex)
  {
    // The map is created once and then kept, so a second call overwrites existing entries with new
    // numbers rather than starting from an empty map.
    if (this.indicies == null)
      this.indicies = new global::java.util.HashMap();
    // Numbers follow the set's iteration order, which HashSet does not fix. For example, nextIndex
    // 5 with two tokens numbers them 5 and 6 and returns 7; with no tokens, 5 comes back
    // unchanged. The result is the next unused number, so chained calls on several conditions give
    // ranges that do not overlap.
    global::java.util.Iterator iterator = this.tokens.iterator();
    while (iterator.hasNext())
    {
      global::net.sf.saxon.expr.Expression key = (global::net.sf.saxon.expr.Expression) iterator.next();
      this.indicies.put(key, global::java.lang.Integer.valueOf(nextIndex++));
    }
    return nextIndex;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {9, 104, 108, 123, 190})]
  public virtual int indexFor(global::net.sf.saxon.expr.Expression e)
  {
    if (e is global::net.sf.saxon.expr.GeneralComparison)
    {
      global::net.sf.saxon.expr.Expression rhs = ((global::net.sf.saxon.expr.GeneralComparison)e).getRhsExpression();
      // -1 means either that add never accepted the expression or that setIndex has not run. If
      // add ran after setIndex, the operand has no entry: the lookup yields null and intValue
      // throws, so setIndex must follow the last add.
      if (this.uses.contains(e) && this.indicies != null)
        return ((global::java.lang.Integer)this.indicies.get(rhs)).intValue();
    }
    return -1;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {19, 172, 108, 108, 127, 1, 107, 127, 22, 103, 103, 98, 103, 103})]
  public virtual void export(global::net.sf.saxon.trace.ExpressionPresenter expressionPresenter)
  {
    // Output nests as c.Tok, holding the collected expression and then a Values element with one
    // value child per token; the endElement calls below close value, Values and c.Tok in that
    // order.
    expressionPresenter.startElement("c.Tok");
    this.collect.export(expressionPresenter);
    expressionPresenter.startElement("Values");
    global::java.util.Iterator iterator = this.tokens.iterator();
    while (iterator.hasNext())
    {
      global::net.sf.saxon.expr.Expression expression = (global::net.sf.saxon.expr.Expression) iterator.next();
      expressionPresenter.startSubsidiaryElement("value");
      // The index is looked up by expression, as setIndex keys it; a missing entry, or a map not
      // yet built by setIndex, is written as the text "null".
      expressionPresenter.emitAttribute("index", "" + global::java.lang.String.valueOf(this.indicies == null ? null : this.indicies.get(expression)));
      expression.export(expressionPresenter);
      expressionPresenter.endElement();
    }
    expressionPresenter.endElement();
    expressionPresenter.endElement();
  }
}

}
