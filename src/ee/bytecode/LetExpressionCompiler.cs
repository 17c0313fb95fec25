/*
 * Generates bytecode for let expressions: the bound value is computed by one of several strategies
 * picked by the let's evaluator code, bound to the let's slot in the XPath context, and then the
 * action is compiled in item, push or iterator mode. compileCommonExpr emits the code for the
 * bound value, leaving it on the operand stack, and makeClosure serves its lazy modes by wrapping
 * a separately compiled copy of the expression. The three compile methods share one sequence: save
 * the temporary output state, evaluate the binding, restore that state, then call setLocalVariable
 * before the action runs.
 */
using System;
using System.Runtime.CompilerServices;

using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.value;

using com.weldelia.ee.optim;
using com.weldelia.ee.stream;

using com.weldelia.ee.bytecode.util;

using ikvm.@internal;
namespace com.weldelia.ee.bytecode
{
	
	using Controller = net.sf.saxon.Controller;
	using Configuration = net.sf.saxon.Configuration;
	using SequenceOutputter = net.sf.saxon.@event.SequenceOutputter;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using Item = net.sf.saxon.om.Item;
	using Chain = net.sf.saxon.om.Chain;
	using Expression = net.sf.saxon.expr.Expression;
	using Closure = net.sf.saxon.value.Closure;
	using GroundedValue = net.sf.saxon.om.GroundedValue;
	using Int64Value = net.sf.saxon.value.Int64Value;
	using MemoClosure = net.sf.saxon.value.MemoClosure;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using ZeroOrOne = net.sf.saxon.om.ZeroOrOne;
	using TailExpression = net.sf.saxon.expr.TailExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;

	using Evaluator = net.sf.saxon.expr.parser.Evaluator;
	using IntegerRange = net.sf.saxon.value.IntegerRange;
	using LetExpression = net.sf.saxon.expr.LetExpression;
	using VariableReference = net.sf.saxon.expr.VariableReference;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using Block = net.sf.saxon.expr.instruct.Block;

	using Type = org.objectweb.asm.Type;
	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;

	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;

	/// <summary>
	/// Compiler for LetExpression nodes; the inherited ToIteratorCompiler supplies the base
	/// behaviour, and this class overrides the item, push and iterator entry points.
	/// </summary>
	public class LetExpressionCompiler : ToIteratorCompiler
	{

