/*
 * Emits bytecode for a named-template call in push mode. It looks up the target component through
 * the context's binding slot and raises XTDE3052 if that component is a hidden abstract one.
 * Otherwise it takes the component's actor as a NamedTemplate. It then fills a new major context
 * with the component, a stack frame, the local and tunnel parameters and the call as origin, and
 * calls expand on the template. Each TailCall that expand returns is run in a loop until none
 * remain, so the call leaves nothing on the operand stack.
 */
using com.weldelia.ee.bytecode.util;

using ikvm.@internal;

using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;

using Class = java.lang.Class;

namespace com.weldelia.ee.bytecode
{
  /// <summary>
  /// Class to compile bytecode to execute an instruction represented by a
  /// CallTemplate object
  /// </summary>
  public class CallTemplateCompiler : ToPushCompiler
  {
    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override void compileToPush(CompilerService compiler, Expression expression)
    {
      CallTemplate that = (CallTemplate)expression;
      Generator ga = compiler.getCurrentGenerator();
      GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();

      ExpressionCompiler.visitLineNumber(compiler, ga, expression);

      compiler.generateGetContext();

      // The slot number is fixed when compiling, but the component it names is looked up from the
      // context each time the generated code runs.
      ga.push(that.getBindingSlot());
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>
                              .Value, "getTargetComponent", new Class[] {
                                  java.lang.Integer.TYPE});
      // The component is duplicated because the abstract test consumes one copy and the later
      // stores need the other.
      ga.dup();
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Component>
                              .Value, "isHiddenAbstractComponent", new Class[] {});
      LabelInfo notAbstract = methodInfo.newLabel("notAbstract");
      ga.ifFalse(notAbstract);
      // This is reached only for a hidden abstract component; the message names the called
      // template, and the next instruction throws the error object.
      compiler.generateDynamicError("Cannot call an abstract template (" +
                                    that.getCalledTemplateName() + ") with no implementation",
                                    "XTDE3052", expression.getLocation(),
                                    false);
      ga.throwException();
      methodInfo.placeLabel(notAbstract);
      // One copy of the component stays in templateTmp for setCurrentComponent below, and the
      // other is replaced by its actor.
      ga.dup();
      int templateTmp = methodInfo.allocateLocal(ClassLiteral<
                                                 net.sf.saxon.expr.instruct.NamedTemplate>.Value);
      ga.storeLocal(templateTmp);

      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Component>
                              .Value, "getActor", new Class[] {});
      // The actor is cast to NamedTemplate, because openStackFrame and expand below are called on
      // that type.
      ga.checkClass(ClassLiteral<net.sf.saxon.expr.instruct.NamedTemplate>.Value);
      int templateTmpA = methodInfo.allocateLocal(ClassLiteral<
                                                  net.sf.saxon.expr.instruct.NamedTemplate>.Value);
      ga.storeLocal(templateTmpA);

      // Tail-recursive calls are not compiled by this class; the exception ends compilation of
      // this expression.
      if (that.usesTailRecursion())
      {
        throw new CannotCompileException(
                "tail recursive call-template", true);
      }

      // A new major context is derived from the caller's context, and all of the setup below is
      // applied to it rather than to the caller's context.
      compiler.generateGetContext();
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>
                              .Value, "newContext", new Class[] {});
      int savedC = methodInfo.allocateLocal(ClassLiteral<
                                            net.sf.saxon.expr.XPathContextMajor>.Value);
      ExpressionCompiler.visitAnnotation(compiler,
                                         "CallTemplateCompiler - newMajorContext");
      ga.storeLocal(savedC);

      ga.loadLocal(savedC);
      ga.loadLocal(templateTmp);
      ga.invokeInstanceMethod(ClassLiteral<
                              net.sf.saxon.expr.XPathContextMajor>.Value,
                              "setCurrentComponent", new Class[] {ClassLiteral<
                                                                 net.sf.saxon.expr.Component>.Value});
      // The stack frame is laid out from the template's stack frame map, which is read from the
      // actor stored in templateTmpA.
      ga.loadLocal(savedC);
      ga.loadLocal(templateTmpA);
      ga.invokeInstanceMethod(ClassLiteral<
                              net.sf.saxon.expr.instruct.NamedTemplate>.Value,
                              "getStackFrameMap", new Class[] {});
      ga.invokeInstanceMethod(ClassLiteral<
                              net.sf.saxon.expr.XPathContextMajor>.Value,
                              "openStackFrame", new Class[] {ClassLiteral<
                                                            net.sf.saxon.expr.instruct.SlotManager>.Value});
      // compileParameterSet leaves a ParameterSet above savedC on the stack, so the setter
      // receives both values.
      ga.loadLocal(savedC);
      ApplyTemplatesCompiler.compileParameterSet(compiler, this,
                                                 that.getActualParams());
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>
                              .Value, "setLocalParameters", new Class[] {ClassLiteral<
                                                                        net.sf.saxon.expr.instruct.ParameterSet>.Value});
      ga.loadLocal(savedC);
      ApplyTemplatesCompiler.compileTunnelParameterSet(compiler, this,
                                                       that.getTunnelParams());
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>
                              .Value, "setTunnelParameters", new Class[] {ClassLiteral<
                                                                         net.sf.saxon.expr.instruct.ParameterSet>.Value});

      ga.loadLocal(savedC);
      // The CallTemplate expression itself is pushed as a static constant and becomes the origin
      // of the new context.
      ExpressionCompiler.allocateStatic(compiler, expression);
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>
                              .Value, "setOrigin", new Class[] {ClassLiteral<
                                                               net.sf.saxon.expr.ContextOriginator>.Value});

      // The template is expanded in the new context, and the result left on the stack is a
      // TailCall or null.
      ga.loadLocal(templateTmpA);
      ga.loadLocal(savedC);
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.instruct.NamedTemplate>
                              .Value, "expand", new Class[] {ClassLiteral<
                                                            net.sf.saxon.expr.XPathContext>.Value});

      // This loop runs the TailCall on the stack through processLeavingTail and replaces it with
      // the result, repeating until that result is null. For example, two pending calls run the
      // loop body twice and then leave on the null.
      LabelInfo end = methodInfo.newLabel("callEnd");
      LabelInfo loop = methodInfo.placeNewLabel("loop");
      ga.dup();
      ga.ifNull(end.label());
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.instruct.TailCall>
                              .Value, "processLeavingTail", new Class[] {});
      ga.goTo(loop);
      methodInfo.placeLabel(end);
      // Pops the final null so the operand stack is as it was before the call, then returns the
      // locals to the allocator.
      ga.pop();
      methodInfo.releaseLocal(savedC);

      methodInfo.releaseLocal(templateTmpA);
    }
  }
}
