using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using java.lang;
using net.sf.saxon.trans;
using net.sf.saxon;
using org.objectweb.asm;
namespace com.weldelia.bytecode{

	public abstract class ToItemCompiler : ExpressionCompiler {

		/// <summary>
		/// This is the value compared against the result of the type hierarchy relationship to mean
		/// that two types have no instances in common.
		/// </summary>
		private const int DISJOINT = 4;

		/**
		 * Get an Expression to Java bytecode compiler to compile an expression as an iterator
		 * @param compiler the compiler used to compile sub expressions in this expression
		 * @param expression the expression to be compiled
		 * @throws CannotCompileException if the expression cannot be compiled
		 * @see com.weldelia.bytecode.util.CompilerService#compileToIterator(net.sf.saxon.expr.Expression)
		 */
		
		public override void compileToIterator(CompilerService compiler, Expression expression) {
			compileToItem(compiler, expression);
			var ga = compiler.getCurrentGenerator();
			// The single item, which may be null when the expression allows empty, is wrapped so
			// that callers can iterate it.
			ga.invokeStaticMethod(typeof(SingletonIterator), "makeIterator", typeof(Item));
		}

		/**
		 * Get an Expression to Java bytecode compiler to compile an expression as a boolean.
		 * @param compiler the compiler used to compile sub expressions in this expression
		 * @param expression the expression to be compiled
		 * @throws CannotCompileException if the expression cannot be compiled
		 * @see com.weldelia.bytecode.util.CompilerService#compileToBoolean(net.sf.saxon.expr.Expression)
		 */
		
		public override void compileToBoolean(CompilerService compiler, Expression expression) {
			visitAnnotation(compiler, "ToItemCompiler-Boolean");
			compileToItem(compiler, expression);
			var ga = compiler.getCurrentGenerator();
			var methodInfo = compiler.getCurrentMethod();
			// The item is kept in a local because each type test below reloads it. The local is
			// released only after the end label.
			var thingVar = methodInfo.allocateLocal(typeof(Item));
			var th = compiler.getConfiguration().getTypeHierarchy();
			ga.storeLocal(thingVar);
			var labelIf = methodInfo.newLabel("lab");
			var endTestEffectiveBoolean = methodInfo.newLabel("endToitem");
			
			// When the cardinality allows an empty result, the item may be null. The empty
			// sequence has effective boolean value false, so 0 is pushed without any type test.
			if (Cardinality.allowsZero(expression.getCardinality())) {
				ga.loadLocal(thingVar);
				ga.ifNonNull(labelIf.label());
				ga.push(0);
				ga.goTo(endTestEffectiveBoolean);
		        methodInfo.placeLabel(labelIf);
			}

			// Each test is emitted only when the static item type can overlap the target type, so
			// a statically disjoint branch costs no bytecode. The runtime instanceof check is
			// still needed because an overlapping static type does not guarantee the actual item.
			if (th.relationship(expression.getItemType(th), BuiltInAtomicType.BOOLEAN) != DISJOINT) {
				ga.loadLocal(thingVar);
				ga.instanceOf(org.objectweb.asm.Type.getType(typeof(BooleanValue)));
				var labelElse = methodInfo.newLabel("notBoolean");
				ga.ifZCmp(Opcodes.IFEQ, labelElse.label());
				ga.loadLocal(thingVar);
				ga.checkClass(typeof(BooleanValue));
				ga.invokeInstanceMethod(typeof(BooleanValue), "getBooleanValue");
				ga.goTo(endTestEffectiveBoolean);
				methodInfo.placeLabel(labelElse);
			}
			
			if (th.relationship(expression.getItemType(th), BuiltInAtomicType.NUMERIC) != DISJOINT) {
				ga.loadLocal(thingVar);
				ga.instanceOf(org.objectweb.asm.Type.getType(typeof(NumericValue)));
				var labelElse = methodInfo.newLabel("notNumeric");
				ga.ifFalse(labelElse);
				ga.loadLocal(thingVar);
				// Casting to AtomicValue is enough here, because the instanceof test above already
				// proved the item is a NumericValue.
				ga.checkClass(typeof(AtomicValue));
				ga.invokeInstanceMethod(typeof(AtomicValue), "effectiveBooleanValue");
				ga.goTo(endTestEffectiveBoolean);
				methodInfo.placeLabel(labelElse);
			}

			if (th.relationship(expression.getItemType(th), BuiltInAtomicType.STRING) != DISJOINT ||
					th.relationship(expression.getItemType(th), BuiltInAtomicType.UNTYPED_ATOMIC) != DISJOINT ||
					th.relationship(expression.getItemType(th), BuiltInAtomicType.ANY_URI) != DISJOINT) {
				ga.loadLocal(thingVar);
				ga.instanceOf(org.objectweb.asm.Type.getType(typeof(StringValue)));
				var labelElse = methodInfo.newLabel("notString");
				ga.ifZCmp(Opcodes.IFEQ, labelElse.label());
				ga.loadLocal(thingVar);
				ga.checkClass(typeof(StringValue));
				// A string-like value is true exactly when it is not zero length. The not inverts
				// isZeroLength, so "" gives false and "a" gives true.
				ga.invokeInstanceMethod(typeof(StringValue), "isZeroLength");
				ga.@not();
				ga.goTo(endTestEffectiveBoolean);
				methodInfo.placeLabel(labelElse);
			}
			
			if (th.relationship(expression.getItemType(th), AnyNodeTest.getInstance()) != DISJOINT) {
				ga.loadLocal(thingVar);
				ga.instanceOf(org.objectweb.asm.Type.getType(typeof(NodeInfo)));
				var labelElse = methodInfo.newLabel("notNode");
				ga.ifZCmp(Opcodes.IFEQ, labelElse.label());
				// Any single node has effective boolean value true, whatever its content.
				ga.push(true);
				ga.goTo(endTestEffectiveBoolean);
				methodInfo.placeLabel(labelElse);
			}
			
			// Reached only when every emitted type test fails. The exception is built once at
			// compile time and stored as a static, so the generated code throws the same instance
			// each time, with the locator of this expression.
			var de = new XPathException("Effective boolean value is not defined for an item other than a boolean, number, string, or URI", "FORG0006");
			de.setLocator((javax.xml.transform.SourceLocator)expression);
			allocateStatic(compiler, de);
			ga.throwException();
			// Never executed after the throw. It keeps the stack height equal to the other
			// branches that join at the end label, each of which leaves one boolean.
			ga.push(false);
			methodInfo.placeLabel(endTestEffectiveBoolean);
			methodInfo.releaseLocal(thingVar);
		}

