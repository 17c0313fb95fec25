/*
 * Resolves stylesheet references for Saxon and reads packaged stylesheets from a zip archive
 * rather than from plain files. A .zip href opens the archive, keeps it in zipFile and reads its
 * 0.pxsl entry. A later .pxsl href is looked up as an entry of that same archive, so the .zip must
 * be resolved first. A matching entry is read into a tree by PTreeReader, while any other href, or
 * a name with no matching entry, falls through to the standard resolver.
 */
namespace com.weldelia.ptree
{
	using System;
	using System.Runtime.CompilerServices;
	using IKVM.Attributes;
	using IKVM.Runtime;
	using com.weldelia.ptree;

	public class PackageURIResolver : global::net.sf.saxon.lib.StandardURIResolver
	{
		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PackageURIResolver()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 177, 98, 109, 108, 113, 120, 109, 109, 150,
			99, 109, 172, 102, 109, 255, 19, 69, 226, 61,
			98, 191, 49
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override global::javax.xml.transform.Source resolve(string href, string @base)
		{
			try
			{
				global::java.util.zip.ZipEntry zipEntry = null;
				if (global::java.lang.String.instancehelper_endsWith(href, ".zip"))
				{
					this.zipFile = new global::java.util.zip.ZipFile(href);
					zipEntry = this.zipFile.getEntry("0.pxsl");
					this.baseURI = new global::java.io.File(href).toURI().toString();
				}
				else if (global::java.lang.String.instancehelper_endsWith(href, ".pxsl"))
				{
					// Depends on the archive kept from an earlier .zip resolve and uses the href
					// itself as the entry name.
					zipEntry = this.zipFile.getEntry(href);
					this.baseURI = new global::java.io.File(href).toURI().toString();
				}
				if (zipEntry != null)
				{
					// Buffers the entry stream and sets the reader's text mangler before readTree
					// builds the tree with the stored base URI and the resolver's configuration.
					global::java.io.DataInputStream dataInputStream = new global::java.io.DataInputStream(new global::java.io.BufferedInputStream(this.zipFile.getInputStream(zipEntry)));
					PTreeReader ptreeReader = new PTreeReader();
					ptreeReader.setTextMangler(new TextObfuscator(92));
					return ptreeReader.readTree(dataInputStream, this.baseURI, this.getConfiguration());
				}
			}
			catch (global::java.io.IOException ex)
			{
				// Turns I/O failures into an XPathException naming the href and, when given, the
				// base, as in "Error opening packaged stylesheet file a.zip in b".
				throw new net.sf.saxon.trans.XPathException(new global::java.lang.StringBuilder().append("Error opening packaged stylesheet file ").append(href).append((@base != null) ? new global::java.lang.StringBuilder().append(" in ").append(@base).toString() : "").toString(), ex);
			}
			return base.resolve(href, @base);
		}

		/// <summary>
		/// Archive opened by the most recent .zip resolve, kept across calls so later .pxsl lookups
		/// can find their entries.
		/// </summary>
		private global::java.util.zip.ZipFile zipFile;
		private string baseURI;
	}
}
