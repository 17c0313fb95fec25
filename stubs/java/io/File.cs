// Stand-in for the Java class library's java.io.File: a path name, with the file-system calls
// handed on to System.IO.
namespace java.io
{
	public class File : java.lang.Object
	{
		private readonly string path;

		public File(string pathname)
		{
			path = pathname;
		}

		public File(File parent, string child)
		{
			path = parent == null ? child : global::System.IO.Path.Combine(parent.path, child);
		}

		public File(string parent, string child)
		{
			path = parent == null ? child : global::System.IO.Path.Combine(parent, child);
		}

		public virtual java.net.URI toURI()
		{
			string abs = global::System.IO.Path.GetFullPath(path);
			if (global::System.IO.Directory.Exists(abs) && !abs.EndsWith("/"))
			{
				abs += "/";
			}
			// Java's form: "file:" and the absolute path, with the characters a URI may not hold quoted.
			return new java.net.URI("file", abs.Replace(global::System.IO.Path.DirectorySeparatorChar, '/'), null);
		}

		public virtual string getPath()
		{
			return path;
		}

		public virtual string getName()
		{
			return global::System.IO.Path.GetFileName(path);
		}

		public virtual string getAbsolutePath()
		{
			return global::System.IO.Path.GetFullPath(path);
		}

		public virtual bool exists()
		{
			return global::System.IO.File.Exists(path) || global::System.IO.Directory.Exists(path);
		}

		public virtual bool isDirectory()
		{
			return global::System.IO.Directory.Exists(path);
		}

		public virtual bool mkdirs()
		{
			if (global::System.IO.Directory.Exists(path))
			{
				return false;
			}
			// CreateDirectory throws where a file stands in the way; Java's mkdirs returns false
			// instead.
			global::System.IO.Directory.CreateDirectory(path);
			return true;
		}

		public static readonly string separator = global::System.IO.Path.DirectorySeparatorChar.ToString();
		public static readonly char separatorChar = global::System.IO.Path.DirectorySeparatorChar;
		public static readonly string pathSeparator = global::System.IO.Path.PathSeparator.ToString();
		public static readonly char pathSeparatorChar = global::System.IO.Path.PathSeparator;

		public static File createTempFile(string prefix, string suffix)
		{
			string name = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), prefix + global::System.Guid.NewGuid().ToString("N") + (suffix ?? ".tmp"));
			global::System.IO.File.Create(name).Dispose();
			return new File(name);
		}

		public static File createTempFile(string prefix, string suffix, File directory)
		{
			if (directory == null)
			{
				return createTempFile(prefix, suffix);
			}
			string name = global::System.IO.Path.Combine(directory.path, prefix + global::System.Guid.NewGuid().ToString("N") + (suffix ?? ".tmp"));
			global::System.IO.File.Create(name).Dispose();
			return new File(name);
		}

		public virtual java.nio.file.Path toPath()
		{
			return new java.nio.file.Path(path);
		}

		public virtual File getAbsoluteFile()
		{
			return new File(getAbsolutePath());
		}

		public virtual string getCanonicalPath()
		{
			string full = global::System.IO.Path.GetFullPath(path);
			// Symbolic links are not resolved here, unlike Java's canonical path.
			return full.Length > 1 ? full.TrimEnd(global::System.IO.Path.DirectorySeparatorChar) : full;
		}

		public virtual File getCanonicalFile()
		{
			return new File(getCanonicalPath());
		}

		public virtual string getParent()
		{
			string parent = global::System.IO.Path.GetDirectoryName(path.TrimEnd(global::System.IO.Path.DirectorySeparatorChar));
			return string.IsNullOrEmpty(parent) ? null : parent;
		}

		public virtual File getParentFile()
		{
			string parent = getParent();
			return parent == null ? null : new File(parent);
		}

		public virtual bool isAbsolute()
		{
			return global::System.IO.Path.IsPathRooted(path);
		}

		public virtual bool isFile()
		{
			return global::System.IO.File.Exists(path);
		}

		public virtual bool canRead()
		{
			// Only existence is checked; Java also checks read permission.
			return exists();
		}

		public virtual bool canWrite()
		{
			return exists() && (isDirectory() || !new global::System.IO.FileInfo(path).IsReadOnly);
		}

		public virtual long length()
		{
			return isFile() ? new global::System.IO.FileInfo(path).Length : 0;
		}

		public virtual long lastModified()
		{
			return exists() ? new global::System.DateTimeOffset(global::System.IO.File.GetLastWriteTimeUtc(path)).ToUnixTimeMilliseconds() : 0;
		}

		public virtual bool setLastModified(long time)
		{
			if (!exists())
			{
				return false;
			}
			global::System.IO.File.SetLastWriteTimeUtc(path, global::System.DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime);
			return true;
		}

		public virtual bool delete()
		{
			try
			{
				if (global::System.IO.Directory.Exists(path))
				{
					global::System.IO.Directory.Delete(path);
					return true;
				}
				if (global::System.IO.File.Exists(path))
				{
					global::System.IO.File.Delete(path);
					return true;
				}
			}
			catch (global::System.IO.IOException)
			{
			}
			catch (global::System.UnauthorizedAccessException)
			{
			}
			return false;
		}

		public virtual void deleteOnExit()
		{
			// ProcessExit handlers run in the order they were added, while Java deletes in reverse
			// order, so a directory registered before its files stays.
			global::System.AppDomain.CurrentDomain.ProcessExit += (sender, e) => delete();
		}

		public virtual bool mkdir()
		{
			string parent = getParent();
			if (exists() || (parent != null && !global::System.IO.Directory.Exists(parent)))
			{
				return false;
			}
			global::System.IO.Directory.CreateDirectory(path);
			return true;
		}

		public virtual bool createNewFile()
		{
			if (exists())
			{
				return false;
			}
			global::System.IO.File.Create(path).Dispose();
			return true;
		}

		public virtual bool renameTo(File dest)
		{
			try
			{
				if (global::System.IO.Directory.Exists(path))
				{
					global::System.IO.Directory.Move(path, dest.path);
				}
				else
				{
					global::System.IO.File.Move(path, dest.path, true);
				}
				return true;
			}
			catch (global::System.IO.IOException)
			{
				return false;
			}
			catch (global::System.UnauthorizedAccessException)
			{
				return false;
			}
		}

		public virtual string[] list()
		{
			if (!isDirectory())
			{
				return null;
			}
			return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(global::System.IO.Directory.GetFileSystemEntries(path), global::System.IO.Path.GetFileName));
		}

		public virtual File[] listFiles()
		{
			string[] names = list();
			return names == null ? null : global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(names, n => new File(this, n)));
		}

		public virtual File[] listFiles(FilenameFilter filter)
		{
			string[] names = list();
			return names == null ? null : global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Where(names, n => filter == null || filter.accept(this, n)), n => new File(this, n)));
		}

		public virtual File[] listFiles(FileFilter filter)
		{
			File[] files = listFiles();
			return files == null ? null : global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Where(files, f => filter == null || filter.accept(f)));
		}

		public override bool equals(object obj)
		{
			return obj is File f && f.path == path;
		}

		public override int hashCode()
		{
			return path.GetHashCode() ^ 1234321;
		}

		public override string toString()
		{
			return path;
		}
	}
}
