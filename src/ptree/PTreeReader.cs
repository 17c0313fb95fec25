/*
 * Rebuilds an XML tree from a binary PTree stream and feeds it, node by node, as events to a Saxon
 * Receiver; by default that Receiver is a TinyBuilder, so the caller gets a TreeInfo back. The
 * stream starts with a header that is checked first, then name, prefix and URI tables, then one
 * block per node. HandleNames must run before any node block is read, because StartElement and
 * ReadAttribute look up names and type codes through the names and prefixMap tables it fills.
 * Nesting is not stored as start and end markers: each block carries a depth, and the reader emits
 * endElement calls whenever the depth fails to increase.
 */
using System.Collections;
using java.io;
using javax.xml.transform.stream;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.z;

namespace com.weldelia.ptree
{
	/// <summary>
	/// This class reads a tree stored in PTree format.
	/// </summary>
	public partial class PTreeReader
	{
		/// <summary>
		/// Every event this reader emits uses this one unknown location, set in the static
		/// constructor.
		/// </summary>
		private static readonly Location loc;

		/// <summary>
		/// Maps a name's position in the file's name table to the NamePool fingerprint allocated
		/// for it; element and attribute name codes and type codes are indexes into this table.
		/// </summary>
		private IntToIntMap names;

		/// <summary>
		/// Holds the prefix for each name-table index, but only for non-empty prefixes;
		/// AllocateNodeName treats a missing entry as the empty prefix.
		/// </summary>
		private IntHashMap prefixMap;

		/// <summary>
		/// When set, every string read through ReadString is passed through unmangle before use.
		/// </summary>
		private TextMangler mangler;

		public PTreeReader()
		{
			names = new IntToIntHashMap(500);
			prefixMap = new IntHashMap(500);
		}

		public virtual void setTextMangler(TextMangler mangler)
		{
			this.mangler = mangler;
		}

		/// <summary>
		/// Read a tree from a supplied file, using a supplied path
		/// to all the relative URIs within the tree.
		/// </summary>
		/// <param name="in">The input file</param>
		/// <param name="systemId">The base URI of the tree, which is used to resolve relative URIs</param>
		/// <param name="config">The Configuration object</param>
		/// <returns>The tree</returns>
		/// <exception cref="java.io.IOException"/>
		/// <exception cref="XPathException"/>
		public virtual TreeInfo readTree(DataInputStream @in, string systemId, Configuration config)
		{
			TinyBuilder builder = new TinyBuilder(config
				.makePipelineConfiguration());
			builder.setStatistics(config.getTreeStatistics().SOURCE_DOCUMENT_STATISTICS);
			builder.setSystemId(systemId);
			// The overload below replaces these statistics with the exact counts from the PTree
			// header.
			readTree(@in, systemId, config, builder);
			TinyDocumentImpl root = (TinyDocumentImpl)builder.getCurrentRoot();
			return root.getTreeInfo();
		}

