/*
 * Implements a "break" instruction that carries no operands and has no state of its own. When run,
 * it searches up the context chain for the nearest major context and registers itself there as a
 * tail-call request, passing a null second argument. It also supplies a bytecode compiler and
 * writes itself out as an empty break element.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using ikvm.runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using IKVM.Attributes;
using Modifiers = global::IKVM.Attributes.Modifiers;


namespace com.weldelia.xslt3.instruct
{
	[Implements(new string[]
	{
		"net.sf.saxon.expr.TailCallLoop$TailCallInfo"
	})]
	public class BreakInstr : Instruction, TailCallLoop.TailCallInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 166, 104
		})]
		public BreakInstr()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(29)]
		[Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;")]
		public override java.lang.Iterable operands()
		{
			return java.util.Collections.emptyList();
		}

		// Returns the same object, since there are no operands or fields to copy.
		public override Expression copy(RebindingMap rebindings)
		{
			return this;
		}
		
		public override bool createsNewNodes()
		{
			return true;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 188, 98, 104, 137, 109
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override TailCall processLeavingTail(XPathContext context)
		{
			// Moves outward through the callers until it reaches a major context, because the
			// tail-call request is registered only on that kind of context.
			XPathContext caller = context;
			while (!(caller is XPathContextMajor))
			{
				caller = caller.getCaller();
			}
			((XPathContextMajor)caller).requestTailCall(this, null);
			// Returns null, so the break is conveyed only by the request recorded on the major
			// context.
			return null;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(62)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			return new BreakInstrCompiler();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			17, 109, 103
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void export(ExpressionPresenter @out)
		{
			// Exported as an empty element, since there are no operands to write.
			@out.startElement("break", this);
			@out.endElement();
		}
		
		[HideFromJava]
		static BreakInstr()
		{
			Instruction.__clinit();
		}
	}
}
