/*
 * Generates bytecode for a min/max call by pushing an iterator over the first argument, the isMax
 * flag, an atomic comparer, the ignoreNaN flag and the dynamic context, in the parameter order of
 * the static Minimax.minimax method, then invoking it. The comparer is pushed as a precomputed
 * static when the function already holds one; otherwise getAtomicComparer emits code that builds
 * it at run time.
 */
using System;
using net.sf.saxon.expr;
using com.weldelia.ee.bytecode.util;
using java.lang;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.type;
namespace com.weldelia.ee.bytecode{
public class MinimaxCompiler : ToItemCompiler{

  /// <summary>
  /// Emits code that leaves one AtomicComparer on the stack, built by makeAtomicComparer from the
  /// primitive argument type, a collator and the context; throws CannotCompileException when that
  /// primitive type is not built-in.
  /// </summary>
  private void getAtomicComparer(
    CompilerService compiler, SystemFunctionCall f,
    Minimax fn)
  {

    Generator gen = compiler.getCurrentGenerator();
    ItemType argType = fn.getArgumentType();

    // We can't support types like xs:anyURI
    if (argType == BuiltInAtomicType.ANY_URI) {
      argType = BuiltInAtomicType.STRING;
    }



    PlainType pt = (PlainType)((object)argType);

    AtomicType at = (AtomicType)pt.getPrimitiveItemType();

    if (!(at is BuiltInAtomicType)) {
      throw new CannotCompileException (
        "Arg type of min/max is error?", false);
    } else {
      ExpressionCompiler.allocateStatic (compiler, at);
      ExpressionCompiler.visitAnnotation (
        compiler, "MinimaxCompiler: cast to BuiltInAtomicType");
    }
    gen.checkClass (Class.forName("net.sf.saxon.type.BuiltInAtomicType"));
    // The type is duplicated because makeAtomicComparer takes it as both its first and second
    // parameter.
    gen.dup ();



    // With one argument the function's own collator is pushed; with two, the second argument is
    // resolved against the static base URI and looked up in the configuration at run time.
    if (fn.getArity() == 1) {
      ExpressionCompiler.allocateStatic (
        compiler, fn.getStringCollator());
    } else {
      // An empty second argument becomes an empty string instead of failing.
      compiler.compileToPrimitive (
        f.getArg(1), Class.forName("java.lang.String"),
        OnEmpty.RETURN_EMPTY_STRING);
      ExpressionCompiler.allocateStatic (
        compiler, fn.getRetainedStaticContext().getStaticBaseUriString());
      gen.invokeStaticMethod (
        Class.forName("net.sf.saxon.functions.CollatingFunctionFixed"),
        "expandCollationURI",
        new Class[] { Class.forName("java.lang.String"), Class.forName("java.net.URI") }
       );
      compiler.generateGetContext ();
      gen.invokeInstanceMethod(Class.forName("net.sf.saxon.expr.XPathContext"),
            "getConfiguration", new Class[] { });
      // Moves the configuration below the collation URI so that getCollation receives the URI.
      gen.swap ();
      gen.invokeInstanceMethod(Class.forName("net.sf.saxon.Configuration"),
            "getCollation", new Class[] {Class.forName("java.lang.String") });

    }

    // The stack now holds type, type and collator, and the context completes the four parameters.
    compiler.generateGetContext ();
    gen.invokeStaticMethod (
      Class.forName("net.sf.saxon.expr.sort.GenericAtomicComparer"),
      "makeAtomicComparer",
      new Class[] {
        Class.forName("net.sf.saxon.type.BuiltInAtomicType"),
        Class.forName("net.sf.saxon.type.BuiltInAtomicType"),
        Class.forName("net.sf.saxon.lib.StringCollator"),
        Class.forName("net.sf.saxon.expr.XPathContext")
        } // params
          ); // invokeStatic
  }

  public override void compileToItem(
    CompilerService compiler,
    Expression expression)
  {

    Minimax fn;
    Expression arg0;
    SystemFunctionCall fCall
      = (SystemFunctionCall)((object)expression);
    fn = (Minimax)((object)fCall.getTargetFunction());
    arg0 = fCall.getArg(0);

    Generator gen = compiler.getCurrentGenerator();
    ExpressionCompiler.visitAnnotation(
      compiler, "MinimaxCompiler");
    ExpressionCompiler.visitLineNumber(
      compiler, gen, expression);

    AtomicComparer comparer = fn.getComparer();

    // compute iterator over arg0
    compiler.compileToIterator (arg0);
    // The cast makes the iterator match the first parameter of minimax.
    gen.checkClass(Class.forName("net.sf.saxon.om.SequenceIterator"));

    // minmax fn parameter 1: boolean isMax
    gen.push(fn.isMaxFunction() );

    // A null comparer means none was fixed when compiling, so one is built at run time.
    if (comparer == null) {
      getAtomicComparer (compiler, fCall, fn);
    } else {
      ExpressionCompiler.allocateStatic (compiler, comparer);
    }

	bool bTempAsBool = fn.isIgnoreNaN();
    // param 3: boolean ignoreNaN
    gen.push(bTempAsBool);

    compiler.generateGetContext ();

    gen.invokeStaticMethod(Class.forName("net.sf.saxon.functions.Minimax"),
          "minimax", new Class[] {
            Class.forName("net.sf.saxon.om.SequenceIterator"),
            java.lang.Boolean.TYPE,
            Class.forName("net.sf.saxon.expr.sort.AtomicComparer"),
            java.lang.Boolean.TYPE,
            Class.forName("net.sf.saxon.expr.XPathContext")
          });


  }


}
}
