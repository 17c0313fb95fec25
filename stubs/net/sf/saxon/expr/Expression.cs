// Stand-in for the base engine's Expression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class Expression : java.lang.Object
	{
		internal net.sf.saxon.expr.parser.Location location;

		public virtual global::net.sf.saxon.type.ItemType getItemType()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getItemType is not available in the engine stand-in");
		}

		/// <summary>
		/// Saxon declares export abstract so each expression writes itself; this stub writes
		/// nothing.
		/// </summary>
		public virtual void export(global::net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		protected internal virtual int computeCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.computeCardinality is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression copy(global::net.sf.saxon.expr.parser.RebindingMap rebindings)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.copy is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression simplify()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.simplify is not available in the engine stand-in");
		}

		public virtual global::java.lang.Iterable operands()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.operands is not available in the engine stand-in");
		}

		/// <summary>
		/// This throws here, where Saxon's default reads the first item from iterate.
		/// </summary>
		public virtual global::net.sf.saxon.om.Item evaluateItem(global::net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.evaluateItem is not available in the engine stand-in");
		}

		public virtual int getImplementationMethod()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getImplementationMethod is not available in the engine stand-in");
		}

		protected internal virtual int computeHashCode()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.computeHashCode is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression typeCheck(global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, global::net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.typeCheck is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression optimize(global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, global::net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.optimize is not available in the engine stand-in");
		}

		protected internal virtual int computeSpecialProperties()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.computeSpecialProperties is not available in the engine stand-in");
		}

		/// <summary>
		/// This throws here, where Saxon's default wraps the result of evaluateItem.
		/// </summary>
		public virtual global::net.sf.saxon.om.SequenceIterator iterate(global::net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.iterate is not available in the engine stand-in");
		}

		public virtual int computeDependencies()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.computeDependencies is not available in the engine stand-in");
		}

		public virtual string getExpressionName()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getExpressionName is not available in the engine stand-in");
		}

		public virtual string toShortString()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.toShortString is not available in the engine stand-in");
		}

		public virtual bool effectiveBooleanValue(global::net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.effectiveBooleanValue is not available in the engine stand-in");
		}

		public virtual bool isInstruction()
		{
			return false;
		}

		public virtual bool allowExtractingCommonSubexpressions()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.allowExtractingCommonSubexpressions is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression unordered(bool retainAllNodes, bool forStreaming)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.unordered is not available in the engine stand-in");
		}

		/// <summary>
		/// This does nothing here, while Saxon's default evaluates the expression and appends its
		/// items to the output.
		/// </summary>
		public virtual void process(global::net.sf.saxon.expr.XPathContext context)
		{
		}

		public virtual string getStreamerName()
		{
			return null;
		}

		public virtual bool isUpdatingExpression()
		{
			return false;
		}

		/// <summary>
		/// This does nothing here, while Saxon throws for an expression that is neither updating
		/// nor vacuous.
		/// </summary>
		public virtual void evaluatePendingUpdates(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.expr.PendingUpdateList pul)
		{
		}

		/// <summary>
		/// This does nothing here, while Saxon rejects an updating operand.
		/// </summary>
		public virtual void checkForUpdatingSubexpressions()
		{
		}

		public Expression()
		{
		}

		public Expression(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public net.sf.saxon.value.Cardinality Cardinality;

		public const int EVALUATE_METHOD = 1 << 0;

		public net.sf.saxon.type.ItemType ItemType;

		public const int ITERATE_METHOD = 1 << 1;

		public net.sf.saxon.expr.parser.Location Location;

		public const int PROCESS_METHOD = 1 << 2;

		public virtual net.sf.saxon.expr.parser.PathMap.PathMapNodeSet addToPathMap(net.sf.saxon.expr.parser.PathMap pathMap, net.sf.saxon.expr.parser.PathMap.PathMapNodeSet pathMapNodeSet)
		{
			return pathMapNodeSet;
		}

		/// <summary>
		/// This does nothing here, while Saxon links the child to this expression as its parent.
		/// </summary>
		public virtual void adoptChildExpression(net.sf.saxon.expr.Expression expression0)
		{
		}

		public virtual void checkPermittedContents(net.sf.saxon.type.SchemaType parentType, net.sf.saxon.expr.StaticContext env, bool whole)
		{
		}

		public virtual void checkPermittedContents(net.sf.saxon.type.SchemaType parentType, bool whole)
		{
		}

		public virtual net.sf.saxon.expr.Expression copy()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.copy is not available in the engine stand-in");
		}

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.expr.Expression doPromotion(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.parser.PromotionOffer promotionOffer1)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.doPromotion is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence evaluateAsString(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.evaluateAsString is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence evaluateAsString(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.evaluateAsString is not available in the engine stand-in");
		}

		public virtual void explain(net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		public virtual int getCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getConfiguration is not available in the engine stand-in");
		}

		public virtual int getConstructType()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getConstructType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Container getContainer()
		{
			return container as net.sf.saxon.expr.Container;
		}

		public virtual int getCost()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getCost is not available in the engine stand-in");
		}

		public virtual int getDependencies()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getDependencies is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getExecutable is not available in the engine stand-in");
		}

		// The engine stand-in names no bytecode compiler of its own for an expression.
		public virtual global::com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			return null;
		}

		public virtual object getExtraProperty(string arg0)
		{
			object value;
			return extraProperties.TryGetValue(arg0, out value) ? value : null;
		}

		public virtual int getHostLanguage()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getHostLanguage is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.IntegerValue[] getIntegerBounds()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getIntegerBounds is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getInterpretedExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getInterpretedExpression is not available in the engine stand-in");
		}

		public virtual int getIntrinsicDependencies()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getIntrinsicDependencies is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getItemType(net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getItemType is not available in the engine stand-in");
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getLineNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location getLocation()
		{
			return location;
		}

		private int locationId;

		public virtual int getLocationId()
		{
			return locationId;
		}

		public virtual void setLocationId(int id)
		{
			locationId = id;
		}

		public virtual net.sf.saxon.om.StructuredQName getObjectName()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getObjectName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			return retainedStaticContext == null ? null : retainedStaticContext.getPackageData();
		}

		public virtual net.sf.saxon.expr.Expression getParentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getParentExpression is not available in the engine stand-in");
		}

		public virtual global::java.lang.Enum getPosture()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getPosture is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator getProperties()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getProperties is not available in the engine stand-in");
		}

		public virtual object getProperty(string name)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getProperty is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext getRetainedStaticContext()
		{
			return retainedStaticContext;
		}

		public virtual int getSpecialProperties()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getSpecialProperties is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getStaticType()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getStaticType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UType getStaticUType(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getStaticUType is not available in the engine stand-in");
		}

		public virtual object getStreamability(bool allowExtensions, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo, global::java.util.List reasons)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getStreamability is not available in the engine stand-in");
		}

		protected internal virtual global::com.weldelia.ee.stream.adjunct.StreamingAdjunct getStreamingAdjunct()
		{
			return null;
		}

		public virtual global::java.lang.Enum getSweep()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.getSweep is not available in the engine stand-in");
		}

		public virtual string getSystemId()
		{
			return location == null ? null : location.getSystemId();
		}

		public virtual bool hasSpecialProperty(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.hasSpecialProperty is not available in the engine stand-in");
		}

		public virtual bool implementsStaticTypeCheck()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.implementsStaticTypeCheck is not available in the engine stand-in");
		}

		public virtual bool isCallOn(global::System.Type type0)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.isCallOn is not available in the engine stand-in");
		}

		public virtual bool isEqual(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.isEqual is not available in the engine stand-in");
		}

		public virtual bool isLiftable(bool arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.isLiftable is not available in the engine stand-in");
		}

		public virtual bool isSubtreeExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.isSubtreeExpression is not available in the engine stand-in");
		}

		public virtual bool isVacuousExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.isVacuousExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.evpull.EventIterator iterateEvents(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.iterateEvents is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iterateSubExpressionInfo()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.iterateSubExpressionInfo is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iterateSubExpressions()
		{
			throw new net.sf.saxon.trans.XPathException("Expression.iterateSubExpressions is not available in the engine stand-in");
		}

		public virtual global::java.lang.Iterable operandList(net.sf.saxon.expr.Operand[] operands0)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.operandList is not available in the engine stand-in");
		}

		public virtual global::java.lang.Iterable operandList(net.sf.saxon.expr.Operand operand0, net.sf.saxon.expr.Operand operand1, net.sf.saxon.expr.Operand operand2)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.operandList is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression promote(net.sf.saxon.expr.parser.PromotionOffer offer, net.sf.saxon.expr.Expression parent)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.promote is not available in the engine stand-in");
		}

		public virtual bool replaceOperand(net.sf.saxon.expr.Expression original, net.sf.saxon.expr.Expression replacement)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.replaceOperand is not available in the engine stand-in");
		}

		public virtual bool replaceSubExpression(net.sf.saxon.expr.Expression original, net.sf.saxon.expr.Expression replacement)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.replaceSubExpression is not available in the engine stand-in");
		}

		public virtual void replaceSubExpression(net.sf.saxon.expr.Expression expression0, object arg1)
		{
		}

		private object container;

		public virtual void setContainer(object xPathStaticContext0)
		{
			this.container = xPathStaticContext0;
		}

		private int evaluationMethod;

		public virtual void setEvaluationMethod(int arg0)
		{
			this.evaluationMethod = arg0;
		}

		private readonly global::System.Collections.Generic.Dictionary<string, object> extraProperties = new global::System.Collections.Generic.Dictionary<string, object>();

		public virtual void setExtraProperty(string arg0, object arg1)
		{
			extraProperties[arg0] = arg1;
		}

		public virtual void setLocation(net.sf.saxon.expr.parser.Location location)
		{
			this.location = location;
		}

		private object postureAndSweep;

		public virtual void setPostureAndSweep(object postureAndSweep0)
		{
			this.postureAndSweep = postureAndSweep0;
		}

		private net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext;

		public virtual void setRetainedStaticContext(net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext0)
		{
			this.retainedStaticContext = retainedStaticContext0;
		}

		public virtual net.sf.saxon.expr.Expression simplify(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.simplify is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression staticTypeCheck(net.sf.saxon.value.SequenceType sequenceType0, bool arg1, net.sf.saxon.expr.parser.RoleDiagnostic roleDiagnostic2, net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor3)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.staticTypeCheck is not available in the engine stand-in");
		}

		public virtual void typeCheckChildren(net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor0, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfo1)
		{
		}

		public virtual net.sf.saxon.expr.Expression unordered(bool retainAllNodes)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.unordered is not available in the engine stand-in");
		}

		public net.sf.saxon.value.IntegerValue[] IntegerBounds;

		public virtual net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.optimize is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("Expression.typeCheck is not available in the engine stand-in");
		}
	}
}
