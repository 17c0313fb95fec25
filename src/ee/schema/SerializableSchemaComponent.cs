namespace com.weldelia.ee.schema
{
	/// <summary>
	/// A schema component that can be written out by the SchemaModelSerializer.
	/// </summary>
	public interface SerializableSchemaComponent
	{
		void serialize(SchemaModelSerializer serializer);
	}
}
