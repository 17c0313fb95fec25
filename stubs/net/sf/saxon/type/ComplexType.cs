// Stand-in for the base engine's ComplexType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface ComplexType : SchemaType
	{
		int getVariety();

		bool isAbstract();

		bool isSimpleContent();

		bool isMixedContent();

		bool isEmptyContent();

		bool isAllContent();

		bool isEmptiable();

		SimpleType getSimpleContentType();

		int getFinalProhibitions();

		int getDescendantElementCardinality(int elementFingerprint);

		void gatherAllPermittedDescendants(net.sf.saxon.z.IntHashSet descendants);
	}
}
