/*
 * Parses the attributes of an xs:anyAttribute element into an AttributeWildcard. It follows the
 * same steps as the xs:any handler, except that there are no occurrence bounds. The
 * processContents check is shared through XSDAny.isProcessName. validate rejects notNamespace
 * unless XSD 1.1 is enabled, and getWildcard returns null until prepareAttributes has run.
 */
using System;

using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.om;

namespace com.weldelia.sdoc {

	/// <summary>Handler for xs:anyAttribute elements in a schema document
	/// 
	/// </summary>
	public class XSDAnyAttribute:AnnotationParent {
		/// <summary>
		/// Stays null until prepareAttributes builds it.
		/// </summary>
		private AttributeWildcard wildcard;

		/// <summary>Default constructor
		/// 
		/// </summary>
		[LineNumberTable(new byte[] {159, 164, 232, 61, 199})]
		public XSDAnyAttribute():base() {
			wildcard = null;
		}

		/// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found
		/// 
		/// </exception>
		[LineNumberTable(new byte[] {159, 174, 118, 140, 135, 127, 16, 104, 208, 113, 102, 210, 113, 102, 210, 113, 102, 210, 145, 102, 107, 150, 237, 69, 134})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes() {
			wildcard = new AttributeWildcard(getSchema().getConfiguration());
			wildcard.setLocator(this);
			AttributeCollection atts = getAttributeList();
			// These five names form the allowed list. minOccurs and maxOccurs are not among them,
			// because attribute wildcards carry no occurrence bounds.
			string[] array = java.lang.reflect.Array.newInstance(typeof(string), 5) as string[];
			array[0] = "id";
			array[1] = "namespace";
			array[2] = "notNamespace";
			array[3] = "notQName";
			array[4] = "processContents";
			string[] allowed = array;
			allowAttributes(atts, allowed);
			// namespace and notNamespace exclude each other. Any that are present, together with
			// notQName, are applied to the same inner wildcard.
			checkMutuallyExclusiveAttributes("namespace", "notNamespace");
			string ns = atts.getValue("", "namespace");
			if (ns != null) {
				processAllowedNamespaces(ns, wildcard.getWildcard());
			}
			
			string notNS = atts.getValue("", "notNamespace");
			if (notNS != null) {
				processDisallowedNamespaces(notNS, wildcard.getWildcard());
			}
			
			
			string notQName = atts.getValue("", "notQName");
			if (notQName != null) {
				processDisallowedQNames(notQName, wildcard.getWildcard());
			}
			
			string process = atts.getValue("", "processContents");
			if (process != null) {
				// Only "lax", "skip" or "strict" are stored; any other value is reported as
				// invalid.
				if (XSDAny.isProcessName(process)) {
					wildcard.getWildcard().setProcessContents(process);
				}
				else {
					invalidAttributeValue("processContents", process, null);
				}
			}
			
			processId();
		}

		/// <summary>Validate this element</summary>
		/// <param name="compiler">the schema compiler object
		/// </param>
		/// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found
		/// 
		/// </exception>
		[LineNumberTable(new byte[] {34, 103, 127, 6, 140})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  validate(SchemaCompiler compiler) {
			base.validate(compiler);
			// Uses the raw attribute value, so notNamespace is rejected unless the compiler's
			// language version is XSD 1.1.
			if ((object) getAttributeValue("", "notNamespace") != null && compiler.getLanguageVersion() != Configuration.XSD11)
				compiler.error("The notNamespace attribute requires XSD 1.1 to be enabled", this);
		}

		/// <summary>Get the wildcard defined by this XSDAnyAttribute statement
		/// </summary>
		/// <returns> the wildcard definition
		/// 
		/// </returns>
		public virtual AttributeWildcard getWildcard() {
			return wildcard;
		}

		[HideFromJava]
		static XSDAnyAttribute() {
			AnnotationParent.acb();
		}
}
}
