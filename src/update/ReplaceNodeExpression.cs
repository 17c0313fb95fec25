/*
 * Represents an updating expression that replaces a target node with the nodes of a replacement
 * sequence, under a stored construction mode. The compile-time passes (simplify, typeCheck,
 * optimize, promote) rewrite the two subexpressions in place and return this. promote is the only
 * pass that can hand back a different expression. At run time evaluatePendingUpdates evaluates the
 * target and checks its kind and parent. It then turns the replacement sequence into either an
 * attribute collection or a list of freshly built nodes, and adds one action to the pending update
 * list. iterateSubExpressions, copy, replaceSubExpression and explain all treat the target and the
 * replacement as the only two children.
 */
#pragma warning disable 109
namespace com.weldelia.update
{
	[global::System.Serializable]
	public class ReplaceNodeExpression : com.weldelia.update.BasicUpdatingExpression
	{
		/// <summary>
		/// Must yield exactly one node. typeCheck wraps it in static checks that report XUDY0027
		/// for an empty result and XUTY0008 for a result that is not a single node.
		/// </summary>
		private net.sf.saxon.expr.Expression targetExpression;
		
		/// <summary>
		/// Evaluated as a sequence. It may hold only attribute nodes when the target is an
		/// attribute, and no attribute nodes otherwise.
		/// </summary>
		private net.sf.saxon.expr.Expression replacement;
		
		/// <summary>
		/// Passed through unchanged by copy. In evaluatePendingUpdates, the value 4 selects
		/// untypedAtomic attribute types and SkipValidator wrapping. An untyped parent selects the
		/// same behaviour.
		/// </summary>
		private int constructionMode;
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static ReplaceNodeExpression()
		{
			com.weldelia.update.BasicUpdatingExpression.NoOpHook();
		}
		/// <summary>
		/// The body is empty. Calling it still makes the static constructor above run first,
		/// because C# runs an explicit static constructor before any static member is used.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void  InitializeNodeStatics()
		{
		}
		
		/// <summary>
		/// Stores the arguments without null checks. copy, explain and evaluation later dereference
		/// both expressions.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{2, 104, 103, 103, 103})]
		public ReplaceNodeExpression(net.sf.saxon.expr.Expression target, net.sf.saxon.expr.Expression replacement, int constructionMode):base()
		{
			this.targetExpression = target;
			this.replacement = replacement;
			this.constructionMode = constructionMode;
		}

        /// <summary>
        /// Yields the target first and then the replacement. Other passes rely on these being the
        /// only children.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
        [global::IKVM.Attributes.LineNumberTable(67)]
        public override global::java.util.Iterator iterateSubExpressions()
        {
            return new net.sf.saxon.expr.PairIterator(this.targetExpression, this.replacement);
        }
        
