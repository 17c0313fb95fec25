/*
 * Implements the EXPath file module functions as static methods that take and return Saxon
 * sequence wrappers (One, ZeroOrOne, ZeroOrMore) and work on java.io File objects. Most entry
 * points first turn their string argument into a File through toFile, which accepts absolute
 * paths, file: URIs, or relative paths resolved against the expath.base.directory system property
 * or the working directory. Helpers such as toExistingFile, checkReadSource and
 * checkWriteDestination add existence and type checks on top of that. Failures go through error,
 * which always throws an XPathException carrying a QName code in the file namespace, so code after
 * an error call runs only when no error was raised. Overloads without an encoding default to the
 * shared UTF-8 value, and XML output goes through serialize, which drives a Saxon serializer over
 * a file stream.
 */
using java.io;
using java.lang;
using java.math;
using java.net;
using java.nio.channels;
using java.nio.charset;
using java.util;
using java.util.function;
using javax.xml.transform.stream;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.@event;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.serialize.charcode;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;


namespace com.weldelia.functions.extfn
{
	/// <summary>
	/// Every field and method of the class itself is static, and the static fields are set once by
	/// the static constructor, so no instance of the class is needed to use it.
	/// </summary>
	public class EXPathFile : Object
	{
		/// <summary>
		/// Module version returned by both version() and VERSION; the static constructor sets it to
		/// 0.1.
		/// </summary>
		internal static BigDecimalValue versionNumber;

		public const string NAMESPACE = "http://expath.org/ns/file";

		public const string PREFIX = "file";

		public const string ERROR_NAMESPACE = "http://expath.org/ns/file";

		public const string ERROR_PREFIX = "file";

		/// <summary>
		/// Local parts for the error QNames built by error; the methods below pass the same strings
		/// as literals.
		/// </summary>
		private const string ERROR_PATH_NOT_EXIST = "not-found";

		private const string ERROR_PATH_EXISTS = "exists";

		private const string ERROR_PATH_NOT_DIRECTORY = "no-dir";

		private const string ERROR_PATH_IS_DIRECTORY = "is-dir";

		private const string ERROR_UNKNOWN_ENCODING = "unknown-encoding";

		public const string ERROR_INDEX_OUT_OF_BOUNDS = "out-of-range";

		public const string ERROR_IO = "io-error";

		/// <summary>
		/// Default encoding argument for the text read, write and append overloads that take no
		/// encoding.
		/// </summary>
		private static One UTF8;

		/// <summary>
		/// Captured once at class load from the line.separator property, for example "\n" on Unix
		/// or "\r\n" on Windows; it ends each line written by writeTextLines and appendTextLines.
		/// </summary>
		internal static string lineSeparatorText;

		static EXPathFile()
		{
			versionNumber = new BigDecimalValue(new BigDecimal("0.1"));
			UTF8 = new One(new StringValue(CharSequence.Cast("UTF-8")));
			lineSeparatorText = java.lang.System.getProperty("line.separator");
		}

		public static BigDecimalValue VERSION
		{
			get
			{
				return versionNumber;
			}
		}

		public static string NEWLINE
		{
			get
			{
				return lineSeparatorText;
			}
		}

		public static BigDecimalValue version()
		{
			return versionNumber;
		}

		/// <summary>
		/// Returns true for either a file or a directory; a path that toFile cannot resolve throws
		/// rather than returning false.
		/// </summary>
		public static One exists(One path)
		{
			File file = toFile(((StringValue)path.head()).getStringValue());
			return One.@bool(file.exists());
		}

		/// <summary>
		/// Requires existence as well, so a missing path gives false instead of an error.
		/// </summary>
		public static One isDir(One path)
		{
			File file = toFile(((StringValue)path.head()).getStringValue());
			return One.@bool(file.exists() && file.isDirectory());
		}

		public static One isFile(One path)
		{
			File file = toFile(((StringValue)path.head()).getStringValue());
			return One.@bool(file.exists() && file.isFile());
		}

		/// <summary>
		/// The modification time in milliseconds since the epoch is added as a day-time duration to
		/// DateTimeValue.EPOCH; for example 86400000 milliseconds gives one day after the epoch.
		/// </summary>
		public static One lastModified(One path)
		{
			File file = toFile(((StringValue)path.head()).getStringValue());
			if (!file.exists())
			{
				// error throws, so the timestamp is read only for an existing path.
				EXPathFile.error(new StringBuilder().append("File ").append(path).append(" does not exist").toString(), "not-found");
			}
			long millis = file.lastModified();
			return new One(DateTimeValue.EPOCH.add(DayTimeDurationValue.fromMilliseconds(millis)));
		}

		/// <summary>
		/// A missing path raises not-found through toExistingFile; directories report 0 rather than
		/// File.length.
		/// </summary>
		public static One size(One path)
		{
			File file = EXPathFile.toExistingFile(((StringValue)path.head()).getStringValue());
			return One.integer(!(file.isDirectory()
				) ? file.length()
				 :
				0L);
		}

		/// <summary>
		/// Without a params node the items are serialized with only the xml method set, and the
		/// true flag makes serialize open the file in append mode.
		/// </summary>
		public static void append(XPathContext context, One file, ZeroOrMore contents)
		{
			Properties properties = new Properties();
			properties.setProperty("method", "xml");
			EXPathFile.serialize(context, ((StringValue)file.head()).getStringValue(), true, contents, new SerializationProperties(properties));
		}

		/// <summary>
		/// The params node is parsed by SerializationParamsHandler into serialization properties
		/// before appending.
		/// </summary>
		public static void append(XPathContext context, One file, ZeroOrMore contents, One @params)
		{
			SerializationParamsHandler serializationParamsHandler = new SerializationParamsHandler();
			serializationParamsHandler.setSerializationParams((NodeInfo)@params.head());
			SerializationProperties serializationProperties = serializationParamsHandler.getSerializationProperties();
			EXPathFile.serialize(context, ((StringValue)file.head()).getStringValue(), true, contents, serializationProperties);
		}

		/// <summary>
		/// Deletes a file or an empty directory; a non-empty directory raises is-dir before any
		/// deletion is tried, and a false result from File.delete becomes io-error.
		/// </summary>
		public static void delete(One path)
		{
			File file = toExistingFile(((StringValue)path.head()).getStringValue());
			if ((file.isDirectory()
				) && (file.list().Length != 0))
			{
				EXPathFile.error(new StringBuilder().append("Cannot delete non-empty directory ").append(file.getAbsolutePath()).toString(), "is-dir");
			}
			if (!file.delete())
			{
				EXPathFile.error(new StringBuilder().append("Failed to delete file ").append(file.getAbsolutePath())
					.toString(), "io-error");
			}
		}

