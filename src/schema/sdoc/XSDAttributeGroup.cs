/*
 * Compiles an xs:attributeGroup element, which is either a top-level named definition or a local
 * ref. prepareAttributes decides which from isTopLevel, building an AttributeGroupDecl for a
 * definition or an AttributeGroupReference for a ref. validate checks the children against the
 * state tables set up in the static constructor, and postValidate then copies wildcards, attribute
 * uses and nested references into the declaration. When the parent is xs:redefine, postValidate
 * also links the new declaration to the group it replaces, renaming the target of any
 * self-reference through patchUpSelfReferences, and registers the declaration in the redefined
 * schema.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using com.weldelia.config;
using IO = java.io;
using JU = java.util;
using System.Runtime.CompilerServices;
namespace com.weldelia.schema.sdoc
{
	public class XSDAttributeGroup : SchemaElement
	{
		/// <summary>
		/// Set in prepareAttributes when the parent is an XSDRedefine; postValidate uses it to
		/// decide whether to run the redefinition steps.
		/// </summary>
		private bool isRedefinition;
		/// <summary>
		/// Only one of these two is built, depending on whether the element is top-level; the other
		/// stays null.
		/// </summary>
		private AttributeGroupDecl attributeGroupDecl;
		private AttributeGroupReference attributeGroupReference;
		private bool isRef;
		/// <summary>
		/// Per-state tables for checkContentModel: stateTerms[i] and stateTargets[i] belong to
		/// state i, and each terms array has the same length as its targets array.
		/// </summary>
		private static readonly int[] states0terms;
		private static readonly int[] states0targets;
		private static readonly int[] states1terms;
		private static readonly int[] states1targets;
		private static readonly int[] states2terms;
		private static readonly int[] states2targets;
		private static readonly int[] states3terms;
		private static readonly int[] states3targets;
		private static readonly int[][] stateTerms;
		private static readonly int[][] stateTargets;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void EmptyAttributeGroupHook()
		{
		}

		[LineNumberTable(new byte[] { 159, 186, 232, 50, 231, 69, 167, 231, 71 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XSDAttributeGroup()
		{
			this.attributeGroupDecl = null;
			this.attributeGroupReference = null;
			this.isRef = false;
		}

		public virtual AttributeGroupReference getAttributeGroupReference()
		{
			return this.attributeGroupReference;
		}

		[LineNumberTable(new byte[]
		{
			160, 155, 103, 113, 113, 98, 127, 3, 109, 99,
			255, 45, 73, 109, 104, 112, 127, 7, 114, 104,
			99, 223, 45, 105, 111, 104, 167, 145, 101
		})]
		[Signature("(Ljava/util/List<Lcom/weldelia/schema/AttributeGroupReference;>;ILcom/weldelia/sc" +
			"hema/AttributeGroupDecl;Lcom/weldelia/schema/SchemaCompiler;)Lcom/weldelia/schema/AttributeG" +
			"roupDecl;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private AttributeGroupDecl patchUpSelfReferences(JU.List refs, int fingerprint, AttributeGroupDecl chameleon, SchemaCompiler compiler)
		{
			SingleNamespaceSchema schema = getSchema();
			// Both schemas come from the XSDRedefine parent, so the cast throws if this runs under
			// any other parent; postValidate calls it only when isRedefinition is set.
			SingleNamespaceSchema targetSchema = ((XSDRedefine)this.getParent()).getRedefinedSchema();
			SingleNamespaceSchema externalSchema = ((XSDRedefine)this.getParent()).getExternalSchema();
			// result starts as the group passed in, which is null on the call from postValidate,
			// so there only a second matching reference in the list reports the more-than-one
			// error; in a recursive call it is already non-null, so any match reports it.
			AttributeGroupDecl result = chameleon;
			JU.Iterator iter = refs.iterator();
			while (iter.hasNext())
			{
				AttributeGroupReference reference = (AttributeGroupReference)iter.next();
				if (reference.getFingerprint() != fingerprint)
				{
					continue;
				}
				if (result != null)
				{
					this.error(new java.lang.StringBuilder().append("Redefined attribute group ").append(net.sf.saxon.trans.Err.wrap(targetSchema.getNamePool().getDisplayName(fingerprint))).append(" contains more than one reference to itself").toString());
				}
				string targetNamespace = getXSDSchema().getTargetNamespace();
				net.sf.saxon.om.NamePool pool = this.getNamePool();
				string localName = pool.getLocalName(reference.getFingerprint());
				// Builds a new local name for the original group from the reference's local name
				// and hash code, for example local name attrs and hash code 4711 give attrs_4711.
				// The name is allocated with an empty prefix in this document's target namespace.
				string uniqueName = new java.lang.StringBuilder().append(localName).append('_').append(reference.hashCode()).toString();
				int nameCode = pool.allocate("", targetNamespace, uniqueName);
				// Looks up the original group by the old fingerprint in the external schema; if it
				// is missing, the error is reported and the method returns the chameleon argument
				// unchanged.
				result = externalSchema.getAttributeGroup(fingerprint);
				if (result == null)
				{
					this.error(new java.lang.StringBuilder().append("Attribute group ").append(net.sf.saxon.trans.Err.wrap(schema.getNamePool().getDisplayName(fingerprint))).append(" is not defined in the schema being redefined").toString());
					return chameleon;
				}
				this.checkImmediateRedefinition(result, compiler);
				// Points the self-reference at the new name and renames the original group to
				// match, so the redefinition and the original can both sit in the target schema
				// under different names; the reference takes the masked name code and the group
				// takes the full code.
				reference.setFingerprint(nameCode & 1048575);
				result.setNameCode(nameCode);
				targetSchema.addAttributeGroup(result);
				// Recurses into the original group's own references with the old fingerprint, so
				// each group in a chain of redefinitions gets renamed; the group returned becomes
				// result.
				result = this.patchUpSelfReferences(result.getLocalAttributeGroupReferences(), fingerprint, result, compiler);
			}
			return result;
		}

		[LineNumberTable(new byte[] { 160, 204, 157, 204 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkImmediateRedefinition(AttributeGroupDecl originalGroup, SchemaCompiler compiler)
		{
			// A mismatch between the two schema document URIs only produces a warning, and
			// compilation continues.
			if (!java.lang.String.instancehelper_equals(((XSDRedefine)this.getParent()).getExternalSchemaDocumentURI(), (object)originalGroup.getSchemaDocumentURI()))
			{
				compiler.warning("The redefined attribute group was found, but not in the schema document referenced by the schemaLocation attribute of the containing <xs:redefine> element. This is not allowed by the XSD specification. However, Saxon does not currently enforce this rule.", this);
			}
		}

		[LineNumberTable(new byte[]
		{
			5, 148, 103, 107, 119, 104, 140, 113, 131, 193,
			221, 226, 61, 98, 109, 129, 118, 108, 108, 118,
			101, 119, 104, 108, 113, 99, 193, 221, 226, 61,
			98, 109, 161, 103, 119, 236, 69, 102
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void prepareAttributes()
		{
			// Recorded before any early return, so postValidate knows about the redefine parent
			// even when the name is missing.
			this.isRedefinition = (object)this.getParent() is XSDRedefine;
			net.sf.saxon.om.AttributeCollection attributes = this.getAttributeList();
			// A top-level group must carry name and is not allowed ref; a local group is the
			// reverse. A missing or unparsable value returns before processId and leaves both the
			// declaration and the reference null.
			if (this.isTopLevel())
			{
				string[] attributes2 = new string[2]
				{
					"id",
					"name"
				};
				allowAttributes(attributes, attributes2);
				requireAttribute(attributes, "name");
				string name = attributes.getValue("", "name");
				if (name == null)
				{
					return;
				}
				int nameCode;
				try
				{
					nameCode = getNameCode(name, 1);
				}
				catch (net.sf.saxon.type.SchemaException e)
				{
					error(java.lang.Throwable.instancehelper_getMessage(e));
					return;
				}
				// The declaration records the parent's system id as its schema document URI, which
				// checkImmediateRedefinition later compares with the redefine's external document
				// URI.
				this.attributeGroupDecl = new AttributeGroupDecl((EnterpriseConfiguration)(object)this.getConfiguration());
				this.attributeGroupDecl.setLocator((org.xml.sax.Locator)this);
				this.attributeGroupDecl.setNameCode(nameCode);
				this.attributeGroupDecl.setSchemaDocumentURI(this.getParent().getSystemId());
			}
			else
			{
				string[] attributes2 = new string[2]
				{
					"id",
					"ref"
				};
				allowAttributes(attributes, attributes2);
				requireAttribute(attributes, "ref");
				string reference = attributes.getValue("", "ref");
				if (reference == null)
				{
					return;
				}
				int refCode;
				try
				{
					refCode = getFingerprint(reference, 0);
				}
				catch (net.sf.saxon.type.SchemaException e)
				{
					error(java.lang.Throwable.instancehelper_getMessage(e));
					return;
				}
				// Set only after the ref parses, so a bad ref leaves isRef false and validate
				// applies the content model instead of the annotation-only rule.
				this.isRef = true;
				this.attributeGroupReference = new AttributeGroupReference((EnterpriseConfiguration)(object)this.getConfiguration(), refCode);
				this.attributeGroupReference.setLocator((org.xml.sax.Locator)this);
			}
			this.processId();
		}

		public virtual bool isReference()
		{
			return this.isRef;
		}

		public virtual AttributeGroupDecl getAttributeGroupDecl()
		{
			return this.attributeGroupDecl;
		}

		[LineNumberTable(new byte[] { 92, 104, 136, 145 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void validate(SchemaCompiler compiler)
		{
			if (this.isRef)
			{
				this.checkOnlyChildIsAnnotation();
			}
			else
			{
				this.checkContentModel(stateTerms, stateTargets, false);
			}
		}

		protected internal override bool isFinalState(int state)
		{
			// Every state counts as final, so a group may end after any sequence of children the
			// tables accept, including no children.
			return true;
		}

		[LineNumberTable(new byte[]
		{
			160, 71, 136, 109, 167, 109, 108, 104, 140, 165,
			109, 109, 108, 109, 105, 174, 173, 130, 109, 109,
			104, 141, 162, 205, 101, 107, 114, 114, 104, 129,
			109, 112, 223, 27, 131, 104, 139, 191, 1, 132,
			116, 238, 70, 116, 100, 159, 44, 131, 109, 148,
			141
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void postValidate(SchemaCompiler compiler)
		{
			net.sf.saxon.tree.iter.AxisIterator children = this.iterateAxis((byte)3);
			net.sf.saxon.om.NodeInfo child;
			while (true)
			{
				// Each node from the iterator is dispatched by its local name alone, and the casts
				// below rely on a node of that name being the matching XSD element class.
				child = children.next();
				if (child == null)
				{
					break;
				}
				string localName = child.getLocalPart();
				if (java.lang.String.instancehelper_equals("anyAttribute", (object)localName))
				{
					AttributeWildcard wild = ((XSDAnyAttribute)child).getWildcard();
					// When this element is a ref or its name failed to parse, the declaration is
					// null and the results from the children are dropped.
					if (this.attributeGroupDecl != null)
					{
						this.attributeGroupDecl.setAnyAttribute(wild);
					}
				}
				else if (java.lang.String.instancehelper_equals("attribute", (object)localName))
				{
					AttributeUse attUse = ((XSDAttribute)child).getAttributeUse();
					if (this.attributeGroupDecl != null && attUse != null)
					{
						attUse.setContainingAttributeGroupDecl(this.attributeGroupDecl);
						// A prohibited use is still linked to the declaration but is not added to
						// it, and only triggers a warning.
						if (attUse.isProhibited())
						{
							compiler.warning("Specifying use='prohibited' within an attribute group has no effect", this);
						}
						else
						{
							this.attributeGroupDecl.addAttributeUse(attUse);
						}
					}
				}
				else if (java.lang.String.instancehelper_equals("attributeGroup", (object)localName))
				{
					AttributeGroupReference attGroupRef = ((XSDAttributeGroup)child).getAttributeGroupReference();
					if (this.attributeGroupDecl != null)
					{
						this.attributeGroupDecl.addAttributeGroupReference(attGroupRef);
					}
				}
			}
			if (this.isRedefinition)
			{
				SingleNamespaceSchema schema = ((XSDRedefine)this.getParent()).getExternalSchema();
				SingleNamespaceSchema targetSchema = ((XSDRedefine)this.getParent()).getRedefinedSchema();
				// If either schema is missing, the redefinition steps are skipped without any
				// further error.
				if (schema == null || targetSchema == null)
				{
					return;
				}
				EnterpriseConfiguration ec = ((PreparedSchema)(object)this.getSchema()).getConfiguration();
				// A sealed target namespace blocks the redefinition; the error branch skips both
				// the linking and the registration.
				if (ec.isSealedNamespace(targetSchema.getTargetNamespace()))
				{
					this.error(new java.lang.StringBuilder().append("It is not possible to redefine schema components in namespace ").append(targetSchema.getTargetNamespace()).append(" because components in this namespace have already been used ").append(" for validating instance documents, or for compiling queries or stylesheets").toString());
				}
				else
				{
					if (this.isRef)
					{
						// Reported without returning: a ref has a null declaration, so the next
						// check ends the method.
						this.error("An attribute group redefinition must not be a reference");
					}
					if (this.attributeGroupDecl == null)
					{
						// already reported as an error
						return;
					}
					// First looks for a reference inside the new group to its own name; if one
					// exists, the original group is renamed and returned, and its level sets this
					// group's level.
					AttributeGroupDecl greatGrandFather = this.patchUpSelfReferences(this.attributeGroupDecl.getLocalAttributeGroupReferences(), this.attributeGroupDecl.getFingerprint(), (AttributeGroupDecl)null, compiler);
					if (greatGrandFather != null)
					{
						// Example: an original found at level 0 gives this group level 1.
						this.attributeGroupDecl.setRedefinitionLevel(greatGrandFather.getRedefinitionLevel() + 1);
						this.checkImmediateRedefinition(greatGrandFather, compiler);
					}
					else
					{
						// Without a self-reference, the group to replace is looked up by this
						// group's fingerprint in the external schema and becomes the redefined
						// declaration.
						AttributeGroupDecl grandFather = schema.getAttributeGroup(this.attributeGroupDecl.getFingerprint());
						if (grandFather == null)
						{
							this.error(new java.lang.StringBuilder().append("Attribute group ").append(net.sf.saxon.trans.Err.wrap(this.attributeGroupDecl.getDisplayName())).append(" is not defined in the schema being redefined").toString());
							return;
						}
						else
						{
							this.attributeGroupDecl.setRedefinedAttributeGroupDecl(grandFather);
							this.attributeGroupDecl.setRedefinitionLevel(grandFather.getRedefinitionLevel() + 1);
						}
					}
					// Reached from both branches above; adds the new declaration to the redefined
					// schema.
					targetSchema.addAttributeGroup(this.attributeGroupDecl);
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			159, 104, 69, 191, 12, 155, 107, 139, 159, 4,
			151, 159, 4, 151, 159, 12
		})]
		static XSDAttributeGroup()
		{
			// State 0 accepts four terms: the last moves to state 3 and the others to state 1 or
			// 2. State 1 has empty tables, while states 2 and 3 share the same three terms and
			// targets.
			SchemaElement.NoOperation();
			states0terms = new int[4]
			{
				580,
				584,
				585,
				578
			};
			states0targets = new int[4]
			{
				1,
				2,
				2,
				3
			};
			states1terms = new int[0];
			states1targets = new int[0];
			states2terms = new int[3]
			{
				580,
				584,
				585
			};
			states2targets = new int[3]
			{
				1,
				2,
				2
			};
			states3terms = new int[3]
			{
				580,
				584,
				585
			};
			states3targets = new int[3]
			{
				1,
				2,
				2
			};
			stateTerms = new int[4][]
			{
				states0terms,
				states1terms,
				states2terms,
				states3terms
			};
			stateTargets = new int[4][]
			{
				states0targets,
				states1targets,
				states2targets,
				states3targets
			};
		}
	}
}