		/**
		 * Get an Expression to Java bytecode compiler to compile an expression as an item
		 * onto the stack
		 * @param compiler the compiler used to compile sub expressions in this expression
		 * @param expression the expression to be compiled
		 * @throws CannotCompileException if the expression cannot be compiled
		 * @see com.weldelia.bytecode.util.CompilerService#compileToPush(net.sf.saxon.expr.Expression)
		 */
		public override void compileToPush(CompilerService compiler, Expression expression) {
			var ga = compiler.getCurrentGenerator();
			visitAnnotation(compiler, "ToItemCompilerPush");
			// The receiver is pushed before the item, so append sees the receiver as its target
			// and the item as its argument.
			compiler.generateGetReceiver();
			compileToItem(compiler, expression);
			ga.invokeInstanceMethod(typeof(net.sf.saxon.@event.SequenceReceiver), "append", typeof(net.sf.saxon.om.Item));
		}
		

		/**
		 * Generates a return of a zero length string if the specified argument is allowed to produce empty cardinality.
		 * @param arg the expression to be checked for cardinality zero.
		 * @param ga the generator to be used for code.
		 * @param methodInfo the method in which the code is generated.
		 * @param returnLabel the label to always branch to (normal return point), usually applied with extraPops = 1.
		 * @param extraPops the number of extra items on the stack that must be popped when the value is null.
		 */
		
		protected internal virtual void returnZeroLengthStringIfNull(Expression arg, Generator ga, GeneratedMethodInfo methodInfo, LabelInfo returnLabel, int extraPops)
		{
			if (Cardinality.allowsZero(arg.getCardinality())) {
				//Check to see if the value is null
				var labelIfArgNonNull = methodInfo.newLabel("stringArgNonNull");
				// The value is duplicated so the null test consumes the copy. On the null path the
				// original plus extraPops items below it are popped, for example 2 pops when
				// extraPops is 1, before "" replaces them.
				ga.dup();
				ga.ifNonNull(labelIfArgNonNull.label());
				//If the value is null return a zero length String
				for (var a = 0; a < extraPops + 1; a++) {
					ga.pop();
				}
				ga.push("");
				ga.goTo(returnLabel);
				methodInfo.placeLabel(labelIfArgNonNull);
			}
		}
	}
}
