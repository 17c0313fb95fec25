/*
 * Compiles and evaluates a rename expression from a target operand and a name operand. Both
 * operands are type-checked at compile time. At run time the pair becomes a RenameAction added to
 * the pending update list, so the tree is not changed immediately. Evaluation first checks that
 * the target is an updatable element, attribute or processing instruction. It then resolves the
 * new name either from a lexical string, using the stored namespace resolver and default
 * namespace, or from a QName value. Finally it rejects names a processing instruction cannot take
 * and prefixes that clash with a binding in scope.
 */
using System;
using j = IKVM.Runtime.JNI;
using H = IKVM.Attributes.HideFromJavaAttribute;
using I = IKVM.Attributes.InnerClassAttribute;
using J = IKVM.Attributes.JavaModuleAttribute;
using M = IKVM.Attributes.JavaModifiers;
using P = IKVM.Attributes.ParameterNameAttribute;
using R = IKVM.Runtime;
using s = IKVM.Attributes.SignatureAttribute;
using S = System;
using SC = System.Collections;
using T = IKVM.Attributes.RemappedTypeAttribute;
using W = IKVM.Attributes.RemappedClassAttribute;
using x = IKVM.Attributes.RemappedInterfaceMethodAttribute;
using X = IKVM.Attributes.ThrowsAttribute;
namespace com.weldelia.ee.update{
using com.weldelia.ee.bytecode;
    using com.weldelia.ee.schema;
    using com.weldelia.ee.stream;
    using com.weldelia.ee.stream.adjunct;
    using net.sf.saxon;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.@parser;
    using net.sf.saxon.expr.sort;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.query;
    using net.sf.saxon.serialize;
    using net.sf.saxon.trace;
    using net.sf.saxon.tree;
    using net.sf.saxon.type;
    using net.sf.saxon.value;
    using net.sf.saxon.z;
    
    public class RenameExpression : com.weldelia.ee.update.BasicUpdatingExpression
    {
        // Class initialisation hook that compiled callers invoke before the first use of the class.
        internal static void __clinit()
        {
        }

        /// <summary>
        /// Resolves the prefix of a new name given as a string. QName values bring their own URI
        /// and do not use this resolver.
        /// </summary>
        private net.sf.saxon.om.NamespaceResolver nsContext;
        /// <summary>
        /// The namespace given to an unprefixed string name when the target is an element. It is
        /// never null after the constructor.
        /// </summary>
        private string defaultNamespace;
        private net.sf.saxon.expr.Operand nameOp;
        private net.sf.saxon.expr.Operand targetOp;
        
