/*
 * Compiles and runs an XQuery Update insert expression: the source expression gives the items to
 * insert and the target expression gives the node they go into, before or after. The compile-time
 * methods simplify, typeCheck, optimize and promote rewrite both subexpressions in place and
 * return this same object. At run time evaluatePendingUpdates checks the target and splits the
 * source into attribute nodes and other items. It adds one InsertAttributeAction per attribute,
 * plus at most one InsertAction for the rest, to the pending update list, leaving the target tree
 * itself unchanged.
 */
using System;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.bytecode;
using com.weldelia.validate;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;

namespace com.weldelia.update
{
	[Serializable]
	public class InsertExpression : BasicUpdatingExpression
	{
		/// <summary>
		/// Yields the items to insert; any attribute nodes among them must come before every other
		/// item, as evaluatePendingUpdates checks.
		/// </summary>
		private Expression sourceExpression;

        /// <summary>
        /// Evaluated with evaluateItem to a single node, which typeCheck demands statically and
        /// evaluatePendingUpdates checks again at run time.
        /// </summary>
        private Expression targetExpression;

        /// <summary>
        /// Token code for where to insert: 118 and 119 are the before/after cases, where the
        /// target's parent receives the content, and any other value inserts into the target
        /// itself.
        /// </summary>
        private int position;

        /// <summary>
        /// When this is 4, or the receiving node is untyped, inserted attributes get untypedAtomic
        /// and the copied content passes through a SkipValidator.
        /// </summary>
        private int constructionMode;

        private bool inheritNamespaces;

        /// <summary>
        /// Chooses copy option 2 rather than 0 when the non-attribute items are copied into the
        /// temporary document.
        /// </summary>
        private bool preserveNamespaces;

        /// <summary>
        /// Only stores the settings; nothing is checked until typeCheck and evaluatePendingUpdates.
        /// </summary>
        [LineNumberTable(new byte[]
		{
			159, 129, 134, 104, 103, 103, 103, 104, 
			103, 103
		})]
		public InsertExpression(Expression source, Expression target, int position, int constructionMode, bool inherit, bool preserve)
		{
			int num = inherit ? 1 : 0;
            int num2 = preserve ? 1 : 0;
			this.sourceExpression = source;
			this.targetExpression = target;
			this.position = position;
			this.constructionMode = constructionMode;
			this.inheritNamespaces = (num != 0);
			this.preserveNamespaces = (num2 != 0);
		}

		/// <summary>
		/// Exposes exactly the two subexpressions, source first; copy and replaceSubExpression
		/// handle the same pair.
		/// </summary>
		[LineNumberTable(72)]
		public override Iterator iterateSubExpressions()
		{
			return new PairIterator(this.sourceExpression, this.targetExpression);
		}

