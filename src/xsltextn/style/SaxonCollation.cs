/*
 * Declares a named collation from a stylesheet element. `prepareAttributes` collects the tuning
 * attributes into a Properties object and resolves the name attribute to an absolute URI against
 * the element's base URI. It then has the platform build a StringCollator and registers the name
 * and collator with the principal stylesheet module; `compileDeclaration` registers the same pair
 * again. `validate` requires a top-level, empty element and checks a licensed feature, and the
 * static `main` lists the locales that have Java collators.
 */
using System;
using System.Runtime.Serialization;
using IKVM.Attributes;
using java.util;
using java.text;
using java.net;
using net.sf.saxon;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.tree.linked;
using net.sf.saxon.value;

namespace com.weldelia.xsltextn.style
{
	[Implements(new string[] { "net.sf.saxon.style.CollationDeclaration" })]
	[Serializable]
	public class SaxonCollation : StyleElement, CollationDeclaration
	{
		// Holds the absolute URI string once attributes are prepared; stays null when no name
		// attribute is given, and becomes the codepoint collation URI if the name does not parse
		// as a URI.
		private string collationName;

		// Built at most once, because of the null check before `makeCollation`, so repeated
		// `prepareAttributes` calls reuse the first collator.
		private StringCollator collator;

		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void prepareAttributes()
		{
			AttributeCollection attributeList = this.getAttributeList();
			string nameAttribute = null;
			string defaultAttribute = null;
			// Each recognised tuning attribute is stored, trimmed, under its own attribute name
			// and passed to `makeCollation` as is; attributes that are not present are simply
			// absent from the properties.
			Properties properties = new Properties();
			for (int index = 0; index < attributeList.getLength(); index++)
			{
				string qName = attributeList.getQName(index);
				// Matching uses the full qualified name, so a prefixed attribute such as x:name
				// does not match and goes to the unknown-attribute check.
				if (java.lang.String.instancehelper_equals(qName, "name"))
				{
					nameAttribute = Whitespace.trim(attributeList.getValue(index));
				}
				else if (java.lang.String.instancehelper_equals(qName, "class"))
				{
					properties.setProperty("class", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "strength"))
				{
					properties.setProperty("strength", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "decomposition"))
				{
					properties.setProperty("decomposition", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "lang"))
				{
					properties.setProperty("lang", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "rules"))
				{
					properties.setProperty("rules", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "case-order"))
				{
					properties.setProperty("case-order", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "alphanumeric"))
				{
					properties.setProperty("alphanumeric", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "ignore-case"))
				{
					properties.setProperty("ignore-case", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "ignore-modifiers"))
				{
					properties.setProperty("ignore-modifiers", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "ignore-symbols"))
				{
					properties.setProperty("ignore-symbols", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "ignore-width"))
				{
					properties.setProperty("ignore-width", Whitespace.trim(attributeList.getValue(index)));
				}
				else if (java.lang.String.instancehelper_equals(qName, "default"))
				{
					// Kept only so it can be checked below; it never reaches the collator
					// properties.
					defaultAttribute = Whitespace.trim(attributeList.getValue(index));
				}
				else
				{
					this.checkUnknownAttribute(attributeList.getNodeName(index));
				}
			}
			if (nameAttribute != null)
			{
				this.collationName = Whitespace.trim(nameAttribute);
				try
				{
					URI uri = new URI(this.collationName);
					// Example: name "mycoll" with base URI "file:/styles/main.xsl" resolves to
					// "file:/styles/mycoll", while an absolute name is kept as trimmed.
					if (!uri.isAbsolute())
					{
						URI baseUri = new URI(((ElementImpl)this).getBaseURI());
						uri = baseUri.resolve(uri);
						this.collationName = uri.toString();
					}
				}
				catch (URISyntaxException)
				{
					this.compileError("Collation name '" + this.collationName + "' is not a valid URI");
					// Gives registration a usable name even though a compile error has already
					// been reported.
					this.collationName = "http://www.w3.org/2005/xpath-functions/collation/codepoint";
				}
			}
			if (defaultAttribute != null)
			{
				this.compileWarning("The 'default' attribute no longer has any effect. Use [xsl:]default-collation instead", "SXWN9005");
				// The comparison is exact and case-sensitive, so "Yes" or "true" raises the error.
				if (!java.lang.String.instancehelper_equals(defaultAttribute, "yes") && !java.lang.String.instancehelper_equals(defaultAttribute, "no"))
				{
					this.compileError("default attribute must be yes or no");
				}
			}
			if (this.collator == null)
			{
				Configuration config = this.getConfiguration();
				this.collator = Configuration.getPlatform().makeCollation(config, properties, "");
			}
			// Registration already happens at attribute-preparation time, before
			// `compileDeclaration` runs.
			this.getPrincipalStylesheetModule().setCollation(this.collationName, this.collator);
		}

		public SaxonCollation()
		{
		}

		protected SaxonCollation(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void validate(Declaration decl)
		{
			this.checkTopLevel("XTSE0010");
			this.checkEmpty();
			// Besides the licence check, the element must sit at the top level (otherwise XTSE0010
			// is reported) and must have no content.
			this.getConfiguration().checkLicensedFeature(8, "saxon:collation");
		}

		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void compileDeclaration(Executable exec, Declaration decl)
		{
			// Uses the name and collator set by `prepareAttributes`; if that never ran, both are
			// null here.
			this.getPrincipalStylesheetModule().setCollation(this.collationName, this.collator);
		}

		public virtual string getCollationName()
		{
			// Runs attribute preparation on demand, so callers can ask for the name before the
			// normal preparation step.
			if (this.collationName == null)
			{
				try
				{
					this.prepareAttributes();
				}
				catch (XPathException)
				{
					// Failures are swallowed and reported as a null name rather than propagated.
					return null;
				}
			}
			return this.collationName;
		}

		public virtual StringCollator getCollator()
		{
			// Unlike `getCollationName`, this does not trigger preparation, so it returns null
			// until `prepareAttributes` has run.
			return this.collator;
		}

		public static void main(string[] args)
		{
			java.lang.System.err.println("The following locales have collations available:");
			Locale[] availableLocales = Collator.getAvailableLocales();
			for (int i = 0; i < availableLocales.Length; i++)
			{
				Locale locale = availableLocales[i];
				// Each part is appended only when that locale field is non-empty, so a
				// language-only locale prints just the language code and its display name.
				java.lang.System.err.println("Locale:"
					+ (!java.lang.String.instancehelper_equals("", locale.getCountry())
						? " country='" + locale.getCountry() + "' (" + locale.getDisplayCountry() + ")"
						: "")
					+ (!java.lang.String.instancehelper_equals("", locale.getLanguage())
						? " language='" + locale.getLanguage() + "' (" + locale.getDisplayLanguage() + ")"
						: "")
					+ (!java.lang.String.instancehelper_equals("", locale.getVariant())
						? " variant='" + locale.getVariant() + "' (" + locale.getDisplayVariant() + ")"
						: ""));
			}
		}
	}
}