		/// <summary>
		/// Depth-first: every child, including nested directories, is deleted before the directory
		/// itself, because a directory can only be removed once it is empty.
		/// </summary>
		private static void deleteRecursive(File x)
		{
			if (x.isDirectory()
				)
			{
				File[] children = x.listFiles();
				int count = children.Length;
				int i = 0;
				while (i < count)
				{
					File child = children[i];
					EXPathFile.deleteRecursive(child);
					i++;
				}
				x.delete();
			}
			else
			{
				x.delete();
			}
		}

		/// <summary>
		/// toExistingDirectory checks only that the path exists, so the directory test here is what
		/// raises no-dir for a plain file.
		/// </summary>
		public static ZeroOrMore list(One dir, One recursive)
		{
			File file = toExistingDirectory(((StringValue)dir.head()).getStringValue());
			if (!file.isDirectory())
			{
				EXPathFile.error(new StringBuilder().append("File ").append(dir).append(" is not a directory").toString(), "no-dir");
			}
			// Accepts every name, so the listing includes every entry at each level.
			AcceptAllFilter filenameFilter = new AcceptAllFilter();
			List list = new ArrayList();
			EXPathFile.gatherDirectoryContents(file, "", ((BooleanValue)recursive.head()).getBooleanValue(), filenameFilter, list);
			return new ZeroOrMore(list);
		}

		/// <summary>
		/// The glob is turned into a filter by URIQueryParameters.makeGlobFilter and applied to
		/// entry names at each level, not to full relative paths.
		/// </summary>
		public static ZeroOrMore list(One dir, One recursive, One pattern)
		{
			File file = toExistingDirectory(((StringValue)dir.head()).getStringValue());
			if (!file.isDirectory())
			{
				EXPathFile.error(new StringBuilder().append("File ").append(dir).append(" is not a directory").toString(), "no-dir");
			}
			List list = new ArrayList();
			FilenameFilter filenameFilter = URIQueryParameters.makeGlobFilter(((StringValue)pattern.head()).getStringValue());
			EXPathFile.gatherDirectoryContents(file, "", ((BooleanValue)recursive.head()).getBooleanValue(), filenameFilter, list);
			return new ZeroOrMore(list);
		}

		/// <summary>
		/// Raises no-dir when nothing exists at the path but does not check that it is a directory;
		/// callers do that.
		/// </summary>
		private static File toExistingDirectory(string name)
		{
			File file = toFile(name);
			if (!file.exists())
			{
				EXPathFile.error("No directory exists at " + name, "no-dir");
			}
			return file;
		}

		/// <summary>
		/// Works in two passes per directory: first it adds the entries the filter accepts, named
		/// relative to the starting directory through prefix, then, when recursive, it descends
		/// into every subdirectory whether or not the filter accepted it. So a glob such as *.xml
		/// still finds files inside subdirectories whose own names do not match. With prefix "a" on
		/// Unix, a file "b.xml" is added as "a/b.xml" and a directory "c" as "a/c/".
		/// </summary>
		private static void gatherDirectoryContents(File dir, string prefix, bool recursive, FilenameFilter filter, List results)
		{
			// Null when the filter is not a RegexFilter, for example the AcceptAllFilter used by
			// the unfiltered overload.
			URIQueryParameters.RegexFilter regexFilter = filter as URIQueryParameters.RegexFilter;
			File[] files = dir.listFiles(filter);
			for (int i = 0; i < files.Length; i++)
			{
				File file = files[i];
				// An entry is kept when there is no regex filter, when it is not a directory, or
				// when it is a directory whose name matches the regex.
				if (regexFilter == null || !file.isDirectory() || regexFilter.matches(file.getName()))
				{
					string name = prefix.Length != 0 ? new StringBuilder().append(prefix).append(File.separator).append(file.getName()).toString() : file.getName();
					if (file.isDirectory())
					{
						// The trailing separator marks the entry as a directory in the result.
						name = new StringBuilder().append(name).append(File.separator).toString();
					}
					results.add(new StringValue(CharSequence.Cast(name)));
				}
			}
			if (recursive)
			{
				// Listed again without the filter so the recursion reaches every subdirectory.
				files = dir.listFiles();
				for (int i = 0; i < files.Length; i++)
				{
					File file = files[i];
					if (file.isDirectory())
					{
						string name = prefix.Length != 0 ? new StringBuilder().append(prefix).append(File.separator).append(file.getName()).toString() : file.getName();
						EXPathFile.gatherDirectoryContents(file, name, recursive, filter, results);
					}
				}
			}
		}

		/// <summary>
		/// Raises not-found through toExistingFile for a missing path and is-dir for a directory,
		/// so callers receive a readable regular file path.
		/// </summary>
		private static File checkReadSource(string path)
		{
			File file = toExistingFile(path);
			if (file.isDirectory())
			{
				EXPathFile.error(new StringBuilder().append("Path ").append(path).append(" is a directory").toString(), "is-dir");
			}
			if (!file.exists())
			{
				EXPathFile.error(new StringBuilder().append("File not found: ").append(path).toString(), "not-found");
			}
			return file;
		}

		/// <summary>
		/// Checks the offset and length against the file size before allocating anything: with a
		/// 10-byte file, offset 4 and length 6 read bytes 4 to 9, while length 7 raises
		/// out-of-range. The bytes are skipped and read from a fresh stream, and both a short skip
		/// and a short read become io-error.
		/// </summary>
		public static Base64BinaryValue readBinary(File file, string path, long offset, long length)
		{
			try
			{
				long fileLength = file.length();
				if (offset < 0L)
				{
					EXPathFile.error("Negative offset in binary read:" + offset, "out-of-range");
				}
				if (length < 0L)
				{
					EXPathFile.error("Negative length in binary read:" + length, "out-of-range");
				}
				if (offset + length > fileLength
					)
				{
					EXPathFile.error("Length exceeds file length in binary read:" + (offset + length), "out-of-range");
				}
				// The buffer is sized to exactly the requested length, so a read that returns
				// fewer bytes leaves it partly unfilled, which the check below detects.
				byte[] buffer = new byte[(int)length];
				FileInputStream fileInputStream = new FileInputStream(file);
				if (offset > 0L)
				{
					// InputStream.skip may skip fewer bytes than requested, which is reported
					// rather than read from the wrong position.
					long skipped = fileInputStream.skip(offset);
					if (skipped != offset)
					{
						EXPathFile.error("Error skipping content at start of binary: " + skipped + " bytes skipped, but requested " + offset, "io-error");
					}
				}
				int bytesRead = fileInputStream.read(buffer, 0, (int)length);
				if (bytesRead != buffer.Length)
				{
					fileInputStream.close();
					EXPathFile.error("Number of bytes read does not match file length", "io-error");
				}
				fileInputStream.close();
				return new Base64BinaryValue(buffer);
			}
			catch (IOException ex)
			{
				// error always throws; the return exists only so every path of the method returns
				// a value.
				EXPathFile.error("Failed to read file " + path, ex, "io-error");
				return null;
			}
		}

