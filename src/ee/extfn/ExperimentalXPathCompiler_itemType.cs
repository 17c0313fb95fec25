/*
 * Two helpers used in parsing and export. SequenceTypeNamespaceResolver resolves prefixes for
 * parseSequenceType, putting the XPath default namespace in front of a node's in-scope namespaces.
 * SEFLocalVariableReference is the reference that bindVariable creates for entries of the local
 * variable map; it writes its slot and declared type into the exported SEF.
 */
using System;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trace;

namespace com.weldelia.ee.extfn
{
    public partial class ExperimentalXPathCompiler
    {
        internal sealed class SequenceTypeNamespaceResolver : java.lang.Object, NamespaceResolver
        {
            internal string defaultNS;
            internal NamespaceResolver supplied;
            internal string xpathDefaultNamespace;
            internal NodeInfo nsContext;

            internal SequenceTypeNamespaceResolver(string xpathDefaultNamespace, NodeInfo nsContext)
            {
                this.xpathDefaultNamespace = xpathDefaultNamespace;
                this.nsContext = nsContext;
                // A null default namespace means no namespace, held as the empty string.
                defaultNS = this.xpathDefaultNamespace != null ? this.xpathDefaultNamespace : "";
                supplied = new InscopeNamespaceResolver(this.nsContext);
            }

            // get the namespace corresponding to a prefix.
            public string getURIForPrefix(String prefix, bool useDefault)
            {
                // Only the unprefixed case with useDefault set uses the XPath default namespace.
                // An empty prefix without useDefault, and every other prefix, go to nsContext's
                // in-scope bindings.
                if (prefix.Length == 0 && useDefault) {
                    return defaultNS;
                }
                return supplied.getURIForPrefix(prefix, useDefault);
            }

            // Iterate over the prefixes known to the supplied resolver
            public Iterator iteratePrefixes()
            {
                // Iteration reflects nsContext alone, so the XPath default namespace is not
                // listed.
                return supplied.iteratePrefixes();
            }
        }



        // A local variable reference whose binding is described in the SEF file

        internal class SEFLocalVariableReference : LocalVariableReference
        {
            /// <summary>
            /// The declared type is written unchanged into the type attribute; null means no
            /// attribute is written.
            /// </summary>
            private String declaredType;
            private bool isSuppliedParameter = false;

            public virtual void setDeclaredType(string type)
            {
                declaredType = type;
            }

            public virtual void setSuppliedParameter(bool supplied)
            {
                isSuppliedParameter = supplied;
            }

            public SEFLocalVariableReference(StructuredQName name) : base(name)
            {
            }

            // Override export() in LocalVariableReference
            public override void export(ExpressionPresenter presenter)
            {
                // A supplied parameter is written as a supplied element with slot and type but no
                // name; any other reference is written as varRef with its name.
                if (isSuppliedParameter) {
                    presenter.startElement("supplied");
                } else {
                    presenter.startElement("varRef", this);
                    presenter.emitAttribute("name", getVariableName());
                }
                // The slot number is emitted as a decimal string.
                presenter.emitAttribute("slot", "" + getSlotNumber());
                if (declaredType != null) {
                    presenter.emitAttribute("type", declaredType);
                }
                presenter.endElement();
            }
        }
    }
}
