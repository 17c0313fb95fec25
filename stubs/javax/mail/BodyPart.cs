// Stand-in for javax.mail.BodyPart: one part of a multipart message.
namespace javax.mail
{
	public abstract class BodyPart : global::java.lang.Object
	{
		public abstract void setText(string text);

		public abstract void setFileName(string fileName);

		public abstract void setDataHandler(global::javax.activation.DataHandler handler);
	}
}
