/*
 * Turns an element declaration in a schema document into an ElementDecl, an ElementParticle, or
 * both, then checks and attaches its children. prepareAttributes handles the attributes. Named
 * declarations get a declaration, and local ones also get a particle that points to it. A
 * reference gets only a particle, and error cases get placeholders named after the source line.
 * validate checks which children are allowed, their order, and their conflicts with @ref and
 * @type. postValidate then attaches inline types, type alternatives and identity constraints to
 * the declaration. The fields set in prepareAttributes are read by both later passes, so it must
 * run first.
 */
using System;
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.tree;
using net.sf.saxon.type;
using net.sf.saxon.value;
using javax.xml.transform;
namespace com.weldelia.sdoc
{
	public class XSDElement : com.weldelia.sdoc.SchemaElement
	{
		private bool foundTypeReference;

		private bool isReference;

		private com.weldelia.schema.ElementDecl element;

		/// <summary>
		/// Created only for local declarations and references. It stays null for top-level named
		/// declarations.
		/// </summary>
		private com.weldelia.schema.ElementParticle elementParticle;

		private int elementNameCode;

		private static readonly int[][] stateTerms;

		private static readonly int[][] stateTargets;

		private static readonly int[] state0terms;

		private static readonly int[] state0targets;

		private static readonly int[] state1terms;

		private static readonly int[] state1targets;

		private static readonly int[] state2terms;

		private static readonly int[] state2targets;

		private static readonly int[] state3terms;

		private static readonly int[] state3targets;

		private static readonly int[] state4terms;

		private static readonly int[] state4targets;

		public XSDElement()
		{
			this.foundTypeReference = false;
			this.isReference = false;
			this.element = null;
			this.elementParticle = null;
		}

		public virtual int getElementNameCode()
		{
			return this.elementNameCode;
		}

		public virtual com.weldelia.schema.ElementParticle getElementParticle()
		{
			return this.elementParticle;
		}