		/// <summary>
		/// Reads the whole file: offset 0 and the file length as the length.
		/// </summary>
		public static One readBinary(One path)
		{
			File file = checkReadSource(((StringValue)path.head()).getStringValue());
			return new One(readBinary(file, ((StringValue)path.head()).getStringValue(), 0L, (long)(int)file.length()));
		}

		/// <summary>
		/// Reads from the offset to the end of the file: with a 10-byte file and offset 3, the
		/// length passed is 7 bytes.
		/// </summary>
		public static One readBinary(One path, One offset)
		{
			File file = checkReadSource(((StringValue)path.head()).getStringValue());
			long start = ((IntegerValue)offset.head()).longValue();
			return new One(readBinary(file, ((StringValue)path.head()).getStringValue(), start, file.length() - ((IntegerValue)offset.head()).longValue()));
		}

		public static One readBinary(One path, One offset, One length)
		{
			File file = checkReadSource(((StringValue)path.head()).getStringValue());
			return new One(readBinary(file, ((StringValue)path.head()).getStringValue(), ((IntegerValue)offset.head()).longValue(), ((IntegerValue)length.head()).longValue()));
		}

		/// <summary>
		/// The reader from getInputStreamReader reports malformed bytes, and
		/// UnparsedTextFunction.readFile checks each character with the configuration's valid
		/// character checker. Either kind of failure closes the reader and is raised as io-error.
		/// </summary>
		public static One readText(XPathContext context, One path, One encoding)
		{
			File file = checkReadSource(((StringValue)path.head()).getStringValue());
			Reader inputStreamReader = getInputStreamReader(file, ((StringValue)encoding.head()).getStringValue());
			Reader reader = inputStreamReader;
			try
			{
				CharSequence content = UnparsedTextFunction.readFile(context.getConfiguration().getValidCharacterChecker(), reader);
				string text = content.toString();
				reader.close();
				return One.@string(text);
			}
			catch (XPathException ex)
			{
				try
				{
					reader.close();
				}
				catch (IOException)
				{
					// error throws here, so when closing also fails the close error replaces the
					// read error below.
					EXPathFile.error("Failed to close file " + file.getAbsolutePath(), ex, "io-error");
				}
				EXPathFile.error(Throwable.instancehelper_getMessage(ex), "io-error");
			}
			catch (IOException ex)
			{
				try
				{
					reader.close();
				}
				catch (IOException)
				{
					EXPathFile.error("Failed to close file " + file.getAbsolutePath(), ex, "io-error");
				}
				EXPathFile.error(new StringBuilder().append("Failed to read file ").append(path).toString(), ex, "io-error");
			}
			// Reached by no normal path, because each catch block ends in a call to error, which
			// throws.
			return null;
		}

		/// <summary>
		/// The file is opened and decoded now, but lines are read lazily as the returned sequence
		/// is consumed.
		/// </summary>
		public static ZeroOrMore readTextLines(One path, One encoding)
		{
			File file = checkReadSource(((StringValue)path.head()).getStringValue());
			return new ZeroOrMore(new EXPathFile.TextFileLinesIterator(file, ((StringValue)encoding.head()).getStringValue()
				));
		}

		/// <summary>
		/// Rejects a directory path with is-dir and a path whose parent directory is missing with
		/// no-dir; the file itself need not exist yet.
		/// </summary>
		private static File checkWriteDestination(string path)
		{
			File file = toFile(path);
			if (file.isDirectory()
				)
			{
				EXPathFile.error(new StringBuilder().append("Path ").append(path).append(" is a directory").toString(), "is-dir");
			}
			if (!file.getParentFile().exists())
			{
				EXPathFile.error(new StringBuilder().append("Parent directory does not exist: ").append(path).toString(), "no-dir");
			}
			return file;
		}

		/// <summary>
		/// Truncates or creates the file, then encodes the text with the named charset; an unknown
		/// charset name surfaces as UnsupportedEncodingException from the OutputStreamWriter
		/// constructor and becomes unknown-encoding.
		/// </summary>
		public static void writeText(One path, One contents, One encoding)
		{
			File file = null;
			FileOutputStream fileOutputStream;
			OutputStreamWriter outputStreamWriter;
			try
			{
				file = EXPathFile.checkWriteDestination(((StringValue)path.head()).getStringValue());
				fileOutputStream = new FileOutputStream(file);
				outputStreamWriter = new OutputStreamWriter(fileOutputStream, ((StringValue)encoding.head()).getStringValue());
				outputStreamWriter.write(((StringValue)contents.head()).getStringValue());
				outputStreamWriter.close();
			}
			catch (UnsupportedEncodingException)
			{
				EXPathFile.error("Unsupported encoding " + encoding, "unknown-encoding");
			}
			catch (FileNotFoundException ex)
			{
				EXPathFile.error("Failed to create file", ex, "no-dir");
			}
			catch (IOException ex)
			{
				EXPathFile.error("Failed to write to file " + (file).getAbsolutePath(), ex, "io-error");
			}
		}

