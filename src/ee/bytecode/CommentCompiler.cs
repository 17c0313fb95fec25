/*
 * Compiles a comment-node constructor as a simple node constructor. checkContent emits code that
 * turns the computed content on the stack into a string and passes it to the Comment content
 * check. That check is the XSLT variant or the XQuery variant, depending on which language the
 * instruction came from. pushNode emits the call that writes the comment to a Receiver, supplying
 * the location and a properties argument after the operands already on the stack.
 */
namespace com.weldelia.ee.bytecode {
    public class CommentCompiler : SimpleNodeConstructorCompiler {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)15)]
        public CommentCompiler() {
        }

        /// <summary>
        /// Works on the content value already on the operand stack. It converts that value with
        /// Object.toString and then calls the static check that matches the instruction's language.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)169, (byte)103, (byte)103, (byte)118, (byte)104, (byte)159, (byte)1, (byte)
            159, (byte)1 })]
        protected internal override void checkContent(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.instruct.Comment comment = (net.sf.saxon.expr.instruct.Comment)(object)expression;
            com.weldelia.ee.bytecode.util.Generator currentGenerator;
            currentGenerator = compiler.getCurrentGenerator();
            currentGenerator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<object>.Value, "toString", new java.lang.Class[0]);
            // The language is fixed when this code is generated, so only one of the two checks is
            // emitted into the generated method.
            if (comment.isXSLT()) {
                currentGenerator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.Comment>.Value, "checkContentXSLT"
                        , new java.lang.Class[] {
                            ikvm.@internal.ClassLiteral<string>.Value });
            }
            else {
                currentGenerator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.instruct.Comment>.Value, "checkContentXQuery"
                        , new java.lang.Class[] {
                            ikvm.@internal.ClassLiteral<string>.Value });
            }
        }

        /// <summary>
        /// Completes the arguments for Receiver.comment(CharSequence, Location, int), whose
        /// receiver and content must already be on the stack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)188, (byte)103, (byte)107, (byte)103, (byte)127, (byte)17 })]
        protected internal override void pushNode(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            com.weldelia.ee.bytecode.util.Generator generator;
            generator = compiler.getCurrentGenerator();
            // Supplies the Location argument from a static slot allocated for an unknown location.
            com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
            // The int argument 0 passes no properties flags to the comment event.
            generator.push(0);
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "comment", new java.lang.Class[] {
                        ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE});
        }
    }
}
