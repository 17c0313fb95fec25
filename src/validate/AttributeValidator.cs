/*
 * Validates the attributes of one element inside a Saxon receiver pipeline. Each incoming
 * attribute is checked against the uses declared by an attribute group, a few schema-instance
 * names, the group's wildcard or a global declaration, and is then forwarded to nextReceiver with
 * its validated type. setAttributeGroup is expected to run before attributes arrive; without it
 * declaredAttributes stays null, so each other attribute goes to the wildcard or error path.
 * attribute() marks the found flags that startContent() later scans for missing required
 * attributes and for defaults to add. The nil flag, the ID-attribute count and the most recent
 * attribute type are state shared across calls. processWildcardTerm picks a child validator for an
 * element matched by a wildcard.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.type;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using net.sf.saxon.z;
using StringBuilder = java.lang.StringBuilder;
using Iterator = java.util.Iterator;
namespace com.weldelia.validate
{

    /// <summary>
    /// Abstract base that adds attribute checking to ContentValidator. Subclasses inherit the nil
    /// checks on characters and child elements and the choice of child validator for
    /// wildcard-matched elements.
    /// </summary>
    abstract public class AttributeValidator : ContentValidator
    {
        [Signature("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/AttributeUse;>;")]
        private net.sf.saxon.z.IntHashMap declaredAttributes;
        /// <summary>
        /// Maps the same keys to slots in found. A lookup that returns the map's default value
        /// means the attribute has no slot.
        /// </summary>
        private net.sf.saxon.z.IntToIntMap attributeCounterMap;
        /// <summary>
        /// One flag per counter-map slot. attribute() sets a flag when it sees a declared
        /// attribute, so that startContent can tell which declared attributes were absent.
        /// </summary>
        private bool[] found = null;
        /// <summary>
        /// Wildcard taken from the attribute group. When it is null, an undeclared attribute
        /// outside the accepted schema-instance names is reported as not allowed.
        /// </summary>
        private com.weldelia.schema.AttributeWildcard attributeWildcard = null;
        /// <summary>
        /// Counts attributes whose built-in base type has fingerprint 560. It is reset whenever
        /// startElement runs.
        /// </summary>
        private int idAttributes = 0;
        /// <summary>
        /// Declared simple type of the last attribute that had a declaration. Attributes without a
        /// declaration leave the previous value in place.
        /// </summary>
        internal net.sf.saxon.type.SimpleType latestAttributeType = null;

        /// <summary>
        /// Reports an error for character content only when nil was set earlier by attribute();
        /// otherwise it does nothing, so callers can invoke it for every text event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] 
        { 161, 40, 104, 102, 103, 113, 108, 137 })]
        protected internal virtual void noCharactersWhenNil(int locationId)
        {
            
            if (nil)
            {
                string msg = "No character content is allowed when xsi:nil is true";
                net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                err.setConstraintReference(1, "cvc-elt", "3.2.1");
                err.setSchemaType(getSchemaType());
                reportValidationError(err, true, locationId);
            }
        }

        /// <summary>
        /// Only hands the next receiver to the base. The attribute state stays empty until
        /// setAttributeGroup runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] 
        { 159, 189, 233, 52, 103, 167, 231, 73 })]
        public AttributeValidator(net.sf.saxon.@event.Receiver next)
            : base(next)
        {
            
        }

        /// <summary>
        /// Loads the wildcard, declared uses and counter map from the group, and allocates found
        /// with one slot per counter entry, so each call starts with fresh flags. A null group
        /// changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 10, 99, 109, 108, 108, 223, 9, 2, 97, 140 })]
        [Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
        public virtual void setAttributeGroup(com.weldelia.schema.AttributeGroupDecl attributeGroup)
        {
            try
            {
                if ((object) attributeGroup != null)
                {
                    // The wildcard is resolved with a null compiler. An unresolved reference
                    // arrives as UnresolvedReferenceException and is rethrown below, wrapped in a
                    // ValidationException to match the declared throws.
                    attributeWildcard = attributeGroup.getAttributeWildcard((com.weldelia.schema.SchemaCompiler) null);
                    declaredAttributes = attributeGroup.getDeclaredAttributes();
                    attributeCounterMap = attributeGroup.getCounterMap();
                    found = new bool[attributeCounterMap.size()];
                }
            }
            catch (net.sf.saxon.type.UnresolvedReferenceException e)
            {
                throw new net.sf.saxon.type.ValidationException(e);
            }
        }

        

        /// <summary>
        /// Validates one attribute and forwards it. The steps are: nil handling; lookup as a
        /// declared use, as an accepted schema-instance name, through the wildcard, or reporting an
        /// error; then, if a declaration is known, type validation, ID counting, the fixed-value
        /// check and inheritable-attribute notification.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 121, 171, 147, 107, 105, 102, 104, 114, 109, 139, 127, 19, 127, 3, 167, 131, 190, 99, 109, 110, 110, 111, 138, 165, 99, 104, 255, 15, 69, 131, 103, 139, 126, 155, 191, 68, 105, 114, 109, 139, 114, 179, 147, 120, 191, 40, 105, 114, 109, 171, 101, 103, 107, 121, 110, 127, 6, 116, 105, 137, 159, 8, 130, 133, 159, 58, 105, 114, 109, 235, 70, 103, 105, 104, 115, 110, 184, 103, 105, 114, 109, 235, 70, 110, 103, 105, 114, 109, 139, 159, 29, 103, 114, 127, 29, 159, 36, 109, 107, 165, 105, 191, 8, 228, 69, 100, 159, 9, 191, 7, 135, 100, 139, 137, 223, 160, 76, 105, 114, 109, 235, 69, 126, 191, 4, 127, 14 })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, int locationId, int properties)
        {
            // Masking keeps the low 20 bits of the allocated name code. That value is the key for
            // declaredAttributes and attributeCounterMap, and it is the code matched against the
            // wildcard.
            int nameCodeValue = nameCode.allocateNameCode(getNamePool()) & 1048575;
            // Fingerprint 642 gets nil handling. A nillability of 2 is reported as an error. Any
            // nillability other than 0 lets a trimmed value of true or 1 set nil, so " 1 " sets it
            // while "false" leaves it unchanged.
            if (nameCodeValue == 642)
            {
                if (getNillability() == 2)
                {
                    string msg = "The element is not nillable, so xsi:nil must not be present";
                    net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                    err.setConstraintReference(1, "cvc-elt", "3.1");
                    err.setSchemaType(getSchemaType());
                    reportValidationError(err, true, locationId);
                }
                string nilvalue = Whitespace.trim(value.toString());
                if (getNillability() != 0)
                {
                    if (nilvalue == "true" || nilvalue == "1")
                    {
                        nil = true;
                    }
                }
            }
            // actualType starts as the incoming type and is replaced only when the value validates
            // against a declaration.
            net.sf.saxon.type.SimpleType actualType = typeCode;
            com.weldelia.schema.AttributeUse attributeUse = (declaredAttributes != null ? (com.weldelia.schema.AttributeUse) declaredAttributes.@get(nameCodeValue) : null);
            com.weldelia.schema.AttributeDecl attributeDecl = null;
            // A prohibited use is treated like an undeclared attribute and goes down the wildcard
            // or error path.
            if ((object) attributeUse != null && !attributeUse.isProhibited())
            {
                attributeDecl = (com.weldelia.schema.AttributeDecl) attributeUse.getTarget();
                int index = attributeCounterMap.@get(nameCodeValue);
                if (index != attributeCounterMap.getDefaultValue())
                {
                    found[index] = true;
                }
            }
            else
            {
                // ok becomes 1 for fingerprints 641 to 644 in the schema-instance namespace. Those
                // names are accepted without a declaration or a wildcard.
                int ok = 0;
                string uri = nameCode.getURI();
                if (uri == "http://www.w3.org/2001/XMLSchema-instance")
                {
                    if (nameCodeValue == 641 || nameCodeValue == 642 || nameCodeValue == 643 || nameCodeValue == 644)
                    {
                        ok = 1;
                    }
                }
                if (ok == 0)
                {
                    if ((object)attributeWildcard != null)
                    {
                        // On a wildcard mismatch, the wildcard's own reason text is appended to
                        // the error message.
                        if (!attributeWildcard.getWildcard().matches(nameCodeValue, false, getConfiguration(), (com.weldelia.schema.UserComplexType) null))
                        {
                            string reason = attributeWildcard.getWildcard().reasonForNonMatch(nameCodeValue, false, getConfiguration(), null);
                            string msg = new StringBuilder().append("Attribute ").append(net.sf.saxon.trans.Err.wrap(nameCode.getDisplayName(), 2)).append(" is not allowed on ").append(getContainingElementName()).append(". ").append(reason).ToString();
                            net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                            err.setConstraintReference(1, "cvc-complex-type", "3.2.1");
                            err.setSchemaType(getSchemaType());
                            reportValidationError(err, false, locationId);
                        }
                        // Unless processContents is skip, a global attribute declaration is looked
                        // up. Under lax, a missing declaration just leaves attributeDecl null, so
                        // the value is forwarded with its incoming type; under strict it is
                        // reported as cvc-wildcard 2.
                        string processContents = attributeWildcard.getWildcard().getProcessContents();
                        if (processContents != "skip")
                        {
                            attributeDecl = (com.weldelia.schema.AttributeDecl) getConfiguration().getAttributeDeclaration(nameCodeValue);
                            if ((object)attributeDecl == null && processContents == "strict")
                            {
                                string msg = new StringBuilder().append("The <xs:anyAttribute> that matches attribute ").append(net.sf.saxon.trans.Err.wrap(nameCode.getDisplayName(), 2)).append(" requires strict validation, but no attribute declaration is available").ToString();
                                net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                                err.setConstraintReference(1, "cvc-wildcard", "2");
                                err.setSchemaType(getSchemaType());
                                reportValidationError(err, false, locationId);
                            }
                        }
                    }
                    else
                    {
                        // With no wildcard, the error message gains a hint by scanning the
                        // declared uses for the same local name, and the first hit wins. For
                        // example, p:code, where code is declared in no namespace, yields "(it
                        // would be allowed in no namespace)".
                        string foundAlternative = "";
                        if ((object)declaredAttributes != null)
                        {
                            Iterator allowed = declaredAttributes.valueIterator();
                            while (allowed.hasNext())
                            {
                                com.weldelia.schema.AttributeUse test = (com.weldelia.schema.AttributeUse) allowed.next();
                                if (getNamePool().getLocalName(test.getFingerprint()) == getNamePool().getLocalName(nameCodeValue))
                                {
                                    string thisURI = getNamePool().getURI(test.getFingerprint());
                                    if (thisURI.Length == 0)
                                    {
                                        foundAlternative = " (it would be allowed in no namespace)";
                                    }
                                    else
                                    {
                                        foundAlternative = new StringBuilder().append(" (it would be allowed in namespace ").append(thisURI).append(")").ToString();
                                    }
                                    break;
                                }
                            }
                        }
                        string msg = new StringBuilder().append("Attribute ").append(net.sf.saxon.trans.Err.wrap(nameCode.getDisplayName(), 2)).append(" is not allowed on ").append(getContainingElementName()).append(foundAlternative).ToString();
                        net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                        err.setConstraintReference(1, "cvc-complex-type", "3");
                        err.setSchemaType(getSchemaType());
                        reportValidationError(err, true, locationId);
                    }
                }
            }
            // Typed checks run whenever a declaration is known, whether it came from the group's
            // uses or from the global lookup under a wildcard.
            if ((object)attributeDecl != null)
            {
                net.sf.saxon.type.SimpleType type = attributeDecl.getSimpleType();
                latestAttributeType = type;
                // The count is tested only for equality with 2, and only when the configuration's
                // XSD version is 10. An element with three such attributes is therefore reported
                // once, not twice.
                if (type.getBuiltInBaseType().getFingerprint() == 560)
                {
                    idAttributes++;
                    if (idAttributes == 2 && getConfiguration().getXsdVersion() == 10)
                    {
                        string msg = "Element has more than one ID attribute";
                        net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                        err.setConstraintReference(1, "cvc-complex-type", "5");
                        err.setSchemaType(getSchemaType());
                        reportValidationError(err, false, locationId);
                    }
                }
                // A declaration whose type itself has fingerprint 531 is reported, and processing
                // still goes on to content validation below.
                if (((net.sf.saxon.type.SchemaType) type).getFingerprint() == 531)
                {
                    string msg = "Cannot validate against type xs:NOTATION (only against a subtype defining an enumeration of values)";
                    net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                    err.setConstraintReference(1, "enumeration-required-notation", "0");
                    err.setSchemaType(getSchemaType());
                    reportValidationError(err, false, locationId);
                }
                net.sf.saxon.type.SimpleType st = type;
                java.lang.CharSequence avalue = value;
                net.sf.saxon.om.NamespaceResolver nr = getNamespaceResolver();
                net.sf.saxon.lib.ConversionRules rules = getConfiguration().getConversionRules();
                // validateContent returns null on success and a ValidationFailure otherwise. A
                // failure becomes an exception whose message is prefixed with the element and
                // attribute names.
                net.sf.saxon.type.ValidationFailure err2 = st.validateContent(avalue, nr, rules);
                if ((object)err2 != null)
                {
                    err2.setConstraintReference(2, "cvc-complex-type", "3");
                    // For element item and attribute id, the prefix is "Validating item/@id: ";
                    // when the containing element is -1, it is "Validating @id: ".
                    string elem = (getContainingElement() == -1 ? "" : new StringBuilder().append(getNamePool().getDisplayName(getContainingElement())).append("/").ToString());
                    net.sf.saxon.type.ValidationException err = err2.makeException(new StringBuilder().append("Validating ").append(elem).append("@").append(nameCode.getDisplayName()).append(": ").ToString());
                    err.setSchemaType(getSchemaType());
                    reportValidationError(err, false, locationId);
                }
                else
                {
                    // For a user atomic type, the value is replaced by the type's shared instance
                    // for that string. The fixed-value test, the inheritance notice and the
                    // forwarded attribute all receive the replacement.
                    if ((object)type is com.weldelia.schema.UserAtomicType)
                    {
                        com.weldelia.schema.UserAtomicType uat = (com.weldelia.schema.UserAtomicType) type;
                        value = uat.getSharedInstance(value.toString());
                    }
                    actualType = type;
                    bool ok;
                    // The attribute use's fixed value takes precedence. The declaration's own
                    // fixed value is consulted only when there is no use, as for attributes
                    // matched through the wildcard.
                    if ((object)attributeUse != null)
                    {
                        ok = attributeUse.testFixedValue(value, getNamespaceResolver());
                    }
                    else
                    {
                        ok = (attributeDecl.testFixedValue(value, getNamespaceResolver()));
                    }
                    if (!ok)
                    {
                        net.sf.saxon.om.AtomicSequence reqd;
                        if ((object)attributeUse != null)
                        {
                            reqd = attributeUse.getUnderlyingFixedValue();
                        }
                        else
                        {
                            reqd = attributeDecl.getFixedValue();
                        }
                        // The required value appears in the message only when it is an
                        // AtomicValue; otherwise that part of the message is empty.
                        string msg = new StringBuilder().append("The actual value ").append(net.sf.saxon.trans.Err.wrap(value, 4)).append(" of attribute ").append(net.sf.saxon.trans.Err.wrap(nameCode.getDisplayName(), 2)).append(" does not match the required fixed value ").append((reqd is net.sf.saxon.value.AtomicValue ? net.sf.saxon.trans.Err.wrap(reqd.getStringValue(), 4) : "")).ToString();
                        net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                        err.setConstraintReference(1, "cvc-au", "0");
                        err.setSchemaType(getSchemaType());
                        reportValidationError(err, false, locationId);
                    }
                }
            }
            // Inheritability follows the use when one exists, and falls back to the declaration
            // only when there is no use. Inheritable attributes are registered with the start-tag
            // buffer as string values.
            if ((object)attributeUse != null && attributeUse.isInheritable() || (object)attributeUse == null && (object)attributeDecl != null && attributeDecl.isInheritable())
            {
                getStartTagBuffer().notifyInheritableAttribute(nameCode, value.toString(), locationId, properties);
            }
            // The attribute is forwarded with actualType. That is the declared type only after the
            // content validated; an undeclared or invalid value keeps the incoming type.
            nextReceiver.attribute(nameCode, actualType, value, locationId, properties);
        }

        /// <summary>
        /// Returns the type recorded by the most recent attribute() call that found a declaration,
        /// or null if no such call has happened.
        /// </summary>
        public virtual net.sf.saxon.type.SimpleType getMostRecentAttributeType()
        {
            return latestAttributeType;
        }

        /// <summary>
        /// Resets the ID count, reports an error when nil is already set (a nil element may not
        /// have child elements), and then delegates to the base.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] 
        { 160, 162, 103, 104, 102, 103, 113, 108, 137, 107 })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, int locationId, int properties)
        {
            idAttributes = 0;
            if (nil)
            {
                string msg = "No child elements are allowed when xsi:nil is true";
                net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                err.setConstraintReference(1, "cvc-elt", "3.2.1");
                err.setSchemaType(getSchemaType());
                reportValidationError(err, true, locationId);
            }
            base.startElement(nameCode, typeCode, locationId, properties);
        }

        /// <summary>
        /// Runs after the attributes. It scans each declared use not marked in found: missing
        /// required attributes are reported at the containing element's location, and, when the
        /// pipeline expands attribute defaults, default or fixed values are emitted together with
        /// any namespace binding they need. Only then is startContent forwarded, because the
        /// downstream receiver takes attributes and namespaces before it. For a locally invalid
        /// element, pending messages follow as comments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 160, 184, 135, 107, 108, 107, 103, 109, 109, 115, 108, 110, 127, 36, 105, 114, 109, 111, 144, 105, 100, 105, 144, 103, 150, 255, 33, 69, 100, 135, 105, 237, 69, 239, 69, 104, 106, 108, 136, 105, 99, 105, 110, 124, 100, 130, 98, 103, 106, 105, 139, 100, 167, 112, 111, 130, 125, 98, 149, 180, 255, 34, 72, 165, 139, 112, 127, 5, 127, 10, 130 })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public sealed override void startContent()
        {
            net.sf.saxon.@event.PipelineConfiguration config = getPipelineConfiguration();
            if ((object)declaredAttributes != null)
            {
                net.sf.saxon.z.IntIterator iter; iter = declaredAttributes.keyIterator();
                while (iter.hasNext())
                {
                    int fp = iter.next();
                    int index = attributeCounterMap.@get(fp);
                    if (!found[index])
                    {
                        com.weldelia.schema.AttributeUse use; use = (com.weldelia.schema.AttributeUse) declaredAttributes.@get(fp);
                        if (use.isRequired())
                        {
                            string name = getNamePool().getClarkName(fp);
                            string msg = new StringBuilder().append("Required attribute ").append(net.sf.saxon.trans.Err.wrap(name, 2)).append(" is missing").ToString();
                            net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                            err.setConstraintReference(1, "cvc-complex-type", "4");
                            err.setSchemaType(getSchemaType());
                            reportValidationError(err, true, getContainingElementLocationId());
                        }
                        else if (config.isExpandAttributeDefaults())
                        {
                            // The default value wins. The fixed value's string form is used only
                            // when there is no default, and with neither, nothing is added.
                            string val = use.getUnderlyingDefaultValue();
                            if (val == null)
                            {
                                net.sf.saxon.om.AtomicSequence av = use.getUnderlyingFixedValue();
                                val = (av == null ? null : av.getStringValue());
                            }
                            if (val != null)
                            {
                                // A namespace-sensitive default depends on the prefixes in scope
                                // here. It is therefore revalidated against the current namespace
                                // resolver, and an error is reported if it fails.
                                if (use.getAttributeDeclaration().getSimpleType().isNamespaceSensitive())
                                {
                                    net.sf.saxon.type.SimpleType st = use.getAttributeDeclaration().getSimpleType();
                                    string av = val;
                                    net.sf.saxon.om.NamespaceResolver nsRes = getNamespaceResolver();
                                    net.sf.saxon.lib.ConversionRules rules = getConfiguration().getConversionRules();
                                    net.sf.saxon.type.ValidationFailure err = st.validateContent(av, nsRes, rules);
                                    if ((object)err != null)
                                    {
                                        string msg = "The namespace-sensitive default value is invalid in the namespace context where it is being used";
                                        net.sf.saxon.type.ValidationException err2 = new net.sf.saxon.type.ValidationException(msg);
                                        err2.setSchemaType(getSchemaType());
                                        reportValidationError(err2, true, getContainingElementLocationId());
                                    }
                                }
                                net.sf.saxon.om.NamePool pool = getNamePool();
                                string attUri = pool.getURI(fp);
                                // A namespaced attribute needs a non-empty prefix. The first
                                // non-empty in-scope prefix already bound to its URI is reused,
                                // and in that case no new namespace binding is emitted.
                                if (attUri.Length != 0)
                                {
                                    net.sf.saxon.om.NamespaceResolver resolver = getNamespaceResolver();
                                    Iterator iter2 = resolver.iteratePrefixes();
                                    string pref = null;
                                    while (iter2.hasNext())
                                    {
                                        string p = (string) iter2.next();
                                        if (p.Length != 0 && attUri == resolver.getURIForPrefix(p, false))
                                        {
                                            pref = p;
                                            break;
                                        }
                                    }
                                    // Otherwise a prefix is taken from the name pool, then from
                                    // the pool's suggestion for the URI, then "ns". "1" is
                                    // appended until the prefix is unbound or bound to the same
                                    // URI; for example, with ns and ns1 bound elsewhere, ns11 is
                                    // chosen.
                                    if (pref == null)
                                    {
                                        pref = pool.getPrefix(fp);
                                        if (pref.Length == 0)
                                        {
                                            pref = pool.suggestPrefixForURI(attUri);
                                        }
                                        if (pref == null)
                                        {
                                            pref = "ns";
                                        }
                                        while (true)
                                        {
                                            string uRI = getNamespaceResolver().getURIForPrefix(pref, false);
                                            if (uRI == null)
                                            {
                                                break;
                                            }
                                            if (uRI == attUri)
                                            {
                                                break;
                                            }
                                            pref = new StringBuilder().append(pref).append("1").ToString();
                                        }
                                        // The new binding is emitted before the attribute, so the
                                        // prefixed name is declared downstream.
                                        nextReceiver.@namespace(new net.sf.saxon.om.NamespaceBinding(pref, attUri), 0);
                                    }
                                    // The fingerprint is reallocated with the chosen prefix so
                                    // that the emitted attribute name carries it.
                                    fp = pool.allocate(pref, attUri, pool.getLocalName(fp));
                                }
                                // Defaulted attributes are emitted with location 0 and properties
                                // 8, typed with the declaration's simple type. Apart from the
                                // namespace-sensitive check above, they are not revalidated here.
                                nextReceiver.attribute(new net.sf.saxon.om.CodedName(fp, getNamePool()), use.getAttributeDeclaration().getSimpleType(), val, 0, 8);
                            }
                        }
                    }
                }
            }
            nextReceiver.startContent();
            // Pending messages are emitted only after startContent, and only when the element is
            // marked locally invalid; each message becomes one comment.
            if (locallyInvalid && (object)pendingMessages != null)
            {
                Iterator iterator = pendingMessages.iterator();
                while (iterator.hasNext())
                {
                    string message = (string) iterator.next();
                    nextReceiver.comment(message, 0, 0);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] 
        { 159, 41, 107, 103, 127, 5 })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void characters(java.lang.CharSequence chars, int locationId, int properties)
        {
            // Text is checked against the nil flag before it is forwarded unchanged.
            noCharactersWhenNil(locationId);
            nextReceiver.characters(chars, locationId, properties);
        }

        /// <summary>
        /// Chooses a validator for an element matched by a wildcard, stores it in childValidator
        /// and returns its type annotation. Strict needs a global declaration or an xsi:type, lax
        /// falls back to a lax validator, and any other mode skips validation. For non-skip
        /// validators, when the parent's language version is not 10, the child's governing type
        /// must derive from the context-determined type for that name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 161, 65, 104, 103, 103, 103, 104, 109, 113, 147, 103, 103, 159, 31, 105, 159, 19, 105, 114, 109, 106, 103, 131, 236, 74, 235, 73, 109, 141, 118, 115, 103, 135, 255, 19, 69, 226, 61, 98, 106, 145, 143, 113, 109, 169, 235, 81, 109, 141, 130, 103, 113, 241, 69, 176, 109, 110, 106, 109, 142, 255, 0, 77, 229, 52, 98, 255, 160, 65, 71, 105, 114, 109, 234, 69 })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        protected internal virtual net.sf.saxon.type.SchemaType processWildcardTerm(com.weldelia.schema.Wildcard card, int nameCode, int locationId)
        {
            // Uses the same low-20-bit masking as attribute(). The masked code is used for
            // declaration lookup and as the containing element; the full nameCode is used for
            // display names and for building validators.
            int elementCode = nameCode & 1048575;
            net.sf.saxon.Configuration config = getConfiguration();
            net.sf.saxon.@event.PipelineConfiguration pConfig = getPipelineConfiguration();
            net.sf.saxon.om.NamePool pool = getNamePool();
            string processContents = card.getProcessContents();
            net.sf.saxon.type.SchemaType xsiType = getValidationContext().getXSIType();
            Object annotation;
            if (processContents == "strict")
            {
                com.weldelia.schema.ElementDecl decl = (com.weldelia.schema.ElementDecl) getConfiguration().getElementDeclaration(elementCode);
                if ((object)decl == null)
                {
                    // Under strict, with neither a declaration nor an xsi:type, cvc-wildcard 2 is
                    // reported and AnyType is returned at once. childValidator is left unchanged
                    // and the derivation check is skipped.
                    if (xsiType == null)
                    {
                        string d1 = new StringBuilder().append("No element declaration found for element ").append(net.sf.saxon.trans.Err.wrap(pool.getDisplayName(nameCode), 1)).ToString();
                        if (getContainingElement() != -1)
                        {
                            d1 = new StringBuilder().append("In content of ").append(getContainingElementName()).append(": ").append(d1).ToString();
                        }
                        net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(d1);
                        err.setConstraintReference(1, "cvc-wildcard", "2");
                        err.setSchemaType(getSchemaType());
                        reportValidationError(err, true, locationId);
                        return net.sf.saxon.type.AnyType.getInstance();
                    }
                    else
                    {
                        // With only an xsi:type available, the child validator is built from a
                        // null declaration.
                        makeChildValidator(null, nameCode, locationId, 0);
                    }
                }
                else
                {
                    makeChildValidator(decl, nameCode, locationId, 0);
                }
                childValidator.setContainingElement(elementCode, locationId);
                annotation = childValidator.getAnnotation();
            }
            else if (processContents == "lax")
            {
                com.weldelia.schema.ElementDecl decl = (com.weldelia.schema.ElementDecl) getConfiguration().getElementDeclaration(elementCode);
                if ((object)decl == null)
                {
                    if (xsiType != null)
                    {
                        try
                        {
                            // If building a validator from the xsi:type fails, the failure is
                            // reported and a SkipValidator over the underlying receiver takes its
                            // place.
                            childValidator = ContentValidator.makeValidator(null, nameCode, locationId, getValidationContext(), xsiType, 0, pConfig, getUnderlyingReceiver());
                        }
                        catch (net.sf.saxon.type.ValidationException e)
                        {
                            net.sf.saxon.type.ValidationException err = e;
                            reportValidationError(err, true, locationId);
                            childValidator = new SkipValidator(getUnderlyingReceiver());
                        }
                        annotation = childValidator.getAnnotation();
                    }
                    else
                    {
                        // A lax element with neither a declaration nor an xsi:type gets a
                        // LaxValidator and the AnyType annotation.
                        childValidator = new LaxValidator(getUnderlyingReceiver());
                        childValidator.setContainingElement(elementCode, locationId);
                        annotation = net.sf.saxon.type.AnyType.getInstance();
                    }
                }
                else
                {
                    makeChildValidator(decl, nameCode, locationId, 0);
                    childValidator.setContainingElement(elementCode, locationId);
                    annotation = childValidator.getAnnotation();
                }
            }
            else
            {
                // Any processContents other than strict or lax uses a SkipValidator that keeps the
                // current validation context.
                annotation = net.sf.saxon.type.AnyType.getInstance();
                childValidator = new SkipValidator(getUnderlyingReceiver());
                childValidator.setValidationContext(getValidationContext());
            }
            if (!((object)childValidator is SkipValidator))
            {
                // The parent schema type must be a UserComplexType here; otherwise this cast
                // throws InvalidCastException.
                com.weldelia.schema.UserComplexType parentType = (com.weldelia.schema.UserComplexType) getSchemaType();
                // The derivation check runs only when the parent's language version is not 10 and
                // both the context-determined type and the actual type are present.
                if (parentType.getLanguageVersion() != 10)
                {
                    net.sf.saxon.type.SchemaType baseType = parentType.getContextDeterminedTypeForElement(elementCode);
                    net.sf.saxon.type.SchemaType actualType = childValidator.getSchemaType();
                    if (baseType != null && actualType != null)
                    {
                        try
                        {
                            config.checkTypeDerivationIsOK(actualType, baseType, 0);
                        }
                        catch (net.sf.saxon.type.SchemaException e)
                        {
                            net.sf.saxon.type.SchemaException e2 = e;
                            string msg = new StringBuilder().append("The governing type (").append(actualType.getDescription()).append(") of the ").append(net.sf.saxon.trans.Err.wrap(pool.getDisplayName(nameCode), 1)).append(" element which matches against a wildcard is not substitutable for the ").append("context-determined type of the element particle named ").append(pool.getDisplayName(nameCode)).append(" within the content model of type ").append(parentType.getDescription()).append(". ").append(e2.getMessage()).ToString();
                            net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(msg);
                            err.setConstraintReference(1, "cvc-complex-type", "5");
                            err.setSchemaType(getSchemaType());
                            reportValidationError(err, true, locationId);
                        }
                    }
                }
            }
            // annotation is returned through an as cast, so an annotation that is not a SchemaType
            // yields null.
            return annotation as net.sf.saxon.type.SchemaType;
        }
    }
}
