/*
 * Compiles xs:key, xs:unique and xs:keyref elements into identity constraints, or into references
 * to a constraint declared elsewhere through "ref". prepareAttributes decides between the two
 * forms. For a named definition it builds a Key, Unique or KeyRef object and registers it with the
 * schema. validate checks the order and presence of the selector, field and annotation children
 * against that choice. postValidate then fills the built constraint with the selector and fields
 * of those children. getIdentityConstraint wraps whichever form was prepared in a new reference
 * object on each call.
 */
using IKVM.Attributes;
using com.weldelia.ee.schema;
using javax.xml.transform;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using com.weldelia.config;
using j = java;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc{
	public class XSDIdentityConstraint : SchemaElement{

		private bool isRef;
		private StructuredQName constraintName;
		private IdentityConstraint identityConstraint;

		public XSDIdentityConstraint()
		{
			isRef = false;
			identityConstraint = null;
		}

		/// <summary>
		/// Returns null if no name was recorded, or if a definition failed to build a constraint
		/// (for example a keyref without refer). A ref form is returned with no target set.
		/// </summary>
		public virtual IdentityConstraintReference getIdentityConstraint()
		{
			if (constraintName == null) {
				return null;
			}
			IdentityConstraintReference identityConstraintReference = 
				new IdentityConstraintReference(constraintName, getFingerprint(), 
				                                (EnterpriseConfiguration) getConfiguration(), this);
			if (isRef) {
				return identityConstraintReference;
			}
			if (identityConstraint == null) {
				return null;
			}
			identityConstraintReference.setTarget(identityConstraint);
			return identityConstraintReference;
		}

		[Throws(new[]{"net.sf.saxon.type.SchemaException"})]
		public override void prepareAttributes()
		{
			AttributeCollection attList = getAttributeList();
			if (getFingerprint() == StandardNames.XS_KEYREF) {
				string[] allowedAttributes = new string[4] {"id", "name", "ref", "refer"};
				allowAttributes(attList, allowedAttributes);
			} else {
				string[] allowedAttributes = new string[3] {"id", "name", "ref"};
				allowAttributes(attList, allowedAttributes);
			}
			processId();
			// ref replaces both the name and, for a keyref, the refer attribute.
			checkMutuallyExclusiveAttributes("ref", "name");
			checkMutuallyExclusiveAttributes("ref", "refer");
			string value = attList.getValue("", "ref");
			StructuredQName name;
			if (value != null) {
				// A language version of 10 is reported as an error, since the message states that
				// ref needs XSD 1.1. Processing still continues as a reference.
				if (getXSDSchema().getSchemaCompiler().
					    getLanguageVersion() == 10)
				{
					error("The @ref attribute cannot be used on an integrity constraint unless XSD 1.1 is enabled");
				}
				name = getComponentName(value, 0);
				isRef = true;
				constraintName = name;
				return;
			}
			string nameValue = attList.getValue("", "name");
			if (nameValue == null) {
				missingAttribute("name");
				// Substitutes a synthetic name so compilation can go on, e.g. a nameless xs:key
				// becomes "saxon-error-key-name".
				nameValue = new j.lang.StringBuilder().append("saxon-error-").append(getLocalPart()).append("-name").toString();
			}
			name = getComponentName(nameValue, 1);
			if (getFingerprint() == StandardNames.XS_KEYREF) {
				value = attList.getValue("", "refer");
				if (value == null) {
					missingAttribute("refer");
					// Returns before any constraint is built, so postValidate and
					// getIdentityConstraint see a null constraint.
					return;
				}
				StructuredQName reference;
				try {
					reference = getComponentName(value, 0);
				} catch (SchemaException ex) {
					reference = StandardNames.exq;
					error(ex.getMessage());
				}
				identityConstraint = new KeyRef((EnterpriseConfiguration) getConfiguration(), reference);
			} else {
				identityConstraint = ((getFingerprint() != StandardNames.XS_UNIQUE) ? (new Key()) : (new Unique()));
			}
			SingleNamespaceSchema schema = getSchema();
			identityConstraint.setConfiguration((EnterpriseConfiguration) getConfiguration());
			identityConstraint.setLocator(this);
			identityConstraint.setConstraintName(name);
			// A clash is reported, but the new constraint is still added.
			if (schema.getIdentityConstraint(name) != null) {
				duplicate("identity constraint", nameValue);
			}
			schema.addIdentityConstraint(identityConstraint);
			constraintName = name;
		}

		public virtual bool isReference()
		{
			return isRef;
		}

		[Throws(new[]{"net.sf.saxon.type.SchemaException"})]
		public override void validate(SchemaCompiler schemaCompiler)
		{
			int seenAnnotation = 0;
			int seenSelector = 0;
			int seenField = 0;
			AxisIterator axisIterator = iterateAxis(AxisInfo.CHILD);
			NodeImpl nodeImpl;
			while ((nodeImpl = (NodeImpl) axisIterator.next()) != null) {
				switch (nodeImpl.getFingerprint()) {
				default:
					illegalElement(nodeImpl);
					break;
				case StandardNames.XS_FIELD:
					seenField = 1;
					break;
				case StandardNames.XS_SELECTOR:
					// The selector must come before every field, and at most one selector is
					// allowed; fields may repeat.
					if (seenField != 0) {
						mustPrecede("selector", "field");
					}
					if (seenSelector != 0) {
						duplicateElement("selector");
					}
					seenSelector = 1;
					break;
				case StandardNames.XS_ANNOTATION:
					if (seenAnnotation != 0) {
						duplicateElement("annotation");
					}
					if (seenSelector != 0 || seenField != 0) {
						mustBeFirstElement("annotation");
					}
					seenAnnotation = 1;
					break;
				}
			}
			// A reference takes its selector and fields from its target, so it must declare none.
			// A definition needs both.
			if (isRef) {
				if (seenSelector != 0) {
					mutuallyExclusiveElementAndAttribute("selector", "ref");
				}
				if (seenField != 0) {
					mutuallyExclusiveElementAndAttribute("field", "ref");
				}
			} else {
				if (seenSelector == 0) {
					missingChildElement("selector");
				}
				if (seenField == 0) {
					missingChildElement("field");
				}
			}
		}

		[Throws(new[]{"net.sf.saxon.type.SchemaException"})]
		public override void postValidate(SchemaCompiler schemaCompiler)
		{
			// Skips references and definitions that failed to build a constraint.
			if (identityConstraint == null) {
				return;
			}
			AxisIterator axisIterator = iterateAxis(AxisInfo.CHILD);
			NodeImpl nodeImpl;
			while ((nodeImpl = (NodeImpl) axisIterator.next()) != null) {
				switch (nodeImpl.getFingerprint()) {
				default:
					continue;
				case StandardNames.XS_SELECTOR:
				{
					IdentitySelector identitySelector = ((XSDFieldOrSelector) nodeImpl).getIdentitySelector();
					identityConstraint.setSelector(identitySelector);
					break;
				}
				case StandardNames.XS_FIELD:
				{
					IdentityField identityField = ((XSDFieldOrSelector) nodeImpl).getIdentityField();
					// Fields are appended in document order, which sets the order of the
					// constraint's fields.
					identityConstraint.addField(identityField);
					break;
				}
				}
			}
		}
	}
}
