/*
 * Parses XML into a Saxon tiny tree and writes it as a binary stream through a DataOutputStream,
 * from either a command-line entry point or the static copyToPTree method, which both hand the
 * tree to writeTree. allocateNameCode turns name fingerprints into dense codes, storing each
 * distinct prefix/URI/local-name triple in names and its code in nameCodeMap. handleNames writes
 * that table, pooling prefixes and URIs into their own indexed string lists. Attributes use a flag
 * byte followed by variable-width integers, and strings too long for writeUTF fall back to a
 * chunked form.
 */
using com.weldelia.config;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using javax.xml.transform.stream;
using org.xml.sax;
using net.sf.saxon;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.z;

namespace com.weldelia.ptree
{
	public partial class PTreeWriter : Object
	{
		private Configuration config;

		private NamePool pool;

		[Signature("Ljava/util/List<[Ljava/lang/String;>;")]
		private List names;

		/// <summary>
		/// Maps a fingerprint to its index in names; the default of -1 marks a fingerprint not yet
		/// seen.
		/// </summary>
		private IntToIntMap nameCodeMap;

		private int version;

		public PTreeWriter(ProfessionalConfiguration config)
		{
			this.version = 1;
			this.config = config;
			config.checkLicensedFeature(8, "PTree writer", -1);
			this.names = new ArrayList(500);
			this.nameCodeMap = new IntToIntHashMap(500);
			this.nameCodeMap.setDefaultValue(-1);
		}

		[Throws(new string[]
		{
			"java.io.IOException"
		})]
		private void handleNames(PrefixPool prefixPool, DataOutputStream data, int[] attributes, int[] elements, int[] namespaces, int[] nodes)
		{
			this.indexNames(prefixPool, attributes, -1);
			this.indexNames(prefixPool, elements, -1);
			this.indexNames(prefixPool, namespaces, -1);
			// Node entries are masked with a constant that clears bit 29 before lookup; the other
			// arrays are used unchanged.
			this.indexNames(prefixPool, nodes, -536870913);
			data.writeInt(this.names.size());
			HashMap uriMap = new HashMap(16);
			ArrayList uriList = new ArrayList(16);
			HashMap prefixMap = new HashMap(16);
			ArrayList prefixList = new ArrayList(16);
			Iterator nameIter = this.names.iterator();
			while (nameIter.hasNext())
			{
				string[] name = (string[])nameIter.next();
				// Prefix and URI indexes are handed out in order of first appearance and boxed in
				// one-element short arrays so they can be stored as map values.
				short[] prefixIndex = (short[])prefixMap.get(name[0]);
				if (prefixIndex == null)
				{
					prefixIndex = new short[]
					{
						(short)prefixMap.size()
					};
					prefixMap.put(name[0], prefixIndex);
					prefixList.add(name[0]);
				}
				short[] uriIndex = (short[])uriMap.get(name[1]);
				if (uriIndex == null)
				{
					uriIndex = new short[]
					{
						(short)uriMap.size()
					};
					uriMap.put(name[1], uriIndex);
					uriList.add(name[1]);
				}
				data.writeShort((int)prefixIndex[0]);
				data.writeShort((int)uriIndex[0]);
				if (name[2] == null)
				{
					name[2] = "";
				}
				data.writeUTF(name[2]);
			}
			// The prefix and URI tables follow the name records, so a reader resolves the short
			// indexes only after reading all names.
			data.writeInt(prefixMap.size());
			Iterator prefixes = prefixList.iterator();
			while (prefixes.hasNext())
			{
				string prefix = (string)prefixes.next();
				data.writeUTF(prefix);
			}
			data.writeInt(uriMap.size());
			Iterator uris = uriList.iterator();
			while (uris.hasNext())
			{
				string uri = (string)uris.next();
				data.writeUTF(uri);
			}
		}

