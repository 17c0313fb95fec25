/*
 * Generates bytecode for an equivalence comparison that leaves a boolean on the stack. Both
 * operands are evaluated to atomic values held in locals. An empty-operand check runs when either
 * side may be empty, and a comparability check runs unless the expression is known comparable; the
 * comparer decides the remaining cases. Each failed check jumps to the shared false result, so
 * empty or incomparable operands never reach the comparer.
 */
using System;

namespace com.weldelia.ee.bytecode
{
	using Expression = net.sf.saxon.expr.Expression;
	using EquivalenceComparison = net.sf.saxon.expr.EquivalenceComparison;
	using AtomicComparer = net.sf.saxon.expr.sort.AtomicComparer;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;

	using Type = net.sf.saxon.type.Type;

	public class EquivalenceComparisonCompiler : ToBooleanCompiler
	{
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
				EquivalenceComparison ec = (EquivalenceComparison)expression;
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo meth = compiler.getCurrentMethod();
			visitAnnotation(compiler, "EquivalenceComparisonCompiler");
			visitLineNumber(compiler, g, expression);

			LabelInfo done = meth.newLabel("EqCdone");
			LabelInfo falseResult = meth.newLabel("EqFalse");
			LabelInfo trueResult = meth.newLabel("EqTrue");

			// Both operands are stored in locals because each check reads them again. The locals
			// are released after the result is placed.
			int op0 = meth.allocateLocal(typeof(AtomicValue));
			int op1 = meth.allocateLocal(typeof(AtomicValue));
			compiler.compileToItem(ec.getLhsExpression());
			g.checkClass(typeof(AtomicValue));
			g.storeLocal(op0);
			compiler.compileToItem(ec.getRhsExpression());
			g.checkClass(typeof(AtomicValue));
			g.storeLocal(op1);


			// handle the empty sequence
			if (Cardinality.allowsZero(ec.getLhsExpression().getCardinality()) || Cardinality.allowsZero(ec.getRhsExpression().getCardinality()))
			{
				// Empty operands arrive as null items. Example: both null gives true, exactly one
				// null gives false, and two values fall through to the next checks.
				LabelInfo op0Null = meth.newLabel("op0Null");
				LabelInfo doneNullCheck = meth.newLabel("doneNullCheck");
				g.loadLocal(op0);
				g.ifNull(op0Null.label());

				// op0 non-null
				g.loadLocal(op1);
				g.ifNull(falseResult.label());
				g.goTo(doneNullCheck);
				meth.placeLabel(op0Null);

				// op0 null
				g.loadLocal(op1);
				g.ifNull(trueResult.label());
				g.goTo(falseResult.label());
				meth.placeLabel(doneNullCheck);
			}

			// check that the values are comparable
			if (!ec.isKnownToBeComparable())
			{
				// If Type.isGuaranteedComparable rejects the two operands' primitive types, the
				// result is false without calling the comparer.
				g.loadLocal(op0);
				g.invokeInstanceMethod(typeof(AtomicValue), "getPrimitiveType");
				g.loadLocal(op1);
				g.invokeInstanceMethod(typeof(AtomicValue), "getPrimitiveType");
				g.push(false);
				g.invokeStaticMethod(typeof(Type), "isGuaranteedComparable", typeof(BuiltInAtomicType), typeof(BuiltInAtomicType), typeof(bool));

				g.ifFalse(falseResult);
			}

			// compare the values using the comparer
			allocateStatic(compiler, ec.getComparer());
			// The static comparer is given the dynamic context first. The comparer returned by
			// provideContext is the one whose comparesEqual receives the operands.
			compiler.generateGetContext();
			g.invokeInstanceMethod(typeof(AtomicComparer), "provideContext", typeof(XPathContext));
			g.loadLocal(op0);
			g.loadLocal(op1);
			g.invokeInstanceMethod(typeof(AtomicComparer), "comparesEqual", typeof(AtomicValue), typeof(AtomicValue));
			g.ifFalse(falseResult);

			// Reached when both operands are empty, or by falling through after comparesEqual
			// returned true.
			meth.placeLabel(trueResult);
			g.push(true);
			g.goTo(done);

			meth.placeLabel(falseResult);
			g.push(false);

			meth.placeLabel(done);

			meth.releaseLocal(op0);
			meth.releaseLocal(op1);
		}
	}
}
