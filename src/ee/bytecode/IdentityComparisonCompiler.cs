/*
 * Emits bytecode for the IS, PRECEDES and FOLLOWS node comparisons, either as a BooleanValue item
 * or as a primitive boolean. Both methods follow one path: each operand is compiled to an item,
 * cast to NodeInfo and stored in a temporary local, then empty operands are handled and the
 * operator selects the comparison. Every branch converges on an end label with exactly one value
 * pushed. Under generate-id emulation, an empty operand compares equal only to another empty
 * operand, instead of making the result empty or false.
 */
using System;


namespace com.weldelia.ee.bytecode
{
	using org.objectweb.asm.commons;
	using UnsupportedOperationException = java.lang.UnsupportedOperationException;
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService         			= com.weldelia.ee.bytecode.util.CompilerService;
	using Generator               			= com.weldelia.ee.bytecode.util.Generator;
	using GeneratedMethodInfo     			= com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using LabelInfo               			= com.weldelia.ee.bytecode.util.LabelInfo;
	using GlobalOrderComparer = net.sf.saxon.expr.sort.GlobalOrderComparer;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using IdentityComparison = net.sf.saxon.expr.IdentityComparison;
	using Expression = net.sf.saxon.expr.Expression;
	using Token = net.sf.saxon.expr.parser.Token;
	using Item = net.sf.saxon.om.Item;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	
	
	public class IdentityComparisonCompiler:ToItemCompiler
    {
		public IdentityComparisonCompiler()
		{
		}
		
		/// <summary>
		/// Leaves a BooleanValue on the stack, or null when an operand that may be empty turns out
		/// null outside emulation. For example, a null left operand with flags 0 pushes null and
		/// skips everything after the first check.
		/// </summary>
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
            Expression operand0 = ((IdentityComparison)expression).getLhsExpression();
            Expression operand1 = ((IdentityComparison)expression).getRhsExpression();
            // flags is 1 only under generate-id emulation; it switches off the plain empty checks
            // below and enables the paired null test instead.
            int flags = ((IdentityComparison)expression).isGenerateIdEmulation() ? 1 : 0;
            int op = ((IdentityComparison)expression).getOperator();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "IdentityComparison");
			compiler.compileToItem(operand0);
			// The cast comes before the null check, but a JVM checkcast lets null pass, so an
			// empty operand still reaches the test.
			generator.checkClass(typeof(NodeInfo));
			int iter0Number = methodInfo.allocateLocal(typeof(SequenceIterator));
			generator.storeLocal(iter0Number);
			 
			LabelInfo labelNotNull0 = methodInfo.newLabel("notNull0");
			LabelInfo labelNotNull1 = methodInfo.newLabel("notNull1");
			LabelInfo labelEnd = methodInfo.newLabel("endIdCmp");
			LabelInfo labelTrue = methodInfo.newLabel("trueLab");
			// The empty test is emitted only when the operand's static cardinality allows zero
			// items, so an operand known to hold one node gets no runtime null check.
			if (Cardinality.allowsZero(operand0.getCardinality()) && flags == 0)
			{
				generator.loadLocal(iter0Number);
				generator.ifNonNull(labelNotNull0.label());
				// Null stands for the empty result and is the single value labelEnd expects on
				// this path.
				generator.pushNull();
				generator.goTo(labelEnd);
                methodInfo.placeLabel(labelNotNull0);
			}
			// The right operand is evaluated only after the left one has passed its null check, so
			// an empty left operand skips evaluating the right one.
			compiler.compileToItem(operand1);
			generator.checkClass(typeof(NodeInfo));
			int iter1Number = methodInfo.allocateLocal(typeof(SequenceIterator));
			generator.storeLocal(iter1Number);
			