		private int allocateNameCode(PrefixPool prefixTable, int fingerprint)
		{
			// A repeated fingerprint returns its existing code. A new one gets the current list
			// size, so the first three distinct names get 0, 1 and 2.
			int n = this.nameCodeMap.get(fingerprint);
			int result;
			if (n == -1)
			{
				// The prefix is looked up from the bits above the low 20 of the fingerprint.
				string prefix = prefixTable.getPrefix(fingerprint >> 20);
				string uri = this.pool.getURI(fingerprint);
				string local = this.pool.getLocalName(fingerprint);
				string[] triple = new string[]
				{
					prefix,
					uri,
					local
				};
				n = this.names.size();
				this.names.add(triple);
				this.nameCodeMap.put(fingerprint, n);
				result = n;
			}
			else
			{
				result = n;
			}
			return result;
		}

		/// <summary>
		/// Gives the byte count used for a value: 254 gives 1, 255 gives 2, 70000 gives 3, and any
		/// negative value gives 4.
		/// </summary>
		private int integerLength(int value)
		{
			int result;
			if (value < 0)
			{
				result = 4;
			}
			else
			{
				if (value < 255)
				{
					result = 1;
				}
				else
				{
					if (value < 65535)
					{
						result = 2;
					}
					else
					{
						if (value < 16777216)
						{
							result = 3;
						}
						else
						{
							result = 4;
						}
					}
				}
			}
			return result;
		}

		[Throws(new string[]
		{
			"java.io.IOException"
		})]
		private void writeVariableInt(DataOutputStream data, int value, int byteLength)
		{
			// Writes the low byteLength bytes, high byte first; writeByte keeps only the low 8
			// bits of each shift. A length outside 1 to 4 writes nothing.
			if (byteLength == 4)
			{
				data.writeInt(value);
			}
			else
			{
				if (byteLength == 3)
				{
					data.writeByte(value >> 16);
					data.writeByte(value >> 8);
					data.writeByte(value);
				}
				else
				{
					if (byteLength == 2)
					{
						data.writeByte(value >> 8);
						data.writeByte(value);
					}
					else
					{
						if (byteLength == 1)
						{
							data.writeByte(value);
						}
					}
				}
			}
		}

		[Throws(new string[]
		{
			"java.io.IOException"
		})]
		private void writeAttribute(DataOutputStream data, int nameCode, int typeCode, bool isSpecified, bool isIdref, string value)
		{
			int sf = isSpecified ? 1 : 0;
			int idf = isIdref ? 1 : 0;
			int ncLength = this.integerLength(nameCode);
			// Flag byte layout: bits 6-7 hold the name-code length minus one, bits 4-5 the
			// type-code length, bit 3 a non-empty value, bit 1 idref and bit 0 specified. For
			// example, nameCode 300, typeCode 5, specified, value "x" gives 64 | 16 | 1 | 8 = 89.
			int code = ncLength - 1 << 6;
			int tcLength = this.integerLength(typeCode);
			if (typeCode >= 0)
			{
				// The & 3 turns a 4-byte length into 0 in this field.
				code |= (tcLength & 3) << 4;
			}
			code |= ((sf == 0) ? 0 : 1);
			code |= ((idf == 0) ? 0 : 2);
			code |= ((!String.instancehelper_isEmpty(value)) ? 8 : 0);
			data.writeByte(code);
			this.writeVariableInt(data, nameCode, ncLength);
			if (typeCode >= 0)
			{
				this.writeVariableInt(data, typeCode, tcLength);
			}
			if (!String.instancehelper_isEmpty(value))
			{
				this.writeString(value, data, "");
			}
		}

		[Throws(new string[]
		{
			"java.io.IOException"
		})]
		private void writeString(string s, DataOutputStream data, string replacementIfTooLong)
		{
			try
			{
				data.writeUTF(s);
			}
			catch (UTFDataFormatException)
			{
				data.writeUTF(replacementIfTooLong);
				this.writeLongString(s, data, replacementIfTooLong);
			}
		}

		private void indexNames(PrefixPool prefixPool, int[] nameArray, int mask)
		{
			if (nameArray != null)
			{
				int[] arr = nameArray;
				int length = arr.Length;
				int i = 0;
				while (i < length)
				{
					int fp = arr[i];
					// Null arrays and entries of zero or below are skipped.
					if (fp > 0)
					{
						this.allocateNameCode(prefixPool, fp & mask);
					}
					i++;
				}
			}
		}