        public virtual net.sf.saxon.expr.Expression getTargetExp()
        {
            return this.targetOp.getChildExpression();
        }
        public virtual void setTargetExp(net.sf.saxon.expr.Expression targetExpression)
        {
            this.targetOp.setChildExpression(targetExpression);
        }
        public virtual net.sf.saxon.expr.Expression getNameExp()
        {
            return this.nameOp.getChildExpression();
        }
        public virtual void setNameExp(net.sf.saxon.expr.Expression nameExpression)
        {
            this.nameOp.setChildExpression(nameExpression);
        }
        public RenameExpression(net.sf.saxon.expr.Expression target, net.sf.saxon.expr.Expression name, net.sf.saxon.om.NamespaceResolver nsContext, string defaultNamespace)
            : base()
        {
            {
                this.nameOp = new net.sf.saxon.expr.Operand(this, name, net.sf.saxon.expr.OperandRole.SINGLE_ATOMIC);
                this.targetOp = new net.sf.saxon.expr.Operand(this, target, net.sf.saxon.expr.OperandRole.INSPECT);
                this.nsContext = nsContext;
                // A null default namespace becomes the empty string, so the later Length tests on
                // uri never meet null from this source.
                this.defaultNamespace = defaultNamespace != null ? defaultNamespace : "";
            }
        }
        public override java.lang.Iterable operands()
        {
            // Operands are listed target first, then name, which is the same order export writes
            // them in.
            return this.operandList(new net.sf.saxon.expr.Operand[]{this.targetOp, this.nameOp});
        }
        [
        X(typeof(net.sf.saxon.trans.XPathException))]
        public override net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
        {
            // Children are type-checked first so that the static checks below see their inferred
            // types.
            this.typeCheckChildren(visitor, contextInfo);
            net.sf.saxon.expr.parser.TypeChecker tc = visitor.getConfiguration().getTypeChecker(false);
            net.sf.saxon.expr.parser.RoleDiagnostic role0 = new net.sf.saxon.expr.parser.RoleDiagnostic(0x000a, "insert", 1);
            role0.setErrorCode("XUDY0027");
            // The target is first checked against exactly one node with error code XUDY0027, then
            // below against an optional node with XUTY0012. Each check replaces the target with
            // whatever expression the type checker returns.
            this.setTargetExp(tc.staticTypeCheck(this.getTargetExp(), net.sf.saxon.value.SequenceType.SINGLE_NODE, role0, visitor));
            role0 = new net.sf.saxon.expr.parser.RoleDiagnostic(0x000a, "rename", 0);
            role0.setErrorCode("XUTY0012");
            this.setTargetExp(tc.staticTypeCheck(this.getTargetExp(), net.sf.saxon.value.SequenceType.OPTIONAL_NODE, role0, visitor));
            net.sf.saxon.expr.parser.RoleDiagnostic role1 = new net.sf.saxon.expr.parser.RoleDiagnostic(0x000a, "rename", 1);
            role1.setErrorCode("XPTY0004");
            // The name is only required to be a sequence of atomic values here; this step does not
            // test whether it is a single value.
            this.setNameExp(tc.staticTypeCheck(this.getNameExp(), net.sf.saxon.value.SequenceType.ATOMIC_SEQUENCE, role1, visitor));
            net.sf.saxon.type.TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
            net.sf.saxon.type.ItemType nameType = this.getNameExp().getItemType();
            // The static error is raised only when the relationship test returns 4 for all three
            // types: string, QName and untypedAtomic. If any of them gives another result the
            // expression passes, and the actual value is checked again at run time.
            if (th.relationship(nameType, net.sf.saxon.type.BuiltInAtomicType.STRING) == 4 && th.relationship(nameType, net.sf.saxon.type.BuiltInAtomicType.QNAME) == 4 && th.relationship(nameType, net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) == 4)
            {
                net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("The new name must be a string, QName, or untypedAtomic");
                err.setErrorCode("XPTY0004");
                err.setIsTypeError(true);
                err.setLocation(this.getLocation());
                throw err;
            }
            // Returns this same expression; only its children may have been replaced.
            return this;
        }
        public override net.sf.saxon.expr.Expression copy(net.sf.saxon.expr.parser.RebindingMap rebindings)
        {
            // The copy shares the namespace resolver and default namespace with the original,
            // while both child expressions are copied with the given rebindings.
            com.weldelia.ee.update.RenameExpression exp = new com.weldelia.ee.update.RenameExpression(this.getTargetExp().copy(rebindings), this.getNameExp().copy(rebindings), this.nsContext, this.defaultNamespace);
            net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(this, exp);
            return exp;
        }
        [
        X(typeof(net.sf.saxon.trans.XPathException))]
        public override void export(net.sf.saxon.trace.ExpressionPresenter @out)
        {
            // Writes a rename element holding the target and then the name. The namespace resolver
            // and default namespace are not written.
            @out.startElement("rename", this);
            this.getTargetExp().export(@out);
            this.getNameExp().export(@out);
            @out.endElement();
        }
        [
        X(typeof(net.sf.saxon.trans.XPathException))]
        public override void evaluatePendingUpdates(net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.PendingUpdateList pul)
        {
            // The target can evaluate to no node. A null target fails the MutableNodeInfo test
            // below and raises SXUP0081.
            net.sf.saxon.om.NodeInfo target = (net.sf.saxon.om.NodeInfo) this.getTargetExp().evaluateItem(context);
            if (!(target is net.sf.saxon.om.MutableNodeInfo))
            {
                net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Node to be renamed is not an updateable node", "SXUP0081");
                err.setLocation(this.getLocation());
                throw err;
            }
            int kind = target.getNodeKind();
            // Only elements, attributes and processing instructions can be renamed. Any other
            // kind, for example a text node, raises XUTY0012.
            if (kind != net.sf.saxon.type.Type.ELEMENT && kind != net.sf.saxon.type.Type.ATTRIBUTE && kind != net.sf.saxon.type.Type.PROCESSING_INSTRUCTION)
            {
                net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Node to be renamed is not an element, attribute, or processing-instruction", "XUTY0012");
                err.setLocation(this.getLocation());
                throw err;
            }
            // If the name evaluates to null it matches neither branch below and reaches the
            // XPTY0004 error.
            net.sf.saxon.value.AtomicValue newNameVal = (net.sf.saxon.value.AtomicValue) this.getNameExp().evaluateItem(context);
            string prefix;
            string local;
            string uri;
            if (newNameVal is net.sf.saxon.value.StringValue)
            {
                string[] parts;
                try
                {
                    // Splits a lexical QName. For "p:item" the prefix is "p" and the local part
                    // "item"; for "item" the prefix is empty. A lexically invalid name raises
                    // XQDY0074 with the parser's message appended.
                    parts = net.sf.saxon.om.NameChecker.getQNameParts(newNameVal.getStringValueCS());
                    prefix = parts[0];
                    local = parts[1];
                }
                catch (net.sf.saxon.om.QNameException err)
                {
                    net.sf.saxon.om.QNameException qe = err;
                    net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("Invalid node name. " + qe.getMessage(), "XQDY0074", this.getLocation());
                    e.setXPathContext(context);
                    throw e;
                }
                if (prefix.Length == 0)
                {
                    // An unprefixed string name takes the default namespace only for elements. The
                    // name "item" given to an attribute or processing instruction gets no
                    // namespace.
                    uri = kind == net.sf.saxon.type.Type.ELEMENT ? this.defaultNamespace : "";
                }
                else
                {
                    // A prefix that the stored resolver cannot map yields null and raises XQDY0074
                    // naming the prefix.
                    uri = this.nsContext.getURIForPrefix(prefix, true);
                    if (uri == null)
                    {
                        net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("Undeclared prefix in new node name: " + prefix, "XQDY0074", this.getLocation());
                        e.setXPathContext(context);
                        throw e;
                    }
                }
            }
            else if (newNameVal is net.sf.saxon.value.QNameValue)
            {
                // A QName value is used as it stands, with its own prefix, namespace URI and local
                // name.
                local = ((net.sf.saxon.value.QNameValue) newNameVal).getLocalName();
                uri = ((net.sf.saxon.value.QNameValue) newNameVal).getNamespaceURI();
                prefix = ((net.sf.saxon.value.QNameValue) newNameVal).getPrefix();
            }
            else
            {
                net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Computed element name has incorrect type");
                err.setErrorCode("XPTY0004");
                err.setIsTypeError(true);
                err.setXPathContext(context);
                err.setLocation(this.getLocation());
                throw err;
            }
            // Check that there are no problems with namespaces
            if (uri.Length == 0)
            {
                // A name in no namespace never keeps a prefix. For example, a QName with prefix p
                // and an empty URI becomes an unprefixed name.
                prefix = "";
            }
            if (prefix == "xmlns")
            {
                // Because a name with an empty URI has already lost its prefix, this only affects
                // named namespaces. A name "xmlns:a" in some namespace is built with prefix
                // x-xmlns.
                prefix = "x-xmlns";
            }
            // Processing instructions should evaluate to QNames in no namespace
            if (kind == net.sf.saxon.type.Type.PROCESSING_INSTRUCTION)
            {
                // After the steps above, a processing instruction name is accepted only with an
                // empty prefix and an empty URI; anything else raises XUDY0025.
                if (prefix.Length > 0 || uri.Length > 0)
                {
                    net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("Processing instruction cannot be in a namespace");
                    e.setErrorCode("XUDY0025");
                    e.setIsTypeError(true);
                    e.setXPathContext(context);
                    e.setLocation(this.getLocation());
                    throw e;
                }
            }
            net.sf.saxon.om.FingerprintedQName newName = new net.sf.saxon.om.FingerprintedQName(prefix, uri, local);
            // The namespace check runs against the element itself, or against the owning element
            // for an attribute. It is skipped for a processing instruction by setting parent to
            // null.
            net.sf.saxon.om.NodeInfo parent = target;
            if (kind == net.sf.saxon.type.Type.ATTRIBUTE)
            {
                parent = target.getParent();
            }
            else if (kind == net.sf.saxon.type.Type.PROCESSING_INSTRUCTION)
            {
                parent = null;
            }
            // Elements are always checked, even with an empty prefix, so an unprefixed new element
            // name is compared with the default binding in scope. Attributes are checked only when
            // they have a prefix.
            if (parent != null && (kind == net.sf.saxon.type.Type.ELEMENT || (prefix!=null && prefix.Length != 0)))
            {
                // check that the new prefix doesn't conflict with prefixes of existing namespaces
                net.sf.saxon.om.InscopeNamespaceResolver nsres = new net.sf.saxon.om.InscopeNamespaceResolver(parent);
                 string u = nsres.getURIForPrefix(prefix, true);
                // A clash needs a non-empty in-scope URI that differs from the new one. Renaming
                // to p:item in namespace A when p is bound to B in scope raises XUDY0023; an
                // unbound prefix, or the same URI, passes.
                if (u != null && u.Length != 0 && u != uri)
                {
                    net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("New name conflicts with existing namespace binding");
                    e.setErrorCode("XUDY0023");
                    e.setIsTypeError(true);
                    e.setXPathContext(context);
                    e.setLocation(this.getLocation());
                    throw e;
                }
            }
            try
            {
                // The rename is only queued; the tree changes later, when the action is applied.
                // The cast below requires the list to be a PendingUpdateListImpl.
                com.weldelia.ee.update.RenameAction action = new com.weldelia.ee.update.RenameAction(target, newName);
                action.setOriginator(this);
                ((com.weldelia.ee.update.PendingUpdateListImpl) (pul)).add(action);
            }
            catch (net.sf.saxon.trans.XPathException err)
            {
                // Errors from building or adding the action get this expression's location and the
                // context only where they have none yet, and are then rethrown.
                err.maybeSetLocation(this.getLocation());
                err.maybeSetContext(context);
                throw err;
            }
        }
        public override string getExpressionName()
        {
            return "rename";
        }
    }
}
