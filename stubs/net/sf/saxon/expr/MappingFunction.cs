// Stand-in for the base engine's MappingFunction: maps one item to a sequence.
namespace net.sf.saxon.expr
{
	public interface MappingFunction
	{
		net.sf.saxon.om.SequenceIterator map(net.sf.saxon.om.Item item);
	}
}
