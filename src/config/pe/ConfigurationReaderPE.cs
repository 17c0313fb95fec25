namespace com.weldelia.config.pe
{
	/// <summary>
	/// Adds nothing to the base reader. It only provides a distinct type.
	/// </summary>
	public class ConfigurationReaderPE : net.sf.saxon.trans.ConfigurationReader
	{
		public ConfigurationReaderPE()
		{
		}
	}
}
