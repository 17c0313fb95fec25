// Stand-in for the base engine's PullProvider: the members that the files call or override.
namespace net.sf.saxon.pull
{
	public interface PullProvider
	{
		void close();

		net.sf.saxon.om.AttributeCollection getAttributes();

		net.sf.saxon.om.NamespaceBinding[] getNamespaceDeclarations();

		net.sf.saxon.om.NodeName getNodeName();

		net.sf.saxon.type.SchemaType getSchemaType();

		net.sf.saxon.expr.parser.Location getSourceLocator();

		global::java.lang.CharSequence getStringValue();

		int next();

		void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0);

		int skipToMatchingEnd();
	}
}
