using System;

using com.weldelia.ee.bytecode.util;

using ikvm.@internal;

using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;

using org.objectweb.asm.commons;

using Class = java.lang.Class;

namespace com.weldelia.ee.bytecode
{
  /// <summary>
  /// ExpressionCompiler for implementations of Callable
  /// </summary>
  public class CallableExpressionCompiler : ToIteratorCompiler
  {
    /// <summary>
    /// Build a Sequence[] for all (sub)expressions 
    /// </summary>
    /// <param name="compiler">the compiler service</param>
    /// <param name="ga">the generator to compile to</param>
    /// <param name="methodInfo">the method being generated</param>
    /// <param name="subExpressions">the list of subexpressions</param>
    /// <returns>the slot associatd with the Sequence[] array </returns>
    public static int buildArgumentArray(CompilerService compiler,
                                      Generator ga,
                                      GeneratedMethodInfo methodInfo,
                                      java.util.List subExpressions)
    {
      // Stores the value of each subexpression into a new Sequence[] held in a local, and returns
      // that local's slot. An empty list gives an array of length zero.
      int size = subExpressions.size();
        // Create an array to hold the arguments, and save it in a local variable
      
      ga.push(size);
      ga.newArray(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.om.Sequence>.Value));
      int argArrayTmp = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.Sequence[]>.Value);
      ga.storeLocal(argArrayTmp);
      ExpressionCompiler.visitAnnotation(compiler, "CallableCompiler-ArrayCreated");
      
      int argIndex = 0;
      foreach (Expression operand in subExpressions) {
        // Now evaluate the arguments. Non-tail calls are allowed here    
           
        ga.loadLocal(argArrayTmp);
        // argIndex is post-incremented, so the annotation below uses argIndex - 1 to name the slot
        // that was just filled.
        ga.push(argIndex++);
        // Operands that allow at most one item are evaluated as a single item, which avoids
        // building an iterator.
        if (!Cardinality.allowsMany(operand.getCardinality())) {
          compiler.compileToItem(operand);
          // compileToItem leaves null for an empty result; Callable.call expects a Sequence, so
          // null is replaced by the shared EmptySequence.
          if (Cardinality.allowsZero(operand.getCardinality())) {
            // null values are allowed, but fn:call requires an empty sequence
            ga.dup();
            LabelInfo notNull = methodInfo.newLabel("notNull");
            ga.ifNonNull(notNull.label());
            ga.pop();
            ExpressionCompiler.allocateStatic(compiler, EmptySequence.getInstance());
            methodInfo.placeLabel(notNull);
          }
        } else if (operand is VariableReference) {
          // If the argument is a variable reference, generate code to return the variable value
          VariableReferenceCompiler.compileToSequence(compiler, (VariableReference)operand);
        } else {
          // Otherwise, evaluate the value.
          compiler.compileToIterator(operand);
          // toLazySequence wraps the iterator, so the argument is only read when the callee uses
          // it.
          ga.invokeStaticMethod(ClassLiteral<net.sf.saxon.om.SequenceTool>
                                .Value, "toLazySequence", new Class[] {ClassLiteral<
                                                                      net.sf.saxon.om.SequenceIterator>.Value});
        } 
        ExpressionCompiler.visitAnnotation(compiler, "CallableCompiler-SetArg" + (argIndex - 1));
        ga.arrayStore(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.om.Sequence>.Value));
      }
      return argArrayTmp;
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public override void compileToIterator(CompilerService compiler, Expression expression)
    {
      // Calls the expression itself as a Callable, with one array element per operand in operand
      // order, and returns an iterator over the result.
      java.util.ArrayList argumentEEHolders = new java.util.ArrayList(5);
      
        // Create a list of expressions for the subexpressions
      foreach ( Operand o in expression.operands()) {
        argumentEEHolders.add(o.getChildExpression());
      }

      Generator ga = compiler.getCurrentGenerator();
      GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
      ExpressionCompiler.visitAnnotation(compiler, "CallableExpressionCompiler - " + expression.getExpressionName());
      ExpressionCompiler.visitLineNumber(compiler, ga, expression);
      
     
      int argArrayTmp = buildArgumentArray(compiler, ga, methodInfo, argumentEEHolders);

      // Call the call() method of the Callable
      ExpressionCompiler.allocateStatic(compiler, expression);
      compiler.generateGetContext();
      ga.loadLocal(argArrayTmp);
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Callable>
                              .Value, "call", new Class[] {ClassLiteral<
                                                          net.sf.saxon.expr.XPathContext>.Value, ClassLiteral<
                                                                                                 net.sf.saxon.om.Sequence[]>.Value});
      ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>
           .Value, "iterate", new Class[] {});
      ExpressionCompiler.visitAnnotation(compiler, "CallableCompiler-Done");
    }
  }
}
