// Stand-in for the base engine's XMLEmitter: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	public class XMLEmitter : net.sf.saxon.serialize.Emitter
	{
		private object characterReferenceGenerator;

		public virtual void setCharacterReferenceGenerator(object arg0)
		{
			this.characterReferenceGenerator = arg0;
		}

		private global::java.lang.Boolean escapeNonAscii;

		public virtual void setEscapeNonAscii(global::java.lang.Boolean boolean0)
		{
			this.escapeNonAscii = boolean0;
		}

		protected internal virtual void writeEscape(global::java.lang.CharSequence chars, bool inAttribute)
		{
		}
	}
}
