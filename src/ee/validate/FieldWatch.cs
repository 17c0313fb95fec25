/*
 * Watches for the nodes a field pattern selects and, for each match, builds a new FieldChecker
 * from the parent selector watch, the pattern, the shared row array and this watch's column.
 * Element matches get the checker back as the receiver for their content, while other matched
 * items go straight to the checker as an attribute.
 */
using FleetingParentNode = com.weldelia.ee.stream.om.FleetingParentNode;
using Location = net.sf.saxon.expr.parser.Location;
using ExplicitLocation = net.sf.saxon.expr.parser.ExplicitLocation;
using Receiver = net.sf.saxon.@event.Receiver;
using Pattern = net.sf.saxon.pattern.Pattern;
using Item = net.sf.saxon.om.Item;
using PatternWatch = com.weldelia.ee.stream.watch.PatternWatch;
using AtomicSequence = net.sf.saxon.om.AtomicSequence;

namespace com.weldelia.ee.validate
{
	public class FieldWatch : PatternWatch
	{
		private SelectorWatch parentWatch;

		/// <summary>
		/// Held by reference, not copied, and passed to every checker this watch creates.
		/// </summary>
		private AtomicSequence[] currentRow;

		/// <summary>
		/// Index into currentRow, passed unchanged to each checker.
		/// </summary>
		private int column;
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 184, 104, 103, 103, 103, 104})]
		public FieldWatch(SelectorWatch parentWatch, Pattern selection, AtomicSequence[] currentRow, int column)
		{
			this.parentWatch = parentWatch;
			this.setSelection(selection);
			this.currentRow = currentRow;
			this.column = column;
		}

		[IKVM.Attributes.LineNumberTable(new byte[]{10, 127, 4, 108, 108})]
		public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
            FieldChecker.ClassInit();
			FieldChecker c = new FieldChecker(this.parentWatch, this.getSelection(), this.currentRow, this.column);
			// The checker gets this watch's pipeline configuration and namespace resolver before
			// it is returned.
			c.setPipelineConfiguration(this.getPipelineConfiguration());
			c.setNamespaceResolver(this.getNamespaceResolver());
			return c;
		}

		/// <summary>
		/// Nothing to finish here, because the checker returned at the start received the node's
		/// content.
		/// </summary>
		public override void endSelectedParentNode(Location locationId)
		{
		}

		[IKVM.Attributes.LineNumberTable(new byte[]{37, 127, 4, 108, 108, 115})]
		public override void processItem(Item item)
		{
            FieldChecker.ClassInit();
            FieldChecker c = new FieldChecker(this.parentWatch, this.getSelection(), this.currentRow, this.column);
			c.setPipelineConfiguration(this.getPipelineConfiguration());
			c.setNamespaceResolver(this.getNamespaceResolver());
			// The cast throws InvalidCastException if the item is not a FleetingNode; no location
			// is available, so the unknown location is passed.
			c.notifySelectedAttribute((com.weldelia.ee.stream.om.FleetingNode)(object)item, ExplicitLocation.UNKNOWN_LOCATION);
		}
	}
}
