/*
 * Builds and sends one SMTP email through JavaMail. A constructor sets up a Session with
 * authentication switched on and an authenticator that reads this instance's user and password,
 * plus an empty MimeMessage and MimeMultipart. Callers then set the sender, add recipients and
 * extra body parts, and call sendMail last. sendMail appends the text body, attaches the multipart
 * and sends it over a new SMTP connection. The message and multipart stay in the fields after
 * sending and are never cleared.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.mail;
using javax.mail.internet;
using java.io;
using java.lang;
using java.util;

namespace com.weldelia.functions.extfn
{
	
	
	public class Mailer2 : Object
	{
        /// <summary>
        /// Keeps a reference to the outer Mailer2 rather than copying the credentials, so it reads
        /// user and password at the moment the session asks for them.
        /// </summary>
        [InnerClass(null, Modifiers.Private)]
        internal class MyAuthenticator : Authenticator
        {
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal Mailer2 mailer;

            [MethodImpl(MethodImplOptions.NoInlining)]
            [LineNumberTable(132)]
            internal MyAuthenticator(Mailer2 mailer)
            {
                this.mailer = mailer;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [LineNumberTable(135)]
            protected internal override PasswordAuthentication getPasswordAuthentication()
            {
                // The session calls this for credentials because both constructors set
                // mail.smtp.auth to true.
                return new PasswordAuthentication(mailer.user, mailer.password);
            }
        }

        internal Session session;

        internal Address sender;

        internal string server;

        internal string user;

        internal string password;

        internal MimeMessage message; 

        internal Multipart multipart;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{159, 171, 104, 103, 103, 136, 102, 109, 127, 7, 109, 113, 145, 115, 108, 118, 107})]
		public Mailer2(string server, int port, string user, string password):base()
		{
            this.server = server;
            this.user = user;
            this.password = password;
            Properties properties = new Properties();
            properties.setProperty("mail.smtp.host", server);
            // Properties values are strings, so the port is turned into its decimal text; for
            // example, 587 becomes "587".
            properties.setProperty("mail.smtp.port", new StringBuilder().append(port).append("").toString());
            properties.setProperty("mail.smtp.user", user);
            properties.setProperty("mail.smtp.auth", "true");
            properties.setProperty("mail.debug", "false");
            // Session.getInstance builds a separate session for each Mailer2, with its own
            // properties and authenticator.
            session = Session.getInstance(properties, new MyAuthenticator(this));
            session.setDebug(false);
            message = new MimeMessage(session);
            multipart = new MimeMultipart();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{159, 189, 104, 113, 113, 135, 113, 145, 115, 108, 118, 107})]
		public Mailer2(Properties props, string password):base()
		{
            // getProperty returns null when a key is absent, so server and user may be null here.
            server = props.getProperty("mail.smtp.host");
            user = props.getProperty("mail.smtp.user");
            this.password = password;
            // Writes into the caller's Properties object, so the caller also sees auth turned on
            // and debug turned off.
            props.setProperty("mail.smtp.auth", "true");
            props.setProperty("mail.debug", "false");
            session = Session.getInstance(props, new MyAuthenticator(this));
            session.setDebug(false);
            message = new MimeMessage(session);
            multipart = new MimeMultipart();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "javax.mail.MessagingException", "java.io.UnsupportedEncodingException" })]
		[LineNumberTable(new byte[]{13, 99, 142, 141, 113, 112, 110})]
		public virtual void setSender(string emailAddress, string realName)
		{
			// With no real name the address is used bare. Otherwise the two-argument constructor
			// encodes the name as the personal part, which is where UnsupportedEncodingException
			// can come from.
			if (realName == null)
			{
				sender = new InternetAddress(emailAddress);
			}
			else
			{
				sender = new InternetAddress(emailAddress, realName);
			}
			// From and Reply-To are both set to this single sender address.
			message.setFrom(sender);
			Address[] addresses = new Address[]{sender};
			message.setReplyTo(addresses);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]{25, 191, 0, 2, 97, 159, 16})]
		public virtual void  addRecipients(Message.RecipientType recipientType, Address[] addresses)
		{
            try
            {
                message.addRecipients(recipientType, addresses);
            }
            catch (MessagingException messagingException)
            {
                // Wraps the JavaMail error so the caller gets an XPathException carrying code
                // SXJM0002 and the original message text.
                throw new net.sf.saxon.trans.XPathException("Invalid recipient in send-mail:" + Throwable.instancehelper_getMessage(messagingException), "SXJM0002");
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]{33, 190, 2, 97, 159, 16})]
		public virtual void  addBodyPart(BodyPart part)
		{
            try
            {
                multipart.addBodyPart(part);
            }
            catch (MessagingException messagingException)
            {
                // Uses the same SXJM0002 code as recipient errors, so only the message prefix
                // tells the two apart.
                throw new net.sf.saxon.trans.XPathException("Invalid content of email:" + Throwable.instancehelper_getMessage(messagingException), "SXJM0002");
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "javax.mail.MessagingException" })]
		[LineNumberTable(new byte[]{40, 108, 208, 102, 127, 27, 147, 135, 236, 88, 113, 113, 120, 119, 104})]
		public virtual void  sendMail(string subject, string content)
		{
			message.setSubject(subject);
			message.setSentDate(new Date());
            MimeBodyPart mimeBodyPart = new MimeBodyPart();
            // The check is a case-sensitive substring test. For example, "<html><body>" is sent as
            // UTF-8 HTML, while "<HTML>" falls through to plain text.
            if (content.Contains("<html") || content.Contains("<xhtml"))
            {
                mimeBodyPart.setText(content, "UTF-8", "html");
            }
            else
            {
                mimeBodyPart.setText(content);
            }
            // Added after any parts from addBodyPart, so the subject text body is always the last
            // part.
            multipart.addBodyPart(mimeBodyPart);
            message.setContent(multipart);
            Transport transport = session.getTransport("smtp");
            transport.connect(server, user, password);
            // getAllRecipients gathers every To, Cc and Bcc address that addRecipients added.
            transport.sendMessage(message, message.getAllRecipients());
            transport.close();
        }
    }
}