		/// <summary>
		/// Each child is replaced by whatever the visitor returns, so a simplified child can be a
		/// different object from the original.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{32, 114, 114})]
		public override net.sf.saxon.expr.Expression simplify(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			this.targetExpression = visitor.simplify(this.targetExpression);
			this.replacement = visitor.simplify(this.replacement);
			return this;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{67, 115, 243, 71, 110, 107, 185, 110, 107, 153})]
		public override net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			// Children are type-checked first, so the static checks below see their inferred
			// types.
			this.targetExpression = visitor.typeCheck(this.targetExpression, contextItemType);
			this.replacement = visitor.typeCheck(this.replacement, contextItemType);
			net.sf.saxon.expr.parser.RoleLocator role;
			// Each check gets its own role locator so that it reports its own error code. The
			// first check rejects a target that is statically empty. For example, () fails here
			// with XUDY0027.
			role = new net.sf.saxon.expr.parser.RoleLocator(10, (global::System.Object) "replace", 0);
			role.setErrorCode("XUDY0027");
			targetExpression = net.sf.saxon.expr.parser.TypeChecker.staticTypeCheck(targetExpression, net.sf.saxon.value.SequenceType.NON_EMPTY_SEQUENCE, false, role, visitor);
			// This check runs on the result of the first one and requires at most one node.
			// Combined with the non-empty check, the target must be exactly one node. For example,
			// (a, b) passes the first check but fails here with XUTY0008.
			role = new net.sf.saxon.expr.parser.RoleLocator(10, (global::System.Object) "replace", 0);
			role.setErrorCode("XUTY0008");
			targetExpression = net.sf.saxon.expr.parser.TypeChecker.staticTypeCheck(targetExpression, net.sf.saxon.value.SequenceType.OPTIONAL_NODE, false, role, visitor);
			return this;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{106, 115, 115})]
		public override net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			this.targetExpression = visitor.optimize(targetExpression, contextItemType);
			this.replacement = visitor.optimize(replacement, contextItemType);
			return this;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{117, 105, 99, 130, 115, 115})]
		public override net.sf.saxon.expr.Expression promote(net.sf.saxon.expr.parser.PromotionOffer offer, net.sf.saxon.expr.Expression parent)
		{
			// If the offer takes over the whole expression, its result replaces this one.
			// Otherwise the offer is pushed down into each child.
			net.sf.saxon.expr.Expression exp = offer.accept(parent, this);
			if (exp != null)
			{
				return exp;
			}
			else
			{
				this.targetExpression = doPromotion(this.targetExpression, offer);
				this.replacement = doPromotion(this.replacement, offer);
				return this;
			}
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(184)]
		public override net.sf.saxon.expr.Expression copy()
		{
			// Copies both children deeply and keeps the construction mode, so the copy shares no
			// subexpression with this expression.
			return new com.weldelia.update.ReplaceNodeExpression(this.targetExpression.copy(), this.replacement.copy(), this.constructionMode);
		}
		
		/// <summary>
		/// The parameter shadows the field of the same name, which is why the field is reached
		/// through this. Both slots are tested, so an object held in both slots is replaced in
		/// both. The method returns true if either slot matched.
		/// </summary>
		public override bool replaceSubExpression(net.sf.saxon.expr.Expression original, net.sf.saxon.expr.Expression replacement)
		{
			int found = 0;
			if (this.targetExpression == original)
			{
				targetExpression = replacement;
				found = 1;
			}
			if (this.replacement == original)
			{
				this.replacement = replacement;
				found = 1;
			}
			return found != 0;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{160, 101, 108, 108, 108, 103})]
		public override void  explain(net.sf.saxon.trace.ExpressionPresenter @out)
		{
			@out.startElement("replaceNodes");
			this.targetExpression.explain(@out);
			this.replacement.explain(@out);
			@out.endElement();
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
            {
                160, 117, 102, 114, 99, 112, 103, 135, 103, 101, 145, 104, 136, 101, 145, 104, 136, 104, 100, 145, 
                104, 136, 105, 145, 104, 136, 103, 110, 146, 105, 100, 133, 126, 100, 177, 104, 168, 137, 99, 124, 
                137, 110, 119, 138, 105, 202, 127, 41, 133, 108, 104, 141, 133, 142, 105, 100, 130, 120, 177, 104, 
                136, 137, 98, 139, 115, 104, 255, 2, 69, 229, 60, 98, 104, 104, 232, 69, 110, 104, 147, 105, 109, 
                137, 132, 124, 174, 127, 0, 137, 103, 136, 122, 105, 107, 130, 103, 135, 110, 106, 105, 105, 105, 
                105, 51, 200, 111, 104, 255, 2, 69, 226, 60, 98, 104, 104, 200
            })]
		public override void  evaluatePendingUpdates(net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.PendingUpdateList pul)
		{
			// Collects the non-attribute replacement items in their original order. Only the
			// non-attribute branch uses it.
			global::java.util.List contentList = new global::java.util.ArrayList();
			// evaluateItem returns null for an empty sequence, which is handled just below. The
			// cast relies on typeCheck having limited the target to nodes.
			net.sf.saxon.om.NodeInfo target = (net.sf.saxon.om.NodeInfo) this.targetExpression.evaluateItem(context);
			if (target == null)
			{
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Target of replace expression must not be empty", "XUDY0027");
				err.setLocator(this);
				throw err;
			}
			// Namespace and document targets are rejected before the parent check. A document node
			// has no parent, so without this order it would report XUDY0009 instead of XUTY0008.
			int kind = target.getNodeKind();
			if (kind == net.sf.saxon.type.Type.NAMESPACE)
			{
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Target of replace expression must not be a namespace node", "XUTY0008");
				err.setLocator(this);
				throw err;
			}
			else if (kind == net.sf.saxon.type.Type.DOCUMENT)
			{
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Target of replace expression must not be a document node", "XUTY0008");
				err.setLocator(this);
				throw err;
			}
			// The parent must exist and be a mutable node. Both branches below hand it or the
			// target to an action, or build new nodes from it.
			net.sf.saxon.om.NodeInfo parentNode = target.getParent();
			if (parentNode == null)
			{
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Target node of replace expression has no parent", "XUDY0009");
				err.setLocator(this);
				throw err;
			}
			else if (!(parentNode is net.sf.saxon.om.MutableNodeInfo))
			{
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Target node of replace expression is not updateable", "SXUP0081");
				err.setLocator(this);
				throw err;
			}

			// Attribute branch: every replacement item must be an attribute node. One
			// non-attribute item aborts the whole expression with XUTY0011, even after earlier
			// items have already been added to atts.
			if (kind == net.sf.saxon.type.Type.ATTRIBUTE)
			{
				net.sf.saxon.om.SequenceIterator iter = this.replacement.iterate(context);
				net.sf.saxon.tree.util.AttributeCollectionImpl atts = new net.sf.saxon.tree.util.AttributeCollectionImpl(context.getConfiguration());
				while (true)
				{
					net.sf.saxon.om.Item item = iter.next();
					if (item == null)
					{
						break;
					}
					if (!(item is net.sf.saxon.om.NodeInfo && ((net.sf.saxon.om.NodeInfo) item).getNodeKind() == net.sf.saxon.type.Type.ATTRIBUTE))
					{
						net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("The replacement nodes for an attribute must all be attributes", "XUTY0011");
						err.setLocator(this);
						throw err;
					}
					else
					{
						net.sf.saxon.om.NodeInfo n = (net.sf.saxon.om.NodeInfo) item;
						int properties = 0;
						global::System.Object att_type;
						// With mode 4 or an untyped parent, the attribute is typed untypedAtomic
						// and no property bits are set. Otherwise it keeps its own schema type.
						// Bit 2048 is set when isId() is true or the fingerprint is 388, and bit
						// 4096 when isIdref() is true. For example, an attribute that is both ID
						// and IDREF gets properties 6144.
						if (this.constructionMode == 4 || net.sf.saxon.type.Untyped.getInstance().Equals(parentNode.getSchemaType()))
						{
							att_type = net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC;
						}
						else
						{
							att_type = (net.sf.saxon.type.SimpleType) n.getSchemaType();
							if (n.isId() || n.getFingerprint() == 388)
							{
								properties |= 2048;
							}
							if (n.isIdref())
							{
								properties |= 4096;
							}
						}
						// Only the name, the chosen type and the string value are copied into the
						// collection. The replacement node itself is not attached.
						atts.addAttribute(new net.sf.saxon.om.CodedName(n.getNameCode(), n.getNamePool()), (net.sf.saxon.type.SimpleType) att_type, n.getStringValue(), 0, properties);
					}
				}
				// One action covers the whole collection and is tied to the parent and the target.
				// An empty replacement still adds an action, with an empty collection.
				com.weldelia.update.ReplaceAttributeAction action = new com.weldelia.update.ReplaceAttributeAction((net.sf.saxon.om.MutableNodeInfo) parentNode, target, atts);
				action.setOriginator(this);
				((com.weldelia.update.PendingUpdateListImpl) pul).add(action);
			}
			else
			{
				// Non-attribute branch: any attribute in the replacement raises XUTY0010. Every
				// other item, atomic values included, is kept in order.
				net.sf.saxon.om.SequenceIterator iter = this.replacement.iterate(context);
				while (true)
				{
					net.sf.saxon.om.Item item = iter.next();
					if (item == null)
					{
						break;
					}
					if (item is net.sf.saxon.om.NodeInfo && ((net.sf.saxon.om.NodeInfo) item).getNodeKind() == net.sf.saxon.type.Type.ATTRIBUTE)
					{
						net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("An attribute node cannot replace a node that is not itself an attribute", "XUTY0010");
						err.setLocator(this);
						throw err;
					}
					else
					{
						contentList.add(item);
					}
				}
				// An empty replacement skips tree building and passes a zero-length node array to
				// the action. An XPathException from the action gets a location and context only
				// if it lacks them, and is then rethrown.
				if (contentList.isEmpty())
				{
					try
					{
						com.weldelia.update.ReplaceNodeAction action = new com.weldelia.update.ReplaceNodeAction(new net.sf.saxon.tree.linked.NodeImpl[0], (net.sf.saxon.om.MutableNodeInfo) target);
						action.setOriginator(this);
						((com.weldelia.update.PendingUpdateListImpl) pul).add(action);
					}
					catch (net.sf.saxon.trans.XPathException e)
					{
						net.sf.saxon.trans.XPathException err = e;
						err.maybeSetLocation(this);
						err.maybeSetContext(context);
						throw err;
					}
				}
				else
				{
					// New nodes are built with the parent's own builder, so they belong to the
					// same tree model as the parent. Line numbering follows the configuration.
					net.sf.saxon.@event.Builder sourceBuilder = ((net.sf.saxon.om.MutableNodeInfo) parentNode).newBuilder();
					net.sf.saxon.Controller controller = context.getController();
					sourceBuilder.setLineNumbering(controller.getConfiguration().isLineNumbering());
					net.sf.saxon.@event.PipelineConfiguration pipe = controller.makePipelineConfiguration();
					pipe.setHostLanguage(getHostLanguage());
					sourceBuilder.setPipelineConfiguration(pipe);
					global::System.Object destination = sourceBuilder;
					// The same condition as in the attribute branch routes construction through
					// SkipValidator instead of the builder directly.
					if (this.constructionMode == 4 || net.sf.saxon.type.Untyped.getInstance().Equals(parentNode.getSchemaType()))
					{
						destination = new com.weldelia.validate.SkipValidator((net.sf.saxon.@event.Builder) destination);
					}
					net.sf.saxon.@event.TreeReceiver receiver = new net.sf.saxon.@event.TreeReceiver((net.sf.saxon.@event.Receiver) destination);
					receiver.setPipelineConfiguration(pipe);
					// The receiver calls must run in this order: open, startDocument, one append
					// per item, endDocument, close. All items are written under one temporary
					// document root.
					receiver.open();
					receiver.startDocument(0);
					global::java.util.Iterator iter2 = contentList.iterator();
					while (iter2.hasNext())
					{
						global::System.Object item = iter2.next();
						net.sf.saxon.om.Item child = (net.sf.saxon.om.Item) item;
						receiver.append(child, 0, 2);
					}
					receiver.endDocument();
					receiver.close();
					// The nodes produced under the temporary root are read back through the axis
					// iteration into an array. The array's size comes from the built tree, not
					// from contentList.
					net.sf.saxon.om.DocumentInfo doc = (net.sf.saxon.om.DocumentInfo) sourceBuilder.getCurrentRoot();
					global::net.sf.saxon.tree.iter.AxisIterator children = doc.iterateAxis(3);
					net.sf.saxon.value.SequenceExtent seq = new net.sf.saxon.value.SequenceExtent((net.sf.saxon.om.SequenceIterator) children);
					int cnt = seq.getLength();
					net.sf.saxon.om.NodeInfo[] list = new net.sf.saxon.om.NodeInfo[cnt];
					for (int i = 0; i < cnt; i++)
					{
						list[i] = (net.sf.saxon.om.NodeInfo) seq.itemAt(i);
					}
					try
					{
						// Errors from the action constructor are handled the same way as in the
						// empty case.
						com.weldelia.update.ReplaceNodeAction action = new com.weldelia.update.ReplaceNodeAction(list, (net.sf.saxon.om.MutableNodeInfo) target);
						action.setOriginator(this);
						((com.weldelia.update.PendingUpdateListImpl) pul).add(action);
					}
					catch (net.sf.saxon.trans.XPathException e)
					{
                        net.sf.saxon.trans.XPathException err = e;
						err.maybeSetLocation(this);
						err.maybeSetContext(context);
						throw err;
					}
				}
			}
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(390)]
		public override com.weldelia.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			// Returns a new InterpretedExpressionCompiler on each call.
			return new com.weldelia.bytecode.InterpretedExpressionCompiler();
		}
	}
}
