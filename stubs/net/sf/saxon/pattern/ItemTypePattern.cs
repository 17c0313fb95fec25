// Stand-in for the base engine's ItemTypePattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class ItemTypePattern : net.sf.saxon.pattern.Pattern
	{
		public ItemTypePattern()
		{
		}

		public ItemTypePattern(net.sf.saxon.type.ItemType itemType0)
		{
			this.itemType = itemType0;
		}

		private net.sf.saxon.type.ItemType itemType;
	}
}
