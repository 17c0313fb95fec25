/*
 * Checks an element's content against a fixed or default value from its element declaration, while
 * passing every event on through the lax validation base. Text is buffered only when one of these
 * values exists. startElement rejects child elements under fixed content and records that children
 * were seen. endElement then compares the buffered text with the fixed value, or supplies fixed or
 * default text when none arrived, before the end event is forwarded.
 */
namespace com.weldelia.validate{
    using System;
    using System.Linq;
    using System.Text;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using System.Xml.Schema;
    using System.Runtime.CompilerServices;
    using IKVM.Attributes;
    using IKVM.Runtime;
    using javax.xml.transform;
    using com.weldelia.schema;
    using net.sf.saxon;
    using net.sf.saxon.dom;
    using net.sf.saxon.expr;
    using net.sf.saxon.@event;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.pattern;
    using net.sf.saxon.query;
    using net.sf.saxon.regex;
    using net.sf.saxon.trace;
    using net.sf.saxon.trans;
    using net.sf.saxon.tree;
    using net.sf.saxon.tree.tiny;
    using net.sf.saxon.tree.util;
    using net.sf.saxon.type;
    using net.sf.saxon.value;

    public class AnyTypeValidator : LaxValidator{
        /// <summary>
        /// String form of the declared fixed value, or null when there is none; a non-null value
        /// both turns on text buffering and forbids child elements.
        /// </summary>
        internal string fixedValue;
        internal string defaultValue;
        /// <summary>
        /// Set once a child element starts on the normal path, so endElement adds no default to an
        /// element that has element content.
        /// </summary>
        internal bool foundChildren;
        /// <summary>
        /// Created lazily on the first text chunk and sized to it, only when a fixed or default
        /// value exists; otherwise it stays null.
        /// </summary>
        internal FastStringBuffer buffer;

        [LineNumberTable(new byte[] {159, 182, 233, 47, 167, 167, 231, 76})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnyTypeValidator(Receiver next) : base(next){
            // With no declaration there is no fixed or default value, so no text is buffered or
            // supplied.
            fixedValue = null;
            defaultValue = null;
            foundChildren = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {0, 233, 37, 167, 167, 231, 86, 99, 103, 131, 177, 140})]
        public AnyTypeValidator(ElementDecl elementDecl, Receiver next) : base(next){
            fixedValue = null;
            defaultValue = null;
            foundChildren = false;
            if (elementDecl != null){
                AtomicSequence fixedSequence = elementDecl.getFixedValue();
                // The fixed sequence is read as one atomic value and kept as a string for the
                // later comparison.
                if (fixedSequence != null)
                    fixedValue = ((AtomicValue)(object)fixedSequence).getStringValue();
                defaultValue = elementDecl.getDefaultValue();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {159, 117, 75, 112, 104, 156, 156, 127, 2})]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override void characters(java.lang.CharSequence chars, int locationId, int properties){
            // Text is kept only when a later comparison or default check needs it; it is forwarded
            // below either way.
            if (fixedValue != null || defaultValue != null){
                if (buffer == null)
                    buffer = new FastStringBuffer(chars.length());
                buffer.append(chars);
            }
            base.characters(chars, locationId, properties);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(new byte[] {19, 136, 113, 116, 163, 107, byte.MaxValue, 56, 69, 104, 114, 109, 170, 103, 107})]
        public override void startElement(NodeName nameCode, SchemaType typeCode, int locationId, int properties){
            // Once the element is locally invalid, the child's subtree goes to a skipping
            // validator, and the start event bypasses the base class, typed as anyType.
            if (locallyInvalid){
                childValidator = new SkipValidator(nextReceiver);
                nextReceiver.startElement(nameCode, AnyType.getInstance(), locationId, properties);
                return;
            }
            if (fixedValue != null){
                string message = new java.lang.StringBuilder().append("Element ").append(Err.wrap(nameCode.getDisplayName(), 1)).append(" cannot appear here, because the containing ").append(getContainingElementName()).append(" element has fixed content").toString();
                ValidationException error = new ValidationException(message);
                error.setConstraintReference(1, "cvc-elt", "5.2.2.1");
                error.setSchemaType(((LaxValidator)this).getSchemaType());
                // The error is reported but processing goes on, so the child is still counted and
                // forwarded.
                reportValidationError(error, true, locationId);
            }
            foundChildren = true;
            base.startElement(nameCode, typeCode, locationId, properties);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {66, 107, 117, 127, 8, 123, 255, 92, 70, 105, 114, 109, 175, 112, 117, 223, 3, 102})]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override void endElement(){
            if (fixedValue != null){
                // Whitespace counts as content: with fixed value "5", text " 5" reaches the
                // comparison and fails, while no text at all makes the fixed value be emitted
                // here.
                if (buffer == null || buffer.length() == 0) {
                    characters(fixedValue, 0, 0);
                } else if (!buffer.toString().Equals(fixedValue)) {
                    string message = new java.lang.StringBuilder().append("The content of ").append(getContainingElementName()).append(" differs from the fixed value defined in the schema. Fixed value is ").append(Err.wrap(fixedValue, 4)).append(", actual value is ").append(Err.wrap(buffer, 4)).toString();
                    ValidationException error = new ValidationException(message);
                    error.setConstraintReference(1, "cvc-elt", "5.2.2.2");
                    error.setSchemaType(((LaxValidator)this).getSchemaType());
                    reportValidationError(error, true, getContainingElementLocationId());
                }
            }
            // The default is supplied only when the element has no child elements and no text and
            // is not nil. An element that holds only child elements gets no default.
            if (defaultValue != null && !foundChildren && !isNil()){
                // Supplied fixed text passes through characters into the buffer. With fixed "5"
                // and default "7" on an empty element, the buffer holds "5", so the default is
                // skipped.
                if (buffer == null || buffer.length() == 0)
                    characters(defaultValue, 0, 0);
            }
            // Called last so that supplied text is forwarded before the end event.
            base.endElement();
        }
    }
}