		/// <summary>
		/// Writes each item's string value followed by NEWLINE, so a non-empty file always ends
		/// with a line separator and an empty sequence leaves an empty file.
		/// </summary>
		public static void writeTextLines(One path, ZeroOrMore contents, One encoding)
		{
			File file = null;
			FileOutputStream fileOutputStream;
			OutputStreamWriter outputStreamWriter;
			try
			{
				file = EXPathFile.checkWriteDestination(((StringValue)path.head()).getStringValue());
				fileOutputStream = new FileOutputStream(file);
				outputStreamWriter = new OutputStreamWriter(fileOutputStream, ((StringValue)encoding.head()).getStringValue());
				UnfailingIterator unfailingIterator = contents.iterate();
				Item item = unfailingIterator.next();
				while (item != null)
				{
					outputStreamWriter.write(item.getStringValue() + EXPathFile.NEWLINE);
					item = unfailingIterator.next();
				}
				outputStreamWriter.close();
			}
			catch (UnsupportedEncodingException)
			{
				EXPathFile.error("Unsupported encoding " + encoding, "unknown-encoding");
			}
			catch (FileNotFoundException ex)
			{
				EXPathFile.error("Failed to create file", ex, "no-dir");
			}
			catch (IOException ex)
			{
				EXPathFile.error(new StringBuilder().append("Failed to write to file ").append(file.getAbsolutePath()).toString(), ex, "io-error");
			}
		}

		/// <summary>
		/// Returns null for "/" and when the canonical path cannot be computed; otherwise returns
		/// the canonical parent path with a trailing separator, for example "/a/b/c.txt" gives
		/// "/a/b/".
		/// </summary>
		public static string _parent(string path)
		{
			if (String.instancehelper_equals(path, "/"))
			{
				return null;
			}
			File file = toFile(path);
			try
			{
				File parentDir = new File(file.getParent());
				return parentDir.getCanonicalPath() + File.separatorChar;
			}
			catch (IOException)
			{
				return null;
			}
		}

		/// <summary>
		/// Unlike list, entries are returned as absolute paths and only one level deep, with
		/// directories marked by a trailing separator.
		/// </summary>
		public static ZeroOrMore children(One dir)
		{
			ArrayList arrayList = new ArrayList();
			File file = toExistingDirectory(((StringValue)dir.head()).getStringValue());
			if (!file.isDirectory())
			{
				EXPathFile.error(new StringBuilder().append("File ").append(dir).append(" is not a directory").toString(), "no-dir");
			}
			File[] entries = file.listFiles();
			int count = entries.Length;
			int i = 0;
			while (i < count)
			{
				File entry = entries[i];
				string text = new StringBuilder().append(entry.getAbsolutePath()).append(!entry.isDirectory() ? "" : File.separator).toString();
				arrayList.add(new StringValue(CharSequence.Cast(text)));
				i++;
			}
			return new ZeroOrMore(arrayList);
		}

		/// <summary>
		/// The canonical form resolves "." and ".." segments; a missing path raises not-found
		/// before that is attempted.
		/// </summary>
		public static One pathToNative(One path)
		{
			File file = toFile(((StringValue)path.head()).getStringValue());
			try
			{
				if (!file.exists())
				{
					EXPathFile.error("Path does not exist:" + file.getAbsolutePath(), "not-found");
				}
				return One.@string(file.getCanonicalPath());
			}
			catch (IOException ex)
			{
				EXPathFile.error("Failed to get canonical path", ex, "io-error");
				return null;
			}
		}

		/// <summary>
		/// On Windows, where the separator is a backslash, UNC paths starting with "\\" or "//" are
		/// converted through java.nio Path.toUri without going through toFile. Every other path is
		/// resolved by toFile, converted with File.toURI and normalized.
		/// </summary>
		public static One pathToUri(One path)
		{
			string text = ((StringValue)path.head()).getStringValue();
			URI uRI;
			if ((String.instancehelper_equals(File.separator, "\\")) && ((String.instancehelper_startsWith(text, "\\\\")
				) || (String.instancehelper_startsWith(text, "//"))))
			{
				uRI = new File(text).toPath().toUri();
			}
			else
			{
				uRI = toFile(text).toURI().normalize();
			}
			return new One(new AnyURIValue(CharSequence.Cast(uRI.toString())));
		}

		/// <summary>
		/// The path is resolved but need not exist; the trailing separator is added only when it
		/// currently names a directory.
		/// </summary>
		public static One resolvePath(One path)
		{
			File file = EXPathFile.toFile(((StringValue)path.head()).getStringValue());
			return One.@string(new StringBuilder().append(file.getAbsolutePath()).append(!(file.isDirectory()
				) ? "" : File.separator).toString());
		}

		/// <summary>
		/// Opens the stream in append mode, which creates the file if it is absent; with no parent
		/// check a missing parent directory shows up as FileNotFoundException and is reported as
		/// no-dir.
		/// </summary>
		public static void appendText(One path, One contents, One encoding)
		{
			File file = null;
			OutputStreamWriter outputStreamWriter;
			try
			{
				file = EXPathFile.toFile(((StringValue)path.head()).getStringValue());
				if (file.isDirectory())
				{
					EXPathFile.error(new StringBuilder().append("Path ").append(path).append(" is a directory").toString(), "is-dir");
				}
				outputStreamWriter = new OutputStreamWriter(new FileOutputStream(file, true), ((StringValue)encoding.head()).getStringValue());
				outputStreamWriter.write(((StringValue)contents.head()).getStringValue());
				outputStreamWriter.close();
			}
			catch (UnsupportedEncodingException)
			{
				EXPathFile.error("Unsupported encoding " + encoding, "unknown-encoding");
			}
			catch (FileNotFoundException ex)
			{
				EXPathFile.error("Failed to create file", ex, "no-dir");
			}
			catch (IOException ex)
			{
				EXPathFile.error("Failed to write to file " + file.getAbsolutePath(), ex, "io-error");
			}
		}

		public static void appendText(One path, One contents)
		{
			EXPathFile.appendText(path, contents, EXPathFile.UTF8);
		}

		public static void appendTextLines(One path, ZeroOrMore contents)
		{
			EXPathFile.appendTextLines(path, contents, EXPathFile.UTF8);
		}

		/// <summary>
		/// Each item is cast to StringValue and written followed by NEWLINE, in sequence order.
		/// </summary>
		public static void appendTextLines(One path, ZeroOrMore contents, One encoding)
		{
			File file = null;
			OutputStreamWriter outputStreamWriter;
			try
			{
				file = EXPathFile.toFile(((StringValue)path.head()).getStringValue());
				if (file.isDirectory())
				{
					EXPathFile.error(new StringBuilder().append("Path ").append(path).append(" is a directory").toString(), "is-dir");
				}
				outputStreamWriter = new OutputStreamWriter(new FileOutputStream(file, true), ((StringValue)encoding.head()).getStringValue());
				Iterator iterator = contents.iterator();
				while (iterator.hasNext())
				{
					StringValue stringValue = (StringValue)iterator.next();
					outputStreamWriter.write(stringValue.getStringValue());
					outputStreamWriter.write(EXPathFile.NEWLINE);
				}
				outputStreamWriter.close();
			}
			catch (UnsupportedEncodingException)
			{
				EXPathFile.error("Unsupported encoding " + encoding, "unknown-encoding");
			}
			catch (FileNotFoundException ex)
			{
				EXPathFile.error("Failed to create file", ex, "no-dir");
			}
			catch (IOException ex)
			{
				// Falls back to the original path argument in the message when file was never
				// assigned.
				EXPathFile.error((new StringBuilder().append("Failed to write to file ").append(file == null ? (object)path : file.getAbsolutePath())).toString(), ex, "io-error");
			}
		}

