using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.pull;
using net.sf.saxon.trans;
using System.Runtime.CompilerServices;
namespace com.weldelia.pull
{
	/// <summary>This class filters a PullProvider, extending the data returned for an END_ELEMENT event to include the corresponding
	/// element name and namespaces declarations at the point where the element start tag appeared (which are not otherwise accessible,
	/// because namespace bindings are popped from the stack when the element end tag is encountered).</summary>
	public class ElementNameTracker : net.sf.saxon.pull.PullFilter
	{
		/// <summary>
		/// Names of currently open elements, innermost last; used is its fill count.
		/// </summary>
		private NodeName[] namestack;
		
		internal int used;
		
		/// <summary>
		/// Holds the name popped by the latest event 5, read by getNodeName while that event is
		/// current.
		/// </summary>
		internal NodeName elementJustEnded;
		
		[LineNumberTable(new byte[]
			{
				14, 105, 135
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override NodeName getNodeName()
		{
			// On event 5 the name comes from the stack, since the underlying provider may no
			// longer report it there.
			if (this.currentEvent == 5)
			{
				return this.elementJustEnded;
			}
			else
			{
				return base.getNodeName();
			}
		}
		
		[LineNumberTable(new byte[]
			{
				159, 163, 233, 59, 109, 103, 199
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ElementNameTracker(net.sf.saxon.pull.PullProvider @base):base(@base)
		{
			
			this.namestack = new NodeName[20];
			this.used = 0;
			this.elementJustEnded = null;
		}
		
		[LineNumberTable(new byte[]
			{
				159, 178, 108, 105, 103, 111, 158, 123, 
				107, 159, 1
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public override int next()
		{
			this.currentEvent = base.next();
			if (this.currentEvent == 4)
			{
				// Read while event 4 is current, so the underlying provider still reports the
				// starting element's name.
				NodeName name = this.getNodeName();
				if (this.used >= this.namestack.Length)
				{
					// Capacity doubles when full, e.g. 20 to 40; the starting size of 20 keeps
					// this from reaching zero.
					this.namestack = (NodeName[]) Arrays.copyOf(this.namestack, this.used * 2);
				}
				this.namestack[this.used++] = name;
			}
			else if (this.currentEvent == 5)
			{
				// Each event 5 must pair with an earlier event 4; an unmatched end makes used
				// negative and the array index fails.
				this.used--;
				this.elementJustEnded = this.namestack[this.used];
			}
			return this.currentEvent;
		}
	}
}
