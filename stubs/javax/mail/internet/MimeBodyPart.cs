// Stand-in for javax.mail.internet.MimeBodyPart: a text part or an attachment, turned into a
// MimeKit entity when the message is sent.
namespace javax.mail.internet
{
	public class MimeBodyPart : global::javax.mail.BodyPart
	{
		private string text;

		private string charset = "utf-8";

		private string subtype = "plain";

		private string fileName;

		private global::javax.activation.DataHandler dataHandler;

		public override void setText(string text)
		{
			this.text = text;
			dataHandler = null;
		}

		public virtual void setText(string text, string charset, string subtype)
		{
			setText(text);
			this.charset = charset;
			this.subtype = subtype;
		}

		public override void setFileName(string fileName)
		{
			this.fileName = fileName;
		}

		public virtual string getFileName()
		{
			return fileName;
		}

		public override void setDataHandler(global::javax.activation.DataHandler handler)
		{
			dataHandler = handler;
			text = null;
		}

		internal global::MimeKit.MimeEntity toEntity()
		{
			if (dataHandler == null)
			{
				global::MimeKit.TextPart part = new global::MimeKit.TextPart(subtype);
				part.SetText(charset, text ?? "");
				if (fileName != null)
				{
					part.FileName = fileName;
				}
				return part;
			}
			string name = fileName ?? dataHandler.getName();
			// The type is guessed from the file name; Java takes it from the data handler.
			global::MimeKit.MimePart attachment = new global::MimeKit.MimePart(global::MimeKit.MimeTypes.GetMimeType(name ?? "data"));
			attachment.Content = new global::MimeKit.MimeContent(new global::System.IO.MemoryStream(dataHandler.getBytes()));
			attachment.ContentDisposition = new global::MimeKit.ContentDisposition(global::MimeKit.ContentDisposition.Attachment);
			attachment.ContentTransferEncoding = global::MimeKit.ContentEncoding.Base64;
			attachment.FileName = name;
			return attachment;
		}
	}
}