		/// <summary>
		/// Each item is cast to Base64BinaryValue and its raw bytes are appended in sequence order
		/// through a single append-mode stream.
		/// </summary>
		public static void appendBinary(One path, ZeroOrMore contents)
		{
			File file;
			FileOutputStream fileOutputStream;
			try
			{
				file = toFile(((StringValue)path.head()).getStringValue());
				if (file.isDirectory())
				{
					EXPathFile.error(new StringBuilder().append("Path ").append(path).append(" is a directory").toString(), "is-dir");
				}
				fileOutputStream = new FileOutputStream(file, true);
				Iterator iterator = contents.iterator();
				while (iterator.hasNext())
				{
					Base64BinaryValue base64BinaryValue = (Base64BinaryValue)iterator.next();
					fileOutputStream.write(base64BinaryValue.getBinaryValue());
				}
				fileOutputStream.close();
			}
			catch (FileNotFoundException ex)
			{
				EXPathFile.error("Failed to create file", ex, "no-dir");
			}
			catch (IOException ex)
			{
				EXPathFile.error("Failed to write to file " + path, ex, "io-error");
			}
		}

		/// <summary>
		/// A source directory copied into an existing directory lands in a new subdirectory named
		/// after the source, so copying "/d/src" to an existing "/e" produces "/e/src". A source
		/// directory copied to a missing target creates the target and fills it, and one copied
		/// onto an existing file raises exists. Any other source is copied as a file, placed inside
		/// the target with the same name when the target is a directory, otherwise written to the
		/// target path.
		/// </summary>
		public static void copy(One source, One target)
		{
			File file = toFile(((StringValue)source.head()).getStringValue());
			if ((file.exists()
				) && (file.isDirectory()))
			{
				File targetFile = toFile(((StringValue)target.head()).getStringValue());
				if (targetFile.exists()
					)
				{
					if ((targetFile.isDirectory()
						))
					{
						targetFile = new File(targetFile, file.getName());
						// mkdir creates only one level, which is enough here because the target
						// directory already exists.
						targetFile.mkdir();
						EXPathFile.copyDirectory(file, targetFile);
					}
					else
					{
						EXPathFile.error("Source is a directory but target is a file", "exists");
					}
				}
				else
				{
					targetFile.mkdir();
					EXPathFile.copyDirectory(file, targetFile);
				}
			}
			else
			{
				File targetFile = toFile(((StringValue)target.head()).getStringValue());
				if (targetFile.exists()
					)
				{
					if ((targetFile.isDirectory()
						))
					{
						targetFile = new File(targetFile, file.getName());
						EXPathFile.copyFile(file, targetFile);
					}
					else
					{
						EXPathFile.copyFile(file, targetFile);
					}
				}
				else
				{
					EXPathFile.copyFile(file, targetFile);
				}
			}
		}

		/// <summary>
		/// Merges into the target rather than replacing it: an existing subdirectory is merged
		/// recursively, a file standing where a directory belongs is deleted and replaced by a
		/// directory, a directory standing where a file belongs raises is-dir, and files are
		/// overwritten by copyFile.
		/// </summary>
		private static void copyDirectory(File source, File target)
		{
			File[] children = source.listFiles();
			for (int i = 0; i < children.Length; i++)
			{
				File child = children[i];
				File destination = new File(target, child.getName());
				if (child.isDirectory())
				{
					if (destination.exists())
					{
						if (destination.isDirectory())
						{
							EXPathFile.copyDirectory(child, destination);
						}
						else
						{
							destination.delete();
							destination.mkdir();
							EXPathFile.copyDirectory(child, destination);
						}
					}
					else
					{
						destination.mkdir();
						EXPathFile.copyDirectory(child, destination);
					}
				}
				else if (destination.exists() && destination.isDirectory())
				{
					EXPathFile.error(new StringBuilder().append("Cannot copy ").append(child.getAbsolutePath()).append(" because directory ").append(destination.getAbsolutePath()).append(" is in the way").toString(), "is-dir");
				}
				else
				{
					EXPathFile.copyFile(child, destination);
				}
			}
		}

		/// <summary>
		/// Copies the whole content through FileChannel.transferFrom starting at position 0, after
		/// Query.createFileIfNecessary has been called on the target. The finally block closes
		/// whichever channels were opened, even when the transfer fails.
		/// </summary>
		private static void copyFile(File source, File target)
		{
			try
			{
				net.sf.saxon.Query.createFileIfNecessary(target);
				FileChannel sourceChannel = null;
				FileChannel targetChannel = null;
				try
				{
					sourceChannel = new FileInputStream(source).getChannel();
					targetChannel = new FileOutputStream(target).getChannel();
					targetChannel.transferFrom(sourceChannel, 0L, sourceChannel.size());
				}
				finally
				{
					if (sourceChannel != null)
					{
						sourceChannel.close();
					}
					if (targetChannel != null)
					{
						targetChannel.close();
					}
				}
			}
			catch (IOException ex)
			{
				EXPathFile.error(new StringBuilder().append("Failed to copy file ").append(source).append(" to ").append(target).toString(), ex, "io-error");
			}
		}

		/// <summary>
		/// An existing directory is left as it is, an existing file raises exists, and otherwise
		/// mkdirs creates the directory with any missing ancestors; a false result from mkdirs is
		/// also reported with the exists code.
		/// </summary>
		public static void createDir(One dir)
		{
			File file = toFile(((StringValue)dir.head()).getStringValue());
			if (file.exists()
				)
			{
				if (!(file.isDirectory()
					))
				{
					EXPathFile.error(new StringBuilder().append("Path ").append(dir).append(" already exists and is not a directory").toString(), "exists");
				}
			}
			else
			{
				if (!file.mkdirs())
				{
					EXPathFile.error(new StringBuilder().append("Failed to create directory ").append(dir).toString(), "exists");
				}
			}
		}

