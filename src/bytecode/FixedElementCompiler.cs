/*
 * Compiles a fixed element constructor by filling in the hooks that ElementCreatorCompiler calls.
 * The element name and each in-scope namespace binding are compile-time constants, so they are
 * placed in static fields instead of being computed at run time. Namespace output is emitted as
 * one receiver call per binding, and identifyExpression tags the generated code with the element's
 * display name.
 */
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using com.weldelia.bytecode.util;
using IKVM.Attributes;

namespace com.weldelia.bytecode
{
    public class FixedElementCompiler : ElementCreatorCompiler
    {

        [ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" }), LineNumberTable(new byte[]{159,
        168, 113})]
        protected internal override void pushNodeName(CompilerService compiler, Expression expression)
        {
            // The name is known when compiling, so it is stored once as a static and loaded,
            // rather than rebuilt each time the element is created.
            ExpressionCompiler.allocateStatic(compiler, ((FixedElement)expression).getElementName());
        }

        [ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" }), LineNumberTable(new byte[]{159,
        173, 108, 135, 102, 147, 102, 104, 103, byte.MaxValue,
        7, 59, 232, 72})]
        protected internal override void outputNamespaceNodes(CompilerService compiler, Expression expression)
        {
            NamespaceBinding[] activeNamespaces = ((FixedElement)expression).getActiveNamespaces();
            Generator currentGenerator = compiler.getCurrentGenerator();
            // A null or empty binding array emits no code, so the generated element has no
            // namespace calls of its own.
            if (activeNamespaces != null)
            {
                NamespaceBinding[] array = activeNamespaces;
                int i = 0;
                if (0 < array.Length)
                {
                    // Acts as a do-while guarded by the length check above: it emits one block for
                    // each of the array's bindings in order, and stops once i reaches
                    // array.Length.
                    while (true)
                    {
                        NamespaceBinding namespaceBinding = array[i];
                        // Each iteration emits code to load the receiver, the binding as a static,
                        // and the int 0. These are the receiver and the two arguments of
                        // Receiver.namespace(NamespaceBinding, int), which the call then consumes.
                        compiler.generateGetReceiver();
                        ExpressionCompiler.allocateStatic(compiler, namespaceBinding);
                        currentGenerator.push(0);
                        currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "namespace", new java.lang.Class[]
                        {
                            ClassLiteral<NamespaceBinding>.Value,
                            java.lang.Integer.TYPE
                        });
                        int num = i + 1;
                        i = num;
                        if (num >= array.Length)
                        {
                            break;
                        }
                    }
                }
            }
        }

        [ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" }), LineNumberTable(new byte[]{159,
        189, 191, 16})]
        public override void identifyExpression(CompilerService compiler, Expression expression, string evalMode)
        {
            // The annotation text joins "FixedElement-" and the display name, so for an element
            // shown as x:item it becomes "FixedElement-x:item".
            ExpressionCompiler.visitAnnotation(compiler, new java.lang.StringBuilder().append("FixedElement-").append(((FixedElement)expression).getElementName().getDisplayName()).toString());
        }

        [LineNumberTable(15)]
        public FixedElementCompiler()
        {
        }
    }
}
