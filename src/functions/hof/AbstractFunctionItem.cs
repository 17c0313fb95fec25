/*
 * Base class for function items: subclasses supply the call, the type, the name and the arity, and
 * this class makes every value-based operation fail. Asking for a string value throws
 * UnsupportedOperationException. Effective boolean value, typed value and deep-equal comparison
 * throw an XPathException carrying an XPath error code. iterate goes through getTypedValue, so it
 * fails the same way unless overridden. The hooks simplify, typeCheck, optimize and explain do
 * nothing.
 */
using IKVM.Attributes;

using System.Runtime.CompilerServices;
namespace com.weldelia.functions.hof
{
	[Implements(new string[]
		{
			"net.sf.saxon.om.FunctionItem"
		})]
	public abstract class AbstractFunctionItem:net.sf.saxon.om.AbstractItem, net.sf.saxon.om.FunctionItem
	{
		[HideFromReflection]
		public abstract net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args);

		[HideFromReflection]
		public abstract net.sf.saxon.type.FunctionItemType getFunctionItemType(net.sf.saxon.type.TypeHierarchy th);

		[HideFromReflection]
		public abstract net.sf.saxon.om.StructuredQName getFunctionName();

		[HideFromReflection]
		public abstract int getArity();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(16)]
		public AbstractFunctionItem()
		{
		}

		// Both string-value forms throw the same unchecked exception rather than an
		// XPathException, so it carries no XPath error code.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(26)]
		public override string getStringValue()
		{
			string message = "The string value of a function item is not defined";
			throw new java.lang.UnsupportedOperationException(message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(36)]
		public override java.lang.CharSequence getStringValueCS()
		{
			string message = "The string value of a function item is not defined";
			throw new java.lang.UnsupportedOperationException(message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(40)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public override bool effectiveBooleanValue()
		{
			// XPTY0004 is raised whenever a function item is tested as a boolean, for example in a
			// condition.
			string message = "A function item has no effective boolean value";
			string errorCode = "XPTY0004";
			throw new net.sf.saxon.trans.XPathException(message, errorCode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(53)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual net.sf.saxon.om.SequenceIterator getTypedValue()
		{
			string message = "The typed value of a function item is not defined";
			string errorCode = "FOTY0013";
			throw new net.sf.saxon.trans.XPathException(message, errorCode);
		}

		// Empty defaults, so calling simplify, typeCheck or optimize leaves the item as it is.
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual void simplify(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
		}

		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual void typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
		{
		}

		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual void optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
		{
		}

		public virtual void explain(net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		// Fails whatever the other item, comparer or flags are, so deep-equal over any sequence
		// containing such an item raises FOTY0015 unless a subclass overrides it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(95)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual bool deepEquals(net.sf.saxon.om.FunctionItem other, net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.sort.AtomicComparer comparer, int flags)
		{
			string message = "Argument to deep-equal() contains a function item";
			string errorCode = "FOTY0015";
			throw new net.sf.saxon.trans.XPathException(message, errorCode);
		}

		[HideFromJava]
		public override net.sf.saxon.om.SequenceIterator iterate()
		{
			// Because iteration goes through getTypedValue, a subclass that overrides only
			// getTypedValue also changes iterate.
			return getTypedValue();
		}
	}

	
}
