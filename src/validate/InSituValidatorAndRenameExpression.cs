/*
 * Validates an existing mutable tree against a schema in place, and builds the rename step of an
 * update expression. InSituValidator copies its root through a schema validator whose output goes
 * to a NodeUpdater. As each element is copied, NodeCounter stores the node in a shared 16-slot
 * ring buffer and returns a running count. NodeUpdater takes the location number it receives,
 * modulo 16, to find a node in that buffer and set its type annotation and those of its
 * attributes. RenameExpression type-checks a target expression and a new-name expression, then at
 * run time resolves the new name, applies the namespace rules for each node kind, and queues a
 * RenameAction on the pending update list.
 */
using System;

namespace com.weldelia.validate {
    
    
    /// <summary>
    ///Applies schema validation to an existing mutable tree in place, setting the type annotations
    ///<para> of its element and attribute nodes.</para>
    ///</summary>
    public partial class InSituValidator : global::java.lang.Object {

        /// <summary>
        /// Ring buffer shared by NodeCounter, which writes slot counter % 16, and NodeUpdater,
        /// which reads slot locationId % 16; its length must stay 16 to match both of those modulo
        /// operations.
        /// </summary>
        private global::net.sf.saxon.om.MutableNodeInfo[] nodeBuffer;

        /// <summary>
        /// Node whose subtree is validated; validate() checks whether it is a document to choose
        /// the kind of validator, and copies it into the pipeline.
        /// </summary>
        private global::net.sf.saxon.om.MutableNodeInfo root;

        /// <summary>
        /// Passed unchanged to ParseOptions.setSchemaValidationMode when the pipeline is built in
        /// validate().
        /// </summary>
        private int validationMode;
        
        ///<summary>
        ///Create an application to apply validation to a subtree
        ///</summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {159, 181, 232, 53, 237, 76, 103, 103})]
        public InSituValidator(global::net.sf.saxon.om.MutableNodeInfo root, int validationMode) {
            // Sixteen slots, the same divisor used by NodeCounter and NodeUpdater; changing the
            // size here alone would break the slot lookups in both.
            this.nodeBuffer = new global::net.sf.saxon.om.MutableNodeInfo[16];
            this.root = root;
            this.validationMode = validationMode;
        }
        
        ///<summary>
        ///Validate the subtree, updating the type annotations of its nodes in place.
        ///</summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {0, 108, 103, 136, 102, 108, 135, 109, 151, 113, 139, 223, 15, 127, 14})]
        [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public virtual void validate() {
            // The configuration comes from the root node, so the validators and the pipeline
            // configuration belong to the same configuration as the tree.
            global::net.sf.saxon.Configuration config = (global::net.sf.saxon.Configuration)((global::net.sf.saxon.om.NodeInfo)this.root).getConfiguration();
            global::net.sf.saxon.@event.PipelineConfiguration pipe = config.makePipelineConfiguration();

            // build a pipeline consisting of a validator feeding a node-updater, with a counter informed of each copied element

            global::com.weldelia.validate.InSituValidator.NodeUpdater nodeUpdater = new global::com.weldelia.validate.InSituValidator.NodeUpdater(this, pipe);
            global::net.sf.saxon.lib.ParseOptions options = new global::net.sf.saxon.lib.ParseOptions();
            // The mode given to the constructor is applied here, and the whole validation pipeline
            // reads it from these options.
            options.setSchemaValidationMode(this.validationMode);
            options.setStripSpace(3);
            
            object receiver;
            // A document root uses a document validator identified by the root's system ID; any
            // other root becomes the top-level element that an element validator checks.
            if ((object)((object)this.root) is global::net.sf.saxon.om.DocumentInfo) {
                receiver = config.getDocumentValidator(nodeUpdater, ((global::net.sf.saxon.om.NodeInfo)((object)this.root)).getSystemId(), options);
            } else {
                // The expected top-level element is the root's own name, so the element validator
                // checks the subtree against the declaration for that name.
                options.setTopLevelElement(new global::net.sf.saxon.om.NameOfNode(this.root));
                receiver = config.getElementValidator(nodeUpdater, options, 0);
            }
            
            // The counter is registered under the full name of the CopyInformee type before the
            // copy starts, so it is already in place when the copy reports its first element. Each
            // element the copy emits is then stored in the buffer in document order.
            pipe.setComponent(typeof(global::net.sf.saxon.@event.CopyInformee).FullName, new global::com.weldelia.validate.InSituValidator.NodeCounter(this, (global::net.sf.saxon.@event.Receiver)receiver));
            ((global::net.sf.saxon.om.NodeInfo)((object)this.root)).copy((global::net.sf.saxon.@event.Receiver)receiver, 2, 0);
        }

        /// <summary>
        /// Gives the nested NodeCounter and NodeUpdater access to the outer validator's private
        /// buffer, so that both classes share the same array.
        /// </summary>
        [global::IKVM.Attributes.LineNumberTable(24)]
        [global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Synthetic)]
        internal static global::net.sf.saxon.om.MutableNodeInfo[] GetNodeBuffer(global::com.weldelia.validate.InSituValidator validator) {
            return validator.nodeBuffer;
        }
        
