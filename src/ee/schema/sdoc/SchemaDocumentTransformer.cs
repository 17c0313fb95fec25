/*
 * Compiles an XSLT stylesheet once, when the object is built, and then runs it over schema
 * document nodes. The output is built as a linked tree whose nodes come from a schema-specific
 * node factory. The constructor compiles the stylesheet into pss, and each transform call creates
 * its own controller from that shared compiled form. Failures in compiling and in transforming are
 * both rethrown as SchemaException.
 */
namespace com.weldelia.ee.schema.sdoc {
    public class SchemaDocumentTransformer : global::java.lang.Object
    {
        [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 175, 104, 106 })]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public SchemaDocumentTransformer(global::net.sf.saxon.Configuration config, string filename) {
            // Compilation happens here, so a missing or invalid stylesheet makes construction
            // throw SchemaException instead of failing later in transform.
            this.compileStylesheet(config, filename);
        }
        
        [global::IKVM.Attributes.LineNumberTable(new byte[] { 5, 108, 104, 103, 110, 109, 104, 110, 127, 2, 98, 113 })]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public virtual global::net.sf.saxon.om.TreeInfo transform(global::com.weldelia.ee.schema.SchemaCompiler compiler, global::net.sf.saxon.@event.PipelineConfiguration pipe, global::com.weldelia.ee.schema.sdoc.SchemaElement referrer, global::net.sf.saxon.om.NodeInfo input, global::net.sf.saxon.expr.instruct.GlobalParameterSet @params) {
            net.sf.saxon.trans.XsltController controller;
            net.sf.saxon.tree.linked.LinkedTreeBuilder builder;
            net.sf.saxon.om.TreeInfo result;
            try {
                // A fresh controller per call keeps parameters and output state from one transform
                // separate from the next, while pss is only read.
                controller = pss.newController();
                controller.initializeController(@params);
                builder = new net.sf.saxon.tree.linked.LinkedTreeBuilder(pipe);
                // Passing the compiler, pipeline and referrer to the node factory lets the nodes
                // built from the stylesheet output be tied to the schema being compiled.
                builder.setNodeFactory(new global::com.weldelia.ee.schema.sdoc.SchemaNodeFactory(compiler, pipe, referrer));
                // Relative output URIs then resolve against the location of the source document.
                controller.setBaseOutputURI(input.getSystemId());
                controller.setGlobalContextItem(input);
                // Templates start at the input node, and output events flow through TreeReceiver
                // into builder, so the result is read from builder only after this returns.
                controller.applyTemplates(input, new global::net.sf.saxon.@event.TreeReceiver(builder));
                result = builder.getCurrentRoot().getTreeInfo();
            } catch (global::javax.xml.transform.TransformerException __dummyCatchVar0) {
                global::javax.xml.transform.TransformerException e = global::IKVM.Runtime.ByteCodeHelper.MapException<global::javax.xml.transform.TransformerException>(__dummyCatchVar0, global::IKVM.Runtime.ByteCodeHelper.MapFlags.NoRemapping);
                // The message and location go to standard error before wrapping, so the location
                // is still shown if a caller reports only the SchemaException.
                global::java.lang.System.err.println(e.getMessageAndLocation());
                throw new global::net.sf.saxon.type.SchemaException(e);
            }
            return result;
        }
        
        [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 181, 102, 102, 105, 104, 136, 191, 4, 2, 98, 141 })]
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        private void compileStylesheet(global::net.sf.saxon.Configuration config, string filename) {
            try {
                global::java.util.ArrayList warnings = new global::java.util.ArrayList();
                global::java.util.ArrayList objects = new global::java.util.ArrayList();
                global::java.io.InputStream stream = global::net.sf.saxon.Configuration.locateResource(filename, warnings, objects);
                // The filename serves as both the lookup name and the system ID, so relative
                // references inside the stylesheet resolve against it.
                global::javax.xml.transform.stream.StreamSource ss = new global::javax.xml.transform.stream.StreamSource(stream, filename);
                global::net.sf.saxon.trans.CompilerInfo info = config.getDefaultXsltCompilerInfo();
                pss = net.sf.saxon.style.Compilation.compileSingletonPackage(config, info, ss);
            } catch (global::net.sf.saxon.trans.XPathException __dummyCatchVar0) {
                global::net.sf.saxon.trans.XPathException t = global::IKVM.Runtime.ByteCodeHelper.MapException<global::net.sf.saxon.trans.XPathException>(__dummyCatchVar0, global::IKVM.Runtime.ByteCodeHelper.MapFlags.NoRemapping);
                throw new global::net.sf.saxon.type.SchemaException(t);
            }
        }
        
        /// <summary>
        /// The compiled stylesheet is set by compileStylesheet during construction and read by
        /// every transform call.
        /// </summary>
        internal global::net.sf.saxon.PreparedStylesheet pss;
    }
}
