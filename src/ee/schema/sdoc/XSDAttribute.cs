/*
 * Reads one xs:attribute element of a schema document into an AttributeDecl (when @name is given),
 * an AttributeUse (for a local declaration or @ref), or both. prepareAttributes checks which
 * attributes are allowed and resolves the name's namespace from @form or @targetNamespace. It then
 * records the default or fixed value constraint, the type, @use and @inheritable. It also sets the
 * boolean flags that validate reads, so it must run first. validate checks the annotation and
 * simpleType children and links the declaration to an enclosing complex type. postValidate then
 * replaces the declaration's type with that of an inline simpleType child.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
using net.sf.saxon.z;


namespace com.weldelia.ee.schema.sdoc
{

	public class XSDAttribute : SchemaElement
	{
		private AttributeDecl attributeDecl;

		private AttributeUse attributeUse;

		/// <summary>
		/// Set by validate when an annotation child is seen; a second one is reported as a
		/// duplicate.
		/// </summary>
		private bool foundAnnotation;

		/// <summary>
		/// Set by validate when a simpleType child is seen. It catches duplicates and an annotation
		/// placed after the simpleType.
		/// </summary>
		private bool foundSimpleType;

		private bool typeSpecified;

		private bool isReference;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}
		
		[LineNumberTable(new byte[]
		{
			159, 179, 232, 48, 231, 69, 135, 103, 103, 103, 
			231, 71
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XSDAttribute() : base()
		{
			this.attributeDecl = null;
			this.attributeUse = null;
			this.foundAnnotation = false;
			this.foundSimpleType = false;
			this.typeSpecified = false;
			this.isReference = false;
		}

		[LineNumberTable(new byte[]
		{
			0, 103, 104, 127, 24, 104, 108, 98, 159, 58, 168, 188, 113, 99, 104, 144, 
			188, 177, 168, 104, 168, 108, 165, 230, 70, 113, 99, 116, 139, 114, 139, 208, 
			114, 99, 135, 124, 140, 110, 139, 114, 112, 172, 112, 119, 139, 141, 139, 223, 
			2, 226, 61, 98, 109, 167, 237, 69, 104, 118, 118, 113, 236, 69, 114, 103, 
			118, 140, 107, 110, 255, 5, 69, 226, 61, 98, 103, 141, 237, 69, 114, 114, 
			110, 104, 111, 136, 237, 69, 166, 114, 103, 127, 1, 144, 110, 104, 111, 136, 
			237, 69, 114, 99, 100, 107, 181, 103, 104, 112, 161, 223, 0, 226, 61, 98, 
			109, 129, 111, 104, 105, 48, 229, 70, 114, 103, 120, 114, 107, 135, 120, 115, 
			147, 107, 167, 159, 95, 99, 130, 99, 130, 99, 130, 114, 195, 104, 237, 69, 
			114, 100, 116, 139, 111, 104, 147, 104, 237, 73, 127, 8, 99, 104, 105, 105, 
			119, 195, 100, 104, 104, 141, 104, 237, 69
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void prepareAttributes()
		{
			AttributeCollection attributeCollection = this.getAttributeList();
			string[] allowedAttributes;
			// A top-level declaration allows six attributes and must have @name. A local one
			// additionally allows form, ref, targetNamespace and use.
			if (this.isTopLevel())
			{
				allowedAttributes = (new string[6]
				{
					"default",
					"fixed",
					"id",
					"inheritable",
					"name",
					"type"
				});
				allowAttributes(attributeCollection, allowedAttributes);
				this.requireAttribute(attributeCollection, "name");
			}
			else
			{
				allowedAttributes = (new string[10]
				{
					"default",
					"fixed",
					"form",
					"id",
					"inheritable",
					"name",
					"ref",
					"targetNamespace",
					"type",
					"use"
				});
				allowAttributes(attributeCollection, allowedAttributes);
			}
			this.isReference = attributeCollection.getValue("", "ref") != null;
			string form = attributeCollection.getValue("", "form");
			if (form != null)
			{
				if (this.isReference)
				{
					this.mutuallyExclusiveAttributes("form", "ref");
				}
				// An invalid @form is reported and treated as "qualified" so that the name can
				// still be resolved.
				if (!java.lang.String.instancehelper_equals(form, (object)"qualified") && !java.lang.String.instancehelper_equals(form, (object)"unqualified"))
				{
					this.invalidAttributeValue("form", form, "Must be 'qualified' or 'unqualified'");
					form = "qualified";
				}
			}
			else if (this.isTopLevel())
			{
				form = "qualified";
			}
			else
			{
				form = this.getXSDSchema().getAttributeFormDefault();
				if (form == null)
				{
					form = "unqualified";
				}
			}
			string targetNamespace = attributeCollection.getValue("", "targetNamespace");
			// These errors are reported but do not stop processing, so the local @targetNamespace
			// still takes part in choosing the name below.
			if (targetNamespace != null)
			{
				if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
				{
					this.error("The targetNamespace cannot be defined locally unless XSD 1.1 is enabled");
				}
				if (attributeCollection.getValue("", "name") == null)
				{
					this.error("If there is no @name then there must be no @targetNamespace");
				}
				this.checkMutuallyExclusiveAttributes("targetNamespace", "form");
			}
			string attributeValue = attributeCollection.getValue("", "name");
			StructuredQName structuredQName = null;
			if (attributeValue != null)
			{
				this.attributeDecl = new AttributeDecl((EnterpriseConfiguration)(object)this.getConfiguration(), this.isTopLevel());
				this.attributeDecl.setLocator(this);
				if (java.lang.String.instancehelper_equals(attributeValue, (object)"xmlns"))
				{
					this.error("The attribute name 'xmlns' is reserved");
				}
				// With both @name and @ref, the conflict is reported and the declaration is given
				// the name StandardNames.exq instead of resolving @name.
				if (attributeCollection.getValue("", "ref") != null)
				{
					this.mutuallyExclusiveAttributes("name", "ref");
					structuredQName = StandardNames.exq;
				}
				else
				{
					try
					{
						// A local @targetNamespace or a qualified form resolves the name with mode
						// 1; otherwise mode 2 is used. Example: a local attribute with no @form in
						// a schema without attributeFormDefault falls to "unqualified" and so uses
						// mode 2.
						if (targetNamespace != null || java.lang.String.instancehelper_equals("qualified", (object)form))
						{
							if (java.lang.String.instancehelper_equals(this.getXSDSchema().getTargetNamespace(), (object)"http://www.w3.org/2001/XMLSchema-instance"))
							{
								this.error("Attributes cannot be declared in the 'xsi:' namespace");
							}
							structuredQName = this.getComponentName(attributeValue, 1);
						}
						else
						{
							structuredQName = this.getComponentName(attributeValue, 2);
						}
						this.attributeDecl.setAttributeName(structuredQName);
					}
					catch (SchemaException x)
					{
						SchemaException ex = ByteCodeHelper.MapException<SchemaException>(x, (ByteCodeHelper.MapFlags)1);
					
						this.error(java.lang.Throwable.instancehelper_getMessage(ex));
						structuredQName = StandardNames.exq;
					}
				}
				this.attributeDecl.setAttributeName(structuredQName);
				// A local named declaration is wrapped in an AttributeUse that targets it. A
				// top-level declaration gets no AttributeUse at all.
				if (!this.isTopLevel())
				{
					this.attributeUse = new AttributeUse((EnterpriseConfiguration)(object)this.getConfiguration());
					this.attributeUse.setTargetComponentName(this.attributeDecl.getComponentName());
					this.attributeUse.setTarget(this.attributeDecl);
					this.attributeUse.setLocator(this);
				}
			}
			else if (!this.isReference)
			{
				this.error("Either the @name or the @ref attribute must be supplied");
			}
			attributeValue = attributeCollection.getValue("", "ref");
			if (attributeValue != null)
			{
				// @ref builds a fresh AttributeUse that names its target but holds no declaration
				// of its own. If @name was also present, this replaces the use created above.
				this.attributeUse = new AttributeUse((EnterpriseConfiguration)(object)this.getConfiguration());
				this.attributeUse.setLocator(this);
				try
				{
					structuredQName = this.getComponentName(attributeValue, 0);
					if (structuredQName.hasURI("http://www.w3.org/2001/XMLSchema-instance"))
					{
						// Referring to an attribute in the xsi namespace makes the configuration
						// load the built-in schema for that namespace, so the reference can be
						// resolved.
						this.getConfiguration().addSchemaForBuiltInNamespace("http://www.w3.org/2001/XMLSchema-instance");
					}
				}
				catch (SchemaException z)
				{
					SchemaException ex = ByteCodeHelper.MapException<SchemaException>(z, (ByteCodeHelper.MapFlags)1);
				
					structuredQName = StandardNames.exq;
					this.error(java.lang.Throwable.instancehelper_getMessage(ex));
				}
				this.attributeUse.setTargetComponentName(structuredQName);
			}
			attributeValue = attributeCollection.getValue("", "default");
			// structuredQName is null when neither @name nor @ref is present, and then there is
			// nothing to attach the default to. Defaults on xsi attributes are ignored.
			if (attributeValue != null && (structuredQName == null || !structuredQName.hasURI("http://www.w3.org/2001/XMLSchema-instance")))
			{
				// The constraint goes on the AttributeUse when one exists, so a local declaration
				// keeps it on the use and not on its AttributeDecl. A top-level one keeps it on
				// the declaration.
				ValueConstraint valueConstraint = new ValueConstraint(ValueConstraint.Variety.DEFAULT, attributeValue);
				if (this.attributeUse != null)
				{
					this.attributeUse.setValueConstraint(valueConstraint);
				}
				else if (this.attributeDecl != null)
				{
					this.attributeDecl.setValueConstraint(valueConstraint);
				}
			}
			this.processId();
			attributeValue = attributeCollection.getValue("", "fixed");
			if (attributeValue != null)
			{
				// The default/fixed conflict uses the same xsi exemption as the default handling
				// above. For an xsi attribute, both may appear without an error.
				if (attributeCollection.getValue("", "default") != null && (structuredQName == null || !structuredQName.hasURI("http://www.w3.org/2001/XMLSchema-instance")))
				{
					this.mutuallyExclusiveAttributes("fixed", "default");
				}
				ValueConstraint valueConstraint = new ValueConstraint(ValueConstraint.Variety.FIXED, attributeValue);
				if (this.attributeUse != null)
				{
					this.attributeUse.setValueConstraint(valueConstraint);
				}
				else if (this.attributeDecl != null)
				{
					this.attributeDecl.setValueConstraint(valueConstraint);
				}
			}
			attributeValue = attributeCollection.getValue("", "type");
			int fingerprint = -1;
			if (attributeValue == null)
			{
				// With no @type, the declaration starts as anySimpleType; postValidate may later
				// replace this with an inline simpleType.
				if (this.attributeDecl != null)
				{
					this.attributeDecl.setSimpleType(AnySimpleType.getInstance());
				}
			}
			else
			{
				this.typeSpecified = true;
				if (this.isReference)
				{
					this.mutuallyExclusiveAttributes("type", "ref");
					// These early returns skip @use, @inheritable and the namespace-resolver step
					// for this element.
					return;
				}
				try
				{
					fingerprint = this.getFingerprint(attributeValue, 0);
				}
				catch (SchemaException x)
				{
					SchemaException ex = ByteCodeHelper.MapException<SchemaException>(x, (ByteCodeHelper.MapFlags)1);
				
					this.error(java.lang.Throwable.instancehelper_getMessage(ex));
					return;
				}
				this.checkPermittedType(fingerprint, attributeValue, "an attribute type");
				if (this.attributeDecl != null)
				{
					this.attributeDecl.setTypeReference(new TypeReference(fingerprint, this.getSchema().getConfiguration(), this));
				}
			}
			attributeValue = attributeCollection.getValue("", "use");
			if (attributeValue != null)
			{
				int hasDefault = (attributeCollection.getValue("", "default") != null) ? 1 : 0;
				// A @default forces use to "optional". @fixed with "prohibited" is only rejected
				// when the language version is not 10. Both errors continue with "optional".
				// Example: default="1" use="required" reports the error and stores OPTIONAL.
				if (hasDefault != 0 && !java.lang.String.instancehelper_equals(attributeValue, (object)"optional"))
				{
					this.error("When @default is present, the @use attribute must have the value \"optional\"");
					attributeValue = "optional";
				}
				int hasFixed = (attributeCollection.getValue("", "fixed") != null) ? 1 : 0;
				if (hasFixed != 0 && java.lang.String.instancehelper_equals(attributeValue, (object)"prohibited") && this.getXSDSchema().getSchemaCompiler().getLanguageVersion() != 10)
				{
					this.error("When @fixed is present, the @use attribute must not have the value \"prohibited\"");
					attributeValue = "optional";
				}
				int use;
				switch (attributeValue)
				{
				case "required":
					use = AttributeUse.REQUIRED;
					break;
				case "optional":
					use = AttributeUse.OPTIONAL;
					break;
				case "prohibited":
					use = AttributeUse.PROHIBITED;
					break;
				default:
					this.invalidAttributeValue("use", attributeValue, "Must be required|optional|prohibited");
					use = AttributeUse.OPTIONAL;
					break;
				}
				// A top-level declaration has no AttributeUse, so the computed use value is
				// dropped there.
				if (this.attributeUse != null)
				{
					this.attributeUse.setUse((short)use);
				}
			}
			string inheritableValue = attributeCollection.getValue("", "inheritable");
			if (inheritableValue != null)
			{
				if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
				{
					this.error("The inheritable attribute cannot be used unless XSD 1.1 is enabled");
				}
				bool inheritable = this.parseBooleanAttribute("inheritable", inheritableValue);
				if (this.attributeUse != null)
				{
					this.attributeUse.setInheritable(inheritable ? 1 : 0);
				}
				if (this.attributeDecl != null)
				{
					this.attributeDecl.setInheritable(inheritable);
				}
			}
			if (attributeCollection.getValue("", "fixed") != null || attributeCollection.getValue("", "default") != null)
			{
				int keepNamespaces = 1;
				// A namespace resolver is kept for default or fixed values unless @type names a
				// type with fingerprint below 1024 whose built-in simple type is not
				// namespace-sensitive. Example: type="xs:string" drops it, while type="xs:QName"
				// keeps it. An inline simpleType leaves typeSpecified false, so the resolver is
				// kept.
				if (this.typeSpecified && fingerprint < 1024)
				{
					SchemaType schemaType = BuiltInType.getSchemaType(fingerprint);
					if (schemaType is SimpleType && !((SimpleType)schemaType).isNamespaceSensitive())
					{
						keepNamespaces = 0;
					}
				}
				if (keepNamespaces != 0)
				{
					NamespaceResolver namespaceResolver = this.makeNamespaceContext();
					if (this.attributeDecl != null)
					{
						this.attributeDecl.setNamespaceResolver(namespaceResolver);
					}
					if (this.attributeUse != null)
					{
						this.attributeUse.setNamespaceResolver(namespaceResolver);
					}
				}
			}
		}

		public virtual AttributeDecl getAttributeDeclaration()
		{
			return this.attributeDecl;
		}

		public virtual AttributeUse getAttributeUse()
		{
			return this.attributeUse;
		}

		[LineNumberTable(new byte[]
		{
			160, 214, 113, 118, 235, 69, 104, 136, 106, 104, 
			118, 226, 69, 136, 114, 104, 137, 104, 139, 104, 
			139, 105, 105, 104, 144, 104, 144, 104, 139, 137, 
			135, 133
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void validate(SchemaCompiler compiler)
		{
			string attributeValue = this.getAttributeValue("", "targetNamespace");
			// Only a local targetNamespace that differs from the schema's own target namespace
			// needs the extra check.
			if (attributeValue != null && !java.lang.String.instancehelper_equals(attributeValue, (object)this.getXSDSchema().getTargetNamespace()))
			{
				this.checkLocalTargetNamespace("attribute");
			}
			if (this.attributeDecl != null)
			{
				// Scans axis 0 and stops at the first XSDComplexType found. That type's complex
				// type becomes the declaration's container. If none is found, the container is
				// left unset.
				AxisIterator axisIterator = this.iterateAxis((byte)0);
				while (true)
				{
					NodeInfo nodeInfo;
					if ((nodeInfo = axisIterator.next()) != null)
					{
						if (!(nodeInfo is XSDComplexType))
						{
							continue;
						}
						this.attributeDecl.setContainingComplexType(((XSDComplexType)(object)nodeInfo).getComplexType());
					}
					break;
				}
			}
			AxisIterator children = this.iterateAxis((byte)3);
			while (true)
			{
				NodeImpl nodeImpl;
				if ((object)(nodeImpl = (NodeImpl)(object)children.next()) == null)
				{
					break;
				}
				int fingerprint = nodeImpl.getFingerprint();
				// The only allowed children are at most one annotation, which must come first, and
				// at most one simpleType, which cannot be combined with @type or @ref. Any other
				// element is reported as illegal.
				if (fingerprint != StandardNames.XS_ANNOTATION)
				{
					if (fingerprint != StandardNames.XS_SIMPLE_TYPE)
					{
						this.illegalElement(nodeImpl);
						continue;
					}
					if (this.typeSpecified)
					{
						this.mutuallyExclusiveElementAndAttribute("simpleType", "type");
					}
					if (this.isReference)
					{
						this.mutuallyExclusiveElementAndAttribute("simpleType", "ref");
					}
					if (this.foundSimpleType)
					{
						this.duplicateElement("simpleType");
					}
					this.foundSimpleType = true;
				}
				else
				{
					if (this.foundAnnotation)
					{
						this.duplicateElement("annotation");
					}
					if (this.foundSimpleType)
					{
						this.mustBeFirstElement("annotation");
					}
					this.foundAnnotation = true;
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			161, 15, 136, 114, 135, 112, 102, 102, 97, 120, 
			109, 114, 172, 133
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void postValidate(SchemaCompiler compiler)
		{
			AxisIterator axisIterator = this.iterateAxis((byte)3);
			while (true)
			{
				NodeImpl nodeImpl;
				if ((object)(nodeImpl = (NodeImpl)(object)axisIterator.next()) == null)
				{
					break;
				}
				int fingerprint = nodeImpl.getFingerprint();
				// Runs after the children have been processed. An inline simpleType replaces the
				// anySimpleType or @type reference set in prepareAttributes, and it is told which
				// declaration contains it. With no AttributeDecl, for example a pure @ref, the
				// child is ignored here.
				if (fingerprint == StandardNames.XS_SIMPLE_TYPE && this.attributeDecl != null)
				{
					SimpleTypeDefinition simpleTypeDefinition = ((XSDSimpleType)(object)nodeImpl).getSimpleTypeDefinition();
					TypeReference typeRef = new TypeReference(simpleTypeDefinition.getFingerprint(), this.getSchema().getConfiguration(), this);
					this.attributeDecl.setTypeReference(typeRef);
					simpleTypeDefinition.setContainingDeclaration(this.attributeDecl.getComponentName(), false);
					simpleTypeDefinition.setContextComponent(this.attributeDecl);
				}
			}
		}
		
		[HideFromJava]
		static XSDAttribute()
		{
			SchemaElement.__clinit();
		}
	}
}
