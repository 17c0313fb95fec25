/*
 * Generates bytecode for the rounding functions and abs, picking the NumericValue method by the
 * class of the call's target function. The first argument is evaluated to an item; an empty
 * argument leaves null as the result and jumps to the shared end label. Otherwise the value is
 * cast to NumericValue and kept in a local. Each branch reloads it, pushes an int precision where
 * the method needs one, and calls the matching method, so every path reaches the end label with
 * one value on the stack.
 */
using System;

namespace com.weldelia.ee.bytecode
{
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using Expression = net.sf.saxon.expr.Expression;
	using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;
	using Floor = net.sf.saxon.functions.Floor;
	using Ceiling = net.sf.saxon.functions.Ceiling;
	using Round = net.sf.saxon.functions.Round;
	using RoundHalfToEven = net.sf.saxon.functions.RoundHalfToEven;
	using Abs = net.sf.saxon.functions.Abs;
	using IntegerValue = net.sf.saxon.value.IntegerValue;


	/// <summary>
	/// Compile functions floor, ceiling, round, round-half-to-even
	/// </summary>
	public class RoundingCompiler : ToItemCompiler
	{
		/// <summary>
		/// Create the compiler
		/// </summary>
		public RoundingCompiler() : base()
		{
		}
		/// <summary>
		/// Compile instructions to evaluate an expression to produce a single result </summary>
		/// <param name="compiler"> the compiler service object </param>
		/// <param name="expression"> the expression in question </param>
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			SystemFunctionCall sf = (SystemFunctionCall)expression;
			// The function's class, not the call expression, decides which method is emitted
			// below.
			net.sf.saxon.functions.SystemFunction targetFunction = sf.getTargetFunction();
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo m = compiler.getCurrentMethod();
			LabelInfo end;

			// Evaluate the argument as a NumericValue

			LabelInfo notNull = m.newLabel("roundNotNull");
			end = m.newLabel("endRound");
			compiler.compileToItem(sf.getArg(0));
			g.checkClass(typeof(net.sf.saxon.value.AtomicValue));
			g.dup();
			// An empty argument arrives as null; that branch swaps in a null result and skips
			// straight to the end label.
			g.ifNonNull(notNull.label());
			g.pop();
			g.pushNull();
			g.goTo(end);
			m.placeLabel(notNull);
			g.checkClass(typeof(net.sf.saxon.value.NumericValue));
			// Each branch reloads the number from this slot, which is released only after the end
			// label.
			int numStore = m.allocateLocal(typeof(net.sf.saxon.value.NumericValue));
			g.storeLocal(numStore);

			// Dispatch on the function concerned

			if (targetFunction is Floor)
			{
				g.loadLocal(numStore);
				g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "floor");
			}
			else if (targetFunction is Ceiling)
			{
				g.loadLocal(numStore);
				g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "ceiling");
			}
			else if (targetFunction is Round)
			{
				g.loadLocal(numStore);
				// With two arguments the second gives the precision, read as a long and narrowed
				// to int for round(int); with one argument, precision 0 rounds to a whole number.
				if (targetFunction.getArity() == 2)
				{
					compiler.compileToItem(sf.getArg(1));
					// we rely on the static type inference to supply the correct types
					g.checkClass(typeof(net.sf.saxon.value.NumericValue));
					g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "longValue");
					g.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.INT_TYPE);
				}
				else
				{
					g.push(0);
				}
				g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "round", typeof(int));
			}
			else if (targetFunction is RoundHalfToEven)
			{
				g.loadLocal(numStore);
				LabelInfo doRounding = null;
				if (targetFunction.getArity() == 2)
				{
					compiler.compileToItem(sf.getArg(1));
					// we rely on the static type inference to supply the correct types
					g.checkClass(typeof(net.sf.saxon.value.NumericValue));
					// Static bounds on the precision decide whether run-time range checks are
					// emitted; null bounds means nothing is known, so both checks are emitted.
					IntegerValue[] bounds = sf.getArg(1).getIntegerBounds();
					if (bounds == null || bounds[0].compareTo((long)int.MaxValue) > 0)
					{
						// value may overflow the int type; check dynamically
						LabelInfo notTooBig = m.newLabel("notTooBig");
						g.dup();
						g.push((long)int.MaxValue);
						g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "compareTo", typeof(long));
						// A precision above int.MaxValue is popped and control jumps to end,
						// leaving the number loaded from the local as the unchanged result.
						g.ifZCmp(org.objectweb.asm.Opcodes.__Fields.IFLE, notTooBig.label());
						g.pop();
						g.goTo(end);
						m.placeLabel(notTooBig);
					}
					if (bounds == null || bounds[0].compareTo((long)int.MinValue) < 0)
					{
						// value may overflow the int type; check dynamically
						LabelInfo notTooBig = m.newLabel("notTooBig");
						doRounding = m.newLabel("doRounding");
						g.dup();
						g.push((long)int.MinValue);
						g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "compareTo", typeof(long));
						// A precision below int.MinValue is replaced by int.MinValue and skips the
						// narrowing cast; for example, -3000000000 rounds with -2147483648 rather
						// than a wrapped value.
						g.ifZCmp(org.objectweb.asm.Opcodes.__Fields.IFGE, notTooBig.label());
						g.pop();
						g.push(int.MinValue);
						g.goTo(doRounding);
						m.placeLabel(notTooBig);

					}
					// Once the emitted checks have passed, the precision lies within int range on
					// their side, so this narrowing does not wrap there.
					g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "longValue");
					g.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.INT_TYPE);
				}
				else
				{
					g.push(0);
				}
				// doRounding exists only when the low-bound check was emitted; both paths meet
				// here with the number and an int precision on the stack.
				if (doRounding != null)
				{
					m.placeLabel(doRounding);
				}
				g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "roundHalfToEven", typeof(int));

			}
			else if (targetFunction is Abs)
			{
				g.loadLocal(numStore);
                g.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "abs", new java.lang.Class[0]);
            }
			else
			{
				// Raised while generating code, not at run time, when the function is none of the
				// handled classes.
				throw new java.lang.UnsupportedOperationException("Unknown rounding function");
			}
            // End
            m.placeLabel(end);
            m.releaseLocal(numStore);
        }
	}
}
