/*
 * Models one archive entry as a name, an optional encoding, a compression method that defaults to
 * DEFLATE, and binary content. The copy constructors let a new entry take the encoding and
 * compression of an existing one while replacing its name or its content. Entries are equal when
 * their names match. makeMap turns an entry into an XPath map with a "name" key, and a "content"
 * key when content is set.
 */
namespace com.weldelia.functions.extfn.EXPathArchive
{
	using System.Runtime.CompilerServices;

	using HashTrieMap = net.sf.saxon.ma.map.HashTrieMap;
	using Base64BinaryValue = net.sf.saxon.value.Base64BinaryValue;
	using LineNumberTableAttribute = IKVM.Attributes.LineNumberTableAttribute;
	using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;

	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using XPathException = net.sf.saxon.trans.XPathException;
	using XPathContext = net.sf.saxon.expr.XPathContext;

	public partial class Entry : java.lang.Object
	{
		public string name;
		public string encoding;
		public Archive.CompressionType compression;
		public Base64BinaryValue content;

		[LineNumberTable(new byte[] {159, 191, 232, 32, 235, 97, unchecked((byte)103), 99, 108, 140})]
		public Entry(Entry e, string name)
		{
			// DEFLATE stays in place unless a source entry is given; with a null e, the encoding
			// stays null and content is left unset.
			this.compression = Archive.CompressionType.DEFLATE;
			this.name = name;
			if (!ReferenceEquals(e, null))
			{
				this.encoding = e.encoding;
				this.compression = e.compression;
			}
		}

		[LineNumberTable(new byte[] {159, 164, 232, 59, 235, 70, unchecked((byte)103), 103})]
		public Entry(string name, Base64BinaryValue content)
		{
			this.compression = Archive.CompressionType.DEFLATE;
			this.name = name;
			this.content = content;
		}

		public virtual void setCompression(Archive.CompressionType compression)
		{
			this.compression = compression;
		}

		[LineNumberTable(new byte[] {159, 173, 232, 50, 235, 79, unchecked((byte)103)})]
		public Entry(string name)
		{
			this.compression = Archive.CompressionType.DEFLATE;
			this.name = name;
		}

		[LineNumberTable(new byte[] {159, 183, 232, 40, 235, 89, 108, 108, 108, unchecked((byte)103)})]
		public Entry(Entry e, Base64BinaryValue content)
		{
			this.compression = Archive.CompressionType.DEFLATE;
			// Unlike the (Entry, string) constructor, this one reads e without a null check, so e
			// must be non-null.
			this.name = e.name;
			this.encoding = e.encoding;
			this.compression = e.compression;
			this.content = content;
		}

		[LineNumberTable(new byte[] {159, 161, 8, 171})]
		public Entry()
		{
			this.compression = Archive.CompressionType.DEFLATE;
		}

		public virtual void setEncoding(string encoding)
		{
			this.encoding = encoding;
		}

		[LineNumberTable(76)]
		public virtual bool isDir()
		{
			// A trailing slash marks a directory: "docs/" is one, "docs/a.txt" is not, and a null
			// name never is.
			return !ReferenceEquals(this.name, null) && java.lang.String.instancehelper_endsWith(this.name, "/");
		}

		public virtual void setName(string name)
		{
			this.name = name;
		}

		[LineNumberTable(new byte[] {159, 169, 232, 54, 235, 75, unchecked((byte)103)})]
		public Entry(Base64BinaryValue content)
		{
			this.compression = Archive.CompressionType.DEFLATE;
			this.content = content;
		}

		[LineNumberTable(new byte[] {159, 177, 232, 46, 235, 83, 108, 108, 108})]
		public Entry(Entry e) : this(e, e.name)
		{
		}

		[LineNumberTable(new byte[] {9, 103})]
		public override bool equals(object o)
		{
			Entry entry = (Entry)o;
			// Only names are compared, so two entries with the same name but different content,
			// encoding or compression count as equal.
			return !ReferenceEquals(entry, null) && java.lang.String.instancehelper_equals(this.name, entry.name);
		}

		public virtual void setEntry(Base64BinaryValue content)
		{
			this.content = content;
		}

		[LineNumberTable(new byte[] {30, 102, 114, 104, 146})]
		[ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual HashTrieMap makeMap(XPathContext context)
		{
			HashTrieMap hashTrieMap = new HashTrieMap();
			hashTrieMap = Archive.add(hashTrieMap, "name", this.name);
			// An entry without content yields a map holding only the name key.
			if (!ReferenceEquals(this.content, null))
			{
				hashTrieMap = Archive.add(hashTrieMap, "content", this.content);
			}
			return hashTrieMap;
		}
	}
}
