// Stand-in for javax.mail.internet.MimeMultipart: a multipart/mixed body.
namespace javax.mail.internet
{
	public class MimeMultipart : global::javax.mail.Multipart
	{
	}
}
