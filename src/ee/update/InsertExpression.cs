/*
 * Evaluates an insert update expression by turning its source sequence into queued actions against
 * a target node, rather than changing any tree at once. Type checking narrows the target to at
 * most one node. At run time the target is evaluated and its kind checked, and for before/after
 * its parent is checked too; the node that receives the content must be a MutableNodeInfo. Each
 * attribute item in the source becomes an InsertAttributeAction added straight to the pending
 * update list. The remaining items are copied into a fresh tree built by that node's own builder
 * and handed over as one InsertAction.
 */
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.validate;

namespace com.weldelia.ee.update{

	public class InsertExpression:BasicUpdatingExpression
	{
		/// <summary>
		/// Values of position that mean before or after; any other value is handled as insertion
		/// into the target, which changes both the allowed target kinds and which node receives the
		/// content.
		/// </summary>
		private const int INSERT_BEFORE = 118;
		private const int INSERT_AFTER = 119;
		/// <summary>
		/// Role kind passed to each RoleDiagnostic built in typeCheck.
		/// </summary>
		private const int INSERT_ROLE = 10;
		/// <summary>
		/// Bit flags OR'd into the value constraint of an inserted attribute. For a source
		/// attribute that is both an ID and an IDREF, the constraint is 2048 | 4096 = 6144.
		/// </summary>
		private const int IS_ID = 2048;
		private const int IS_IDREF = 4096;
		/// <summary>
		/// Copy option passed to TreeReceiver.append only when preserveNamespaces is set; otherwise
		/// 0 is passed.
		/// </summary>
		private const int ALL_NAMESPACES = 524288;

		private int position;
		/// <summary>
		/// Compared with Validation.STRIP to decide whether inserted content is made untyped.
		/// </summary>
		private int constructionMode;
		private bool inheritNamespaces;
		private bool preserveNamespaces;
		private Operand sourceOp;
		private Operand targetOp;

		[LineNumberTable(new byte[]{159, 130, 134, 104, 114, 114, 103, 104, 103, 103})]
		public  InsertExpression(Expression source, Expression target, int position, int constructionMode, bool inherit, bool preserve) {
			// Source and target are wrapped as Operand objects so operands() can expose both to
			// generic expression walks.
			sourceOp = new Operand(this, source, OperandRole.dki);
			targetOp = new Operand(this, target, OperandRole.dkc);
			this.position = position;
			this.constructionMode = constructionMode;
			this.inheritNamespaces = inherit;
			this.preserveNamespaces = preserve;
		}
		
		[LineNumberTable(68)]
		public virtual Expression getTargetExpression() {
			return targetOp.getChildExpression();
		}
		
		[LineNumberTable(new byte[]{22, 110})]
		
		public virtual void  setTargetExpression(Expression targetExpression) {
			targetOp.setChildExpression(targetExpression);
		}
		
		[LineNumberTable(60)]
		
		public virtual Expression getSourceExpression() {
			return sourceOp.getChildExpression();
		}
		
		[LineNumberTable(new byte[]{14, 110})]
		
		public virtual void  setSourceExpression(Expression sourceExpression) {
			sourceOp.setChildExpression(sourceExpression);
		}
		