        /// <summary>
        /// Records each copied element in the owner's ring buffer and hands back a sequence number,
        /// which pairs the node with the events the validator later reports for it.
        /// </summary>
        [global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Private)]
        [global::IKVM.Attributes.Implements(new[] {"net.sf.saxon.event.CopyInformee"})]
        [global::IKVM.Attributes.SourceFile("InSituValidator.java")]
        internal sealed class NodeCounter : global::java.lang.Object, global::net.sf.saxon.@event.CopyInformee {
            
            // Number of elements stored so far; the value before each increment picks the buffer
            // slot and is also the number returned.
            internal int counter;

            // Validator whose buffer receives the nodes.
            [global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
            internal global::com.weldelia.validate.InSituValidator Owner;
            
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.LineNumberTable(new byte[] {32, 15, 199})]
            public NodeCounter(global::com.weldelia.validate.InSituValidator owner, global::net.sf.saxon.@event.Receiver receiver) {
                this.Owner = owner;
                // Counting starts at zero, so the first element goes to slot 0 and is given the
                // number 0.
                this.counter = 0;
            }
            
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.LineNumberTable(new byte[] {44, 127, 5})]
            public int notifyElementNode(global::net.sf.saxon.om.NodeInfo nodeInfo) {
                // The slot is counter % 16, so the 17th element (counter 16) overwrites slot 0. A
                // node therefore stays available only until 16 more elements have been copied
                // after it. The cast requires every notified node to be a MutableNodeInfo.
                global::com.weldelia.validate.InSituValidator.GetNodeBuffer(this.Owner)[this.counter % 16] = (global::net.sf.saxon.om.MutableNodeInfo) ((object)nodeInfo);
                // Post-increment returns the value before counting, which is the same number that
                // chose the slot just written.
                return this.counter++;
            }
        }
        
        [global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Private)]
        [global::IKVM.Attributes.SourceFile("InSituValidator.java")]
        internal sealed partial class NodeUpdater : global::net.sf.saxon.@event.ProxyReceiver {

            /// <summary>
            /// Element most recently given a type in startElement; attribute() annotates or extends
            /// this node, so attribute events must follow the start of their element.
            /// </summary>
            private global::net.sf.saxon.om.MutableNodeInfo currentElement;

            /// <summary>
            /// Validator whose buffer startElement reads from.
            /// </summary>
            [global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
            internal global::com.weldelia.validate.InSituValidator Owner;
            
            /// <summary>
            /// For each element start reported by the validator, takes the node at slot locationId
            /// % 16 and sets its type annotation to the fingerprint of the assigned schema type.
            /// The node is then kept as the current element for the attribute events that follow.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.LineNumberTable(new byte[] {83, 186, 108, 103})]
            [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
            public override void startElement(
                        global::net.sf.saxon.om.NodeName elemName, 
                        global::net.sf.saxon.type.SchemaType schemaType, 
                        int locationId, 
                        int properties) {
                // Relies on locationId being the number NodeCounter returned for this element;
                // with location 18, for example, slot 2 is read, which is correct only if no later
                // element has overwritten it yet.
                global::net.sf.saxon.om.MutableNodeInfo node = global::com.weldelia.validate.InSituValidator.GetNodeBuffer(this.Owner)[locationId % 16];
                node.setTypeAnnotation(schemaType.getFingerprint());
                this.currentElement = node;
            }
            
            /// <summary>
            /// Applies each attribute reported by the validator to the current element: when bit 8
            /// of the properties is set, the attribute is added to the element; otherwise the
            /// element's existing attribute with an equal name gets the fingerprint of the given
            /// type as its annotation.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.LineNumberTable(new byte[] {159, 103, 75, 102, 159, 4, 142, 105, 100, 130, 111, 114, 130, 130})]
            [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
            public override void attribute(
                        global::net.sf.saxon.om.NodeName name, 
                        global::net.sf.saxon.type.SimpleType type, 
                        global::java.lang.CharSequence value, 
                        int locationId, 
                        int properties) {
                if ((properties & 8) != 0) {
                    // With bit 8 set the attribute is added as a new one, with its name, type and
                    // value, and no search of the existing attributes is made.
                    this.currentElement.addAttribute(name, type, value, 0);
                    return;
                }
                // Scans the nodes on axis 2 of the current element and compares each one's name
                // with the reported name; only the first match is annotated.
                global::net.sf.saxon.tree.iter.AxisIterator iter = ((global::net.sf.saxon.om.NodeInfo)((object)this.currentElement)).iterateAxis((byte)2);
                global::net.sf.saxon.om.NodeInfo attr;
                // If no attribute has an equal name, the loop ends and nothing is changed.
                while ((attr = iter.next()) != null) {
                    if (new global::net.sf.saxon.om.NameOfNode(attr).equals((object)name)) {
                        ((global::net.sf.saxon.om.MutableNodeInfo) ((object)attr)).setTypeAnnotation(((global::net.sf.saxon.type.SchemaType)type).getFingerprint());
                        break;
                    }
                }
            }

            /// <summary>
            /// Returns true, so this receiver reports that it uses type annotations.
            /// </summary>
            public override bool usesTypeAnnotations() {
                return true;
            }
        }
    }
}

namespace com.weldelia.update {
    
    
    /// <summary>
    ///An expression that renames a node
    ///</summary>
    [global::System.Serializable()]
    public class RenameExpression : global::com.weldelia.update.BasicUpdatingExpression {

        /// <summary>
        /// The node to rename; after typeCheck it has been constrained to exactly one node.
        /// </summary>
        private global::net.sf.saxon.expr.Expression targetExpression;

        /// <summary>
        /// The new name; after typeCheck it yields a single atomic value.
        /// </summary>
        private global::net.sf.saxon.expr.Expression nameExpression;

        /// <summary>
        /// Resolves prefixes only when the new name is given as a string; it is not used for QName
        /// values.
        /// </summary>
        private global::net.sf.saxon.om.NamespaceResolver nsContext;

        /// <summary>
        /// Namespace for an unprefixed string name when the target is an element; attributes and
        /// processing instructions use no namespace in that case.
        /// </summary>
        private global::System.String defaultNamespace;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        public static void InitializeStatics() {
        }
        
        /// <summary>
        ///Create a rename expression
        ///</summary>
        /// <param name="target">
        ///The node to be renamed
        ///</param>
        /// <param name="name">
        ///The new name of the node
        ///</param>
        /// <param name="nsContext">
        ///The namespace resolver used for prefixes in a new name given as a string
        ///</param>
        /// <param name="defaultNamespace">
        ///The namespace used for an unprefixed new element name
        ///</param>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {159, 189, 104, 103, 103, 103, 115})]
        public RenameExpression(global::net.sf.saxon.expr.Expression target, global::net.sf.saxon.expr.Expression name, global::net.sf.saxon.om.NamespaceResolver nsContext, global::System.String defaultNamespace) {
            this.targetExpression = target;
            this.nameExpression = name;
            this.nsContext = nsContext;
            // A null default namespace is stored as the empty string, so the later length test on
            // the URI never sees null from this field.
            this.defaultNamespace = ((defaultNamespace != null) ? defaultNamespace : "");
        }
        
        /// <summary>
        /// Simplifies both operands in place and returns this same expression, so the rename node
        /// itself is never replaced at this stage.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {18, 114, 114})]
        [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override global::net.sf.saxon.expr.Expression simplify(global::net.sf.saxon.expr.parser.ExpressionVisitor visitor) {
            this.targetExpression = visitor.simplify(this.targetExpression);
            this.nameExpression = visitor.simplify(this.nameExpression);
            return this;
        }
        
        /// <summary>
        /// Type-checks both operands, then adds run-time checks: the first check rejects an empty
        /// target and the second allows at most one node, so together the target must be exactly
        /// one node. The name must be a single atomic value, and its static type is then compared
        /// with string, untypedAtomic and QName.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {55, 115, 243, 69, 110, 107, 185, 110, 107, 249, 69, 142, 107, 153, 108, 109, 191, 14, 108, 108, 104, 104, 136})]
        [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override global::net.sf.saxon.expr.Expression typeCheck(
                    global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, 
                    global::net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType) {
            this.targetExpression = visitor.typeCheck(this.targetExpression, contextItemType);
            this.nameExpression = visitor.typeCheck(this.nameExpression, contextItemType);

            // check that the target expression is exactly one node

            global::net.sf.saxon.expr.parser.RoleLocator role0 = new global::net.sf.saxon.expr.parser.RoleLocator(10, (global::System.Object) "insert", 1);
            role0.setErrorCode((global::System.String) "XUDY0027");
            // This check is made before the optional-node check, so an empty target fails with
            // XUDY0027 rather than passing as an empty optional.
            this.targetExpression = global::net.sf.saxon.expr.parser.TypeChecker.staticTypeCheck(this.targetExpression, (global::net.sf.saxon.value.SequenceType) global::net.sf.saxon.value.SequenceType.NON_EMPTY_SEQUENCE, false, role0, visitor);

            global::net.sf.saxon.expr.parser.RoleLocator role1 = new global::net.sf.saxon.expr.parser.RoleLocator(10, (global::System.Object) "rename", 0);
            role1.setErrorCode((global::System.String) "XUTY0012");
            // Allows zero or one node, which with the check above leaves exactly one; anything
            // that is not a node fails with XUTY0012.
            this.targetExpression = global::net.sf.saxon.expr.parser.TypeChecker.staticTypeCheck(this.targetExpression, (global::net.sf.saxon.value.SequenceType) global::net.sf.saxon.value.SequenceType.OPTIONAL_NODE, false, role1, visitor);
            global::net.sf.saxon.expr.parser.RoleLocator role = new global::net.sf.saxon.expr.parser.RoleLocator(10, (global::System.Object) "rename", 1);
            role.setErrorCode((global::System.String) "XPTY0004");
            this.nameExpression = global::net.sf.saxon.expr.parser.TypeChecker.staticTypeCheck(this.nameExpression, (global::net.sf.saxon.value.SequenceType) global::net.sf.saxon.value.SequenceType.SINGLE_ATOMIC, false, role, visitor);
            global::net.sf.saxon.type.TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
            global::net.sf.saxon.type.ItemType it = this.nameExpression.getItemType(th);

            // The error fires only when the relationship code is 4 for all three types, so a name
            // type that relates in any other way to string, untypedAtomic or QName, such as a
            // general atomic type, passes here and is checked again at run time.
            if (th.relationship(it, global::net.sf.saxon.type.BuiltInAtomicType.STRING) == 4 && th.relationship(it, global::net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC) == 4 && th.relationship(it, global::net.sf.saxon.type.BuiltInAtomicType.QNAME) == 4) {
                global::net.sf.saxon.trans.XPathException err = new global::net.sf.saxon.trans.XPathException((global::System.String) "The new name must be a string, QName, or untypedAtomic");
                err.setErrorCode((global::System.String) "XPTY0004");
                err.setIsTypeError(true);
                // The expression itself is passed as the locator, so the error reports this
                // expression's location.
                err.setLocator((global::javax.xml.transform.SourceLocator) this);
                throw err;
            }
            return this;
        }
        
        /// <summary>
        /// Optimizes both operands in place and returns this same expression.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {114, 115, 115})]
        [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override global::net.sf.saxon.expr.Expression optimize(
                    global::net.sf.saxon.expr.parser.ExpressionVisitor visitor, 
                    global::net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType) {
            this.targetExpression = visitor.optimize(this.targetExpression, contextItemType);
            this.nameExpression = visitor.optimize(this.nameExpression, contextItemType);
            return this;
        }
        
        /// <summary>
        /// Yields the target first and then the name, the same order used by explain and promote.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(180)]
        [global::IKVM.Attributes.Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
        public override global::java.util.Iterator iterateSubExpressions() {
            return (global::java.util.Iterator) new global::net.sf.saxon.expr.PairIterator((global::net.sf.saxon.expr.Expression) ((object) this.targetExpression), (global::net.sf.saxon.expr.Expression) ((object) this.nameExpression));
        }
        
        /// <summary>
        /// If the offer accepts this whole expression, its result replaces it; otherwise the offer
        /// is passed on to the target and then the name, and this expression is kept.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {160, 74, 105, 99, 130, 115, 115})]
        [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override global::net.sf.saxon.expr.Expression promote(
                    global::net.sf.saxon.expr.parser.PromotionOffer offer, 
                    global::net.sf.saxon.expr.Expression parent) {
            global::net.sf.saxon.expr.Expression exp = offer.accept(parent, (global::net.sf.saxon.expr.Expression) this);
            if (exp != null) {
                return exp;
            } else {
                this.targetExpression = this.doPromotion(this.targetExpression, offer);
                this.nameExpression = this.doPromotion(this.nameExpression, offer);
                return this;
            }
        }

        /// <summary>
        /// Copies both operand expressions; the namespace resolver and the default namespace are
        /// shared with the copy.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(206)]
        public override global::net.sf.saxon.expr.Expression copy() {
            return new global::com.weldelia.update.RenameExpression(this.targetExpression.copy(), this.nameExpression.copy(), this.nsContext, this.defaultNamespace);
        }
        
        /// <summary>
        /// Compares by reference and tests both operands, so an expression object used as both
        /// target and name is replaced in both places; returns false when neither matches.
        /// </summary>
        public override bool replaceSubExpression(
                    global::net.sf.saxon.expr.Expression original, 
                    global::net.sf.saxon.expr.Expression replacement) {
            bool found = false;
            if ((object) this.targetExpression == (object) original) {
                this.targetExpression = replacement;
                found = true;
            }

            if ((object) this.nameExpression == (object) original) {
                this.nameExpression = replacement;
                found = true;
            }

            return found;
        }
        
        /// <summary>
        /// Writes a rename element that contains the target's explanation followed by the name's.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {160, 123, 108, 108, 108, 103})]
        public override void explain(global::net.sf.saxon.trace.ExpressionPresenter @out) {
            @out.startElement("rename");
            this.targetExpression.explain(@out);
            this.nameExpression.explain(@out);
            @out.endElement();
        }
        
        /// <summary>
        /// Evaluates the target and the new name, resolves the name to prefix, URI and local part,
        /// enforces the rules for each node kind, and adds a RenameAction for the target to the
        /// pending update list. Nothing is changed in the tree here; every failure is raised as an
        /// XPathException carrying this expression's location.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {160, 138, 114, 104, 144, 103, 135, 103, 108, 144, 103, 231, 69, 211, 108, 146, 127, 7, 102, 250, 71, 226, 58, 98, 127, 9, 108, 104, 104, 136, 105, 149, 112, 100, 127, 4, 108, 104, 104, 168, 110, 110, 206, 144, 108, 108, 104, 104, 104, 168, 169, 135, 142, 135, 100, 116, 108, 108, 104, 104, 104, 232, 69, 141, 99, 100, 106, 100, 131, 119, 105, 108, 120, 108, 108, 104, 104, 104, 232, 69, 106, 104, 255, 2, 69, 226, 60, 98, 104, 104, 136})]
        [global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override void evaluatePendingUpdates(
                    global::net.sf.saxon.expr.XPathContext context, 
                    global::net.sf.saxon.expr.PendingUpdateList pul) {

            // find the node to be renamed

            global::net.sf.saxon.om.NodeInfo target = (global::net.sf.saxon.om.NodeInfo) ((object) this.targetExpression.evaluateItem(context));
            // Only mutable nodes can be renamed; any other node fails with SXUP0081 before its
            // kind is examined.
            if (!((object) target is global::net.sf.saxon.om.MutableNodeInfo)) {
                global::net.sf.saxon.trans.XPathException e1 = new global::net.sf.saxon.trans.XPathException("Node to be renamed is not an updateable node", "SXUP0081");
                e1.setLocator((global::javax.xml.transform.SourceLocator) this);
                throw e1;
            } else {
                int kind = target.getNodeKind();
                // Node kinds 1, 2 and 7 are the element, attribute and processing-instruction
                // kinds named in the error message; every other kind fails with XUTY0012.
                if (kind != 1 && kind != 2 && kind != 7) {
                    global::net.sf.saxon.trans.XPathException e2 = new global::net.sf.saxon.trans.XPathException("Node to be renamed is not an element, attribute, or processing-instruction", "XUTY0012");
                    e2.setLocator((global::javax.xml.transform.SourceLocator) this);
                    throw e2;
                } else {
                    global::net.sf.saxon.value.AtomicValue newName = (global::net.sf.saxon.value.AtomicValue) ((object) this.nameExpression.evaluateItem(context));

                    global::System.String uri;
                    global::System.String local;
                    global::System.String prefix;
                    // A string name is split into prefix and local part: "foo" gives the prefix ""
                    // and the local part "foo", while "p:foo" gives "p" and "foo". A malformed
                    // lexical name fails with XQDY0074.
                    if ((object) newName is global::net.sf.saxon.value.StringValue) {
                        global::java.lang.CharSequence lex = ((global::net.sf.saxon.value.StringValue) ((object) newName)).getStringValueCS();
                        global::net.sf.saxon.om.NameChecker nc;
                        try {
                            nc = context.getConfiguration().getNameChecker();
                            global::System.String[] parts = nc.getQNameParts(lex);
                            prefix = parts[0];
                            local = parts[1];
                        } catch (global::net.sf.saxon.om.QNameException e) {
                            global::net.sf.saxon.trans.XPathException err05 = new global::net.sf.saxon.trans.XPathException("Invalid node name. " + e.getMessage(), (global::javax.xml.transform.SourceLocator) this);
                            err05.setErrorCode("XQDY0074");
                            err05.setXPathContext(context);
                            err05.setLocator((global::javax.xml.transform.SourceLocator) this);
                            throw err05;
                        }

                        if (((global::System.String) ((object) prefix)).Length == 0) {
                            // An unprefixed name goes into the default namespace only for an
                            // element, so renaming an attribute to "foo" leaves it with no
                            // namespace.
                            uri = kind == 1 ? this.defaultNamespace : "";
                        } else {
                            // A prefixed string name is resolved through the static namespace
                            // context; an unbound prefix, such as "q" in "q:foo" when q is not
                            // declared, fails with XQDY0074.
                            uri = this.nsContext.getURIForPrefix(prefix, true);
                            if (uri == null) {
                                global::net.sf.saxon.trans.XPathException err05 = new global::net.sf.saxon.trans.XPathException("Undeclared prefix in new node name: " + prefix, (global::javax.xml.transform.SourceLocator) this);
                                err05.setErrorCode("XQDY0074");
                                err05.setXPathContext(context);
                                err05.setLocator((global::javax.xml.transform.SourceLocator) this);
                                throw err05;
                            }
                        }
                    } else if ((object) newName is global::net.sf.saxon.value.QNameValue) {
                        // A QName value already carries its URI, local part and prefix, so no
                        // prefix lookup is needed.
                        local = ((global::net.sf.saxon.value.QNameValue) ((object) newName)).getLocalName();
                        uri = ((global::net.sf.saxon.value.QNameValue) ((object) newName)).getNamespaceURI();
                        prefix = ((global::net.sf.saxon.value.QNameValue) ((object) newName)).getPrefix();
                    } else {
                        // Reached when the value is neither a string nor a QName, for example an
                        // untypedAtomic value, since only StringValue and QNameValue are accepted
                        // here.
                        global::net.sf.saxon.trans.XPathException err06 = new global::net.sf.saxon.trans.XPathException("Computed element name has incorrect type");
                        err06.setErrorCode("XPTY0004");
                        err06.setIsTypeError(true);
                        err06.setXPathContext(context);
                        err06.setLocator((global::javax.xml.transform.SourceLocator) this);
                        throw err06;
                    }

                    // A name with no namespace keeps no prefix, so a prefix is dropped whenever
                    // the URI is empty.
                    if (((global::System.String) ((object) uri)).Length == 0) {
                        prefix = "";
                    }

                    // The reserved prefix xmlns is replaced by x-xmlns, so the new name never uses
                    // it as a prefix.
                    if (((global::System.String) ((object) prefix)).Equals("xmlns")) {
                        prefix = "x-xmlns";
                    }

                    // A processing instruction may not have a prefix or namespace; a QName such as
                    // p:x with a URI therefore fails with XUDY0025.
                    if (kind == 7 && (((global::System.String) ((object) prefix)).Length > 0 || ((global::System.String) ((object) uri)).Length > 0)) {
                        global::net.sf.saxon.trans.XPathException err09 = new global::net.sf.saxon.trans.XPathException("Processing instruction cannot be in a namespace");
                        err09.setErrorCode("XUDY0025");
                        err09.setIsTypeError(true);
                        err09.setXPathContext(context);
                        err09.setLocator((global::javax.xml.transform.SourceLocator) this);
                        throw err09;
                    } else {
                        global::net.sf.saxon.om.FingerprintedQName qName = new global::net.sf.saxon.om.FingerprintedQName(prefix, uri, local);
                        // The in-scope namespaces to check come from the element itself, from an
                        // attribute's parent, or from nowhere for a processing instruction.
                        global::net.sf.saxon.om.NodeInfo parent = target;
                        if (kind == 2) {
                            parent = target.getParent();
                        } else if (kind == 7) {
                            parent = null;
                        }

                        // Elements are always checked; attributes are checked only when they have
                        // a prefix, because an unprefixed attribute name binds no prefix. A
                        // parentless attribute skips the check.
                        if (parent != null && (kind == 1 || ((global::System.String) ((object) prefix)).Length != 0)) {
                            global::net.sf.saxon.om.InscopeNamespaceResolver res = new global::net.sf.saxon.om.InscopeNamespaceResolver(parent);
                            global::System.String suri = ((global::net.sf.saxon.om.NamespaceResolver) ((object) res)).getURIForPrefix(prefix, true);
                            // A conflict exists only when the prefix is already bound to a
                            // different, non-empty URI: with a bound to "u1" in scope, renaming to
                            // a:x with the URI "u2" fails with XUDY0023, while an unbound prefix
                            // or the same URI passes.
                            if (suri != null && ((global::System.String) ((object) suri)).Length != 0 && !((global::System.String) ((object) suri)).Equals(uri)) {
                                global::net.sf.saxon.trans.XPathException err08 = new global::net.sf.saxon.trans.XPathException("New name conflicts with existing namespace binding");
                                err08.setErrorCode("XUDY0023");
                                err08.setIsTypeError(true);
                                err08.setXPathContext(context);
                                err08.setLocator((global::javax.xml.transform.SourceLocator) this);
                                throw err08;
                            }
                        }

                        try {
                            // The rename is only queued: the action records the target and the
                            // fully resolved name, and the update list applies it later.
                            global::com.weldelia.update.RenameAction renameAction = new global::com.weldelia.update.RenameAction(target, qName);
                            renameAction.setOriginator((global::System.Object) this);
                            ((global::com.weldelia.update.PendingUpdateListImpl) ((object) pul)).add((global::net.sf.saxon.expr.PendingUpdateAction) ((object) renameAction));
                        } catch (global::net.sf.saxon.trans.XPathException err) {
                            // Errors raised while the action is created or added get this
                            // expression's location and the context only where they have none, and
                            // are then rethrown.
                            err.maybeSetLocation((global::javax.xml.transform.SourceLocator) this);
                            err.maybeSetContext(context);
                            throw;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// This expression is always run through the interpreted expression compiler.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(374)]
        public override global::com.weldelia.bytecode.ExpressionCompiler getExpressionCompiler() {
            return new global::com.weldelia.bytecode.InterpretedExpressionCompiler();
        }

        [global::IKVM.Attributes.HideFromJava]
        static RenameExpression() {
            global::com.weldelia.update.BasicUpdatingExpression.NoOpHook();
        }

        /// <summary>
        /// Restores a serialized instance through the base class; no fields of this class are set
        /// here.
        /// </summary>
        [global::IKVM.Attributes.HideFromJava]
        protected RenameExpression(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context) {
        }
    }
}
