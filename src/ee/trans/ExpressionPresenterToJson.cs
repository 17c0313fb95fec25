/*
 * Writes element events as nested JSON through a JSONEmitter; the base receiver is a Sink, so the
 * events go no further. Each element becomes a map whose key "N" holds its local name. Attributes
 * and processing instructions become key/value pairs in that map, and child elements go in an
 * array under key "C". The pending and level fields track when that array must be opened and
 * closed. The outermost map is closed by endDocument, not endElement.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.trans;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.trans
{
	public class ExpressionPresenterToJson : ProxyReceiver
	{
		[LineNumberTable(new byte[]
		{
			159, 168, 238, 60, 103, 199, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionPresenterToJson(JSONEmitter @out, PipelineConfiguration pipe) : base(new Sink(pipe))
		{
			// Starting with pending false means the first element opens no "C" array.
			this.pending = false;
			this.level = 0;
			this.@out = @out;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 182, 104, 112, 140, 108, 112, 127,
			12, 103, 110
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
		{
			// pending is true only if the parent has had no child yet, so the "C" array opens on
			// the first child only. Later siblings add just their map.
			if (this.pending)
			{
				this.@out.writeKey("C");
				this.@out.startArray(false);
			}
			this.@out.startMap(false);
			this.@out.writeKey("N");
			JSONEmitter jsonemitter = this.@out;
			jsonemitter.writeAtomicValue(new StringValue(CharSequence.Cast(nameCode.getLocalPart())));
			// Setting pending marks that this element has no children yet, which endElement uses
			// to decide whether an array needs closing.
			this.pending = true;
			this.level += 1;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 125, 74, 113, 127, 4
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value, Location locationId, int properties)
		{
			// Attributes must arrive before any child; otherwise their keys would be written
			// inside the "C" array.
			@out.writeKey(nameCode.getLocalPart());
			JSONEmitter jsonemitter = @out;
			jsonemitter.writeAtomicValue(new StringValue(value));
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void startContent()
		{
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			38, 104, 139, 150, 139, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endElement()
		{
			// If pending is false, the element had children, so its "C" array is closed. For a
			// childless element no array was opened.
			if (!this.pending)
			{
				this.@out.endArray();
			}
			this.level -= 1;
			// At level 0 the outermost map stays open for endDocument to close. For example, root
			// then one child: the child's end closes the child's map at level 1, and the root's
			// end closes only the array.
			if (this.level > 0)
			{
				this.@out.endMap();
			}
			// Resetting pending tells the parent's endElement that it has children to close.
			this.pending = false;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 117, 106, 108, 127, 4
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void processingInstruction(string target, CharSequence data, Location locationId, int properties)
		{
			// The target becomes the key and the data the string value in the current map.
			this.@out.writeKey(target);
			JSONEmitter jsonemitter = this.@out;
			jsonemitter.writeAtomicValue(new StringValue(data));
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[] { 60, 109 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endDocument()
		{
			this.@out.endMap();
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[] { 69, 109 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			this.@out.close();
		}

		private JSONEmitter @out;

		private bool pending;

		/// <summary>
		/// Depth of open elements: incremented by startElement and decremented by endElement.
		/// </summary>
		private int level;
	}
}
