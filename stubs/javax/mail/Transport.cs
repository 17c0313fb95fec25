// Stand-in for javax.mail.Transport: sends a message over SMTP with MailKit, using the host,
// port and TLS settings of the session's mail.smtp.* properties.
namespace javax.mail
{
	public class Transport : global::java.lang.Object
	{
		private readonly Session session;

		private string host;

		private string user;

		private string password;

		internal Transport(Session session)
		{
			this.session = session;
		}

		public virtual void connect(string host, string user, string password)
		{
			// Only stores the arguments; Java connects here, while this stub connects inside each
			// sendMessage.
			this.host = host;
			this.user = user;
			this.password = password;
		}

		public virtual void sendMessage(Message message, Address[] addresses)
		{
			global::java.util.Properties props = session.getProperties();
			string server = host ?? props.getProperty("mail.smtp.host");
			int port = int.Parse(props.getProperty("mail.smtp.port", "25"), global::System.Globalization.CultureInfo.InvariantCulture);
			// STARTTLS is still used when offered even if this property is false; Java then skips
			// it.
			global::MailKit.Security.SecureSocketOptions tls = props.getProperty("mail.smtp.starttls.enable", "false") == "true"
				? global::MailKit.Security.SecureSocketOptions.StartTls
				: global::MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable;
			string name = user;
			string pass = password;
			if (pass == null && session.getAuthenticator() != null)
			{
				PasswordAuthentication auth = session.getAuthenticator().requestPasswordAuthentication();
				if (auth != null)
				{
					name = auth.getUserName();
					pass = auth.getPassword();
				}
			}
			global::MimeKit.MimeMessage mime = ((global::javax.mail.internet.MimeMessage)message).toMimeKit();
			global::MimeKit.InternetAddressList to = new global::MimeKit.InternetAddressList();
			foreach (Address a in addresses)
			{
				to.Add(((global::javax.mail.internet.InternetAddress)a).toMailbox());
			}
			try
			{
				using (global::MailKit.Net.Smtp.SmtpClient client = new global::MailKit.Net.Smtp.SmtpClient())
				{
					object factory = props.get("mail.smtp.ssl.socketFactory");
					if (factory is global::com.sun.mail.util.MailSSLSocketFactory && ((global::com.sun.mail.util.MailSSLSocketFactory)factory).isTrustAllHosts())
					{
						client.ServerCertificateValidationCallback = (s, c, h, e) => true;
					}
					client.Connect(server, port, tls);
					if (name != null && pass != null && props.getProperty("mail.smtp.auth", "false") == "true")
					{
						client.Authenticate(name, pass);
					}
					client.Send(mime, global::System.Linq.Enumerable.FirstOrDefault(mime.From.Mailboxes) ?? global::MimeKit.MailboxAddress.Parse(name ?? ""), global::System.Linq.Enumerable.OfType<global::MimeKit.MailboxAddress>(to));
					client.Disconnect(true);
				}
			}
			catch (global::System.Exception e) when (e is global::MailKit.ProtocolException || e is global::MailKit.CommandException || e is global::System.IO.IOException || e is global::System.Net.Sockets.SocketException || e is global::System.Security.Authentication.AuthenticationException)
			{
				throw new MessagingException(e.Message, e);
			}
		}

		public virtual void close()
		{
		}
	}
}
