/*
 * Wraps a streamed node-building step in a two-phase feed. Opening writes the left part through
 * processLeft, items in between go straight to the result's receiver, and closing writes the right
 * part through processRight before closing the base feed. The opened flag makes open run once and
 * gates every later event, and after hasFailed reports a failure the events are dropped. Errors
 * from the result or a subclass go to dynamicError instead of being thrown, except for the
 * streamed-parent check in processItem.
 */
namespace com.weldelia.ee.stream.feed {
	public abstract class ComplexNodeEventFeed : ItemFeed {
		/// <summary>
		/// Set from the result in open, and processItem appends to it directly, so it stays null
		/// until open or setReceiver assigns it.
		/// </summary>
		private net.sf.saxon.@event.Receiver @out;

		private bool opened;

		[IKVM.Attributes.ThrowsAttribute(new string[] {@"net.sf.saxon.trans.XPathException"})]
		protected internal abstract void processLeft(net.sf.saxon.expr.XPathContext xpc);

		[IKVM.Attributes.ThrowsAttribute(new string[] {@"net.sf.saxon.trans.XPathException"})]
		protected internal abstract void processRight(net.sf.saxon.expr.XPathContext xpc);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 169, 235, 61, 231, 69})]
		public ComplexNodeEventFeed(net.sf.saxon.expr.Expression exp, Feed parentExpressionFeed, net.sf.saxon.expr.XPathContext context)
			: base(exp, parentExpressionFeed, context) {
			opened = false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] {@"net.sf.saxon.trans.XPathException"})]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 174, 104, 103, 145, 190, 2, 97, 135, 135})]
		public override void open(com.weldelia.ee.stream.watch.Terminator terminator) {
			// Repeated calls do nothing, so processLeft runs at most once per open/close cycle.
			if (!opened) {
				base.open(terminator);
				// This is assigned before processLeft runs, so getReceiver already returns it
				// inside processLeft.
				@out = getResult().getReceiver();
				try {
					processLeft(getContext());
				} catch (net.sf.saxon.trans.XPathException ex) {
					dynamicError(ex);
				}
				// This is set even when processLeft failed, and the hasFailed checks then stop
				// later events.
				opened = true;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] {@"net.sf.saxon.trans.XPathException"})]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 188, 144, 127, 4, 97, 167})]
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId) {
			if (opened && !hasFailed()) {
				try {
					return getResult().startSelectedParentNode(node, locationId);
				} catch (net.sf.saxon.trans.XPathException ex) {
					dynamicError(ex);
				}
			}
			// Null means the feed was not opened, had already failed, or the result call threw.
			return null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] {@"net.sf.saxon.trans.XPathException"})]
		[IKVM.Attributes.SignatureAttribute(@"(Lnet/sf/saxon/om/Item<*>;)V")]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {7, 104, 139, 149, 176, 190, 2, 97, 167})]
		public override void processItem(net.sf.saxon.om.Item item) {
			// This check runs before the opened test, so a fleeting parent node throws even on a
			// closed or failed feed.
			if (item is com.weldelia.ee.stream.om.FleetingParentNode) {
				string message = "Internal streaming error: streamed node cannot be used directly to construct output node";
				string errorCode = "SXST0067";
				net.sf.saxon.expr.parser.Location location = getExpression().getLocation();
				throw new net.sf.saxon.trans.XPathException(message, errorCode, location);
			}
			if (opened && !hasFailed()) {
				try {
					@out.append(item);
				} catch (net.sf.saxon.trans.XPathException ex) {
					dynamicError(ex);
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] {@"net.sf.saxon.trans.XPathException"})]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {24, 144, 190, 2, 97, 167})]
		public override void endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId) {
			if (opened && !hasFailed()) {
				try {
					getResult().endSelectedParentNode(locationId);
				} catch (net.sf.saxon.trans.XPathException ex) {
					dynamicError(ex);
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new string[] {@"net.sf.saxon.trans.XPathException"})]
		[IKVM.Attributes.LineNumberTableAttribute(new byte[] {34, 144, 222, 226, 61, 97, 103, 129, 102, 135})]
		public override void close() {
			if (opened && !hasFailed()) {
				try {
					processRight(getContext());
				} catch (net.sf.saxon.trans.XPathException ex) {
					dynamicError(ex);
					// Returning here leaves opened true and skips base.close.
					return;
				}
				base.close();
				// The reset lets a later open start a new cycle with processLeft.
				opened = false;
			}
		}

		public override net.sf.saxon.@event.Receiver getReceiver() {
			return @out;
		}

		/// <summary>
		/// A later open overwrites this with the result's receiver.
		/// </summary>
		protected internal virtual void setReceiver(net.sf.saxon.@event.Receiver @out) {
			this.@out = @out;
		}
	}
}
