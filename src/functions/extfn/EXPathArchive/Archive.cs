/*
 * Implements archive functions for Saxon extension calls over ZIP data held as xs:base64Binary
 * values: listing entries as names, element nodes or XDM maps, extracting entry bytes or decoded
 * text, and creating, updating or deleting entries. Every operation reads the input through a
 * ZipInputStream over an in-memory byte array. Writing operations rebuild the whole archive
 * through a ZipOutputStream into a byte array. Public methods turn XPath sequences or maps into
 * lists of Entry requests and hand them to shared workers such as extractEntries, delete,
 * updateFromEntries and createFromEntries. Problems are reported through error. The static name
 * and decoder tables are filled once in the static constructor and only read afterwards.
 */
using System;

#pragma warning disable 109


namespace com.weldelia.functions.extfn.EXPathArchive {
	public class Archive : global::java.lang.Object {
		/// <summary>
		/// Value returned by both version() and the VERSION property; it is set once in the static
		/// constructor.
		/// </summary>
		internal static global::net.sf.saxon.value.BigDecimalValue versionNumber;
		/// <summary>
		/// Namespace and prefix for the element names made by qnameNS; attribute names made by
		/// qname have no namespace.
		/// </summary>
		public const string NAMESPACE = "http://expath.org/ns/archive";
		public const string PREFIX = "arch";
		/// <summary>
		/// Error codes raised by error are QNames in this namespace with this prefix, whose local
		/// part is one of the ERROR_ constants below.
		/// </summary>
		public const string ERROR_NAMESPACE = "http://expath.org/ns/archive";
		public const string ERROR_PREFIX = "arch";
		/// <summary>
		/// Maps each ArchiveType to the lower-case name written into output, such as the format
		/// attribute or map entry.
		/// </summary>
		[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Lcom/weldelia/functions/extfn/EXPathArchive/Archive$ArchiveType;Ljava/lang/String;>;")]
		private static global::java.util.HashMap archiveTypes;
		/// <summary>
		/// Maps each CompressionType to its output name. stringToCompressionType also searches this
		/// table in reverse to parse user-supplied compression options.
		/// </summary>
		[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Lcom/weldelia/functions/extfn/EXPathArchive/Archive$CompressionType;Ljava/lang/String;>;")]
		private static global::java.util.HashMap compressionTypes;
		/// <summary>
		/// Supported charsets, keyed by upper-case name. Text extraction upper-cases the requested
		/// encoding before the lookup, and a missing key raises unknown-encoding.
		/// </summary>
		[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Ljava/lang/String;Ljava/nio/charset/CharsetDecoder;>;")]
		private static global::java.util.HashMap decoders;
		private const bool USE_ELEMENTS = false;
		/// <summary>
		/// Local parts of the error QNames passed to error.
		/// </summary>
		private const string ERROR_UNKNOWN_ENTRY = "unknown-entry";
		private const string ERROR_ENTRY_DATA_MISMATCH = "entry-data-mismatch";
		private const string ERROR_UNKNOWN_ENCODING = "unknown-encoding";
		private const string ERROR_DECODING = "decoding-error";
		private const string ERROR_OPTION = "option-error";
		/// <summary>
		/// Turns a sequence of requested entry names into Entry objects, each built from the
		/// template and one name. A map item contributes each of its keys as a name, and its values
		/// are ignored; any other item contributes its string value. A null sequence returns an
		/// empty list at once, and an empty sequence gives an empty list through the loop. Example:
		/// (map{'a.txt':..., 'b.txt':...}, 'c.txt') yields three entries, with a.txt and b.txt in
		/// the map's key order followed by c.txt.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Sequence<*>;Lcom/weldelia/functions/extfn/EXPathArchive/En" +
		                                   "try;)Ljava/util/ArrayList<Lcom/weldelia/functions/extfn/EXPathArchive/Entry;>;")
		]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 121, 102, 99, 130, 135, 106, 104, 140, 107, 150, 98, 216})]
		private static global::java.util.ArrayList toExtractionEntries(global::net.sf.saxon.om.Sequence seq,
		                                                               global::com.weldelia.functions.extfn.EXPathArchive.Entry template) {
			global::java.util.ArrayList entries = new global::java.util.ArrayList();
			if ((object) seq == null) {
				return entries;
			}
			global::net.sf.saxon.om.SequenceIterator it = seq.iterate();
			global::net.sf.saxon.om.Item item;
			while ((object) (item = it.next()) != null) {
				if (item is global::net.sf.saxon.ma.map.MapItem) {
					global::net.sf.saxon.tree.iter.AtomicIterator keys = ((global::net.sf.saxon.ma.map.MapItem) item).keys();
					global::net.sf.saxon.value.AtomicValue key;
					while ((object) (key = keys.next()) != null) {
						entries.add(new global::com.weldelia.functions.extfn.EXPathArchive.Entry(template, key.getStringValue()));
					}
				} else {
					entries.add(new global::com.weldelia.functions.extfn.EXPathArchive.Entry(template, item.getStringValue()));
				}
			}
			return entries;
		}

		/// <summary>
		/// Always throws. It builds an XPathException with msg and an error-code QName in the
		/// archive error namespace. Callers rely on this: code that follows an error(...) call
		/// inside an if block only runs when the condition was false.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {22, 103, 118})]
		private static void error(string msg, string errCode) {
			global::net.sf.saxon.trans.XPathException err = new global::net.sf.saxon.trans.XPathException(msg);
			err.setErrorCodeQName(new global::net.sf.saxon.om.StructuredQName(ERROR_PREFIX, ERROR_NAMESPACE, errCode));
			throw err;
		}

		/// <summary>
		/// Reverse lookup in compressionTypes. It returns the CompressionType whose output name
		/// equals str exactly, or null if none does. Matching is case-sensitive, so 'deflate' gives
		/// DEFLATE but 'DEFLATE' gives null. Callers store the result as an entry's compression,
		/// and createFromEntries treats anything other than STORED, null included, as deflate.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {55, 127, 5, 120, 130, 98})]
		private static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType
			stringToCompressionType(string str) {
			global::java.util.Iterator iter = compressionTypes.keySet().iterator();
			while (iter.hasNext()) {
				global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType type = (global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType) iter.next();
				if (((string) compressionTypes.get(type)).Equals((object) str)) {
					return type;
				}
			}
			return null;
		}

		/// <summary>
		/// Base of the add overloads: wraps key as an xs:string and returns the map produced by
		/// addEntry. Callers must use the returned map, as entriesMap does with map = add(...).
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(339)]
		public static global::net.sf.saxon.ma.map.HashTrieMap add(global::net.sf.saxon.ma.map.HashTrieMap map,
		                                                          string key,
		                                                          global::net.sf.saxon.value.AtomicValue val) {
			return map.addEntry(new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) key), val);
		}

		/// <summary>
		/// Reads only the entry headers. Each getNextEntry moves to the next local header, and
		/// closeEntry skips that entry's data, so the returned ZipEntry objects carry names,
		/// methods, sizes and times but no content. The stream is closed at the end, so the caller
		/// must not read from it afterwards. An archive with no entries gives an empty list.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Ljava/util/zip/ZipInputStream;)Ljava/util/ArrayList<Ljava/util/zip/ZipEntry;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 239, 134, 106, 104, 136, 102})]
		private static global::java.util.ArrayList getEntries(global::java.util.zip.ZipInputStream inputStream) {
			global::java.util.ArrayList entries = new global::java.util.ArrayList();
			global::java.util.zip.ZipEntry entry;
			while ((object) (entry = inputStream.getNextEntry()) != null) {
				entries.add(entry);
				inputStream.closeEntry();
			}
			inputStream.close();
			return entries;
		}

		/// <summary>
		/// Translates a ZipEntry method code into a CompressionType. DEFLATED and STORED map
		/// directly; every other code, including -1 for an unset method, gives UNKNOWN.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {66, 100, 134, 99, 134})]
		private static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType zipCompressions(int method) {
			if (method == global::java.util.zip.ZipEntry.DEFLATED) {
				return global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.DEFLATE;
			} else if (method == global::java.util.zip.ZipEntry.STORED) {
				return global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.STORED;
			} else {
				return global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.UNKNOWN;
			}
		}

		/// <summary>
		/// Element names in the archive namespace with the arch prefix, used for the entry, dir and
		/// options elements.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(155)]
		private static global::net.sf.saxon.om.NodeName qnameNS(string name) {
			return new global::net.sf.saxon.om.FingerprintedQName(PREFIX, NAMESPACE, name);
		}

		/// <summary>
		/// No-namespace names, used for the attributes on those elements.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(144)]
		private static global::net.sf.saxon.om.NodeName qname(string name) {
			return new global::net.sf.saxon.om.NoNamespaceName(name);
		}

		/// <summary>
		/// Opens an element on the receiver as untyped, with no location and no property flags.
		/// Attributes for it must follow before startContent is called.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 102, 116})]
		private static void startElement(global::net.sf.saxon.@event.Receiver r, global::net.sf.saxon.om.NodeName element)
			 {
			r.startElement(element, global::net.sf.saxon.type.Untyped.getInstance(), global::net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
		}

		/// <summary>
		/// Writes a numeric attribute as its decimal text typed as xs:string; for example, 2048L
		/// becomes "2048".
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 89, 127, 20})]
		private static void attribute(global::net.sf.saxon.@event.Receiver r, global::net.sf.saxon.om.NodeName attrName,
		                              long value) {
			string text = global::java.lang.Long.valueOf(value).toString();
			r.attribute(attrName, global::net.sf.saxon.type.BuiltInAtomicType.STRING, (global::java.lang.CharSequence) text, global::net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
		}

		/// <summary>
		/// Writes a string attribute typed as xs:string with no location. It must be called between
		/// startElement and startContent.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 75, 127, 10})]
		private static void attribute(global::net.sf.saxon.@event.Receiver r, global::net.sf.saxon.om.NodeName attrName,
		                              string value) {
			r.attribute(attrName, global::net.sf.saxon.type.BuiltInAtomicType.STRING, (global::java.lang.CharSequence) value, global::net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
		}

		/// <summary>
		/// Builds an XDM map keyed by entry name, whose values are maps of that entry's properties,
		/// reading the archive once in stream order. position counts entries from 1 in archive
		/// order. size, compressed-size and last-modified appear only when ZipEntry reports a value
		/// other than -1, while compression is always present as a name from compressionTypes. With
		/// returnContent true, each entry's bytes are also stored under content. Example: an
		/// archive holding a.txt then b/ gives key a.txt with position 1 and key b/ with position
		/// 2.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 66, 102, 97, 112, 107, 166, 99, 142, 103, 119, 110, 144, 110, 144, 110, 110, 37, 167, 127, 10, 136, 109, 140, 109, 42, 135, 134, 112, 102, 101, 102})]
		public static global::net.sf.saxon.ma.map.MapItem entriesMap(global::net.sf.saxon.expr.XPathContext context,
		                                                             global::net.sf.saxon.value.Base64BinaryValue @in,
		                                                             global::net.sf.saxon.value.BooleanValue returnContent) {
			global::net.sf.saxon.ma.map.HashTrieMap map = new global::net.sf.saxon.ma.map.HashTrieMap();
			global::java.util.zip.ZipInputStream attList = new global::java.util.zip.ZipInputStream(new global::java.io.ByteArrayInputStream(@in.getBinaryValue()));
			// buf is the read chunk and baos gathers one entry's data. baos is reset after each
			// entry so that contents never run into each other.
			byte[] buf = new byte[4096];
			global::java.io.ByteArrayOutputStream baos = new global::java.io.ByteArrayOutputStream();
			int position = 1;
			global::java.util.zip.ZipEntry entry;
			while ((object) (entry = attList.getNextEntry()) != null) {
				global::net.sf.saxon.ma.map.HashTrieMap entryMap = new global::net.sf.saxon.ma.map.HashTrieMap();
				entryMap = add(entryMap, "position", position++);
				long attribute;
				// -1 is ZipEntry's marker for an unknown value, so such keys are left out instead
				// of holding a sentinel.
				if ((attribute = entry.getSize()) != -1L) {
					entryMap = add(entryMap, "size", attribute);
				}
				if ((attribute = entry.getCompressedSize()) != -1L) {
					entryMap = add(entryMap, "compressed-size", attribute);
				}
				if ((attribute = entry.getTime()) != -1L) {
					// getTime gives milliseconds since the epoch. The value is turned into an
					// xs:dateTime and stored as its string form.
					entryMap = add(entryMap, "last-modified", global::net.sf.saxon.value.DateTimeValue.fromJavaTime(attribute).getStringValue());
				}
				entryMap = add(entryMap, "compression", (string) compressionTypes.get(zipCompressions(entry.getMethod())));
				// requested content
				if (returnContent.getBooleanValue()) {
					int len;
					// read returns decompressed bytes of the current entry and reaches its end
					// (-1) at that entry's end, not the archive's, so this loop gathers exactly
					// one entry.
					while ((len = attList.read(buf)) > 0) {
						baos.write(buf, 0, len);
					}
					entryMap = add(entryMap, "content", new global::net.sf.saxon.value.Base64BinaryValue(baos.toByteArray()));
					baos.reset();
				}
				// The key is the entry name. If two entries share a name, the later one takes the
				// key's place in the outer map.
				map = add(map, entry.getName(), entryMap);
				// closeEntry skips any unread data so that getNextEntry starts at the next header;
				// this matters when content was not requested.
				attList.closeEntry();
			}

			attList.close();
			return map;
		}

		/// <summary>
		/// Wraps val as an Int64Value. An int argument such as position++ also resolves to this
		/// overload.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(347)]
		public static global::net.sf.saxon.ma.map.HashTrieMap add(global::net.sf.saxon.ma.map.HashTrieMap map,
		                                                          string key, long val) {
			return add(map, key, new global::net.sf.saxon.value.Int64Value(val));
		}

		/// <summary>
		/// Wraps val as an xs:string before adding it.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(343)]
		public static global::net.sf.saxon.ma.map.HashTrieMap add(global::net.sf.saxon.ma.map.HashTrieMap map,
		                                                          string key,
		                                                          string val) {
			return add(map, key, new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) val));
		}

		/// <summary>
		/// Nests a per-entry map under key; entriesMap uses this to build the outer map.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(334)]
		private static global::net.sf.saxon.ma.map.HashTrieMap add(global::net.sf.saxon.ma.map.HashTrieMap map,
		                                                           string key,
		                                                           global::net.sf.saxon.ma.map.HashTrieMap addMap)
			 {
			return map.addEntry(new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) key), addMap);
		}

		/// <summary>
		/// Identifies the container by its leading bytes. The slice from EXPathBinary.part with
		/// start 0 and length 4 is compared with ZIP_MAGIC_NUM. If that fails, the slice with
		/// length 2 is compared with GZIP_MAGIC_NUM, and anything else gives UNKNOWN. Zip is tested
		/// first.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 202, 127, 4, 123, 127, 7, 134, 127, 7, 134})]
		public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType
			archiveType(global::net.sf.saxon.value.Base64BinaryValue @in) {
			global::net.sf.saxon.value.Base64BinaryValue ZIP_MAGIC_NUM = new global::net.sf.saxon.value.Base64BinaryValue(new byte[] {80, 75, 3, 4});
			global::net.sf.saxon.value.Base64BinaryValue GZIP_MAGIC_NUM = new global::net.sf.saxon.value.Base64BinaryValue(new byte[] {31, unchecked((byte) -117)});
			if (EXPathBinary.part(new global::net.sf.saxon.om.One(@in),
				global::net.sf.saxon.om.One.integer(0L), global::net.sf.saxon.om.One.integer(4L)).head().Equals(ZIP_MAGIC_NUM)) {
				return global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType.ZIP;
			} else if (EXPathBinary.part(new global::net.sf.saxon.om.One(@in),
				global::net.sf.saxon.om.One.integer(0L), global::net.sf.saxon.om.One.integer(2L)).head().Equals(GZIP_MAGIC_NUM)) {
				return global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType.GZIP;
			} else {
				return global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType.UNKNOWN;
			}
		}

		/// <summary>
		/// Summarises the methods of all entries. The first known method is kept, and any later
		/// entry with a different method makes the result MIXED at once. UNKNOWN is also the
		/// starting state, so an entry that maps to UNKNOWN is replaced by the next entry's method
		/// when it comes first, but counts as a difference when it comes later. Examples: [DEFLATE,
		/// DEFLATE] gives DEFLATE, [STORED, DEFLATE] gives MIXED, [UNKNOWN, STORED] gives STORED,
		/// and an archive with no entries gives UNKNOWN.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 251, 102, 97, 47, 159, 0, 108, 104, 100, 100, 134, 98})]
		private static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType
			compressionMethods(global::net.sf.saxon.value.Base64BinaryValue @in) {
			global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType method = global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.UNKNOWN;
			// getEntries reads headers only and closes this stream itself.
			global::java.util.ArrayList entries = getEntries(new global::java.util.zip.ZipInputStream(new global::java.io.ByteArrayInputStream(@in.getBinaryValue())));
			global::java.util.Iterator iter = entries.iterator();
			while (iter.hasNext()) {
				global::java.util.zip.ZipEntry entry = (global::java.util.zip.ZipEntry) iter.next();
				global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType type = zipCompressions(entry.getMethod());
				if (method == global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.UNKNOWN) {
					method = type;
				} else if (method != type) {
					return global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.MIXED;
				}
			}
			
			return method;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(329)]
		public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType
			compressionType(global::net.sf.saxon.value.Base64BinaryValue @in) {
			return global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.UNKNOWN;
		}

		/// <summary>
		/// Raises unknown-entry if any requested entries remain unmatched; an empty list returns
		/// normally. The names are joined with ", ". With x and y left, the message reads "No
		/// entries x, y found in archive"; with only x, it reads "No entry x found in archive".
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Ljava/util/ArrayList<Lcom/weldelia/functions/extfn/EXPathArchive/Entry;>;)V")
		]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 147, 107, 127, 16, 107, 127, 18, 107, 251, 61, 233, 70, 159, 7})]
		private static void checkUnfound(global::java.util.ArrayList entries) {
			if (!entries.isEmpty()) {
				string errMsg = "No entr" + (entries.size() != 1 ? "ies" : "y");
				for (int i = 0, size = entries.size(); i < size; ++i) {
					errMsg += " " + ((global::com.weldelia.functions.extfn.EXPathArchive.Entry) entries.get(i)).name;
					if (i != entries.size() - 1) {
						errMsg += ",";
					}
				}
				error(errMsg + " found in archive", ERROR_UNKNOWN_ENTRY);
			}
		}

		/// <summary>
		/// Same as the two-argument form with a null template. It is used where only names matter:
		/// binary extraction, deletion and extractMap.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Sequence<*>;)Ljava/util/ArrayList<Lcom/weldelia/functions/extfn/EXPathArchive/Entry;>;")]
		[global::IKVM.Attributes.LineNumberTable(220)]
		private static global::java.util.ArrayList toExtractionEntries(global::net.sf.saxon.om.Sequence seq) {
			return toExtractionEntries(seq,
				null);
		}

		/// <summary>
		/// Reads each requested entry's bytes in one pass over the archive and returns them in the
		/// order they were requested. extEntries works as a to-do list: matched names are removed,
		/// the loop stops early once it is empty, and leftovers make checkUnfound raise
		/// unknown-entry. notFound keeps a copy of the original request, so the result follows
		/// request order and repeats a name as often as it was asked for. Example: requests (b, a,
		/// b) against an archive holding a then b give the contents of b, a, b. The caller's list
		/// is modified.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/value/Base64BinaryValue;Ljava/util/ArrayList<Lcom/weldelia/functions" +
		                                   "/extfn/EXPathArchive/Entry;>;)Ljava/util/ArrayList<Lcom/weldelia/functions/ext" +
		                                   "fn/EXPathArchive/Entry;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 161, 108, 102, 107, 102, 97, 145, 103, 122, 105, 105, 141, 110, 140, 125, 47, 198, 102, 204, 103, 101, 103, 102, 127, 0, 117, 98})]
		private static global::java.util.ArrayList
			extractEntries(global::net.sf.saxon.value.Base64BinaryValue @in, global::java.util.ArrayList extEntries) {
			global::java.util.ArrayList notFound = (global::java.util.ArrayList) extEntries.clone();
			global::java.util.ArrayList entries = new global::java.util.ArrayList();
			byte[] buf = new byte[4096];
			global::java.io.ByteArrayOutputStream baos = new global::java.io.ByteArrayOutputStream();
			global::java.util.zip.ZipInputStream attList = new global::java.util.zip.ZipInputStream(new global::java.io.ByteArrayInputStream(@in.getBinaryValue()));
			// Maps entry name to the extracted Entry; the final loop reads from it by name.
			global::java.util.HashMap found = new global::java.util.HashMap();
			global::java.util.zip.ZipEntry entry;
			// The isEmpty test ends the scan as soon as every request has been met, leaving later
			// entries unread.
			while ((object) (entry = attList.getNextEntry()) != null && !extEntries.isEmpty()) {
				string fileName = entry.getName();
				// A name-only Entry used as the search key for contains, indexOf and remove, which
				// match through Entry's equality.
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entryEntry = new global::com.weldelia.functions.extfn.EXPathArchive.Entry(
					fileName);
				if (extEntries.contains(entryEntry)) {
					int len;
					while ((len = attList.read(buf)) > 0) {
						baos.write(buf, 0, len);
					}
					// The stored Entry is built from the matching request entry and the bytes just
					// read, so later steps can read both the request's settings and the content
					// from it.
					found.put(fileName, new global::com.weldelia.functions.extfn.EXPathArchive.Entry((global::com.weldelia.functions.extfn.EXPathArchive.Entry) extEntries.get(extEntries.indexOf(entryEntry)), new global::net.sf.saxon.value.Base64BinaryValue(baos.toByteArray())));
					baos.reset();
					// Make sure not to extract duplicates
					while (extEntries.remove(entryEntry)) {
					}
				}
				attList.closeEntry();
			}

			attList.close();
			// This check runs before the result is assembled, so any missing name fails the whole
			// call and no partial result is returned.
			checkUnfound(extEntries);
			for (global::java.util.Iterator iter = notFound.iterator(); iter.hasNext();) {
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entryEntry = (global::com.weldelia.functions.extfn.EXPathArchive.Entry) iter.next();
				// Each requested name, duplicates included, is looked up in found. checkUnfound
				// has already ensured that every one of these lookups has a match.
				entries.add(found.get((object) entryEntry.name));
			}
			
			return entries;
		}

		/// <summary>
		/// Decodes the named entries as text in the given encoding. The encoding is upper-cased
		/// before it is set on the template. So 'utf-8' and 'iso-8859-1' find the UTF-8 and
		/// ISO-8859-1 keys of the decoders table, while a name missing from that table, such as
		/// 'utf8', fails later with unknown-encoding.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/Z" +
		                                   "eroOrMore<Lnet/sf/saxon/value/StringValue;>;Lnet/sf/saxon/om/One<Lnet/sf/saxo" +
		                                   "n/value/StringValue;>;)Lnet/sf/saxon/om/ZeroOrMore<+Lnet/sf/saxon/value/String" +
		                                   "Value;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 226, 102, 123})]
		public static global::net.sf.saxon.om.ZeroOrMore extractText(global::net.sf.saxon.om.One @in,
		                                                             global::net.sf.saxon.om.ZeroOrMore entries,
		                                                             global::net.sf.saxon.om.One encoding) {
			global::com.weldelia.functions.extfn.EXPathArchive.Entry template = new global::com.weldelia.functions.extfn.EXPathArchive.Entry();
			template.setEncoding(((global::net.sf.saxon.value.StringValue) encoding.head()).getStringValue().ToUpper());
			return extractText((global::net.sf.saxon.value.Base64BinaryValue) @in.head(), toExtractionEntries((global::net.sf.saxon.om.Sequence) entries, template));
		}

		/// <summary>
		/// Extracts the requested entries through extractEntries and decodes each entry's bytes
		/// with the charset named by its encoding. It returns one xs:string per request, in request
		/// order. An encoding missing from the decoders table raises unknown-encoding, and
		/// malformed or unmappable bytes raise decoding-error; in both cases no partial result is
		/// returned.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/value/Base64BinaryValue;Ljava/util/ArrayList<Lcom/weldelia/functions" +
		                                   "/extfn/EXPathArchive/Entry;>;)Lnet/sf/saxon/om/ZeroOrMore<+Lnet/sf/saxon/value/" +
		                                   "StringValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 235, 102, 127, 5, 118, 99, 191, 10, 103, 109, 105, 106, 105, 109, 105, 105, 143, 105, 143, 143, 110, 114, 127, 11, 101})]
		private static global::net.sf.saxon.om.ZeroOrMore extractText(global::net.sf.saxon.value.Base64BinaryValue @in,
		                                                              global::java.util.ArrayList entries) {
			global::java.util.ArrayList decodedEntries = new global::java.util.ArrayList();
			for (global::java.util.Iterator iter = extractEntries(@in,
				entries).iterator(); iter.hasNext();) {
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entry = (global::com.weldelia.functions.extfn.EXPathArchive.Entry) iter.next();
				
				global::java.nio.charset.CharsetDecoder decoder = (global::java.nio.charset.CharsetDecoder) decoders.get((object) entry.encoding);
				if ((object) decoder == null) {
					error("Unsupported encoding in text encode/decode:" + entry.encoding, ERROR_UNKNOWN_ENCODING);
				}
				// The decoders are shared statics, so a fresh decoder for the same charset is made
				// for each entry and no decoding state is shared.
				decoder = decoder.charset().newDecoder().onMalformedInput(global::java.nio.charset.CodingErrorAction.REPORT);
				
				byte[] bytes = entry.content.getBinaryValue();
				global::java.nio.ByteBuffer BB = global::java.nio.ByteBuffer.wrap(bytes);
				// The char array is as long as the byte array because each supported charset
				// yields at most one char per input byte. CB.position() afterwards is the number
				// of chars actually written. Example: 'héllo' in UTF-8 is 6 bytes, so 6 chars are
				// reserved and the position ends at 5.
				char[] chars = new char[bytes.Length];
				global::java.nio.CharBuffer CB = global::java.nio.CharBuffer.wrap(chars);
				// endOfInput is true because the whole entry is passed in one buffer. A truncated
				// byte sequence at the end therefore counts as malformed instead of waiting for
				// more input.
				global::java.nio.charset.CoderResult result = decoder.decode(BB,
					CB, true);
				// The checks run in order and each error call throws, so the first matching case
				// decides the message.
				if (result.isError()) {
					if (result.isMalformed()) {
						error("Malformed input in decoding", ERROR_DECODING);
					}
					if (result.isUnmappable()) {
						error("Unmappable input in decoding", ERROR_DECODING);
					}
					error("Other error in decoding", ERROR_DECODING);
				}
				// Only the first position() chars hold decoded text. This copy trims off the
				// unused tail of chars.
				char[] cc = new char[CB.position()];
				global::System.Array.Copy(chars, 0, cc, 0,
					CB.position());
				decodedEntries.add(new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) new string(cc)));
			}
			
			return new global::net.sf.saxon.om.ZeroOrMore(decodedEntries);
		}

		/// <summary>
		/// Works like the private extractText, but decides per entry. An entry whose encoding is
		/// null is returned as its xs:base64Binary content. An entry with an encoding is decoded to
		/// xs:string, with the same decoding steps and errors. The result array follows request
		/// order, so a caller can pair it with the requested names.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/value/Base64BinaryValue;Ljava/util/ArrayList<Lcom/weldelia/functions" +
		                                   "/extfn/EXPathArchive/Entry;>;)[Lnet/sf/saxon/value/AtomicValue;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 20, 102, 127, 5, 107, 118, 99, 191, 10, 103, 109, 105, 106, 105, 109, 105, 105, 143, 105, 143, 143, 110, 114, 127, 11, 98, 141, 101})]
		private static global::net.sf.saxon.value.AtomicValue[]
			_extractMap(global::net.sf.saxon.value.Base64BinaryValue @in, global::java.util.ArrayList entries) {
			global::java.util.ArrayList vals = new global::java.util.ArrayList();
			for (global::java.util.Iterator iter = extractEntries(@in,
				entries).iterator(); iter.hasNext();) {
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entry = (global::com.weldelia.functions.extfn.EXPathArchive.Entry) iter.next();
				
				// This branch chooses text or binary output for each entry independently of the
				// others.
				if (entry.encoding != null) {
					global::java.nio.charset.CharsetDecoder decoder = (global::java.nio.charset.CharsetDecoder) decoders.get((object) entry.encoding);
					if ((object) decoder == null) {
						error("Unsupported encoding in text encode/decode:" + entry.encoding, ERROR_UNKNOWN_ENCODING);
					}
					decoder = decoder.charset().newDecoder().onMalformedInput(global::java.nio.charset.CodingErrorAction.REPORT);
					
					byte[] bytes = entry.content.getBinaryValue();
					global::java.nio.ByteBuffer BB = global::java.nio.ByteBuffer.wrap(bytes);
					char[] chars = new char[bytes.Length];
					global::java.nio.CharBuffer CB = global::java.nio.CharBuffer.wrap(chars);
					global::java.nio.charset.CoderResult result = decoder.decode(BB,
						CB, true);
					if (result.isError()) {
						if (result.isMalformed()) {
							error("Malformed input in decoding", ERROR_DECODING);
						}
						if (result.isUnmappable()) {
							error("Unmappable input in decoding", ERROR_DECODING);
						}
						error("Other error in decoding", ERROR_DECODING);
					}
					char[] cc = new char[CB.position()];
					global::System.Array.Copy(chars, 0, cc, 0,
						CB.position());
					vals.add(new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) new string(cc)));
				} else {
					// The binary content is returned as it is, without decoding.
					vals.add((object) entry.content);
				}
			}
			
			// toArray fills the presized array, returning the values typed as AtomicValue[].
			return (global::net.sf.saxon.value.AtomicValue[]) vals.toArray(new global::net.sf.saxon.value.AtomicValue[vals.size()]);
		}

		/// <summary>
		/// Works like extractText with an encoding, but entries is a sequence holding a map. The
		/// map's keys name the entries to decode, and its values are not read.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/One" +
		                                   "<Lnet/sf/saxon/ma/map/MapItem;>;Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Strin" +
		                                   "gValue;>;)Lnet/sf/saxon/om/ZeroOrMore<+Lnet/sf/saxon/value/StringValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 62, 102, 123})]
		public static global::net.sf.saxon.om.ZeroOrMore extractTextMap(global::net.sf.saxon.om.One @in,
		                                                                global::net.sf.saxon.om.One entries,
		                                                                global::net.sf.saxon.om.One encoding) {
			global::com.weldelia.functions.extfn.EXPathArchive.Entry template = new global::com.weldelia.functions.extfn.EXPathArchive.Entry();
			template.setEncoding(((global::net.sf.saxon.value.StringValue) encoding.head()).getStringValue().ToUpper());
			return extractText((global::net.sf.saxon.value.Base64BinaryValue) @in.head(), toExtractionEntries(entries, template));
		}

		/// <summary>
		/// Rebuilds the archive without the entries named in extractionEntries. Every other entry
		/// is read, and its decompressed bytes are written under a fresh ZipEntry with the original
		/// name, method, size, CRC and time, so a deflated entry is compressed again instead of
		/// being copied raw. Each match removes one occurrence from the list, so a single request
		/// deletes one entry and a later entry of the same name is kept. Names left over raise
		/// unknown-entry through checkUnfound.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Ljava/util/ArrayLi" +
		                                   "st<Lcom/weldelia/functions/extfn/EXPathArchive/Entry;>;)Lnet/sf/saxon/om/One<" +
		                                   "Lnet/sf/saxon/value/Base64BinaryValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 88, 107, 102, 102, 103, 97, 155, 111, 105, 105, 109, 98, 110, 140, 110, 110, 110, 110, 110, 104, 108, 102, 102, 98, 137, 103, 101, 135, 250, 71, 226, 58, 98, 179, 168, 102})]
		private static global::net.sf.saxon.om.One delete(global::net.sf.saxon.om.One @in,
		                                                  global::java.util.ArrayList extractionEntries)
			{
			byte[] buf = new byte[4096];
			global::java.io.ByteArrayOutputStream baos = new global::java.io.ByteArrayOutputStream();
			// storez receives the new archive's bytes; baos holds one entry's data at a time.
			global::java.io.ByteArrayOutputStream storez = new global::java.io.ByteArrayOutputStream();
			global::java.util.zip.ZipOutputStream outStream = new global::java.util.zip.ZipOutputStream(storez);
			global::java.util.zip.ZipInputStream inStream = new global::java.util.zip.ZipInputStream(new global::java.io.ByteArrayInputStream(((global::net.sf.saxon.value.Base64BinaryValue) @in.head()).getBinaryValue()));
			global::java.util.zip.ZipEntry entry;
			while ((object) (entry = inStream.getNextEntry()) != null) {
				string fileName = entry.getName();
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entryEntry = new global::com.weldelia.functions.extfn.EXPathArchive.Entry(
					fileName);
				if (!extractionEntries.contains(entryEntry)) {
					int len;
					while ((len = inStream.read(buf)) > 0) {
						baos.write(buf, 0, len);
					}
					
					// A new ZipEntry carries over only the name, method, size, CRC and time, so no
					// compressed size from the input reaches a stream that recompresses the data.
					// For a STORED entry, the size and CRC must be set before putNextEntry.
					global::java.util.zip.ZipEntry new_entry = new global::java.util.zip.ZipEntry(entry.getName());
					new_entry.setMethod(entry.getMethod());
					new_entry.setSize(entry.getSize());
					new_entry.setCrc(entry.getCrc());
					new_entry.setTime(entry.getTime());
					outStream.putNextEntry(new_entry);
					outStream.write(baos.toByteArray());
					outStream.closeEntry();
					baos.reset();
				} else {
					extractionEntries.remove(entryEntry);
				}
				inStream.closeEntry();
			}
			
			inStream.close();
			// Closing writes the end of the archive. A ZipException whose message is 'ZIP file
			// must have at least one entry' is swallowed, so deleting every entry still returns
			// storez's bytes; any other ZipException propagates.
			try {
				outStream.close();
			} catch (global::java.util.zip.ZipException err) {
				if (!"ZIP file must have at least one entry".Equals(err.getMessage())) {
					throw;
				}
			}
			
			// This check comes only after the output is built, so a missing name still fails the
			// call and the rebuilt bytes are discarded.
			checkUnfound(extractionEntries);
			return one(storez.toByteArray());
		}

		/// <summary>
		/// Wraps raw bytes as a single xs:base64Binary item.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("([B)Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(133)]
		private static global::net.sf.saxon.om.One one(byte[] bytes) {
			return new global::net.sf.saxon.om.One(new global::net.sf.saxon.value.Base64BinaryValue(bytes));
		}

		/// <summary>
		/// Pairs the i-th name with the i-th content to make insertion entries, in sequence order.
		/// Both iterators advance together each round. When exactly one runs out, the sequences
		/// differ in length and entry-data-mismatch is raised; when both run out, the loop ends.
		/// Example: names (a, b) with contents (x) fail in the second round, when b has no content.
		/// Two empty sequences give an empty list.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/ZeroOrMore<Lnet/sf/saxon/value/StringValue;>;Lnet/sf/saxon/om/ZeroOr" +
		                                   "More<Lnet/sf/saxon/value/Base64BinaryValue;>;)Ljava/util/ArrayList<Lcom/saxon" +
		                                   "ica/functions/extfn/EXPathArchive/Entry;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 144, 102, 103, 135, 108, 109, 113, 143, 99, 130, 116, 101})]
		private static global::java.util.ArrayList toInsertionEntries(global::net.sf.saxon.om.ZeroOrMore filenames,
		                                                              global::net.sf.saxon.om.ZeroOrMore contents) {
			global::java.util.ArrayList entries = new global::java.util.ArrayList();
			global::net.sf.saxon.tree.iter.UnfailingIterator fileNamesIter = filenames.iterate();
			global::net.sf.saxon.tree.iter.UnfailingIterator contentsIter = contents.iterate();
			while (true) {
				global::net.sf.saxon.value.StringValue fileName = (global::net.sf.saxon.value.StringValue) ((global::net.sf.saxon.om.SequenceIterator) fileNamesIter).next();
				global::net.sf.saxon.value.Base64BinaryValue content = (global::net.sf.saxon.value.Base64BinaryValue) ((global::net.sf.saxon.om.SequenceIterator) contentsIter).next();
				if (((object) fileName == null) != ((object) content == null)) {
					error("Entry name and value sequences have different lengths", ERROR_ENTRY_DATA_MISMATCH);
				}
				if ((object) fileName == null) {
					break;
				}
				entries.add(new global::com.weldelia.functions.extfn.EXPathArchive.Entry(fileName.getStringValue(), content));
			}
			return entries;
		}

		/// <summary>
		/// Rebuilds the archive, replacing the content of entries whose names appear in entries and
		/// appending the rest as new entries at the end. Each archive entry keeps its name and
		/// method. A replaced entry gets the new bytes, with size and CRC computed from them. An
		/// untouched entry is copied with its original size, CRC and time. Matched requests are
		/// removed from the list, so after the scan it holds the requests whose names were not
		/// matched in the archive, and they are added in list order.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/value/Base64BinaryValue;Ljava/util/ArrayList<Lcom/weldelia/functions" +
		                                   "/extfn/EXPathArchive/Entry;>;)Lnet/sf/saxon/value/Base64BinaryValue;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 145, 107, 102, 102, 103, 97, 177, 103, 111, 105, 105, 105, 110, 109, 122, 111, 103, 110, 110, 104, 109, 102, 105, 101, 98, 110, 140, 110, 110, 110, 104, 108, 102, 134, 103, 101, 103, 127, 3, 110, 105, 111, 103, 110, 110, 104, 109, 102, 101, 102})]
		private static global::net.sf.saxon.value.Base64BinaryValue
			updateFromEntries(global::net.sf.saxon.value.Base64BinaryValue @in, global::java.util.ArrayList entries) {
			byte[] buf = new byte[4096];
			global::java.io.ByteArrayOutputStream baos = new global::java.io.ByteArrayOutputStream();
			global::java.io.ByteArrayOutputStream storez = new global::java.io.ByteArrayOutputStream();
			global::java.util.zip.ZipOutputStream outStream = new global::java.util.zip.ZipOutputStream(storez);
			global::java.util.zip.ZipInputStream inStream = new global::java.util.zip.ZipInputStream(new global::java.io.ByteArrayInputStream(@in.getBinaryValue()));
			// A single CRC32 instance is reused and reset before each entry's checksum.
			global::java.util.zip.CRC32 crc = new global::java.util.zip.CRC32();
			global::java.util.zip.ZipEntry entry;
			while ((object) (entry = inStream.getNextEntry()) != null) {
				string fileName = entry.getName();
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entryEntry = new global::com.weldelia.functions.extfn.EXPathArchive.Entry(
					fileName);
				global::java.util.zip.ZipEntry new_entry = new global::java.util.zip.ZipEntry(fileName);
				new_entry.setMethod(entry.getMethod());
				// A match takes the first Entry with this name from the list. The archive entry's
				// own data is left unread, and closeEntry skips it.
				if (entries.contains(entryEntry)) {
					global::net.sf.saxon.value.Base64BinaryValue item = ((global::com.weldelia.functions.extfn.EXPathArchive.Entry) entries.get(entries.indexOf(entryEntry))).content;
					// Size and CRC are set before putNextEntry because a STORED entry needs both
					// up front. No time is copied for a replaced entry.
					new_entry.setSize((long) item.getLengthInOctets());
					crc.reset();
					crc.update(item.getBinaryValue());
					new_entry.setCrc(crc.getValue());
					outStream.putNextEntry(new_entry);
					outStream.write(item.getBinaryValue());
					outStream.closeEntry();
					// Removing the matched request keeps it from being appended again after the
					// scan.
					entries.remove(entryEntry);
				} else {
					int len;
					while ((len = inStream.read(buf)) > 0) {
						baos.write(buf, 0, len);
					}
					new_entry.setSize(entry.getSize());
					new_entry.setCrc(entry.getCrc());
					new_entry.setTime(entry.getTime());
					outStream.putNextEntry(new_entry);
					outStream.write(baos.toByteArray());
					outStream.closeEntry();
					baos.reset();
				}
				inStream.closeEntry();
			}

			inStream.close();
			// Entries still in the list were not matched in the archive. They are added without a
			// method set on their ZipEntry, so ZipOutputStream's default method, deflate, applies.
			for (global::java.util.Iterator iter = entries.iterator(); iter.hasNext();) {
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entryEntry = (global::com.weldelia.functions.extfn.EXPathArchive.Entry) iter.next();
				global::java.util.zip.ZipEntry new_entry = new global::java.util.zip.ZipEntry(entryEntry.name);
				
				global::net.sf.saxon.value.Base64BinaryValue item = entryEntry.content;
				
				new_entry.setSize((long) item.getLengthInOctets());
				crc.reset();
				crc.update(item.getBinaryValue());
				new_entry.setCrc(crc.getValue());
				outStream.putNextEntry(new_entry);
				outStream.write(item.getBinaryValue());
				outStream.closeEntry();
			}
			
			// Closing finishes the archive; storez holds the complete bytes only after this call.
			outStream.close();
			return new global::net.sf.saxon.value.Base64BinaryValue(storez.toByteArray());
		}

		/// <summary>
		/// Turns a map of entry name to option map into insertion entries. Each option map must
		/// hold content as xs:base64Binary. A compression option, if present, is parsed with
		/// stringToCompressionType and overrides the template's setting. An entry with a position
		/// key is held back and put first once all keys are read. A second such entry raises
		/// option-error, as does a position value that is not an integer. Other entries follow in
		/// the map's key order. Example: {a:{content:x}, b:{content:y, position:1}} gives b, then
		/// a.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/ma/map/MapItem;Lcom/weldelia/functions/extfn/EXPathArchive/Entry;)" +
		                                   "Ljava/util/ArrayList<Lcom/weldelia/functions/extfn/EXPathArchive/Entry;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 162, 103, 102, 162, 124, 124, 124, 110, 121, 107, 123, 109, 110, 120, 142, 174, 191, 13, 2, 97, 143, 99, 143, 133, 137, 101, 99, 136})]
		private static global::java.util.ArrayList toInsertionEntries(global::net.sf.saxon.ma.map.MapItem map,
		                                                              global::com.weldelia.functions.extfn.EXPathArchive.Entry template)
			 {
			global::net.sf.saxon.tree.iter.AtomicIterator fileNames = map.keys();
			global::java.util.ArrayList entries = new global::java.util.ArrayList();
			global::com.weldelia.functions.extfn.EXPathArchive.Entry posEntry = null;
			global::net.sf.saxon.value.StringValue STR_CONTENT = new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) "content");
			global::net.sf.saxon.value.StringValue STR_COMPRESSION = new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) "compression");
			global::net.sf.saxon.value.StringValue STR_POSITION = new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) "position");
			global::net.sf.saxon.value.AtomicValue name;
			while ((object) (name = fileNames.next()) != null) {
				// Only the first item of each value is read, and it is cast to a map of options.
				global::net.sf.saxon.ma.map.MapItem optionMap = (global::net.sf.saxon.ma.map.MapItem) map.get(name).iterate().next();
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entry = new global::com.weldelia.functions.extfn.EXPathArchive.Entry(name.getStringValue(), (global::net.sf.saxon.value.Base64BinaryValue) optionMap.get(STR_CONTENT).iterate().next());
				// The template's compression is each entry's default; createMap with options sets
				// the template from its options map.
				entry.setCompression(template.compression);
				global::net.sf.saxon.om.GroundedValue prop;
				if ((prop = optionMap.get(STR_COMPRESSION)) != null) {
					string propS = ((global::net.sf.saxon.value.StringValue) ((global::net.sf.saxon.om.Sequence) prop).iterate().next()).getStringValue();
					entry.setCompression(stringToCompressionType(propS));
				}
				if ((prop = optionMap.get(STR_POSITION)) != null) {
					// The cast inside the try serves as the integer check: a value of another type
					// throws and is reported as option-error.
					try {
						((global::net.sf.saxon.value.Int64Value) ((global::net.sf.saxon.om.Sequence) prop).iterate().next()).longValue();
					} catch (global::System.Exception) {
						error("The value of 'position' property must be an integer", ERROR_OPTION);
					}
					if ((object) posEntry != null) {
						error("Only one entry can be declared as position:1", ERROR_OPTION);
					}
					posEntry = entry;
				} else {
					entries.add(entry);
				}
			}
			
			// Inserting at index 0 after the loop places the position entry first, wherever it
			// appeared in the key order.
			if ((object) posEntry != null) {
				entries.add(0, posEntry);
			}
			return entries;
		}

		/// <summary>
		/// Writes a new archive containing the given entries in list order. Directory entries get
		/// size 0, CRC 0 and no data. Other entries use STORED only when their compression is
		/// STORED, and DEFLATED otherwise, including null, UNKNOWN and MIXED. For each file, size
		/// and CRC are computed from the content before putNextEntry, since STORED entries need
		/// them in advance.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Ljava/util/ArrayList<Lcom/weldelia/functions/extfn/EXPathArchive/Entry;>;)Lnet/s" +
		                                   "af/saxon/value/Base64BinaryValue;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 225, 102, 135, 102, 127, 0, 110, 105, 105, 105, 105, 141, 121, 111, 102, 109, 109, 104, 141, 102, 101, 102})]
		private static global::net.sf.saxon.value.Base64BinaryValue createFromEntries(global::java.util.ArrayList entries) {
			global::java.io.ByteArrayOutputStream storez = new global::java.io.ByteArrayOutputStream();
			global::java.util.zip.ZipOutputStream outStream = new global::java.util.zip.ZipOutputStream(storez);
			global::java.util.zip.CRC32 crc = new global::java.util.zip.CRC32();
			for (global::java.util.Iterator iter = entries.iterator(); iter.hasNext();) {
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entry = (global::com.weldelia.functions.extfn.EXPathArchive.Entry) iter.next();
				global::java.util.zip.ZipEntry new_entry = new global::java.util.zip.ZipEntry(entry.name);
				
				global::net.sf.saxon.value.Base64BinaryValue item = entry.content;
				
				// For a directory no data is written, so the zero size and CRC match its empty
				// body.
				if (entry.isDir()) {
					new_entry.setSize(0L);
					new_entry.setCrc(0L);
					outStream.putNextEntry(new_entry);
				} else {
					// Example: a compression option of 'stored' parses to STORED here, while
					// 'Stored' parses to null and so gives DEFLATED.
					new_entry.setMethod(entry.compression == global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.STORED ? global::java.util.zip.ZipEntry.STORED : global::java.util.zip.ZipEntry.DEFLATED);
					new_entry.setSize((long) item.getLengthInOctets());
					crc.reset();
					crc.update(item.getBinaryValue());
					new_entry.setCrc(crc.getValue());
					outStream.putNextEntry(new_entry);
					outStream.write(item.getBinaryValue());
				}
				
				// closeEntry is shared by both branches and ends the entry just opened.
				outStream.closeEntry();
			}
			
			outStream.close();
			return new global::net.sf.saxon.value.Base64BinaryValue(storez.toByteArray());
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(38)]
		public Archive() : base() {
		}

		/// <summary>
		/// Returns the version value set in the static constructor; VERSION returns the same
		/// object.
		/// </summary>
		public static global::net.sf.saxon.value.BigDecimalValue version() {
			return versionNumber;
		}

		/// <summary>
		/// Fills the static tables before any method of the class runs. Decoder keys are upper-case
		/// to match the upper-cased encoding names from the text extraction functions. Both ASCII
		/// and US-ASCII are keys, so either spelling is accepted. Each stored decoder is set to
		/// report malformed input.
		/// </summary>
		static Archive() {
			versionNumber = new global::net.sf.saxon.value.BigDecimalValue(new global::java.math.BigDecimal(0.1));
			archiveTypes = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveTypeNames();
			compressionTypes = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionTypeNames();
			decoders = new global::java.util.HashMap();
			global::java.nio.charset.CharsetDecoder UTF8 = global::java.nio.charset.Charset.forName("UTF-8").newDecoder();
			UTF8.onMalformedInput(global::java.nio.charset.CodingErrorAction.REPORT);
			decoders.put("UTF-8", UTF8);
			decoders.put("UTF-16", global::java.nio.charset.Charset.forName("UTF-16").newDecoder().onMalformedInput(global::java.nio.charset.CodingErrorAction.REPORT));
			decoders.put("US-ASCII", global::java.nio.charset.Charset.forName("US-ASCII").newDecoder().onMalformedInput(global::java.nio.charset.CodingErrorAction.REPORT));
			decoders.put("ASCII", global::java.nio.charset.Charset.forName("ASCII").newDecoder().onMalformedInput(global::java.nio.charset.CodingErrorAction.REPORT));
			decoders.put("ISO-8859-1", global::java.nio.charset.Charset.forName("ISO-8859-1").newDecoder().onMalformedInput(global::java.nio.charset.CodingErrorAction.REPORT));
		}

		/// <summary>
		/// Property form of version(), returning the same versionNumber object.
		/// </summary>
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		public static new global::net.sf.saxon.value.BigDecimalValue VERSION {
			[global::IKVM.Attributes.HideFromJava]
			get {
				return versionNumber;
			}
		}

		/// <summary>
		/// Returns the name of every entry in archive order, one xs:string each, without reading
		/// any entry data; getEntries closes attList.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/value/Base64BinaryValue;)Lnet/sf/saxon/om/ZeroOrMore<+Lnet/sf/saxon/value/S" +
		                                   "tringValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 11, 102, 113, 127, 1, 127, 10, 98})]
		public static global::net.sf.saxon.om.ZeroOrMore entryNames(global::net.sf.saxon.value.Base64BinaryValue @in) {
			global::java.util.ArrayList ret = new global::java.util.ArrayList();
			global::java.util.zip.ZipInputStream attList = new global::java.util.zip.ZipInputStream(new global::java.io.ByteArrayInputStream(@in.getBinaryValue()));
			for (global::java.util.Iterator iter = getEntries(attList).iterator(); iter.hasNext();) {
				global::java.util.zip.ZipEntry entry = (global::java.util.zip.ZipEntry) iter.next();
				ret.add(new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) entry.getName()));
			}
			return new global::net.sf.saxon.om.ZeroOrMore(ret);
		}

		/// <summary>
		/// Builds one small document per archive entry. Each holds a single arch:entry element, or
		/// arch:dir for a directory, whose text is the entry name. size, compressed-size and
		/// last-modified attributes appear only when known (not -1), and compression is always
		/// written. The same TinyBuilder is opened and closed once per entry, and getCurrentRoot
		/// after close returns the tree just built. The list therefore holds one root node per
		/// entry, in archive order.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;Lnet/sf/saxon/value/Base64BinaryValue;)Ljava/util/A" +
		                                   "rrayList<Lnet/sf/saxon/om/NodeInfo;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 23, 107, 107, 107, 107, 140, 146, 114, 105, 135, 127, 4, 103, 116, 110, 138, 110, 138, 110, 149, 127, 13, 103, 127, 15, 103, 103, 111, 101})]
		public static global::java.util.ArrayList
			entries(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.value.Base64BinaryValue @in) {
			global::net.sf.saxon.om.NodeName QNAME_ENTRY = qnameNS("entry");
			global::net.sf.saxon.om.NodeName QNAME_DIRECTORY = qnameNS("dir");
			global::net.sf.saxon.om.NodeName QNAME_SIZE = qname("size");
			global::net.sf.saxon.om.NodeName QNAME_CSIZE = qname("compressed-size");
			global::net.sf.saxon.om.NodeName QNAME_LASTMOD = qname("last-modified");
			global::net.sf.saxon.tree.tiny.TinyBuilder builder = (global::net.sf.saxon.tree.tiny.TinyBuilder) context.getController().makeBuilder();
			global::java.util.zip.ZipInputStream attList = new global::java.util.zip.ZipInputStream(new global::java.io.ByteArrayInputStream(@in.getBinaryValue()));
			// All headers are read here before any node is built, and getEntries closes the
			// stream.
			global::java.util.ArrayList entries = getEntries(attList);
			global::java.util.ArrayList ret = new global::java.util.ArrayList();
			for (global::java.util.Iterator iter = entries.iterator(); iter.hasNext();) {
				global::java.util.zip.ZipEntry entry = (global::java.util.zip.ZipEntry) iter.next();
				builder.open();
				startElement(builder,
					entry.isDirectory() ? QNAME_DIRECTORY : QNAME_ENTRY);
				long value;
				if ((value = entry.getSize()) != -1L) {
					attribute(builder, QNAME_SIZE,
						value);
				}
				if ((value = entry.getCompressedSize()) != -1L) {
					attribute(builder, QNAME_CSIZE,
						value);
				}
				if ((value = entry.getTime()) != -1L) {
					attribute(builder, QNAME_LASTMOD,
						global::net.sf.saxon.value.DateTimeValue.fromJavaTime(value).getStringValue());
				}
				attribute(builder,
					qname("compression"), (string) compressionTypes.get(zipCompressions(entry.getMethod())));
				// The Receiver accepts attributes only between startElement and startContent, so
				// every attribute call must come before this line.
				builder.startContent();
				builder.characters((global::java.lang.CharSequence) entry.getName(), global::net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
				builder.endElement();
				builder.close();
				ret.add((object) builder.getCurrentRoot());
			}
			return ret;
		}

		/// <summary>
		/// Entry metadata map without content: delegates with returnContent false.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.LineNumberTable(430)]
		public static global::net.sf.saxon.ma.map.MapItem entriesMap(global::net.sf.saxon.expr.XPathContext context,
		                                                             global::net.sf.saxon.value.Base64BinaryValue @in) {
			return entriesMap(context, @in, global::net.sf.saxon.value.BooleanValue.FALSE);
		}

		/// <summary>
		/// Describes the whole archive as a map. format comes from archiveType, and compression
		/// from compressionMethods, which reads every entry header; entries with differing methods
		/// show as 'mixed'.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 108, 102, 127, 2, 127, 2})]
		public static global::net.sf.saxon.ma.map.MapItem optionsMap(global::net.sf.saxon.expr.XPathContext context,
		                                                             global::net.sf.saxon.value.Base64BinaryValue @in) {
			global::net.sf.saxon.ma.map.HashTrieMap map = new global::net.sf.saxon.ma.map.HashTrieMap();
			map = add(map, "format", (string) archiveTypes.get(archiveType(@in)));
			map = add(map, "compression", (string) compressionTypes.get(compressionMethods(@in)));
			return map;
		}

		/// <summary>
		/// Builds a single arch:options element and returns its document root. Its format attribute
		/// comes from archiveType's leading-byte check.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 117, 203, 113, 102, 240, 74, 127, 6, 159, 6, 102, 102})]
		public static global::net.sf.saxon.om.NodeInfo options(global::net.sf.saxon.expr.XPathContext context,
		                                                       global::net.sf.saxon.value.Base64BinaryValue @in) {
			global::net.sf.saxon.om.NodeName QNAME_VALUE = qname("value");
			global::net.sf.saxon.tree.tiny.TinyBuilder builder = (global::net.sf.saxon.tree.tiny.TinyBuilder) context.getController().makeBuilder();
			builder.open();
			startElement(builder, qnameNS("options"));
			attribute(builder, qname("format"), (string) archiveTypes.get(archiveType(@in)));
			attribute(builder, qname("compression"), (string) compressionTypes.get(compressionType(@in)));
			builder.endElement();
			builder.close();
			return builder.getCurrentRoot();
		}

		/// <summary>
		/// Returns the raw bytes of each named entry as xs:base64Binary, in request order with
		/// duplicates repeated; a missing name raises unknown-entry.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/Zero" +
		                                   "OrMore<Lnet/sf/saxon/value/StringValue;>;)Lnet/sf/saxon/om/ZeroOrMore<Lnet/sf/" +
		                                   "saxon/value/Base64BinaryValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 199, 102, 127, 17, 109, 98})]
		public static global::net.sf.saxon.om.ZeroOrMore extractBinary(global::net.sf.saxon.om.One @in,
		                                                               global::net.sf.saxon.om.ZeroOrMore entries)
			 {
			global::java.util.ArrayList decodedEntries = new global::java.util.ArrayList();
			for (global::java.util.Iterator iter = extractEntries((global::net.sf.saxon.value.Base64BinaryValue) @in.head(),
				toExtractionEntries((global::net.sf.saxon.om.Sequence) entries)).iterator(); iter.hasNext();) {
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entry = (global::com.weldelia.functions.extfn.EXPathArchive.Entry) iter.next();
				decodedEntries.add((object) entry.content);
			}
			return new global::net.sf.saxon.om.ZeroOrMore(decodedEntries);
		}

		/// <summary>
		/// Works as extractBinary, but the names are the keys of the map passed as the single item,
		/// and its values are not read.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/One" +
		                                   "<Lnet/sf/saxon/ma/map/MapItem;>;)Lnet/sf/saxon/om/ZeroOrMore<Lnet/sf/saxon/val" +
		                                   "ue/Base64BinaryValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {161, 209, 102, 127, 22, 109, 98})]
		public static global::net.sf.saxon.om.ZeroOrMore extractBinaryMap(global::net.sf.saxon.om.One @in,
		                                                                  global::net.sf.saxon.om.One entries) {
			global::java.util.ArrayList decodedEntries = new global::java.util.ArrayList();
			for (global::java.util.Iterator iter = extractEntries((global::net.sf.saxon.value.Base64BinaryValue) @in.head(),
				toExtractionEntries((global::net.sf.saxon.om.Sequence) entries.head())).iterator(); iter.hasNext();) {
				global::com.weldelia.functions.extfn.EXPathArchive.Entry entry = (global::com.weldelia.functions.extfn.EXPathArchive.Entry) iter.next();
				decodedEntries.add((object) entry.content);
			}
			return new global::net.sf.saxon.om.ZeroOrMore(decodedEntries);
		}

		/// <summary>
		/// Text extraction with UTF-8 as the default encoding.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/Zero" +
		                                   "OrMore<Lnet/sf/saxon/value/StringValue;>;)Lnet/sf/saxon/om/ZeroOrMore<+Lnet/s" +
		                                   "f/saxon/value/StringValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(589)]
		public static global::net.sf.saxon.om.ZeroOrMore extractText(global::net.sf.saxon.om.One @in,
		                                                             global::net.sf.saxon.om.ZeroOrMore entries) {
			return extractText(@in, entries, global::net.sf.saxon.om.One.@string("UTF-8"));
		}

		/// <summary>
		/// Extracts the entries named by the map's keys. Whether each one comes back as text or
		/// binary depends on that entry's encoding, as handled by _extractMap.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/One" +
		                                   "<Lnet/sf/saxon/ma/map/MapItem;>;)[Lnet/sf/saxon/value/AtomicValue;")]
		[global::IKVM.Attributes.LineNumberTable(637)]
		public static global::net.sf.saxon.value.AtomicValue[]
			extractMap(global::net.sf.saxon.om.One @in, global::net.sf.saxon.om.One entries) {
			return _extractMap((global::net.sf.saxon.value.Base64BinaryValue) @in.head(), toExtractionEntries((global::net.sf.saxon.om.Sequence) entries.head()));
		}

		/// <summary>
		/// extractTextMap with UTF-8 as the default encoding.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException", "java.net.URISyntaxException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/One" +
		                                   "<Lnet/sf/saxon/ma/map/MapItem;>;)Lnet/sf/saxon/om/ZeroOrMore<+Lnet/sf/saxon/va" +
		                                   "lue/StringValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(682)]
		public static global::net.sf.saxon.om.ZeroOrMore extractTextMap(global::net.sf.saxon.om.One @in,
		                                                                global::net.sf.saxon.om.One entries) {
			return extractTextMap(@in, entries, global::net.sf.saxon.om.One.@string("UTF-8"));
		}

		/// <summary>
		/// An empty name sequence returns the input unchanged without rebuilding. Otherwise the
		/// private delete removes the named entries and raises unknown-entry for any name it does
		/// not find.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/Zero" +
		                                   "OrMore<Lnet/sf/saxon/value/StringValue;>;)Lnet/sf/saxon/om/One<Lnet/sf/saxon/" +
		                                   "value/Base64BinaryValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 71, 104, 130})]
		public static global::net.sf.saxon.om.One delete(global::net.sf.saxon.om.One @in,
		                                                 global::net.sf.saxon.om.ZeroOrMore entries) {
			if (entries.head() == null) {
				return @in;
			}
			return delete(@in, toExtractionEntries((global::net.sf.saxon.om.Sequence) entries));
		}

		/// <summary>
		/// Deletes the entries named by the map's keys; an empty argument returns the input
		/// unchanged.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/One" +
		                                   "<Lnet/sf/saxon/ma/map/MapItem;>;)Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base6" +
		                                   "4BinaryValue;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 80, 104, 130})]
		public static global::net.sf.saxon.om.One deleteMap(global::net.sf.saxon.om.One @in,
		                                                    global::net.sf.saxon.om.One entries) {
			if (entries.head() == null) {
				return @in;
			}
			return delete(@in, toExtractionEntries(entries));
		}

		/// <summary>
		/// Replaces or adds entries given as parallel name and content sequences, whose lengths
		/// must match.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/Zero" +
		                                   "OrMore<Lnet/sf/saxon/value/StringValue;>;Lnet/sf/saxon/om/ZeroOrMore<Lnet/sf" +
		                                   "/saxon/value/Base64BinaryValue;>;)Lnet/sf/saxon/value/Base64BinaryValue;")]
		[global::IKVM.Attributes.LineNumberTable(760)]
		public static global::net.sf.saxon.value.Base64BinaryValue update(global::net.sf.saxon.om.One @in,
		                                                                  global::net.sf.saxon.om.ZeroOrMore entries,
		                                                                  global::net.sf.saxon.om.ZeroOrMore values)
			 {
			return updateFromEntries((global::net.sf.saxon.value.Base64BinaryValue) @in.head(), toInsertionEntries(entries, values));
		}

		/// <summary>
		/// The same update, with entries given as a map of name to options. An entry carrying
		/// position is placed first in the list, so it is the first one appended if it is new.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/value/Base64BinaryValue;>;Lnet/sf/saxon/om/One" +
		                                   "<Lnet/sf/saxon/ma/map/MapItem;>;)Lnet/sf/saxon/value/Base64BinaryValue;")]
		[global::IKVM.Attributes.LineNumberTable(766)]
		public static global::net.sf.saxon.value.Base64BinaryValue
			updateMap(global::net.sf.saxon.om.One @in, global::net.sf.saxon.om.One entries) {
			return updateFromEntries((global::net.sf.saxon.value.Base64BinaryValue) @in.head(), toInsertionEntries((global::net.sf.saxon.ma.map.MapItem) entries.head(), new global::com.weldelia.functions.extfn.EXPathArchive.Entry()));
		}

		/// <summary>
		/// Creates a new archive from parallel name and content sequences, keeping sequence order.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/ZeroOrMore<Lnet/sf/saxon/value/StringValue;>;Lnet/sf/saxon/om/ZeroOr" +
		                                   "More<Lnet/sf/saxon/value/Base64BinaryValue;>;)Lnet/sf/saxon/value/Base64BinaryV" +
		                                   "alue;")]
		[global::IKVM.Attributes.LineNumberTable(829)]
		public static global::net.sf.saxon.value.Base64BinaryValue create(global::net.sf.saxon.om.ZeroOrMore entries,
		                                                                  global::net.sf.saxon.om.ZeroOrMore values)
			 {
			return createFromEntries(toInsertionEntries(entries, values));
		}

		/// <summary>
		/// Creates an archive from a map of name to options, with a fresh Entry as the template;
		/// per-entry compression options override its setting.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/ma/map/MapItem;>;)Lnet/sf/saxon/value/Base64BinaryV" +
		                                   "alue;")]
		[global::IKVM.Attributes.LineNumberTable(835)]
		public static global::net.sf.saxon.value.Base64BinaryValue createMap(global::net.sf.saxon.om.One entries) {
			return createFromEntries(toInsertionEntries((global::net.sf.saxon.ma.map.MapItem) entries.head(), new global::com.weldelia.functions.extfn.EXPathArchive.Entry()));
		}

		/// <summary>
		/// Works as createMap, but a compression value in the options map becomes the default for
		/// every entry, and per-entry compression still overrides it. An unrecognised name parses
		/// to null, which createFromEntries writes as deflate.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Throws(new global::System.String[] {"java.io.IOException", "net.sf.saxon.trans.XPathException"})]
		[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/One<Lnet/sf/saxon/ma/map/MapItem;>;Lnet/sf/saxon/om/One<Lnet/sf/" +
		                                   "saxon/ma/map/MapItem;>;)Lnet/sf/saxon/value/Base64BinaryValue;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {162, 215, 102, 127, 12, 99, 159, 1})]
		public static global::net.sf.saxon.value.Base64BinaryValue
			createMap(global::net.sf.saxon.om.One entries, global::net.sf.saxon.om.One options) {
			global::com.weldelia.functions.extfn.EXPathArchive.Entry template = new global::com.weldelia.functions.extfn.EXPathArchive.Entry();
			global::net.sf.saxon.ma.map.MapItem opts = (global::net.sf.saxon.ma.map.MapItem) options.head();
			global::net.sf.saxon.om.GroundedValue compression;
			if ((compression = opts.get(new global::net.sf.saxon.value.StringValue((global::java.lang.CharSequence) "compression"))) != null) {
				template.setCompression(stringToCompressionType(((global::net.sf.saxon.value.StringValue) ((global::net.sf.saxon.om.Sequence) compression).iterate().next()).getStringValue()));
			}
			return createFromEntries(toInsertionEntries((global::net.sf.saxon.ma.map.MapItem) entries.head(), template));
		}

		/// <summary>
		/// The HashMap behind archiveTypes. Each of the three ArchiveType constants has a name, so
		/// lookups with archiveType's result always find one.
		/// </summary>
		[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Lcom/weldelia/functions/extfn/EXPathArchive/Archive$ArchiveTy" +
		                                   "pe;Ljava/lang/String;>;")]
		[global::IKVM.Attributes.EnclosingMethod(null, null, null)]
		[global::System.Serializable]
		internal sealed class ArchiveTypeNames : global::java.util.HashMap {
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(new byte[] {32, 136, 113, 113, 113})]
			internal ArchiveTypeNames() : base() {
				this.put(global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType.ZIP, "zip");
				this.put(global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType.GZIP, "gzip");
				this.put(global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType.UNKNOWN, "unknown");
			}

		}

		/// <summary>
		/// The HashMap behind compressionTypes. Each of the four constants has a name, and
		/// stringToCompressionType searches these names in reverse.
		/// </summary>
		[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Lcom/weldelia/functions/extfn/EXPathArchive/Archive$Compressi" +
		                                   "onType;Ljava/lang/String;>;")]
		[global::IKVM.Attributes.EnclosingMethod(null, null, null)]
		[global::System.Serializable]
		internal sealed class CompressionTypeNames : global::java.util.HashMap {
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(new byte[] {45, 136, 113, 113, 113, 113})]
			internal CompressionTypeNames() : base() {
				this.put(global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.STORED, "stored");
				this.put(global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.DEFLATE, "deflate");
				this.put(global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.UNKNOWN, "unknown");
				this.put(global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType.MIXED, "mixed");
			}

		}

		/// <summary>
		/// Container kinds with ordinals UNKNOWN 0, ZIP 1 and GZIP 2. The instances are created
		/// once in the static constructor.
		/// </summary>
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Super | global::IKVM.Attributes.Modifiers.Enum)]
		[global::IKVM.Attributes.Signature("Ljava/lang/Enum<Lcom/weldelia/functions/extfn/EXPathArchive/Archive$ArchiveType;" +
		                                   ">;")]
		[global::System.Serializable]
		[global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
		public sealed class ArchiveType : global::java.lang.Enum {
			/// <summary>
			/// Declaration-order array that values() clones, so callers cannot alter the shared
			/// array.
			/// </summary>
			private static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType[] allValues;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			internal static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType unknown;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			internal static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType zip;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			internal static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType gzip;

			[global::IKVM.Attributes.LineNumberTable(new byte[] {28, 63, 17})]
			static ArchiveType() {
				unknown = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType("UNKNOWN", 0);
				zip = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType("ZIP", 1);
				gzip = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType("GZIP", 2);
				allValues = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType[] {unknown, zip, gzip};
			}

			/// <summary>
			/// Mirrors the constants with the same ordinals.
			/// </summary>
			[global::System.Serializable]
			[global::IKVM.Attributes.HideFromJava]
			public enum __Enum {
				UNKNOWN = 0,
				ZIP = 1,
				GZIP = 2,
			}
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.Signature("()V")]
			[global::IKVM.Attributes.LineNumberTable(77)]
			private ArchiveType(string name, int index) : base(name, index) {
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(77)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType[] values() {
				return (global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType[]) allValues.Clone();
			}

			/// <summary>
			/// Looks up a constant by its exact upper-case name, such as ZIP, through
			/// java.lang.Enum.valueOf. Any other spelling makes that call fail.
			/// </summary>
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(77)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType valueOf(string name) {
				return (global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType) global::java.lang.Enum.valueOf(global::ikvm.@internal.ClassLiteral<global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType>.Value, name);
			}
			
			/// <summary>
			/// Public accessors for the instances held in the lower-case static fields.
			/// </summary>
			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType UNKNOWN {
				[global::IKVM.Attributes.HideFromJava]
				get {
					return unknown;
				}
			}

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType ZIP {
				[global::IKVM.Attributes.HideFromJava]
				get {
					return zip;
				}
			}

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.ArchiveType GZIP {
				[global::IKVM.Attributes.HideFromJava]
				get {
					return gzip;
				}
			}
		}

		/// <summary>
		/// Compression kinds with ordinals STORED 0, DEFLATE 1, UNKNOWN 2 and MIXED 3. MIXED is
		/// produced only by compressionMethods, for archives whose entries use different methods.
		/// </summary>
		[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Super | global::IKVM.Attributes.Modifiers.Enum)]
		[global::IKVM.Attributes.Signature("Ljava/lang/Enum<Lcom/weldelia/functions/extfn/EXPathArchive/Archive$Compressio" +
		                                   "nType;>;")]
		[global::System.Serializable]
		[global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
		public sealed class CompressionType : global::java.lang.Enum {
			/// <summary>
			/// Declaration-order array that values() clones, so callers cannot alter the shared
			/// array.
			/// </summary>
			private static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType[] allValues;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			internal static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType stored;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			internal static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType deflate;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			internal static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType unknown;

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			internal static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType mixed;

			[global::IKVM.Attributes.LineNumberTable(new byte[] {41, 63, 33})]
			static CompressionType() {
				stored = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType("STORED", 0);
				deflate = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType("DEFLATE", 1);
				unknown = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType("UNKNOWN", 2);
				mixed = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType("MIXED", 3);
				allValues = new global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType[] {stored, deflate, unknown, mixed};
			}
			
			[global::System.Serializable]
			[global::IKVM.Attributes.HideFromJava]
			public enum __Enum {
				STORED = 0,
				DEFLATE = 1,
				UNKNOWN = 2,
				MIXED = 3,
			}
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.Signature("()V")]
			[global::IKVM.Attributes.LineNumberTable(90)]
			private CompressionType(string name, int index) : base(name, index) {
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(90)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType[] values() {
				return (global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType[]) allValues.Clone();
			}

			/// <summary>
			/// Looks up a constant by its exact upper-case name, such as DEFLATE, through
			/// java.lang.Enum.valueOf. This is separate from stringToCompressionType, which parses
			/// the lower-case output names.
			/// </summary>
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(90)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType valueOf(string name) {
				return (global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType) global::java.lang.Enum.valueOf(global::ikvm.@internal.ClassLiteral<global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType>.Value, name);
			}
			
			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType STORED {
				[global::IKVM.Attributes.HideFromJava]
				get {
					return stored;
				}
			}

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType DEFLATE {
				[global::IKVM.Attributes.HideFromJava]
				get {
					return deflate;
				}
			}

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType UNKNOWN {
				[global::IKVM.Attributes.HideFromJava]
				get {
					return unknown;
				}
			}

			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Enum)]
			public static global::com.weldelia.functions.extfn.EXPathArchive.Archive.CompressionType MIXED {
				[global::IKVM.Attributes.HideFromJava]
				get {
					return mixed;
				}
			}
		}
	}
}