			// Line information is recorded after both operands are compiled, so it marks the
			// comparison itself.
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			if (Cardinality.allowsZero(operand1.getCardinality()) && flags == 0)
			{
				generator.loadLocal(iter1Number);
				generator.ifNonNull(labelNotNull1.label());
				generator.pushNull();
				generator.goTo(labelEnd);
                methodInfo.placeLabel(labelNotNull1);
			}
			// Emulation truth table: both null jumps to labelTrue, exactly one null gives FALSE,
			// and both non-null continue to the operator. For example, a null left and a non-null
			// right fail the second ifNull and push FALSE.
			if (flags != 0)
			{
				LabelInfo labelFirstIsNull = methodInfo.newLabel("firstIsNull");
				LabelInfo labelContinue = methodInfo.newLabel("continueLab");
				generator.loadLocal(iter0Number);
				generator.ifNull(labelFirstIsNull.label());
				generator.loadLocal(iter1Number);
				generator.ifNonNull(labelContinue.label());
				generator.getStaticField(typeof(BooleanValue), "FALSE", typeof(BooleanValue));
				generator.goTo(labelEnd);
				methodInfo.placeLabel(labelFirstIsNull);
				generator.loadLocal(iter1Number);
				generator.ifNull(labelTrue.label());
				generator.getStaticField(typeof(BooleanValue), "FALSE", typeof(BooleanValue));
				generator.goTo(labelEnd);
				methodInfo.placeLabel(labelContinue);
			}

		    // Each case either leaves one BooleanValue and jumps to labelEnd or jumps to
		    // labelTrue; any other operator stops compilation with an exception.
		    switch (op)
		    {
		        case Token.IS:
					generator.loadLocal(iter0Number);
					generator.loadLocal(iter1Number);
					generator.invokeInstanceMethod(typeof(NodeInfo), "isSameNodeInfo", typeof(NodeInfo));
					generator.invokeStaticMethod(typeof(BooleanValue), "get", java.lang.Boolean.TYPE);
					generator.goTo(labelEnd);
		            break;
                case Token.PRECEDES:
		            // The comparer is pushed first so that it sits beneath the two nodes as the
		            // receiver of compare.
		            generator.invokeStaticMethod(typeof(GlobalOrderComparer), "getInstance");
					generator.loadLocal(iter0Number);
					generator.loadLocal(iter1Number);
					generator.invokeInstanceMethod(typeof(GlobalOrderComparer), "compare", typeof(Item), typeof(Item));
					// A negative result (left ordered before right) jumps to labelTrue; zero or
					// positive gives FALSE, so a node never precedes itself.
					generator.ifZCmp(GeneratorAdapter.LT, labelTrue.label());
					generator.getStaticField(typeof(BooleanValue), "FALSE", typeof(BooleanValue));
					generator.goTo(labelEnd);
					break;
				case Token.FOLLOWS:
					generator.invokeStaticMethod(typeof(GlobalOrderComparer), "getInstance");
					generator.loadLocal(iter0Number);
					generator.loadLocal(iter1Number);
					generator.invokeInstanceMethod(typeof(GlobalOrderComparer), "compare", typeof(Item), typeof(Item));
					// Only a positive result, with left ordered after right, yields TRUE; equal
					// nodes give FALSE.
					generator.ifZCmp(GeneratorAdapter.GT, labelTrue.label());
					generator.getStaticField(typeof(BooleanValue), "FALSE", typeof(BooleanValue));
					generator.goTo(labelEnd);
			        break;
		        default:
		            throw new UnsupportedOperationException("Unknown node identity test");
		    }
			 
			// This is reached only by jumps: every case ends in goTo labelEnd, so nothing falls
			// through into TRUE.
			methodInfo.placeLabel(labelTrue);
			generator.getStaticField(typeof(BooleanValue), "TRUE", typeof(BooleanValue));

			methodInfo.placeLabel(labelEnd);

