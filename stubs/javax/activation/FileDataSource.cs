// Stand-in for javax.activation.FileDataSource: the content of a local file.
namespace javax.activation
{
	public class FileDataSource : global::java.lang.Object, DataSource
	{
		private readonly string path;

		public FileDataSource(string path)
		{
			this.path = path;
		}

		public virtual string getName()
		{
			return global::System.IO.Path.GetFileName(path);
		}

		public virtual byte[] getBytes()
		{
			return global::System.IO.File.ReadAllBytes(path);
		}
	}
}
