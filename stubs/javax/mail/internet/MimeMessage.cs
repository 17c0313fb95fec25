// Stand-in for javax.mail.internet.MimeMessage: sender, recipients, subject, date and body of a
// message, turned into a MimeKit message when it is sent.
namespace javax.mail.internet
{
	public class MimeMessage : global::javax.mail.Message
	{
		private readonly global::javax.mail.Session session;

		private global::javax.mail.Address from;

		private global::javax.mail.Address[] replyTo;

		private readonly global::System.Collections.Generic.List<(global::javax.mail.Message.RecipientType type, global::javax.mail.Address address)> recipients = new global::System.Collections.Generic.List<(global::javax.mail.Message.RecipientType, global::javax.mail.Address)>();

		private string subject;

		private global::java.util.Date sentDate;

		private global::javax.mail.Multipart content;

		public MimeMessage(global::javax.mail.Session session)
		{
			this.session = session;
		}

		public override void setFrom(global::javax.mail.Address address)
		{
			from = address;
		}

		public virtual void setReplyTo(global::javax.mail.Address[] addresses)
		{
			replyTo = addresses;
		}

		public override void addRecipients(global::javax.mail.Message.RecipientType type, global::javax.mail.Address[] addresses)
		{
			foreach (global::javax.mail.Address a in addresses)
			{
				recipients.Add((type, a));
			}
		}

		public override global::javax.mail.Address[] getAllRecipients()
		{
			global::javax.mail.Address[] all = new global::javax.mail.Address[recipients.Count];
			for (int i = 0; i < all.Length; i++)
			{
				all[i] = recipients[i].address;
			}
			return all;
		}

		public override void setSubject(string subject)
		{
			this.subject = subject;
		}

		public override void setSentDate(global::java.util.Date date)
		{
			sentDate = date;
		}

		public override void setContent(global::javax.mail.Multipart multipart)
		{
			content = multipart;
		}

		internal global::MimeKit.MimeMessage toMimeKit()
		{
			global::MimeKit.MimeMessage m = new global::MimeKit.MimeMessage();
			if (from != null)
			{
				m.From.Add(((InternetAddress)from).toMailbox());
			}
			if (replyTo != null)
			{
				foreach (global::javax.mail.Address a in replyTo)
				{
					m.ReplyTo.Add(((InternetAddress)a).toMailbox());
				}
			}
			foreach (var r in recipients)
			{
				global::MimeKit.InternetAddressList list = r.type == global::javax.mail.Message.RecipientType.CC ? m.Cc
					: r.type == global::javax.mail.Message.RecipientType.BCC ? m.Bcc : m.To;
				list.Add(((InternetAddress)r.address).toMailbox());
			}
			// A null subject still gives an empty Subject header; Java leaves the header out.
			m.Subject = subject ?? "";
			if (sentDate != null)
			{
				m.Date = global::System.DateTimeOffset.FromUnixTimeMilliseconds(sentDate.getTime());
			}
			global::MimeKit.Multipart body = new global::MimeKit.Multipart("mixed");
			if (content != null)
			{
				for (int i = 0; i < content.getCount(); i++)
				{
					body.Add(((MimeBodyPart)content.getBodyPart(i)).toEntity());
				}
			}
			m.Body = body;
			return m;
		}
	}
}
