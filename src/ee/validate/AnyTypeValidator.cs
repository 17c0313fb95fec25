/*
 * Validates content against xs:anyType while applying an element declaration's fixed or default
 * value. Text is buffered only when there is a fixed or default value. startElement reports any
 * child element under fixed content. endElement compares the buffered text with the fixed value,
 * or supplies the fixed or default text when no text was seen. Child elements are handed to the
 * lax base behaviour, unless the element is already locally invalid.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.schema;
using IKVM.Attributes;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using java.lang;
namespace com.weldelia.ee.validate
{
	public class AnyTypeValidator : LaxValidator
	{
		[LineNumberTable(new byte[] { 159, 185, 233, 46, 167, 167, 231, 77 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AnyTypeValidator(Receiver next)
			: base(next)
		{
			this.fixedValue = null;
			this.defaultValue = null;
			this.foundChildren = false;
		}

		[LineNumberTable(new byte[] { 4, 233, 35, 167, 167, 231, 88, 99, 103, 131, 177, 140 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AnyTypeValidator(ElementDecl elementDecl, Receiver next)
			: base(next)
		{
			this.fixedValue = null;
			this.defaultValue = null;
			this.foundChildren = false;
			if (elementDecl != null)
			{
				// Only the string form of the fixed value is kept. It is compared character for
				// character with the buffered text in endElement.
				AtomicSequence fixedValue = elementDecl.getFixedValue();
                if (fixedValue != null)
                {
                    this.fixedValue = ((AtomicValue)fixedValue).getStringValue();
                }
                this.defaultValue = elementDecl.getDefaultValueLexicalForm();
			}
		}

		[LineNumberTable(new byte[] { 159, 116, 106, 112, 104, 156, 156, 127, 4 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void characters(CharSequence chars, Location locationId, int properties)
		{
			// The buffer is created lazily on the first text and sized to that chunk. It collects
			// every text chunk, and the text is also forwarded downstream.
			if (this.fixedValue != null || this.defaultValue != null)
			{
				if (this.buffer == null)
				{
					this.buffer = new FastStringBuffer(chars.length());
				}
				this.buffer.append(chars);
            }
            base.characters(chars, locationId, properties);
		}

		[LineNumberTable(new byte[] { 23, 136, 118, 118, 161, 107, 112, 159, 14, 154, 104, 114, 109, 170, 103, 109 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void startElement(NodeName nodeName, SchemaType typeCode, Location location, int properties)
		{
			// Once the element is locally invalid, each child is annotated as xs:anyType, and its
			// subtree goes to a SkipValidator instead of the lax base logic.
			if (this.locallyInvalid)
			{
				this.childValidator = new SkipValidator(this.nextReceiver);
				this.nextReceiver.startElement(nodeName, AnyType.getInstance(), location, properties);
				return;
			}
			if (this.fixedValue != null)
			{
				string message = new StringBuilder().append("Element ").append(Err.wrap((CharSequence)nodeName.getDisplayName(), 1)).append(" cannot appear here, because the containing ").append(this.getContainingElementName()).append(" element has fixed content").toString();
				ValidationFailure exception = new ValidationFailure(message);
				exception.setConstraintReference(1, "cvc-elt", "5.2.2.1");
				exception.setSchemaType(this.getSchemaType());
				this.reportValidationError(exception, true, location);
			}
			// Set even when an error was just reported. This stops endElement from supplying the
			// default value.
			this.foundChildren = true;
			base.startElement(nodeName, typeCode, location, properties);
		}

		[LineNumberTable(new byte[] { 72, 107, 117, 127, 12, 123, 112, 155, 159, 14, 127, 4, 105, 114, 109, 175, 112, 117, 223, 7, 104 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void endElement()
		{
			// When no text arrived, the fixed value is sent through characters, so it is both
			// forwarded and added to the buffer. Any other text must equal the fixed value
			// exactly. For example, " 5" against a fixed value of "5" is reported.
			if (this.fixedValue != null)
			{
				if (this.buffer == null || this.buffer.isEmpty())
				{
                    this.characters((CharSequence)this.fixedValue, ExplicitLocation.UNKNOWN_LOCATION, 0);
                }
				else if (!this.buffer.toString().Equals(this.fixedValue))
				{
					ValidationFailure exception = new ValidationFailure(new StringBuilder().append("The content of ").append(this.getContainingElementName()).append(" differs from the fixed value defined in the schema. Fixed value is ").append(
                            Err.wrap((CharSequence)
                                     this.fixedValue, 4)).append(", actual value is ")
								.append(Err.wrap((CharSequence)this.buffer, 4)).toString());
					exception.setConstraintReference(1, "cvc-elt", "5.2.2.2");
					exception.setSchemaType(this.getSchemaType());
                    this.reportValidationError(exception, true, this.getContainingElementLocationId());
				}
			}
			// The default is supplied only when there are no child elements and no text, and the
			// element is not nil. With a fixed value, the supplied fixed text fills the buffer
			// first, so the default is then skipped.
			if (this.defaultValue != null && !this.foundChildren && !this.isNil() && (this.buffer == null || this.buffer.isEmpty()))
			{
                this.characters((CharSequence)this.defaultValue, ExplicitLocation.UNKNOWN_LOCATION, 0);
            }
			base.endElement();
		}


		internal string fixedValue;

		internal string defaultValue;

		internal bool foundChildren;

		/// <summary>
		/// Stays null when there is no fixed or default value, or when no text has been seen.
		/// </summary>
		internal FastStringBuffer buffer;
	}
}