		/// <summary>
		/// Emits code that evaluates exp by the strategy named by evaluationMode and leaves the
		/// result on the operand stack for the caller to store; refCount is passed to the
		/// closure-building modes and selects variants in modes -1, 8 and 10; an unlisted mode
		/// throws CannotCompileException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void compileCommonExpr(CompilerService compiler, net.sf.saxon.expr.Expression exp, int evaluationMode, int refCount)
		{
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			// The line number is recorded before any mode-specific code, so every branch reports
			// the expression's source position.
			visitLineNumber(compiler, generator, exp);
			switch (evaluationMode)
			{

				// Modes 0 and 1 both compile the expression straight to a sequence value.
				case 0:
					compiler.compileToSequence(exp);
					break;

				case 1:
					compiler.compileToSequence(exp);
					break;

				// Mode 3 builds a closure using the reference count exactly as given.
				case 3:
					makeClosure(compiler, exp, refCount, generator, generatedMethod);
					break;

				// A count of 1 is raised to 10 so makeClosure builds a MemoClosure instead of a
				// plain Closure; for example refCount 1 becomes 10, while refCount 3 is passed
				// unchanged.
				case 4:
					int cr = refCount == 1 ? 10 : refCount;
					makeClosure(compiler, exp, cr, generator, generatedMethod);
					break;

				case 5:
					// The empty-sequence singleton is pushed without evaluating exp at all.
					generator.invokeStaticMethod(typeof(EmptySequence), "getInstance", new java.lang.Class[]{});
					generator.checkClass(typeof(Sequence));
					break;

				// Mode 6 expects exp to be a variable reference; its current value is fetched and,
				// if it is a Closure, replaced by a fully materialized value.
				case 6:
					VariableReference varKey = (VariableReference) exp;
					LabelInfo labelEnd = generatedMethod.newLabel("doneEvalMaterialize");
					VariableReferenceCompiler.genEvaluateVariable(compiler, generator, varKey);
					generator.dup();
					// The dup keeps one copy on the stack, so when the value is not a Closure it
					// jumps to the end and is used as it is.
					generator.ifNotInstance(typeof(Closure), labelEnd);
					generator.checkCast(org.objectweb.asm.Type.getType(typeof(Closure)));
					generator.invokeInstanceMethod(typeof(Closure), "iterate", new java.lang.Class[]{});
					generator.invokeInstanceMethod(typeof(SequenceIterator), "materialize", new java.lang.Class[]{});
					generatedMethod.placeLabel(labelEnd);

					break;

				// Mode 7 evaluates to a single item and substitutes the empty sequence when the
				// item is null, so the stored value is never null.
				case 7:
					visitLineNumber(compiler, generator, exp);
					compiler.compileToItem(exp);
					LabelInfo labelDone = generatedMethod.newLabel("notNullLab");
					generator.dup();
					// A non-null item jumps past the replacement with the item still on the stack;
					// on the null path the copy is popped before the empty sequence is pushed.
					generator.ifNonNull(labelDone.label());
					generator.pop();
					generator.invokeStaticMethod(typeof(EmptySequence),"getInstance", new java.lang.Class[]{});
					generator.checkClass(typeof(Sequence));
					generatedMethod.placeLabel(labelDone);
					break;

				// Modes -1 and 8 evaluate eagerly through an iterator; 8 is also the mode used
				// when the let has no evaluator.
				case -1:
				case 8:
					// With a count of 10000 the iterator is wrapped by makeSearchableValue; any
					// other count just materializes the iterator.
					if (refCount == 10000)
					{
						visitLineNumber(compiler, generator, exp);
						compiler.compileToIterator(exp);
						generator.invokeStaticMethod(typeof(SearchableValue), "makeSearchableValue", new java.lang.Class[]{typeof(SequenceIterator)});
					}
					else
					{
						visitLineNumber(compiler, generator, exp);
						compiler.compileToIterator(exp);
						generator.invokeInstanceMethod(typeof(SequenceIterator), "materialize", new java.lang.Class[]{});
					}
					break;

				// Mode 9 evaluates exp in push mode into a SequenceOutputter obtained from the
				// controller and takes the collected sequence as the bound value.
				case 9:
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(XPathContext), "getController", new java.lang.Class[]{});
					int localControllerRegister = generatedMethod.allocateLocal(typeof(Controller));
					// The controller is kept in a local because it is needed twice: once to
					// allocate the outputter and once to build its pipeline configuration.
					generator.storeLocal(localControllerRegister);

					generator.loadLocal(localControllerRegister);
					generator.invokeInstanceMethod(typeof(Controller), "allocateSequenceOutputter", new java.lang.Class[]{});
					generator.dup();
					generator.loadLocal(localControllerRegister);
					generator.invokeInstanceMethod(typeof(Controller), "makePipelineConfiguration", new java.lang.Class[]{});
					generator.dup();
					generator.push(exp.getPackageData().getHostLanguage());
					generator.invokeInstanceMethod(typeof(PipelineConfiguration), "setHostLanguage", new java.lang.Class[]{typeof(int)});

					// The stack juggling above leaves one outputter reference after its pipeline
					// configuration, carrying the expression's host language, has been set.
					generator.invokeInstanceMethod(typeof(SequenceOutputter), "setPipelineConfiguration", new java.lang.Class[]{typeof(PipelineConfiguration)});
					// From here the outputter is reached through generateGetReceiver, so
					// compileToPush of exp writes into it; popReceiverInfo afterwards restores the
					// previous receiver.
					compiler.pushNewReceiverInfo(generator);
					compiler.generateGetReceiver();
					generator.invokeInstanceMethod(typeof(SequenceOutputter), "open", new java.lang.Class[]{});
					compiler.compileToPush(exp);
					compiler.generateGetReceiver();
					generator.invokeInstanceMethod(typeof(SequenceOutputter), "close", new java.lang.Class[]{});
					// getSequence runs before reset so the collected value is taken off the
					// outputter before it is cleared, and that value stays on the stack as the
					// result.
					compiler.generateGetReceiver();
					generator.invokeInstanceMethod(typeof(SequenceOutputter), "getSequence", new java.lang.Class[]{});
					compiler.generateGetReceiver();
					generator.invokeInstanceMethod(typeof(SequenceOutputter), "reset", new java.lang.Class[]{});
					compiler.popReceiverInfo();
					generatedMethod.releaseLocal(localControllerRegister);

					break;

				// Mode 10 handles a tail expression over a variable: it evaluates the variable,
				// then picks a cheap tail for integer ranges and grounded values, and only
				// otherwise builds a closure over the whole tail expression.
				case 10:

					TailExpression te = (TailExpression) exp;
					VariableReference varRef = (VariableReference) te.getBaseExpression();
					// The base variable is evaluated with mode 1, and the value is kept in a local
					// so each of the following type tests can reload it.
					compileCommonExpr(compiler, varRef, 1, refCount);
					generator.dup();
					int stackRegister = generatedMethod.allocateLocal(typeof(Sequence));
					generator.storeLocal(stackRegister);
					LabelInfo notMemoLabel = generatedMethod.newLabel("notMemoLabel");
					LabelInfo notIntRangeLabel = generatedMethod.newLabel("notIntRangeLabel");
					LabelInfo notGroundedLabel = generatedMethod.newLabel("notGroundedLabel");
					LabelInfo endTail = generatedMethod.newLabel("end_LAZY_TAIL_Label");
					// A MemoClosure is materialized first and the local replaced, so the range and
					// grounded checks below see the realised value.
					generator.ifNotInstance(typeof(MemoClosure), notMemoLabel);
					generator.loadLocal(stackRegister);
					generator.invokeInstanceMethod(typeof(Sequence), "materialize", new java.lang.Class[]{});
					generator.storeLocal(stackRegister);
					generatedMethod.placeLabel(notMemoLabel);
					generator.loadLocal(stackRegister);
					// For an integer range the tail is computed arithmetically with no iteration
					// over the range.
					generator.ifNotInstance(typeof(IntegerRange), notIntRangeLabel);
					generator.loadLocal(stackRegister);
					generator.checkClass(typeof(IntegerRange));
					generator.dup();
					generator.invokeInstanceMethod(typeof(IntegerRange), "getStart", new java.lang.Class[]{});
					// The new start is range start plus tail start minus one; for range 1..10 with
					// tail start 2 this gives start 2 and end 10.
					generator.push(te.getStart() - 1L);
					generator.math(GeneratorAdapter.ADD, Type.LONG_TYPE);
					int longTailStartLocal = generatedMethod.allocateLocal(typeof(long));
					generator.storeLocal(longTailStartLocal);
					generator.invokeInstanceMethod(typeof(IntegerRange), "getEnd", new java.lang.Class[]{});
					int longTailEndLocal = generatedMethod.allocateLocal(typeof(long));
					generator.storeLocal(longTailEndLocal);
					LabelInfo notNELabel = generatedMethod.newLabel("notNELabel");
					generator.loadLocal(longTailStartLocal);
					generator.loadLocal(longTailEndLocal);
					// When new start equals end the result is a single integer; for range 4..5
					// with tail start 2 the start becomes 5, so the value is just 5.
					generator.ifCmp(Type.LONG_TYPE, GeneratorAdapter.NE, notNELabel.label());
					generator.loadLocal(longTailEndLocal);
					generator.invokeStaticMethod(typeof(Int64Value), "makeIntegerValue", new java.lang.Class[]{typeof(long)});
					generator.goTo(endTail);

					generatedMethod.placeLabel(notNELabel);
					generator.loadLocal(longTailStartLocal);
					generator.loadLocal(longTailEndLocal);
					LabelInfo notGTLabel = generatedMethod.newLabel("notGTLabel");
					// If start is less than end a new IntegerRange is built; otherwise start is
					// past end, as for range 5..5 with tail start 2 (start 6), and the result is
					// the empty sequence.
					generator.ifCmp(Type.LONG_TYPE, GeneratorAdapter.LT, notGTLabel.label());
					generator.invokeStaticMethod(typeof(EmptySequence), "getInstance", new java.lang.Class[]{});
					generator.goTo(endTail);
					generatedMethod.placeLabel(notGTLabel);
					generator.newInstance(typeof(IntegerRange));
					generator.dup();
					generator.loadLocal(longTailStartLocal);
					generator.loadLocal(longTailEndLocal);
					generator.invokeConstructor(typeof(IntegerRange), new java.lang.Class[]{typeof(long), typeof(long)});
					generator.goTo(endTail);
					generatedMethod.releaseLocal(longTailStartLocal);
					generatedMethod.releaseLocal(longTailEndLocal);
					generator.goTo(endTail);
					generatedMethod.placeLabel(notIntRangeLabel);
					generator.loadLocal(stackRegister);

					// For any grounded value the tail is a subsequence call followed by reduce.
					generator.ifNotInstance(typeof(GroundedValue), notGroundedLabel);
					generator.loadLocal(stackRegister);
					generator.checkClass(typeof(GroundedValue));

					generator.dup();
					generator.invokeInstanceMethod(typeof(GroundedValue), "getLength", new java.lang.Class[]{});
					generator.push(te.getStart());
					// The length argument is length minus start plus one; for a length of 5 and
					// tail start 2 this is 4.
					generator.math(GeneratorAdapter.SUB, Type.INT_TYPE);
					generator.push(1);
					generator.math(GeneratorAdapter.ADD, Type.INT_TYPE);
					// The offset start minus one is pushed and swapped under the length, so the
					// call becomes subsequence(1, 4) in that example.
					generator.push(te.getStart() - 1);
					generator.swap();
					generator.invokeInstanceMethod(typeof(GroundedValue), "subsequence", new java.lang.Class[]{typeof(int), typeof(int)});
					generator.invokeInstanceMethod(typeof(GroundedValue), "reduce", new java.lang.Class[]{});
					generator.goTo(endTail);
					generatedMethod.placeLabel(notGroundedLabel);

					// Fallback path: the value is neither a range nor grounded, so a lazy closure
					// is made over the whole tail expression.
					visitAnnotation(compiler, "Closure, refCount:" + refCount);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(XPathContext), "getConfiguration", new java.lang.Class[]{});
					int configRegister = generatedMethod.allocateLocal(typeof(Configuration));
					generator.storeLocal(configRegister);
					// The tail expression is compiled into its own CompiledExpression, which is
					// used as the expression of the closure; if it cannot be compiled, the whole
					// let cannot be compiled.
					CompiledExpression staticExp = compiler.compileToByteCode(exp, "", 2);
					if (staticExp == null)
					{
						throw new CannotCompileException(exp);
					}
					generator.loadLocal(configRegister);