		public virtual void readTree(DataInputStream stream, string systemId, Configuration config
			, Receiver @out)
		{
			NamePool pool = config.getNamePool();
			int magic = stream.readInt();
			// The header holds the magic number, a version (0 or 1), one ignored int, and then the
			// node, attribute, namespace and character counts, in that order.
			if (magic != unchecked((int)0xBEE9AC1D))
			{
				throw new PTreeReader.PTreeException("Input file is not a Saxon PTree");
			}
			int ptreeVersion = stream.readInt();
			if (ptreeVersion != 0 && ptreeVersion != 1)
			{
				throw new PTreeReader.PTreeException("Input PTree is an unsupported version (" +
					 ptreeVersion + ")");
			}
			stream.readInt();
			int numberOfNodes = stream.readInt();
			int numberOfAttributes = stream.readInt();
			int numberOfNamespaces = stream.readInt();
			int numberOfChars = stream.readInt();
			// The header counts let a TinyBuilder size its arrays up front; other receivers ignore
			// them.
			if (@out is TinyBuilder)
			{
				Statistics stats = new Statistics(numberOfNodes, numberOfAttributes, numberOfNamespaces, 
					numberOfChars);
				((TinyBuilder)@out).setStatistics(stats);
			}
			@out.open();
			HandleNames(stream, pool);
			int depth = 0;
			bool openStartTag = false;
			for (int blockNr = 0; blockNr < numberOfNodes; blockNr++)
			{
				int controlByte = stream.readUnsignedByte();
				// The top two bits of the control byte say how the depth is coded: 0 keeps the
				// current depth, 1 goes one level deeper, 2 reads the depth as one unsigned byte,
				// and 3 reads it as an int.
				int diffRep = (controlByte >> 6) & 0x03;
				int newDepth = 0;
				if (diffRep == 0)
				{
					newDepth = depth;
				}
				else
				{
					if (diffRep == 1)
					{
						newDepth = depth + 1;
					}
					else
					{
						if (diffRep == 2)
						{
							newDepth = stream.readUnsignedByte();
						}
						else
						{
							if (diffRep == 3)
							{
								newDepth = stream.readInt();
							}
						}
					}
				}
				int kind = controlByte & 0x3f;
				// A node at the same depth or shallower ends elements. An element that got no
				// children (openStartTag) is closed first, then one more for each level climbed.
				// For example, a text node at depth 3 followed by a node at depth 2 closes one
				// element, the text node's parent.
				if (newDepth < depth + 1)
				{
					if (openStartTag)
					{
						@out.endElement();
					}
					for (int i = 0; i < depth - newDepth; i++)
					{
						@out.endElement();
					}
				}
				depth = newDepth;
				openStartTag = false;
				switch (kind)
				{
					case 9:
					{
						// document
						@out.startDocument(0);
						break;
					}

					case 1:
					{
						// element
						int elementControlByte = StartElement(stream, @out, config);
						// Bits 5 and 4 of the element's own control byte flag attribute and
						// namespace lists, which follow the name and type codes in this order.
						bool hasAttributes = ((elementControlByte >> 5) & 0x01) != 0;
						bool hasNamespaces = ((elementControlByte >> 4) & 0x01) != 0;
						if (hasNamespaces)
						{
							int namespaceCount = stream.readUnsignedShort();
							for (int j = 0; j < namespaceCount; j++)
							{
								string prefix = stream.readUTF();
								string uri = stream.readUTF();
								@out.@namespace(new NamespaceBinding(prefix, uri), 0);
							}
						}
						if (hasAttributes)
						{
							int attributeCount = stream.readUnsignedShort();
							for (int j = 0; j < attributeCount; j++)
							{
								ReadAttribute(stream, @out, config);
							}
						}
						openStartTag = true;
						break;
					}

					case 17:
					{
						// element with text-only content
						StartElement(stream, @out, config);
						java.lang.CharSequence value = ReadString(stream, string.Empty);
						@out.characters(value, loc, 1024);
						@out.endElement();
						break;
					}

					case 3:
					{
						// text node
						java.lang.CharSequence value = ReadString(stream, string.Empty);
						@out.characters(value, loc, 1024);
						break;
					}

					case 4:
					{
						// compressed whitespace
						int len = stream.readByte();
						long lval = 0;
						for (int i = 0; i < len; i++)
						{
							int b = stream.readByte();
							lval = (lval << 8) | (b & 0xffL);
						}
						// This left-aligns the bytes in the long. For example, len 2 with bytes
						// 0x12 and 0x34 gives 0x1234, which becomes 0x1234000000000000.
						lval <<= 8 * (8 - len);
						CompressedWhitespace cws = new CompressedWhitespace(lval);
						@out.characters(java.lang.CharSequence.Cast(cws), loc, 1024);
						break;
					}

					case 8:
					{
						// comment
						java.lang.CharSequence value = ReadString(stream, "--");
						@out.comment(value, loc, 0);
						break;
					}

					case 7:
					{
						// processing instruction
						string name = stream.readUTF();
						java.lang.CharSequence value = ReadString(stream, "?>");
						@out.processingInstruction(name, value, loc, 0);
						break;
					}

					// These kinds emit nothing and read no payload, but their depth has already
					// closed any elements above.
					case 11:
					case 12:
					{
						// no action
						break;
					}

					default:
					{
						throw new PTreeReader.PTreeException("Unknown node kind " + kind + " in PTree");
					}
				}
			}
			// end all open elements: a last node that is not an element has one ancestor fewer
			for (int i = openStartTag ? 0 : 1; i < depth; i++)
			{
				@out.endElement();
			}
			@out.endDocument();
			@out.close();
		}

		private int StartElement(DataInputStream stream, Receiver @out, Configuration config)
		{
			int elementControlByte = stream.readUnsignedByte();
			// The top two bits give the name code's length as 1 to 4 bytes; bits 2 and 3 give the
			// type code's length as 0 to 3 bytes, where 0 means there is no type.
			int codedNameLength = ((elementControlByte >> 6) & 0x03) + 1;
			int typeCodeLength = (elementControlByte >> 2) & 0x03;
			int nameCode = ReadVariableInt(stream, codedNameLength);
			int typeCode = -1;
			if (typeCodeLength > 0)
			{
				typeCode = ReadVariableInt(stream, typeCodeLength);
			}
			bool nilled = false;
			SchemaType annotation;
			int typeFingerprint = Allocate(typeCode);
			if (typeFingerprint == -1)
			{
				annotation = Untyped.getInstance();
			}
			else
			{
				// Only the low 20 bits form the fingerprint. Bit 29 of the raw type code, tested
				// below, marks the element as nilled.
				typeFingerprint = typeFingerprint & 0xfffff;
				StructuredQName qn = config.getNamePool().getStructuredQName(typeFingerprint);
				annotation = config.getSchemaType(qn);
				nilled = (typeCode & 0x20000000) != 0;
			}
			// A type fingerprint that the configuration does not know as a schema type falls back
			// to xs:anyType, while an element with no type code at all gets untyped.
			if (annotation == null)
			{
				annotation = AnyType.getInstance();
			}
			@out.startElement(AllocateNodeName(nameCode, config), annotation, loc, nilled ? 16 : 0);
			return elementControlByte;
		}

