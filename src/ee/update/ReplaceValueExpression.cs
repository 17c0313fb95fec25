/*
 * Implements the replace value of node updating expression. Type checking turns the replacement
 * into a single string-valued expression and checks that the target is exactly one node.
 * Evaluation first computes that string, then tests the target node's kind: comment,
 * processing-instruction, document and namespace targets can each fail with their own error. If
 * the target is a MutableNodeInfo, a ReplaceValueAction holding the text is added to the pending
 * update list, and no tree changes until that list is applied.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.om;


namespace com.weldelia.ee.update
{
public class ReplaceValueExpression : BasicUpdatingExpression
{
  /// <summary>
  /// Target operand, created in the constructor with the NAVIGATE role.
  /// </summary>
  private Operand targetOp;

  /// <summary>
  /// Replacement operand, created with the ABSORB role. After typeCheck it holds a ValueOf wrapped
  /// around the stringified expression.
  /// </summary>
  private Operand replacementOp;

  public virtual global::net.sf.saxon.expr.Expression getReplacementExp()
  {
    return replacementOp.getChildExpression();
  }

  public virtual void setReplacementExp(global::net.sf.saxon.expr.Expression replacement)
  {
    replacementOp.setChildExpression(replacement);
  }

  public virtual global::net.sf.saxon.expr.Expression getTargetExp()
  {
    return targetOp.getChildExpression();
  }

  public virtual void setTargetExp(global::net.sf.saxon.expr.Expression targetExpression)
  {
    targetOp.setChildExpression(targetExpression);
  }

  public ReplaceValueExpression(global::net.sf.saxon.expr.Expression target, global::net.sf.saxon.expr.Expression replacement)
  {
    this.targetOp = new Operand(this, target, OperandRole.NAVIGATE);
    this.replacementOp = new Operand(this, replacement, OperandRole.ABSORB);
  }

  public override global::java.lang.Iterable operands()
  {
    return operandList(new Operand[2]
    {
        targetOp,
        replacementOp
    });
  }

  /// <summary>
  /// After the children are checked, the replacement is passed through XQueryParser.stringify and
  /// then wrapped in a ValueOf, so at run time it gives at most one item whose string value is the
  /// new text. The target then goes through two checks, first for exactly one item (XUDY0027) and
  /// then for being a node (XUTY0008).
  /// </summary>
  public override global::net.sf.saxon.expr.Expression typeCheck(global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, global::net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
  {
    typeCheckChildren(visitor, contextInfo);
    global::net.sf.saxon.expr.Expression replacementExp = getReplacementExp();
    setReplacementExp(global::net.sf.saxon.query.XQueryParser.stringify(replacementExp, true, visitor.getStaticContext()));
    setReplacementExp(new global::net.sf.saxon.expr.instruct.ValueOf(getReplacementExp(), false, true));
    global::net.sf.saxon.expr.parser.TypeChecker typeChecker = visitor.getConfiguration().getTypeChecker(false);
    global::net.sf.saxon.expr.parser.RoleDiagnostic replace = new global::net.sf.saxon.expr.parser.RoleDiagnostic(10, "replace", 0);
    replace.setErrorCode("XUDY0027");
    setTargetExp(typeChecker.staticTypeCheck(getTargetExp(), global::net.sf.saxon.value.SequenceType.SINGLE_ITEM, replace, visitor));
    replace = new global::net.sf.saxon.expr.parser.RoleDiagnostic(10, "replace", 0);
    replace.setErrorCode("XUTY0008");
    setTargetExp(typeChecker.staticTypeCheck(getTargetExp(), global::net.sf.saxon.value.SequenceType.SINGLE_NODE, replace, visitor));
    return this;
  }

  public override global::net.sf.saxon.expr.Expression copy(global::net.sf.saxon.expr.parser.RebindingMap rebindings)
  {
    global::net.sf.saxon.expr.Expression replacementExp = getReplacementExp();
    // The copy uses the replacement as it stands, so a copy made after typeCheck carries the
    // wrapped form.
    global::com.weldelia.ee.update.ReplaceValueExpression replaceValueExpression = new global::com.weldelia.ee.update.ReplaceValueExpression(getTargetExp().copy(rebindings), replacementExp.copy(rebindings));
    global::net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(this, replaceValueExpression);
    return replaceValueExpression;
  }

  public override void export(global::net.sf.saxon.trace.ExpressionPresenter @out)
  {
    @out.startElement("replaceValue", this);
    getTargetExp().export(@out);
    global::net.sf.saxon.expr.Expression replacementExp = getReplacementExp();
    replacementExp.export(@out);
    @out.endElement();
  }

  public override void evaluatePendingUpdates(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.expr.PendingUpdateList pul)
  {
    global::net.sf.saxon.expr.Expression replacementExp = getReplacementExp();
    global::net.sf.saxon.om.Item value = replacementExp.evaluateItem(context);
    // An empty replacement becomes the empty string, so the target's value is set to "".
    string stringValue = (value == null) ? "" : value.getStringValue();
    global::net.sf.saxon.om.NodeInfo nodeInfo = (global::net.sf.saxon.om.NodeInfo)getTargetExp().evaluateItem(context);
    global::net.sf.saxon.trans.XPathException ex = null;
    // At most one error is chosen here; element, attribute and text targets pass without a check.
    switch (nodeInfo.getNodeKind())
    {
      case global::net.sf.saxon.type.Type.COMMENT:
        // Example: "a--b" fails on the adjacent hyphens and "abc-" fails on the trailing hyphen,
        // both with XQDY0072, while "a-b" passes.
        if (stringValue.Contains("--"))
        {
          ex = new global::net.sf.saxon.trans.XPathException("Replacement comment value cannot contain two adjacent hyphens", "XQDY0072");
        }
        else if (stringValue.EndsWith("-", StringComparison.Ordinal))
        {
          ex = new global::net.sf.saxon.trans.XPathException("Replacement comment value cannot end with a hyphen", "XQDY0072");
        }
        break;
      case global::net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:
        // For example, "x ?> y" raises XQDY0026.
        if (stringValue.Contains("?>"))
        {
          ex = new global::net.sf.saxon.trans.XPathException("Replacement processing instruction value cannot contain '?>'", "XQDY0026");
        }
        break;
      case global::net.sf.saxon.type.Type.DOCUMENT:
        ex = new global::net.sf.saxon.trans.XPathException("Cannot replace the value of a document node", "XUTY0008");
        break;
      case global::net.sf.saxon.type.Type.NAMESPACE:
        ex = new global::net.sf.saxon.trans.XPathException("Cannot replace the value of a namespace node", "XUTY0008");
        break;
    }
    // A chosen error gets this expression's location and the dynamic context before it is thrown.
    if (ex != null)
    {
      ex.setLocation(getLocation());
      ex.setXPathContext(context);
      throw ex;
    }
    // A node kind that passes the checks above still fails with SXUP0081 when the node is not a
    // MutableNodeInfo.
    if (!(nodeInfo is MutableNodeInfo))
    {
      global::net.sf.saxon.trans.XPathException err = new global::net.sf.saxon.trans.XPathException("Target node of replace expression is not updateable", "SXUP0081");
      err.setLocation(getLocation());
      throw err;
    }
    // Errors raised while creating or adding the action get location and context attached through
    // the maybeSet methods and are rethrown.
    try
    {
      ReplaceValueAction replaceValueAction = new ReplaceValueAction(stringValue, (MutableNodeInfo)nodeInfo);
      replaceValueAction.setOriginator(this);
      ((PendingUpdateListImpl)pul).add(replaceValueAction);
    }
    catch (global::net.sf.saxon.trans.XPathException err)
    {
      err.maybeSetLocation(getLocation());
      err.maybeSetContext(context);
      throw;
    }
  }

  public override string getExpressionName()
  {
    return "replaceValue";
  }
}
}
