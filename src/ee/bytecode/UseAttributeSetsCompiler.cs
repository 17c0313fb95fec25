namespace com.weldelia.ee.bytecode
{
	using System.Runtime.CompilerServices;

	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using AttributeSet = net.sf.saxon.expr.instruct.AttributeSet;
	using UseAttributeSets = net.sf.saxon.expr.instruct.UseAttributeSets;
	using Expression = net.sf.saxon.expr.Expression;

	/// <summary>
	/// Handler class for UseAttributeSets instructions
	/// </summary>
	public class UseAttributeSetsCompiler : ToPushCompiler
	{
	  [MethodImpl(MethodImplOptions.NoInlining)]
	   public UseAttributeSetsCompiler() : base()
	  {
	  }

	  /// <summary>
	  /// Generate code to evaluate an UseAttributeSets instruction
	  /// </summary>
	  /// <param name="compiler"> the compiler service </param>
	  /// <param name="expression"> the UseAttributeSets instruction </param>
	  /// <exception cref="CannotCompileException"> if the code cannot be generated </exception>
	  [MethodImpl(MethodImplOptions.NoInlining)]
	  public override void compileToPush( CompilerService compiler, Expression expression)
	  {
		// The generated code leaves the context on the operand stack; the static array of target
		// attribute sets is allocated first so it can be referenced before the context argument.
		Generator gen = compiler.getCurrentGenerator();
		 UseAttributeSets instr = (UseAttributeSets)expression;
		// The target sets become a static AttributeSet[] so the generated call matches the
		// expand(AttributeSet[], XPathContext) signature named below.
		ExpressionCompiler.allocateStatic(compiler, instr.getTargetAttributeSets());

		// arguments for expand method
		compiler.generateGetContext();

		// call expand method
		gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<AttributeSet>.Value, "expand", new java.lang.Class[]{ikvm.@internal.ClassLiteral<AttributeSet[]>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
	  }
	}
}