		[Throws(new string[]
		{
			"java.io.IOException"
		})]
		private void writeLongString(string s, DataOutputStream data, string defaultIfNull)
		{
			string cs = s;
			if (cs == null)
			{
				cs = defaultIfNull;
			}
			int len = cs.Length;
			// The chunk count rounds up, so 25000 characters give 3 chunks of 10000, 10000 and
			// 5000. An empty string writes a count of 0. Chunks of 10000 characters stay under the
			// writeUTF limit even at three bytes per character.
			int numChunks = len / 10000;
			if (len % 10000 != 0)
			{
				numChunks++;
			}
			int start = 0;
			data.writeInt(numChunks);
			for (int i = 0; i < numChunks; i++)
			{
				int end = java.lang.Math.min(start + 10000, len);
				data.writeUTF(cs.Substring(start, end - start));
				start += 10000;
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private static TreeInfo build(File inputFile, bool canStrip)
		{
			int strip = canStrip ? 1 : 0;
			StreamSource ss = new StreamSource(inputFile.toURI().toString());
			ParseOptions spec = new ParseOptions();
			if (strip != 0)
			{
				// With stripping enabled, whitespace is stripped in every element.
				spec.setSpaceStrippingRule(AllElementsSpaceStrippingRule.getInstance());
			}
			ProfessionalConfiguration config = new ProfessionalConfiguration();
			try
			{
				return config.buildDocumentTree(ss, spec);
			}
			catch (XPathException xpe)
			{
				XPathException reported = xpe;
				System.Exception cause = reported.getException();
				// A SAX error is reported only when it wraps a RuntimeException. Other failures
				// are unwrapped down to the innermost XPathException before being reported and
				// rethrown.
				if (cause is SAXParseException)
				{
					Exception nested = ((SAXParseException)cause).getException();
					if (nested is RuntimeException)
					{
						config.reportFatalError(reported);
					}
				}
				else
				{
					while (reported.getException() is XPathException)
					{
						reported = (XPathException)reported.getException();
					}
					config.reportFatalError(reported);
				}
				throw reported;
			}
		}

		public virtual void setPTreeVersion(int version)
		{
			if (version != 0 && version != 1)
			{
				string message = "version must be 0 or 1";
				throw new IllegalArgumentException(message);
			}
			this.version = version;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException",
			"java.io.IOException"
		})]
		public static void copyToPTree(Source @in, ParseOptions options, OutputStream @out)
		{
			DataOutputStream data = new DataOutputStream(@out);
			ProfessionalConfiguration config = new ProfessionalConfiguration();
			// The tiny-tree model is set on a new ParseOptions built from the caller's options, so
			// the cast to TinyDocumentImpl holds.
			ParseOptions copyOfOptions = new ParseOptions(options);
			copyOfOptions.setModel(TreeModel.TINY_TREE);
			TinyDocumentImpl doc = (TinyDocumentImpl)config.buildDocumentTree(@in, copyOfOptions).getRootNode();
			new PTreeWriter(config).writeTree(doc.getTree(), data);
		}

		[Throws(new string[]
		{
			"java.lang.Exception"
		})]
		public static void main(string[] args)
		{
			if (args.Length < 2)
			{
				java.lang.System.err.println("Format: java com.weldelia.PTreeWriter [-strip] source.xml out.tree");
				java.lang.System.exit(2);
			}
			int i = 0;
			int strip = 0;
			int version = 1;
			// An optional -strip flag comes first and shifts the input and output paths by one.
			// The version stays at 1.
			if (args[i] == "-strip")
			{
				strip = 1;
				i++;
			}
			File input = new File(args[i++]);
			TreeInfo sourceDoc = PTreeWriter.build(input, strip != 0);
			File output = new File(args[i]);
			DataOutputStream data = new DataOutputStream(new FileOutputStream(output));
			TinyTree tree = (TinyTree)sourceDoc;
			PTreeWriter w = new PTreeWriter((ProfessionalConfiguration)sourceDoc.getConfiguration());
			w.setPTreeVersion(version);
			// The stream is closed only after writeTree returns normally.
			w.writeTree(tree, data);
			((FilterOutputStream)data).close();
		}
	}
}
