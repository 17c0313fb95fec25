/*
 * Supplies the element-specific steps for compiling an element whose name and namespace bindings
 * are known at compile time, by overriding methods of ElementCreatorCompiler. The name and each
 * binding are embedded as static constants rather than computed at run time.
 */
using System.Runtime.CompilerServices;
using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using net.sf.saxon.expr;
using FixedElement = net.sf.saxon.expr.instruct.FixedElement;
using NamespaceBinding = net.sf.saxon.om.NamespaceBinding;
using NamespaceBindingSet = net.sf.saxon.om.NamespaceBindingSet;

using ikvm.@internal;
using IKVM.Attributes;
using JavaClass = java.lang.Class;

namespace com.weldelia.ee.bytecode
{

	/// <summary>
	///  Bytecode Compiler for FixedElement expressions.
	/// </summary>

	public class FixedElementCompiler : ElementCreatorCompiler
	{

		[LineNumberTable(16)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FixedElementCompiler() : base()
		{
		}

		/// <summary>
		///  method to generation the pushing of the target node name to the compilation context
		/// </summary>
		/// <param name="compiler">this compiler</param>
		/// <param name="expression">the expression to push the name of</param>
		/// <exception cref="CannotCompileException">if generation problems occur</exception>
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 171, 115 })]
		protected internal override void pushNodeName(CompilerService compiler, Expression expression)
		{
			// The fixed element name is stored as a static constant of the generated class and
			// pushed, so no name is computed at run time.
			ExpressionCompiler.allocateStatic(compiler, ((FixedElement) expression).getElementName());
		}

		[LineNumberTable(new byte[] { 159, 176, 108, 135, 102, 147, 102, 104, 103, 255, 7, 59, 232, 72 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void outputNamespaceNodes(CompilerService compiler, Expression expression)
		{
			NamespaceBinding[] nsCodes = ((FixedElement) expression).getActiveNamespaces();
			Generator generator = compiler.getCurrentGenerator();
			// A null array emits nothing. Otherwise one call is generated per binding, unrolled at
			// compile time, so the generated code contains no loop.
			if (nsCodes != null)
			{
				NamespaceBinding nsCode;
				int length = nsCodes.Length;
				for (int i = 0; i < length; i++)
				{
					nsCode = nsCodes[i];
					// Each emitted call fetches the receiver afresh and passes the binding as a
					// constant, with 0 as the properties argument to Receiver.namespace.
					compiler.generateGetReceiver();
					ExpressionCompiler.allocateStatic(compiler, nsCode);
					generator.push(0);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "namespace", new JavaClass[] { ClassLiteral<NamespaceBindingSet>.Value, java.lang.Integer.TYPE });
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 0, 118, 52, 167 })]
		public override void identifyExpression(CompilerService compiler, Expression expression, string evalMode)
		{
			// The annotation text joins FixedElement- with the element's display name; for
			// example, an element named p gives FixedElement-p.
			ExpressionCompiler.visitAnnotation(compiler, "FixedElement-" + ((FixedElement) expression).getElementName().getDisplayName());
		}
	}
}