		[LineNumberTable(new byte[]
		{
			37, 114, 114
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			this.sourceExpression = visitor.simplify(this.sourceExpression);
			this.targetExpression = visitor.simplify(this.targetExpression);
			return this;
		}

		[LineNumberTable(new byte[]
		{
			72, 115, 243, 71, 110, 107, 185, 110, 
			127, 7, 153
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			this.sourceExpression = visitor.typeCheck(this.sourceExpression, contextItemType);
			this.targetExpression = visitor.typeCheck(this.targetExpression, contextItemType);
			// The two static checks together require one node: the first rejects an empty target
			// with XUDY0027, and the second rejects more than one item or a non-node.
			RoleLocator roleLocator = new RoleLocator(10, "insert", 1);
			roleLocator.setErrorCode("XUDY0027");
			this.targetExpression = TypeChecker.staticTypeCheck(this.targetExpression, SequenceType.NON_EMPTY_SEQUENCE, false, roleLocator, visitor);
			roleLocator = new RoleLocator(10, "insert", 1);
			// The type error code follows the position: position 118 or 119 (before/after) reports
			// XUTY0006, and an insert into the target reports XUTY0005, the same codes the
			// run-time kind checks use.
			roleLocator.setErrorCode((this.position == 118 || this.position == 119) ? "XUTY0006" : "XUTY0005");
			this.targetExpression = TypeChecker.staticTypeCheck(this.targetExpression, SequenceType.OPTIONAL_NODE, false, roleLocator, visitor);
			return this;
		}

		[LineNumberTable(new byte[]
		{
			111, 115, 115
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			this.sourceExpression = visitor.optimize(this.sourceExpression, contextItemType);
			this.targetExpression = visitor.optimize(this.targetExpression, contextItemType);
			return this;
		}

		[LineNumberTable(new byte[]
		{
			122, 105, 99, 130, 115, 115
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Expression promote(PromotionOffer offer, Expression parent)
		{
			// If the offer takes over this whole expression, its replacement is returned;
			// otherwise the offer is passed down into both children.
			Expression expression = offer.accept(parent, this);
			if (expression != null)
			{
				return expression;
			}
			this.sourceExpression = this.doPromotion(this.sourceExpression, offer);
			this.targetExpression = this.doPromotion(this.targetExpression, offer);
			return this;
		}

		[LineNumberTable(189)]
		public override Expression copy()
		{
			// Both subexpressions are copied deeply, so the new expression shares no child with
			// this one.
			return new InsertExpression(this.sourceExpression.copy(), this.targetExpression.copy(), this.position, this.constructionMode, this.inheritNamespaces, this.preserveNamespaces);
		}

		public override bool replaceSubExpression(Expression original, Expression replacement)
		{
			// Both children are compared by reference, so one object held in both slots is
			// replaced in both; the result is true if either slot matched.
			bool replaced = false;
			if (object.ReferenceEquals(this.sourceExpression, original))
			{
				this.sourceExpression = replacement;
				replaced = true;
			}
			if (object.ReferenceEquals(this.targetExpression, original))
			{
				this.targetExpression = replacement;
				replaced = true;
			}
			return replaced;
		}

		[LineNumberTable(new byte[]
		{
			160, 107, 108, 119, 118, 108, 108, 103
		})]
		public override void explain(ExpressionPresenter @out)
		{
			// Writes an insert element carrying the position token text and the construction mode,
			// followed by the source subtree and then the target subtree.
			@out.startElement("insert");
			@out.emitAttribute("position", Token.tokens[this.position]);
			@out.emitAttribute("constructionMode", Validation.toString(this.constructionMode));
			this.sourceExpression.explain(@out);
			this.targetExpression.explain(@out);
			@out.endElement();
		}

		/// <summary>
		/// Checks the target at run time, then turns the source sequence into pending actions. For
		/// example, source (attribute a, attribute b, element e) inserted into element X gives two
		/// InsertAttributeActions on X and one InsertAction holding a copy of e, while source
		/// (element e, attribute a) fails with XUTY0004 when a is reached.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			160, 124, 102, 114, 99, 112, 103, 103, 
			135, 103, 116, 153, 177, 104, 104, 168, 
			105, 177, 104, 104, 168, 127, 0, 100, 
			145, 104, 104, 136, 105, 145, 104, 104, 
			136, 99, 142, 105, 100, 133, 126, 100, 
			177, 104, 104, 136, 106, 116, 177, 104, 
			104, 136, 177, 104, 104, 168, 169, 99, 
			124, 137, 110, 119, 138, 105, 234, 69, 
			255, 44, 70, 104, 255, 2, 69, 226, 
			60, 98, 104, 104, 136, 98, 99, 137, 
			101, 203, 110, 104, 147, 105, 109, 137, 
			132, 124, 174, 127, 0, 137, 103, 136, 
			110, 127, 0, 108, 130, 103, 135, 110, 
			106, 105, 105, 105, 105, 51, 168, 123, 
			104, 141
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void evaluatePendingUpdates(XPathContext context, PendingUpdateList pul)
		{
			// Gathers every non-attribute item in source order for the single InsertAction built
			// at the end.
			java.util.ArrayList arrayList = new java.util.ArrayList();
			NodeInfo nodeInfo = (NodeInfo)this.targetExpression.evaluateItem(context);
			bool flag = nodeInfo == null;
			if (flag)
			{
				net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("Target of insert expression must not be empty", "XUDY0027");
				exception.setLocator(this);
				exception.setXPathContext(context);
				throw exception;
			}
			int nodeKind = nodeInfo.getNodeKind();
			bool flag2 = this.position == 118 || this.position == 119;
			if (flag2)
			{
				// For before/after, only the four node kinds named in the XUTY0006 message are
				// accepted.
				switch (nodeKind)
				{
				case 1:
				case 3:
				case 8:
				case 7:
					break;
				default:
					{
						net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("When inserting before or after a node, that node must be an element, text, comment, or processing-instruction node", "XUTY0006");
						exception.setLocator(this);
						exception.setXPathContext(context);
						throw exception;
					}
				}
			}
			else
			{
				// For an insert into the target, only the two kinds named in the XUTY0005 message
				// are accepted.
				switch (nodeKind)
				{
				case 1:
				case 9:
					break;
				default:
					{
						net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("When inserting into a target node, that node must be an element or document node", "XUTY0005");
						exception.setLocator(this);
						exception.setXPathContext(context);
						throw exception;
					}
				}
			}
			// The node that receives new children: the target itself for an insert into it, and
			// its parent for before/after. For example, inserting before a text node inside
			// element P uses P.
			NodeInfo nodeInfo2 = (this.position != 118 && this.position != 119) ? nodeInfo : nodeInfo.getParent();
			// Only the before/after case can be null here, because the target itself was already
			// checked non-null.
			bool flag3 = nodeInfo2 == null;
			if (flag3)
			{
				net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("When inserting before or after a node, that node must have a parent", "XUDY0029");
				exception.setLocator(this);
				exception.setXPathContext(context);
				throw exception;
			}
			// The mutability check is made on the receiving node, not on the target.
			bool flag4 = !(nodeInfo2 is MutableNodeInfo);
			if (flag4)
			{
				net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("Target node of insert expression is not updateable", "SXUP0081");
				exception.setLocator(this);
				exception.setXPathContext(context);
				throw exception;
			}
			// Becomes true once a non-attribute item has been seen; any attribute after that point
			// raises XUTY0004.
			bool flag5 = false;
			SequenceIterator sequenceIterator = this.sourceExpression.iterate(context);
			while (true)
			{
				Item item = sequenceIterator.next();
				bool flag6 = item == null;
				if (flag6)
				{
					break;
				}
				bool flag7 = item is NodeInfo && ((NodeInfo)item).getNodeKind() == 2;
				if (flag7)
				{
					bool flag8 = flag5;
					if (flag8)
					{
						net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("Attributes must precede non-attributes in the list of nodes to be inserted", "XUTY0004");
						exception.setLocator(this);
						exception.setXPathContext(context);
						throw exception;
					}
					// An attribute needs an element to land on; the error code reports which form
					// of insert was used.
					bool flag9 = nodeInfo2.getNodeKind() != 1;
					if (flag9)
					{
						bool flag10 = this.position == 118 || this.position == 119;
						if (flag10)
						{
							net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("When inserting an attribute before or after a node, that node must have a parent and the parent must be an element", "XUDY0030");
							exception.setLocator(this);
							exception.setXPathContext(context);
							throw exception;
						}
						else
						{
							net.sf.saxon.trans.XPathException exception = new net.sf.saxon.trans.XPathException("When inserting an attribute into a target node, the target node must be an element", "XUTY0022");
							exception.setLocator(this);
							exception.setXPathContext(context);
							throw exception;
						}
					}
					NodeInfo nodeInfo3 = (NodeInfo)item;
					int num = 0;
					SimpleType simpleType;
					// Under mode 4 or an untyped receiver, the attribute becomes untypedAtomic and
					// carries no ID marks. Otherwise it keeps its own simple type, gets bit 2048
					// when isId is true or its fingerprint is 388, and gets bit 4096 when isIdref
					// is true.
					bool flag11 = this.constructionMode == 4 || Untyped.getInstance().Equals(nodeInfo2.getSchemaType());
					if (flag11)
					{
						simpleType = BuiltInAtomicType.UNTYPED_ATOMIC;
					}
					else
					{
						simpleType = (SimpleType)nodeInfo3.getSchemaType();
						bool flag12 = nodeInfo3.isId() || nodeInfo3.getFingerprint() == 388;
						if (flag12)
						{
							num |= 2048;
						}
						bool flag13 = nodeInfo3.isIdref();
						if (flag13)
						{
							num |= 4096;
						}
					}
					try
					{
						// Each attribute becomes its own action on the receiving node, named and
						// valued from the source attribute.
						InsertAttributeAction insertAttributeAction = new InsertAttributeAction(nodeInfo2, new NameOfNode(nodeInfo3), simpleType, (CharSequence)nodeInfo3.getStringValue(), num);
						insertAttributeAction.setOriginator(this);
						((PendingUpdateListImpl)pul).add(insertAttributeAction);
					}
					catch (net.sf.saxon.trans.XPathException exception2)
					{
						// The error gets this expression's location and context only where none is
						// set yet, then is rethrown.
						exception2.maybeSetLocation(this);
						exception2.maybeSetContext(context);
						throw;
					}
				}
				else
				{
					// Any item that is not an attribute node, atomic values included, goes to the
					// content list.
					flag5 = true;
					arrayList.add(item);
				}
			}
			// No InsertAction is added when the source yielded only attributes or nothing at all.
			bool flag14 = !arrayList.isEmpty();
			if (flag14)
			{
				// The temporary document is built with the receiving tree's own builder, carrying
				// over the configuration's line numbering and this expression's host language.
				Builder builder = ((MutableNodeInfo)nodeInfo2).newBuilder();
				Controller controller = context.getController();
				builder.setLineNumbering(controller.getConfiguration().isLineNumbering());
				PipelineConfiguration pipelineConfiguration = controller.makePipelineConfiguration();
				pipelineConfiguration.setHostLanguage(this.getHostLanguage());
				builder.setPipelineConfiguration(pipelineConfiguration);
				Receiver receiver = builder;
				// This is the same condition used for attributes, so untyped content skips
				// validation.
				bool flag15 = this.constructionMode == 4 || Untyped.getInstance().Equals(nodeInfo2.getSchemaType());
				if (flag15)
				{
					receiver = new SkipValidator(builder);
				}
				TreeReceiver treeReceiver = new TreeReceiver(receiver);
				treeReceiver.setPipelineConfiguration(pipelineConfiguration);
				treeReceiver.open();
				// Wrapping the appended items in one document gives the copied nodes a common
				// root, which is read back below.
				treeReceiver.startDocument(0);
				int num2 = this.preserveNamespaces ? 2 : 0;
				Iterator iterator = arrayList.iterator();
				while (iterator.hasNext())
				{
					Item item2 = (Item)iterator.next();
					// Each item is appended with the copy option chosen from preserveNamespaces.
					treeReceiver.append(item2, 0, num2);
				}
				treeReceiver.endDocument();
				treeReceiver.close();
				DocumentInfo documentInfo = (DocumentInfo)builder.getCurrentRoot();
				// The nodes returned by iterateAxis(3) on the temporary document become the
				// content array.
				SequenceExtent sequenceExtent = new SequenceExtent(((NodeInfo)documentInfo).iterateAxis(3));
				int length = sequenceExtent.getLength();
				NodeInfo[] array = new NodeInfo[length];
				int num3 = 0;
				while (true)
				{
					bool flag17 = num3 >= length;
					if (flag17)
					{
						break;
					}
					array[num3] = (NodeInfo)sequenceExtent.itemAt(num3);
					num3++;
				}
				// The action records the original target and position, not the receiving node
				// chosen earlier.
				InsertAction insertAction = new InsertAction(array, (MutableNodeInfo)nodeInfo, this.position, this.inheritNamespaces);
				insertAction.setOriginator(this);
				((PendingUpdateListImpl)pul).add(insertAction);
			}
		}

		[LineNumberTable(403)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			return new InterpretedExpressionCompiler();
		}
	}
}