		private void HandleNames(DataInputStream @in, NamePool pool)
		{
			int namesInFile = @in.readInt();
			ArrayList nameList = new ArrayList();
			for (int i = 0; i < namesInFile; i++)
			{
				int uriCode = @in.readUnsignedShort();
				int prefixCode = @in.readUnsignedShort();
				string localName = @in.readUTF();
				// Entries are kept until the prefix and URI tables that follow them in the stream
				// have been read.
				object[] details = new object[] { uriCode, prefixCode, localName };
				nameList.Add(details);
			}
			// get the list of URIs and prefixes, and store them in an array. I could have
			// combined this with the above, but decided to keep it modular.
			int numberOfPrefixes = @in.readInt();
			ArrayList prefixes = new ArrayList();
			for (int i = 0; i < numberOfPrefixes; i++)
			{
				prefixes.Add(@in.readUTF());
			}
			// An empty string is appended to each list, so the index just past the stored entries
			// means no prefix or no namespace.
			prefixes.Add(string.Empty);
			int numberOfURIs = @in.readInt();
			ArrayList uris = new ArrayList();
			for (int i = 0; i < numberOfURIs; i++)
			{
				uris.Add(@in.readUTF());
			}
			uris.Add(string.Empty);
			// Now replace the codes with real allocations
			for (int i = 0; i < namesInFile; i++)
			{
				object[] nameDetails = (object[])nameList[i];
				int prefixIndex = (int)nameDetails[0];
				int uriIndex = (int)nameDetails[1];
				// Any index outside the two lists, including past the appended empty entry,
				// rejects the whole file.
				if (prefixIndex < 0 || prefixIndex >= prefixes.Count || uriIndex < 0 || uriIndex >= uris.Count)
				{
					throw new PTreeReader.PTreeException("Invalid name table entry in PTree");
				}
				string prefix = (string)prefixes[prefixIndex];
				string uri = (string)uris[uriIndex];
				string localName = (string)nameDetails[2];
				// The NamePool fingerprint depends only on the URI and local name; the prefix is
				// kept separately in prefixMap.
				int nameCode = pool.allocateFingerprint(uri, localName);
				names.put(i, nameCode);
				if (!(prefix.Length == 0))
				{
					prefixMap.put(i, prefix);
				}
			}
		}

		private int ReadVariableInt(DataInputStream @in, int octetCount)
		{
			if (octetCount == 4)
			{
				return @in.readInt();
			}
			else
			{
				if (octetCount == 3)
				{
					// The three-byte form joins one byte and one unsigned short, so bytes 0x01
					// 0x02 0x03 give 0x010203, which is 66051.
					return (@in.readUnsignedByte() << 16) | @in.readUnsignedShort();
				}
				else
				{
					if (octetCount == 2)
					{
						return @in.readUnsignedShort();
					}
					else
					{
						if (octetCount == 1)
						{
							return @in.readUnsignedByte();
						}
					}
				}
			}
			// Counts other than 1 to 4, such as a type length of 0, give -1, which the callers
			// treat as no code.
			return -1;
		}

		private int Allocate(int rawNameCode)
		{
			if (rawNameCode == -1)
			{
				return -1;
			}
			// Only indexes that HandleNames stored in names are meaningful here.
			return names.get(rawNameCode);
		}

		private NodeName AllocateNodeName(int rawNameCode, Configuration config)
		{
			if (rawNameCode == -1)
			{
				return null;
			}
			int fingerprint = names.get(rawNameCode);
			string prefix = (string)prefixMap.get(rawNameCode);
			if (prefix == null)
			{
				prefix = string.Empty;
			}
			return new CodedName(fingerprint, prefix, config.getNamePool());
		}