		/// <summary>
		/// A directory moved into an existing directory is renamed to a child of it with its own
		/// name, while an existing non-directory target raises exists. For a missing target the
		/// target is created and each child of the source is renamed into it. A file source keeps
		/// its name when the target is a directory, and an existing target file is deleted before
		/// the rename.
		/// </summary>
		public static void move(One source, One target)
		{
			File file = toExistingFile(((StringValue)source.head()).getStringValue());
			File targetFile = toFile(((StringValue)target.head()).getStringValue());
			if (file.isDirectory())
			{
				if (targetFile.exists())
				{
					if (targetFile.isDirectory())
					{
						if (!file.renameTo(new File(targetFile, file.getName())))
						{
							EXPathFile.error(new StringBuilder().append("Failed to move directory ").append(file.getAbsolutePath()).append(" into ").append(targetFile.getAbsolutePath()).toString(), "io-error");
						}
					}
					else
					{
						EXPathFile.error("Target of directory move exists and is not a directory", "exists");
					}
				}
				else
				{
					targetFile.mkdirs();
					File[] children = file.listFiles();
					for (int i = 0; i < children.Length; i++)
					{
						File child = children[i];
						child.renameTo(new File(targetFile, child.getName()));
					}
				}
			}
			else
			{
				if (targetFile.isDirectory())
				{
					targetFile = new File(targetFile, file.getName());
				}
				if (targetFile.exists())
				{
					targetFile.delete();
				}
				if (!file.renameTo(targetFile))
				{
					// Raised as a plain XPathException, without a code in the file namespace.
					throw new XPathException(new StringBuilder().append("Renaming ").append(source).append(" to ").append(target).append(" failed").toString());
				}
			}
		}

		/// <summary>
		/// A temporary file is created only to reserve a unique name; it is deleted and a directory
		/// is made at the same canonical path, then scheduled for removal at exit.
		/// </summary>
		public static One createTempDir(XPathContext context, One prefix, One suffix)
		{
			File file = File.createTempFile(((StringValue)prefix.head()).getStringValue(), ((StringValue)suffix.head()).getStringValue());
			string canonicalPath = file.getCanonicalPath();
			file.delete();
			File directory = new File(canonicalPath);
			directory.mkdirs();
			EXPathFile.deleteTempFile(context, directory);
			return One.@string(directory.getCanonicalPath());
		}

		/// <summary>
		/// Same as the overload above, but the unique name is reserved inside the given directory.
		/// </summary>
		public static One createTempDir(XPathContext context, One prefix, One suffix, One dir)
		{
			File parent = toFile(((StringValue)dir.head()).getStringValue());
			File file = File.createTempFile(((StringValue)prefix.head()).getStringValue(), ((StringValue)suffix.head()).getStringValue(), parent);
			string canonicalPath = file.getCanonicalPath();
			file.delete();
			File directory = new File(canonicalPath);
			directory.mkdirs();
			EXPathFile.deleteTempFile(context, directory);
			return One.@string(directory.getCanonicalPath());
		}

		/// <summary>
		/// File.createTempFile creates the file itself, so the returned canonical path already
		/// exists.
		/// </summary>
		public static One createTempFile(XPathContext context, One prefix, One suffix)
		{
			File file = File.createTempFile(((StringValue)prefix.head()).getStringValue(), ((StringValue)suffix.head()).getStringValue());
			EXPathFile.deleteTempFile(context, file);
			return One.@string(file.getCanonicalPath());
		}

		public static One createTempFile(XPathContext context, One prefix, One suffix, One dir)
		{
			File parent = toFile(((StringValue)dir.head()).getStringValue());
			File file = File.createTempFile(((StringValue)prefix.head()).getStringValue(), ((StringValue)suffix.head()).getStringValue(), parent);
			EXPathFile.deleteTempFile(context, file);
			return One.@string(file.getCanonicalPath());
		}

		/// <summary>
		/// With recurse false this is the plain delete, which refuses non-empty directories; with
		/// true the whole tree is removed depth-first.
		/// </summary>
		public static void delete(One path, bool recurse)
		{
			if (!recurse)
			{
				EXPathFile.delete(path);
			}
			else
			{
				File file = toExistingFile(((StringValue)path.head()).getStringValue());
				try
				{
					EXPathFile.deleteRecursive(file);
				}
				catch (IOException ex)
				{
					EXPathFile.error("Failed to delete " + (path), ex, "io-error");
				}
			}
		}

		/// <summary>
		/// Non-recursive listing of every entry.
		/// </summary>
		public static ZeroOrMore list(One dir)
		{
			return EXPathFile.list(dir, new One(BooleanValue.FALSE));
		}

		/// <summary>
		/// Does not delete anything now: it schedules deletion at JVM exit unless the
		/// configuration's DISABLE_DELETE_ON_EXIT property is true.
		/// </summary>
		private static void deleteTempFile(XPathContext context, File x)
		{
			if (!((Boolean)context.getConfiguration().getConfigurationProperty(Feature.DISABLE_DELETE_ON_EXIT)).booleanValue())
			{
				x.deleteOnExit();
			}
		}

		public static One dirSeparator()
		{
			return One.@string(File.separator);
		}

		public static One lineSeparator()
		{
			return One.@string(EXPathFile.NEWLINE);
		}

		public static One pathSeparator()
		{
			return One.@string(File.pathSeparator);
		}

		/// <summary>
		/// The java.io.tmpdir value is returned unchanged, with no trailing separator added.
		/// </summary>
		public static One tempDir()
		{
			return One.@string(java.lang.System.getProperty("java.io.tmpdir"));
		}

		/// <summary>
		/// "." goes through toFile, so the result follows expath.base.directory when that property
		/// is set.
		/// </summary>
		public static One currentDir()
		{
			File file = toFile(".");
			return One.@string(new StringBuilder().append(file.getAbsolutePath()).append(!(file.isDirectory()
				) ? "" : File.separator).toString());
		}

		/// <summary>
		/// "/" and "" give an empty name; any other path is resolved and its last component
		/// returned, for example "/a/b.txt" gives "b.txt".
		/// </summary>
		public static One name(string path)
		{
			if ((String.instancehelper_equals(path, "/")
				) || (String.instancehelper_equals(path, "")))
			{
				return One.@string("");
			}
			File file = toFile(path);
			return One.@string(file.getName());
		}

