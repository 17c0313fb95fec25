// Stand-in for javax.mail.Multipart: the body parts of a message, in order.
namespace javax.mail
{
	public abstract class Multipart : global::java.lang.Object
	{
		protected internal readonly global::System.Collections.Generic.List<BodyPart> parts = new global::System.Collections.Generic.List<BodyPart>();

		public virtual void addBodyPart(BodyPart part)
		{
			parts.Add(part);
		}

		public virtual int getCount()
		{
			return parts.Count;
		}

		public virtual BodyPart getBodyPart(int index)
		{
			return parts[index];
		}
	}
}