					// Configuration.makeClosure receives the compiled expression, a count where 1
					// is again raised to 10, and the current context.
					allocateStatic(compiler, staticExp);
					cr = refCount == 1 ? 10 : refCount;
					generator.push(cr);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(Configuration),
					                               "makeClosure",
					                               new java.lang.Class[]{typeof(Expression), typeof(int), typeof(XPathContext)});

					// Only a Closure result is configured further; any other result jumps to the
					// end and is used as returned.
					generator.dup();
					generator.instanceOf(org.objectweb.asm.Type.getType(typeof(Closure)));
					LabelInfo notClosure = generatedMethod.newLabel("notclosure");
					generator.ifFalse(notClosure);
					generator.showMessage(compiler, "created closure");
					generator.checkClass(typeof(Closure));
					int lazyStackRegister = generatedMethod.allocateLocal(typeof(Closure));
					generator.storeLocal(lazyStackRegister);
					generator.loadLocal(lazyStackRegister);
					allocateStatic(compiler, staticExp);
					visitLineNumber(compiler, generator, exp);
					generator.invokeInstanceMethod(typeof(Closure), "setExpression", new java.lang.Class[]{typeof(Expression)});
					generator.loadLocal(lazyStackRegister);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(XPathContext), "newContext", new java.lang.Class[]{});
					generator.invokeInstanceMethod(typeof(Closure), "setSavedXPathContext", new java.lang.Class[]{typeof(XPathContextMajor)});
					generator.loadLocal(lazyStackRegister);
					allocateStatic(compiler, staticExp);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(Closure), "saveContext", new java.lang.Class[]{typeof(Expression), typeof(XPathContext)});
					// The closure is reloaded after the three setter calls have consumed every
					// earlier copy, so it is left as the single result.
					generator.loadLocal(lazyStackRegister);

					generatedMethod.placeLabel(notClosure);
					// All branches of mode 10 meet here with one value on the stack, which is
					// checked as a Sequence.
					generatedMethod.placeLabel(endTail);
					generator.checkClass(typeof(Sequence));
					generatedMethod.releaseLocal(configRegister);
					generatedMethod.releaseLocal(lazyStackRegister);
					generatedMethod.releaseLocal(stackRegister);
					break;

				// Mode 11 turns a Block into a Chain whose list holds one value per operand, built
				// in operand order.
				case 11:
					if (exp is Block)
					{
						Block block = (Block) exp;
						net.sf.saxon.expr.Operand[] includes = block.getOperanda();
						// Chain and ArrayList are allocated before the loop; the list is sized to
						// the operand count and a copy of it is duplicated for each add.
						generator.newInstance(typeof(Chain));
						generator.dup();
						generator.newInstance(typeof(java.util.ArrayList));
						generator.dup();
						generator.push(includes.Length);
						generator.invokeConstructor(typeof(java.util.ArrayList), new java.lang.Class[]{typeof(int)});
						foreach (net.sf.saxon.expr.Operand o in includes)
						{
							Expression expr = o.getChildExpression();
							// Operands that may yield many items are materialized from an
							// iterator; the others are evaluated as a single item.
							if (net.sf.saxon.value.Cardinality.allowsMany(expr.getCardinality()))
							{
								generator.dup();
								compiler.compileToIterator(expr);
								generator.invokeInstanceMethod(typeof(SequenceIterator), "materialize", new java.lang.Class[]{});
								generator.invokeInstanceMethod(typeof(java.util.List), "add", new java.lang.Class[]{typeof(object)});
								generator.pop();
							}
							else
							{
								generator.dup();
								compiler.compileToItem(expr);
								LabelInfo lab;
								// When the operand may be empty, a null item is skipped by popping
								// both the item and the duplicated list, so nothing is added.
								if (net.sf.saxon.value.Cardinality.allowsZero(expr.getCardinality()))
								{
									lab = generatedMethod.newLabel("itemNull");
									LabelInfo done = generatedMethod.newLabel("itemDone");
									LabelInfo cont = generatedMethod.newLabel("groundedLab");
									generator.dup();
									generator.ifNull(lab.label());
									generator.dup();
									generator.ifInstance(typeof(GroundedValue), cont);
									// An item that is not already a GroundedValue is wrapped in a
									// ZeroOrOne; dup2, swap and pop rearrange the stack so only
									// the wrapper remains above the list.
									generator.newInstance(typeof(ZeroOrOne));
									generator.dup2();
									generator.swap();
									generator.invokeConstructor(typeof(ZeroOrOne), new java.lang.Class[]{typeof(Item)});
									generator.swap();
									generator.pop();
									generatedMethod.placeLabel(cont);
									generator.invokeInstanceMethod(typeof(java.util.List), "add", new java.lang.Class[]{typeof(object)});
									generator.pop();
									generator.goTo(done.label());
									// Null path: the null item and the extra list reference are
									// both discarded.
									generatedMethod.placeLabel(lab);
									generator.pop();
									generator.pop();
									generatedMethod.placeLabel(done);
								}
								else
								{
									generator.dup();
									lab = generatedMethod.newLabel("groundedLab");
									generator.ifInstance(typeof(GroundedValue), lab);
									generator.newInstance(typeof(ZeroOrOne));
									generator.dup2();
									generator.swap();
									generator.invokeConstructor(typeof(ZeroOrOne), new java.lang.Class[]{typeof(Item)});
									generator.swap();
									generator.pop();
									generatedMethod.placeLabel(lab);
									generator.invokeInstanceMethod(typeof(java.util.List), "add", new java.lang.Class[]{typeof(object)});
									generator.pop();
								}
							}
						}
						// The Chain constructor consumes the finished list, leaving the chain as
						// the bound value.
						generator.invokeConstructor(typeof(Chain), new java.lang.Class[]{typeof(java.util.List)});
					}
					break;

				// Mode 12 wraps an iterator over exp with makeSearchableValue, whatever the count.
				case 12:
					compiler.compileToIterator(exp);
					generator.invokeStaticMethod(typeof(SearchableValue), "makeSearchableValue", new java.lang.Class[]{typeof(SequenceIterator)});
					break;

				// Mode 13 builds a SingletonClosure from a separately compiled expression and the
				// current context; failure to compile throws.
				case 13:
					staticExp = compiler.compileToByteCode(exp, "", 2);
					if (staticExp == null)
					{
						throw new CannotCompileException(exp);
					}
					generator.newInstance(org.objectweb.asm.Type.getType(typeof(SingletonClosure)));
					generator.dup();
					allocateStatic(compiler, staticExp);
					compiler.generateGetContext();
					generator.invokeConstructor(typeof(SingletonClosure),
					                            new java.lang.Class[]{typeof(Expression), typeof(XPathContext)});
					break;

				// Mode 15 consults streamability analysis of exp.
				case 15:
					PostureAndSweep schema = com.weldelia.ee.stream.Streamability.getPostureAndSweepIfKnown(exp);
					// When no posture is known or it is grounded, the value is read into a
					// SequenceExtent.
					if (schema == null || schema.getPosture() == Posture.GROUNDED)
					{
						visitLineNumber(compiler, generator, exp);
						compiler.compileToIterator(exp);
						generator.invokeStaticMethod(typeof(SequenceExtent), "makeSequenceExtent", new java.lang.Class[]{typeof(SequenceIterator)});
					}
					else
					{
						// For any other posture no evaluation is emitted; the empty-sequence
						// constant is pushed instead.
						allocateStatic(compiler, EmptySequence.getInstance());
					}
					break;

				// Mode 16 evaluates to a single item with no null substitution, unlike mode 7.
				case 16:
					visitLineNumber(compiler, generator, exp);
					compiler.compileToItem(exp);
					break;

				// Any other evaluation mode cannot be compiled.
				default:
					throw new CannotCompileException(exp);
			}
		}

		/// <summary>
		/// Returns the numeric code of the let's evaluator, used as evaluationMode in
		/// compileCommonExpr; with no evaluator it returns 8, the iterator-and-materialize mode.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int getEvaluatorCode(LetExpression let)
		{
			Evaluator evaluator = let.getEvaluator();
			if (evaluator == null)
			{
				return 8;
			}
			return evaluator.getCode();
		}

		/// <summary>
		/// Emits code that creates a closure over exp and leaves it on the stack; refCount 10000
		/// uses Closure.make, 1 builds a plain Closure, and any other value builds a MemoClosure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void makeClosure(CompilerService compiler, Expression exp, int refCount, com.weldelia.ee.bytecode.util.Generator generator, GeneratedMethodInfo generatedMethod)
		{
			// In this branch exp itself, not a compiled copy, is placed in a static and handed to
			// Closure.make along with the context and the count.
			if (refCount == 10000)
			{
				allocateStatic(compiler, exp);
				compiler.generateGetContext();
				generator.push(refCount);
				generator.invokeStaticMethod(typeof(Closure), "make", new java.lang.Class[]{typeof(Expression), typeof(XPathContext), typeof(int)});
			}
			else
			{
				// The new closure is kept in a local so it can be reloaded after the setter calls
				// consume the stack copies.
				int closureRegister;
				if (refCount == 1)
				{
					generator.invokeDefaultConstructor(typeof(Closure));
					closureRegister = generatedMethod.allocateLocal(typeof(Closure));
				}
				else
				{
					generator.invokeDefaultConstructor(typeof(MemoClosure));
					closureRegister = generatedMethod.allocateLocal(typeof(MemoClosure));
				}
				generator.storeLocal(closureRegister);
				generator.loadLocal(closureRegister);
				generator.dup();
				CompiledExpression staticExp = compiler.compileToByteCode(exp, "", 2);
				if (staticExp == null)
				{
					throw new CannotCompileException(exp);
				}
				allocateStatic(compiler, staticExp);
				// dupX1 copies the compiled expression below the closure, so after setExpression
				// it remains available for the later saveContext call without being loaded again.
				generator.dupX1();
				generator.invokeInstanceMethod(typeof(Closure), "setExpression", new java.lang.Class[]{typeof(Expression)});
				generator.loadLocal(closureRegister);
				compiler.generateGetContext();
				generator.invokeInstanceMethod(typeof(XPathContext), "newContext", new java.lang.Class[]{});
				// The same way, one new context is given to setSavedXPathContext and is also left
				// on the stack for saveContext.
				generator.dupX1();
				generator.invokeInstanceMethod(typeof(Closure), "setSavedXPathContext", new java.lang.Class[]{typeof(XPathContextMajor)});
				// saveContext consumes the closure, expression and context left by the two dupX1
				// steps, emptying the stack before the closure is reloaded.
				generator.invokeInstanceMethod(typeof(Closure), "saveContext", new java.lang.Class[]{typeof(Expression), typeof(XPathContext)});
				generator.loadLocal(closureRegister);
				generatedMethod.releaseLocal(closureRegister);
			}
		}

		/// <summary>
		/// Binds the let variable and then compiles the action to a single item.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			visitAnnotation(compiler, "LetExpressionCompiler - compileToItem");
			LetExpression let = (LetExpression) expression;
			Expression action = let.getAction();
			compiler.generateGetContext();

			// The context is duplicated twice: one copy reads the current temporary output state,
			// one sets the new state, and the last stays below it for the later restore.
			generator.dup();
			generator.dup();
			generator.invokeInstanceMethod(typeof(XPathContext), "getTemporaryOutputState", new java.lang.Class[]{});
			generator.swap();
			generator.push(206);
			generator.invokeInstanceMethod(typeof(XPathContext), "setTemporaryOutputState", new java.lang.Class[]{typeof(int)});
			// The bound value is computed while that output state is in force.
			compileCommonExpr(compiler, let.getSequence(), getEvaluatorCode(let), let.getNominalReferenceCount());
			// The value is parked in a local because it sits above the saved state, which must be
			// restored next.
			int seqStack = generatedMethod.allocateLocal(typeof(Sequence));
			generator.storeLocal(seqStack);
			// Restores the saved temporary output state before the variable is bound and the
			// action runs.
			generator.invokeInstanceMethod(typeof(XPathContext), "setTemporaryOutputState", new java.lang.Class[]{typeof(int)});
			compiler.generateGetContext();
			// The value is stored in the let's slot, where references in the action find it.
			generator.push(let.getLocalSlotNumber());
			generator.loadLocal(seqStack);
			generator.invokeInstanceMethod(typeof(XPathContext), "setLocalVariable", new java.lang.Class[]{typeof(int), typeof(Sequence)});

			// The action is compiled in item mode after the binding, so it reads the variable
			// already set.
			compiler.compileToItem(action);
			generatedMethod.releaseLocal(seqStack);
		}

		/// <summary>
		/// Same binding sequence as compileToItem, then the action is compiled in push mode.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			visitAnnotation(compiler, "LetExpressionCompiler - compileToPush");
			LetExpression let = (LetExpression) expression;
			Expression action = let.getAction();
			compiler.generateGetContext();

			generator.dup();
			generator.dup();
			generator.invokeInstanceMethod(typeof(XPathContext), "getTemporaryOutputState", new java.lang.Class[]{});
			generator.swap();
			generator.push(206);
			generator.invokeInstanceMethod(typeof(XPathContext), "setTemporaryOutputState", new java.lang.Class[]{typeof(int)});
			compileCommonExpr(compiler, let.getSequence(), getEvaluatorCode(let), let.getNominalReferenceCount());
			int seqStack = generatedMethod.allocateLocal(typeof(Sequence));
			generator.storeLocal(seqStack);
			generator.invokeInstanceMethod(typeof(XPathContext), "setTemporaryOutputState", new java.lang.Class[]{typeof(int)});
			compiler.generateGetContext();
			generator.push(let.getLocalSlotNumber());
			generator.loadLocal(seqStack);
			generator.invokeInstanceMethod(typeof(XPathContext), "setLocalVariable", new java.lang.Class[]{typeof(int), typeof(Sequence)});

			// The action writes to the current receiver once the variable is set.
			compiler.compileToPush(action);
		}

		/// <summary>
		/// Same binding sequence as compileToItem, then the action is compiled to an iterator.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			visitAnnotation(compiler, "LetExpressionCompiler - compileToItr");
			LetExpression let = (LetExpression) expression;
			Expression action = let.getAction();
			compiler.generateGetContext();
			generator.dup();
			generator.dup();
			generator.invokeInstanceMethod(typeof(XPathContext), "getTemporaryOutputState", new java.lang.Class[]{});
			generator.swap();
			generator.push(206);
			generator.invokeInstanceMethod(typeof(XPathContext), "setTemporaryOutputState", new java.lang.Class[]{typeof(int)});
			compileCommonExpr(compiler, let.getSequence(), getEvaluatorCode(let), let.getNominalReferenceCount());
			int seqStack = generatedMethod.allocateLocal(typeof(Sequence));
			generator.storeLocal(seqStack);
			generator.invokeInstanceMethod(typeof(XPathContext), "setTemporaryOutputState", new java.lang.Class[]{typeof(int)});
			compiler.generateGetContext();
			generator.push(let.getLocalSlotNumber());
			generator.loadLocal(seqStack);
			generator.invokeInstanceMethod(typeof(XPathContext), "setLocalVariable", new java.lang.Class[]{typeof(int), typeof(Sequence)});

			// The action's iterator is the result, produced after the variable has been bound.
			compiler.compileToIterator(action);
		}
		
	}
}
