/*
 * Supplies the comment-specific bytecode for the shared simple-node-constructor compiler, which
 * calls these hooks once the content has been compiled onto the operand stack. checkContent turns
 * the content into a String and passes it to a static check on Comment, chosen by whether the
 * instruction came from XSLT or XQuery. pushNode then emits the Receiver.comment call.
 */
namespace com.weldelia.bytecode{
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using Generator = com.weldelia.bytecode.util.Generator;
	using ikvm.@internal;
	using Expression = net.sf.saxon.expr.Expression;
	using Comment = net.sf.saxon.expr.instruct.Comment;
	using Receiver = net.sf.saxon.@event.Receiver;
	using CharSequence = java.lang.CharSequence;
	using Class = java.lang.Class;
	using Integer = java.lang.Integer;
	using Object = java.lang.Object;
	using String = java.lang.String;

	public class CommentCompiler : SimpleNodeConstructorCompiler
	{
	    public CommentCompiler() 
		    {
		    }
	
        protected internal override void checkContent(CompilerService compiler, Expression expression)
	    {
	        var comment = (Comment) expression;
	        var generator = (Generator) compiler.getCurrentGenerator();
	        // The content arrives as a CharSequence, while both check methods take a String.
	        generator.invokeInstanceMethod(ClassLiteral<Object>.Value, "toString", new Class[0]);
	        if (comment.isXSLT())
	        {
	            generator.invokeStaticMethod(ClassLiteral<Comment>.Value, "checkContentXSLT",
	                                         new Class[] {ClassLiteral<String>.Value});
	        }
	        else
	        {
	            generator.invokeStaticMethod(ClassLiteral<Comment>.Value, "checkContentXQuery",
	                                         new Class[] {ClassLiteral<String>.Value});
	        }
	    }

        protected internal override void pushNode(CompilerService compiler, Expression expression)
	    {
	        Generator generator = compiler.getCurrentGenerator();
	        // Two zero ints fill the int parameters of Receiver.comment that follow the content.
	        generator.push(0);
            generator.push(0);
	        generator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "comment",
	                                       new Class[]
	                                           {
	                                               ClassLiteral<CharSequence>.Value, Integer.TYPE, Integer.TYPE
	                                           });
	    }
	}
}
