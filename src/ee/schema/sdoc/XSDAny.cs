/*
 * Builds an ElementWildcard from the attributes of an xs:any element. prepareAttributes fills in
 * its namespace constraints, occurrence bounds and processContents. validate then rejects the
 * attributes that need XSD 1.1 when the compiler targets another language version. isProcessName
 * is also used by the attribute wildcard.
 */
using System;
using net.sf.saxon.om;

namespace com.weldelia.ee.schema.sdoc
{
	public class XSDAny : AnnotationParent
	{
		private ElementWildcard wildcard = null;

		public XSDAny()
		{
		}

		/// <summary>
		/// Matching is case-sensitive, so only these three exact values pass.
		/// </summary>
		protected internal static bool isProcessName(string name)
		{
			return "lax".Equals(name) || "skip".Equals(name) || "strict".Equals(name);
		}

		public override void prepareAttributes()
		{
			this.wildcard = new ElementWildcard(getSchema().getConfiguration());
			this.wildcard.setLocator(this);
			AttributeCollection atts = getAttributeList();
			string[] legal;
			// Inside open content or default open content, minOccurs and maxOccurs are not among
			// the allowed attributes.
			if (!(getParent() is XSDDefaultOpenContent) && !(getParent() is XSDOpenContent))
			{
				legal = new string[]
				{
					"id",
					"maxOccurs",
					"minOccurs",
					"namespace",
					"notNamespace",
					"notQName",
					"processContents"
				};
				allowAttributes(atts, legal);
			}
			else
			{
				legal = new string[]
				{
					"id",
					"namespace",
					"notNamespace",
					"notQName",
					"processContents"
				};
				allowAttributes(atts, legal);
			}
			// A clash is reported here, but both attributes are still processed below.
			checkMutuallyExclusiveAttributes("namespace", "notNamespace");
			string v = atts.getValue("", "namespace");
			if (v != null)
			{
				processAllowedNamespaces(v, wildcard.getWildcard());
			}
			v = atts.getValue("", "notNamespace");
			if (v != null)
			{
				processDisallowedNamespaces(v, wildcard.getWildcard());
			}
			v = atts.getValue("", "notQName");
			if (v != null)
			{
				processDisallowedQNames(v, wildcard.getWildcard());
			}
			v = atts.getValue("", "maxOccurs");
			if (v != null)
			{
				int maxOccurs = processMaxOccurs(v);
				this.wildcard.setMaxOccurs(maxOccurs);
			}
			v = atts.getValue("", "minOccurs");
			if (v != null)
			{
				int minOccurs = processMinOccurs(v);
				this.wildcard.setMinOccurs(minOccurs);
			}
			int max = this.wildcard.getMaxOccurs();
			// This check runs after both bounds are read, so the wildcard's own values stand in
			// for any bound that is absent. For example, minOccurs 3 with maxOccurs 2 is an error,
			// while a maxOccurs of -1 skips the check.
			if (max != -1 && this.wildcard.getMinOccurs() > max)
			{
				error("maxOccurs must not be less than minOccurs");
			}
			v = atts.getValue("", "processContents");
			if (v != null)
			{
				if (XSDAny.isProcessName(v))
				{
					this.wildcard.getWildcard().setProcessContents(v);
				}
				else
				{
					invalidAttributeValue("processContents", v, null);
				}
			}
			processId();
		}

		public override void validate(SchemaCompiler compiler)
		{
			base.validate(compiler);
			// Language version 11 is the only one that accepts these attributes; the checks run
			// after the base validation.
			if (getAttributeValue("", "notNamespace") != null && compiler.getLanguageVersion() != 11)
			{
				error("The notNamespace attribute requires XSD 1.1 to be enabled");
			}
			if (getAttributeValue("", "notQName") != null && compiler.getLanguageVersion() != 11)
			{
				error("The notQName attribute requires XSD 1.1 to be enabled");
			}
		}

		public virtual ElementWildcard getElementWildcard()
		{
			return this.wildcard;
		}
	}
}
