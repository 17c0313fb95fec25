/*
 * Builds an AttributeWildcard from the namespace, notNamespace, notQName and processContents
 * attributes of an xs:anyAttribute element. It follows the same steps as the element wildcard but
 * has no occurrence bounds. validate then reports notNamespace unless the compiler's language
 * version is 11.
 */
using net.sf.saxon.om;

namespace com.weldelia.ee.schema.sdoc
{
	public class XSDAnyAttribute : AnnotationParent
	{
		private AttributeWildcard wildcard;

		public XSDAnyAttribute()
		{
		}

		public override void prepareAttributes()
		{
			this.wildcard = new AttributeWildcard(getSchema().getConfiguration());
			this.wildcard.setLocator(this);
			AttributeCollection atts = getAttributeList();
			string[] legal = new string[]
			{
				"id",
				"namespace",
				"notNamespace",
				"notQName",
				"processContents"
			};
			allowAttributes(atts, legal);
			// The clash is reported, but both attributes are still applied to the wildcard below.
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
			v = atts.getValue("", "processContents");
			if (v != null)
			{
				// Uses the element wildcard's case-sensitive check, so only lax, skip and strict
				// are set; any other value is reported and not applied.
				if (XSDAny.isProcessName(v))
				{
					wildcard.getWildcard().setProcessContents(v);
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
			if (getAttributeValue("", "notNamespace") != null && compiler.getLanguageVersion() != 11)
			{
				error("The notNamespace attribute requires XSD 1.1 to be enabled");
			}
		}

		public virtual AttributeWildcard getWildcard()
		{
			return wildcard;
		}
	}
}
