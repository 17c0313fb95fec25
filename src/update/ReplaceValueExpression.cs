/*
 * Represents an updating expression that replaces the string value of a single target node.
 * typeCheck converts the replacement into a stringified ValueOf expression and constrains the
 * target to one node, using the same two checks as node replacement. At run time
 * evaluatePendingUpdates computes the replacement string and rejects values that are illegal for
 * comment and processing-instruction targets. It also rejects document and namespace targets,
 * requires the target itself to be mutable, and adds one ReplaceValueAction to the pending update
 * list. Unlike node replacement, it has no construction mode and never inspects the parent.
 */
#pragma warning disable 109
namespace com.weldelia.update
{
	[global::System.Serializable]
	public class ReplaceValueExpression : com.weldelia.update.BasicUpdatingExpression
	{
		/// <summary>
		/// Must yield exactly one node once typeCheck has added its static checks.
		/// </summary>
		private net.sf.saxon.expr.Expression targetExpression;
		
		/// <summary>
		/// After typeCheck this holds a ValueOf wrapper around the stringified replacement, not the
		/// expression originally given.
		/// </summary>
		private net.sf.saxon.expr.Expression replacement;
		/// <summary>
		/// Calls the base class hook; as with ReplaceNodeExpression, InitializeValueStatics below
		/// exists so that calling it runs this first.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static ReplaceValueExpression()
		{
			com.weldelia.update.BasicUpdatingExpression.NoOpHook();
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void  InitializeValueStatics()
		{
		}
		
		/// <summary>
		/// Stores both expressions without null checks.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 182, 104, 103, 103})]
		public ReplaceValueExpression(net.sf.saxon.expr.Expression target, net.sf.saxon.expr.Expression replacement):base()
		{
			this.targetExpression = target;
			this.replacement = replacement;
		}

        /// <summary>
        /// Yields the target first and then the replacement, so later passes see both children.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
        [global::IKVM.Attributes.LineNumberTable(54)]
        public override global::java.util.Iterator iterateSubExpressions()
        {
            return new net.sf.saxon.expr.PairIterator(this.targetExpression, this.replacement);
        }
        
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{19, 114, 114})]
		public override net.sf.saxon.expr.Expression simplify(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			// Each child is replaced by whatever the visitor returns, and this expression is
			// returned.
			this.targetExpression = visitor.simplify(this.targetExpression);
			this.replacement = visitor.simplify(this.replacement);
			return this;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{54, 115, 211, 120, 248, 69, 110, 107, 185, 110, 107, 153})]
		public override net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			this.targetExpression = visitor.typeCheck(this.targetExpression, contextItemType);
			this.replacement = visitor.typeCheck(this.replacement, contextItemType);
			// Stringifying happens after the child's own type check, then the result is wrapped in
			// ValueOf. evaluatePendingUpdates calls evaluateItem on this wrapper and uses only the
			// string value of what it returns.
			this.replacement = net.sf.saxon.query.QueryParser.stringify(replacement, true, visitor.getConfiguration());
			this.replacement = new net.sf.saxon.expr.instruct.ValueOf(this.replacement, false, true);
			net.sf.saxon.expr.parser.RoleLocator role;
			// Same two-stage target check as in node replacement. For example, () reports XUDY0027
			// and (a, b) reports XUTY0008.
			role = new net.sf.saxon.expr.parser.RoleLocator(10, (global::System.Object) "replace", 0);
			role.setErrorCode("XUDY0027");
			targetExpression = net.sf.saxon.expr.parser.TypeChecker.staticTypeCheck(targetExpression, net.sf.saxon.value.SequenceType.NON_EMPTY_SEQUENCE, false, role, visitor);
			role = new net.sf.saxon.expr.parser.RoleLocator(10, (global::System.Object) "replace", 0);
			role.setErrorCode("XUTY0008");
			targetExpression = net.sf.saxon.expr.parser.TypeChecker.staticTypeCheck(targetExpression, net.sf.saxon.value.SequenceType.OPTIONAL_NODE, false, role, visitor);
			return this;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{97, 115, 115})]
		public override net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			this.targetExpression = visitor.optimize(targetExpression, contextItemType);
			this.replacement = visitor.optimize(replacement, contextItemType);
			return this;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{108, 105, 99, 130, 115, 115})]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		public override net.sf.saxon.expr.Expression promote(net.sf.saxon.expr.parser.PromotionOffer offer, net.sf.saxon.expr.Expression parent)
		{
			// If the offer takes over the whole expression, its result replaces this one.
			// Otherwise the offer is pushed into each child.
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
		[global::IKVM.Attributes.LineNumberTable(175)]
		public override net.sf.saxon.expr.Expression copy()
		{
			// Copies both children deeply, so the copy shares no subexpression with this
			// expression.
			return new com.weldelia.update.ReplaceValueExpression(this.targetExpression.copy(), this.replacement.copy());
		}
		
		/// <summary>
		/// The parameter shadows the field, so the field is reached through this. The method
		/// returns true if either slot held the original.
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
		[global::IKVM.Attributes.LineNumberTable(new byte[]{160, 91, 108, 108, 108, 103})]
		public override void  explain(net.sf.saxon.trace.ExpressionPresenter @out)
		{
			// Writes a replaceValue element containing the target and then the replacement.
			@out.startElement("replaceValue");
			this.targetExpression.explain(@out);
			this.replacement.explain(@out);
			@out.endElement();
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
            {
                160, 107, 109, 113, 114, 98, 159, 15, 110, 149, 109, 242, 69, 110, 242, 69, 
                144, 130, 144, 226, 69, 99, 103, 103, 135, 104, 145, 104, 168, 110, 104, 255, 
                2, 69, 226, 60, 98, 104, 104, 136
            })]
		[global::IKVM.Attributes.Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		public override void  evaluatePendingUpdates(net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.PendingUpdateList pul)
		{
			net.sf.saxon.om.Item replacementItem = this.replacement.evaluateItem(context);
			// An empty replacement becomes the empty string, which passes every content check
			// below.
			System.String replacementValue = replacementItem != null?replacementItem.getStringValue():"";
			net.sf.saxon.om.NodeInfo target = (net.sf.saxon.om.NodeInfo) this.targetExpression.evaluateItem(context);
			net.sf.saxon.trans.XPathException err = null;
			// Each case only records err, so every error is thrown from one place after the
			// switch.
			switch (target.getNodeKind())
			{
				
				// For example, "a--b" fails the adjacent-hyphen check, "ab-" fails the
				// trailing-hyphen check and "a-b" passes.
				case net.sf.saxon.type.Type.COMMENT:
				{
					if (replacementValue.IndexOf("--", System.StringComparison.Ordinal) >= 0)
					{
						err = new net.sf.saxon.trans.XPathException("Replacement comment value cannot contain two adjacent hyphens", "XQDY0072");
					}
					else if (replacementValue.EndsWith("-", System.StringComparison.Ordinal))
					{
						err = new net.sf.saxon.trans.XPathException("Replacement comment value cannot end with a hyphen", "XQDY0072");
					}
					break;
				}
				
				case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION: 
				{
					// Any occurrence of "?>" in the value is rejected.
					if (replacementValue.IndexOf("?>", System.StringComparison.Ordinal) >= 0)
					{
						err = new net.sf.saxon.trans.XPathException("Replacement processing instruction value cannot contain \'?\u003e\'", "XQDY0026");
					}
					break;
				}
				
				// Document and namespace targets are rejected regardless of the replacement value.
				case net.sf.saxon.type.Type.DOCUMENT: 
				{
					err = new net.sf.saxon.trans.XPathException("Cannot replace the value of a document node", "XUTY0008");
					break;
				}
				
				case net.sf.saxon.type.Type.NAMESPACE: 
				{
					err = new net.sf.saxon.trans.XPathException("Cannot replace the value of a namespace node", "XUTY0008");
					break;
				}
				
				// Other node kinds, such as elements, attributes and text, get no content check
				// here.
				default: 
				{
					break;
				}
				
			}
			// Content errors take priority over the mutability check. For example, a comment value
			// containing "--" on an immutable tree reports XQDY0072 rather than SXUP0081.
			if (err != null)
			{
				err.setLocator(this);
				err.setXPathContext(context);
				throw err;
			}
			else if (!(target is net.sf.saxon.om.MutableNodeInfo))
			{
				// Here the target itself must be mutable, unlike node replacement, which checks
				// the parent.
				net.sf.saxon.trans.XPathException err2 = new net.sf.saxon.trans.XPathException("Target node of replace expression is not updateable", "SXUP0081");
				err2.setLocator(this);
				throw err2;
			}

			try
			{
				// An XPathException from the action constructor gets a location and context only
				// if it lacks them, and is then rethrown.
				com.weldelia.update.ReplaceValueAction action = new com.weldelia.update.ReplaceValueAction(replacementValue, (net.sf.saxon.om.MutableNodeInfo) target);
				action.setOriginator(this);
				((com.weldelia.update.PendingUpdateListImpl) pul).add(action);
			}
			catch (net.sf.saxon.trans.XPathException e)
			{
				net.sf.saxon.trans.XPathException err2 = e;
				err2.maybeSetLocation(this);
				err2.maybeSetContext(context);
				throw err2;
			}
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(281)]
		public override com.weldelia.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			// Returns a new InterpretedExpressionCompiler on each call.
			return new com.weldelia.bytecode.InterpretedExpressionCompiler();
		}
	}
}
