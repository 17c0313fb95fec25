/*
 * Wraps an expression together with GeneratedCode built from it, so that evaluation runs the
 * generated code while every other question is answered by the wrapped expression. The four
 * evaluation entry points are process, iterate, evaluateItem and effectiveBooleanValue. Each calls
 * byteCode and, when an XPathException escapes, attaches the wrapped expression's location before
 * rethrowing the same exception. Static analysis, export, copying, updates, properties and path
 * maps all go to getInterpretedExpression instead. The className field is only stored and returned
 * here; nothing else in the class reads it.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.ee.bytecode
{
	public class CompiledExpression : Expression
	{
		/// <summary>
		/// The generated form that the evaluation methods run; equals and computeHashCode also use
		/// it alongside the wrapped expression.
		/// </summary>
		private GeneratedCode byteCode;

		private Expression original;

		/// <summary>
		/// Holds whatever name setClassName last received, and stays null until that is called.
		/// </summary>
		private string className;

		[LineNumberTable(new byte[] { 159, 170, 104, 103, 103, 110 })]
		public CompiledExpression(Expression original, GeneratedCode byteCode)
		{
			this.original = original;
			this.byteCode = byteCode;
			// Copying the wrapped expression's retained static context means the wrapper reports
			// the same static context as the expression it stands for.
			setRetainedStaticContext(original.getRetainedStaticContext());
		}

		/// <summary>
		/// Returns the expression passed to the constructor; every delegating method below reaches
		/// it through this call rather than the field directly.
		/// </summary>
		public override Expression getInterpretedExpression()
		{
			return original;
		}

		public virtual GeneratedCode getGeneratedCode()
		{
			return byteCode;
		}

		public virtual void setClassName(string cname)
		{
			className = cname;
		}

		public virtual string getClassName()
		{
			return className;
		}

		[LineNumberTable(57)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getExpressionName()
		{
			return getInterpretedExpression().getExpressionName();
		}

		[LineNumberTable(62)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getImplementationMethod()
		{
			return getInterpretedExpression().getImplementationMethod();
		}

		[LineNumberTable(67)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getCardinality()
		{
			return getInterpretedExpression().getCardinality();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(73)]
		public override ItemType getItemType()
		{
			return getInterpretedExpression().getItemType();
		}
		
		[LineNumberTable(78)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int getDependencies()
		{
			return getInterpretedExpression().getDependencies();
		}
		
		[LineNumberTable(new byte[] { 34, 254, 69, 226, 60, 97, 103, 113, 135 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void process(XPathContext context)
		{
			try
			{
				// Runs the generated code in push mode; any output goes wherever the context
				// directs it, just as it would for the wrapped expression.
				byteCode.process(context);
			}
			catch (XPathException x)
			{
				// Only process adds the context to the exception; the other three evaluation
				// methods add just the location. Both are attached before the rethrow, so the
				// error the caller sees points at the source expression.
				x.maybeSetContext(context);
				x.maybeSetLocation(getInterpretedExpression().getLocation());
				throw;
			}
		}
		
		[LineNumberTable(new byte[] { 44, 111 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void evaluatePendingUpdates(XPathContext context, PendingUpdateList pul)
		{
			// Pending updates are evaluated by the wrapped expression, not byteCode, so update
			// evaluation never runs the generated code.
			getInterpretedExpression().evaluatePendingUpdates(context, pul);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(99)]
		public override string toString()
		{
			return getInterpretedExpression().toString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 54, 110 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void export(ExpressionPresenter @out)
		{
			getInterpretedExpression().export(@out);
		}

		[LineNumberTable(new byte[] { 159, 115, 98, 111 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void checkPermittedContents(SchemaType parentType, bool whole)
		{
			getInterpretedExpression().checkPermittedContents(parentType, whole);
		}

		[LineNumberTable(114)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override int computeCardinality()
		{
			// Cardinality comes from the wrapped expression's getCardinality rather than being
			// computed afresh, so the wrapper and the wrapped expression always report the same
			// value.
			return getInterpretedExpression().getCardinality();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(119)]
		protected internal override int computeSpecialProperties()
		{
			return getInterpretedExpression().getSpecialProperties();
		}

		[LineNumberTable(124)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int computeDependencies()
		{
			return getInterpretedExpression().getDependencies();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(129)]
		public override int getIntrinsicDependencies()
		{
			return getInterpretedExpression().getIntrinsicDependencies();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 84, 109 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void checkForUpdatingSubexpressions()
		{
			getInterpretedExpression().checkForUpdatingSubexpressions();
		}

		[LineNumberTable(139)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isUpdatingExpression()
		{
			return getInterpretedExpression().isUpdatingExpression();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(144)]
		public override bool isVacuousExpression()
		{
			return getInterpretedExpression().isVacuousExpression();
		}

		[LineNumberTable(150)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Expression copy(RebindingMap rebindings)
		{
			// Only the wrapped expression is copied, so the result is not a CompiledExpression and
			// no longer uses byteCode.
			return getInterpretedExpression().copy(rebindings);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(155)]
		public override int getConstructType()
		{
			return getInterpretedExpression().getConstructType();
		}

		[LineNumberTable(160)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StructuredQName getObjectName()
		{
			return getInterpretedExpression().getObjectName();
		}

		[LineNumberTable(new byte[] { 121, 110, 127, 4, 11 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool equals(object other)
		{
			// Two wrappers are equal only when their wrapped expressions are isEqual and their
			// GeneratedCode objects are equal under Java equals. A plain expression equal to the
			// wrapped one never compares equal to the wrapper, because the first test requires a
			// CompiledExpression.
			return other is CompiledExpression
				&& ((CompiledExpression)other).getInterpretedExpression().isEqual(getInterpretedExpression())
				&& java.lang.Object.instancehelper_equals(((CompiledExpression)other).byteCode, this.byteCode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 160, 67, 102 })]
		protected internal override int computeHashCode()
		{
			// The hash adds a fixed seed to the hashes of the same two parts that equals compares,
			// so wrappers that are equal under equals get the same hash.
			int num = -2093280608;
			return num + getInterpretedExpression().hashCode() + java.lang.Object.instancehelper_hashCode(byteCode);
		}

		[LineNumberTable(187)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object getProperty(string name)
		{
			return getInterpretedExpression().getProperty(name);
		}

		[Signature("()Ljava/util/Iterator<Ljava/lang/String;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(192)]
		public override java.util.Iterator getProperties()
		{
			return getInterpretedExpression().getProperties();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(198)]
		public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet)
		{
			return getInterpretedExpression().addToPathMap(pathMap, pathMapNodeSet);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(203)]
		public override bool isSubtreeExpression()
		{
			return getInterpretedExpression().isSubtreeExpression();
		}

		[LineNumberTable(new byte[] { 160, 96, 127, 3, 97, 113 })]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<*>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override SequenceIterator iterate(XPathContext context)
		{
			try
			{
				// The iterator comes from the generated code. Errors thrown later, while the
				// caller consumes the iterator, are raised outside this try block and do not get
				// the location added here.
				return byteCode.iterate(context);
			}
			catch (XPathException x)
			{
				x.maybeSetLocation(getInterpretedExpression().getLocation());
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 160, 106, 127, 3, 97, 113 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Item evaluateItem(XPathContext context)
		{
			try
			{
				// A single item is produced by the generated code; on an XPathException only the
				// location is added before it is rethrown.
				return byteCode.evaluateItem(context);
			}
			catch (XPathException x)
			{
				x.maybeSetLocation(getInterpretedExpression().getLocation());
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 160, 116, 127, 3, 97, 113 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override bool effectiveBooleanValue(XPathContext context)
		{
			try
			{
				// The boolean result comes from the generated code, with the same location
				// handling on error as iterate and evaluateItem.
				return byteCode.effectiveBooleanValue(context);
			}
			catch (XPathException x)
			{
				x.maybeSetLocation(getInterpretedExpression().getLocation());
				throw;
			}
		}
	}
}
