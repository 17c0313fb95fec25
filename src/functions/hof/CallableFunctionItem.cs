/*
 * Wraps a Callable as a function item, pairing it with a symbolic name, which supplies both the
 * name and the arity, and with a function item type. Calls go straight to the callable, and the
 * callable and type can both be replaced after construction. The type may start as the generic
 * function type and be narrowed on request, once an unresolved callable has found its user
 * function.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
namespace com.weldelia.functions.hof
{
	public class CallableFunctionItem : AbstractFunctionItem
	{
		private net.sf.saxon.expr.Callable callable;

		private net.sf.saxon.trans.SymbolicName name;

		internal net.sf.saxon.type.FunctionItemType type;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				159, 168, 104, 103, 103,
				103
			})]
		public CallableFunctionItem(net.sf.saxon.trans.SymbolicName name, net.sf.saxon.expr.Callable callable, net.sf.saxon.type.FunctionItemType type)
		{
			this.name = name;
			this.callable = callable;
			this.type = type;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				159, 174, 104, 127, 6,
				103, 103
			})]
		public CallableFunctionItem(int arity, net.sf.saxon.expr.Callable callable, net.sf.saxon.type.FunctionItemType type)
		{
			// Anonymous items share a fixed placeholder name built from the string anon; only the
			// arity differs, so getArity still reports it.
			name = new net.sf.saxon.trans.SymbolicName(155, new net.sf.saxon.om.StructuredQName("", "anon", "anon"), arity);
			this.callable = callable;
			this.type = type;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				159, 181, 186
			})]
		public CallableFunctionItem(net.sf.saxon.expr.instruct.UserFunction function) : this(function.getSymbolicName(), function.asCallable(), function.getFunctionType())
		{
		}

		public virtual net.sf.saxon.expr.Callable getCallable()
		{
			return callable;
		}

		public virtual void setCallable(net.sf.saxon.expr.Callable callable)
		{
			this.callable = callable;
		}

		public virtual void setType(net.sf.saxon.type.FunctionItemType type)
		{
			this.type = type;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				13, 122, 113, 131, 172
			})]
		public override net.sf.saxon.type.FunctionItemType getFunctionItemType(net.sf.saxon.type.TypeHierarchy th)
		{
			// Narrows the generic type lazily: if the callable is still unresolved but its user
			// function is now known, that function's type overwrites the field, so later calls
			// skip the lookup. If the function is still null, the generic type is returned and the
			// check repeats next time.
			if (type == net.sf.saxon.type.AnyFunctionType.getInstance() && callable is net.sf.saxon.query.XQueryFunctionLibrary.UnresolvedCallable)
			{
				net.sf.saxon.expr.instruct.UserFunction userFunction = ((net.sf.saxon.query.XQueryFunctionLibrary.UnresolvedCallable) callable).getFunction();
				if (userFunction != null)
				{
					type = userFunction.getFunctionType();
				}
			}
			return type;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(79)]
		public override net.sf.saxon.om.StructuredQName getFunctionName()
		{
			return name.getComponentName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(88)]
		public override int getArity()
		{
			// Arity is read from the symbolic name, not from the callable or the type.
			return name.getArity();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(101)]
		[IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
		{
			return callable.call(context, args);
		}
	}
}
