using java.io;
using java.lang;
using java.net;
using java.util;
using java.util.function;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.number;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.serialize.charcode;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.functions.extfn
{
	/// <summary>
	/// This class defines a set of extension functions that are included in the
	/// Saxon library and made available in all queries. In fact, the class includes
	/// only those functions that use the extension function mechanism: internal
	/// functions that are also written in Java are compiled directly from
	/// the <code>net.sf.saxon.functions</code> package.
	/// These extension functions are always bound to the namespace
	/// <code>http://saxon.sf.net/</code>, which is conventionally bound to the prefix <code>saxon</code>.
	/// </summary>
	/// <remarks>
	/// <p>This file also defines functions in the 'java' and 'system' namespaces associated
	/// with Saxon-EE.</p>
	///
	/// </remarks>
	public class Extensions : java.lang.Object
	{

		/// <summary>
		/// Helper method for binary functions: convert a sequence of octets (as a Java
		/// List of Integers) to a native byte array.
		/// </summary>
		/// <param name="octets">the input sequence of Octets (integers in the range 0-255)
		/// </param>
		/// <returns> the equivalent byte array
		/// </returns>
		/// <exception cref="XPathException">if the contents are invalid</exception>
		private static byte[] toByteArray(ZeroOrMore octets)
		{
			// One byte per item, so the array length equals the sequence length; an empty sequence
			// yields an empty array.
			byte[] bytes = new byte[octets.getLength()];
			for (int i = 0; i < bytes.Length; i++)
			{
				long octet = ((IntegerValue)octets.itemAt(i)).longValue();
				// Out-of-range values are rejected rather than truncated: without this check 256
				// would wrap to 0 and -1 to 255 in the byte cast.
				if (octet < 0L || octet > 255L)
				{
					throw new XPathException("Integers in input sequence must be in range 0-255", "SXJX0001");
				}
				else
				{
					// Values 128-255 become negative signed bytes; the bit pattern is what
					// matters, so 200 is stored as -56 and still means 0xC8.
					bytes[i] = (byte)octet;
				}
			}
			return bytes;
		}

		/// <summary>
		/// Helper method for char-to-byte conversion function: check valid characters
		/// of a buffer
		/// </summary>
		/// <param name="buffer">the buffer to be checked</param>
		/// <param name="start">the first character to check (later characters may be not used)</param>
		/// <param name="end">the character after the last one to check (later characters may not be used)</param>
		/// <param name="checker">a checker for validity</param>
		/// <exception cref="XPathException">if disallowed characters are found</exception>
		private static void checkBytes(char[] buffer, int start, int end, IntPredicate checker)
		{
			// CharSlice takes a start and a length, not an end, so the length is end - start; for
			// start 0 and end 5 the slice covers five characters.
			CharSlice slice = new CharSlice(buffer, start, end - start);
			int invalid = UTF16CharacterSet.firstInvalidChar(CharSequence.Cast(slice), checker);
			// firstInvalidChar returns -1 when every character passes the checker; any other value
			// is the offending codepoint, reported in hex.
			if (invalid != -1)
			{
				XPathException err = new XPathException("The byte sequence contains a character not allowed by XML (hex " + Integer.toHexString(invalid) + ")");
				err.setErrorCode("XTDE1180");
				throw err;
			}
		}

		/// <summary>
		/// Private constructor: the class holds only static methods.
		/// </summary>
		private Extensions() : base()
		{
		}

		/// <summary>
		/// Turn off output monitoring/tracing for a section of code
		/// </summary>
		/// <param name="context">the XPath dynamic context</param>
		/// <since>9.2.1.3</since>
		public static void pauseTracing(XPathContext context)
		{
			context.getController().pauseTracing(true);
		}

		/// <summary>
		/// Turn on output monitoring/tracing for a section of code
		/// </summary>
		/// <param name="context">the XPath dynamic context</param>
		/// <since>9.2.1.3</since>
		public static void resumeTracing(XPathContext context)
		{
			context.getController().pauseTracing(false);
		}

		/**
     * Internal implementation of the saxon:systemId() function.
     * @param context the context in which the function is to be evaluated (supplied
     * automatically by the run-time system)
     * @return the systemID of the node that is the context item, or a zero-length string
     * if the context item is not a node
     * @throws net.sf.saxon.trans.XPathException if the context item is absent
     */
		public static One systemId(XPathContext context)
		{
			Item item = context.getContextItem();
			// An absent context item is an error here, whereas a non-node context item just yields
			// a zero-length string below.
			if (item == null)
			{
				XPathException err = new XPathException("The context item for saxon:systemId() is absent");
				err.setXPathContext(context);
				throw err;
			}
			if (item is NodeInfo)
			{
				return One.@string(((NodeInfo)item).getSystemId());
			}
			else
			{
				return One.@string("");
			}
		}

		/// <summary>
		/// Internal implementation of the Saxon line-number() function.
		/// </summary>
		/// <param name="context">the dynamic context of the XPath evaluation</param>
		/// <returns> the line number of the context item if it is a node; or -1 otherwise</returns>
		public static One lineNumber(XPathContext context)
		{
			Item item = context.getContextItem();
			// No error is raised for an absent context item in this overload: anything that is not
			// a node, including null, gives -1.
			if (item is NodeInfo)
			{
				return One.integer(((NodeInfo)item).getLineNumber());
			}
			else
			{
				return One.integer(-1L);
			}
		}

		/// <summary>
		/// Internal implementation of the Saxon line-number() function.
		/// </summary>
		/// <param name="node">the node whose line number is required</param>
		/// <returns> the line number of the supplied node; or -1 if the argument is empty</returns>
		public static One lineNumber(ZeroOrOne node)
		{
			// head() of an empty sequence is null, which is mapped to -1 rather than an error.
			NodeInfo target = (NodeInfo)node.head();
			if (target == null)
			{
				return One.integer(-1L);
			}
			else
			{
				return One.integer(target.getLineNumber());
			}
		}

		public static One columnNumber(XPathContext context)
		{
			// The item is taken from the current iterator, not from getContextItem as in
			// lineNumber; non-node items give -1.
			Item item = context.getCurrentIterator().current();
			if (item is NodeInfo)
			{
				return One.integer(((NodeInfo)item).getColumnNumber());
			}
			else
			{
				return One.integer(-1L);
			}
		}

		public static One columnNumber(ZeroOrOne node)
		{
			NodeInfo target = (NodeInfo)node.head();
			if (target == null)
			{
				return One.integer(-1L);
			}
			else
			{
				return One.integer(target.getColumnNumber());
			}
		}

		public static ZeroOrOne discardDocument(XPathContext context, ZeroOrOne document)
		{
			NodeInfo doc = (NodeInfo)document.head();
			if (doc == null)
			{
				// An empty argument returns empty and leaves the document pool untouched.
				return new ZeroOrOne(null);
			}
			Controller controller = context.getController();
			// The URI is looked up before discarding, because once the tree is discarded the pool
			// can no longer map it back to its URI.
			string documentUri = controller.getDocumentPool().getDocumentURI(doc);
			// Only an XSLT controller tracks output destinations; the URI is released there so
			// that the same URI can be written again by the stylesheet.
			if (documentUri != null && controller is XsltController)
			{
				((XsltController)controller).removeUnavailableOutputDestination(new net.sf.saxon.om.DocumentURI(documentUri));
			}
			// The whole tree is discarded, not just the node, and the node itself is still
			// returned so that the caller can keep using it.
			controller.getDocumentPool().discard(doc.getTreeInfo());
			return new ZeroOrOne(doc);
		}

		/// <summary>
		/// Internal implementation of the saxon:has-same-nodes() extension function
		/// </summary>
		/// <param name="p1">the first node list</param>
		/// <param name="p2">the second node list</param>
		/// <returns> true if the two sequences are the same</returns>
		/// <exception cref="XPathException">if either sequence contains an item that is not a node</exception>
		public static One hasSameNodes(ZeroOrMore p1, ZeroOrMore p2)
		{
			SequenceIterator first = p1.iterate();
			SequenceIterator second = p2.iterate();
			if (first == null)
			{
				first = EmptyIterator.getInstance();
			}
			if (second == null)
			{
				second = EmptyIterator.getInstance();
			}
			while (true)
			{
				NodeInfo node1 = (NodeInfo)first.next();
				NodeInfo node2 = (NodeInfo)second.next();
				// The sequences match only if both end together; if one ends first, one side is
				// null and the other is not, so the result is false.
				if (node1 == null || node2 == null)
				{
					return One.@bool(((object)node1) == ((object)node2));
				}
				// Nodes are compared pairwise by identity in order, so the same nodes in a
				// different order, or with duplicates, count as different.
				if (!node1.equals(node2))
				{
					return One.@bool(false);
				}
			}
		}

		/// <summary>
		/// Return a string representing the path to a specified node. This represents the concatenation of a
		/// node test for each node in the ancestor chain, separated by "/" characters. The prefix of
		/// each element name is chosen arbitrarily.
		/// </summary>
		/// <param name="context">the XPath evaluation context</param>
		/// <param name="node">the node whose path is required. Must not be null.</param>
		/// <returns> the path to the node. Returns a zero-length string in the case of a parentless node
		/// other than an element node</returns>
		public static One path(XPathContext context, One node)
		{
			// The argument is declared as exactly one item, so head() is expected to be non-null
			// here.
			return One.@string(Navigator.getPath((NodeInfo)node.head(), context));
		}

		/// <summary>
		/// Return the path to the context node, to uniquely identify a node. This represents the concatenation of a
		/// node test for each node in the ancestor chain, separated by "/" characters. The prefix of
		/// each element name is chosen arbitrarily.
		/// </summary>
		/// <param name="context">the XPath evaluation context</param>
		/// <returns> the path to the context node. Returns a zero-length string in the case of a parentless node
		/// other than an element node</returns>
		public static One path(XPathContext context)
		{
			Item item = context.getContextItem();
			if (item == null)
			{
				XPathException err = new XPathException("The context item for saxon:path() is not set");
				err.setXPathContext(context);
				throw err;
			}
			if (item is NodeInfo)
			{
				return One.@string(Navigator.getPath((NodeInfo)item, context));
			}
			else
			{
				return One.@string("");
			}
		}

		/// <summary>
		/// Return the qualified name of the type annotation of a node, or of the dynamic type of an
		/// atomic value
		/// </summary>
		/// <param name="context">the XPath evaluation context</param>
		/// <param name="value">the value whose type is required</param>
		/// <returns> the type annotation of the supplied value, as an instance of xs:QName</returns>
		public static ZeroOrOne typeAnnotation(XPathContext context, ZeroOrOne value)
		{
			Item item = value.head();
			if (item == null)
			{
				return ZeroOrOne.empty();
			}
			if (item is NodeInfo)
			{
				NodeInfo node = (NodeInfo)item;
				SchemaType schemaType = node.getSchemaType();
				if (schemaType == null)
				{
					return ZeroOrOne.empty();
				}
				// The xs prefix is used only for types in the XML Schema namespace; for every
				// other namespace the prefix is left empty.
				string uri = schemaType.getTargetNamespace();
				string prefix;
				if (!uri.Equals("http://www.w3.org/2001/XMLSchema"))
				{
					prefix = "";
				}
				else
				{
					prefix = "xs";
				}
				return new ZeroOrOne(new QNameValue(prefix, uri, schemaType.getName()));
			}
			else if (item is AtomicValue)
			{
				AtomicType atomicType = ((AtomicValue)item).getItemType();
				string uri = atomicType.getTargetNamespace();
				string prefix;
				if (!uri.Equals("http://www.w3.org/2001/XMLSchema"))
				{
					prefix = "";
				}
				else
				{
					prefix = "xs";
				}
				return new ZeroOrOne(new QNameValue(prefix, uri, atomicType.getName()));
			}
			else if (item is ExternalObject)
			{
				// A wrapped external object is reported by its Java class name, turned into a
				// QName.
				return new ZeroOrOne(new QNameValue(JavaExternalObjectType.classNameToQName(java.lang.Object.instancehelper_getClass(((ExternalObject)item).getObject()).getName()), BuiltInAtomicType.QNAME));
			}
			else
			{
				// Other items, such as function items, have no named type and give empty.
				return ZeroOrOne.empty();
			}
		}

		/// <summary>
		/// Return the item type of a node, as a function item
		/// </summary>
		/// <param name="value">the node whose type is required</param>
		/// <returns> the type of the supplied value, as a function item</returns>
		public static ZeroOrOne type(ZeroOrOne value)
		{
			Item item = value.head();
			if (item == null)
			{
				return ZeroOrOne.empty();
			}
			if (item is NodeInfo)
			{
				NodeInfo node = (NodeInfo)item;
				SchemaType schemaType = node.getSchemaType();
				if (schemaType == null)
				{
					return ZeroOrOne.empty();
				}
				// Nodes without a schema type give empty above; otherwise the type is returned as
				// a function item, not as a name.
				return new ZeroOrOne(schemaType.getComponentAsFunction());
			}
			else if (item is AtomicValue)
			{
				AtomicType atomicType = ((AtomicValue)item).getItemType();
				return new ZeroOrOne(((SchemaComponent)atomicType).getComponentAsFunction());
			}
			else
			{
				return ZeroOrOne.empty();
			}
		}

		/// <summary>
		/// Return the dynamic context of the function call. This method is for internal use, allowing
		/// saxon-ee functions defined in this module to access the evaluation context
		/// </summary>
		/// <param name="context">the evaluation context for the query or stylesheet</param>
		/// <returns> the evaluation context for the function call</returns>
		public static XPathContext getContext(XPathContext context)
		{
			return context;
		}

		/// <summary>
		/// Get the controller associated with the current transformation or query
		/// </summary>
		/// <param name="context">the evaluation context for the query or stylesheet</param>
		/// <returns> the controller. Note: Saxon's Controller class also implements net.sf.saxon.query.DynamicQueryContext.
		/// For an XSLT transformation, if the user connects to Saxon through this interface, so far as I
		/// know the only method that can be used is newDocument, to create a new tree.</returns>
		public static Controller getController(XPathContext context)
		{
			return context.getController();
		}

		/// <summary>
		/// Get the Saxon Configuration object, which can be used to find out details of the
		/// static environment
		/// </summary>
		/// <param name="context">the evaluation context for the query or stylesheet</param>
		/// <returns> the active Configuration</returns>
		public static Configuration getConfiguration(XPathContext context)
		{
			return context.getConfiguration();
		}

		/// <summary>
		/// Internal function used in Saxon implementation (to help with debugging problems in Saxon itself)
		/// </summary>
		/// <param name="context">the XPath dynamic evaluation context</param>
		/// <returns> a string containing a representation of the stack trace</returns>
		public static One printStack(XPathContext context)
		{
			ByteArrayOutputStream buffer = new ByteArrayOutputStream(1000);
			StandardLogger logger = new StandardLogger();
			logger.setPrintStream(new PrintStream(buffer));
			// The final argument, 2, sets how much of the stack is printed.
			StandardErrorListener.printStackTrace(context, logger, 2);
			string trace = buffer.toString();
			// Carriage returns are stripped so that the trace uses only line feeds whatever the
			// platform line separator.
			return One.@string(trace.Replace("\r", ""));
		}

		public static ZeroOrMore eager(ZeroOrMore value)
		{
			// The value is returned unchanged; binding the argument as ZeroOrMore is what forces
			// the sequence to be evaluated.
			return value;
		}

		public static ZeroOrOne getPseudoAttribute(XPathContext context, One name)
		{
			Item item = context.getContextItem();
			if (item == null)
			{
				XPathException err = new XPathException("The context item for saxon:getPseudoAttribute() is not set");
				err.setXPathContext(context);
				throw err;
			}
			// The context item's string value is parsed as processing-instruction data; a
			// pseudo-attribute that is not present yields empty.
			string attributeValue = ProcInstParser.getPseudoAttribute(item.getStringValue(), ((StringValue)name.head()).getStringValue());
			StringValue result;
			if (attributeValue == null)
			{
				result = null;
			}
			else
			{
				result = new StringValue(CharSequence.Cast(attributeValue));
			}
			return new ZeroOrOne(result);
		}

		public static ZeroOrMore stringToUtf8(One @in)
		{
			string text = ((StringValue)@in.head()).getStringValue();
			// The initial capacity of twice the string length is only a sizing hint; characters
			// may encode to between one and four octets.
			ArrayList result = new ArrayList(text.Length * 2);
			byte[] encoded = new byte[4];
			for (int i = 0; i < text.Length; i++)
			{
				// The next character is passed so that a surrogate pair can be encoded as one
				// four-byte sequence; a NUL stands in past the end of the string.
				int count = UTF8CharacterSet.getUTF8Encoding(text[i], i + 1 >= text.Length ? '\0' : text[i + 1], encoded);
				for (int j = 0; j < count; j++)
				{
					// Masking with 255 turns signed bytes into 0-255 octet values, so -56 becomes
					// 200.
					result.add(new Int64Value((long)(255 & encoded[j])));
				}
			}
			return new ZeroOrMore(result);
		}

		public static ZeroOrOne octetsToBase64Binary(ZeroOrMore @in)
		{
			if (((object)@in) == null)
			{
				return ZeroOrOne.empty();
			}
			return new ZeroOrOne(new Base64BinaryValue(toByteArray(@in)));
		}

		public static ZeroOrOne octetsToHexBinary(ZeroOrMore @in)
		{
			if (((object)@in) == null)
			{
				return ZeroOrOne.empty();
			}
			return new ZeroOrOne(new HexBinaryValue(toByteArray(@in)));
		}

		public static byte[] base64BinaryToOctets(One @in)
		{
			return ((Base64BinaryValue)@in.head()).getBinaryValue();
		}

		public static byte[] hexBinaryToOctets(One @in)
		{
			return ((HexBinaryValue)@in.head()).getBinaryValue();
		}

		public static ZeroOrOne base64BinaryToString(XPathContext context, ZeroOrOne @in, One encoding)
		{
			try
			{
				if (@in.head() == null)
				{
					return ZeroOrOne.empty();
				}
				byte[] bytes = ((Base64BinaryValue)@in.head()).getBinaryValue();
				ByteArrayInputStream input = new ByteArrayInputStream(bytes);
				InputStreamReader reader = new InputStreamReader(input, ((StringValue)encoding.head()).getStringValue());
				// One char per byte is enough, because no supported decoding yields more chars
				// than input bytes.
				char[] chars = new char[bytes.Length];
				// A single read may return fewer chars than are available, and it returns -1 on
				// empty input, which the slice below would reject.
				int length = reader.read(chars, 0, chars.Length);
				checkBytes(chars, 0, length, context.getConfiguration().getValidCharacterChecker());
				return new ZeroOrOne(new StringValue(CharSequence.Cast(new string(chars, 0, length))));
			}
			catch (IOException e)
			{
				// could fail to process the encoding. Message should contain the reason.
				throw new XPathException(e);
			}
		}

		public static ZeroOrOne stringToBase64Binary(ZeroOrOne @in, One encoding)
		{
			if (@in.head() == null)
			{
				return ZeroOrOne.empty();
			}
			// The string length is only an initial capacity; multi-byte encodings make the buffer
			// grow.
			ByteArrayOutputStream output = new ByteArrayOutputStream(((StringValue)@in.head()).getStringLength());
			OutputStreamWriter writer = new OutputStreamWriter(output, ((StringValue)encoding.head()).getStringValue());
			writer.write(((StringValue)@in.head()).getStringValue());
			// Closing the writer flushes encoded bytes still held in it; reading the buffer before
			// closing could lose the tail of the output.
			writer.close();
			byte[] bytes = output.toByteArray();
			return new ZeroOrOne(new Base64BinaryValue(bytes));
		}

		public static ZeroOrOne hexBinaryToString(XPathContext context, ZeroOrOne @in, One encoding)
		{
			try
			{
				if (@in.head() == null)
				{
					return ZeroOrOne.empty();
				}
				byte[] bytes = ((HexBinaryValue)@in.head()).getBinaryValue();
				ByteArrayInputStream input = new ByteArrayInputStream(bytes);
				InputStreamReader reader = new InputStreamReader(input, ((StringValue)encoding.head()).getStringValue());
				char[] chars = new char[bytes.Length];
				int length = reader.read(chars, 0, chars.Length);
				checkBytes(chars, 0, length, context.getConfiguration().getValidCharacterChecker());
				return new ZeroOrOne(new StringValue(CharSequence.Cast(new string(chars, 0, length))));
			}
			catch (IOException e)
			{
				// could fail to process the encoding. Message should contain the reason.
				throw new XPathException(e);
			}
		}

		/// <summary>
		/// Read the contents of an external resource
		/// </summary>
		/// <param name="uri">the absolute URI of the resource to be read</param>
		/// <returns> the contents, as a binary octet sequence</returns>
		/// <exception cref="XPathException">if the URL is invalid or the resource cannot be read</exception>
		public static One readBinaryResource(One uri)
		{
			// This is declared outside the try so that it stays in scope for the invalid-URL
			// message.
			string location = null;
			try
			{
				location = ((StringValue)uri.head()).getStringValue();
				URL url = new URL(location);
				InputStream stream;
				try
				{
					// openStream reports some malformed URLs by throwing IllegalArgumentException
					// rather than an IOException, so it is mapped to the same error code.
					stream = url.openStream();
				}
				catch (IllegalArgumentException)
				{
					throw new XPathException("saxon:read-binary-resource - invalid URL " + location, "SXJE0053");
				}
				ArrayList chunks = new ArrayList();
				int total = 0;
				try
				{
				while (true)
				{
					byte[] chunk = new byte[4096];
					int count = stream.read(chunk);
					if (count < 0)
					{
						break;
					}
					// Short reads are trimmed so that each stored chunk holds exactly its bytes;
					// the copy loop below relies on chunk.Length.
					if (count < 4096)
					{
						chunk = Arrays.copyOf(chunk, count);
					}
					chunks.add(chunk);
					// A total above the int range would overflow here before the result array is
					// allocated.
					total += count;
				}
				}
				finally
				{
					stream.close();
				}
				byte[] result = new byte[total];
				int offset = 0;
				for (Iterator iter = chunks.iterator(); iter.hasNext();)
				{
					byte[] chunk = (byte[])iter.next();
					java.lang.System.arraycopy(chunk, 0, result, offset, chunk.Length);
					offset += chunk.Length;
				}
				return new One(new Base64BinaryValue(result));
			}
			catch (IOException e)
			{
				throw new XPathException("saxon:read-binary-resource: I/O error: " + e.getMessage(), "SXJE0053");
			}
		}

		public static ZeroOrOne stringToHexBinary(ZeroOrOne @in, One encoding)
		{
			try
			{
				if (@in.head() == null)
				{
					return ZeroOrOne.empty();
				}
				ByteArrayOutputStream output = new ByteArrayOutputStream(((StringValue)@in.head()).getStringLength());
				OutputStreamWriter writer = new OutputStreamWriter(output, ((StringValue)encoding.head()).getStringValue());
				writer.write(((StringValue)@in.head()).getStringValue());
				writer.close();
				byte[] bytes = output.toByteArray();
				return new ZeroOrOne(new HexBinaryValue(bytes));
			}
			catch (IOException e)
			{
				// could fail to process the encoding. Message should contain the reason.
				throw new XPathException(e);
			}
		}

		/// <summary>
		/// Test whether a codepoint is a valid XML character under the rules of the active configuration.
		/// </summary>
		/// <param name="context">the XPath evaluation context</param>
		/// <param name="in">the input integer</param>
		/// <returns> true if this is a character that is allowed in an XML document, else false.</returns>
		public static bool validCharacter(XPathContext context, int @in)
		{
			return context.getConfiguration().getValidCharacterChecker().test(@in);
		}

		public static One namespaceNode(XPathContext context, One prefix, One uri)
		{
			string prefixString = ((StringValue)prefix.head()).getStringValue();
			string uriString = ((StringValue)uri.head()).getStringValue();
			// An empty prefix is allowed and stands for the default namespace; only a non-empty
			// prefix must be an NCName.
			if (prefixString.Length != 0)
			{
				if (!NameChecker.isValidNCName(CharSequence.Cast(prefixString)))
				{
					throw new XPathException("Namespace prefix " + Err.wrap(CharSequence.Cast(prefixString)) + " is not a valid NCName");
				}
			}
			if (uriString.Length == 0)
			{
				throw new XPathException("URI of namespace node must not be empty");
			}
			Orphan node = new Orphan(context.getConfiguration());
			node.setNodeKind(Type.NAMESPACE);
			// The prefix becomes the node name in no namespace, and the node's string value is the
			// URI.
			node.setNodeName(new NoNamespaceName(prefixString));
			node.setStringValue(CharSequence.Cast(uriString));
			return new One(node);
		}

		public static ZeroOrMore unparsedEntities(One doc)
		{
			// The document argument is cast to a node; its tree supplies the entity names, and a
			// tree without any gives an empty sequence.
			Iterator names = ((NodeInfo)doc.head()).getTreeInfo().getUnparsedEntityNames();
			ArrayList result = new ArrayList();
			while (names.hasNext())
			{
				result.add(new StringValue(CharSequence.Cast(names.next())));
			}
			return new ZeroOrMore(result);
		}

		public static ZeroOrOne inSummerTime(XPathContext context, One date, One region)
		{
			DateTimeValue dateTime = (DateTimeValue)date.head();
			// A date-time without a timezone is first given the context's implicit timezone, so
			// the summer-time test sees an absolute instant.
			if (!dateTime.hasTimezone())
			{
				dateTime = dateTime.adjustTimezone(context.getImplicitTimezone());
			}
			java.lang.Boolean summer = NamedTimeZone.inSummerTime(dateTime, ((StringValue)region.head()).getStringValue());
			// Null means that the region's summer-time status is unknown, which is reported as
			// empty rather than false.
			if (summer == null)
			{
				return ZeroOrOne.empty();
			}
			return new ZeroOrOne(BooleanValue.@get(summer.booleanValue()));
		}

		public static ZeroOrOne adjustToCivilTime(XPathContext context, ZeroOrOne date, One region)
		{
			DateTimeValue dateTime = (DateTimeValue)date.head();
			if (dateTime == null)
			{
				return ZeroOrOne.empty();
			}
			if (!dateTime.hasTimezone())
			{
				dateTime = dateTime.adjustTimezone(context.getImplicitTimezone());
			}
			// The offset is in milliseconds, while adjustTimezone takes minutes: 3600000 ms
			// divided by 60000 gives 60.
			int offset = NamedTimeZone.civilTimeOffset(dateTime, ((StringValue)region.head()).getStringValue());
			return new ZeroOrOne(dateTime.adjustTimezone(offset / 60000));
		}

		public static ZeroOrOne currentModeName(XPathContext context)
		{
			Component.M mode = context.getCurrentMode();
			if (mode == null)
			{
				return ZeroOrOne.empty();
			}
			else
			{
				StructuredQName modeName = mode.getActor().getModeName();
				// The unnamed default mode is reported as empty, just like the absence of a
				// current mode.
				if (modeName == null || modeName.equals(Mode.UNNAMED_MODE_NAME))
				{
					return ZeroOrOne.empty();
				}
				else
				{
					return new ZeroOrOne(new QNameValue(modeName, BuiltInAtomicType.QNAME));
				}
			}
		}

		public static ZeroOrOne isDefaulted(ZeroOrOne arg)
		{
			NodeInfo node = (NodeInfo)arg.head();
			if (node == null)
			{
				return ZeroOrOne.empty();
			}
			else
			{
				// Only attributes in the tiny tree model record defaulting; any other node,
				// including non-attributes, reports false.
				bool defaulted = node is TinyAttributeImpl && ((TinyAttributeImpl)node).isDefaultedAttribute();
				return new One(BooleanValue.@get(defaulted));
			}
		}
	}
}
