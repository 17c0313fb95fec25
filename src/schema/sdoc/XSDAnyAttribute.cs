/*
 * Compiles an xs:anyAttribute element into an AttributeWildcard, handling attributes the same way
 * xs:any does but with no minOccurs or maxOccurs. prepareAttributes builds the wildcard, which
 * getWildcard returns and XSDAttributeGroup.postValidate attaches to its declaration; validate
 * then checks the version requirement.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using IO = java.io;
using JU = java.util;
using System.Runtime.CompilerServices;
namespace com.weldelia.schema.sdoc
{
	public class XSDAnyAttribute : AnnotationParent
	{
		/// <summary>
		/// Null until prepareAttributes runs.
		/// </summary>
		private AttributeWildcard wildcard;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void EmptyAttributeHook()
		{
		}

		[LineNumberTable(new byte[] { 159, 164, 232, 61, 199 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XSDAnyAttribute()
		{
			this.wildcard = null;
		}

		[LineNumberTable(new byte[] { 159, 174, 118, 140, 135, 127, 16, 104, 208, 113, 99, 210, 113, 99, 210, 113, 99, 210, 145, 99, 104, 147, 237, 69, 134 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void prepareAttributes()
		{
			wildcard = new AttributeWildcard(getSchema().getConfiguration());
			wildcard.setLocator(this);
			net.sf.saxon.om.AttributeCollection attributes = getAttributeList();
			string[] attributes1 = new string[5]
			{
				"id",
				"namespace",
				"notNamespace",
				"notQName",
				"processContents"
			};
			allowAttributes(attributes, attributes1);
			// Each of the three namespace-related attributes that is present is applied to the
			// same underlying wildcard, in the order namespace, notNamespace, notQName.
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
			namespaceAtt = attributes.getValue("", "processContents");
			if (namespaceAtt != null)
			{
				// Shares the lax, skip and strict check with XSDAny; any other value is reported
				// and the wildcard keeps its prior setting.
				if (XSDAny.isProcessName(namespaceAtt))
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

		[LineNumberTable(new byte[] { 34, 103, 124, 139 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void validate(SchemaCompiler compiler)
		{
			base.validate(compiler);
			// Only notNamespace is tested against language version 11 here; a notQName attribute
			// passes this method under any version.
			if ((getAttributeValue("", "notNamespace") != null) && (compiler.getLanguageVersion() != 11))
			{
				error("The notNamespace attribute requires XSD 1.1 to be enabled");
			}
		}

		public virtual AttributeWildcard getWildcard()
		{
			return this.wildcard;
		}
	}
}
