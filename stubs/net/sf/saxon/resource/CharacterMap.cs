// Stand-in for the base engine's CharacterMap: the members that the files call or override.
namespace net.sf.saxon.resource
{
	public class CharacterMap : java.lang.Object
	{
		public virtual void export(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0)
		{
		}
	}
}
