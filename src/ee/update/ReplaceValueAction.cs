/*
 * Pending update that replaces a mutable node's string value with fixed text when applied, then
 * removes the type annotation for element, text and attribute nodes.
 */
using net.sf.saxon.expr;
using net.sf.saxon.om;


namespace com.weldelia.ee.update
{
public class ReplaceValueAction : PendingUpdateAction
{
  private string content;
  
  private net.sf.saxon.om.MutableNodeInfo targetNode;

  public ReplaceValueAction(string content, global::net.sf.saxon.om.MutableNodeInfo targetNode)
  {
    this.content = content;
    this.targetNode = targetNode;
  }

  public override void apply(global::net.sf.saxon.expr.XPathContext context, global::java.util.Set affectedRootSet)
  {
    // The root is read before the value is changed and is then added to the affected-root set.
    NodeInfo root = (targetNode).getRoot();
    targetNode.replaceStringValue(content );
    switch (targetNode.getNodeKind())
    {
      case net.sf.saxon.type.Type.ELEMENT:
      case net.sf.saxon.type.Type.TEXT:
      case net.sf.saxon.type.Type.ATTRIBUTE:
        targetNode.removeTypeAnnotation();
        break;
    }
    affectedRootSet.add(root);
  }

  public override NodeInfo getTargetNode()
  {
    return targetNode;
  }

  public override int getApplyPhase()
  {
    // Elements use phase 4; every other node kind uses phase 1.
    return (targetNode.getNodeKind() != net.sf.saxon.type.Type.ELEMENT) ? 1 : 4;
  }
}
}
