// Stand-in for the base engine's Optimizer: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class Optimizer : java.lang.Object
	{
		public virtual global::net.sf.saxon.om.Function makeCastToUnion(global::net.sf.saxon.type.UnionType type, global::net.sf.saxon.om.NamespaceResolver resolver)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeCastToUnion is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression makeCastToUnion(global::net.sf.saxon.expr.Expression operand, global::net.sf.saxon.type.SchemaType targetType, bool allowsEmpty)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeCastToUnion is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.BinaryExpression optimizeGeneralComparison(global::net.sf.saxon.expr.GeneralComparison gc, bool backwardsCompatible)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.optimizeGeneralComparison is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression optimizeCopy(global::net.sf.saxon.expr.Expression select)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.optimizeCopy is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.FilterExpression convertToFilterExpression(global::net.sf.saxon.expr.SlashExpression pathExp, global::net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.convertToFilterExpression is not available in the engine stand-in");
		}

		public virtual void makeCopyOperationsExplicit(global::net.sf.saxon.expr.Expression parent, global::net.sf.saxon.expr.Expression child)
		{
		}

		public virtual global::net.sf.saxon.expr.Expression makeCastableToUnion(global::net.sf.saxon.expr.Expression operand, global::net.sf.saxon.type.SchemaType targetType, bool allowsEmpty)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeCastableToUnion is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression makeCastableToList(global::net.sf.saxon.expr.Expression operand, global::net.sf.saxon.type.SchemaType targetType, bool allowsEmpty)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeCastableToList is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression optimizeForExpressionForStreaming(global::net.sf.saxon.expr.ForExpression expr)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.optimizeForExpressionForStreaming is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression optimizeQuantifiedExpressionForStreaming(global::net.sf.saxon.expr.QuantifiedExpression expr)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.optimizeQuantifiedExpressionForStreaming is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression convertPathExpressionToKey(global::net.sf.saxon.expr.SlashExpression pathExp, global::net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.convertPathExpressionToKey is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression tryIndexedFilter(global::net.sf.saxon.expr.FilterExpression f, global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, bool indexFirstOperand, bool contextIsDoc)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.tryIndexedFilter is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.om.Sequence makeIndexedValue(global::net.sf.saxon.om.SequenceIterator iter)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeIndexedValue is not available in the engine stand-in");
		}

		public virtual int isIndexableFilter(global::net.sf.saxon.expr.Expression filter)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.isIndexableFilter is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression promoteExpressionsToGlobal(global::net.sf.saxon.expr.Expression body, global::net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.promoteExpressionsToGlobal is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression trySwitch(global::net.sf.saxon.expr.instruct.Choose choose, global::net.sf.saxon.expr.StaticContext env)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.trySwitch is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression extractGlobalVariables(global::net.sf.saxon.expr.Expression body, global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, global::net.sf.saxon.expr.parser.PromotionOffer offer)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.extractGlobalVariables is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression makeStreamingApplyTemplates(global::net.sf.saxon.expr.instruct.ApplyTemplates inst, global::java.util.List reasonsForFailure)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeStreamingApplyTemplates is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.trans.RuleTarget makeInversion(global::net.sf.saxon.pattern.Pattern pattern, global::net.sf.saxon.expr.instruct.Template template, global::net.sf.saxon.type.ItemType nodeTest)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeInversion is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression generateMultithreadedInstruction(global::net.sf.saxon.expr.Expression instruction)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.generateMultithreadedInstruction is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression compileToByteCode(global::net.sf.saxon.expr.parser.ICompilerService compilerService, global::net.sf.saxon.expr.Expression expr, string objectName, int evaluationMethods)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.compileToByteCode is not available in the engine stand-in");
		}

		public virtual void checkStreamability(global::net.sf.saxon.style.XSLTemplate sourceTemplate, global::net.sf.saxon.expr.instruct.Template compiledTemplate)
		{
		}

		public Optimizer()
		{
		}

		protected internal net.sf.saxon.Configuration config;

		protected internal OptimizerOptions optimizerOptions;

		public Optimizer(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public virtual void setOptimizerOptions(OptimizerOptions options)
		{
			optimizerOptions = options;
		}

		public virtual OptimizerOptions getOptimizerOptions()
		{
			return optimizerOptions;
		}

		public Optimizer(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public virtual net.sf.saxon.expr.Expression compileToByteCode(net.sf.saxon.expr.Expression expr, string objectName, int evaluationMethods)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.compileToByteCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		/// <summary>
		/// Writes nothing here, even when optimizer tracing is on; the engine's version prints the
		/// message.
		/// </summary>
		public virtual void trace(string arg0)
		{
		}

		public virtual void trace(string arg0, object arg1)
		{
		}

		public virtual net.sf.saxon.expr.Expression optimizeSaxonStreamFunction(net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor0, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfo1, net.sf.saxon.expr.Expression expression2)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.optimizeSaxonStreamFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression tryInlineFunctionCall(net.sf.saxon.expr.UserFunctionCall functionCall, net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.tryInlineFunctionCall is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression tryInlineFunctionCall(global::net.sf.saxon.expr.UserFunctionCall functionCall, global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, global::net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.tryInlineFunctionCall is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeConditionalDocumentSorter(net.sf.saxon.expr.sort.DocumentSorter sorter, net.sf.saxon.expr.SlashExpression path)
		{
			throw new net.sf.saxon.trans.XPathException("Optimizer.makeConditionalDocumentSorter is not available in the engine stand-in");
		}
	}
}
