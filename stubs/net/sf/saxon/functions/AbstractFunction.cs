// Stand-in for the base engine's AbstractFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class AbstractFunction : java.lang.Object, net.sf.saxon.om.Function, net.sf.saxon.om.GroundedValue
	{
		public virtual net.sf.saxon.query.AnnotationList getAnnotations()
		{
			// Gives null in this stub, where Saxon gives an empty annotation list.
			return null;
		}

		// A function item is a sequence of one item, itself.
		public virtual net.sf.saxon.om.Item head()
		{
			return this;
		}

		public virtual net.sf.saxon.om.Item itemAt(int n)
		{
			return n == 0 ? this : null;
		}

		public virtual int getLength()
		{
			return 1;
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator iterate()
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(this);
		}

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.Sequence.iterate()
		{
			return iterate();
		}

		public virtual global::java.util.Iterator iterator()
		{
			global::java.util.List list = new global::java.util.ArrayList();
			list.add(this);
			return list.iterator();
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return this;
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			throw new net.sf.saxon.trans.XPathException("Cannot atomize a function item", "FOTY0013");
		}

		public virtual string getStringValue()
		{
			throw new global::java.lang.UnsupportedOperationException("A function item has no string value");
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new global::java.lang.UnsupportedOperationException("A function item has no string value");
		}

		public virtual bool effectiveBooleanValue()
		{
			throw new net.sf.saxon.trans.XPathException("A function item has no effective boolean value", "FORG0006");
		}

		public net.sf.saxon.om.NamespaceResolver nsResolver;

		public global::java.lang.Class targetType;

		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractFunction.call is not available in the engine stand-in");
		}

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter output)
		{
		}

		public virtual int getArity()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractFunction.getArity is not available in the engine stand-in");
		}

		public virtual string getDescription()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractFunction.getDescription is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.FunctionItemType getFunctionItemType()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractFunction.getFunctionItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getFunctionName()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractFunction.getFunctionName is not available in the engine stand-in");
		}

		public virtual bool isTrustedResultType()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractFunction.isTrustedResultType is not available in the engine stand-in");
		}

		public virtual void simplify()
		{
		}

		public virtual void typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
		{
		}

		public virtual void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
		}
	}
}