			// The slots are released only after every path that reads them has been emitted, so
			// later code can reuse them.
			methodInfo.releaseLocal(iter0Number);
			methodInfo.releaseLocal(iter1Number); 
        }

		/// <summary>
		/// Same control flow as compileToItem, but it leaves a primitive boolean: empty operands
		/// push false rather than null, and labelTrue pushes true.
		/// </summary>
		public override void  compileToBoolean(CompilerService compiler, Expression expression)
		{
            Expression operand0 = ((IdentityComparison)expression).getLhsExpression();
            Expression operand1 = ((IdentityComparison)expression).getRhsExpression();
            int flags = ((IdentityComparison)expression).isGenerateIdEmulation() ? 1 : 0;
            int op = ((IdentityComparison)expression).getOperator();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "IdentityComparison-Boolean");
			compiler.compileToItem(operand0);
			generator.checkClass(typeof(NodeInfo));
			int iter0Number = methodInfo.allocateLocal(typeof(SequenceIterator));
			generator.storeLocal(iter0Number);
			LabelInfo labelNotNull0 = methodInfo.newLabel("notNull0");
			LabelInfo labelNotNull1 = methodInfo.newLabel("notNull1");
			LabelInfo labelEnd = methodInfo.newLabel("endIdCmp");
			LabelInfo labelTrue = methodInfo.newLabel("trueLab");
			if (Cardinality.allowsZero(operand0.getCardinality()) && flags == 0)
			{
				generator.loadLocal(iter0Number);
				generator.ifNonNull(labelNotNull0.label());
				// Outside emulation, an empty left operand makes the comparison false, and the
				// right operand is never evaluated.
				generator.push(false);
				generator.goTo(labelEnd);
                methodInfo.placeLabel(labelNotNull0);
			}
			compiler.compileToItem(operand1);
			generator.checkClass(typeof(NodeInfo));
			int iter1Number = methodInfo.allocateLocal(typeof(SequenceIterator));
			generator.storeLocal(iter1Number);

			if (Cardinality.allowsZero(operand1.getCardinality()) && flags == 0)
			{
				generator.loadLocal(iter1Number);
				generator.ifNonNull(labelNotNull1.label());
				generator.push(false);
				generator.goTo(labelEnd);
				methodInfo.placeLabel(labelNotNull1);
			}
			if (flags != 0)
			{
				LabelInfo labelFirstIsNull = methodInfo.newLabel("firstIsNull");
				LabelInfo labelContinue = methodInfo.newLabel("continueLab");
				generator.loadLocal(iter0Number);
				generator.ifNull(labelFirstIsNull.label());
				generator.loadLocal(iter1Number);
				generator.ifNonNull(labelContinue.label());
				generator.push(false);
				generator.goTo(labelEnd);
				methodInfo.placeLabel(labelFirstIsNull);
				generator.loadLocal(iter1Number);
				generator.ifNull(labelTrue.label());
				generator.push(false);
				generator.goTo(labelEnd);
				methodInfo.placeLabel(labelContinue);
			}

		    switch (op)
		    {
                case Token.IS:
                    generator.loadLocal(iter0Number);
                    generator.loadLocal(iter1Number);
					// The boolean from isSameNodeInfo is left as it is, without the BooleanValue
					// wrapping used in the item form.
					generator.invokeInstanceMethod(typeof(NodeInfo), "isSameNodeInfo", typeof(NodeInfo));
					generator.goTo(labelEnd);
		            break;
		        case Token.PRECEDES:
					generator.invokeStaticMethod(typeof(GlobalOrderComparer), "getInstance");
					generator.loadLocal(iter0Number);
					generator.loadLocal(iter1Number);
					generator.invokeInstanceMethod(typeof(GlobalOrderComparer), "compare", typeof(Item), typeof(Item));
					// Same sign test as the item form: negative jumps to true, zero or positive
					// pushes false.
					generator.ifZCmp(GeneratorAdapter.LT, labelTrue.label());
					generator.push(false);
					generator.goTo(labelEnd);
		            break;
                case Token.FOLLOWS:
					generator.invokeStaticMethod(typeof(GlobalOrderComparer), "getInstance");
					generator.loadLocal(iter0Number);
					generator.loadLocal(iter1Number);
					generator.invokeInstanceMethod(typeof(GlobalOrderComparer), "compare", typeof(Item), typeof(Item));
					generator.ifZCmp(GeneratorAdapter.GT, labelTrue.label());
					generator.push(false);
					generator.goTo(labelEnd);
					break;
		        default:
		            throw new UnsupportedOperationException("Unknown node identity test");
		    }

			methodInfo.placeLabel(labelTrue);
			// As in the item form, only jumps reach this point, whether from a comparison or from
			// the emulation test for two empty operands.
			generator.push(true);

			methodInfo.placeLabel(labelEnd);

			methodInfo.releaseLocal(iter0Number);
			methodInfo.releaseLocal(iter1Number);
        }
    } 
}
