/*
 * Implements the replace node updating expression, which records a change as a pending action
 * instead of modifying any tree at once. It holds a target and a replacement operand and checks
 * statically that the target is exactly one node. At evaluation it rejects unusable targets, then
 * branches on the target's kind. An attribute target gets its replacement attributes collected
 * into an attribute collection for a ReplaceAttributeAction. Any other target gets its replacement
 * items copied into a fresh tree built by the parent's builder, and the children of that tree's
 * root become the nodes of a ReplaceNodeAction; both actions go onto the pending update list.
 */
using com.weldelia.ee.validate;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.linked;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;


namespace com.weldelia.ee.update
{
public class ReplaceNodeExpression : BasicUpdatingExpression
{
	// Class initialisation hook that compiled callers invoke before the first use of the class.
	internal static void __clinit()
	{
	}

  /// <summary>
  /// Operand for the expression that selects the node to be replaced; the constructor creates it
  /// with the NAVIGATE role.
  /// </summary>
  private Operand targetOp;

  /// <summary>
  /// Operand for the expression giving the new content; the constructor creates it with the ABSORB
  /// role.
  /// </summary>
  private Operand replacementOp;

  /// <summary>
  /// Construction mode from the constructor. When it equals Validation.STRIP, or the parent is
  /// untyped, new attributes are typed untypedAtomic and new nodes pass through a SkipValidator.
  /// </summary>
  private int constructionMode;

  public virtual global::net.sf.saxon.expr.Expression getTargetExp()
  {
    return targetOp.getChildExpression();
  }

  public virtual void setTargetExp(global::net.sf.saxon.expr.Expression targetExpression)
  {
    targetOp.setChildExpression(targetExpression);
  }

  public virtual global::net.sf.saxon.expr.Expression getReplacementExp()
  {
    return replacementOp.getChildExpression();
  }

  public ReplaceNodeExpression(global::net.sf.saxon.expr.Expression target, global::net.sf.saxon.expr.Expression replacement, int constructionMode)
  {
    this.targetOp = new global::net.sf.saxon.expr.Operand(this, target, global::net.sf.saxon.expr.OperandRole.NAVIGATE);
    this.replacementOp = new global::net.sf.saxon.expr.Operand(this, replacement, global::net.sf.saxon.expr.OperandRole.ABSORB);
    this.constructionMode = constructionMode;
  }

  public virtual void setReplacementExp(global::net.sf.saxon.expr.Expression replacement)
  {
    replacementOp.setChildExpression(replacement);
  }

  /// <summary>
  /// Reports both operands, target first and replacement second, so tree walks and rewrites reach
  /// both child expressions.
  /// </summary>
  public override global::java.lang.Iterable operands()
  {
    return operandList(new Operand[2]
    {
      targetOp,
      replacementOp
    });
  }

