// Stand-in for javax.mail.Authenticator: supplies the credentials for a mail server.
namespace javax.mail
{
	public abstract class Authenticator : global::java.lang.Object
	{
		protected internal virtual PasswordAuthentication getPasswordAuthentication()
		{
			return null;
		}

		internal PasswordAuthentication requestPasswordAuthentication()
		{
			return getPasswordAuthentication();
		}
	}
}
