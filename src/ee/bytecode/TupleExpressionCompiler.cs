/*
 * Declares an abstract, empty base class for item compilers of tuple expressions.
 */
using net.sf.saxon.om;
using net.sf.saxon.expr;
using com.weldelia.ee.bytecode.util;
using com.weldelia.ee.bytecode;
using java.lang;
namespace com.weldelia.ee.bytecode{
public abstract class TupleExpressionCompiler : ToItemCompiler{}
}