		private void ReadAttribute(DataInputStream stream, Receiver @out, Configuration config
			)
		{
			int control = stream.readUnsignedByte();
			bool isID = (control & 0x01) != 0;
			bool isIDREF = (control & 0x02) != 0;
			// The attribute control byte packs the name length minus one in bits 6 and 7, the type
			// length in bits 4 and 5, a value flag in bit 3, ID in bit 0 and IDREF in bit 1.
			int nameFields = ((control >> 6) & 0x03) + 1;
			int typeFields = (control >> 4) & 0x03;
			int nameCode = ReadVariableInt(stream, nameFields);
			int typeCode = -1;
			if (typeFields > 0)
			{
				// For attributes the mask is applied to the raw code before it is looked up in
				// names.
				typeCode = ReadVariableInt(stream, typeFields) & 0xfffff;
			}
			bool isCompressed = ((control >> 3) & 0x01) != 0;
			java.lang.CharSequence value = java.lang.CharSequence.Cast(string.Empty);
			// Without the bit 3 flag, no value bytes are read and the attribute gets an empty
			// value.
			if (isCompressed)
			{
				value = ReadString(stream, string.Empty);
			}
			int fingerprint = Allocate(typeCode);
			if (fingerprint == -1)
			{
				// code for xs:untypedAtomic in the pool.
				fingerprint = 631;
			}
			StructuredQName qName = config.getNamePool().getStructuredQName(fingerprint);
			// Set the type annotation. Use a standard annotation if the type is the default type,
			// or a known built-in type, otherwise use xs:untypedAtomic
			SimpleType attributeType = (SimpleType)config.getSchemaType(qName);
			if (attributeType == null)
			{
				attributeType = BuiltInAtomicType.UNTYPED_ATOMIC;
			}
			int properties = 0;
			if (isID)
			{
				properties |= 2048;
			}
			if (isIDREF)
			{
				properties |= 4096;
			}
			@out.attribute(AllocateNodeName(nameCode, config), attributeType, value, loc, properties);
		}

		private java.lang.CharSequence ReadString(DataInputStream @in, string terminateString)
		{
			// readUTF holds at most 65535 encoded bytes, so longer strings are written as a marker
			// string followed by segments. A first string equal to terminateString switches to
			// that form.
			object s = @in.readUTF();
			if (s.Equals(terminateString))
			{
				s = ReadLongString(@in, terminateString);
			}
			// The mangler applies to short and long strings alike.
			return mangler == null ? java.lang.CharSequence.Cast(s) : mangler.unmangle(java.lang.CharSequence.Cast(s));
		}

		private FastStringBuffer ReadLongString(DataInputStream @in, string terminateString
			)
		{
			int count = @in.readInt();
			if (count < 0)
			{
				throw new PTreeReader.PTreeException("Invalid string segment count " + count + " in PTree");
			}
			// The initial capacity is 10000 characters per segment, capped at 16 segments. For
			// example, 3 segments reserve 30000 and 40 segments reserve 160000.
			FastStringBuffer fsb = new FastStringBuffer(System.Math.Min(count, 16) * 10000);
			for (int i = 0; i < count; i++)
			{
				fsb.append(@in.readUTF());
			}
			return fsb;
		}

		public static void main(string[] args)
		{
			if (args.Length < 2)
			{
				System.Console.Error.WriteLine("Format: java com.weldelia.ptree.PTreeReader [-t] source.ptree out.xml"
					);
				System.Environment.Exit(2);
			}
			int profiling = 0;
			TreeInfo doc = null;
			int argpos = 0;
			// The flags are only recognised in this order: -t (print timings) before -3 (load
			// three times).
			if (args[argpos].Equals("-t"))
			{
				argpos++;
				profiling = 1;
			}
			int trials = 1;
			if (args[argpos].Equals("-3"))
			{
				argpos++;
				trials = 3;
			}
			Configuration config = new Configuration();
			File sourceFile = new File(args[argpos++]);
			long startTime = 0;
			// Each trial loads the file again with a new reader; only the tree from the last trial
			// is serialized.
			for (int i = 0; i < trials; i++)
			{
				startTime = java.lang.System.currentTimeMillis();
				DataInputStream pin = new DataInputStream(new BufferedInputStream(new FileInputStream
					(sourceFile)));
				PTreeReader reader = new PTreeReader();
				doc = reader.readTree(pin, sourceFile.toURI().toString(), config);
				if (profiling != 0)
				{
					long endTime = java.lang.System.currentTimeMillis();
					System.Console.Error.WriteLine("Tree loaded in " + (endTime - startTime
						 + "ms"));
					// Resetting startTime means the serialization time printed later starts where
					// the last load ended.
					startTime = endTime;
				}
			}
			File outFile = new File(args[argpos]);
			SerializerFactory sf = config.getSerializerFactory();
			Receiver r = sf.getReceiver(new StreamResult(outFile));
			doc.getRootNode().copy(r, 6, loc);
			r.close();
			if (profiling != 0)
			{
				long endTime = java.lang.System.currentTimeMillis();
				System.Console.Error.WriteLine("Tree serialized in " + (endTime - startTime
					 + "ms"));
			}
		}

		static PTreeReader()
		{
			loc = ExplicitLocation.UNKNOWN_LOCATION;
		}
	}
}
