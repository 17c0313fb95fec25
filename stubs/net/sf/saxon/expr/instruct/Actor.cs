// Stand-in for the base engine's Actor: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Actor : java.lang.Object, net.sf.saxon.expr.parser.Location
	{
		private net.sf.saxon.expr.parser.Location location;

		public virtual void setLocation(net.sf.saxon.expr.parser.Location location)
		{
			this.location = location;
		}

		public virtual net.sf.saxon.expr.parser.Location getLocation()
		{
			return location;
		}

		public virtual string getSystemId()
		{
			return location == null ? null : location.getSystemId();
		}

		public virtual string getPublicId()
		{
			return location == null ? null : location.getPublicId();
		}

		public virtual int getLineNumber()
		{
			return location == null ? -1 : location.getLineNumber();
		}

		public virtual int getColumnNumber()
		{
			return location == null ? -1 : location.getColumnNumber();
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			return this;
		}

		public virtual net.sf.saxon.trans.SymbolicName getSymbolicName()
		{
			throw new net.sf.saxon.trans.XPathException("Actor.getSymbolicName is not available in the engine stand-in");
		}

		public virtual bool isExportable()
		{
			throw new net.sf.saxon.trans.XPathException("Actor.isExportable is not available in the engine stand-in");
		}

		/// <summary>
		/// Allocates nothing in this stub; the engine assigns binding slots to component
		/// references.
		/// </summary>
		public static void allocateBindingSlotsRecursive(object arg0, net.sf.saxon.trans.Mode mode1, object arg2, object arg3)
		{
		}
	}
}
