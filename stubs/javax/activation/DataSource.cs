// Stand-in for javax.activation.DataSource: named content of an attachment.
namespace javax.activation
{
	public interface DataSource
	{
		string getName();

		byte[] getBytes();
	}
}