		public override void prepareAttributes()
		{
			// Top-level and local declarations allow different attribute sets, and @name is
			// required only at top level.
			com.weldelia.schema.SingleNamespaceSchema schema = this.getSchema();
			net.sf.saxon.om.AttributeCollection attributeList = this.getAttributeList();
			this.isReference = attributeList.getValue("", "ref") != null;
			if (this.isTopLevel())
			{
				string[] nameArray = new string[]
				{
					"abstract",
					"block",
					"default",
					"final",
					"fixed",
					"id",
					"name",
					"nillable",
					"substitutionGroup",
					"type"
				};
				this.allowAttributes(attributeList, nameArray);
				this.requireAttribute(attributeList, "name");
			}
			else
			{
				string[] nameArray = new string[]
				{
					"block",
					"default",
					"fixed",
					"form",
					"id",
					"maxOccurs",
					"minOccurs",
					"name",
					"nillable",
					"ref",
					"targetNamespace",
					"type"
				};
				this.allowAttributes(attributeList, nameArray);
			}
			string form;
			// Resolution order for form: an explicit value, then "qualified" at top level, then
			// the schema's elementFormDefault, then "unqualified". For example, a local element in
			// a schema without elementFormDefault ends as "unqualified". An invalid explicit value
			// is reported but kept, and it then counts as unqualified at 280.
			if ((form = attributeList.getValue("", "form")) != null)
			{
				if (form != "qualified")
				{
					if (form != "unqualified")
					{
						this.invalidAttributeValue("form", form, "Must be 'qualified' or 'unqualified'");
					}
				}
			}
			else if (this.isTopLevel())
			{
				form = "qualified";
			}
			else if ((form = this.getXSDSchema().getElementFormDefault()) == null)
			{
				form = "unqualified";
			}
			string targetNamespace = attributeList.getValue("", "targetNamespace");
			if (targetNamespace != null)
			{
				// A local targetNamespace is rejected under XSD 1.0, rejected without @name, and
				// not allowed alongside @form.
				if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == net.sf.saxon.Configuration.XSD10)
				{
					this.error("The targetNamespace cannot be defined locally unless XSDL 1.1 is enabled");
				}
				if (attributeList.getValue("", "name") == null)
				{
					this.error("If there is no @name then there must be no @targetNamespace");
				}
				this.checkMutuallyExclusiveAttributes("targetNamespace", "form");
			}
			string name;
			int nameCode;
			if ((name = attributeList.getValue("", "name")) != null)
			{
				this.element = new com.weldelia.schema.ElementDecl((com.weldelia.config.EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), this);
				this.element.setNamespaceResolver(new net.sf.saxon.om.InscopeNamespaceResolver(this));
				try
				{
					// An explicit targetNamespace forces the qualified lookup mode even when form
					// is unqualified.
					if (targetNamespace != null || "qualified" == form)
					{
						nameCode = this.getNameCode(name, 1);
					}
					else
					{
						nameCode = this.getNameCode(name, 2);
					}
				}
				catch (net.sf.saxon.type.SchemaException se)
				{
					// When the name cannot be resolved, 574 is used so that the declaration still
					// carries a name code and processing continues after the error.
					nameCode = 574;
					this.error(se.getMessage());
				}
				this.elementNameCode = nameCode;
				this.element.setNameCode(nameCode);
				// A named local declaration gets a particle that points at its own declaration,
				// and the particle is registered as a schema component.
				if (!this.isTopLevel())
				{
					this.elementParticle = new com.weldelia.schema.ElementParticle((com.weldelia.config.EnterpriseConfiguration)this.getConfiguration(), this);
					this.elementParticle.setNameCode(nameCode);
					this.elementParticle.setReference(this.element);
					schema.addComponent(this.elementParticle);
				}
			}
			else if (!this.isReference)
			{
				this.error("Either the @name or the @ref attribute must be supplied");
			}
			string reference;
			if ((reference = attributeList.getValue("", "ref")) != null)
			{
				// If resolving @ref fails, the particle is still built and registered with name
				// code -1, and elementNameCode keeps whatever it held before.
				nameCode = -1;
				try
				{
					nameCode = this.getNameCode(reference, 0);
					this.elementNameCode = nameCode;
				}
				catch (net.sf.saxon.type.SchemaException se)
				{
					this.error(se.getMessage());
				}
				// Unlike the named case, this particle gets no setReference, because there is no
				// local declaration to point to.
				this.elementParticle = new com.weldelia.schema.ElementParticle((com.weldelia.config.EnterpriseConfiguration)this.getConfiguration(), this);
				this.elementParticle.setNameCode(nameCode);
				schema.addComponent(this.elementParticle);
				// Each of these attributes conflicts with @ref. The checks run even when @name was
				// also given, which has already produced a particle at 298.
				this.checkMutuallyExclusiveAttributes("ref", "name");
				this.checkMutuallyExclusiveAttributes("ref", "block");
				this.checkMutuallyExclusiveAttributes("ref", "default");
				this.checkMutuallyExclusiveAttributes("ref", "fixed");
				this.checkMutuallyExclusiveAttributes("ref", "form");
				this.checkMutuallyExclusiveAttributes("ref", "nillable");
				this.checkMutuallyExclusiveAttributes("ref", "type");
			}
			// A top-level declaration without @name gets a placeholder name such as
			// "unnamed-error-element-at-line-12", so that later stages have a declaration to work
			// with.
			if (this.element == null && this.isTopLevel())
			{
				this.element = new com.weldelia.schema.ElementDecl((com.weldelia.config.EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), this);
				this.element.setNamespaceResolver(new net.sf.saxon.om.InscopeNamespaceResolver(this));
				this.element.setNameCode(this.getNamePool().allocate("", "", "unnamed-error-element-at-line-" + this.getLineNumber()));
			}
			// A local declaration with neither @name nor @ref gets a placeholder declaration and
			// particle that share one name code. This particle is not added to the schema.
			if (this.elementParticle == null && !this.isTopLevel())
			{
				this.element = new com.weldelia.schema.ElementDecl((com.weldelia.config.EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), this);
				this.element.setNamespaceResolver(new net.sf.saxon.om.InscopeNamespaceResolver(this));
				int errorNameCode = this.getNamePool().allocate("", "", "unnamed-error-element-at-line-" + this.getLineNumber());
				this.element.setNameCode(errorNameCode);
				this.elementParticle = new com.weldelia.schema.ElementParticle((com.weldelia.config.EnterpriseConfiguration)this.getConfiguration(), this);
				this.elementParticle.setNameCode(errorNameCode);
			}
			this.processId();
			// This block is skipped only for a local reference without @name, whose properties
			// come from the referenced declaration.
			if (this.element != null)
			{
				string attributeValue;
				if ((attributeValue = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(attributeList.getValue("", "abstract")))) != null)
				{
					if (attributeValue == "false" || attributeValue == "0")
					{
						this.element.setAbstract(false);
					}
					else if (attributeValue == "true" || attributeValue == "1")
					{
						this.element.setAbstract(true);
					}
					else
					{
						this.invalidAttributeValue("abstract", attributeValue, "Must be true(1) or false(0)");
					}
				}
				// Without @block, the schema-wide blockDefault applies. Otherwise the token list
				// is parsed against the mask 19.
				if ((attributeValue = attributeList.getValue("", "block")) == null)
				{
					if (this.element != null)
					{
						this.element.setBlock(this.getXSDSchema().getBlockDefault());
					}
				}
				else
				{
					int block = this.parseFinalOrBlock("block", attributeValue, 19);
					this.element.setBlock(block);
				}
				if ((attributeValue = attributeList.getValue("", "default")) != null)
				{
					this.element.setDefaultValue(attributeValue);
				}
				// Without @final, the schema-wide finalDefault applies. Otherwise the tokens are
				// parsed against the mask 3.
				if ((attributeValue = attributeList.getValue("", "final")) == null)
				{
					if (this.element != null)
					{
						this.element.setFinalProhibitions(this.getXSDSchema().getFinalDefault());
					}
				}
				else
				{
					int finalProhibitions = this.parseFinalOrBlock("final", attributeValue, 3);
					this.element.setFinalProhibitions(finalProhibitions);
				}
				if ((attributeValue = attributeList.getValue("", "fixed")) != null)
				{
					// When both are present, the default value has already been stored above, and
					// the fixed value is reported and not stored.
					if (attributeList.getValue("", "default") != null)
					{
						this.mutuallyExclusiveAttributes("default", "fixed");
					}
					else
					{
						this.element.setFixedValue(net.sf.saxon.value.StringValue.makeStringValue(java.lang.CharSequence.Cast(attributeValue)));
					}
				}
				if ((attributeValue = attributeList.getValue("", "substitutionGroup")) != null)
				{
					// The value is a whitespace-separated list. A token that fails to resolve is
					// reported, and the remaining tokens are still added, so "a:x b:y" yields two
					// heads when both resolve.
					java.util.StringTokenizer tokenizer = new java.util.StringTokenizer(attributeValue, " \t\r\n");
					while (tokenizer.hasMoreTokens())
					{
						string token = tokenizer.nextToken();
						try
						{
							int headNameCode = this.getNameCode(token, 0);
							this.element.addSubstitutionGroupHead(headNameCode);
						}
						catch (net.sf.saxon.type.SchemaException se)
						{
							this.error(se.getMessage());
						}
					}
				}
				if ((attributeValue = attributeList.getValue("", "type")) != null)
				{
					this.foundTypeReference = true;
					try
					{
						// checkPermittedType reports a type that cannot be used for an element.
						// The reference is then stored unresolved and its target is set later.
						int fingerprint = this.getFingerprint(attributeValue, 0);
						this.checkPermittedType(fingerprint, attributeValue, "an element type");
						com.weldelia.schema.TypeReference typeReference = new com.weldelia.schema.TypeReference(fingerprint, this.element.getConfiguration(), this);
						this.element.setTypeReference(typeReference);
					}
					catch (net.sf.saxon.type.SchemaException se)
					{
						this.error(se.getMessage());
					}
				}
				if ((attributeValue = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(attributeList.getValue("", "nillable")))) != null)
				{
					// "false" or "0" leaves nillable untouched rather than calling
					// setNillable(false).
					if (attributeValue == "true" || attributeValue == "1")
					{
						this.element.setNillable(true);
					}
					else if (attributeValue != "false" && attributeValue != "0")
					{
						this.invalidAttributeValue("nillable", attributeValue, "Must be true(1) or false(0)");
					}
				}
			}
			if (this.elementParticle != null)
			{
				string minOccursValue = attributeList.getValue("", "minOccurs");
				// When minOccurs is absent, this default of 1 is used only for the comparison at
				// 463. The particle's own value is not set.
				int minOccurs = 1;
				if (minOccursValue != null)
				{
					minOccurs = this.processMinOccurs(minOccursValue);
					this.elementParticle.setMinOccurs(minOccurs);
				}
				string maxOccursValue;
				int maxOccurs;
				if ((maxOccursValue = attributeList.getValue("", "maxOccurs")) != null)
				{
					maxOccurs = this.processMaxOccurs(maxOccursValue);
					// A negative result from processMaxOccurs skips the comparison, and -1 is
					// treated at 481 as having no upper bound. For example, minOccurs=3 with
					// maxOccurs=2 is reported.
					if (maxOccurs >= 0 && maxOccurs < minOccurs)
					{
						this.error("maxOccurs is less than minOccurs");
					}
					this.elementParticle.setMaxOccurs(maxOccurs);
				}
				else
				{
					// With no maxOccurs attribute, the maximum is 1, so minOccurs=3 without
					// maxOccurs is reported below.
					if (minOccurs > 0)
					{
						this.elementParticle.setMaxOccurs(1);
					}
					else
					{
						this.elementParticle.setMaxOccurs(1);
					}
					if ((maxOccurs = this.elementParticle.getMaxOccurs()) != -1 && this.elementParticle.getMinOccurs() > maxOccurs)
					{
						this.error("maxOccurs must not be less than minOccurs");
					}
				}
			}
		}

		public virtual com.weldelia.schema.ElementDecl getElementDeclaration()
		{
			return this.element;
		}

		/// <summary>
		/// This is the second pass. It checks context, the order of children, and conflicts with
		/// attributes that were recorded in prepareAttributes.
		/// </summary>
		public override void validate(com.weldelia.schema.SchemaCompiler compiler)
		{
			net.sf.saxon.om.AxisIterator iterator;
			if (this.getAttributeValue("", "targetNamespace") != null)
			{
				// The error text ties a local targetNamespace to an enclosing xs:restriction. The
				// check looks on axis 0 for a node matching the name test 614.
				iterator = this.iterateAxis(0, new net.sf.saxon.pattern.NameTest(1, 614, this.getNamePool()));
				if (iterator.next() == null)
				{
					this.error("A local targetNamespace is allowed only for an element declared within an xs:restriction");
				}
			}
			checkContentModel(com.weldelia.sdoc.XSDElement.stateTerms, com.weldelia.sdoc.XSDElement.stateTargets);
			if (this.element != null)
			{
				// The walk stops at the first XSDComplexType on axis 0 and records its type as the
				// containing type.
				iterator = this.iterateAxis(0);
				net.sf.saxon.om.NodeInfo nodeInfo;
				while ((nodeInfo = (net.sf.saxon.om.NodeInfo)iterator.next()) != null)
				{
					if (nodeInfo is com.weldelia.sdoc.XSDComplexType)
					{
						this.element.setContainingComplexType(((com.weldelia.sdoc.XSDComplexType)nodeInfo).getComplexType());
						break;
					}
				}
			}
			// A missing test on an alternative is reported only when another alternative follows,
			// so the last one may omit it. With three alternatives where the first lacks a test,
			// the error is raised on the first when the second is seen.
			com.weldelia.sdoc.XSDAlternative previousAlternative = null;
			net.sf.saxon.om.AxisIterator childIterator = this.iterateAxis(3);
			while (true)
			{
				net.sf.saxon.om.NodeInfo child;
				if ((child = (net.sf.saxon.om.NodeInfo)childIterator.next()) == null)
				{
					break;
				}
				string localName = child.getLocalPart();
				switch (child.getFingerprint())
				{
				case 577:
					if (this.isReference)
					{
						this.mutuallyExclusiveElementAndAttribute("alternative", "ref");
					}
					if (compiler.getLanguageVersion() == net.sf.saxon.Configuration.XSD10)
					{
						this.error("Conditional Type Assignment requires XML Schema 1.1 to be enabled");
						// The return stops the check of all remaining children, not just this one.
						return;
					}
					if (previousAlternative != null && previousAlternative.getTypeAlternative().getCondition() == null)
					{
						previousAlternative.error("The test attribute is required on all alternatives except the last");
					}
					previousAlternative = (com.weldelia.sdoc.XSDAlternative)child;
					break;
				// Fingerprint 578 is accepted without further checks.
				case 578:
					break;
				case 588:
					if (this.isReference)
					{
						this.mutuallyExclusiveElementAndAttribute("complexType", "ref");
					}
					if (this.foundTypeReference)
					{
						this.mutuallyExclusiveElementAndAttribute("complexType", "type");
					}
					break;
				// These three fingerprints are cast to XSDIdentityConstraint in postValidate, and
				// here they conflict only with @ref.
				case 599:
				case 600:
				case 623:
					if (this.isReference)
					{
						this.mutuallyExclusiveElementAndAttribute(localName, "ref");
					}
					break;
				case 619:
					if (this.isReference)
					{
						this.mutuallyExclusiveElementAndAttribute("simpleType", "ref");
					}
					if (this.foundTypeReference)
					{
						this.mutuallyExclusiveElementAndAttribute("simpleType", "type");
					}
					break;
				default:
					// Any fingerprint not listed above is reported as an illegal child.
					this.illegalElement(child);
					break;
				}
			}
		}

		protected internal override bool isFinalState(int state)
		{
			// Every state may end the content, so any prefix allowed by the tables is complete,
			// including no children at all.
			return state == 0 || state == 1 || state == 2 || state == 3 || state == 4;
		}

		public override void postValidate(com.weldelia.schema.SchemaCompiler compiler)
		{
			// Besides skipping references, this return protects the rest of the method, since
			// element is non-null on every other path.
			if (this.isReference)
			{
				return;
			}
			com.weldelia.schema.TypeAlternative typeAlternative = null;
			net.sf.saxon.om.AxisIterator iterator = this.iterateAxis(3);
			while (true)
			{
				net.sf.saxon.om.NodeInfo nodeInfo;
				if ((nodeInfo = (net.sf.saxon.om.NodeInfo)iterator.next()) == null)
				{
					break;
				}
				switch (nodeInfo.getFingerprint())
				{
				case 577:
				{
					// Each alternative is added in document order, and the variable ends holding
					// the last one for the check below.
					typeAlternative = ((com.weldelia.sdoc.XSDAlternative)nodeInfo).getTypeAlternative();
					this.element.addTypeAlternative(typeAlternative);
					break;
				}
				case 588:
				{
					com.weldelia.schema.UserComplexType complexType = ((com.weldelia.sdoc.XSDComplexType)nodeInfo).getComplexType();
					// An inline complex type becomes a reference that is already resolved to that
					// type, and the type records this declaration's name code as its container.
					com.weldelia.schema.TypeReference typeReference = new com.weldelia.schema.TypeReference(complexType.getFingerprint(), this.element.getConfiguration(), (com.weldelia.sdoc.XSDComplexType)nodeInfo);
					typeReference.setTarget(complexType);
					this.element.setTypeReference(typeReference);
					complexType.setContainingDeclaration(this.elementNameCode, true);
					break;
				}
				case 619:
				{
					SimpleTypeDefinition simpleTypeDefinition = ((com.weldelia.sdoc.XSDSimpleType)nodeInfo).getSimpleTypeDefinition();
					// An inline simple type is handled the same way as the complex type above.
					com.weldelia.schema.TypeReference typeReference = new com.weldelia.schema.TypeReference(simpleTypeDefinition.getFingerprint(), this.element.getConfiguration(), (com.weldelia.sdoc.XSDSimpleType)nodeInfo);
					typeReference.setTarget(simpleTypeDefinition);
					this.element.setTypeReference(typeReference);
					simpleTypeDefinition.setContainingDeclaration(this.elementNameCode, true);
					break;
				}
				case 599:
				case 600:
				case 623:
				{
					// Identity constraints are added to the declaration in document order.
					com.weldelia.schema.IdentityConstraint identityConstraint = ((com.weldelia.sdoc.XSDIdentityConstraint)nodeInfo).getIdentityConstraint();
					this.element.addIdentityConstraint(identityConstraint);
					break;
				}
				}
			}
			// When the last alternative has a test, a default alternative with the declaration
			// type is added after it.
			if (typeAlternative != null && typeAlternative.getCondition() != null)
			{
				com.weldelia.config.EnterpriseConfiguration configuration = (com.weldelia.config.EnterpriseConfiguration)this.getConfiguration();
				typeAlternative = new com.weldelia.schema.TypeAlternative(configuration, (net.sf.saxon.sxpath.XPathExpression)null, (string)null);
				typeAlternative.setTypeReference(new com.weldelia.schema.TypeReference(this.element.getTypeFingerprint(), configuration, this.element));
				this.element.addTypeAlternative(typeAlternative);
			}
		}

		static XSDElement()
		{
			// State 0 takes 578 to state 1, 619 or 588 to state 2, 599, 600 or 623 to state 3, and
			// 577 to state 4. So the order is an optional 578, then at most one inline type, then
			// repeated 577 alternatives, then repeated identity constraints. For example, 578,
			// 588, 577, 577, 600 walks 0→1→2→4→4→3. Once state 3 is reached, only identity
			// constraints are accepted.
			XSDElement.state0terms = new int[] { 578, 619, 599, 588, 600, 623, 577 };
			XSDElement.state0targets = new int[] { 1, 2, 3, 2, 3, 3, 4 };
			XSDElement.state1terms = new int[] { 619, 599, 588, 600, 623, 577 };
			XSDElement.state1targets = new int[] { 2, 3, 2, 3, 3, 4 };
			XSDElement.state2terms = new int[] { 599, 600, 623, 577 };
			XSDElement.state2targets = new int[] { 3, 3, 3, 4 };
			XSDElement.state3terms = new int[] { 599, 600, 623 };
			XSDElement.state3targets = new int[] { 3, 3, 3 };
			XSDElement.state4terms = new int[] { 599, 600, 623, 577 };
			XSDElement.state4targets = new int[] { 3, 3, 3, 4 };
			XSDElement.stateTerms = new int[][]
			{
				XSDElement.state0terms,
				XSDElement.state1terms,
				XSDElement.state2terms,
				XSDElement.state3terms,
				XSDElement.state4terms
			};
			XSDElement.stateTargets = new int[][]
			{
				XSDElement.state0targets,
				XSDElement.state1targets,
				XSDElement.state2targets,
				XSDElement.state3targets,
				XSDElement.state4targets
			};
		}
	}
}
