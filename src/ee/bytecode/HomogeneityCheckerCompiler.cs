/*
 * Emits bytecode that wraps the iterator of a homogeneity check's base expression in a
 * HomogeneityCheckerIterator, together with the base expression's location. The pushes are ordered
 * to match the constructor: the new object, its duplicate, the base iterator, then the location.
 */
namespace com.weldelia.ee.bytecode
{
	using org.objectweb.asm.commons;
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService         			= com.weldelia.ee.bytecode.util.CompilerService;
	using Generator               			= com.weldelia.ee.bytecode.util.Generator;
	using GeneratedMethodInfo     			= com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using LabelInfo               			= com.weldelia.ee.bytecode.util.LabelInfo;
	using Expression = net.sf.saxon.expr.Expression;
	using HomogeneityChecker = net.sf.saxon.expr.HomogeneityChecker;
	using Location = net.sf.saxon.expr.parser.Location;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using HomogeneityCheckerIterator = net.sf.saxon.tree.iter.HomogeneityCheckerIterator;
	
	
	public class HomogeneityCheckerCompiler:ToIteratorCompiler
    { 
		public HomogeneityCheckerCompiler()
		{
		}
		
		public override void  compileToIterator(CompilerService compiler, Expression expression)
		{
			Expression baseExpr = ((HomogeneityChecker) expression).getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "HomogeneityCheckerCompiler-itr");
			generator.newInstance(typeof(HomogeneityCheckerIterator));
			// After the constructor consumes the other reference, this duplicate is what remains
			// on the stack as the resulting iterator.
			generator.dup();
			compiler.compileToIterator(baseExpr);
			// This must leave the Location after the base iterator, matching the constructor's
			// (SequenceIterator, Location) parameter order.
			ExpressionCompiler.allocateStatic(compiler, baseExpr.getLocation());
			generator.invokeConstructor(typeof(HomogeneityCheckerIterator), typeof(SequenceIterator), typeof(Location));
		}
    }
}
