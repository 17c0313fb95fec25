namespace com.weldelia.schema.sdoc
{
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	using AxisInfo = net.sf.saxon.om.AxisInfo;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using StandardNames = net.sf.saxon.om.StandardNames;
	using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;
	using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
	using SchemaException = net.sf.saxon.type.SchemaException;

	/// <summary>
	/// An &lt;xsd:key>, &lt;xsd:keyRef>, or &lt;xsd:unique> element in the schema document.
	/// </summary>
	public class XSDIdentityConstraint : SchemaElement
	{
		private bool isRef;
		/// <summary>
		/// The name of the association (key, keyref or unique) </summary>
		private int constraintName;

		private IdentityConstraint identityConstraint = null;

		public XSDIdentityConstraint()
		{
			// no action
		}

		/// <summary>
		/// Get the relevant identity association definition
		/// </summary>
		/// <returns> the definition of the identity association, as a IdentityConstraintReference </returns>

		public virtual IdentityConstraintReference getIdentityConstraint()
		{
			EnterpriseConfiguration config = (EnterpriseConfiguration)getConfiguration();
			// A ref element yields a reference without a target, to be bound later by name; a
			// named one with no constraint built yields null.
			IdentityConstraintReference iar = new IdentityConstraintReference(constraintName, getFingerprint(), config, this);
			if (isRef)
			{
				return iar;
			}

			if (identityConstraint == null)
			{
				return null;
			}
			iar.setTarget(identityConstraint);
			return iar;
		}

		public override void prepareAttributes() //throws SchemaException
		{
			AttributeCollection atts = getAttributeList();
			string[] att;
			if (getFingerprint() == StandardNames.XS_KEYREF)
			{
				att = new string[]{"id", "name", "ref", "refer"};
				allowAttributes(atts, att);
			}
			else
			{
				att = new string[]{"id", "name", "ref"};
				allowAttributes(atts, att);
			}

			processId();

			checkMutuallyExclusiveAttributes("ref", "name");
			checkMutuallyExclusiveAttributes("ref", "refer");

			string refAtt = atts.getValue("", "ref");
			int nameCode;
			if (refAtt != null)
			{
				// Language version 10 means XSD 1.0, where ref is rejected; the error is reported
				// but processing continues as a reference.
				if (getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
				{
					error("The @ref attribute cannot be used on an integrity constraint unless XSD 1.1 is enabled");
				}
				nameCode = getFingerprint(refAtt, false);
				isRef = true;
			}
			else
			{
				string nameAtt = atts.getValue("", "name");
				if (nameAtt == null)
				{
					missingAttribute("name");
					// A placeholder name keeps processing going after a missing name so that later
					// checks can still report errors.
					nameAtt = "saxon-error-" + getLocalPart() + "-name";
				}
				nameCode = getNameCode(nameAtt, true);
				if (getFingerprint() == StandardNames.XS_KEYREF)
				{
					string referString = atts.getValue("", "refer");
					if (referString == null)
					{
						missingAttribute("refer");
						// Without refer no constraint object is made, so getIdentityConstraint
						// returns null and postValidate does nothing.
						return;
					}
					int refer;
					try
					{
						refer = getFingerprint(referString, false);
					}
					catch (SchemaException err)
					{
						// An unresolvable refer is bound to a placeholder name in the Saxon
						// namespace so the KeyRef can still be built and the error reported.
						refer = getNamePool().allocate("", NamespaceConstant.SAXON, "_nonexistent_key_definition_");
						error(err.Message);
					}
					identityConstraint = new KeyRef(refer);
				}
				else if (getFingerprint() == StandardNames.XS_UNIQUE)
				{
					identityConstraint = new Unique();
				}
				else
				{
					identityConstraint = new Key();
				}

				SingleNamespaceSchema sd = getSchema();
				identityConstraint.setConfiguration((EnterpriseConfiguration)getConfiguration());
				identityConstraint.setLocator(this);
				identityConstraint.setNameCode(nameCode);
				// The mask keeps the low 20 bits, the fingerprint part of the name code, so
				// duplicates are detected by name alone.
				if (sd.getIdentityConstraint(nameCode & 0xfffff) != null)
				{
					duplicate("identity constraint", nameAtt);
				}
				// The duplicate is still added after being reported, so compilation can go on to
				// find further errors.
				sd.addIdentityConstraint(identityConstraint);
			}
			// Also set for ref elements, where it names the constraint being referred to.
			constraintName = nameCode & 0xfffff;
		}

		/// <summary>
		/// Ask whether this identity constraint is a "ref" element (used as a pointer to the real one)
		/// </summary>
		public virtual bool isReference()
		{
			return isRef;
		}

		/// <summary>
		/// Get the fingerprint of this element's key definition
		/// </summary>

		public virtual int getConstraintFingerprint()
		{
			return constraintName;
		}

		/// <summary>
		/// Check validity of child elements in the light of choices made elsewhere
		/// </summary>
		public override void validate(SchemaCompiler compiler) //throws SchemaException
		{
			// allowed child elements are xs:annotation, xs:selector, xs:field
			// No attribute wildcard allowed, so we can simply check the children in turn

			bool foundAnnotation = false;
			bool foundSelector = false;
			bool foundField = false;

			AxisIterator iter = iterateAxis(AxisInfo.CHILD);
			while (true)
			{
				NodeInfo child = iter.next();
				if (child == null)
				{
					break;
				}
				switch (child.getFingerprint())
				{
					case StandardNames.XS_ANNOTATION:
						// Annotation must come first and at most once; later selector or field
						// children trigger the ordering error.
						if (foundAnnotation)
						{
							duplicateElement("annotation");
						}
						if (foundSelector || foundField)
						{
							mustBeFirstElement("annotation");
						}
						foundAnnotation = true;
						break;
					case StandardNames.XS_SELECTOR:
						if (foundField)
						{
							mustPrecede("selector", "field");
						}
						if (foundSelector)
						{
							duplicateElement("selector");
						}
						foundSelector = true;
						break;
					case StandardNames.XS_FIELD:
						// Any number of fields is allowed; only their presence is tracked.
						foundField = true;
						break;
					default:
						illegalElement(child);
						break;
				}
			}

			// A ref element takes its selector and fields from the referenced constraint, so it
			// must have none of its own.
			if (isRef)
			{
				if (foundSelector)
				{
					mutuallyExclusiveElementAndAttribute("selector", "ref");
				}
				if (foundField)
				{
					mutuallyExclusiveElementAndAttribute("field", "ref");
				}
			}
			else
			{
				if (!foundSelector)
				{
					missingChildElement("selector");
				}
				if (!foundField)
				{
					missingChildElement("field");
				}
			}
		}

		/// <summary>
		/// Complete any binding of schema components
		/// </summary>
		public override void postValidate(SchemaCompiler compiler) //throws SchemaException
		{
			// Ref elements and keyrefs missing refer have no constraint to fill in, so their
			// children are not bound here.
			if (identityConstraint == null)
			{
				return;
			}

			AxisIterator iter = iterateAxis(AxisInfo.CHILD);
			while (true)
			{
				NodeInfo child = iter.next();
				if (child == null)
				{
					break;
				}
				switch (child.getFingerprint())
				{
					case StandardNames.XS_ANNOTATION:
						// ignore it
						break;
					case StandardNames.XS_SELECTOR:
					{
						XSDFieldOrSelector sel = (XSDFieldOrSelector)child;
						IdentitySelector selector = sel.getIdentitySelector();
						// Children are visited in document order, so fields are added in the order
						// written, which sets the key's field order.
						identityConstraint.setSelector(selector);
						break;
					}
					case StandardNames.XS_FIELD:
					{
						XSDFieldOrSelector fld = (XSDFieldOrSelector)child;
						IdentityField field = fld.getIdentityField();
						identityConstraint.addField(field);
						break;
					}
				}
			}
		}
	}

}
