/*
 * Generates bytecode that checks how many items a base expression yields, in item, iterator or
 * push mode. Item mode reads at most two items from the base iterator and leaves the first item or
 * null, raising an empty-sequence or multiple-items error where the required cardinality forbids
 * the result. Iterator mode first tries, when the subject may find its last position, to compare
 * the iterator's length with the requirement and return the iterator unwrapped. Failing that, it
 * wraps the iterator in a CardinalityCheckingIterator. Push mode sends the output of a subject
 * that has a process method through a TypeCheckingFilter set up with the required item type and
 * cardinality.
 */
using System;

using com.weldelia.ee.bytecode.util;

using ikvm.@internal;

using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.tree.iter;

using org.objectweb.asm.commons;

using Class = java.lang.Class;

namespace com.weldelia.ee.bytecode
{
  /// <summary>
  /// Expression Compiler for the {@link net.sf.saxon.expr.CardinalityChecker}
  /// </summary>
  public class CardinalityCheckerCompiler : ToIteratorCompiler
  {
    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override void compileToItem(CompilerService compiler, Expression expression)
    {
      Expression sub = ((CardinalityChecker)expression).getBaseExpression();
      int required = ((CardinalityChecker)expression).getRequiredCardinality();
      RoleDiagnostic role = ((CardinalityChecker)expression).getRoleLocator();

      Generator ga = compiler.getCurrentGenerator();
      GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
      ExpressionCompiler.visitAnnotation(compiler, "CardinalityCheckerCompiler-Item");
      // The base expression is always compiled as an iterator here, and cast so the next calls
      // below are made on a SequenceIterator.
      compiler.compileToIterator(sub);
      ga.checkClass(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);

      LabelInfo notEmpty;
      LabelInfo notMore;
      // Only the three cardinalities that allow at most one item are handled, and each case leaves
      // exactly one value on the stack, an item or null.
      switch (required){
        // Exactly-empty needs only one call to next. Null means the input is empty, and null then
        // becomes the result; any item leads to the error.
        case StaticProperty.ALLOWS_ZERO:
          notEmpty = methodInfo.newLabel("returnNull00");
          ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.SequenceIterator>
                                  .Value, "next", new Class[] {});
          ga.ifNull(notEmpty.label());
          compiler.generateDynamicError("An empty sequence is the only allowed value for the " +
                                        role.getMessage(), role.getErrorCode(),
                                        expression.getLocation(), true);
          methodInfo.placeLabel(notEmpty);
          ga.pushNull();
          break;
        // Zero-or-one calls next twice on the same iterator. Stack: [it] dup [it,it], next [it,a],
        // swap [a,it], next [a,b]. If b is null, a is the result, and a is itself null for an
        // empty input. For example, input (x) yields x, while input (x,y) reaches the
        // multiple-items error.
        case StaticProperty.ALLOWS_ZERO_OR_ONE:
          notEmpty = methodInfo.newLabel("returnFirst01");
          ga.dup();
          ga.invokeInstanceMethod(ClassLiteral<
                                  net.sf.saxon.om.SequenceIterator>.Value, "next",
                                  new Class[] {});
          ga.swap();
          ga.invokeInstanceMethod(ClassLiteral<
                                  net.sf.saxon.om.SequenceIterator>.Value, "next",
                                  new Class[] {});
          ga.ifNull(notEmpty.label());
          // The checker expression and the context are pushed as arguments for the helper that
          // builds the exception, which is then thrown.
          ExpressionCompiler.allocateStatic(compiler, expression);
          compiler.generateGetContext();
          ga.invokeStaticMethod(ClassLiteral<
                                com.weldelia.ee.bytecode.util.Callback>.Value,
                                "makeMultipleItemsException", new Class[] { ClassLiteral<
                                                                           net.sf.saxon.expr.CardinalityChecker>.Value, ClassLiteral<
                                                                                                                        net.sf.saxon.expr.XPathContext>.Value});
          ga.throwException();
          methodInfo.placeLabel(notEmpty);
          break;
        // Exactly-one works like zero-or-one, except the first item is duplicated and tested. That
        // way an empty input raises the empty-sequence error before a second next is tried. Input
        // (x) leaves x, () fails at the first test and (x,y) fails at the second.
        case StaticProperty.ALLOWS_ONE:
          notMore = methodInfo.newLabel("notEmpty11");
          LabelInfo norm = methodInfo.newLabel("returnFirst11");
          ga.dup();
          ga.invokeInstanceMethod(ClassLiteral<
                                  net.sf.saxon.om.SequenceIterator>.Value, "next",
                                  new Class[] {});
          ga.dup();
          ga.ifNonNull(notMore.label());
          compiler.generateDynamicError(
            "An empty sequence is not allowed as the " + role.getMessage(),
            role.getErrorCode(), expression.getLocation(), true);
          methodInfo.placeLabel(notMore);
          ga.swap();
          ga.invokeInstanceMethod(ClassLiteral<
                                  net.sf.saxon.om.SequenceIterator>.Value, "next",
                                  new Class[] {});
          ga.ifNull(norm.label());
          ExpressionCompiler.allocateStatic(compiler, expression);
          compiler.generateGetContext();
          ga.invokeStaticMethod(ClassLiteral<
                                com.weldelia.ee.bytecode.util.Callback>.Value,
                                "makeMultipleItemsException", new Class[] { ClassLiteral<
                                                                           net.sf.saxon.expr.CardinalityChecker>.Value, ClassLiteral<
                                                                                                                        net.sf.saxon.expr.XPathContext>.Value});
          ga.throwException();
          methodInfo.placeLabel(norm);
          break;
        // Cardinalities that allow many items cannot give a single item. This exception is thrown
        // while compiling, not by the generated code.
        default:
          throw new java.lang.IllegalStateException(
            "CardinalityChecker: compileToItem called when multiple items allowed");
      }
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override void compileToPush(CompilerService compiler, Expression expression)
    {
      CardinalityChecker cc = (CardinalityChecker)expression;
      Generator ga = compiler.getCurrentGenerator();
      GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
      
      Expression subject = cc.getBaseExpression();
      // ITEM_TYPE is used when no ItemChecker sits directly under the cardinality check.
      net.sf.saxon.type.ItemType itemType = net.sf.saxon.type.Type.ITEM_TYPE;
      // An ItemChecker directly beneath is unwrapped so the filter tests both item type and
      // cardinality. This only affects the filter branch; the fallback still compiles the whole
      // checker, ItemChecker included.
      if (subject is ItemChecker) {
        itemType = ((ItemChecker)subject).getRequiredType();
        subject = ((ItemChecker)subject).getBaseExpression();
      }

      // If the subject of the cardinality check has an explicit push input, then we need to ensure 
      // that the cardinality check itself produces a push output by wrapping the check around the 
      // input to the subject of the cardinality check.
      if (((subject.getImplementationMethod() & Expression.PROCESS_METHOD) != 0) && 
          !(itemType is net.sf.saxon.pattern.DocumentNodeTest)) {
        // newInstance, dup and the constructor leave one initialized filter built around the
        // current receiver, and the local check keeps it.
        ga.newInstance(ClassLiteral<net.sf.saxon.@event.TypeCheckingFilter>.Value);
        ga.dup(); compiler.generateGetReceiver();
        ga.invokeConstructor(ClassLiteral<net.sf.saxon.@event.TypeCheckingFilter>.Value,
                             new Class[] { ClassLiteral<
                                            net.sf.saxon.@event.Receiver>.Value});
        int check = methodInfo.allocateLocal(ClassLiteral<
                                             net.sf.saxon.@event.TypeCheckingFilter>.Value);
        ga.storeLocal(check);
        ga.loadLocal(check);
        // The arguments of setRequiredType are, in order: the item type, the cardinality as an
        // int, the role and the location, the last three taken from the checker.
        ExpressionCompiler.allocateStatic(compiler, itemType);
        ga.push(cc.getRequiredCardinality());
        ExpressionCompiler.allocateStatic(compiler, cc.getRoleLocator());
        ExpressionCompiler.allocateStatic(compiler, cc.getLocation());
        ga.invokeInstanceMethod(ClassLiteral<
                                net.sf.saxon.@event.TypeCheckingFilter>.Value,
                                "setRequiredType", new Class[] { ClassLiteral<
                                                                net.sf.saxon.type.ItemType>.Value, java.lang.Integer.TYPE, ClassLiteral<
                                                                                                                  net.sf.saxon.expr.parser.RoleDiagnostic>.Value, ClassLiteral<
                                                                                                                                                                  net.sf.saxon.expr.parser.Location>.Value});

        // The filter is loaded and registered as new receiver info before the subject is compiled,
        // so the subject's push code is generated against it.
        ga.loadLocal(check);
        compiler.pushNewReceiverInfo(ga);
        compiler.compileToPush(subject);
            
        // The filter is closed only after the subject's push code, and the receiver info is popped
        // to match the push above.
        ga.loadLocal(check);
        ga.invokeInstanceMethod(ClassLiteral<
                                net.sf.saxon.@event.TypeCheckingFilter>.Value, "close",
                                new Class[] {});
        compiler.popReceiverInfo();
      } else {
        // Otherwise the inherited push compilation is used for the whole checker expression.
        base.compileToPush(compiler, expression);
      }
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override void compileToIterator(CompilerService compiler, Expression expression)
    {
      Expression subject =
        ((CardinalityChecker)expression).getBaseExpression();
      Generator ga = compiler.getCurrentGenerator();
      GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
      int required =
        ((CardinalityChecker)expression).getRequiredCardinality();
      RoleDiagnostic role =
        ((CardinalityChecker)expression).getRoleLocator();

      ExpressionCompiler.visitAnnotation(compiler, "CardinalityCheckerCompiler-Itr");
      ExpressionCompiler.visitLineNumber(compiler, ga, expression);

      // notLastFinder leads to the general wrapping path, and both paths reach exit with one
      // iterator on the stack.
      LabelInfo notLastFinder = methodInfo.newLabel("notLastFinder");
      LabelInfo exit = methodInfo.newLabel("cardinalityOK");
      compiler.compileToIterator(subject);
      // Whether to emit the length fast path is decided while compiling, but the run-time property
      // test below still guards the cast to LastPositionFinder.
      if (CountCompiler.maybeLastPositionFinder(subject)) {
        // Deal with case where subject is LastPositionFinder or
        // GroundedValue that is already in memory
        ga.dup();
        ga.invokeInstanceMethod(ClassLiteral<
                                net.sf.saxon.om.SequenceIterator>.Value,
                                "getProperties", new Class[] {});
        // Bit value 2 of the properties is tested. When it is clear, the code jumps to the general
        // path with the iterator still on the stack.
        ga.push(2);
        ga.math(GeneratorAdapter.AND, org.objectweb.asm.Type.
                INT_TYPE);
        ga.ifZCmp(GeneratorAdapter.EQ, notLastFinder.label());
        // The stack is now [it, length]. Each case below either branches to exit with only the
        // iterator left, or raises an error.
        ga.dup();
        ga.checkClass(ClassLiteral<
                      net.sf.saxon.expr.LastPositionFinder>.Value);
        ga.invokeInstanceMethod(ClassLiteral<
                                net.sf.saxon.expr.LastPositionFinder>.Value,
                                "getLength", new Class[] {});
        switch (required) {
            // Exactly-empty passes only for length 0.
            case StaticProperty.ALLOWS_ZERO:
                ga.ifZCmp(GeneratorAdapter.EQ, exit.label());
                compiler.generateDynamicError(
                  "An empty sequence is the only allowed value for the " +
                  role.getMessage(), role.getErrorCode(),
                  expression.getLocation(), true);
                break;
            case StaticProperty.ALLOWS_ZERO_OR_ONE:
                // Zero-or-one passes for length 0 or 1; a length of 2 or more raises the
                // multiple-items error.
                ga.push(1);
                ga.ifICmp(GeneratorAdapter.LE, exit.label());
                ExpressionCompiler.allocateStatic(compiler, expression);
                compiler.generateGetContext();
                ga.invokeStaticMethod(ClassLiteral<
                                      com.weldelia.ee.bytecode.util.Callback>
                                      .Value, "makeMultipleItemsException",
                                      new Class[] { ClassLiteral<
                                                   net.sf.saxon.expr.CardinalityChecker>.Value, ClassLiteral<
                                                                                                net.sf.saxon.expr.XPathContext>.Value});
                ga.throwException();
                break;
            // Exactly-one with length 1 pops the spare length and exits. Any other length picks
            // the error: 0 gives the empty-sequence error, and 3, for example, gives the
            // multiple-items error.
            case StaticProperty.ALLOWS_ONE:
                LabelInfo notEmpty = methodInfo.newLabel("cardinalityNotEmpty");
                LabelInfo notOK = methodInfo.newLabel("cardinalityNotOK");
                ga.dup();
                ga.push(1);
                ga.ifICmp(GeneratorAdapter.NE, notOK.label());
                ga.pop();
                ga.goTo(exit);
                methodInfo.placeLabel(notOK);
                ga.ifZCmp(GeneratorAdapter.NE, notEmpty.label());
                compiler.generateDynamicError("An empty sequence is not allowed as the " + role.getMessage(), role.getErrorCode(),
                                              expression.getLocation(),
                                              true);
                methodInfo.placeLabel(notEmpty);
                ExpressionCompiler.allocateStatic(compiler, expression);
                compiler.generateGetContext();
                ga.invokeStaticMethod(ClassLiteral<
                                      com.weldelia.ee.bytecode.util.Callback>
                                      .Value, "makeMultipleItemsException",
                                      new Class[] { ClassLiteral<
                                                   net.sf.saxon.expr.CardinalityChecker>.Value, ClassLiteral<
                                                                                                net.sf.saxon.expr.XPathContext>.Value});
                ga.throwException();
                break;
            // One-or-more passes for any non-zero length.
            case StaticProperty.ALLOWS_ONE_OR_MORE:
                ga.ifZCmp(GeneratorAdapter.NE, exit.label());
                compiler.generateDynamicError(
                  "An empty sequence is not allowed as the " +
                  role.getMessage(), role.getErrorCode(),
                  expression.getLocation(), true);
                break;
            // Other cardinalities, such as zero-or-more, have no fast-path test and stop
            // compilation.
            default:
                throw new java.lang.IllegalStateException(
                  "Unexpected required cardinality " + required);
        }

        // This is where the general path begins, with the original iterator on the stack.
        methodInfo.placeLabel(notLastFinder);
      }
      

      // Default case: wrap the input in a CardinalityCheckingIterator to do
      // run-time checks

      ga.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<
                     net.sf.saxon.expr.CardinalityCheckingIterator>.Value));
      // Stack: [it, new] swap [new, it] dup2 [new, it, new, it], then the cardinality, role and
      // location are pushed. The constructor consumes new, it and those three, leaving [new, it].
      // The pop then drops the spare iterator, so only the wrapper remains.
      ga.swap();
      ga.dup2();
      ga.push(required);
      ExpressionCompiler.allocateStatic(compiler, role);
      ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
      ga.invokeConstructor(ClassLiteral<
                           net.sf.saxon.expr.CardinalityCheckingIterator>.Value,
                           new Class[] { ClassLiteral<
                                        net.sf.saxon.om.SequenceIterator>.Value, java.lang.Integer.TYPE, ClassLiteral<
                                                                                               net.sf.saxon.expr.parser.RoleDiagnostic>.Value, ClassLiteral<
                                                                                                                                               net.sf.saxon.expr.parser.Location>.Value});
      ga.pop();

      // Both paths meet here with one iterator: the unwrapped original from the fast path, or the
      // checking wrapper. The cast gives it the type SequenceIterator.
      methodInfo.placeLabel(exit);
      ga.checkClass(ClassLiteral<
                    net.sf.saxon.om.SequenceIterator>.Value);
    }
  }
}
