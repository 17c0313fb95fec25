/*
 * Wraps a parsed expression together with generated code for it so the wrapper can stand in the
 * expression tree. Evaluation through process and iterate runs the generated code. Any
 * XPathException raised there is passed to maybeSetLocation with the original expression and then
 * rethrown. Pending updates and every static query (type, cardinality, dependencies, properties,
 * path map, explanation) are answered by the original expression, so the wrapper reports the same
 * facts as the expression it replaced.
 */
namespace com.weldelia.bytecode
{
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using PendingUpdateList = net.sf.saxon.expr.PendingUpdateList;
	using StaticContext = net.sf.saxon.expr.StaticContext;
	using PathMap = net.sf.saxon.expr.parser.PathMap;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using XPathException = net.sf.saxon.trans.XPathException;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using ItemType = net.sf.saxon.type.ItemType;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using Iterator = java.util.Iterator;
	using IKVM.Attributes;
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using Object = System.Object;

    /// <summary>A CompiledExpression represents an expression whose value has been compiled into Java byte code</summary>

    [Serializable]
	public class CompiledExpression : Expression
	{
		/// <summary>
		/// The executable form, used only by process and iterate.
		/// </summary>
		private GeneratedCode byteCode;

		/// <summary>
		/// Source of all static information, update evaluation, copying and error locations.
		/// </summary>
		private Expression originalExpression;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CompiledExpression(Expression original, GeneratedCode byteCode) : base()
		{
			originalExpression = original;
			this.byteCode = byteCode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getExpressionName()
		{
			return originalExpression.getExpressionName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getImplementationMethod()
		{
			return originalExpression.getImplementationMethod();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getCardinality()
		{
			return originalExpression.getCardinality();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ItemType getItemType(TypeHierarchy th)
		{
			return originalExpression.getItemType(th);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getDependencies()
		{
			return originalExpression.getDependencies();
		}

		/// <exception cref="XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void process(XPathContext context)
		{
			try
			{
				byteCode.process(context);
			}
			catch (net.sf.saxon.trans.XPathException e)
			{
				net.sf.saxon.trans.XPathException xe = e;
				// The same exception object is rethrown after the original expression is offered
				// as its location, so callers catch it unchanged in type.
				xe.maybeSetLocation(originalExpression);
				throw xe;
			}
		}

		/// <exception cref="XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void evaluatePendingUpdates(XPathContext context, PendingUpdateList pul)
		{
			// Pending updates are not run through the generated code; they are collected by the
			// original expression.
			originalExpression.evaluatePendingUpdates(context, pul);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			return originalExpression.toString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void explain(ExpressionPresenter @out)
		{
			// Nests the original expression's explanation inside a compiledExpression element.
			@out.startElement("compiledExpression");
			originalExpression.explain(@out);
			@out.endElement();
		}

		/// <exception cref="XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void checkPermittedContents(SchemaType parentType, StaticContext env, bool whole)
		{
			int whole_ = whole ? 1 : 0;
			originalExpression.checkPermittedContents(parentType, env, whole_ != 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeCardinality()
		{
			// Cardinality is computed from the original expression, consistent with getCardinality
			// above.
			return originalExpression.getCardinality();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeSpecialProperties()
		{
			return originalExpression.getSpecialProperties();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int computeDependencies()
		{
			return originalExpression.getDependencies();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getIntrinsicDependencies()
		{
			return originalExpression.getIntrinsicDependencies();
		}

		/// <exception cref="XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void checkForUpdatingSubexpressions()
		{
			originalExpression.checkForUpdatingSubexpressions();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isUpdatingExpression()
		{
			return originalExpression.isUpdatingExpression();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isVacuousExpression()
		{
			return originalExpression.isVacuousExpression();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy()
		{
			// Returns the original expression's copy, which does not reference this wrapper's
			// generated code.
			return originalExpression.copy();
		}

        public override bool replaceSubExpression(Expression original, Expression replacement)
		{
		    // Always reports that nothing was replaced, so the wrapped expression is not rewritten
		    // through this wrapper.
		    return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getConstructType()
		{
			return originalExpression.getConstructType();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StructuredQName getObjectName()
		{
			return originalExpression.getObjectName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Object getProperty(string name)
		{
			return originalExpression.getProperty(name);
		    
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Iterator getProperties()
		{
			return originalExpression.getProperties();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getHostLanguage()
		{
			return originalExpression.getHostLanguage();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet)
		{
			return originalExpression.addToPathMap(pathMap, pathMapNodeSet);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isSubtreeExpression()
		{
			return originalExpression.isSubtreeExpression();
		}

		/// <exception cref="XPathException"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator iterate(XPathContext context)
		{
			try
			{
                return byteCode.iterate(context);
			}
			catch (net.sf.saxon.trans.XPathException e)
			{
				net.sf.saxon.trans.XPathException xe = e;
				xe.maybeSetLocation(originalExpression);
				throw xe;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SignatureAttribute("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
		public override Iterator iterateSubExpressions()
		{
			// Tree walks see the original expression's subexpressions.
			return originalExpression.iterateSubExpressions();
		}

        /// <summary>
        /// Serialization constructor that only forwards to the base constructor.
        /// </summary>
        [HideFromJava]
        protected CompiledExpression(SerializationInfo A_1, StreamingContext A_2)
			: base(A_1, A_2)
        {
        }
	}
}
