// Stand-in for javax.mail.PasswordAuthentication: a user name and password.
namespace javax.mail
{
	public sealed class PasswordAuthentication : global::java.lang.Object
	{
		private readonly string userName;

		private readonly string password;

		public PasswordAuthentication(string userName, string password)
		{
			this.userName = userName;
			this.password = password;
		}

		public string getUserName()
		{
			return userName;
		}

		public string getPassword()
		{
			return password;
		}
	}
}
