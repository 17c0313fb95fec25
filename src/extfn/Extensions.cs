/*
 * Static helper functions for XPath and XSLT expressions running on Saxon. They read node identity
 * and position data, compare node sequences, report type annotations, convert between strings,
 * octet lists and base64 or hex binary values, build namespace nodes and work with dates in named
 * time zones. Methods that take an XPathContext use it to reach the context item, the Controller,
 * the Configuration's NameChecker or the NamePool. The class keeps no state of its own. The
 * private helper checkBytes runs after binary values are decoded to text, and it rejects
 * characters that XML does not allow.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.charcode;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.extfn
{
	public class Extensions : Object
	{
		/// <summary>
		/// Private so no instances can be made; every member is static.
		/// </summary>
		private Extensions()
		{
		}
		/// <summary>
		/// Has the node write its generated identifier into a growable buffer and wraps the
		/// buffer's characters in a StringValue.
		/// </summary>
		public static  StringValue generateId(NodeInfo node)
		{
			FastStringBuffer buffer = new FastStringBuffer(64);
			node.generateId(buffer);
			CharSequence cs = buffer.condense();
			return new StringValue(buffer);
		}
		/// <summary>
		/// Turns tracing off on the controller running the current evaluation; resumeTracing turns
		/// it back on with the same call and false.
		/// </summary>
		public static void pauseTracing(XPathContext c)
		{
			c.getController().pauseTracing(true);
		}
		
		public static void resumeTracing(XPathContext c)
		{
			c.getController().pauseTracing(false);
		}
		/// <summary>
		/// Throws an XPathException tied to this context when there is no context item; an atomic
		/// context item gives an empty string rather than an error.
		/// </summary>
		public static string systemId(XPathContext c)
		{
			Item contextItem = c.getContextItem();
			if (contextItem == null) {
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("The context item for saxon:systemId() is not set");
				err.setXPathContext(c);
				throw err;
			}		
			if (contextItem is NodeInfo) {
				return ((NodeInfo)contextItem).getSystemId();
			} else {
				return "";
			}
		}
		/// <summary>
		/// Returns -1 when the context item is an atomic value, so callers can tell "no line" from
		/// a real line number.
		/// </summary>
		public static int lineNumber(XPathContext c)
		{
			Item contextItem = c.getContextItem();
			if (contextItem is NodeInfo) {
				return ((NodeInfo)contextItem).getLineNumber();
			} else {
				return -1;
			}
		}
		public static int lineNumber(NodeInfo node)
		{
			if (node == null) {
				return -1;
			} else {
				return node.getLineNumber();
			}
		}
		
		/// <summary>
		/// Takes the item from the context's current iterator and returns -1 when that item is not
		/// a node.
		/// </summary>
		public static int columnNumber(XPathContext c)
		{
			Item contextItem = c.getCurrentIterator().current();
			if (contextItem is NodeInfo) {
				return ((NodeInfo)contextItem).getColumnNumber();
			} else {
				return -1;
			}
		}

		public static int columnNumber(NodeInfo node)
		{
			if (node == null) {
				return -1;
			} else {
				return node.getColumnNumber();
			}
		}
		
		/// <summary>
		/// Fetches the document's URI from the pool while the document is still held there. When a
		/// URI is known, it is cleared from the controller's unavailable output destinations before
		/// the pool discards the document.
		/// </summary>
		public static DocumentInfo discardDocument(XPathContext context, DocumentInfo doc)
		{
			if (doc == null) {
				return null;
			}
			Controller c = context.getController();
			String uri = c.getDocumentPool().getDocumentURI(doc);
			if (uri != null) {
				c.removeUnavailableOutputDestination(uri);
			}
			return c.getDocumentPool().discard(doc);
		}
		
		/// <summary>
		/// Walks both sequences in step and compares each pair by node identity. The result is true
		/// only when every pair matches and both run out together. For example, (a,b) against
		/// (a,b,c) gives false on the third step, where one side is null and the other is c. A null
		/// iterator counts as an empty sequence, so two nulls give true. Every item is cast to
		/// NodeInfo.
		/// </summary>
		public static bool hasSameNodes(SequenceIterator p1, SequenceIterator p2)
		{
			SequenceIterator d1 = p1;
			SequenceIterator d2 = p2;

			if (d1 == null) {
				d1 = EmptyIterator.getInstance();
			}
			if (d2 == null) {
				d2 = EmptyIterator.getInstance();
			}
			
			while (true) {
				NodeInfo item1 = (NodeInfo)d1.next();
				NodeInfo item2 = (NodeInfo)d2.next();
				if (item1 == null || item2 == null) {
					// Reached when at least one side is exhausted; equal only when both are null.
					return 	(item1 == item2 ? true : false);
				} else if (!item1.isSameNodeInfo(item2)) {
					return false;
				}
			}
		}
		
		/// <summary>
		/// Builds a path expression that locates the node within its tree.
		/// </summary>
		public static string path(XPathContext context, NodeInfo node)
		{
			return net.sf.saxon.om.Navigator.getPath(node, context);			
		}
		
		public static string path(XPathContext c)
		{
			Item contextItem = c.getContextItem();
			if (contextItem == null) {
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("The context item for saxon:path() is not set");
				err.setXPathContext(c);
				throw err;
			}		
			if (contextItem is NodeInfo) {
				return net.sf.saxon.om.Navigator.getPath((NodeInfo)contextItem, c);
			} else {
				return "";
			}
		}
		
		/// <summary>
		/// Returns null for a null item. Nodes use their type annotation, which is replaced by a
		/// fixed code chosen by node kind when the annotation is -1, or when a particular flag bit
		/// is set. Any other item is cast to AtomicValue and uses the name code of its type label.
		/// </summary>
		public static QNameValue typeAnnotation(XPathContext context, Item item)
		{
			if (item == null) {
				return null;
			}
			
			int typeCode = 0;
			if (item is NodeInfo) {
				NodeInfo node = (NodeInfo)item;
				typeCode = node.getTypeAnnotation();
				if (typeCode == -1) {
					// choose a type depending on the node kind
					int kind = node.getNodeKind();
					if (kind == net.sf.saxon.type.Type.ELEMENT || kind == net.sf.saxon.type.Type.DOCUMENT) {
						typeCode = 630;
					} else if (kind == net.sf.saxon.type.Type.TEXT) {
						typeCode = 631;
					} else {
						typeCode = 513;
					}
				} else if ((typeCode & 1073741824) != 0) {
					typeCode = 631;
				}
			} else {
				net.sf.saxon.type.AtomicType type = ((AtomicValue)item).getTypeLabel();
				typeCode = type.getNameCode();
			}
			// Local name, URI and prefix all come from the NamePool entry for the chosen code.
			String displayName = context.getNamePool().getLocalName(typeCode);
			String uri = context.getNamePool().getURI(typeCode);
			String prefix = context.getNamePool().getPrefix(typeCode);
			if (prefix.Length == 0) {
				// for types in the XS namespace, the NamePool contains no prefix
				String p = context.getNamePool().suggestPrefixForURI(uri);
				if (p != null) {
					prefix = p;
				}
			}
			// Built from the prefix, URI and local name; an empty prefix is kept only when the
			// pool suggests none for the URI.
			return new QNameValue(prefix, uri, displayName);
		}
		
		/// <summary>
		/// These three accessors expose the context, its Controller and its Configuration directly
		/// to the calling expression.
		/// </summary>
		public static XPathContext getContext(XPathContext c)
		{
			return c;
		}
		
		public static Controller getController(XPathContext c)
		{
			return c.getController();
		}

		public static Configuration getConfiguration(XPathContext c)
		{
			return c.getConfiguration();
		}

		/// <summary>
		/// Prints the stack trace for this context into an in-memory byte stream. Carriage returns
		/// are removed so every line ends with a line feed alone.
		/// </summary>
		public static String printStack(XPathContext c)
		{
			java.io.ByteArrayOutputStream ba = new java.io.ByteArrayOutputStream(1000);
			StandardErrorListener.printStackTrace(new java.io.PrintStream(ba), c);
			String s = ba.toString();
			return s.Replace("\r", "");
		}
		
		/// <summary>
		/// Parses the context item's string value as processing-instruction style pairs. For
		/// content href="a.xsl" type="text/xsl" and name "type", it returns text/xsl. A missing
		/// attribute gives an empty string and a null name gives null.
		/// </summary>
		public static String getPseudoAttribute(XPathContext c, String name)
		{
			if (name == null) {
				return null;
			}
			Item contextItem = c.getContextItem();
			if (contextItem == null) {
				net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("The context item for saxon:getPseudoAttribute() is not set");
				err.setXPathContext(c);
				throw err;
			}		
			string value = net.sf.saxon.om.ProcInstParser.getPseudoAttribute(contextItem.getStringValue(), name);
			if (value == null) {
				return "";
			} else {
				return value;
			}
		}
		
		/// <summary>
		/// Truncating division: ROUND_DOWN drops digits beyond the scale toward zero, so 2 divided
		/// by 3 at scale 2 gives 0.66, and -2 divided by 3 gives -0.66.
		/// </summary>
		public static java.math.BigDecimal decimalDivide(java.math.BigDecimal arg1, java.math.BigDecimal arg2, int scale)
		{
			if (arg1 == null || arg2 == null)
			{
				return null;
			}
			return arg1.divide(arg2, scale, java.math.BigDecimal.ROUND_DOWN);
		}
		
		public static net.sf.saxon.value.Base64BinaryValue octetsToBase64Binary(byte[] @in)
		{
			if (@in == null) {
				return null;
			} else {
				return new net.sf.saxon.value.Base64BinaryValue(@in);
			}
		}
		public static net.sf.saxon.value.HexBinaryValue octetsToHexBinary(byte[] @in)
		{
			if (@in == null) {
				return null;
			} else {
				return new net.sf.saxon.value.HexBinaryValue(@in);
			}
		}
		
		/// <summary>
		/// Encodes each character to UTF-8 and returns the bytes as unsigned integers. The
		/// following character is passed along so a surrogate pair can be encoded as one code
		/// point. A null string gives an empty list.
		/// </summary>
		public static java.util.List stringToUtf8(String @in)
		{
			if (@in == null) {
				return java.util.Collections.EMPTY_LIST;
			} else {
				java.util.ArrayList list = new java.util.ArrayList(@in.Length * 2);
				byte[] buffer = new byte[4];
				for (int s = 0; s < @in.Length; s++) {
					int size = net.sf.saxon.charcode.UTF8CharacterSet.getUTF8Encoding(
                    	@in[s], s + 1 < @in.Length ? @in[s + 1] : '\x0000', buffer);
					for (int i = 0; i < size; i++) {	
						// The sbyte cast and the 0xff mask turn each byte into a value from 0 to
						// 255.
						list.add(new java.lang.Integer(0xff & (sbyte)buffer[i]));
					}
				}
				return list;
			}
		}
		
		public static byte[] base64BinaryToOctets(net.sf.saxon.value.Base64BinaryValue @in)
		{
			if (@in == null) {
				return null;
			} else {
				return @in.getBinaryValue();
			}
		}
		public static byte[] hexBinaryToOctets(net.sf.saxon.value.HexBinaryValue @in)
		{
			if (@in == null) {
				return null;
			} else {
				return @in.getBinaryValue();
			}
		}
		
		/// <summary>
		/// Decodes the bytes with the named charset, UTF-8 when encoding is null. Only the
		/// characters the single read returns are checked against XML's allowed set and then turned
		/// into the result string.
		/// </summary>
		public static String base64BinaryToString(XPathContext context, net.sf.saxon.value.Base64BinaryValue @in, String encoding)
		{
			if (@in == null) {
				return null;
			}
			if (encoding == null) {
				encoding = "UTF-8";
			}
			byte[] bytes = @in.getBinaryValue();
			var s = new java.io.ByteArrayInputStream(bytes);
			var r = new java.io.InputStreamReader(s, encoding);
			char[] chars = new char[bytes.Length];
			int used = r.read(chars, 0, chars.Length);
			checkBytes(chars, 0, used, context.getConfiguration().getNameChecker());
			return new String(chars, 0, used);
		}
		
		/// <summary>
		/// Encodes the string with the named charset, UTF-8 by default. Closing the writer flushes
		/// any buffered characters into the byte stream before its bytes are taken.
		/// </summary>
		public static net.sf.saxon.value.Base64BinaryValue stringToBase64Binary(String @in, String encoding)
		{
			if (@in == null) {
				return null;
			}
			if (encoding == null) {
				encoding = "UTF-8";
			}
			var s = new java.io.ByteArrayOutputStream(@in.Length);
			var w = new java.io.OutputStreamWriter(s, encoding);
			w.write(@in);
			w.close();
			byte[] bytes = s.toByteArray();
			return octetsToBase64Binary(bytes);
		}
		
		/// <summary>
		/// Same decoding and XML character check as base64BinaryToString, applied to the hex
		/// value's bytes.
		/// </summary>
		public static String hexBinaryToString(XPathContext context, net.sf.saxon.value.HexBinaryValue @in, String encoding)
		{
			if (@in == null) {
				return null;
			}
			if (encoding == null) {
				encoding = "UTF-8";
			}
			byte[] bytes = @in.getBinaryValue();
			var s = new java.io.ByteArrayInputStream(bytes);
			var r = new java.io.InputStreamReader(s, encoding);
			char[] chars = new char[bytes.Length];
			int used = r.read(chars, 0, chars.Length);
			checkBytes(chars, 0, used, context.getConfiguration().getNameChecker());
			return new String(chars, 0, used);
		}
		
		/// <summary>
		/// Same encoding as stringToBase64Binary; only the wrapping binary type differs.
		/// </summary>
		public static net.sf.saxon.value.HexBinaryValue stringToHexBinary(String @in, String encoding)
		{
			if (@in == null) {
				return null;
			}
			if (encoding == null) {
				encoding = "UTF-8";
			}
			var s = new java.io.ByteArrayOutputStream(@in.Length);
			var w = new java.io.OutputStreamWriter(s, encoding);
			w.write(@in);
			w.close();
			byte[] bytes = s.toByteArray();
			return octetsToHexBinary(bytes);
		}
		
		public static bool validCharacter(XPathContext c, int @in)
		{
			return c.getConfiguration().getNameChecker().isValidChar(@in);
			  
		}
		
		/// <summary>
		/// Creates a parentless namespace node whose name is the prefix and whose string value is
		/// the URI. A null prefix becomes empty, which stands for the default namespace. A
		/// non-empty prefix must be a valid NCName, and an empty or null URI is rejected.
		/// </summary>
		public static NodeInfo namespaceNode(XPathContext context, String prefix, String uri)
		{
			if (prefix == null) {
				prefix = "";
			} else if (prefix.Length != 0) {
                NameChecker nc = context.getConfiguration().getNameChecker();
				if (!nc.isValidNCName(prefix)) {
                    throw new net.sf.saxon.trans.XPathException("Namespace prefix " + net.sf.saxon.trans.Err.wrap(prefix) + " is not a valid NCName");
				}
			}
			if (uri == null || uri.Length == 0) {
				throw new net.sf.saxon.trans.XPathException("URI of namespace node must not be empty");
			}
			NamePool np = context.getNamePool();
			Orphan node = new Orphan(context.getConfiguration());
			node.setNodeKind(net.sf.saxon.type.Type.NAMESPACE);
			node.setNameCode(np.allocate("", "", prefix));
			node.setStringValue(uri);
			return node;
		}
		
		/// <summary>
		/// Makes two passes over a fresh iterator each time: the first counts the names to size the
		/// array, and the second fills it in iteration order.
		/// </summary>
		public static String[] unparsedEntities(DocumentInfo doc)
		{
			java.util.Iterator entities = doc.getUnparsedEntityNames();
			int numEntities = 0;
			while (entities.hasNext()) {
				entities.next();
				numEntities++;
			}
			String[] answer = new String[numEntities];
			entities = doc.getUnparsedEntityNames();
			numEntities = 0;
			while (entities.hasNext()) {
				  answer[numEntities++] = (String)entities.next();
			}
			return answer;
		}
		
		/// <summary>
		/// A dateTime without a timezone is first given the context's implicit timezone, or UTC
		/// when no dynamic context is available. The lookup's null result is passed through as
		/// null.
		/// </summary>
		public static BooleanValue inSummerTime(XPathContext context, DateTimeValue date, String region)
		{
			if (date == null) {
			    return null;
		    }
		    if (!date.hasTimezone()) {
			    try {
				    date = (DateTimeValue)date.adjustTimezone(context.getImplicitTimezone());
			    } catch (NoDynamicContextException e) {
				    date = (DateTimeValue)date.adjustTimezone(0);
			    }
		    }
		    java.lang.Boolean d = net.sf.saxon.number.NamedTimeZone.inSummerTime(date, region);
		    return (d == null ? null : BooleanValue.get(d.booleanValue()));
		}
		
		/// <summary>
		/// Normalises a missing timezone the same way as inSummerTime, then asks for the region's
		/// civil offset in milliseconds. The offset is divided by 60000 to get minutes, so 3600000
		/// becomes 60.
		/// </summary>
		public static DateTimeValue adjustToCivilTime(XPathContext context, DateTimeValue date, String region)
		{
			if (date == null) {
			    return null;
		    }
		    if (!date.hasTimezone()) {
			    try {
				    date = (DateTimeValue)date.adjustTimezone(context.getImplicitTimezone());
			    } catch (NoDynamicContextException e) {
				    date = (DateTimeValue)date.adjustTimezone(0);
			    }
		    }
		    int diff = net.sf.saxon.number.NamedTimeZone.civilTimeOffset(date, region);
		    return (DateTimeValue)date.adjustTimezone(diff / 60000); // milliseconds to minutes
		}
		
		/// <summary>
		/// Scans the characters from start up to end, joining a high surrogate with the next
		/// character into one code point before checking it. A high surrogate in the last position
		/// is checked on its own. The first character XML does not allow raises XTDE1180 with its
		/// hex value in the message.
		/// </summary>
		private static void checkBytes(char[] chars, int start, int end, NameChecker checker)
		{
			int pos = start;
			while (pos < end)
			{
				int ch = chars[pos];
				if (UTF16CharacterSet.isHighSurrogate(ch) && pos + 1 < end)
				{
					pos++;
					char low = chars[pos];
					ch = UTF16CharacterSet.combinePair((char)ch, low);
				}
				if (checker.isValidChar(ch) == false)
				{
					var err = new net.sf.saxon.trans.XPathException("The byte sequence contains a character not allowed by XML (hex " + java.lang.Integer.toHexString(ch) + ')');
					err.setErrorCode("XTDE1180");
					throw err;
				}
				pos++;
			}
		}
	}
}
