using Xunit;

namespace Weldelia.Tests;

/// <summary>
/// Where the engine hands on to the layer: the start's configuration, the processor's schema manager
/// and the configuration's multithreaded mapping.
/// </summary>
public class LayerTests
{
	[Fact]
	public void TheStartsConfigurationHasTheLayersPlatformAndBinders()
	{
		var config = (com.weldelia.config.ProfessionalConfiguration)net.sf.saxon.Configuration.newConfiguration();
		Assert.IsType<com.weldelia.config.DotNetPlatformPE>(net.sf.saxon.Configuration.getPlatform());
		Assert.IsType<com.weldelia.config.DotNetExtensionLibrary>(config.getExtensionBinder("clitype"));
	}

	private class Discard : net.sf.saxon.s9api.Destination
	{
		public override net.sf.saxon.@event.Receiver getReceiver(net.sf.saxon.@event.PipelineConfiguration pipe, object properties) => new net.sf.saxon.@event.Sink(pipe);
	}

	[Fact]
	public void TheProcessorsSchemaManagerIsTheLayersAndRefusesToExportWithoutALicence()
	{
		var manager = new net.sf.saxon.s9api.Processor(true).getSchemaManager();
		Assert.IsType<com.weldelia.ee.s9api.SchemaManagerImpl>(manager);
		Assert.Equal("1.1", manager.getXsdVersion());
		var e = Assert.Throws<com.weldelia.config.LicenseException>(() => manager.exportComponents(new Discard()));
		Assert.StartsWith("License file ", e.getMessage());
	}

	/// <summary>Maps n to "#n", the earlier items more slowly, and 13 to nothing.</summary>
	private class Mapping : net.sf.saxon.expr.ItemMappingFunction
	{
		public net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item item)
		{
			int n = int.Parse(item.getStringValue());
			Thread.Sleep((40 - n) % 8);
			return n == 13 ? null : new net.sf.saxon.value.StringValue("#" + n);
		}
	}

	[Fact]
	public void MultithreadedMappingKeepsTheInputOrderAndDropsWhatMapsToNothing()
	{
		// what getMultithreadedItemMappingIterator calls once its check has passed
		var config = new com.weldelia.config.EnterpriseConfiguration();
		var items = Enumerable.Range(1, 40).Select(n => (net.sf.saxon.om.Item)new net.sf.saxon.value.Int64Value(n)).ToArray();
		net.sf.saxon.om.SequenceIterator mapped = config.getMultithreadingFactory()
			.makeMultithreadedItemMappingIterator(new net.sf.saxon.tree.iter.ArrayIterator(items), new Mapping());
		var results = new List<string>();
		for (var item = mapped.next(); item != null; item = mapped.next())
		{
			results.Add(item.getStringValue());
		}
		Assert.Equal(Enumerable.Range(1, 40).Where(n => n != 13).Select(n => "#" + n), results);
	}
}
