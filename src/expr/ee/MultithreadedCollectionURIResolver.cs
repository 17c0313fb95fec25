/*
 * Lists the files of a directory for a collection and hands them to a CollectionIterator, which
 * loads their documents on a thread pool. expandedDirectory walks the directory tree into a flat
 * list, and AddDirectoryContents exposes that walk to the iterator, which builds its file list in
 * its constructor.
 */
using System;

namespace com.weldelia.expr.ee
{
	using IKVM.Attributes;

	using net.sf.saxon.expr;
	using net.sf.saxon.functions;
	using net.sf.saxon.lib;
	using net.sf.saxon.om;
	using java.util;
	using java.io;
	[System.Serializable]
	[Implements(new string[]{ "net.sf.saxon.lib.CollectionURIResolver" })]
	public partial class MultithreadedCollectionURIResolver
	   : StandardCollectionURIResolver
	, java.io.Serializable.__Interface, net.sf.saxon.lib.CollectionURIResolver
	{
		// Adds a path that is not a directory to fileList. A directory is descended only when
		// recurse is true and otherwise adds nothing. The filter also applies to subdirectory
		// listings, so a directory it rejects is never descended. A null listing, as on an I/O
		// error, is skipped.
		[Signature("(Ljava/util/List<Ljava/io/File;>;Ljava/io/File;ZLjava/io/FilenameFilter;)V")]
		private static void expandedDirectory(List fileList, File directory, bool recurse, FilenameFilter filter)
		{
			if (directory.isDirectory())
			{
				if (recurse)
				{
					File[] files = (filter==null ? directory.listFiles() : directory.listFiles(filter));
					if (files == null)
					{
						return;
					}
					for (int i = 0; i < files.Length; i++)
					{
						File file = files[i];
						expandedDirectory(fileList, file, recurse, filter);
					}
				}
			}
			else
			{
				fileList.add(directory);
			}
		}
		
		public MultithreadedCollectionURIResolver() : base()
		{
		}
		
		[Signature("(Ljava/io/File;Lnet/sf/saxon/functions/URIQueryParameters;Lnet/sf/saxon/expr/" +
			"XPathContext;)Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/om/DocumentInfo;>" +
			";")]
		protected internal override SequenceIterator directoryContents(File directory, URIQueryParameters @params, XPathContext context)
		{
			return new MultithreadedCollectionURIResolver.CollectionIterator(this, directory, @params, context);
		}

		internal static void AddDirectoryContents(List fileList, File directory, bool recurse, FilenameFilter filter)
		{
			MultithreadedCollectionURIResolver.expandedDirectory(fileList, directory, recurse, filter);
		}
	}
}
