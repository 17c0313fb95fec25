// Stand-in for javax.mail.internet.AddressException: an address that does not parse.
namespace javax.mail.internet
{
	public class AddressException : global::javax.mail.MessagingException
	{
		public AddressException(string message) : base(message)
		{
		}
	}
}
