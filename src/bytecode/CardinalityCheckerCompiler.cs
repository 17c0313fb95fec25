/*
 * Emits bytecode that enforces a CardinalityChecker's required cardinality on its base
 * expression's result in three evaluation modes. The item mode reads at most two items from the
 * base iterator and throws if the count is wrong. The iterator mode may check the length up front,
 * and otherwise wraps the iterator in a CardinalityCheckingIterator. The push mode routes the base
 * expression's events through a TypeCheckingFilter. Each method writes into the CompilerService's
 * current generator and method and leaves its result on the operand stack.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.regex;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.bytecode.util;
using AsmType = org.objectweb.asm.Type;
namespace com.weldelia.bytecode
{
	public class CardinalityCheckerCompiler : ToIteratorCompiler
	{

		public CardinalityCheckerCompiler()
			: base()
		{
		}

		/// <summary>
		/// Leaves one item, or null, on the stack. Any required cardinality other than the three
		/// handled here is rejected at compile time. A second next() call finds a surplus item
		/// without reading the rest of the sequence.
		/// </summary>
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Expression baseExpression = ((CardinalityChecker)expression).getBaseExpression();
			int requiredCardinality = ((CardinalityChecker)expression).getRequiredCardinality();
			var gen = compiler.getCurrentGenerator();
			var methodInfo = compiler.getCurrentMethod();
			var roleLocator = ((CardinalityChecker)expression).getRoleLocator();
			ExpressionCompiler.visitAnnotation(compiler, "CardinalityCheckerCompiler-Item");
			compiler.compileToIterator(baseExpression);
			gen.checkClass(ikvm.@internal.ClassLiteral<SequenceIterator>.Value);

			LabelInfo label;
			if (requiredCardinality == StaticProperty.EMPTY)
			{
				// label: return null if sequence is empty

				// <iter>.next();
				// if (<next>()) == null) goto label;
				//    throw XPathException
				// label: null

				label = methodInfo.newLabel("returnNull00");
				// ifNull consumes the first item. The empty path therefore leaves nothing on the
				// stack, and pushNull at the label supplies the result. A non-null item falls into
				// the XPathException.
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
				gen.ifNull(label.label());
				ExpressionCompiler.throwXPathException(compiler,
						"An empty sequence is the only allowed value for the " + roleLocator.getMessage(),
						roleLocator.getErrorCode(), expression, true);
				methodInfo.placeLabel(label);
				gen.pushNull();
			}
			else if (requiredCardinality == StaticProperty.ALLOWS_ZERO_OR_ONE)
			{
				// label: return first if at most one item present

				// <iter>.next();
				// <next>())
				// if (<next>())== null) goto label;
				//    <allocate> new MultipleItemsFoundException
				//    <throw> exception
				// label: <first>

				label = methodInfo.newLabel("returnFirst01");
				// Stack: iterator iterator (dup), iterator first (next), first iterator (swap),
				// first second (next). ifNull consumes the second item, so the jump leaves the
				// first item as the result; it is null for an empty sequence. A non-null second
				// item means at least two items.
				gen.dup();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
				gen.swap();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
				gen.ifNull(label.label());
				// The checker and the dynamic context are the two arguments to
				// Callback.makeMultipleItemsException. Its returned exception is then thrown.
				ExpressionCompiler.allocateStatic(compiler, expression);
				compiler.generateGetContext();
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<Callback>.Value, "makeMultipleItemsException", new java.lang.Class[] { ikvm.@internal.ClassLiteral<CardinalityChecker>.Value, ikvm.@internal.ClassLiteral<XPathContext>.Value });
				gen.throwException();
				methodInfo.placeLabel(label);
			}
			else if (requiredCardinality == StaticProperty.EXACTLY_ONE)
			{
				// label11: return first if exactly one item is present
				// label:   if empty throw xpathexception

				// <iter>.next();
				// <dup>
				// <next>())
				// if (<next>())== null) goto label;
				//    <allocate> new MultipleItemsFoundException
				//    <throw> exception
				// label: <first>

				label = methodInfo.newLabel("notEmpty11");
				LabelInfo label2 = methodInfo.newLabel("returnFirst11");
				gen.dup();

				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
				// Stack: iterator first first. ifNonNull consumes one copy, so label is reached
				// with iterator first, and a null first item falls into the empty-sequence error.
				gen.dup();
				gen.ifNonNull(label.label());
				ExpressionCompiler.throwXPathException(compiler,
						"An empty sequence is not allowed as the " + roleLocator.getMessage(),
						roleLocator.getErrorCode(), expression, true);
				methodInfo.placeLabel(label);
				// The swap brings the iterator to the top for a second next(). A null second item
				// jumps to label2, leaving exactly the first item; otherwise the multiple-items
				// exception is thrown.
				gen.swap();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
				gen.ifNull(label2.label());

				ExpressionCompiler.allocateStatic(compiler, expression);
				compiler.generateGetContext();
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<Callback>.Value, "makeMultipleItemsException", new java.lang.Class[] { ikvm.@internal.ClassLiteral<CardinalityChecker>.Value, ikvm.@internal.ClassLiteral<XPathContext>.Value });
				gen.throwException();
				methodInfo.placeLabel(label2);
			}
			else
			{
				String mess = "CardinalityChecker: compileToItem called when multiple items allowed";
				throw new java.lang.IllegalStateException(mess);
			}
		}

		/// <summary>
		/// Both paths meet at the end label with a single iterator on the stack. It is either the
		/// base iterator after a passed length check, or a CardinalityCheckingIterator wrapping it.
		/// </summary>
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Expression baseExpression = ((CardinalityChecker)expression).getBaseExpression();
			var gen = compiler.getCurrentGenerator();
			var methodInfo = compiler.getCurrentMethod();
			int requiredCardinality = ((CardinalityChecker)expression).getRequiredCardinality();
			var roleLocator = ((CardinalityChecker)expression).getRoleLocator();
			
			ExpressionCompiler.visitAnnotation(compiler, "CardinalityCheckerCompiler-Itr");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);

			LabelInfo label = methodInfo.newLabel("notLastFinder");
			LabelInfo end = methodInfo.newLabel("cardinalityOK");

			compiler.compileToIterator(baseExpression);
			// The length shortcut is emitted only when maybeLastPositionFinder does not rule it
			// out. Even then the run-time property flags can send control to label and the
			// wrapping path.
			if (CountCompiler.maybeLastPositionFinder(baseExpression))
			{
				// checking cardinality of an expression that returns a LastPositionFinder
				gen.dup();
				// The flags are combined with the constant 2, and ifZCmp consumes the outcome.
				// Only the iterator remains, whether or not the jump to label is taken.
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<SequenceIterator>.Value, "getProperties", new java.lang.Class[0]);
				gen.push(2);
				gen.math(126, AsmType.INT_TYPE);
				gen.ifZCmp(153, label.label());
				gen.dup();
				gen.checkClass(ikvm.@internal.ClassLiteral<LastPositionFinder>.Value);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<LastPositionFinder>.Value, "getLength", new java.lang.Class[0]);
				if (requiredCardinality == StaticProperty.EMPTY)
				{
					gen.ifZCmp(153, end.label());
					ExpressionCompiler.throwXPathException(compiler,
							"An empty sequence is the only allowed value for the " + roleLocator.getMessage(),
							roleLocator.getErrorCode(), expression, true);
				}
				else if (requiredCardinality == StaticProperty.ALLOWS_ZERO_OR_ONE)
				{
					gen.push(1);
					gen.ifICmp(158, end.label());
					ExpressionCompiler.allocateStatic(compiler, expression);
					compiler.generateGetContext();
					gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<Callback>.Value, "makeMultipleItemsException", new java.lang.Class[] { ikvm.@internal.ClassLiteral<CardinalityChecker>.Value, ikvm.@internal.ClassLiteral<XPathContext>.Value });
					gen.throwException();
				}
				else if (requiredCardinality == StaticProperty.EXACTLY_ONE)
				{
					LabelInfo notEmpty = methodInfo.newLabel("cardinalityNotEmpty");
					LabelInfo tooBig = methodInfo.newLabel("cardinalityNotOK");
					// The length is duplicated so one copy survives the comparison with 1. On
					// fall-through that copy is popped before jumping to end. At tooBig it is
					// tested against zero to choose between the empty-sequence error and the
					// multiple-items exception.
					gen.dup();
					gen.push(1);
					gen.ifICmp(154, tooBig.label());
					gen.pop();
					gen.goTo(end);
					methodInfo.placeLabel(tooBig);
					gen.ifZCmp(154, notEmpty.label());
					ExpressionCompiler.throwXPathException(compiler,
							"An empty sequence is not allowed as the " + roleLocator.getMessage(),
							roleLocator.getErrorCode(), expression, true);
					methodInfo.placeLabel(notEmpty);
					ExpressionCompiler.allocateStatic(compiler, expression);
					compiler.generateGetContext();
					gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<Callback>.Value, "makeMultipleItemsException", new java.lang.Class[] { ikvm.@internal.ClassLiteral<CardinalityChecker>.Value, ikvm.@internal.ClassLiteral<XPathContext>.Value });
					gen.throwException();
				}
				else if (requiredCardinality == StaticProperty.ALLOWS_ONE_OR_MORE)
				{
					gen.ifZCmp(154, end.label());
					ExpressionCompiler.throwXPathException(compiler,
							"An empty sequence is not allowed as the " + roleLocator.getMessage(),
							roleLocator.getErrorCode(), expression, true);
				}
				else
				{
					// Raised at compile time for a cardinality that has no length check.
					String mess = "Unexpected required cardinality " + requiredCardinality;
					throw new java.lang.IllegalStateException(mess);
				}
				methodInfo.placeLabel(label);
			}

			// Stack: iterator new, new iterator (swap), new iterator new iterator (dup2), then the
			// three arguments. The constructor consumes five values, leaving new iterator, and pop
			// drops the base iterator.
			gen.newInstance(AsmType.getType(ikvm.@internal.ClassLiteral<CardinalityCheckingIterator>.Value));
			gen.swap();
			gen.dup2();
			gen.push(requiredCardinality);
			ExpressionCompiler.allocateStatic(compiler, roleLocator);
			ExpressionCompiler.allocateStatic(compiler, expression);
			gen.invokeConstructor(ikvm.@internal.ClassLiteral<CardinalityCheckingIterator>.Value,
					new java.lang.Class[] {
				 ikvm.@internal.ClassLiteral<SequenceIterator>.Value, java.lang.Integer.TYPE, ikvm.@internal.ClassLiteral<RoleLocator>.Value,
				 ikvm.@internal.ClassLiteral<SourceLocator>.Value
					});
			gen.pop();
			methodInfo.placeLabel(end);
			gen.checkClass(ikvm.@internal.ClassLiteral<SequenceIterator>.Value);
		}

		/// <summary>
		/// An ItemChecker directly beneath is looked through, so that one filter checks both its
		/// item type and the cardinality. When the filter is not used, the original expression, not
		/// the stripped one, goes to the inherited compileToPush.
		/// </summary>
		public override void compileToPush(CompilerService compiler, Expression expression)
		{

			CardinalityChecker checker = (CardinalityChecker)expression;
			var gen = compiler.getCurrentGenerator();
			var methodInfo = compiler.getCurrentMethod();
			Expression baseExp = checker.getBaseExpression();
			ItemType type = net.sf.saxon.type.Type.ITEM_TYPE;
			if (baseExp is ItemChecker)
			{
				type = ((ItemChecker)baseExp).getRequiredType();
				baseExp = ((ItemChecker)baseExp).getBaseExpression();
			}
			if ((baseExp.getImplementationMethod() & Expression.PROCESS_METHOD) != 0)
			{
				if (!(type is DocumentNodeTest))
				{
					// apart from document nodes, no validation is required, because
					// we validate everything as we construct it
					gen.newInstance(ikvm.@internal.ClassLiteral<TypeCheckingFilter>.Value);
					gen.dup();
					compiler.generateGetReceiver();
					gen.invokeConstructor(ikvm.@internal.ClassLiteral<TypeCheckingFilter>.Value, new java.lang.Class[] { ikvm.@internal.ClassLiteral<Receiver>.Value });
					// The filter is kept in a local because it is loaded three times: to configure
					// it, to install it as receiver, and to close it.
					int filt = methodInfo.allocateLocal(ikvm.@internal.ClassLiteral<TypeCheckingFilter>.Value);
					gen.storeLocal(filt);
					gen.loadLocal(filt);
					ExpressionCompiler.allocateStatic(compiler, type);
					gen.push(checker.getRequiredCardinality());
					ExpressionCompiler.allocateStatic(compiler, checker.getRoleLocator());
					ExpressionCompiler.allocateStatic(compiler, checker);
					// The item type argument is Type.ITEM_TYPE when no ItemChecker was stripped.
					// The checker itself serves as the SourceLocator.
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<TypeCheckingFilter>.Value, "setRequiredType",
							new java.lang.Class[] {
						 ikvm.@internal.ClassLiteral<ItemType>.Value, java.lang.Integer.TYPE, ikvm.@internal.ClassLiteral<RoleLocator>.Value,
						 ikvm.@internal.ClassLiteral<SourceLocator>.Value
							});
					gen.loadLocal(filt);
					// pushNewReceiverInfo and popReceiverInfo bracket the base expression's push
					// code and the close call.
					compiler.pushNewReceiverInfo(gen);
					compiler.compileToPush(baseExp);
					gen.loadLocal(filt);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<TypeCheckingFilter>.Value, "close", new java.lang.Class[0]);
					compiler.popReceiverInfo();
					return;
				}
			}

			base.compileToPush(compiler, expression);
		}

	}

}