		/// <summary>
		/// A null from _parent, for "/" or a failed canonicalization, becomes the empty sequence.
		/// </summary>
		public static ZeroOrOne parent(string path)
		{
			string text = EXPathFile._parent(path);
			StringValue result_;
			if (text == null)
			{
				result_ = null;
			}
			else
			{
				result_ = new StringValue(CharSequence.Cast(text));
			}
			return new ZeroOrOne(result_);
		}

		/// <summary>
		/// The decoder is set to REPORT on malformed input, so invalid byte sequences raise an
		/// error instead of being replaced. The stream is opened before the charset is looked up,
		/// so a bad or unsupported charset name closes it before raising unknown-encoding. The
		/// final null is never returned, because each catch block ends in a call to error.
		/// </summary>
		private static Reader getInputStreamReader(File file, string encoding)
		{
			FileInputStream fileInputStream = null;
			try
			{
				fileInputStream = new FileInputStream(file);
				CharsetDecoder charsetDecoder = Charset.forName(encoding).newDecoder();
				charsetDecoder.onMalformedInput(CodingErrorAction.REPORT);
				return new InputStreamReader(fileInputStream, charsetDecoder);
			}
			catch (FileNotFoundException)
			{
				EXPathFile.error("File not found: " + file.getAbsolutePath(), "not-found");
			}
			catch (UnsupportedCharsetException ex)
			{
				if (fileInputStream != null)
				{
					try
					{
						fileInputStream.close();
					}
					catch (IOException)
					{
						EXPathFile.error("Failed to close file " + file.getAbsolutePath(), ex, "io-error");
					}
				}
				EXPathFile.error("Unsupported encoding " + encoding, "unknown-encoding");
			}
			catch (IllegalCharsetNameException ex)
			{
				if (fileInputStream != null)
				{
					try
					{
						fileInputStream.close();
					}
					catch (IOException)
					{
						EXPathFile.error("Failed to close file " + file.getAbsolutePath(), ex, "io-error");
					}
				}
				EXPathFile.error("Invalid encoding name " + encoding, "unknown-encoding");
			}
			return null;
		}

		/// <summary>
		/// Resolution order: an absolute path is returned as is, without canonicalization; a
		/// "file:" string is parsed as a URI and its path used; anything else is resolved against
		/// the expath.base.directory property when it is set, or else against the working
		/// directory, and canonicalized. With a base of "/data", "x/../y.txt" becomes
		/// "/data/y.txt".
		/// </summary>
		private static File toFile(string name)
		{
			try
			{
				File file = new File(name);
				if (file.isAbsolute()
					)
				{
					return file;
				}
				if (name.StartsWith("file:"))
				{
					// Backslashes are turned into forward slashes first so that a Windows-style
					// "file:C:\a" parses as a URI.
					URI uRI = new URI(String.instancehelper_replaceAll(name, "\\\\", "/"));
					return new File(uRI.getPath());
				}
				string property = java.lang.System.getProperty("expath.base.directory");
				if (property != null)
				{
					return new File(property, name).getCanonicalFile();
				}
				return file.getCanonicalFile();
			}
			catch (URISyntaxException ex)
			{
				Throwable.instancehelper_printStackTrace(ex);
				throw new XPathException("URISyntax error in file path:" + name);
			}
			catch (IOException ex)
			{
				Throwable.instancehelper_printStackTrace(ex);
				throw new XPathException("IO error in file path:" + name);
			}
		}

		/// <summary>
		/// Always throws; the code becomes the local part of a QName in the file namespace, so
		/// "not-found" is reported as file:not-found.
		/// </summary>
		public static void error(string message, string code)
		{
			XPathException ex = new XPathException(message);
			StructuredQName structuredQName = new StructuredQName("file", "http://expath.org/ns/file", code);
			ex.setErrorCodeQName(structuredQName);
			throw ex;
		}

		/// <summary>
		/// Raises not-found when nothing exists at the resolved path; a file and a directory are
		/// both accepted.
		/// </summary>
		private static File toExistingFile(string name)
		{
			File file = toFile(name);
			if (!file.exists()
				)
			{
				EXPathFile.error("No file exists at " + name, "not-found");
			}
			return file;
		}

		/// <summary>
		/// Same as the two-argument error, but keeps the underlying exception as the cause.
		/// </summary>
		public static void error(string message, Exception cause, string code)
		{
			XPathException ex = new XPathException(message, cause);
			StructuredQName structuredQName = new StructuredQName("file", "http://expath.org/ns/file", code);
			ex.setErrorCodeQName(structuredQName);
			throw ex;
		}

		/// <summary>
		/// Resolves the path, rejects directories, then opens the stream in append or truncate mode
		/// according to append. The serializer factory builds a receiver over a StreamResult with
		/// the given properties and a pipeline configuration bound to this context. Events must run
		/// in the order open, startDocument, one append per item, endDocument, close, and the
		/// receiver is closed before the underlying stream; an IOException while closing the stream
		/// is ignored.
		/// </summary>
		private static void serialize(XPathContext context, string path, bool append, ZeroOrMore contents, SerializationProperties @params)
		{
			SerializerFactory serializerFactory = context.getConfiguration().getSerializerFactory();
			PipelineConfiguration pipelineConfiguration = context.getController().makePipelineConfiguration();
			pipelineConfiguration.setXPathContext(context);
			File file = EXPathFile.toFile(path);
			if (file.isDirectory())
			{
				EXPathFile.error("Path " + path + " is a directory", "is-dir");
			}
			FileOutputStream fileOutputStream = null;
			try
			{
				fileOutputStream = new FileOutputStream(file, append);
			}
			catch (FileNotFoundException ex)
			{
				EXPathFile.error("Failed to write to file " + path, ex, "unknown-encoding");
			}
			StreamResult streamResult = new StreamResult(fileOutputStream);
			Receiver receiver = serializerFactory.getReceiver(streamResult, @params, pipelineConfiguration);
			receiver.open();
			// The 0 passes no document property flags.
			receiver.startDocument(0);
			Iterator iterator = contents.iterator();
			while (iterator.hasNext())
			{
				Item item = (Item)iterator.next();
				receiver.append(item);
			}
			receiver.endDocument();
			receiver.close();
			try
			{
				if (fileOutputStream != null)
				{
					fileOutputStream.close();
				}
			}
			catch (IOException)
			{
			}
		}

		public static One readText(XPathContext context, One file)
		{
			return EXPathFile.readText(context, file, EXPathFile.UTF8);
		}