  /// <summary>
  /// Children are type-checked first, so their static types are known before the target is checked.
  /// The target is checked twice: once for exactly one item, with error code XUDY0027, and then for
  /// being a node, with XUTY0008. Because the cardinality check comes first, an empty or multi-item
  /// target reports XUDY0027, not the node-type error.
  /// </summary>
  public override global::net.sf.saxon.expr.Expression typeCheck(global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, global::net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
  {
    typeCheckChildren(visitor, contextInfo);
    global::net.sf.saxon.expr.parser.TypeChecker typeChecker = visitor.getConfiguration().getTypeChecker(false);
    global::net.sf.saxon.expr.parser.RoleDiagnostic replace = new global::net.sf.saxon.expr.parser.RoleDiagnostic(10, "replace", 0);
    replace.setErrorCode("XUDY0027");
    this.setTargetExp(typeChecker.staticTypeCheck(this.getTargetExp(), global::net.sf.saxon.value.SequenceType.SINGLE_ITEM, replace, visitor));
    replace = new global::net.sf.saxon.expr.parser.RoleDiagnostic(10, "replace", 0);
    replace.setErrorCode("XUTY0008");
    this.setTargetExp(typeChecker.staticTypeCheck(this.getTargetExp(), global::net.sf.saxon.value.SequenceType.SINGLE_NODE, replace, visitor));
    return this;
  }

  /// <summary>
  /// Copies both child expressions under the same rebinding map and keeps the construction mode and
  /// this expression's location.
  /// </summary>
  public override global::net.sf.saxon.expr.Expression copy(global::net.sf.saxon.expr.parser.RebindingMap rebindings)
  {
    global::com.weldelia.ee.update.ReplaceNodeExpression replaceNodeExpression = new global::com.weldelia.ee.update.ReplaceNodeExpression(getTargetExp().copy(rebindings), getReplacementExp().copy(rebindings), constructionMode);
    global::net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(this, replaceNodeExpression);
    return replaceNodeExpression;
  }

  /// <summary>
  /// Writes a replaceNodes element that holds the target's export and then the replacement's
  /// export.
  /// </summary>
  public override void export(global::net.sf.saxon.trace.ExpressionPresenter @out)
  {
    @out.startElement("replaceNodes", this);
    getTargetExp().export(@out);
    getReplacementExp().export(@out);
    @out.endElement();
  }

  /// <summary>
  /// Makes no change to any tree; the work of a successful call is to add exactly one action to the
  /// list, which must be a PendingUpdateListImpl because of the casts below.
  /// </summary>
  public override void evaluatePendingUpdates(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.expr.PendingUpdateList pul)
  {
    global::java.util.ArrayList replacements = new global::java.util.ArrayList();
    global::net.sf.saxon.om.NodeInfo nodeInfo = (global::net.sf.saxon.om.NodeInfo)getTargetExp().evaluateItem(context);
    // The static check cannot rule out a target that is empty at run time, so an empty result
    // raises XUDY0027 here.
    if (nodeInfo == null)
    {
      global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException("Target of replace expression must not be empty", "XUDY0027");
      ex.setLocation(getLocation());
      throw ex;
    }
    int nodeKind = nodeInfo.getNodeKind();
    // Namespace and document nodes raise XUTY0008; every other node kind falls through to the
    // parent checks.
    switch (nodeKind)
    {
      case global::net.sf.saxon.type.Type.NAMESPACE:
      {
        global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException("Target of replace expression must not be a namespace node", "XUTY0008");
        ex.setLocation(getLocation());
        throw ex;
      }
      case global::net.sf.saxon.type.Type.DOCUMENT:
      {
        global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException("Target of replace expression must not be a document node", "XUTY0008");
        ex.setLocation(getLocation());
        throw ex;
      }
    }
    global::net.sf.saxon.om.NodeInfo parent = nodeInfo.getParent();
    // A node with no parent, such as a standalone constructed element, raises XUDY0009.
    if (parent == null)
    {
      global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException("Target node of replace expression has no parent", "XUDY0009");
      ex.setLocation(getLocation());
      throw ex;
    }
    // The parent must be a MutableNodeInfo, or SXUP0081 is raised. This check and the ones above
    // run before the replacement expression is evaluated, so a failure here never evaluates the
    // replacement.
    if (!(parent is MutableNodeInfo))
    {
      global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException("Target node of replace expression is not updateable", "SXUP0081");
      ex.setLocation(getLocation());
      throw ex;
    }
    // Attribute target: every replacement item must be an attribute. An empty replacement sequence
    // still creates an action, with an empty attribute collection.
    if (nodeKind == global::net.sf.saxon.type.Type.ATTRIBUTE)
    {
      global::net.sf.saxon.om.SequenceIterator sequenceIterator = getReplacementExp().iterate(context);
      global::net.sf.saxon.tree.util.AttributeCollectionImpl attributeCollectionImpl = new global::net.sf.saxon.tree.util.AttributeCollectionImpl(context.getConfiguration());
      global::net.sf.saxon.om.Item item;
      while ((item = sequenceIterator.next()) != null)
      {
        // Any item that is not an attribute node, atomic values included, raises XUTY0011 at the
        // first such item.
        bool isAttribute = item is NodeInfo && ((NodeInfo)item).getNodeKind() == global::net.sf.saxon.type.Type.ATTRIBUTE;
        if (!isAttribute)
        {
          global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException("The replacement nodes for an attribute must all be attributes", "XUTY0011");
          ex.setLocation(getLocation());
          throw ex;
        }
        NodeInfo attribute = (NodeInfo)item;
        int properties = 0;
        global::net.sf.saxon.type.SimpleType schemaType;
        // With STRIP or an untyped parent the type annotation is dropped to untypedAtomic and no
        // property bits are set. Otherwise the attribute's own simple type is kept.
        if (this.constructionMode == global::net.sf.saxon.lib.Validation.STRIP || Untyped.getInstance().Equals(parent.getSchemaType()))
        {
          schemaType = BuiltInAtomicType.UNTYPED_ATOMIC;
        }
        else
        {
          schemaType = (global::net.sf.saxon.type.SimpleType)attribute.getSchemaType();
          // Bit 2048 is set when the attribute reports isId or its name is xml:id, and bit 4096 is
          // set when it reports isIdref; both bits are combined into one properties value.
          if (attribute.isId() || (attribute.getLocalPart() == "id" && attribute.getURI() == "http://www.w3.org/XML/1998/namespace"))
          {
            properties |= 2048;
          }
          if (attribute.isIdref())
          {
            properties |= 4096;
          }
        }
        // Only the name, chosen type, string value and properties are carried over; the location
        // is unknown.
        attributeCollectionImpl.addAttribute(NameOfNode.makeName(attribute), schemaType, attribute.getStringValue(), global::net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, properties);
      }
      ReplaceAttributeAction replaceAttributeAction = new ReplaceAttributeAction(parent, nodeInfo, attributeCollectionImpl);
      replaceAttributeAction.setOriginator(this);
      ((PendingUpdateListImpl)pul).add(replaceAttributeAction);
    }
    else
    {
      // Non-attribute target: attribute nodes in the replacement raise XUTY0010, while atomic
      // values and other kinds of node are collected unchanged.
      global::net.sf.saxon.om.SequenceIterator sequenceIterator = getReplacementExp().iterate(context);
      global::net.sf.saxon.om.Item item;
      while ((item = sequenceIterator.next()) != null)
      {
        if (item is NodeInfo && ((NodeInfo)item).getNodeKind() == global::net.sf.saxon.type.Type.ATTRIBUTE)
        {
          global::net.sf.saxon.trans.XPathException ex = new global::net.sf.saxon.trans.XPathException("An attribute node cannot replace a node that is not itself an attribute", "XUTY0010");
          ex.setLocation(getLocation());
          throw ex;
        }
        replacements.add(item);
      }
      // An empty replacement still yields a ReplaceNodeAction, with a zero-length node array.
      if (replacements.isEmpty())
      {
        try
        {
          // Errors raised while creating or adding the action get this expression's location and
          // the dynamic context attached through the maybeSet methods before being rethrown.
          ReplaceNodeAction replaceNodeAction = new ReplaceNodeAction(new NodeImpl[0], (MutableNodeInfo)nodeInfo);
          replaceNodeAction.setOriginator(this);
          ((PendingUpdateListImpl)pul).add(replaceNodeAction);
        }
        catch (global::net.sf.saxon.trans.XPathException ex)
        {
          ex.maybeSetLocation(getLocation());
          ex.maybeSetContext(context);
          throw;
        }
      }
      else
      {
        // The builder comes from the parent, so the replacement nodes are built in the same
        // mutable tree model as the node they will replace.
        global::net.sf.saxon.@event.Builder builder = ((MutableNodeInfo)parent).newBuilder();
        Controller controller = context.getController();
        builder.setLineNumbering(controller.getConfiguration().isLineNumbering());
        global::net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = controller.makePipelineConfiguration();
        pipelineConfiguration.setXPathContext(context);
        pipelineConfiguration.setHostLanguage(getPackageData().getHostLanguage());
        builder.setPipelineConfiguration(pipelineConfiguration);
        global::net.sf.saxon.@event.Receiver receiver = builder;
        // Uses the same condition as the attribute branch: with STRIP or an untyped parent, a
        // SkipValidator sits in front of the builder.
        if (this.constructionMode == global::net.sf.saxon.lib.Validation.STRIP || Untyped.getInstance().Equals(parent.getSchemaType()))
        {
          receiver = new SkipValidator(builder);
        }
        global::net.sf.saxon.@event.TreeReceiver treeReceiver = new global::net.sf.saxon.@event.TreeReceiver(receiver);
        treeReceiver.setPipelineConfiguration(pipelineConfiguration);
        // Wrapping the items in one document start and end makes the builder produce a single root
        // whose children are the replacement content.
        treeReceiver.open();
        treeReceiver.startDocument(0);
        global::java.util.Iterator iterator = replacements.iterator();
        while (iterator.hasNext())
        {
          global::net.sf.saxon.om.Item replacement = (global::net.sf.saxon.om.Item)iterator.next();
          treeReceiver.append(replacement, global::net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 524288);
        }
        treeReceiver.endDocument();
        treeReceiver.close();
        // The root's children are read back in order. For example, replacing with (<a/>, <b/>)
        // gives a root with two children and a replacementNodes array of length 2.
        global::net.sf.saxon.om.NodeInfo currentRoot = builder.getCurrentRoot();
        global::net.sf.saxon.value.SequenceExtent sequenceExtent = new global::net.sf.saxon.value.SequenceExtent(currentRoot.iterateAxis(global::net.sf.saxon.om.AxisInfo.CHILD));
        int length = sequenceExtent.getLength();
        global::net.sf.saxon.om.NodeInfo[] replacementNodes = new global::net.sf.saxon.om.NodeInfo[length];
        for (int i = 0; i < length; i++)
        {
          replacementNodes[i] = (global::net.sf.saxon.om.NodeInfo)sequenceExtent.itemAt(i);
        }
        try
        {
          // Errors get the same location and context handling as in the empty case.
          ReplaceNodeAction replaceNodeAction = new ReplaceNodeAction(replacementNodes, (MutableNodeInfo)nodeInfo);
          replaceNodeAction.setOriginator(this);
          ((PendingUpdateListImpl)pul).add(replaceNodeAction);
        }
        catch (global::net.sf.saxon.trans.XPathException ex)
        {
          ex.maybeSetLocation(getLocation());
          ex.maybeSetContext(context);
          throw;
        }
      }
    }
  }

  public override string getExpressionName()
  {
    return "replaceNode";
  }
}
}
