// Stand-in for javax.mail.Message: a mail message with its recipient kinds.
namespace javax.mail
{
	public abstract class Message : global::java.lang.Object
	{
		public class RecipientType : global::java.lang.Object
		{
			public static readonly RecipientType TO = new RecipientType("To");

			public static readonly RecipientType CC = new RecipientType("Cc");

			public static readonly RecipientType BCC = new RecipientType("Bcc");

			private readonly string type;

			protected RecipientType(string type)
			{
				this.type = type;
			}

			public override string toString()
			{
				return type;
			}
		}

		public abstract void setFrom(Address address);

		public abstract void addRecipients(RecipientType type, Address[] addresses);

		public abstract Address[] getAllRecipients();

		public abstract void setSubject(string subject);

		public abstract void setSentDate(global::java.util.Date date);

		public abstract void setContent(Multipart multipart);
	}
}
