using System;

namespace com.weldelia.ee.bytecode
{
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;
	using Configuration = net.sf.saxon.Configuration;
	using Expression = net.sf.saxon.expr.Expression;
	using SimpleNodeConstructor = net.sf.saxon.expr.instruct.SimpleNodeConstructor;
	using FingerprintedQName = net.sf.saxon.om.FingerprintedQName;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using Orphan = net.sf.saxon.tree.util.Orphan;
	using CharSequence = java.lang.CharSequence;

	/// <summary>
	/// Produces the bytecode for instructions that construct simple nodes
	/// </summary>
	public abstract class SimpleNodeConstructorCompiler : ToPushCompiler
	{
		protected internal abstract void pushNode(CompilerService cs, Expression e);

		protected internal virtual void compileNodeName(CompilerService compiler, Expression expression)
		{
		}

		protected internal virtual bool isNoNodeIfEmpty(Expression expr)
		{
			return false;
		}

		protected internal virtual void checkContent(CompilerService compiler, Expression expression)
		{
		}

		protected internal virtual bool isNamedNodeKind()
		{
			return false;
		}

		/// <summary>
		/// Create the compiler
		/// </summary>
		public SimpleNodeConstructorCompiler() : base()
		{
		}
		/// <summary>
		/// Compile an expression to push a result.
		/// </summary>
		/// <exception cref="CannotCompileException"> if the expression cannot be compiled </exception>
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo m = compiler.getCurrentMethod();

			ExpressionCompiler.visitAnnotation(compiler, "SimpleNodeConstructorCompiler-Push");

			SimpleNodeConstructor snc = (SimpleNodeConstructor)expression;
			// The receiver is pushed first so it sits beneath the name and content that pushNode
			// consumes.
			compiler.generateGetReceiver();

			compileNodeName(compiler, expression);

			Expression select = snc.getSelect();

			// Stack the Contents
			compiler.compileToPrimitive(select, typeof(CharSequence), OnEmpty.UNREACHABLE);

			// Handle the case where the expression evaluates to an empty sequence
			LabelInfo afterNameSetter = null;
			// The empty-sequence handling is emitted only when the select expression may be empty;
			// otherwise the content is taken to be non-null.
			if (Cardinality.allowsZero(select.getCardinality()))
			{
				LabelInfo notNull = m.newLabel("simpleNodeNotNull");
				g.dup();
				g.ifNonNull(notNull.label());
				g.pop();
				// When no node is built for empty content, the receiver is popped too and pushNode
				// is skipped, leaving the stack as it was before this instruction.
				if (isNoNodeIfEmpty(expression))
				{
					afterNameSetter = m.newLabel("doneSimpleNode");
					g.pop(); // Pop the receiver
					g.goTo(afterNameSetter);
				}
				else
				{
					// Otherwise empty content is replaced by a zero-length string so a node with
					// empty content is still produced.
					g.push("");
				}
				m.placeLabel(notNull);
			}

			checkContent(compiler, expression);
			pushNode(compiler, expression);

			if (afterNameSetter != null)
			{
				m.placeLabel(afterNameSetter);
			}
		}

		/// <summary>
		/// Compile instructions to evaluate an expression to produce a single result </summary>
		/// <param name="compiler"> the compiler service object </param>
		/// <param name="expression"> the expression in question </param>
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"> Thrown when the compiler finds a construct it is unable to compile. </exception>
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo m = compiler.getCurrentMethod();

			ExpressionCompiler.visitAnnotation(compiler, "SimpleNodeConstructorCompiler-Push");

			SimpleNodeConstructor snc = (SimpleNodeConstructor)expression;
			Configuration config = compiler.getConfiguration();
			net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();

			// The node is built as an Orphan in memory rather than sent to a receiver, and the
			// Orphan reference stays on the stack as the result.
			g.newInstance(typeof(Orphan));
			g.dup();
			ExpressionCompiler.allocateStatic(compiler, config);
			g.invokeConstructor(typeof(Orphan), typeof(Configuration));
			g.dup();
			g.push((short)snc.getItemType().getPrimitiveType());
			g.invokeInstanceMethod(typeof(Orphan), "setNodeKind", typeof(short));

			if (isNamedNodeKind())
			{
				g.dup();
				g.newInstance(typeof(FingerprintedQName));
				g.dup();
				// compileNodeName leaves one string; the two swaps place it last, giving the
				// constructor arguments "", "", name.
				this.compileNodeName(compiler, expression);
				g.push("");
				g.swap();
				g.push("");
				g.swap();
				g.invokeConstructor(typeof(FingerprintedQName), typeof(String), typeof(String), typeof(String));
				g.invokeInstanceMethod(typeof(Orphan), "setNodeName", typeof(net.sf.saxon.om.NodeName));
			}

			// This copy of the Orphan is consumed by setStringValue, keeping the original as the
			// returned item.
			g.dup();

			Expression select = snc.getSelect();
			compiler.compileToPrimitive(select, typeof(CharSequence), OnEmpty.RETURN_EMPTY_STRING);
			checkContent(compiler, expression);

			g.invokeInstanceMethod(typeof(Orphan), "setStringValue", typeof(CharSequence));
		}
	}
}
