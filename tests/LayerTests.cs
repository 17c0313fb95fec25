using Xunit;

namespace Weldelia.Tests;

/// <summary>Where the engine hands on to the layer: the start's configuration and the processor's schema manager.</summary>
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
}
