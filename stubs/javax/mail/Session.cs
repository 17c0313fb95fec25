// Stand-in for javax.mail.Session: the mail properties and authenticator that transports use.
namespace javax.mail
{
	public sealed class Session : global::java.lang.Object
	{
		private readonly global::java.util.Properties properties;

		private readonly Authenticator authenticator;

		private bool debug;

		private Session(global::java.util.Properties properties, Authenticator authenticator)
		{
			this.properties = properties;
			this.authenticator = authenticator;
		}

		public static Session getDefaultInstance(global::java.util.Properties properties, Authenticator authenticator)
		{
			// A new session on every call; Java's returns one shared default session.
			return new Session(properties, authenticator);
		}

		public static Session getInstance(global::java.util.Properties properties, Authenticator authenticator)
		{
			return new Session(properties, authenticator);
		}

		public global::java.util.Properties getProperties()
		{
			return properties;
		}

		public void setDebug(bool debug)
		{
			this.debug = debug;
		}

		public bool getDebug()
		{
			return debug;
		}

		internal Authenticator getAuthenticator()
		{
			return authenticator;
		}

		public Transport getTransport(string protocol)
		{
			if (protocol != "smtp" && protocol != "smtps")
			{
				throw new NoSuchProviderException("No provider for " + protocol);
			}
			return new Transport(this);
		}
	}
}