		public static ZeroOrMore readTextLines(One path)
		{
			return EXPathFile.readTextLines(path, EXPathFile.UTF8);
		}

		/// <summary>
		/// Overwrites the file and uses the configuration's default serialization properties.
		/// </summary>
		public static void write(XPathContext context, One file, ZeroOrMore contents)
		{
			EXPathFile.serialize(context, ((StringValue)file.head()).getStringValue(), false, contents, context.getConfiguration().obtainDefaultSerializationProperties());
		}

		public static void write(XPathContext context, One file, ZeroOrMore contents, One @params)
		{
			SerializationParamsHandler serializationParamsHandler = new SerializationParamsHandler();
			serializationParamsHandler.setSerializationParams((NodeInfo)@params.head());
			SerializationProperties serializationProperties = serializationParamsHandler.getSerializationProperties();
			EXPathFile.serialize(context, ((StringValue)file.head()).getStringValue(), false, contents, serializationProperties);
		}

		/// <summary>
		/// Truncates or creates the file and writes all bytes of the binary value.
		/// </summary>
		public static void writeBinary(One path, One contents)
		{
			File file;
			FileOutputStream fileOutputStream;
			try
			{
				file = checkWriteDestination(((StringValue)path.head()).getStringValue());
				fileOutputStream = new FileOutputStream(file);
				fileOutputStream.write(((Base64BinaryValue)contents.head()).getBinaryValue());
				fileOutputStream.close();
			}
			catch (IOException ex)
			{
				EXPathFile.error("Failed to write to file " + (path), ex, "io-error");
			}
		}

		/// <summary>
		/// Read-modify-write: the existing content is loaded into a buffer of size max(file length,
		/// offset + new length), the new bytes are copied in at the offset, and the whole buffer is
		/// written back. With a 10-byte file, offset 8 and 4 new bytes, the buffer holds 12 bytes,
		/// bytes 8 and 9 are replaced and 10 and 11 are added. An offset past the end of the file
		/// raises out-of-range.
		/// </summary>
		public static void writeBinary(One path, One contents, One offset)
		{
			File file;
			try
			{
				file = checkWriteDestination(((StringValue)path.head()).getStringValue());
				long start = ((IntegerValue)offset.head()).longValue();
				if (start < 0L)
				{
					EXPathFile.error("Negative offset in binary write:" + (offset), "out-of-range");
				}
				int length = ((Base64BinaryValue)contents.head()).getLengthInOctets();
				byte[] buffer;
				// The old content is read only when the file exists and either the offset is
				// positive or the file is non-empty.
				if ((file.exists()) && (start > 0L || file.length() > 0L))
				{
					long fileLength = file.length();
					if (start > fileLength)
					{
						EXPathFile.error("Offset exceeds file length in binary write:" + (offset), "out-of-range");
					}
					buffer = new byte[Math.max((int)fileLength, (int)start + length)];
					FileInputStream fileInputStream = new FileInputStream(file);
					int bytesRead = fileInputStream.read(buffer);
					if (bytesRead != fileLength)
					{
						fileInputStream.close();
						EXPathFile.error("Number of bytes read does not match file length", "io-error");
					}
					fileInputStream.close();
				}
				else
				{
					// With offset 0 on a missing or empty file the buffer holds only the new bytes.
					// For a missing file with a positive offset, the leading bytes stay zero.
					buffer = new byte[(int)start + length];
				}
				System.Array.Copy(((Base64BinaryValue)contents.head()).getBinaryValue(), 0, buffer, (int)start, length);
				// Opened without append, so the file is rewritten from its start with the full
				// merged buffer.
				FileOutputStream fileOutputStream = new FileOutputStream(file);
				fileOutputStream.write(buffer);
				fileOutputStream.close();
			}
			catch (IOException ex)
			{
				EXPathFile.error("Failed to write to file " + (path), ex, "io-error");
			}
		}

		public static void writeTextLines(One path, ZeroOrMore contents)
		{
			EXPathFile.writeTextLines(path, contents, EXPathFile.UTF8);
		}

		public static void writeText(One path, One contents)
		{
			EXPathFile.writeText(path, contents, EXPathFile.UTF8);
		}

		/// <summary>
		/// Sets up the inherited reader, uri and checker fields of TextLinesIterator for a local
		/// file; next converts any XPathException raised while reading lines into a file:io-error.
		/// </summary>
		internal class TextFileLinesIterator : TextLinesIterator
		{
			internal File file;

			internal string encoding;

			public TextFileLinesIterator(File file, string encoding)
			{
				this.encoding = encoding;
				this.file = file;
				// Wraps the decoding reader from getInputStreamReader, so unreadable files and bad
				// encodings fail here when the iterator is constructed.
				reader = new LineNumberReader(EXPathFile.getInputStreamReader(file, encoding));
				uri = file.toURI();
				checker = new EXPathFile.TextFileLinesIterator.XmlCharacterPredicate(this);
			}

			public override StringValue next()
			{
				StringValue result = null;
				try
				{
					result = base.next();
				}
				catch (XPathException ex)
				{
					EXPathFile.error("Error in reading text lines", ex, "io-error");
				}
				return result;
			}

			/// <summary>
			/// An IntPredicate that accepts code points valid in XML 1.1; and, or and negate
			/// delegate to the interface's default implementations, and test does not use owner.
			/// </summary>
			internal class XmlCharacterPredicate : Object, IntPredicate
			{
				internal EXPathFile.TextFileLinesIterator owner;

				internal XmlCharacterPredicate(EXPathFile.TextFileLinesIterator owner)
				{
					this.owner = owner;
				}

				public virtual bool test(int value)
				{
					return XMLCharacterData.isValid11(value);
				}

				public virtual IntPredicate and(IntPredicate other)
				{
					return IntPredicate.__DefaultMethods.and(this, other);
				}

				public virtual IntPredicate negate()
				{
					return IntPredicate.__DefaultMethods.negate(this);
				}

				public virtual IntPredicate or(IntPredicate other)
				{
					return IntPredicate.__DefaultMethods.or(this, other);
				}
			}
		}

		/// <summary>
		/// FilenameFilter that accepts every name, used by the list overload that takes no pattern.
		/// </summary>
		internal sealed class AcceptAllFilter : Object, FilenameFilter
		{
			internal AcceptAllFilter()
			{
			}

			public bool accept(File dir, string name)
			{
				return true;
			}
		}
	}
}
