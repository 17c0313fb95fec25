// Stand-in for the base engine's PullFilter: the members that the files call or override.
namespace net.sf.saxon.pull
{
	public class PullFilter : java.lang.Object, PullProvider
	{
		protected internal PullProvider @base;

		protected internal int currentEvent;

		private net.sf.saxon.@event.PipelineConfiguration pipe;

		public PullFilter()
		{
		}

		public PullFilter(net.sf.saxon.pull.PullProvider pullProvider0)
		{
			// Saxon also copies the base's pipeline configuration here; this stub leaves it unset.
			@base = pullProvider0;
		}

		public virtual PullProvider getUnderlyingProvider()
		{
			return @base;
		}

		public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			this.pipe = pipe;
			@base.setPipelineConfiguration(pipe);
		}

		public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipe;
		}

		public virtual net.sf.saxon.om.NodeName getNodeName()
		{
			return @base.getNodeName();
		}

		public virtual int next()
		{
			currentEvent = @base.next();
			return currentEvent;
		}

		public virtual void close()
		{
			@base.close();
		}

		public virtual net.sf.saxon.om.AttributeCollection getAttributes()
		{
			return @base.getAttributes();
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getNamespaceDeclarations()
		{
			return @base.getNamespaceDeclarations();
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			return @base.getSchemaType();
		}

		public virtual net.sf.saxon.expr.parser.Location getSourceLocator()
		{
			return @base.getSourceLocator();
		}

		public virtual global::java.lang.CharSequence getStringValue()
		{
			return @base.getStringValue();
		}

		public virtual int skipToMatchingEnd()
		{
			return @base.skipToMatchingEnd();
		}
	}
}