		[Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;")]
		[LineNumberTable(87)]
		public override java.lang.Iterable operands() {
			return operandList(new Operand[]{sourceOp, targetOp});
		}
		
		[LineNumberTable(new byte[]{65, 232, 71, 141, 110, 107, 153, 110, 127, 7, 121}), Throws(new System.String[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo) {
			// Children are checked first, so the static checks below see the already type-checked
			// target.
			typeCheckChildren(visitor, contextInfo);
			net.sf.saxon.expr.parser.TypeChecker tc = visitor.getConfiguration().getTypeChecker(false);
			RoleDiagnostic role0 = new RoleDiagnostic(INSERT_ROLE, "insert", 1);
			role0.setErrorCode("XUDY0027");
			// The target goes through two static checks. This first one requires a single node and
			// reports XUDY0027.
			setTargetExpression(tc.staticTypeCheck(getTargetExpression(), SequenceType.SINGLE_NODE, role0, visitor));
			// A new diagnostic is built so the second check reports the code that matches the
			// position: XUTY0006 for before/after, XUTY0005 otherwise.
			role0 = new RoleDiagnostic(INSERT_ROLE, "insert", 1);
			role0.setErrorCode(position == INSERT_BEFORE || position == INSERT_AFTER?"XUTY0006":"XUTY0005");
			setTargetExpression(tc.staticTypeCheck(getTargetExpression(), SequenceType.OPTIONAL_NODE, role0, visitor));
			return this;
		}
		
		[LineNumberTable(new byte[]{93, 159, 23, 103})]
		public override Expression copy(RebindingMap rebindings) {
			// Both child expressions are copied under the same rebindings, and all four settings
			// are carried over unchanged.
			InsertExpression target = new InsertExpression(getSourceExpression().copy(rebindings), getTargetExpression().copy(rebindings), this.position, this.constructionMode, this.inheritNamespaces, this.preserveNamespaces);
			ExpressionTool.copyLocationInfo(this, target);
			return target;
		}
		
		[LineNumberTable(new byte[]{160, 73, 102, 114, 99, 112, 108, 103, 135, 103, 116, 156, 177, 109, 104, 168, 105, 177, 109, 104, 168, 127, 0, 100, 145, 109, 104, 136, 105, 145, 109, 104, 136, 99, 142, 111, 126, 100, 177, 109, 104, 136, 109, 116, 177, 109, 104, 136, 177, 109, 104, 168, 169, 99, 124, 137, 110, 127, 16, 138, 105, 234, 69, 132, 137, 159, 28, 104, 255, 2, 69, 226, 60, 98, 109, 104, 136, 101, 99, 174, 203, 110, 104, 147, 105, 114, 104, 137, 132, 124, 174, 124, 137, 103, 136, 114, 127, 0, 112, 130, 103, 135, 105, 106, 105, 105, 105, 105, 51, 168, 123, 104, 141})]
		[Throws(new System.String[] { "net.sf.saxon.trans.XPathException" })]
		public override void  evaluatePendingUpdates(XPathContext context, PendingUpdateList pul) {
			// Non-attribute source items, kept in source order until every attribute has been
			// queued.
			java.util.ArrayList sourceNodes = new java.util.ArrayList();
			NodeInfo target = (NodeInfo) getTargetExpression().evaluateItem(context);
			// An empty target is a dynamic error even after the static checks, since it can only
			// be detected at evaluation.
			if (target == null) {
				XPathException err = new XPathException("Target of insert expression must not be empty", "XUDY0027");
				err.setLocation(getLocation());
				err.setXPathContext(context);
				throw err;
			}
			int targetKind = target.getNodeKind();
			if (position == INSERT_BEFORE || position == INSERT_AFTER) {
				if (targetKind != net.sf.saxon.type.Type.ELEMENT && targetKind != net.sf.saxon.type.Type.TEXT && targetKind != net.sf.saxon.type.Type.COMMENT && targetKind != net.sf.saxon.type.Type.PROCESSING_INSTRUCTION) {
					XPathException err = new XPathException("When inserting before or after a node, that node must be an element, text, comment, or processing-instruction node", "XUTY0006");
					err.setLocation(getLocation());
					err.setXPathContext(context);
					throw err;
				}
			}
			else {
				if (targetKind != net.sf.saxon.type.Type.ELEMENT && targetKind != net.sf.saxon.type.Type.DOCUMENT) {
					XPathException err = new XPathException("When inserting into a target node, that node must be an element or document node", "XUTY0005");
					err.setLocation(getLocation());
					err.setXPathContext(context);
					throw err;
				}
			}
			// For before/after, the content lands in the target's parent; for into, it lands in
			// the target itself. In the into case the target is already non-null, so the null
			// check below can only fail for before/after.
			NodeInfo destination = (position == INSERT_BEFORE || position == INSERT_AFTER)?target.getParent():target;
			if (destination == null) {
				XPathException err = new XPathException("When inserting before or after a node, that node must have a parent", "XUDY0029");
				err.setLocation(getLocation());
				err.setXPathContext(context);
				throw err;
			}
			// Only a MutableNodeInfo supplies the builder used further down and can receive the
			// queued actions.
			if (!(destination is MutableNodeInfo)) {
				XPathException err = new XPathException("Target node of insert expression is not updateable", "SXUP0081");
				err.setLocation(getLocation());
				err.setXPathContext(context);
				throw err;
			}
			// Becomes true at the first non-attribute item. Any later attribute then fails, e.g.
			// the source (<b/>, @a) raises XUTY0004 at @a.
			bool afterNonAttribute = false;
			SequenceIterator iterate = getSourceExpression().iterate(context);
			Item item;
			while ((item = iterate.next()) != null) {
				if (item is NodeInfo && ((NodeInfo) item).getNodeKind() == net.sf.saxon.type.Type.ATTRIBUTE) {
					if (afterNonAttribute) {
						XPathException err = new XPathException("Attributes must precede non-attributes in the list of nodes to be inserted", "XUTY0004");
						err.setLocation(getLocation());
						err.setXPathContext(context);
						throw err;
					}
					// Attributes can only go on an element. The error code depends on the
					// position, because for before/after the offending node is the parent and not
					// the target.
					if (destination.getNodeKind() != net.sf.saxon.type.Type.ELEMENT) {
						if (position == INSERT_BEFORE || position == INSERT_AFTER) {
							XPathException err = new XPathException("When inserting an attribute before or after a node, that node must have a parent and the parent must be an element", "XUDY0030");
							err.setLocation(getLocation());
							err.setXPathContext(context);
							throw err;
						}
						else {
							XPathException err = new XPathException("When inserting an attribute into a target node, the target node must be an element", "XUTY0022");
							err.setLocation(getLocation());
							err.setXPathContext(context);
							throw err;
						}
					}
					NodeInfo node = (NodeInfo) item;
					int valueConstraint = 0;
					SimpleType type;
					// When stripping, or when the receiving node is untyped, attributes are
					// inserted as untypedAtomic and no ID/IDREF flags are set. Otherwise the
					// attribute keeps its own schema type and flags.
					if (constructionMode == Validation.STRIP || Untyped.getInstance().equals(destination.getSchemaType())) {
						type = BuiltInAtomicType.UNTYPED_ATOMIC;
					}
					else {
						type = (SimpleType) node.getSchemaType();
						// An attribute counts as an ID if the node says so, or if it is xml:id by
						// name and namespace.
						if (node.isId() || "id".Equals(node.getLocalPart()) && net.sf.saxon.lib.NamespaceConstant.XML.Equals(node.getURI())) {
							valueConstraint |= IS_ID;
						}
						if (node.isIdref()) {
							valueConstraint |= IS_IDREF;
						}
					}
					InsertAttributeAction iat;
					try {
						System.String stringValue = node.getStringValue();
						// The action copies the attribute's name and string value rather than
						// holding the source node itself.
						iat = new InsertAttributeAction(destination, net.sf.saxon.om.NameOfNode.makeName(node), type, java.lang.CharSequence.Cast(stringValue), valueConstraint);
						iat.setOriginator(this);
						((PendingUpdateListImpl) pul).add(iat);
					}
					catch (XPathException e) {
						// Location and context are only filled in when the caught error lacks
						// them, so any more specific details stay in place.
						XPathException err = e;
						err.maybeSetLocation(getLocation());
						err.maybeSetContext(context);
						throw err;
					}
				}
				else {
					// Any item that is not an attribute node, atomic values included, is kept for
					// the tree-building step.
					afterNonAttribute = true;
					sourceNodes.add(item);
				}
			}
			// Nothing is queued for the content when the source held only attributes or was empty.
			if (!sourceNodes.isEmpty()) {
				// The temporary tree comes from the receiving node's builder, so the copied nodes
				// are of a kind that node can accept.
				Builder builder = ((MutableNodeInfo) destination).newBuilder();
				net.sf.saxon.Controller controller = context.getController();
				builder.setLineNumbering(controller.getConfiguration().isLineNumbering());
				PipelineConfiguration pipe = controller.makePipelineConfiguration();
				pipe.setHostLanguage(getPackageData().getHostLanguage());
				pipe.setXPathContext(context);
				builder.setPipelineConfiguration(pipe);
				Receiver receiver = builder;
				// The same rule as for attributes applies: stripping or an untyped receiver routes
				// content through SkipValidator so it carries no type annotations.
				if (constructionMode == Validation.STRIP || Untyped.getInstance().equals(destination.getSchemaType())) {
					receiver = new SkipValidator(builder);
				}
				// All items are appended inside one document wrapper, so they end up as children
				// of a single root.
				TreeReceiver splitter = new TreeReceiver(receiver);
				splitter.setPipelineConfiguration(pipe);
				splitter.open();
				splitter.startDocument(0);
				int opt = preserveNamespaces?ALL_NAMESPACES:0;
				java.util.Iterator it = sourceNodes.iterator();
				while (it.hasNext()) {
					Item sourceItem = (Item) it.next();
					splitter.append(sourceItem, ExplicitLocation.UNKNOWN_LOCATION, opt);
				}
				splitter.endDocument();
				splitter.close();
				// The root's children become the inserted nodes. For example, the source (<b/>,
				// <c/>) yields a sources array of length 2.
				NodeInfo doc = builder.getCurrentRoot();
				AxisIterator children = doc.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
				SequenceExtent seq = new SequenceExtent(children);
				int last = seq.getLength();
				NodeInfo[] sources = new NodeInfo[last];
				for (int i = 0; i < last; i++) {
					sources[i] = (NodeInfo) seq.itemAt(i);
				}
				// The action is tied to the original target and position, not the destination, so
				// before/after/into is resolved when the action is applied.
				InsertAction act = new InsertAction(sources, (MutableNodeInfo) target, this.position, this.inheritNamespaces);
				act.setOriginator(this);
				((PendingUpdateListImpl) pul).add(act);
			}
		}
		
		public override System.String getExpressionName() {
			return "insert";
		}
		
		[LineNumberTable(new byte[]{119, 109, 119, 118, 108, 108, 103})]
		[Throws(new System.String[] { "net.sf.saxon.trans.XPathException" })]
		public override void  export(ExpressionPresenter @out) {
			@out.startElement("insert", this);
			// The position code is written as its token text by indexing Token.tokens, and the
			// construction mode is written through Validation.toString.
			@out.emitAttribute("position", Token.tokens[this.position]);
			@out.emitAttribute("constructionMode", Validation.toString(constructionMode));
			getSourceExpression().export(@out);
			getTargetExpression().export(@out);
			@out.endElement();
		}
	}
}
