/*
 * Compiles an xs:any element of a schema document into an ElementWildcard. prepareAttributes must
 * run first: it creates the wildcard, checks which attributes are allowed, and feeds the
 * namespace, notNamespace, notQName, occurrence and processContents values into it. validate later
 * rejects the XSD 1.1-only attributes when the compiler's language version is not 11.
 * getElementWildcard hands the finished wildcard to callers.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using IO = java.io;
using JU = java.util;
using System.Runtime.CompilerServices;
namespace com.weldelia.schema.sdoc
{
	public class XSDAny : AnnotationParent
	{
		/// <summary>
		/// Null until prepareAttributes runs; each call replaces it with a fresh wildcard, so
		/// values from an earlier call are not kept.
		/// </summary>
		private ElementWildcard wildcard;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void EmptyHook()
		{
		}

		[LineNumberTable(new byte[] { 159, 163, 232, 61, 199 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XSDAny()
		{
			this.wildcard = null;
		}

		[LineNumberTable(135)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static bool isProcessName(string name)
		{
			// True only for the exact, case-sensitive strings lax, skip and strict; a null name
			// matches none of them and gives false. XSDAnyAttribute reuses this check.
			return ((!java.lang.String.instancehelper_equals("lax", (object)name)) && (!java.lang.String.instancehelper_equals("skip", (object)name)) && (!java.lang.String.instancehelper_equals("strict", (object)name)) ? false : true);
		}

		[LineNumberTable(new byte[] { 159, 172, 118, 140, 103, 122, 127, 16, 104, 98, 159, 32, 168, 208, 113, 99, 210, 113, 99, 210, 113, 99, 242, 73, 113, 99, 104, 204, 113, 99, 104, 172, 108, 114, 203, 113, 99, 104, 147, 237, 69, 134 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void prepareAttributes()
		{
			wildcard = new ElementWildcard(getSchema().getConfiguration());
			wildcard.setLocator(this);
			net.sf.saxon.om.AttributeCollection attributes = getAttributeList();
			string[] attributes1 = new string[7]
			{
				"id",
				"maxOccurs",
				"minOccurs",
				"namespace",
				"notNamespace",
				"notQName",
				"processContents"
			};
			// Under an open content or default open content parent, minOccurs and maxOccurs are
			// left out of the list passed to allowAttributes.
			if (getParent() is XSDDefaultOpenContent || getParent() is XSDOpenContent)
			{
				attributes1 = new string[5]
				{
					"id",
					"namespace",
					"notNamespace",
					"notQName",
					"processContents"
				};
			}
			allowAttributes(attributes, attributes1);
			checkMutuallyExclusiveAttributes("namespace", "notNamespace");
			string namespaceAtt = attributes.getValue("", "namespace");
			if (namespaceAtt != null)
			{
				processAllowedNamespaces(namespaceAtt, wildcard.getWildcard());
			}
			namespaceAtt = attributes.getValue("", "notNamespace");
			if (namespaceAtt != null)
			{
				processDisallowedNamespaces(namespaceAtt, wildcard.getWildcard());
			}
			namespaceAtt = attributes.getValue("", "notQName");
			if (namespaceAtt != null)
			{
				processDisallowedQNames(namespaceAtt, wildcard.getWildcard());
			}
			namespaceAtt = attributes.getValue("", "maxOccurs");
			if (namespaceAtt != null)
			{
				int maxOccurs = processMaxOccurs(namespaceAtt);
				wildcard.setMaxOccurs(maxOccurs);
			}
			namespaceAtt = attributes.getValue("", "minOccurs");
			if (namespaceAtt != null)
			{
				int minOccurs = processMinOccurs(namespaceAtt);
				wildcard.setMinOccurs(minOccurs);
			}
			// Compares the values stored in the wildcard rather than the attributes, so a bound
			// that was not given keeps whatever the wildcard already holds; a maxOccurs of -1
			// skips the check. Example: minOccurs 3 with maxOccurs 2 reports the error.
			int max = wildcard.getMaxOccurs();
			if ((max != -1) && (wildcard.getMinOccurs() > max))
			{
				error("maxOccurs must not be less than minOccurs");
			}
			namespaceAtt = attributes.getValue("", "processContents");
			if (namespaceAtt != null)
			{
				// Any value outside the three accepted names is reported and leaves the wildcard's
				// processContents unchanged.
				if (isProcessName(namespaceAtt))
				{
					wildcard.getWildcard().setProcessContents(namespaceAtt);
				}
				else
				{
					invalidAttributeValue("processContents", namespaceAtt, null);
				}
			}
			processId();
		}

		[LineNumberTable(new byte[] { 61, 103, 124, 139, 124, 139 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void validate(SchemaCompiler compiler)
		{
			base.validate(compiler);
			// prepareAttributes accepts notNamespace and notQName under any version, so the
			// version test happens here; a version other than 11 reports one error for each of
			// these attributes that is present.
			if ((getAttributeValue("", "notNamespace") != null) && (compiler.getLanguageVersion() != 11))
			{
				error("The notNamespace attribute requires XSD 1.1 to be enabled");
			}
			if ((getAttributeValue("", "notQName") != null) && (compiler.getLanguageVersion() != 11))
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
