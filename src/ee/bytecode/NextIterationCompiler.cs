/*
 * Compilers that emit JVM bytecode through the compiler's current Generator for XSLT and XPath
 * constructs: xsl:next-iteration, xsl:next-match, fn:node-name, a family of node-property string
 * functions, and fn:normalize-space. Each compile method casts the incoming expression to its
 * concrete class and reads its arguments or parameters. It then emits code that leaves a result on
 * the operand stack, or, for the push compilers, updates the dynamic context and transfers
 * control. Intermediate values are held in locals allocated from the current GeneratedMethodInfo,
 * and branches use labels created and placed on that same method.
 */
using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using com.weldelia.xslt3.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;

namespace com.weldelia.ee.bytecode {
	public class NextIterationCompiler : ToPushCompiler {
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			NextIteration nextIteration = (NextIteration)expression;
			Configuration configuration = compiler.getConfiguration();
			configuration.getTypeHierarchy();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			ExpressionCompiler.visitAnnotation(compiler, "NextIteration-push");
			WithParam[] parameters = nextIteration.getParameters();
			// With one parameter only one select expression runs before its slot is overwritten,
			// so the value can be written directly into the current frame with setLocalVariable.
			if (parameters.Length == 1) {
				compiler.generateGetContext();
				currentGenerator.checkClass(ClassLiteral<XPathContextMajor>.Value);
				// Stack before the call is context, slot number, new value, matching
				// setLocalVariable(int, Sequence).
				currentGenerator.push(parameters[0].getSlotNumber());
				compiler.compileToSequence(parameters[0].getSelectExpression());
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setLocalVariable", new Class[2]
				{
					Integer.TYPE,
					ClassLiteral<Sequence>.Value
				});
			}
			else {
				// Zero or several parameters: the frame's values are copied into a fresh array,
				// new values go into the copy, and the frame is replaced only at the end. Every
				// select expression therefore reads the previous iteration's values; for example
				// with $a := $b and $b := $a, both read the old values and the two are swapped.
				compiler.generateGetContext();
				currentGenerator.checkClass(ClassLiteral<XPathContextMajor>.Value);
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "getAllVariableValues", new Class[0]);
				int oldValuesSlot = currentMethod.allocateLocal(ClassLiteral<Sequence[]>.Value);
				currentGenerator.storeLocal(oldValuesSlot);
				currentGenerator.loadLocal(oldValuesSlot);
				currentGenerator.arrayLength();
				currentGenerator.newArray(Type.getType(ClassLiteral<Sequence>.Value));
				int newValuesSlot = currentMethod.allocateLocal(ClassLiteral<Sequence[]>.Value);
				currentGenerator.storeLocal(newValuesSlot);
				currentGenerator.loadLocal(oldValuesSlot);
				currentGenerator.push(0);
				currentGenerator.loadLocal(newValuesSlot);
				currentGenerator.push(0);
				currentGenerator.loadLocal(oldValuesSlot);
				currentGenerator.arrayLength();
				// Arguments are old array, 0, new array, 0, old length, so arraycopy copies every
				// slot and variables not named by a parameter keep their current values.
				currentGenerator.invokeStaticMethod(ClassLiteral<java.lang.System>.Value, "arraycopy", new Class[5]
				{
					ClassLiteral<object>.Value,
					Integer.TYPE,
					ClassLiteral<object>.Value,
					Integer.TYPE,
					Integer.TYPE
				});
				// Array, slot number and value are pushed in the order arrayStore expects, so each
				// parameter lands at its own slot index in the copy.
				for (int i = 0; i < parameters.Length; i++) {
					WithParam withParam = parameters[i];
					currentGenerator.loadLocal(newValuesSlot);
					currentGenerator.push(withParam.getSlotNumber());
					compiler.compileToSequence(withParam.getSelectExpression());
					currentGenerator.arrayStore(Type.getType(ClassLiteral<Sequence>.Value));
				}
				// The context's frame is swapped for the copy only after every select expression
				// has been evaluated.
				compiler.generateGetContext();
				currentGenerator.checkClass(ClassLiteral<XPathContextMajor>.Value);
				currentGenerator.loadLocal(newValuesSlot);
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "resetAllVariableValues", new Class[1]
				{
					ClassLiteral<Sequence[]>.Value
				});
			}
			// Jumps to the start of the innermost enclosing loop; peek leaves the label on the
			// stack so other next-iteration instructions in the same loop can still use it.
			currentGenerator.goTo((LabelInfo)currentMethod.getXslIterateLoopLabelStack().peek());
		}
	}

	/// <summary>
	/// Compile xsl:next-match instruction to Java code
	/// </summary>
	public class NextMatchCompiler : ToPushCompiler {
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "NextMatch-push");
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			NextMatch nextMatch = (NextMatch)expression;
			// Records at compile time whether actual parameters exist; without them a null
			// parameter set is pushed wherever one is needed below.
			int hasParams = nextMatch.getActualParams() == null ? 0 : 1;
			int paramsSlot = 0;
			if (hasParams != 0) {
				paramsSlot = currentMethod.allocateLocal(ClassLiteral<ParameterSet>.Value);
				ApplyTemplatesCompiler.compileParameterSet(compiler, this, nextMatch.getActualParams());
				currentGenerator.storeLocal(paramsSlot);
			}
			// Tunnel parameters are compiled unconditionally, so a tunnel set is always stored and
			// later passed on.
			int tunnelSlot = currentMethod.allocateLocal(ClassLiteral<ParameterSet>.Value);
			ApplyTemplatesCompiler.compileTunnelParameterSet(compiler, this, nextMatch.getTunnelParams());
			currentGenerator.storeLocal(tunnelSlot);
			LabelInfo iteratorNotNull = currentMethod.newLabel("iteratorNotNull");
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getCurrentIterator", new Class[0]);
			// One copy of the iterator is tested for null and the other stays as the receiver of
			// current(); a null iterator means there is no context item and raises XTDE0565.
			currentGenerator.dup();
			currentGenerator.ifNonNull(iteratorNotNull.label());
			compiler.generateDynamicError("Cannot call xsl:next-match when there is no context item", "XTDE0565", nextMatch.getLocation(), false);
			currentMethod.placeLabel(iteratorNotNull);
			currentGenerator.invokeInstanceMethod(ClassLiteral<FocusIterator>.Value, "current", new Class[0]);
			int itemSlot = currentMethod.allocateLocal(ClassLiteral<Item>.Value);
			currentGenerator.storeLocal(itemSlot);
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getCurrentMode", new Class[0]);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Component>.Value, "getActor", new Class[0]);
			currentGenerator.checkClass(ClassLiteral<Mode>.Value);
			int modeSlot = currentMethod.allocateLocal(ClassLiteral<Mode>.Value);
			// The mode is saved for the built-in rule path, and the duplicate stays on the stack
			// as the receiver of getNextMatchRule.
			currentGenerator.dup();
			currentGenerator.storeLocal(modeSlot);
			// The arguments of getNextMatchRule are stacked here: the item, then the current
			// template rule (null raises XTDE0560), then the context.
			currentGenerator.loadLocal(itemSlot);
			LabelInfo templateNotNull = currentMethod.newLabel("templateNotNull");
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getCurrentTemplateRule", new Class[0]);
			currentGenerator.dup();
			currentGenerator.ifNonNull(templateNotNull.label());
			compiler.generateDynamicError("There is no current template rule", "XTDE0560", nextMatch.getLocation(), false);
			currentMethod.placeLabel(templateNotNull);
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<Mode>.Value, "getNextMatchRule", new Class[3]
			{
				ClassLiteral<Item>.Value,
				ClassLiteral<Rule>.Value,
				ClassLiteral<XPathContext>.Value
			});
			LabelInfo ruleNotNull = currentMethod.newLabel("ruleNotNull");
			LabelInfo applyEnd = currentMethod.newLabel("applyEnd");
			// A null result means no further rule matches; the null is popped and the mode's
			// built-in rule set processes the item with the same parameters, after which control
			// skips to applyEnd.
			currentGenerator.dup();
			currentGenerator.ifNonNull(ruleNotNull.label());
			currentGenerator.pop();
			currentGenerator.loadLocal(modeSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Mode>.Value, "getBuiltInRuleSet", new Class[0]);
			currentGenerator.loadLocal(itemSlot);
			if (hasParams != 0) {
				currentGenerator.loadLocal(paramsSlot);
			}
			else {
				currentGenerator.pushNull();
			}
			currentGenerator.loadLocal(tunnelSlot);
			compiler.generateGetContext();
			ExpressionCompiler.allocateStatic(compiler, nextMatch.getLocation());
			currentGenerator.invokeInstanceMethod(ClassLiteral<BuiltInRuleSet>.Value, "process", new Class[5]
			{
				ClassLiteral<Item>.Value,
				ClassLiteral<ParameterSet>.Value,
				ClassLiteral<ParameterSet>.Value,
				ClassLiteral<XPathContext>.Value,
				ClassLiteral<net.sf.saxon.expr.parser.Location>.Value
			});
			currentGenerator.goTo(applyEnd);
			currentMethod.placeLabel(ruleNotNull);
			// A rule was found and is on the stack; it is saved for setCurrentTemplateRule and
			// getAction.
			int ruleSlot = currentMethod.allocateLocal(ClassLiteral<Rule>.Value);
			currentGenerator.storeLocal(ruleSlot);
			compiler.generateGetContext();
			// A new context is created, and each setter is preceded by dup so one reference to it
			// survives on the stack. It keeps the caller's current mode as its component and
			// receives the parameters, the rule and an origin.
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "newContext", new Class[0]);
			currentGenerator.dup();
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getCurrentMode", new Class[0]);
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setCurrentComponent", new Class[1]
			{
				ClassLiteral<Component>.Value
			});
			currentGenerator.dup();
			if (hasParams != 0) {
				currentGenerator.loadLocal(paramsSlot);
			}
			else {
				currentGenerator.pushNull();
			}
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setLocalParameters", new Class[1]
			{
				ClassLiteral<ParameterSet>.Value
			});
			currentGenerator.dup();
			currentGenerator.loadLocal(tunnelSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setTunnelParameters", new Class[1]
			{
				ClassLiteral<ParameterSet>.Value
			});
			currentGenerator.dup();
			currentGenerator.loadLocal(ruleSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setCurrentTemplateRule", new Class[1]
			{
				ClassLiteral<Rule>.Value
			});
			currentGenerator.dup();
			ExpressionCompiler.allocateStatic(compiler, expression);
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setOrigin", new Class[1]
			{
				ClassLiteral<ContextOriginator>.Value
			});
			// The rule's action is cast to TemplateRule and initialized, kept in templateSlot, and
			// its stack frame map is used to open a frame on the new context.
			currentGenerator.dup();
			currentGenerator.loadLocal(ruleSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Rule>.Value, "getAction", new Class[0]);
			currentGenerator.checkClass(ClassLiteral<TemplateRule>.Value);
			currentGenerator.dup();
			currentGenerator.invokeInstanceMethod(ClassLiteral<TemplateRule>.Value, "initialize", new Class[0]);
			int templateSlot = currentMethod.allocateLocal(ClassLiteral<TemplateRule>.Value);
			currentGenerator.dup();
			currentGenerator.storeLocal(templateSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<TemplateRule>.Value, "getStackFrameMap", new Class[0]);
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "openStackFrame", new Class[1]
			{
				ClassLiteral<SlotManager>.Value
			});
			// After openStackFrame only the new context remains; loading the template and swapping
			// gives template, context, the order apply(XPathContextMajor) needs.
			currentGenerator.loadLocal(templateSlot);
			currentGenerator.swap();
			currentGenerator.invokeInstanceMethod(ClassLiteral<TemplateRule>.Value, "apply", new Class[1]
			{
				ClassLiteral<XPathContextMajor>.Value
			});
			// The built-in path and the template path both continue here.
			currentMethod.placeLabel(applyEnd);
			// When there are no actual parameters paramsSlot was never allocated, so it is not
			// released.
			if (hasParams != 0) {
				currentMethod.releaseLocal(paramsSlot);
			}
			currentMethod.releaseLocal(tunnelSlot);
			currentMethod.releaseLocal(itemSlot);
			currentMethod.releaseLocal(modeSlot);
			currentMethod.releaseLocal(ruleSlot);
			currentMethod.releaseLocal(templateSlot);
		}
	}

	public class NodeNameFnCompiler : ToItemCompiler {
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Configuration configuration = compiler.getConfiguration();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			LabelInfo returnLabel = currentMethod.newLabel("nodeNameReturn");
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)expression;
			net.sf.saxon.functions.NodeName_1 nodeNameFunction = (net.sf.saxon.functions.NodeName_1)systemFunctionCall.getTargetFunction();
			net.sf.saxon.type.ItemType itemType = systemFunctionCall.getArg(0).getItemType();
			int alwaysNamed;
			// Elements and attributes always have a name, so when the argument's static type is
			// one of these kinds the runtime empty-name check is left out.
			alwaysNamed = ((!typeHierarchy.isSubType(itemType, NodeKindTest.ELEMENT) && !typeHierarchy.isSubType(itemType, NodeKindTest.ATTRIBUTE)) ? 0 : 1);
			compiler.compileToItem(systemFunctionCall.getArg(0));
			// The null check is emitted only when the argument may be empty; the null copy stays
			// on the stack and becomes the empty result at returnLabel.
			if (Cardinality.allowsZero(systemFunctionCall.getArg(0).getCardinality())) {
				LabelInfo nodeNotNull = currentMethod.newLabel("nodeNotNull");
				currentGenerator.dup();
				currentGenerator.ifNonNull(nodeNotNull.label());
				currentGenerator.goTo(returnLabel);
				currentMethod.placeLabel(nodeNotNull);
			}
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			int nodeSlot = currentGenerator.newLocal(ClassLiteral<NodeInfo>.Value);
			currentGenerator.storeLocal(nodeSlot);
			int localPartSlot = currentGenerator.newLocal(ClassLiteral<string>.Value);
			currentGenerator.loadLocal(nodeSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getLocalPart", new Class[0]);
			currentGenerator.storeLocal(localPartSlot);
			// Other node kinds, such as text or comment nodes, have an empty local part; for them
			// null is returned, giving an empty result.
			if (alwaysNamed == 0) {
				LabelInfo nodeIsNamed = currentMethod.newLabel("nodeIsNamed");
				currentGenerator.loadLocal(localPartSlot);
				currentGenerator.invokeInstanceMethod(ClassLiteral<string>.Value, "isEmpty", new Class[0]);
				currentGenerator.ifFalse(nodeIsNamed);
				currentGenerator.pushNull();
				currentGenerator.goTo(returnLabel);
				currentMethod.placeLabel(nodeIsNamed);
			}
			// Builds a QNameValue typed as xs:QName from the node's prefix, namespace URI and
			// local part; an element p:a in namespace U gives prefix p, URI U, local part a.
			currentGenerator.newInstance(Type.getType(ClassLiteral<QNameValue>.Value));
			currentGenerator.dup();
			currentGenerator.loadLocal(nodeSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getPrefix", new Class[0]);
			currentGenerator.loadLocal(nodeSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getURI", new Class[0]);
			currentGenerator.loadLocal(localPartSlot);
			ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.type.BuiltInAtomicType.QNAME);
			currentGenerator.invokeConstructor(ClassLiteral<QNameValue>.Value, new Class[4]
			{
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				ClassLiteral<net.sf.saxon.type.AtomicType>.Value
			});
			// Every path reaches here with one value on the stack, either the QName or null.
			currentMethod.placeLabel(returnLabel);
			currentMethod.releaseLocal(nodeSlot);
			currentMethod.releaseLocal(localPartSlot);
		}
	}

	/// <summary>
	/// Abstract superclass for compiling name(), local-name(), namespace-uri()
	/// and similar functions
	/// </summary>
	public abstract class NodePropertyCompiler : ToStringCompiler {
		/// <summary>
		/// Names the no-argument NodeInfo method invoked on the argument node to produce the string
		/// result.
		/// </summary>
		protected internal string methodName;

		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			LabelInfo returnLabel = currentMethod.newLabel("nameReturn");
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)expression;
			compiler.compileToItem(systemFunctionCall.getArg(0));
			// returnLabel is passed so an empty argument can branch straight to the end, skipping
			// the cast and the method call.
			returnZeroLengthStringIfNull(systemFunctionCall.getArg(0), currentGenerator, currentMethod, returnLabel, 0);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, methodName, new Class[0]);
			currentMethod.placeLabel(returnLabel);
		}
	}

	/// <summary>
	/// Compiler for the functions fn:normalize-space#0
	/// and fn:normalize-space(string)
	/// </summary>
	public class NormalizeSpaceCompiler : ToStringCompiler {
		/// <summary>
		/// Leaves the string to be normalized on the stack. The zero-argument form uses the context
		/// item's string value, and the one-argument form uses the argument, with an empty argument
		/// giving a zero-length string.
		/// </summary>
		private void formInputString(CompilerService compiler, Expression expression, Class requiredClass, SystemFunctionCall systemFunctionCall, Generator currentGenerator, GeneratedMethodInfo currentMethod)
		{
			if (systemFunctionCall.getArity() == 0) {
				LabelInfo nonNull = currentMethod.newLabel("nonNull");
				compiler.generateGetContext();
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
				currentGenerator.dup();
				// A null context item is popped and raises XPDY0002 instead of being converted to
				// a string.
				currentGenerator.ifNonNull(nonNull.label());
				currentGenerator.pop();
				compiler.generateDynamicError("Context item for normalize-space() is absent", "XPDY0002", expression.getLocation(), false);
				currentMethod.placeLabel(nonNull);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
				// The value is converted to String only when the caller asked for String;
				// otherwise the CharSequence is left as it is.
				if (requiredClass == ClassLiteral<string>.Value) {
					currentGenerator.invokeInstanceMethod(ClassLiteral<CharSequence>.Value, "toString", new Class[0]);
				}
			}
			else {
				// An empty argument is compiled with OnEmpty.RETURN_EMPTY_STRING, letting collapseWhitespace
				// operate on the resulting value.
				compiler.compileToPrimitive(systemFunctionCall.getArg(0), ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
				if (requiredClass == ClassLiteral<string>.Value) {
					currentGenerator.invokeInstanceMethod(ClassLiteral<CharSequence>.Value, "toString", new Class[0]);
				}
			}
		}

		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)expression;
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "NormalizeSpace-str");
			formInputString(compiler, expression, requiredClass, systemFunctionCall, currentGenerator, currentMethod);
			// Collapsing trims leading and trailing whitespace and reduces inner runs to single
			// spaces, so "  a   b " becomes "a b".
			currentGenerator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "collapseWhitespace", new Class[1]
			{
				ClassLiteral<CharSequence>.Value
			});
			// collapseWhitespace returns a CharSequence, so a String result needs another
			// toString.
			if (requiredClass == ClassLiteral<string>.Value) {
				currentGenerator.invokeInstanceMethod(ClassLiteral<CharSequence>.Value, "toString", new Class[0]);
			}
		}

		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			ExpressionCompiler.visitAnnotation(compiler, "NormalizeSpace-str");
			Generator currentGenerator = compiler.getCurrentGenerator();
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)expression;
			formInputString(compiler, expression, ClassLiteral<CharSequence>.Value, systemFunctionCall, currentGenerator, compiler.getCurrentMethod());
			// The normalized string is true as a boolean exactly when it is non-empty, which holds
			// when the input is not all whitespace. Using isWhite with not avoids building the
			// collapsed string: "  " gives false, " x " gives true.
			currentGenerator.invokeStaticMethod(ClassLiteral<Whitespace>.Value, "isWhite", new Class[1]
			{
				ClassLiteral<CharSequence>.Value
			});
			currentGenerator.not();
		}
	}
}
