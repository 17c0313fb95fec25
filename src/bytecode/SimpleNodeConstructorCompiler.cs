/*
 * Base compiler for node constructors whose content is a single string, with two output modes.
 * compileToPush loads the current receiver, lets the subclass push a name, compiles the content to
 * a CharSequence, patches up empty content, then calls checkContent and pushNode. compileToItem
 * instead builds an Orphan node and sets its kind, optional name and string value. Subclasses must
 * supply pushNode and can override the other hooks, whose defaults do nothing or return false.
 */
namespace com.weldelia.bytecode{
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.bytecode.util.Generator;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using ikvm.@internal;
	using NodeName = net.sf.saxon.om.NodeName;
	using Orphan = net.sf.saxon.tree.util.Orphan;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using Expression = net.sf.saxon.expr.Expression;
	using SimpleNodeConstructor = net.sf.saxon.expr.instruct.SimpleNodeConstructor;
	using FingerprintedQName = net.sf.saxon.om.FingerprintedQName;
	using Configuration = net.sf.saxon.Configuration;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using CharSequence = java.lang.CharSequence;
	using Class = java.lang.Class;
	using Short = java.lang.Short;
	using String = java.lang.String;

	public abstract class SimpleNodeConstructorCompiler : ToPushCompiler
	{
	    public SimpleNodeConstructorCompiler() 
		    {
		    }
	
        public override void compileToPush(CompilerService compiler, Expression expression)
	    {
	        Generator generator = compiler.getCurrentGenerator();
	        GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
	        ExpressionCompiler.visitAnnotation(compiler, "SimpleNodeConstructorCompiler-Push");
	        var constructor = (SimpleNodeConstructor) expression;
	        compiler.generateGetReceiver();
	        compileNodeName(compiler, expression);
	        Expression content = constructor.getContentExpression();
	        compiler.compileToPrimitive(content, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_NULL);
	        LabelInfo end = null;
	        // Only content that may be empty can compile to null here. Null is replaced by an
	        // empty string, or, when isNoNodeIfEmpty holds, one more stack value is dropped and
	        // the node call is skipped entirely.
	        if (Cardinality.allowsZero(content.getCardinality()))
	        {
	            LabelInfo labelInfo = methodInfo.newLabel("simpleNodeNotNull");
	            generator.dup();
	            generator.ifNonNull(labelInfo.label());
	            generator.pop();
	            if (isNoNodeIfEmpty(expression))
	            {
	                end = methodInfo.newLabel("doneSimpleNode");
	                generator.pop();
	                generator.goTo(end);
	            }
	            else
	            {
	                generator.push("");
	            }
	            methodInfo.placeLabel(labelInfo);
	        }
	        // checkContent runs on the content already on the stack, before pushNode emits the
	        // call that consumes it.
	        checkContent(compiler, expression);
	        pushNode(compiler, expression);
	        if (end != null) {
	            methodInfo.placeLabel(end);
	        }
	    }
	
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
		    Generator generator = compiler.getCurrentGenerator();
            compiler.getCurrentMethod();
		    ExpressionCompiler.visitAnnotation(compiler, "SimpleNodeConstructorCompiler-Push");
		    var constructor = (SimpleNodeConstructor) expression;
		    Configuration config = compiler.getConfiguration();
		    TypeHierarchy th = config.getTypeHierarchy();
            generator.newInstance(ClassLiteral<Orphan>.Value);
            generator.dup();
		    // Loads the Configuration that the Orphan constructor takes.
		    ExpressionCompiler.allocateStatic(compiler, config);
            generator.invokeConstructor(ClassLiteral<Orphan>.Value, new Class[] { ClassLiteral<Configuration>.Value });
            generator.dup();
		    // The node kind is the constructor's primitive item type, narrowed to short to match
		    // setNodeKind.
		    generator.push((int)(short)constructor.getItemType(th).getPrimitiveType());
            generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeKind",
		                                   new Class[] {Short.TYPE});
		    if (isNamedNodeKind())
		    {
		        // Stack trace for the name: orphan, orphan, qname, qname, name. Each push of an
		        // empty string followed by swap slides it beneath the name, giving qname, "", "",
		        // name, so the name becomes the third constructor argument and setNodeName then
		        // consumes one orphan copy with the qname.
		        generator.dup();
                generator.newInstance(ClassLiteral<FingerprintedQName>.Value);
                generator.dup();
		        compileNodeName(compiler, expression);
                generator.push("");
                generator.swap();
                generator.push("");
                generator.swap();
		        generator.invokeConstructor(ClassLiteral<FingerprintedQName>.Value,
		                                    new Class[] { ClassLiteral<String>.Value, ClassLiteral<String>.Value, ClassLiteral<String>.Value });
                generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setNodeName", new Class[] { ClassLiteral<NodeName>.Value });
		    }
            // A further copy of the Orphan is consumed by setStringValue, leaving the original as
            // the compiled item.
            generator.dup();
		    Expression content = constructor.getContentExpression();
		    // Unlike push mode, empty content is compiled straight to an empty string, so a node
		    // is always created here.
		    compiler.compileToPrimitive(content, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
		    checkContent(compiler, expression);
            generator.invokeInstanceMethod(ClassLiteral<Orphan>.Value, "setStringValue",
                                           new Class[] { ClassLiteral<CharSequence>.Value });
		}

        /// <summary>
        /// Receives the receiver, any name and the checked content on the stack, and must emit the
        /// call that consumes them.
        /// </summary>
        protected internal abstract void pushNode(CompilerService compiler, Expression e);

		protected internal virtual void compileNodeName(CompilerService compiler, Expression expression)
		{
		}

		/// <summary>
		/// When true, push mode emits no node for empty content instead of one with an empty string
		/// value.
		/// </summary>
		protected internal virtual bool isNoNodeIfEmpty(Expression expr)
		{
			return false;
		}

		protected internal virtual void checkContent(CompilerService compiler, Expression expression)
		{
		}

		/// <summary>
		/// When true, compileToItem also gives the Orphan a name built from compileNodeName.
		/// </summary>
		protected internal virtual bool isNamedNodeKind()
		{
			return false;
		}
	}
}
