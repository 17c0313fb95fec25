// Stand-in for the base engine's DotNetObjectValue: an external object value holding a .NET object.
namespace net.sf.saxon.dotnet
{
	public class DotNetObjectValue : net.sf.saxon.value.ObjectValue
	{
		public DotNetObjectValue(object value) : base(value)
		{
		}
	}
}
