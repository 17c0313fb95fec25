// Stand-in for javax.mail.internet.InternetAddress: an e-mail address with an optional real name,
// checked by MimeKit's address parser.
namespace javax.mail.internet
{
	public class InternetAddress : global::javax.mail.Address
	{
		private readonly string address;

		private readonly string personal;

		public InternetAddress(string address)
		{
			global::MimeKit.MailboxAddress parsed;
			if (address == null || !global::MimeKit.MailboxAddress.TryParse(address, out parsed))
			{
				throw new AddressException("Illegal address: " + address);
			}
			this.address = parsed.Address;
			this.personal = string.IsNullOrEmpty(parsed.Name) ? null : parsed.Name;
		}

		public InternetAddress(string address, string personal) : this(address)
		{
			this.personal = personal;
		}

		public string getAddress()
		{
			return address;
		}

		public string getPersonal()
		{
			return personal;
		}

		internal global::MimeKit.MailboxAddress toMailbox()
		{
			return new global::MimeKit.MailboxAddress(personal ?? "", address);
		}

		public override string toString()
		{
			return toMailbox().ToString();
		}
	}
}
