// Stand-in for com.sun.mail.util.MailSSLSocketFactory: whether a TLS connection to the mail
// server trusts any certificate. The transport reads it from the mail.smtp.ssl.socketFactory
// property.
namespace com.sun.mail.util
{
	public class MailSSLSocketFactory : global::java.lang.Object
	{
		private bool trustAllHosts;

		public MailSSLSocketFactory()
		{
		}

		public virtual void setTrustAllHosts(bool trustAllHosts)
		{
			this.trustAllHosts = trustAllHosts;
		}

		public virtual bool isTrustAllHosts()
		{
			return trustAllHosts;
		}
	}
}
