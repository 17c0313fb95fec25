/*
 * Represents a user function only by a name, arity and function type, which the constructor sets
 * and the accessors return unchanged. The description and item type therefore reflect exactly what
 * the creator passed in.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.type;

namespace com.weldelia.ee.extfn
{
	public partial class ExperimentalXPathCompiler : java.lang.Object
	{
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class ProvisionalSEFFunction : UserFunction
		{
			/// <summary>
			/// These identity fields are internal and not readonly, so code in the enclosing class
			/// could reassign them after construction. The accessors and the description would then
			/// report the new values.
			/// </summary>
			internal StructuredQName name;

			internal int arity;

			internal SpecificFunctionType functionType;

			[LineNumberTable(new byte[]
			{
				161, 182, 104, 103, 103, 103
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ProvisionalSEFFunction(StructuredQName name, int arity, SpecificFunctionType functionType)
			{
				this.name = name;
				this.arity = arity;
				this.functionType = functionType;
			}

			public override FunctionItemType getFunctionItemType()
			{
				return (FunctionItemType)this.functionType;
			}

			public override StructuredQName getFunctionName()
			{
				return this.name;
			}

			public override int getArity()
			{
				return this.arity;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
			public override Sequence call(XPathContext context, Sequence[] args)
			{
				return null;
			}

			[LineNumberTable(579)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override string getDescription()
			{
				// Formats the description as the display name, a hash sign, then the arity. For
				// example, a function displayed as f:sum with arity 2 yields f:sum#2.
				return new StringBuilder().append(this.name.getDisplayName()).append("#").append(this.arity).toString();
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public override void export(ExpressionPresenter presenter)
			{
			}
		}
	}
}
